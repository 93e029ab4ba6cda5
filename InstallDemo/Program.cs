/*
 * Drives a Windows Forms setup wizard. It first reads an encrypted settings file into a ClsUIData
 * object, then shows modal dialogs in a fixed order: start with language choice, licence, the
 * optional SQL questions, then the target folder. Each of these dialogs ends the run silently
 * unless it returns DialogResult.Yes. The values gathered are passed to FrmInstall, which runs as
 * the main form. If it closes with Yes, FrmFinish collects the post-install choices; any other
 * result, or a failed settings read, shows an error dialog. The chosen language code goes to every
 * dialog and selects message text by string comparison.
 */
using System;
using System.Windows.Forms;
using InstallEngine;
using IUDoom;

namespace InstallDemo
{
    static class Program
    {
        /// <summary>
        /// The same name is used by the settings reader and passed to FrmInstall, so both work from
        /// one file.
        /// </summary>
        public const string STR_FILE_NAME = "setup.cin";
        /// <summary>
        /// One key decrypts every field of the settings file.
        /// </summary>
        public const string KEY_AES = "YOUR_AES_KEY";

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must run before any form is created, because
            // SetCompatibleTextRenderingDefault throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // These stay null or false when the SQL branch is skipped, and are handed to
            // FrmInstall that way.
            ClsUIData clsUIData = null;
            Boolean bInstalujSQL = false;
            String sNazwaBazyDanych = null;
            String sSqlHost = null;
            Boolean bTworzenieBazyDanych = false;
            String sLoginSQLAdministratora = null;
            String sHasloSQLAdministratora = null;

            // OdczytajUstawienia assigns a fresh object before reading, so clsUIData is not null
            // even on failure.
            if (OdczytajUstawienia(ref clsUIData) == false)
            {
                // "EN" matches no branch in ExitProgram, so its default English text is shown.
                ExitProgram("EN", clsUIData);
                return;
            }

            FrmStart FS = new FrmStart(clsUIData);
            // Any result other than Yes, such as closing the window, ends Main with no message.
            if (FS.ShowDialog() != DialogResult.Yes) return;
            String sJezyk = FS.SJezyk;

            FrmLisens FL = new FrmLisens(sJezyk, clsUIData);
            if (FL.ShowDialog() != DialogResult.Yes) return;

            // The flag is compared as the string "1". Any other decoded value, including an empty
            // one, skips both SQL dialogs and leaves the SQL values at their defaults.
            if (clsUIData.sJestBazaDanychSQL == "1")
            {
                // Pytanie czy instalowac baze danych SQL ?
                String sPytanieZapisane = "Czy zainstalować bazę danych SQL?";
                // Polish is the default text here, so "PL" and any unlisted code keep it.
                if (sJezyk == "EN") sPytanieZapisane = "Do you want to install the SQL database?";
                else if (sJezyk == "NI") sPytanieZapisane = "Installieren Sie die SQL-Datenbank?";
                else if (sJezyk == "FR") sPytanieZapisane = "Installez-vous la base de données SQL?";
                else if (sJezyk == "HI") sPytanieZapisane = "¿Instalas la base de datos SQL?";
                FrmQuestion FQ = new FrmQuestion(sPytanieZapisane, sJezyk, clsUIData);
                // A result other than Yes does not exit; it picks the branch that only connects to
                // an existing database.
                if (FQ.ShowDialog() == DialogResult.Yes) bInstalujSQL = true;
                
                // Zapytaj o bazę danych
                if (bInstalujSQL) // Instaluj serwer SQL
                {
                    FrmConnectSQL FCSQL = new FrmConnectSQL(sJezyk, clsUIData); // Pobranie ustawienia za modułu FrmConnectSQL
                    if (FCSQL.ShowDialog() != DialogResult.Yes) return;
                    sNazwaBazyDanych = FCSQL.SNazwaBazyDanych;
                    sSqlHost = FCSQL.SHostSQL;
                    // Only this branch can set bTworzenieBazyDanych to true.
                    bTworzenieBazyDanych = FCSQL.BTworzBazeDanych;

                    // Pobranie "User" i "PassWord" dla administratora dostepu do serwer SQL
                    FrmUserSQL FCSQLAdmin = new FrmUserSQL(sJezyk, clsUIData);
                    if (FCSQLAdmin.ShowDialog() != DialogResult.Yes) return;
                    sLoginSQLAdministratora  = FCSQLAdmin.SLoginAdministratora;
                    sHasloSQLAdministratora = FCSQLAdmin.SHasloAdministratora;
                }
                else //  Pobierz baze danych (Uruchamianie gotowa bazy Instaluj tylko program) SQL
                { 
                    // Only the database name and host are collected here, so the administrator
                    // login and password stay null.
                    FrmConnectProgram FCSQL = new FrmConnectProgram(sJezyk, clsUIData);
                    if (FCSQL.ShowDialog() != DialogResult.Yes) return;
                    sNazwaBazyDanych = FCSQL.SNazwaBazyDanych;
                    sSqlHost = FCSQL.SHostSQL;
                }
            }

