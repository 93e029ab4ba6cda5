/*
 * Carries out an application install from the choices made on the setup screens and reports each
 * finished step through a callback. Instaluj can first prepare an SQL Server or MySQL database: a
 * login or user, a database, then the decrypted scripts and an administrator row inside one
 * transaction. It checks the password-protected archive in Data\ and unpacks it into the target
 * folder, renames the uninstaller, and creates shortcuts. It then writes registry and uninstall
 * entries, encrypted settings, trial and licence data, and the language and connection files under
 * the AppData folder, and can unpack more archives there. IloscKrokow must match the number of
 * callbacks so a progress bar can be sized before Instaluj runs.
 */
using System;
using System.IO;
using DBHelperInstall;
using DBMySQLHelperInstall;
using FileDoom;
using ArchiveDoom;
using CryptoLib;
using UpdateDataInstallApp;
using IUDoom;
using InstallEngine.Windows;

// In this namespace ClsInstall is the one each version builds: InstallEngine.Data.ClsInstall in the
// WPF version, InstallEngine.ClsInstall (found in the enclosing namespace) in the Windows Forms one.
namespace InstallEngine.Data
{
    /// <summary>
    /// The install itself, step by step and without a screen: InstallWindow (WPF) and FrmInstall
    /// (Windows Forms) run it and show its progress.
    /// </summary>
    public class ClsInstalacja
    {
        /// <summary>
        /// Key for the encrypted settings, security-file, registry-date and licence values written
        /// by this class.
        /// </summary>
        public const string KEY_AES = "YOUR_AES_KEY"; //key
        /// <summary>
        /// Key that decrypts the *.csql scripts in Data\SQL.
        /// </summary>
        public const string KEY_AES_SQL = "YOUR_SQL_SCRIPT_KEY"; //key
        /// <summary>
        /// Key for the stored connection values and for the administrator password inserted into
        /// UR_Role.
        /// </summary>
        public const string STR_PASS_BD = "YOUR_DB_SETTINGS_KEY"; //key
        /// <summary>
        /// File name of the encrypted connection settings that SaveDBConnection writes into the
        /// AppData subfolder.
        /// </summary>
        public const string STR_FILE_CONECT = "BDConnect.dbc";
        /// <summary>
        /// Used for the Start menu website shortcut and the uninstall entry, unless the flag on
        /// clsUIData that is compared with "1" is set.
        /// </summary>
        public const string STR_WEB_FP = "https://contoso.example";
        public const string STR_EMAIL_FP = "office@contoso.example";
        public const string STR_NAME_FP = "Contoso Soft";
        /// <summary>
        /// Publisher name given to CreateRegistryApplication instead of STR_NAME_FP when that flag
        /// is "1".
        /// </summary>
        public const string STR_NO_NAME_FP = "Program Guide";

        private readonly string sJezyk;
        private readonly string sFolder;
        /// <summary>
        /// "A" or "U" selects one of the two desktop shortcut calls. Any other value creates no
        /// desktop shortcut.
        /// </summary>
        private readonly string sPulpitSkrut;
        private readonly bool bMenuStartSkrut;
        private readonly string sFileUstawieniaKryptoName;
        private readonly string sFileUstawieniaLicensName;
        private readonly string sImieLicencja;
        private readonly string sNazwiskiLicencja;
        private readonly string sNazwaFirmyLicencja;
        private readonly string sHostSQL;
        private readonly string sDomyslnaBazaDanychSQL;
        private readonly bool bTworzBazeDanych;
        private readonly string sLoginAdministratoraProgramu;
        private readonly string sHasloAdministratoraProgramu;
        private readonly bool bZainstalowacBazeSQL;
        /// <summary>
        /// Chooses between a trial end date sTraiWersiaData days ahead and an unlimited one. It
        /// also picks the _T or _F suffix of the registry lookup.
        /// </summary>
        private readonly bool bTrialWersiaData;
        private readonly ClsUIData clsUIData;

