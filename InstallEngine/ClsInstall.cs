/*
 * Installs a desktop program on Windows: it resolves per-user and all-user folders, writes .lnk
 * shortcuts through the Windows Script Host COM object, writes .url web shortcuts, and records the
 * program under HKEY_LOCAL_MACHINE. The three registry writers come in pairs. A public wrapper
 * tries the 32-bit registry view first and calls the same method with the 64-bit view only when
 * that returns false. Small files hold a per-machine key and the chosen language. The remaining
 * helpers launch the program or readme and add a per-user Run entry at logon. The class keeps no
 * state between calls, so callers may invoke the helpers in any order.
 */
using CryptoLib;
using FileDoom;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using IWshRuntimeLibrary;


namespace InstallEngine
{
    public static class ClsInstall
    {
        /// <summary>
        /// Holds only the file name; SetKeyMahine joins it to whatever folder the caller passes.
        /// </summary>
        public const string Plik_CRYPTO   = "setup.cry";  // Plik z unikalnym kodem komputera
        /// <summary>
        /// SaveLanguage writes this file inside a subfolder of the common application data folder,
        /// not the install folder.
        /// </summary>
        public const string Plik_JEZYK    = "setup.lae";  // Plik z umawibanym z operatorem jezykiem jaki ma byc wyswietlany

        #region ===== S C I E Z K I   Do   O G O L N O K O M P U T E R O W Y C H =======