            // Zapytaj o folder
            FrmFolder FF = new FrmFolder(sJezyk, clsUIData);
            if (FF.ShowDialog() != DialogResult.Yes) return;
         
            // Instaluj program
            Form frmInstall = new FrmInstall(clsUIData, sJezyk, FF.SPath,  FF.SUtworzSkrotNaPulpicie, FF.BUtworzSkrotWMenuStart,
                Program.STR_FILE_NAME, sSqlHost, sNazwaBazyDanych, bTworzenieBazyDanych,
                sLoginSQLAdministratora, sHasloSQLAdministratora, bInstalujSQL, false );
            // Application.Run shows the form as the main window and blocks until it closes. The
            // DialogResult the form sets before closing is read below.
            Application.Run(frmInstall);

            if (frmInstall.DialogResult == DialogResult.Yes)
            {
                // English is the default here, unlike the SQL question text, so "EN" and unknown
                // codes get it.
                String sKomunikatProgramInstalowany = "The program has been installed!";
                if (sJezyk == "PL") sKomunikatProgramInstalowany = "Program został zainstalowany!";
                else if (sJezyk == "NI") sKomunikatProgramInstalowany = "Das Programm wurde installiert!";
                else if (sJezyk == "FR") sKomunikatProgramInstalowany = "Le programme a été installé!";
                else if (sJezyk == "HI") sKomunikatProgramInstalowany = "¡El programa ha sido instalado!";
                FrmFinish FEND = new FrmFinish(sKomunikatProgramInstalowany, sJezyk, clsUIData);
                FEND.ShowDialog(); // Koniec !

                // The readme name depends on the language, so the file opened is the
                // language-specific one inside the install folder.
                String sNazwaPlikuReadMe = "ReadMe.txt";
                if (sJezyk == "PL")  sNazwaPlikuReadMe = "CzytajTo.txt";
                else if (sJezyk == "NI") sNazwaPlikuReadMe = "LesenSieDies.txt";
                else if (sJezyk == "FR") sNazwaPlikuReadMe = "LisezCeci.txt";
                else if (sJezyk == "HI") sNazwaPlikuReadMe = "LeaEsto.txt";

                // Paths join the folder and file name with a backslash. For example, SPath C:\Prog
                // and file app.exe give C:\Prog\app.exe. The options apply in order: startup
                // entry, then readme, then launching the program.
                if (FEND.BAutostart) ClsInstall.AddApplicationToStartup(clsUIData.sNazwaProgramu, FF.SPath + "\\" + clsUIData.sNazwaPlikuEXE);
                if (FEND.BShowReadMeFile)  ClsInstall.ShowReadMeFile(FF.SPath + "\\" + sNazwaPlikuReadMe);
                if (FEND.BRunProgram)  ClsInstall.RunProgram(FF.SPath + "\\" + clsUIData.sNazwaPlikuEXE);
            }
            else ExitProgram(sJezyk , clsUIData);
        } // Main()

        /// <summary>
        /// Only shows the error dialog and does not terminate anything; callers return from Main
        /// afterwards.
        /// </summary>
        static private void ExitProgram(String sJezyk, ClsUIData clsUIData )
        {
            // Błąd komunikat w programie
            String sTrescKomunikatu = "An unexpected error occurred.\nContact the manufacturer.";
            if (sJezyk == "PL") sTrescKomunikatu = "Wystąpił nieoczekiwany błąd w programie.\nSkontaktuj się z producentem.";
            else if (sJezyk == "NI") sTrescKomunikatu = "Ein unerwarteter Fehler ist im Programm aufgetreten.\nKontaktieren Sie den Hersteller.";
            else if (sJezyk == "FR") sTrescKomunikatu = "Une erreur inattendue s'est produite dans le programme.\nContactez le fabricant.";
            else if (sJezyk == "HI") sTrescKomunikatu = "Se produjo un error inesperado en el programa.\nPóngase en contacto con el fabricante.";
            FrmError FE = new FrmError(sTrescKomunikatu,sJezyk, clsUIData);
            FE.ShowDialog();
        } // ExitProgram()
     