        /// <summary>
        /// Only stores the choices. Nothing is checked or changed on disk until Instaluj runs.
        /// </summary>
        public ClsInstalacja(ClsUIData clsUIData, string sJezyk, string sFolder, string sPulpitSkrut, bool bMenuStartSkrut, string sFileUstawieniaKryptoName, string sFileUstawieniaLicensName, string sImieLicencja, string sNazwiskiLicencja, string sNazwaFirmyLicencja,
            string sHostSQL, string sDomyslnaBazaDanychSQL, bool bTworzBazeDanych, string sLoginAdministratoraProgramu, string sHasloAdministratoraProgramu, bool bZainstalowacBazeSQL, bool bTrialWersiaData)
        {
            this.clsUIData = clsUIData;
            this.sJezyk = sJezyk;
            this.sFolder = sFolder;
            this.sPulpitSkrut = sPulpitSkrut;
            this.bMenuStartSkrut = bMenuStartSkrut;
            this.sFileUstawieniaKryptoName = sFileUstawieniaKryptoName;
            this.sFileUstawieniaLicensName = sFileUstawieniaLicensName;
            this.sImieLicencja = sImieLicencja;
            this.sNazwiskiLicencja = sNazwiskiLicencja;
            this.sNazwaFirmyLicencja = sNazwaFirmyLicencja;
            this.sHostSQL = sHostSQL;
            this.sDomyslnaBazaDanychSQL = sDomyslnaBazaDanychSQL;
            this.bTworzBazeDanych = bTworzBazeDanych;
            this.sLoginAdministratoraProgramu = sLoginAdministratoraProgramu;
            this.sHasloAdministratoraProgramu = sHasloAdministratoraProgramu;
            this.bZainstalowacBazeSQL = bZainstalowacBazeSQL;
            this.bTrialWersiaData = bTrialWersiaData;
        }

        /// <summary>
        /// How many times Instaluj calls krok: the first tick, two database ticks, then clearing the
        /// folder, unzipping, renaming the uninstaller, the desktop shortcut and the Start menu.
        /// </summary>
        public int IloscKrokow()
        {
            // Example: with a database to install and packed folders the result is 8 + 1 = 9.
            // Without a database but with packed folders it is 6 + 1 = 7.
            int iMaximum;
            if (clsUIData.sJestBazaDanychSQL == "1" && bZainstalowacBazeSQL == true)
            {
                // Eight steps with a database, six without.
                iMaximum = 8;
            }
            else
            {
                iMaximum = 6;
            }
            // This matches the extra krok that Instaluj calls just before RozpakujKatalogi.
            if (clsUIData.sJestFolderZeSpakowanymiKatalogami == "1")
            {
                iMaximum += 1;
            }
            return iMaximum;
        }