        /// <summary>
        /// Despite the name, returns the Program Files root, choosing the 32-bit one whenever the
        /// OS is 64-bit.
        /// </summary>
        public static string GetFolderMenuFile()
        {
            // A 64-bit process has 8-byte pointers, and a 32-bit process under WOW64 sees
            // PROCESSOR_ARCHITEW6432 set; either case means a 64-bit OS, where 32-bit programs
            // belong in ProgramFiles(x86).
            if (8 == IntPtr.Size ||
                (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            else
                return Environment.GetEnvironmentVariable("ProgramFiles");

        }

        /// <summary>
        /// Funkcja zwraca folder pulpitu uzytkownika
        /// </summary>
        /// <returns></returns>
        public static string GetPulpitUser()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }
        /// <summary>
        /// Funkcja zwraca folder pulpitu wszyskich uzytkownikow
        /// </summary>
        /// <returns></returns>
        public static string GetPulpitAll()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
        }
        /// <summary>
        /// Funkcja zwraca folder menu startowego uzytkownika
        /// </summary>
        /// <returns></returns>
        public static string GetMenuStartUser()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
        }
        /// <summary>
        /// Funkcja zwraca folder menu startowego wszyskich uzytkownikow
        /// </summary>
        /// <returns></returns>
        public static string GetMenuStartAll()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
        }



        /// <summary>
        /// Funkcja zwraca ALLUSERSPROFILE  w Windows 7 z katalogu 
        /// 
        /// C:\ProgramData
        /// 
        /// </summary>
        /// <returns></returns>
        public static string GetAppDataFolder()
        {

            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        #endregion

        #region ======= F U N K C J E   T W O R Z A C E   S K R O T Y ============

        /// <summary>
        /// Builds "&lt;desktop&gt;\&lt;sProgramName&gt;.lnk" pointing at
        /// sProgramFolder\sProgramAsemblyName; bAllUser picks the common desktop, which usually
        /// needs administrator rights to write.
        /// </summary>
        public static void CreateShortCutInPulpit(bool bAllUser, string sProgramName,
                                                  string sProgramFolder, string sProgramAsemblyName, string sIkonName)
        {
            string sPulpit = null;
            if (bAllUser)
                sPulpit = GetPulpitAll();
            else
                sPulpit = GetPulpitUser();


            WshShell         shell    = new WshShell(); //Create a new WshShell Interface
            IWshShortcut link     = (IWshShortcut)shell.CreateShortcut(sPulpit + "\\" + sProgramName + ".lnk"); //Link the interface to our shortcut
            // The icon path carries no ",index" suffix, so the first icon in that file is used.
            link.IconLocation     = sProgramFolder + "\\" + sIkonName;   // Wstawienie ikonki
            link.TargetPath       = sProgramFolder + "\\" + sProgramAsemblyName;
            link.Description      = sProgramName;
            link.Save(); // Save the shortcut
        }


        /// <summary>
        /// Same as the desktop shortcut but placed in a named subfolder of the Start Menu, which is
        /// created first because the shortcut cannot be saved into a missing folder.
        /// </summary>
        public static void CreateShortCutAppInMenuStart(bool bAllUser, string sMenuStartFolder, string sProgramName,
                                                        string sProgramFolder, string sProgramAsemblyName, string sIkonName)
        {
            string sMenuStart = null;
            if (bAllUser)
                sMenuStart = GetMenuStartAll();
            else
                sMenuStart = GetMenuStartUser();

            if (!FileDoomCls.IsExistsFolder(sMenuStart + "\\" + sMenuStartFolder))
                FileDoomCls.CreateDirectory(sMenuStart + "\\" + sMenuStartFolder);


            WshShell      shell    = new WshShell(); //Create a new WshShell Interface
            IWshShortcut  link     = (IWshShortcut)shell.CreateShortcut(sMenuStart + "\\" + sMenuStartFolder + "\\" + sProgramName + ".lnk"); //Link the interface to our shortcut
            link.IconLocation      = sProgramFolder + "\\" + sIkonName;   // Wstawienie ikonki
            link.TargetPath        = sProgramFolder + "\\" + sProgramAsemblyName;
            link.Description       = sProgramName;
            link.Save(); // Save the shortcut
        }


        /// <summary>
        /// Writes an Internet shortcut in INI form rather than through WshShell, since .lnk targets
        /// are files; an existing file with the same name is overwritten by StreamWriter.
        /// </summary>
        public static void CreateShortCutWebsideInMenuStart(bool bAllUser, string sMenuStartFolder, 
                                                             string sSzortCutName, string sProgramFolder,
                                                             string sIkonName, string sURL)
        {
            string sMenuStart = null;
            if (bAllUser)
                sMenuStart = GetMenuStartAll();
            else
                sMenuStart = GetMenuStartUser();

            if (!FileDoomCls.IsExistsFolder(sMenuStart + "\\" + sMenuStartFolder))
                FileDoomCls.CreateDirectory(sMenuStart + "\\" + sMenuStartFolder);

            using (StreamWriter writer = new StreamWriter(sMenuStart + "\\" + sMenuStartFolder + "\\" + sSzortCutName + ".url")) { 
                writer.WriteLine("[InternetShortcut]");
                writer.WriteLine("URL=" + sURL);
                // IconIndex 0 selects the first icon inside IconFile.
                writer.WriteLine("IconIndex=0");
                writer.WriteLine("IconFile=" + sProgramFolder + "\\" + sIkonName);  // Wstawienie ikonki
                writer.Flush();
            }
        }

       
        #endregion

        #region ======  D O D A W A N I E  E L E M E N T O W  Do   R E J E S T R U  ============

        /// <summary>
        /// Registers the program in Add/Remove Programs, trying the 32-bit view first; the 64-bit
        /// view is attempted only when that attempt returns false, so a success in the 32-bit view
        /// leaves the 64-bit view untouched.
        /// </summary>
        public static bool CreateUninstaller(string sProgramName, string sProgramFolder, string sProducent, 
                                             string sProgramAsemblyName, string sIconPath, string sVersion, 
                                             string sLinkURL, string sEMail, string sGUID) {

            bool bDobrze = CreateUninstaller(sProgramName, sProgramFolder, sProducent, sProgramAsemblyName, 
                                             sIconPath, sVersion, sLinkURL, sEMail, sGUID, RegistryView.Registry32);
            if (!bDobrze)
                bDobrze = CreateUninstaller(sProgramName, sProgramFolder, sProducent, sProgramAsemblyName,
                                            sIconPath, sVersion, sLinkURL, sEMail, sGUID, RegistryView.Registry64);

            return bDobrze;
        }


        /// <summary>
        /// Writes under Uninstall\&lt;sGUID&gt; in the given view. An existing key is reused, so a
        /// reinstall overwrites the values instead of adding a duplicate entry. Opening the
        /// Uninstall key happens outside the try, so exceptions from it reach the caller rather
        /// than becoming false.
        /// </summary>
        public static bool CreateUninstaller(string sProgramName, string sProgramFolder, string sProducent, 
                                             string sProgramAsemblyName, string sIconPath, string sVersion, 
                                             string sLinkURL, string sEMail, string sGUID, RegistryView registryView)
        {
            using (RegistryKey softwareKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView)
                                                           .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", true))
            {
                if (softwareKey == null)
                    return false;

                try
                {
                    RegistryKey myapp = null;
                    try
                    {
                         myapp = softwareKey.OpenSubKey(sGUID, true) ?? softwareKey.CreateSubKey(sGUID);
                         if (myapp == null)
                            return false;

                         myapp.SetValue("DisplayName",      sProgramName,                           RegistryValueKind.String);
                         myapp.SetValue("ApplicationVersion", sVersion,                             RegistryValueKind.String);
                         myapp.SetValue("Publisher",          sProducent,                           RegistryValueKind.String);
                         myapp.SetValue("DisplayIcon",        sIconPath,                            RegistryValueKind.String);  // Ścieżka do Ikony która jest wyskalowane 32x32
                         myapp.SetValue("DisplayVersion",     sVersion,                             RegistryValueKind.String);
                         myapp.SetValue("URLInfoAbout",       sLinkURL,                             RegistryValueKind.String);
                         myapp.SetValue("Contact",            sEMail,                               RegistryValueKind.String);
                         // The format yields eight digits, year then month then day, which is the
                         // form Windows reads for this value.
                         myapp.SetValue("InstallDate",        DateTime.Now.ToString("yyyyMMdd"),    RegistryValueKind.String);
                         // The installed executable is also the uninstaller; its path and the program
                         // folder passed as its argument are both quoted, so that a path with spaces
                         // stays whole.
                         myapp.SetValue("UninstallString",    "\"" + sProgramFolder + "\\" + sProgramAsemblyName + "\" \"" + sProgramFolder + "\"", RegistryValueKind.String);
                    }
                    finally
                    {
                        // The finally closes the subkey even when SetValue throws; the outer catch
                        // then turns that exception into false.
                        if (myapp != null)
                            myapp.Close();
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Stores the program's own settings under
        /// SOFTWARE\&lt;sKluczGlowny&gt;\&lt;sProgramName&gt;, with the same 32-then-64 fallback as
        /// CreateUninstaller.
        /// </summary>
        public static bool CreateRegistryApplication(string sKluczGlowny, string sProgramName, string sProgramFolder, 
                                                     string sFolderWAppData, string sGUID, string sVersion, string sProgramAsemblyName)
        {
            bool bDobrze = CreateRegistryApplication(sKluczGlowny, sProgramName, sProgramFolder, sFolderWAppData, sGUID, sVersion, sProgramAsemblyName, RegistryView.Registry32);
            if (!bDobrze) 
                bDobrze = CreateRegistryApplication(sKluczGlowny, sProgramName, sProgramFolder, sFolderWAppData, sGUID, sVersion, sProgramAsemblyName, RegistryView.Registry64);

            return bDobrze;
        }


        public static bool CreateRegistryApplication( string sKluczGlowny, string sProgramName, string sProgramFolder, 
                                                      string sFolderWAppData, string sGUID, string sVersion,
                                                      string sProgramAsemblyName, RegistryView registryView)
        {

            using (RegistryKey softwareKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView).OpenSubKey("SOFTWARE", true))
            {
                if (softwareKey == null)
                    return false;

                try
                {
                    RegistryKey epixKey = null;
                    RegistryKey myapp   = null;
                    try
                    {
                        // The parent key is opened writable or created, so several programs can
                        // share one sKluczGlowny key with a subkey each.
                        epixKey = softwareKey.OpenSubKey(sKluczGlowny, true)     ?? softwareKey.CreateSubKey(sKluczGlowny);
                        if (epixKey == null)
                            return false;

                        myapp  = epixKey.OpenSubKey(sProgramName, true)          ?? epixKey.CreateSubKey(sProgramName);
                        if (myapp == null)
                            return false;

                        myapp.SetValue("GUID",      sGUID,                                  RegistryValueKind.String);
                        // PATH is the full executable path, while ASSEMBLY below keeps just the
                        // file name, so readers can use either form.
                        myapp.SetValue("PATH",      sProgramFolder + "\\" + sProgramAsemblyName,  RegistryValueKind.String);
                        myapp.SetValue("NAME",      sProgramName,                           RegistryValueKind.String);
                        myapp.SetValue("APPDATA",   sFolderWAppData,                        RegistryValueKind.String);  
                        myapp.SetValue("VERSION",   sVersion,                               RegistryValueKind.String);
                        myapp.SetValue("ASSEMBLY",  sProgramAsemblyName,                          RegistryValueKind.String);
                    }
                    finally
                    {
                        // Closed child first, then parent, matching the order they were opened.
                        if (myapp != null)
                            myapp.Close();
                        if (epixKey != null)
                            epixKey.Close();
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Records the install and version data once under SOFTWARE\Classes, using the same
        /// 32-then-64 view fallback.
        /// </summary>
        public static bool CreateRegistryCodeDate(string sPodpis, string sDataInstalacji, string sDataWersji) {
            bool bDobrze = CreateRegistryCodeDate(sPodpis, sDataInstalacji, sDataWersji, RegistryView.Registry32);
            if (!bDobrze)
                bDobrze = CreateRegistryCodeDate(sPodpis, sDataInstalacji, sDataWersji, RegistryView.Registry64);

            return bDobrze;
        }

        public static bool CreateRegistryCodeDate(string sPodpis, string sDataInstalacji, string sDataWersji, RegistryView registryView)
        {

            using (RegistryKey softwareKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView)
                                      .OpenSubKey("SOFTWARE\\Classes", true))
            {
                if (softwareKey == null)
                    return false;

                try
                {
                    RegistryKey myapp = null;
                    try
                    {
                        // If a key named sPodpis already exists the method reports success without
                        // writing, so the first recorded values survive later reinstalls. Any
                        // exception from this check is swallowed and creation is attempted anyway.
                        if (softwareKey.OpenSubKey(sPodpis) != null) { 
                            softwareKey.Close();
                            return true;
                        }
                    }
                    catch { }

                    try
                    {
                        myapp = softwareKey.CreateSubKey(sPodpis);
                        // DP repeats the key's own name as a value alongside the two supplied
                        // strings.
                        myapp.SetValue("DP",        sPodpis,                                  RegistryValueKind.String);
                        myapp.SetValue("DD",        sDataInstalacji,                          RegistryValueKind.String);
                        myapp.SetValue("DW",        sDataWersji,                              RegistryValueKind.String);
                    }
                    finally
                    {
                        if (myapp != null)
                            myapp.Close();
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }


        #endregion  


        /// <summary>
        /// Funkcja zwraca wersję Pliku EXE w jakziej kompilacji
        /// Ogonek: 
        ///   assembly Info :
        ///
        ///   [assembly: AssemblyVersion("1.0.*")]
        ///   [assembly: AssemblyFileVersion("1.0.0.0")]
        /// </summary>
        /// <param name="sNazwaPlikuEXE"></param>
        /// <param name="sFolder"></param>
        /// <returns></returns>
        public static string GetAssemblyVersion(string sNazwaPlikuEXE, string sFolder)
        {
            // ToString(3) keeps major.minor.build only; an assembly version 1.0.5123.4567 returns
            // "1.0.5123". GetAssemblyName throws if the path is missing or not a .NET assembly.
            return AssemblyName.GetAssemblyName(sFolder + "\\" + sNazwaPlikuEXE).Version.ToString(3);
        }



        /// <summary>
        /// Funkcja zwraca ID EXE użyskanja z NMazwy Pliku i jego  FOLDERU
        /// </summary>
        /// <param name="sNazwaPlikuEXE"></param>
        /// <param name="sFolder"></param>
        /// <returns></returns>
        public static string GetGUIDByName(string sNazwaPlikuEXE, string sFolder)
        {
            string sPelnaSciezka = sFolder + "\\" + sNazwaPlikuEXE;                     // Utworzenie ścieżki do pliku
            // MD5 yields exactly 16 bytes, the size the Guid constructor requires, so the same
            // folder and file name always give the same GUID. Uppercasing first makes paths
            // differing only in letter case map to one GUID. Encoding.Default follows the system
            // code page, so non-ASCII paths may hash differently on machines with other code
            // pages.
            return (new Guid(MD5.Create().ComputeHash(Encoding.Default.GetBytes(sPelnaSciezka.ToUpper())))).ToString();
        }


        /// <summary>
        /// The prefix is prepended before hashing, so different prefixes give different keys on the
        /// same computer.
        /// </summary>
        public static bool SetKeyMahine( string sFolder, string sPrzedrostek)
        {
            string sKeyCrypto = CryptoMD5.MD5Hash(sPrzedrostek + MachineKey.GetComputerGuid()); // Tworzenie Kodu na podstawie GUID  tego komputera
            // FileDoomCls.WriteFile is treated as succeeding only when it returns 1; any other
            // value becomes false.
            if (FileDoomCls.WriteFile(sFolder + "\\" + Plik_CRYPTO, Encoding.UTF8, new string[] { sKeyCrypto }) != 1)
                return false;

            return true; // Jest OK
        }

        /// <summary>
        /// Unlike SetKeyMahine, the folder argument is relative: it is appended to the common
        /// application data folder, and the subfolder is created when absent.
        /// </summary>
        public static bool SaveLanguage(string sFolderAppData, string sJezyk)
        {
            // Zapis Jezyka Programu jako uzyskanego w pierwsze komunikacji z Operatorem 
            string sFolder = GetAppDataFolder() + "\\" + sFolderAppData;

            // Only folder creation is guarded here; the later write reports failure through its
            // return value instead.
            try { 
                if (!FileDoomCls.IsExistsFolder(sFolder))
                    FileDoomCls.CreateDirectory(sFolder);
            }
            catch { 
                return false;
            }

            // The language text is stored after passing through CryptoBase64.EncodeBase64, so
            // readers must decode it the same way.
            string sJezykCrypto = CryptoBase64.EncodeBase64(sJezyk);
            if (FileDoomCls.WriteFile(sFolder + "\\" + Plik_JEZYK, new string[] { sJezykCrypto }) != 1)
                return false;

            return true; // Jest OK
        }

        /// <summary>
        /// Funkcja pokazuje plik readme.txt  po naciśnięciu na checkbox w formularzu InstaFinish
        /// </summary>
        /// <param name="sDirectoryAndFileName"></param>
        public static void ShowReadMeFile(string sDirectoryAndFileName)
        {
            try
            {
                // Starting a document path opens it in the program associated with its extension.
                // Any failure, such as a missing file, is ignored so the finishing step goes on.
                Process.Start(sDirectoryAndFileName);
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Funkcja uruchamia program 
        /// </summary>
        /// <param name="sDirectoryAndFileName"></param>
        public static void RunProgram(string sDirectoryAndFileName)
        {
            ProcessStartInfo info = new ProcessStartInfo(sDirectoryAndFileName);
            // Major version 6 and above covers Vista and later, where the runas verb asks UAC to
            // start the program elevated. Declining the prompt raises an exception, which the
            // catch below ignores.
            if (Environment.OSVersion.Version.Major >= 6) 
                info.Verb = "runas";

            try {
                Process.Start(info);
            }
            catch (System.Exception) { }
        }


        public static bool IsStartupItem(string sApplicationName)
        {
            // Checks only the current user's Run key. Presence is judged by the value existing,
            // whatever path it holds.
            using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                if (runKey.GetValue(sApplicationName) == null) 
                    return false;

            return true;
            
        }
        public static void AddApplicationToStartup(string sApplicationName, string sDirectoryAndFileName)
        {
            // An existing entry is never replaced, so a value already stored under this name keeps
            // its old path. Run entries under HKEY_CURRENT_USER start the program at that user's
            // logon only.
            if (!IsStartupItem(sApplicationName)) 
                 using (RegistryKey runKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                     runKey.SetValue(sApplicationName, sDirectoryAndFileName);
        }
    }
}