        /// <summary>
        /// Follows the same pattern as ExitProgram, with a message about missing administrator
        /// rights.
        /// </summary>
        static private void AccessDenied(String sJezyk, ClsUIData clsUIData)
        {
            // Nie posiadasz uprawnień
            String sTrescKomunikatu = "You do not have sufficient privileges.\nMake sure you are an administrator on this computer.";
            if (sJezyk == "PL")  sTrescKomunikatu = "Nie posiadasz wystarczających uprawnień.\nUpewnij się, czy jesteś administratorem tego komputera.";
            else if (sJezyk == "NI") sTrescKomunikatu = "Sie haben keine ausreichenden Berechtigungen.\nStellen Sie sicher, dass Sie der Administrator dieses Computers sind.";
            else if (sJezyk == "FR") sTrescKomunikatu = "Vous n'avez pas les permissions suffisantes.\nAssurez-vous que vous êtes l'administrateur de cet ordinateur.";
            else if (sJezyk == "HI") sTrescKomunikatu = "No tienes suficientes permisos.\nAsegúrate de ser el administrador de esta computadora.";
            FrmError FE = new FrmError(sTrescKomunikatu, sJezyk, clsUIData);
            FE.ShowDialog();
        } // AccessDenied()

        /// <summary>
        /// Returns true only if ReadFile returns 1, every listed field decrypts without throwing,
        /// and slot 8 decrypts to "FPD". The ref argument is replaced first, so the caller always
        /// holds a new object.
        /// </summary>
        static private Boolean OdczytajUstawienia(ref ClsUIData clsUIData)
        {
            // "setup.cin"
            clsUIData = new ClsUIData();
            String[] sPamiecKonfiguracji = null;
            // A return value of 1 from ReadFile counts as success. Any other value fails without
            // trying to decrypt.
            if (FileDoom.FileDoomCls.ReadFile(Program.STR_FILE_NAME, ref sPamiecKonfiguracji) == 1)
            {
                // The catch also covers an array that is null or shorter than needed, because the
                // indexing throws inside the try.
                try
                {
                    clsUIData.sNazwaProgramu =  CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[0], Program.KEY_AES);
                    clsUIData.sNazwaPlikuEXE = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[1], Program.KEY_AES);
                    clsUIData.sNazwaZip = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[2], Program.KEY_AES);
                    clsUIData.sHasloZip = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[3], Program.KEY_AES);
                    clsUIData.sFolderWMenuStart = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[4], Program.KEY_AES);
                    clsUIData.sFolderWProgramFiles = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[5], Program.KEY_AES);
                    clsUIData.sOProgramie = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[6], Program.KEY_AES);
                    clsUIData.sPrzedrostek_Crypto = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[7], Program.KEY_AES);
                    // The indices are not contiguous. Slots 10, 26 and 27 are not read here, and
                    // slot 8 is only checked below.
                    clsUIData.sFolderWAppData = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[9], Program.KEY_AES);
                    clsUIData.sPokazReadMeFile = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[11], Program.KEY_AES);
                    clsUIData.sJezykPolski = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[12], Program.KEY_AES);
                    clsUIData.sJezykAngielski = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[13], Program.KEY_AES);
                    clsUIData.sJestBazaDanychSQL = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[14], Program.KEY_AES); 
                    clsUIData.sDomyslnaBazaDanychSQL = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[15], Program.KEY_AES);
                    clsUIData.sLoginProgramuSQL =  CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[16], Program.KEY_AES);
                    clsUIData.sHasloProgramuSQL =  CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[17], Program.KEY_AES);
                    clsUIData.sLoginAdministratoraProgramu = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[18], Program.KEY_AES);
                    clsUIData.sRoleAdministratoraProgramu = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[19], Program.KEY_AES);
                    clsUIData.sDodajProgramDoAutostart = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[20], Program.KEY_AES);
                    clsUIData.sJestFolderZeSpakowanymiKatalogami = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[21], Program.KEY_AES);
                    clsUIData.sNazwaFolderZeSpakowanymiKatalogami = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[22], Program.KEY_AES);
                    clsUIData.sNazwaPlikuZabezpieczen = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[23], Program.KEY_AES);
                    clsUIData.sTraiWersiaData = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[24], Program.KEY_AES);
                    clsUIData.sBazaDanychRodzajSQL = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[25], Program.KEY_AES);
                    clsUIData.sNazwaProgramuOdinstalujacego = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[28], Program.KEY_AES);

                    // Slots 29 to 31 hold the remaining language settings, alongside slots 12 and
                    // 13.
                    clsUIData.sJezykNiemiecki = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[29], Program.KEY_AES);
                    clsUIData.sJezykFrancuski = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[30], Program.KEY_AES);
                    clsUIData.sJezykHiszpanski = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[31], Program.KEY_AES);

                    clsUIData.sUkryjLogoGarroNix = CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[32], Program.KEY_AES);
                    // The format marker is checked last. On a mismatch, the fields above are
                    // already filled in the object the caller holds, but the method still returns
                    // false.
                    if (CryptoLib.CryptoAES.DecodeAES(sPamiecKonfiguracji[8], Program.KEY_AES) != "FPD") return false; // FileFormat
                }
                catch 
                {
                    // Any exception from decryption or indexing is reported only as false; no
                    // detail reaches the caller.
                    return false;
                }
            }
            else
            {
                return false;
            }
            // Reached only when the file was read, every field decrypted and the marker matched.
            return true;
        } // OdczytajUstawienia() 
    }
}