        /// <summary>
        /// Runs the whole install on the caller's (UI) thread and calls krok after each step, so
        /// the caller's progress bar can repaint. Each step that fails ends the install at once
        /// with false. From the registry step on, failures only clear bInstall, so the later steps
        /// are skipped.
        /// </summary>
        public bool Instaluj(Action krok)
        {
            // The first tick comes before any work, so the bar moves as soon as the install
            // starts.
            krok();

            if (clsUIData.sJestBazaDanychSQL == "1" && bZainstalowacBazeSQL == true)
            {
                // "MM" selects the SQL Server helpers and "MY" the MySQL ones. Any other value
                // skips the database work and its two ticks.
                if (clsUIData.sBazaDanychRodzajSQL == "MM")
                {
                    SqlClientHelperInstall dbHSQL = new SqlClientHelperInstall();

                    // AddBasicSQL runs before BeginTransaction, so a login, user or database it
                    // creates stays even if a later step rolls back.
                    if (!AddBasicSQL(dbHSQL, bTworzBazeDanych))
                    {
                        return false;
                    }
                    krok();

                    // The scripts and the administrator row share one transaction, so a failure in
                    // either rolls back both.
                    if (!dbHSQL.BeginTransaction())
                    {
                        return false;
                    }

                    if (!AddScriptSQL(dbHSQL))
                    {
                        dbHSQL.RollbackTransaction();
                        return false;
                    }

                    if (!AddUserSQL(dbHSQL))
                    {
                        dbHSQL.RollbackTransaction();
                        return false;
                    }


                    // A failed commit is followed by a rollback attempt before the install gives
                    // up.
                    if (!dbHSQL.CommitTransaction())
                    {
                        dbHSQL.RollbackTransaction();
                        return false;
                    }

                    if (!dbHSQL.CloseConection())
                    {
                        return false;
                    }
                    krok();
                }
                else if (clsUIData.sBazaDanychRodzajSQL == "MY")
                {
                    MySqlClientHelperInstall dbHMyS = new MySqlClientHelperInstall();

                    // The MySQL version also takes sHostSQL, which becomes the host part of any
                    // user it creates.
                    if (!AddBasicSQL(dbHMyS, sHostSQL, bTworzBazeDanych))
                    {
                        return false;
                    }
                    krok();

                    if (!dbHMyS.BeginTransaction())
                    {
                        return false;
                    }

                    if (!AddScriptSQL(dbHMyS))
                    {
                        dbHMyS.RollbackTransaction();
                        return false;
                    }

                    if (!AddUserSQL(dbHMyS))
                    {
                        dbHMyS.RollbackTransaction();
                        return false;
                    }


                    if (!dbHMyS.CommitTransaction())
                    {
                        dbHMyS.RollbackTransaction();
                        return false;
                    }

                    if (!dbHMyS.CloseConection())
                    {
                        return false;
                    }
                    krok();
                }                
            }

            // The main exe is checked in the archive, and read with the password, before the
            // target folder is emptied. So a wrong password or a damaged archive leaves an
            // existing install untouched.
            if (!ArchiveManager.IsFileInZipFolder(clsUIData.sNazwaPlikuEXE, @"Data\" + clsUIData.sNazwaZip, clsUIData.sHasloZip))
            {
                return false;
            }

            try
            {
                // An existing target folder is emptied, not deleted, so the folder itself remains.
                if (!Directory.Exists(sFolder))
                {
                    Directory.CreateDirectory(sFolder);
                }
                else
                {
                    FileDoomCls.DeleteAllFiles(sFolder);
                }
            }
            catch
            {
                return false;
            }
            krok();

            // Unpacks the archive with its folders and overwrites files of the same name. Like the
            // check above, the Data\ path is relative to the working directory.
            if (!ArchiveManager.UnZipFolder(sFolder, @"Data\" + clsUIData.sNazwaZip, clsUIData.sHasloZip))
            {
                return false;
            }
            krok();

            try
            {
                // When the unpacked files hold Uninstall.exe, it is renamed to
                // sNazwaProgramuOdinstalujacego and its config file follows it. .NET looks for a
                // config named after the exe plus ".config".
                string sFileUninstall = sFolder + "\\" + "Uninstall.exe";
                if (File.Exists(sFileUninstall))
                {
                    File.Move(sFileUninstall, sFolder + "\\" + clsUIData.sNazwaProgramuOdinstalujacego);
                }

                string sFileUninstallConfig = sFolder + "\\" + "Uninstall.exe.config";
                if (File.Exists(sFileUninstallConfig))
                {
                    File.Move(sFileUninstallConfig, sFolder + "\\" + clsUIData.sNazwaProgramuOdinstalujacego + ".config");
                }
            }
            catch
            {
                return false;
            }
            krok();

            try
            {
                // "A" passes true and "U" passes false as the first argument. Any other value adds
                // no shortcut, but the step still ticks.
                if (sPulpitSkrut == "A")
                {
                    ClsInstall.CreateShortCutInPulpit(true, clsUIData.sNazwaProgramu, sFolder, clsUIData.sNazwaPlikuEXE, "App.ico");
                }
                else if (sPulpitSkrut == "U")
                {
                    ClsInstall.CreateShortCutInPulpit(false, clsUIData.sNazwaProgramu, sFolder, clsUIData.sNazwaPlikuEXE, "App.ico");                
                }
            }
            catch
            {
                return false;
            }            
            krok();

            try
            {
                if (bMenuStartSkrut == true)
                {
                    // The uninstall shortcut's label uses the same language codes as
                    // MsgBoxCaptions, with English for any other code.
                    string strNameUninstallApp = "Uninstall " + clsUIData.sNazwaProgramu;
                    if (sJezyk == "PL")
                    {
                        strNameUninstallApp = "Odinstaluj " + clsUIData.sNazwaProgramu; 
                    }
                    else if (sJezyk == "NI")
                    {
                        strNameUninstallApp = "Deinstallieren " + clsUIData.sNazwaProgramu; 
                    }
                    else if (sJezyk == "FR")
                    {
                        strNameUninstallApp = "Désinstaller " + clsUIData.sNazwaProgramu; 
                    }
                    else if (sJezyk == "HI")
                    {
                        strNameUninstallApp = "Desinstalación " + clsUIData.sNazwaProgramu;
                    }
                    ClsInstall.CreateShortCutAppInMenuStart(true, clsUIData.sFolderWMenuStart, clsUIData.sNazwaProgramu, sFolder, clsUIData.sNazwaPlikuEXE, "App.ico");
                    // This shortcut points at the renamed uninstaller, so the rename step must
                    // come first.
                    ClsInstall.CreateShortCutAppInMenuStart(true, clsUIData.sFolderWMenuStart, strNameUninstallApp, sFolder, clsUIData.sNazwaProgramuOdinstalujacego, "Uninstall.ico");
                    // The website shortcut is left out when the flag is "1".
                    if (clsUIData.sUkryjLogoGarroNix != "1")
                    {
                        ClsInstall.CreateShortCutWebsideInMenuStart(true, clsUIData.sFolderWMenuStart, STR_NAME_FP, sFolder, "Webside.ico", STR_WEB_FP);
                    }
                }
            }
            catch
            {
                return false;
            }
            krok();

            // The GUID and the version are read from the installed exe, so the files must already
            // be unpacked.
            string sGUID = ClsInstall.GetGUIDByName(clsUIData.sNazwaPlikuEXE, sFolder);
            string sWersja = ClsInstall.GetAssemblyVersion(clsUIData.sNazwaPlikuEXE, sFolder);


            // When the flag is "1", the publisher becomes STR_NO_NAME_FP and CreateUninstaller
            // gets empty publisher, web and email fields.
            bool bInstall = ClsInstall.CreateRegistryApplication(clsUIData.sUkryjLogoGarroNix == "1" ? STR_NO_NAME_FP : STR_NAME_FP, clsUIData.sNazwaProgramu, sFolder, clsUIData.sFolderWAppData, sGUID, sWersja, clsUIData.sNazwaPlikuEXE);
            if (bInstall)
            {
                try
                {
                    bInstall = ClsInstall.CreateUninstaller(clsUIData.sNazwaProgramu, sFolder, clsUIData.sUkryjLogoGarroNix == "1" ? "" : STR_NAME_FP, clsUIData.sNazwaProgramuOdinstalujacego, sFolder + "\\" + "App.ico", sWersja,
                        clsUIData.sUkryjLogoGarroNix == "1" ? "" : STR_WEB_FP, clsUIData.sUkryjLogoGarroNix == "1" ? "" : STR_EMAIL_FP, sGUID);
                }
                catch
                {
                    return false;
                }
            }

            if (bInstall)
            {
                // Copies the settings file under its own file name. PodpiszPlikUstawien then
                // appends to that copy, so this step must come first.
                bInstall = FileDoomCls.CopyFile(sFileUstawieniaKryptoName, sFolder);
            }

            if (bInstall)
            {
                bInstall = PodpiszPlikUstawien();
            }

            // Taken once, so the security file and the registry entry store the same install time
            // and end date.
            DateTime date = DateTime.Now;

            if (bInstall)
            {
                // Example: a trial of "30" stores the time now and the time now plus 30 days, each
                // formatted yyyy-MM-dd HH:mm:ss and encrypted.
                bInstall = DodajPlikZabezpieczen(date);
            }

            if (bInstall)
            {
                bInstall = DodajWpisRejestrZabezpieczen(date);
            }

            if (bInstall == true)
            {
                // A null or empty licence file name means no licence file is written, and the
                // install goes on.
                if (string.IsNullOrEmpty(sFileUstawieniaLicensName) == false)
                {
                    bInstall = ZapiszLicencja();
                }
            }

            if (bInstall == true)
            {
                try
                {
                    // Creates the AppData subfolder before the language and connection files are
                    // saved.
                    string str = ClsInstall.GetAppDataFolder() + "\\" + clsUIData.sFolderWAppData;
                    if (!Directory.Exists(str))
                    {
                        Directory.CreateDirectory(str);
                    }        
                }
                catch
                {
                    return false;
                }
            }

            if (bInstall)
            {
                bInstall = ClsInstall.SaveLanguage(clsUIData.sFolderWAppData, sJezyk);
            }

            // This depends only on sJestBazaDanychSQL, so the connection file is written even when
            // bZainstalowacBazeSQL left the database alone.
            if (bInstall && clsUIData.sJestBazaDanychSQL == "1")
            {
                bInstall = SaveDBConnection(clsUIData.sFolderWAppData);
            }
            
            if (bInstall)
            {
                bInstall = ClsInstall.SetKeyMahine(sFolder, clsUIData.sPrzedrostek_Crypto);
            }

            // The extra tick is reached only while bInstall is still true, so after an earlier
            // failure the bar can stop one short.
            if (clsUIData.sJestFolderZeSpakowanymiKatalogami == "1")
            {
                if (bInstall)
                {
                    krok();
                    bInstall = RozpakujKatalogi();
                }
            }

            // From here the install GUID is reported for both success and failure.
            if (!string.IsNullOrWhiteSpace(clsUIData.sGuidInstall))
            {
                // Only paths that get this far report the GUID; each early return false skips it.
                UpdateDataInstall.UpdateData(clsUIData.sGuidInstall, "a");
            }

            return bInstall;
        }

        /// <summary>
        /// Appends two lines to the copied settings file in the install folder: the install GUID,
        /// then the system info for sPrzedrostek_Crypto encrypted with KEY_AES.
        /// </summary>
        private bool PodpiszPlikUstawien()
        {
            string strInfoDyskBios2 = SystemInfo.GetSystemInfo(clsUIData.sPrzedrostek_Crypto);
            strInfoDyskBios2 = CryptoAES.EncodeAES(strInfoDyskBios2, KEY_AES);

            int iZap = FileDoomCls.AppendLinesToFile(sFolder + "\\" + sFileUstawieniaKryptoName, new String[] { clsUIData.sGuidInstall, strInfoDyskBios2 });
            if (iZap != 1)
            {
                return false;
            }
            return true;
        }

        private bool DodajPlikZabezpieczen(DateTime date)
        {
            // An existing file is kept as it is and counts as success, so a reinstall keeps the
            // first install time and end date.
            string sFileDate = ClsInstall.GetAppDataFolder() + "\\" + clsUIData.sNazwaPlikuZabezpieczen;
            if (FileDoomCls.IsExistsFile(sFileDate))
            {
                return true;
            }

            string strSystemInfo = SystemInfo.GetSystemInfo(clsUIData.sPrzedrostek_Crypto);
            strSystemInfo = CryptoAES.EncodeAES(strSystemInfo, KEY_AES);
            string strNowaData = date.ToString("yyyy-MM-dd HH:mm:ss");
            strNowaData = CryptoAES.EncodeAES(strNowaData, KEY_AES);
            string strDataKoncaWersji = GetDataWersji(date);
            strDataKoncaWersji = CryptoAES.EncodeAES(strDataKoncaWersji, KEY_AES);

            // Writes three encrypted lines in this order: system info, install time, end date. The
            // file is replaced and then marked hidden; either failure returns false.
            int iZap = FileDoomCls.WriteFile(sFileDate, new String[] { strSystemInfo, strNowaData, strDataKoncaWersji });
            if (iZap != 1)
            {
                return false;
            }

            if (!FileDoomCls.HideFile(sFileDate))
            {
                return false;
            }

            return true;
        }

        private string GetDataWersji(DateTime date)
        {
            if (bTrialWersiaData)
            {
                string strDane = date.AddDays(Convert.ToDouble(clsUIData.sTraiWersiaData)).ToString("yyyy-MM-dd HH:mm:ss");
                return strDane;
            }
            else
            {
                // Otherwise the end date is DateTime.MaxValue in the same format.
                DateTime dDate = DateTime.MaxValue;
                string strDane = dDate.ToString("yyyy-MM-dd HH:mm:ss");
                return strDane;
            }
        }
        
        private bool DodajWpisRejestrZabezpieczen(DateTime date)
        {
            // The lookup key is sPrzedrostek_Crypto plus "_T" for a trial or "_F" otherwise, so
            // the two kinds give different values. The result is MD5-hashed and passed through
            // RemoveUseLess, then stored with the two encrypted dates.
            string zS = bTrialWersiaData ? "T" : "F";
            string strResult = SystemInfo.GetSystemInfoReg(clsUIData.sPrzedrostek_Crypto+"_"+zS); //get info system BIOS
            strResult = CryptoMD5.MD5Hash(strResult); //md5 code from biosde info
            strResult = SystemInfo.RemoveUseLess(strResult);

            string strNowaData = date.ToString("yyyy-MM-dd HH:mm:ss");
            strNowaData = CryptoAES.EncodeAES(strNowaData, KEY_AES);
            string strDataKoncaWersji = GetDataWersji(date);
            strDataKoncaWersji = CryptoAES.EncodeAES(strDataKoncaWersji, KEY_AES);

            return ClsInstall.CreateRegistryCodeDate(strResult, strNowaData, strDataKoncaWersji);
        }

        /// <summary>
        /// Doubles single quotes for a T-SQL string literal, so a'b becomes a''b. A null value
        /// passes through unchanged.
        /// </summary>
        private static string SqlText(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }

        /// <summary>
        /// Doubles ] for a bracketed T-SQL name, so a]b becomes [a]]b] once it is wrapped.
        /// </summary>
        private static string SqlName(string s)
        {
            return s == null ? s : s.Replace("]", "]]");
        }

        private static string MySqlText(string s)
        {
            // Backslashes are doubled first, then quotes, so a\'b becomes a\\''b. Reversing the
            // order would double the backslashes that escape nothing.
            return s == null ? s : s.Replace("\\", "\\\\").Replace("'", "''");
        }

        private static string MySqlName(string s)
        {
            // Doubles backticks for a backtick-quoted MySQL name.
            return s == null ? s : s.Replace("`", "``");
        }

        /// <summary>
        /// When a probe query here fails, the method stops only if a database is to be created.
        /// Otherwise it carries on with the next statement.
        /// </summary>
        private bool AddBasicSQL(SqlClientHelperInstall dbHSQL, bool bTworzBazeDanychMS)
        {      
            string strScript = "USE [master]";
            string msg = null;

            if (!dbHSQL.ExecuteNonQueryText(strScript)) 
            {
                if (bTworzBazeDanychMS)
                    return false;
            }

            strScript = "IF (EXISTS (SELECT loginname FROM master.dbo.syslogins " + " WHERE name = '" + SqlText(clsUIData.sLoginProgramuSQL) + "'))" + " SELECT '1' ELSE SELECT '0'";
            // msg starts as "-1", which is neither "0" nor "1". So a probe that leaves it
            // unchanged creates no login.
            msg = "-1";

            if (!dbHSQL.ExecuteStringDataSetText(strScript, ref msg)) 
            {
                if (bTworzBazeDanychMS)
                    return false;
            }
            if (msg == "0")
            {
                strScript = "CREATE LOGIN [" + SqlName(clsUIData.sLoginProgramuSQL) + "] WITH PASSWORD = " + "'" + SqlText(clsUIData.sHasloProgramuSQL) + "'";

                if (!dbHSQL.ExecuteNonQueryText(strScript)) 
                {
                    return false;
                }
            }

            if (bTworzBazeDanychMS)
            {
                strScript = "IF (EXISTS (SELECT name FROM master.dbo.sysdatabases " + "WHERE name = '" + SqlText(sDomyslnaBazaDanychSQL) + "'))" + " SELECT '1' ELSE SELECT '0'";
                if (!dbHSQL.ExecuteStringDataSetText(strScript, ref msg))
                {
                    return false;
                }
                // An existing database with that name ends the install; it is not reused.
                if (msg == "1")
                {
                    return false;
                }

                strScript = "CREATE DATABASE [" + SqlName(sDomyslnaBazaDanychSQL) + "]";
                if (!dbHSQL.ExecuteNonQueryText(strScript)) 
                {
                    return false;
                }
                // These statements rely on the logical file names SQL Server gives a database
                // created without file options: the database name for the data file and the name
                // plus _log for the log.
                strScript = "ALTER DATABASE [" + SqlName(sDomyslnaBazaDanychSQL) + "] MODIFY FILE ( NAME = N'" + SqlText(sDomyslnaBazaDanychSQL) + "', MAXSIZE = UNLIMITED, FILEGROWTH = 1MB )";
                if (!dbHSQL.ExecuteNonQueryText(strScript)) 
                {
                    return false;
                }
                strScript = "ALTER DATABASE [" + SqlName(sDomyslnaBazaDanychSQL) + "] MODIFY FILE ( NAME = N'" + SqlText(sDomyslnaBazaDanychSQL) + "_log', MAXSIZE = 2048GB, FILEGROWTH = 10%)";

                if (!dbHSQL.ExecuteNonQueryText(strScript)) 
                {
                    return false;
                }
            }

            // sp_adduser maps the login into the current database, so USE must run first. When no
            // database was created, sDomyslnaBazaDanychSQL must already exist.
            strScript = "USE [" + SqlName(sDomyslnaBazaDanychSQL) + "]";
            if (!dbHSQL.ExecuteNonQueryText(strScript)) 
            {
                return false;
            }
            strScript = "sp_adduser " + "'" + SqlText(clsUIData.sLoginProgramuSQL) + "'";
            if (!dbHSQL.ExecuteNonQueryText(strScript)) 
            {
                return false;
            }

            return true;
        }

        private bool AddBasicSQL(MySqlClientHelperInstall dbHSQL, string sHostMysql, bool bTworzBazeDanychMysql)
        {
            string strScript = "USE mysql";
            string msg = null;

            if (!dbHSQL.ExecuteNonQueryText(strScript)) 
            {
                if (bTworzBazeDanychMysql)
                    return false;
            }

            strScript = "SELECT IF(EXISTS (select User from mysql.user WHERE User = '" + MySqlText(clsUIData.sLoginProgramuSQL) + "'), '1','0')";
            msg = "-1";

            if (!dbHSQL.ExecuteStringDataTableText(strScript, ref msg)) 
            {
                if (bTworzBazeDanychMysql)
                    return false;
            }
 
            // CREATE USER and GRANT run only for a new user, so an existing user keeps its
            // password and rights.
            if (msg == "0") 
            {
                strScript = "CREATE USER '" + MySqlText(clsUIData.sLoginProgramuSQL) + "'@'" + MySqlText(sHostMysql) + "' IDENTIFIED BY '" + MySqlText(clsUIData.sHasloProgramuSQL) + "'"; 
                if (!dbHSQL.ExecuteNonQueryText(strScript)) 
                {
                    return false;
                }

                strScript = "GRANT ALL PRIVILEGES ON *.* TO '" + MySqlText(clsUIData.sLoginProgramuSQL) + "'@'" + MySqlText(sHostMysql) + "' WITH GRANT OPTION"; 
                if (!dbHSQL.ExecuteNonQueryText(strScript)) 
                {
                    return false;
                }
            }

            if (bTworzBazeDanychMysql)
            {            
                strScript = "SELECT IF(EXISTS (SELECT SCHEMA_NAME FROM INFORMATION_SCHEMA.SCHEMATA WHERE SCHEMA_NAME = '" + MySqlText(sDomyslnaBazaDanychSQL) + "'), '1','0')";
                if (!dbHSQL.ExecuteStringDataTableText(strScript, ref msg)) 
                {
                    return false;
                }       
                // As with SQL Server, an existing schema with that name ends the install.
                if (msg == "1") 
                {
                    return false;
                }

                strScript = "CREATE DATABASE `" + MySqlName(sDomyslnaBazaDanychSQL) + "` DEFAULT CHARACTER SET utf8 COLLATE utf8_unicode_ci";
                if (!dbHSQL.ExecuteNonQueryText(strScript)) 
                {
                    return false;
                }

            }

            // Selects the database that the scripts and the administrator row go into.
            strScript = "USE `" + MySqlName(sDomyslnaBazaDanychSQL) + "`";
            if (!dbHSQL.ExecuteNonQueryText(strScript)) 
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs every *.csql file in Data\SQL (joined with the system's separator, which Mono's
        /// directory listing needs), relative to the working directory. Each file is
        /// decrypted and executed in numeric file-name order. The first failing script stops the
        /// run.
        /// </summary>
        private bool AddScriptSQL(SqlClientHelperInstall dbHSQL)
        {
            string[] sFiles = Directory.GetFiles(Path.Combine("Data", "SQL"), "*.csql"); //szukamy zakodowanych plikow (zapytan)                
            if (sFiles == null)
            {
                return false;
            }
            Array.Sort(sFiles, new ComparerFileSQL());

            for (int i = 0; i < sFiles.Length; i++)
            {
                string v = null;
                FileDoomCls.ReadFileText(sFiles[i], ref v);

                // The scripts are decrypted with KEY_AES_SQL, not KEY_AES.
                v = CryptoAES.DecodeAES(v, KEY_AES_SQL); //decoded text

                if (!dbHSQL.ExecuteNonQueryText(v)) //exec decoded text
                {
                    return false;
                }
            }

            return true;
        }

        private bool AddScriptSQL(MySqlClientHelperInstall dbHSQL)
        {
            string[] sFiles = Directory.GetFiles(Path.Combine("Data", "SQL"), "*.csql"); //szukamy zakodowanych plikow (zapytan)                
            if (sFiles == null)
            {
                return false;
            }
            Array.Sort(sFiles, new ComparerFileSQL());

            for (int i = 0; i < sFiles.Length; i++)
            {
                string v = null;
                FileDoomCls.ReadFileText(sFiles[i], ref v);

                v = CryptoAES.DecodeAES(v, KEY_AES_SQL); //decoded text

                if (!dbHSQL.ExecuteNonQueryText(v)) //exec decoded text
                {
                    return false;
                }
            }

            return true;
        }

        private bool AddUserSQL(SqlClientHelperInstall dbHSQL)
        {
            // The administrator's login fills Login, Imie and Nazwisko. The password is stored
            // AES-encrypted with STR_PASS_BD, and Aktywna is set to 1.
            string strScript = "insert UR_Role(Login, Haslo, Imie, Nazwisko, Role, Aktywna) " + "values(N'" + SqlText(sLoginAdministratoraProgramu) +
                "', N'" + SqlText(CryptoAES.EncodeAES(sHasloAdministratoraProgramu, STR_PASS_BD)) + "', N'" + SqlText(sLoginAdministratoraProgramu) + "', N'" + SqlText(sLoginAdministratoraProgramu) + "', N'" + SqlText(clsUIData.sRoleAdministratoraProgramu) + "', 1)";
            if (!dbHSQL.ExecuteNonQueryText(strScript))
            {
                return false;
            }

            return true;
        }

        private bool AddUserSQL(MySqlClientHelperInstall dbHSQL)
        {
            // This is the same row as the SQL Server version, with MySQL escaping. MySQL accepts
            // the N'' prefix and an INSERT without INTO.
            string strScript = "insert UR_Role(Login, Haslo, Imie, Nazwisko, Role, Aktywna) " + "values(N'" + MySqlText(sLoginAdministratoraProgramu) +
                "', N'" + MySqlText(CryptoAES.EncodeAES(sHasloAdministratoraProgramu, STR_PASS_BD)) + "', N'" + MySqlText(sLoginAdministratoraProgramu) + "', N'" + MySqlText(sLoginAdministratoraProgramu) + "', N'" + MySqlText(clsUIData.sRoleAdministratoraProgramu) + "', 1)";
            if (!dbHSQL.ExecuteNonQueryText(strScript))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the licence file in the install folder with three encrypted lines: first name,
        /// surname, company name.
        /// </summary>
        private bool ZapiszLicencja()
        {
            try
            {
                string[] sWartosphyLicenka = new string[3];
                sWartosphyLicenka[0] = CryptoAES.EncodeAES(sImieLicencja, KEY_AES);
                sWartosphyLicenka[1] = CryptoAES.EncodeAES(sNazwiskiLicencja, KEY_AES);
                sWartosphyLicenka[2] = CryptoAES.EncodeAES(sNazwaFirmyLicencja, KEY_AES);

                if (FileDoomCls.WriteFile(sFolder + "\\" + sFileUstawieniaLicensName, sWartosphyLicenka) != 1)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private bool SaveDBConnection(string sFolderWAppData)
        {
            // This local sFolder hides the field: it is the AppData subfolder, not the install
            // folder.
            string sFolder = ClsInstall.GetAppDataFolder() + "\\" + sFolderWAppData;
            try
            {
                if (!FileDoomCls.IsExistsFolder(sFolder))
                {
                    FileDoomCls.CreateDirectory(sFolder);
                }
            }
            catch
            {
                return false;
            }

            // Line order: host, database, login, password, each encrypted with STR_PASS_BD.
            string[] sWartosci = new string[4];

            try
            {
                sWartosci[0] = CryptoAES.EncodeAES(sHostSQL, STR_PASS_BD);
                sWartosci[1] = CryptoAES.EncodeAES(sDomyslnaBazaDanychSQL, STR_PASS_BD);
                sWartosci[2] = CryptoAES.EncodeAES(clsUIData.sLoginProgramuSQL, STR_PASS_BD);
                sWartosci[3] = CryptoAES.EncodeAES(clsUIData.sHasloProgramuSQL, STR_PASS_BD);
            }
            catch
            {
                return false;
            }

            if (FileDoomCls.WriteFile(sFolder + "\\" + STR_FILE_CONECT, sWartosci) != 1)
            {
                return false;
            }
            return true;
        }

        private bool RozpakujKatalogi()
        {
            try
            {
                string strFolder = ClsInstall.GetAppDataFolder() + "\\" + clsUIData.sFolderWAppData;

                // Each file in Data\ plus sNazwaFolderZeSpakowanymiKatalogami is unpacked, with
                // the main archive's password, into an AppData subfolder named after it. An
                // existing subfolder is emptied first.
                DirectoryInfo dir = new DirectoryInfo(@"Data" + @"\" + clsUIData.sNazwaFolderZeSpakowanymiKatalogami);
                var files = dir.GetFiles();
                foreach (var file in files)
                {
                    string strFolderName = GetNameFolderCreate(file);
                    if (!Directory.Exists(strFolder + "\\" + strFolderName))
                    {
                        Directory.CreateDirectory(strFolder + "\\" + strFolderName);
                    }
                    else
                    {
                        FileDoomCls.DeleteAllFiles(strFolder + "\\" + strFolderName);
                    }
                    // The first failing archive stops the loop, and folders unpacked before it
                    // stay.
                    if (!ArchiveManager.UnZipFolder(strFolder + "\\" + strFolderName, file.FullName, clsUIData.sHasloZip))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        private string GetNameFolderCreate(System.IO.FileInfo file)
        {
            // Example: Reports.zip gives Reports and a.b.zip gives a.b. A name without an
            // extension is kept whole.
            return file.Name.Substring(0,file.Name.Length - file.Extension.Length);
        }
    }
}
