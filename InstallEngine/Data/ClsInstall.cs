/*
 * Static helpers for a program installer. They find the standard Windows folders and create
 * desktop and Start menu shortcuts, including web links. They write uninstall, program and
 * registration entries under HKEY_LOCAL_MACHINE. Other helpers derive a version string and a GUID
 * from the program's executable, write a machine-bound key file and an encoded language file,
 * launch files, and register the program to run at user logon. Each registry writer comes as a
 * pair: the public wrapper tries the 32-bit registry view first and uses the 64-bit view only when
 * that fails. No state is shared beyond the two file-name constants.
 */
using CreateShortcut;
using FileDoom;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using static System.Environment;

using CryptoLib;


namespace InstallEngine.Data
{
    /// <summary> Prosta klasa pomocna przy instalacji programu </summary>
    public static class ClsInstall
    {
        /// <summary> Plik zawierający końcowy GUID 
        /// i służacy do szyfrowania w ramach komputera </summary>
        public const string Plik_CRYPTO = "setup.cry";

        /// <summary> Plik z językiem do wyświetlania okienek</summary>
        public const string Plik_JEZYK = "setup.lae";



        /// <summary> Zwraca folder główny w którym jest folder do zainstalowania programu </summary>
        /// <returns>Nazwa folderu w którym jest folder do zainstalowania programu </returns>
        public static string GetFolderMenuFile() // Użytkownik lub wszyscy
        {
            // 64-bit OS
            if ((8 == IntPtr.Size)
             || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                //It checks whether the length of the IntPtr variable is 8 then  Operating System is 64-bit
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else // 32-bit OS
            {
                // This branch runs only for a 32-bit process on 32-bit Windows. The branch above
                // covers a 64-bit process (pointer size 8) and a 32-bit process under WOW64, which
                // is when PROCESSOR_ARCHITEW6432 is set. Both of those get the x86 Program Files
                // folder.
                return Environment.GetEnvironmentVariable("ProgramFiles");
            }
        }

        /// <summary> Zwraca folder z pulpitem użytkownika </summary>
        /// <returns>folder z pulpitem użytkownika </returns>
        public static string GetPulpitUser() { return GetFolderPath(SpecialFolder.Desktop); }

        /// <summary> Zwraca folder  z podstawowym pulpitem </summary>
        /// <returns>folder z podstawowym pulpitem </returns>
        public static string GetPulpitAll() { return GetFolderPath(SpecialFolder.CommonDesktopDirectory); }


        /// <summary> Zwraca folder z Menu Użytkownika </summary>
        /// <returns>folder z Menu Użytkownika </returns>
        public static string GetMenuStartUser() { return GetFolderPath(SpecialFolder.StartMenu); }

        /// <summary> Zwraca folder z Menu wszyscy </summary>
        /// <returns>folder z Menu wszyscy </returns>
        public static string GetMenuStartAll() { return GetFolderPath(SpecialFolder.CommonStartMenu); }

        /// <summary>Zwraca podstawowy folder danych gdzie powinny być przechowywane plik konfiguracyjne</summary>
        /// <returns> folder podstawowy folder danych</returns>
        public static string GetAppDataFolder() { return GetFolderPath(SpecialFolder.CommonApplicationData); }






        /// <summary> Tworzy skrót na pulpicie w zależności od tego czy jest dla wszystkich użytkowników</summary>
        /// <param name="bAllUser">czy skrót powinna być dostępna dla wszystkich </param>
        public static void CreateShortCutInPulpit(bool bAllUser,
                                                  string sProgramName, string sProgramFolder,
                                                  string sProgramAsemblyName, string sIkonName) 
        {
            // The link file is named after the program and placed on the common or the user
            // desktop. Its target is the executable inside the program folder. The remaining
            // arguments are the program name, the icon file from the same folder and null. For
            // example, name "App" and folder "C:\P" give "<desktop>\App.lnk" pointing at
            // "C:\P\<assembly>".
            ShellLinkHelper.CreateShortcut(
                           (bAllUser ? GetPulpitAll() : GetPulpitUser()) + "\\" + sProgramName + ".lnk",
                           sProgramFolder + "\\" + sProgramAsemblyName,
                           sProgramName,
                           sProgramFolder + "\\" + sIkonName,
                           null);
        }

 
        /// <summary>
        /// Builds the same kind of .lnk as the desktop variant, but inside a named subfolder of the
        /// common or the user Start menu.
        /// </summary>
        public static void CreateShortCutAppInMenuStart(bool bAllUser,
                                                        string sMenuStartFolder, string sProgramName, string sProgramFolder,
                                                        string sProgramAsemblyName, string sIkonName)
        {
            // The Start menu root is chosen once, so the folder check and the link path below
            // refer to the same location.
            string sMenu = bAllUser ? GetMenuStartAll() : GetMenuStartUser() ;

            // The subfolder is created first because the shortcut file cannot be written into a
            // directory that does not exist.
            if (!FileDoomCls.IsExistsFolder(sMenu + "\\" + sMenuStartFolder))
                FileDoomCls.CreateDirectory(sMenu + "\\" + sMenuStartFolder);

            ShellLinkHelper.CreateShortcut(
                 sMenu + "\\" + sMenuStartFolder + "\\" + sProgramName + ".lnk",
                 sProgramFolder + "\\" + sProgramAsemblyName,
                 sProgramName,
                 sProgramFolder + "\\" + sIkonName,
                 null);
        }


        /// <summary>
        /// Writes an Internet shortcut (.url) rather than a shell link. This is a small INI-style
        /// text file that Windows opens with the default browser.
        /// </summary>
        public static void CreateShortCutWebsideInMenuStart(bool bAllUser,
                                                  string       sMenuStartFolder, 
                                                  string       sSzortCutName,
                                                  string       sProgramFolder,
                                                  string       sIkonName,
                                                  string       sURL)
        {
            // Same common-versus-user choice of Start menu root as for program shortcuts.
            string sMenu = bAllUser ? GetMenuStartAll() : GetMenuStartUser();

            // The target subfolder must exist before StreamWriter can create the .url file inside
            // it.
            if (!FileDoomCls.IsExistsFolder(sMenu + "\\" + sMenuStartFolder))
                FileDoomCls.CreateDirectory(sMenu + "\\" + sMenuStartFolder);

            // StreamWriter replaces any existing file with the same name, so running again
            // rewrites the link.
            using (StreamWriter writer = new StreamWriter(sMenu + "\\" + sMenuStartFolder + "\\" + sSzortCutName + ".url"))
            {
                // The section header must come first for the file to be read as an Internet
                // shortcut.
                writer.WriteLine("[InternetShortcut]");
                writer.WriteLine("URL=" + sURL);
                // Index 0 selects the first icon in the icon file named on the next line.
                writer.WriteLine("IconIndex=0");
                writer.WriteLine("IconFile="  + sProgramFolder + "\\" + sIkonName);
                writer.Flush();
            }
        }


        /// <summary>
        /// Returns true as soon as one registry view accepts the uninstall entry. On 64-bit Windows
        /// the 32-bit view is the WOW6432Node branch, so the 64-bit view is tried only after that
        /// write fails.
        /// </summary>
        public static bool CreateUninstaller(string sProgramName, string sProgramFolder, string sProducent,
                                         string sProgramAsemblyName, string sIconPath,
                                         string sVersion, string sLinkURL, string sEMail, string sGUID)
        {
            bool b = CreateUninstaller(sProgramName, sProgramFolder, sProducent,
                                         sProgramAsemblyName, sIconPath,
                                         sVersion, sLinkURL, sEMail, sGUID, RegistryView.Registry32 );

            if(!b) b = CreateUninstaller(sProgramName, sProgramFolder, sProducent,
                                         sProgramAsemblyName, sIconPath,
                                         sVersion, sLinkURL, sEMail, sGUID, RegistryView.Registry64);

            return b;
        }
        

        /// <summary> Tworzy wpis odinstalujący w rejestrze </summary>
        public static bool CreateUninstaller(string sProgramName, string sProgramFolder, string sProducent,
                                         string sProgramAsemblyName, string sIconPath,
                                         string sVersion, string sLinkURL, string sEMail, string sGUID,
                                         RegistryView registryView)
        {
            //HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall

            using (RegistryKey? key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView)
                                                                     .OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall", true))
            {
                // A null key means the Uninstall key does not exist in this view. Exceptions
                // thrown while opening it occur before the try below and propagate to the caller.
                if (key == null) return false;
                try
                {
                    RegistryKey? subKey = null;

                    try
                    {
                        // The entry is keyed by the GUID, so installing again with the same GUID
                        // reuses and overwrites the existing key instead of adding a second entry.
                        subKey = key.OpenSubKey(sGUID, true) ?? key.CreateSubKey(sGUID); 

                        if (subKey == null) return false;

                        subKey.SetValue("DisplayName", sProgramName);
                        subKey.SetValue("ApplicationVersion", sVersion);
                        subKey.SetValue("Publisher", sProducent);
                        subKey.SetValue("DisplayIcon", sIconPath);
                        subKey.SetValue("DisplayVersion", sVersion);
                        subKey.SetValue("URLInfoAbout", sLinkURL);
                        subKey.SetValue("Contact", sEMail);
                        // The local date is written in the eight-digit yyyyMMdd form.
                        subKey.SetValue("InstallDate", DateTime.Now.ToString("yyyyMMdd"));
                        // The uninstaller is the program's own executable. Its path and the install
                        // folder passed as its argument are both quoted so that paths containing
                        // spaces stay whole.
                        subKey.SetValue("UninstallString", "\"" + sProgramFolder + "\\" + sProgramAsemblyName + "\" \"" + sProgramFolder + "\"");
                    }
                    finally
                    {
                        // The subkey is closed here even when a SetValue call throws, while the
                        // outer key is released by its using block.
                        subKey?.Close();
                    }
                }
                catch
                {
                    // Any failure while writing, such as missing write rights, becomes false,
                    // which lets the wrapper try the other registry view.
                    return false;
                }
            }

            return true;
        }


               
        /// <summary>  Dodaje informacje o programie w rejestrze gdzie przechowuje się również informacje programy </summary>
        public static bool CreateRegistryApplication(string sKluczGlowny, string sProgramName, 
                                          string sProgramFolder, string sFolderWAppData, string sGUID,
                                          string sVersion, string sProgramAsemblyName)
        {
            // The 32-bit view is attempted first. The 64-bit view is used only when that attempt
            // returns false.
            bool b = CreateRegistryApplication(sKluczGlowny, sProgramName,
                                          sProgramFolder, sFolderWAppData, sGUID,
                                          sVersion, sProgramAsemblyName, RegistryView.Registry32);

            if (!b) b = CreateRegistryApplication(sKluczGlowny, sProgramName,
                                                  sProgramFolder, sFolderWAppData, sGUID,
                                                  sVersion, sProgramAsemblyName, RegistryView.Registry64);

            return b;
        }



        /// <summary>  Dodaje informacje o programie w rejestrze gdzie przechowuje się również informacje programy 
        /// </summary>
        public static bool CreateRegistryApplication(string sKluczGlowny, string sProgramName,
                                    string sProgramFolder, string sFolderWAppData, string sGUID,
                                    string sVersion, string sProgramAsemblyName, RegistryView registryView)
        {
            //HKEY_LOCAL_MACHINE/SOFTWARE/katalog_programu

            using (RegistryKey? key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, registryView)
                                                                 .OpenSubKey("SOFTWARE", true))
            {
                // A null key means SOFTWARE could not be opened in this view.
                if(key == null) return false;
                try
                {
                    RegistryKey? subKey = null;

                    try
                    {
                        // The program key sits under a shared parent key. Either key is reused
                        // when it already exists. The parent is closed when the block ends, the
                        // program key in the finally block.
                        using RegistryKey? parentKey = key.OpenSubKey(sKluczGlowny, true) ?? key.CreateSubKey(sKluczGlowny); 
                            
                        // A null result means the shared parent key could not be opened or
                        // created, so no program values are written.
                        if (parentKey == null) return false;

                        // Opening with write access first keeps existing values of an earlier
                        // install that are not overwritten below.
                        subKey = parentKey.OpenSubKey(sProgramName, true) ?? parentKey.CreateSubKey(sProgramName);

                        if (subKey == null) return false;

                        subKey.SetValue("GUID",    sGUID);
                        // PATH holds the full executable path. For example, folder "C:\P" and
                        // assembly "a.exe" give "C:\P\a.exe", while ASSEMBLY keeps only "a.exe".
                        subKey.SetValue("PATH",    sProgramFolder + "\\" + sProgramAsemblyName);
                        subKey.SetValue("NAME",    sProgramName);
                        subKey.SetValue("APPDATA", sFolderWAppData);
                        subKey.SetValue("VERSION", sVersion);
                        subKey.SetValue("ASSEMBLY", sProgramAsemblyName);
                    }
                    finally
                    {
                        subKey?.Close();
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }



        /// <summary>  Dodaje informacje o programie w rejestrze gdzie przechowuje się również informacje programy 
        ///  "SOFTWARE/Classes" - lokalizacja dla wszystkich
        /// </summary>
        public static bool CreateRegistryCodeDate(string sPodpis, string sDataInstalacji, string sDataWersji)
        {
            // Like the other wrappers, this falls back to the 64-bit view only when the 32-bit
            // attempt fails.
            bool b = CreateRegistryCodeDate(sPodpis,  sDataInstalacji,  sDataWersji,
                                                  RegistryView.Registry32);

            if (!b) b = CreateRegistryCodeDate(sPodpis, sDataInstalacji, sDataWersji,
                                                  RegistryView.Registry64);

            return b;

        }

            /// <summary>  Dodaje informacje o programie w rejestrze gdzie przechowuje się również informacje programy 
            ///  "SOFTWARE/Classes" - lokalizacja dla wszystkich
            /// </summary>
            public static bool CreateRegistryCodeDate(string sPodpis,  string sDataInstalacji, string sDataWersji, 
                                                  RegistryView registryView)
        {
            using RegistryKey? key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView)
                                                .OpenSubKey("SOFTWARE\\Classes", true);
            // A null key means SOFTWARE\Classes is missing in this view, and false lets the
            // wrapper try the other view.
            if (key == null) return false;
            try
            {
                RegistryKey? subKey = null;
                try
                {
                    try
                    {
                        // If a subkey named sPodpis already exists, the method returns true
                        // without writing. Values stored by the first run are therefore kept on
                        // later installs.
                        if(key.OpenSubKey(sPodpis)!=null)
                        {
                            key.Close();
                            return true;
                        }
                    }                    
                    catch { }

                    // CreateSubKey also opens the key if it already exists, and it opens it
                    // writable.
                    subKey = key.CreateSubKey(sPodpis);

                    // The key stores sPodpis itself and the two date strings exactly as passed in.
                    // They are not parsed or formatted here.
                    subKey.SetValue("DP", sPodpis);
                    subKey.SetValue("DD", sDataInstalacji);
                    subKey.SetValue("DW", sDataWersji);
                }
                finally
                {
                    subKey?.Close();
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

   
        public static string GetAssemblyVersion(string sNazwaPlikuEXE, string sFolder)
        {
            // FileVersion is null when the file carries no version resource. The ?? fallback below
            // handles that case.
            string? sVersja = FileVersionInfo.GetVersionInfo(sFolder + "\\" + sNazwaPlikuEXE).FileVersion;

            return System.Version.TryParse(sVersja, out System.Version? version) ?
                    version.ToString(3) : sVersja ?? "1.0.0";
        }


        /// <summary>
        /// Derives a stable GUID from the executable's full path. Upper-casing makes "c:\p\a.exe"
        /// and "C:\P\A.EXE" give the same value. The same install path therefore reproduces the
        /// same GUID, and with it the same uninstall key.
        /// </summary>
        public static string GetGUIDByName(string sNazwaPlikuEXE, string sFolder)
        {
            string sNazwaPlikuPlus = sFolder + "\\" + sNazwaPlikuEXE;
            MD5 md5 = MD5.Create();
            // MD5 yields exactly 16 bytes, which is the length the Guid byte-array constructor
            // requires.
            byte[] data = md5.ComputeHash(Encoding.Default.GetBytes(sNazwaPlikuPlus.ToUpper()));
            return new Guid(data).ToString();
        }

        /// <summary>
        /// Hashes the prefix joined to the value from MachineKey.GetComputerGuid. It writes that
        /// hash as the only line of the crypto file in the given folder.
        /// </summary>
        public static bool SetKeyMahine(string sFolder, string sPrzedrostek)
        {
            string sGUID = CryptoMD5.MD5Hash(sPrzedrostek + MachineKey.GetComputerGuid());

            // Success is reported only when WriteFile returns 1.
            return FileDoomCls.WriteFile(sFolder + "\\" + Plik_CRYPTO, Encoding.UTF8, new string[] { sGUID })==1;
        }


        /// <summary>
        /// Stores the chosen language in the language file under the common application data
        /// folder. The subfolder is created first if needed.
        /// </summary>
        public static bool SaveLanguage(string sFolderAppData, string sJezyk)
        {
            string sFolderAppDataNaz = GetAppDataFolder() + "\\" + sFolderAppData;
            try
            {
                // A failure to check or create the folder returns false before any file write is
                // attempted.
                if (!FileDoomCls.IsExistsFolder(sFolderAppDataNaz))
                    FileDoomCls.CreateDirectory(sFolderAppDataNaz);
            }
            catch { return false; }

            // The file holds the value returned by CryptoBase64.EncodeBase64, not the raw language
            // text.
            string s = CryptoBase64.EncodeBase64(sJezyk);

            return FileDoomCls.WriteFile(sFolderAppDataNaz + "\\" + Plik_JEZYK, new string[] { s }) == 1;
        }

        /// <summary>
        /// UseShellExecute lets a document, not only an executable, open in its associated program.
        /// Any failure to start is ignored.
        /// </summary>
        public static void ShowReadMeFile(string sDirectoryAndFileName)
        {
            try
            {
                Process.Start(new ProcessStartInfo(sDirectoryAndFileName) { UseShellExecute = true });
            }
            catch 
            { 
            }
        }

        /// <summary>
        /// Starts the given file through the shell. The runas verb is added only on Windows major
        /// version 6 or above.
        /// </summary>
        public static void RunProgram(string sDirectoryAndFileName)
        {
            // uruchamiam aplikacje jak administrator
            ProcessStartInfo processInfo = new ProcessStartInfo(sDirectoryAndFileName) { UseShellExecute = true };
            // Major version 6 and above support the runas verb, which asks for elevation through
            // the consent prompt.
            if (Environment.OSVersion.Version.Major >= 6) // Windows Vista or higher
            {
                processInfo.Verb = "runas";
            }

            try
            {
                // If the user declines elevation, Process.Start throws. The catch below swallows
                // that and returns without reporting it.
                Process.Start(processInfo);
            }
            catch
            {
                return;
            }
        }

        // *** uruchamianie z windows ***
        public static bool IsStartupItem(string sApplicationName)
        {
            using RegistryKey? keyCU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            // This checks only that a value with that name exists under the current user's Run
            // key. The stored path is not compared.
            return keyCU.GetValue(sApplicationName) != null;
        }

        /// <summary> Dodaje aplikację do uruchamiania z startem windows </summary>
        public static void AddApplicationToStartup(string sApplicationName, string sDirectoryAndFileName)
        {
            // The entry is added only when no value of that name exists, so an existing entry
            // keeps its old path.
            if (!IsStartupItem(sApplicationName))
            {
                using RegistryKey? keyCU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                // The value name is the application name and the data is the command to run.
                // Because it sits under HKEY_CURRENT_USER, it applies to the current user only.
                keyCU.SetValue(sApplicationName, sDirectoryAndFileName);
            }
        }
    }
}
