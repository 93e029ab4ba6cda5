using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BasicControls;
using BasicForms;
using CryptoLib;
using InstallEngine;
using IUDoom;
using Microsoft.Win32;
using Xunit;

/// <summary>
/// The installer program with the sample setup package (InstallDemo/package), driven through its
/// own Program.Main as a user would click it. The install writes where a Windows installer writes:
/// the user's desktop, the Start menu folder, the registry and the common application data.
/// </summary>
public class WizardTests : IDisposable
{
    /// <summary>
    /// The program type is loaded by assembly name, and only reflection reaches its non-public
    /// static Main and OdczytajUstawienia.
    /// </summary>
    private static readonly Type tProgram = Assembly.Load("InstallDemo").GetType("InstallDemo.Program");
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder; the "N" format
    /// gives 32 hex digits without dashes.
    /// </summary>
    private readonly string sKatalog = Path.Combine(Path.GetTempPath(), "WizardTests_" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Kept because the constructor changes the process-wide current directory, and Dispose must
    /// put it back.
    /// </summary>
    private readonly string sStartDir = Environment.CurrentDirectory;

    public WizardTests()
    {
        // The package is laid out as beside InstallDemo.exe, and the program runs from there.
        string sPakiet = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../InstallDemo/package"));
        // The copy is recursive; Substring drops the package root and its separator, so
        // ".../package/a/b.txt" lands at sKatalog/setup/a/b.txt.
        foreach (string sPlik in Directory.GetFiles(sPakiet, "*", SearchOption.AllDirectories))
        {
            string sCel = Path.Combine(sKatalog, "setup", sPlik.Substring(sPakiet.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(sCel));
            File.Copy(sPlik, sCel);
        }
        // From here on, relative names such as "setup.cin" in the tests and in ZmienUstawienie
        // resolve inside the copied package.
        Environment.CurrentDirectory = Path.Combine(sKatalog, "setup");
        // The tests look for the installed program directly under sKatalog, which matches the
        // value set in this variable.
        Environment.SetEnvironmentVariable("ProgramFiles(x86)", sKatalog);
        // Cleaning first keeps leftovers from an interrupted run from satisfying asserts or making
        // CREATE DATABASE fail.
        Sprzataj();
    }

    public void Dispose()
    {
        // The directory is restored before the delete, so the process no longer sits inside the
        // folder that is then removed.
        Environment.CurrentDirectory = sStartDir;
        Sprzataj();
        Directory.Delete(sKatalog, true);
    }

    /// <summary>Removes what an install of the sample package leaves outside its folder.</summary>
    private static void Sprzataj()
    {
        // The Start menu folder is checked at the file system root, and the program's folder under
        // the common application data.
        foreach (string sFolder in new[] { "/Contoso Sample", ClsInstall.GetAppDataFolder() + "/Sample Program" })
            if (Directory.Exists(sFolder)) Directory.Delete(sFolder, true);
        File.Delete(ClsInstall.GetAppDataFolder() + "/SampleProgram.sec");
        File.Delete(ClsInstall.GetPulpitUser() + "/Sample Program.lnk");
        // Passing false makes a missing key a no-op instead of an exception, so cleanup also works
        // when nothing was installed.
        Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Contoso Soft", false);
        Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true).DeleteValue("Sample Program", false);
        // Both statements use IF EXISTS, so repeated runs work; the asserts make an unreachable
        // MySQL server fail the test already in the constructor or in Dispose.
        var db = new DBMySQLHelperInstall.MySqlClientHelperInstall();
        Assert.True(db.Login("127.0.0.1", "3306", null, "installer", "installer"));
        Assert.True(db.ExecuteNonQueryText("DROP DATABASE IF EXISTS sample_program; DROP USER IF EXISTS 'sample_user'@'127.0.0.1'"));
        db.CloseConection();
    }

    private static void Main()
    {
        // Main takes no parameters and blocks until the program finishes, while the Steps timer
        // answers its windows on the same message loop.
        tProgram.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
    }

    private static ClsUIData OdczytajUstawienia()
    {
        // The one-slot array receives the method's out parameter: reflection writes it back into
        // args, so args[0] holds the settings after the call.
        object[] args = { null };
        Assert.True((bool)tProgram.GetMethod("OdczytajUstawienia", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args));
        return (ClsUIData)args[0];
    }

    /// <summary>Replaces one line of setup.cin, encoded as the program reads it.</summary>
    private static void ZmienUstawienie(int iLinia, string sWartosc)
    {
        // The index is zero-based, so iLinia 3 replaces the fourth line; the other lines are
        // written back unchanged.
        string[] sLinie = File.ReadAllLines("setup.cin");
        sLinie[iLinia] = CryptoAES.EncodeAES(sWartosc, "YOUR_AES_KEY");
        File.WriteAllLines("setup.cin", sLinie);
    }

    private static void Wpisz(Form frm, string sNazwa, string sTekst)
    {
        // Text is set directly, without the key events that Ui.Type raises, so key filters on the
        // control do not run.
        Ui.Find<Control>(frm, sNazwa).Text = sTekst;
    }

    [Fact]
    public void BrokenSetupFileShowsTheEnglishError()
    {
        // Only the first 20 lines are kept, so the program cannot read its settings and is
        // expected to show FrmError.
        File.WriteAllLines("setup.cin", File.ReadAllLines("setup.cin").Take(20));
        string sKomunikat = null;
        // The steps have to be queued before Main, because Main does not return until the program
        // ends.
        var kroki = Ui.Steps(Ui.On<FrmError>(f => { sKomunikat = Ui.Find<Label>(f, "labOpis").Text; Ui.Click(f, "Close"); }));
        Main();
        // The queue is the one the timer dequeues from, so an empty queue means the error screen
        // was reached and handled.
        Assert.Empty(kroki);
        Assert.Equal("An unexpected error occurred.\nContact the manufacturer.", sKomunikat);
    }

    [Fact]
    public void EachScreenKeepsItsRule()
    {
        ClsUIData dane = OdczytajUstawienia();
        string sKomunikat = null;
        // Clicking AcceptButton closes the message box whatever its caption, so the same step
        // works for the English and the Polish screens.
        Action<Form> zamknijKomunikat = f => { sKomunikat = Ui.Find<Label>(f, "labMessage").Text; ((Button)f.AcceptButton).PerformClick(); };

        // Next with no language selected raises the message; the third step waits until the
        // message box closes and FrmStart is the newest modal window again.
        Ui.Steps(Ui.On<FrmStart>(f => Ui.Click(f, "Next")), Ui.On<FrmMsgBox>(zamknijKomunikat), Ui.On<FrmStart>(f => Ui.Click(f, "Cancel")));
        // Cancel is expected to end the screen with DialogResult.No.
        Assert.Equal(DialogResult.No, new FrmStart(dane).ShowDialog());
        Assert.Equal("Select the language of the installation.", sKomunikat);

        // The "PL" form uses Polish captions, so the script clicks "Dalej" and "Anuluj" instead of
        // "Next" and "Cancel".
        Ui.Steps(Ui.On<FrmLisens>(f => Ui.Click(f, "Dalej")), Ui.On<FrmMsgBox>(zamknijKomunikat), Ui.On<FrmLisens>(f => Ui.Click(f, "Anuluj")));
        Assert.Equal(DialogResult.No, new FrmLisens("PL", dane).ShowDialog());
        Assert.Equal("Zaakceptuj umowę licencyjną, aby kontynuować.", sKomunikat);

        string sHost = null;
        // The first Next runs with the host empty; sHost copies the message before the second
        // message overwrites sKomunikat, showing the host is checked before the database name.
        Ui.Steps(Ui.On<FrmConnectSQL>(f => Ui.Click(f, "Next")), Ui.On<FrmMsgBox>(f => { zamknijKomunikat(f); sHost = sKomunikat; }),
                 Ui.On<FrmConnectSQL>(f => { Wpisz(f, "cmbHost", "127.0.0.1"); Wpisz(f, "txtNazwaBazyDanych", ""); Ui.Click(f, "Next"); }),
                 Ui.On<FrmMsgBox>(zamknijKomunikat), Ui.On<FrmConnectSQL>(f => Ui.Click(f, "Cancel")));
        Assert.Equal(DialogResult.No, new FrmConnectSQL("EN", dane).ShowDialog());
        Assert.Equal("Enter the host.", sHost);
        Assert.Equal("Enter the database name.", sKomunikat);

        // Only the login is emptied, so the message shows that an empty login stops the screen.
        Ui.Steps(Ui.On<FrmUserSQL>(f => { Wpisz(f, "txtLogin", ""); Ui.Click(f, "Next"); }), Ui.On<FrmMsgBox>(zamknijKomunikat), Ui.On<FrmUserSQL>(f => Ui.Click(f, "Cancel")));
        Assert.Equal(DialogResult.No, new FrmUserSQL("EN", dane).ShowDialog());
        Assert.Equal("Enter the login.", sKomunikat);

        // A folder with files in it is asked about; No keeps the screen open.
        Ui.Steps(Ui.On<FrmFolder>(f => { Wpisz(f, "txtPath", Environment.CurrentDirectory); Ui.Click(f, "Install"); }),
                 Ui.On<FrmQuestion>(f => { sKomunikat = Ui.Find<Label>(f, "labOpis").Text; Ui.Click(f, "No"); }),
                 Ui.On<FrmFolder>(f => Ui.Click(f, "Cancel")));
        // The current directory holds the copied package, so it is a folder that already contains
        // files.
        Assert.Equal(DialogResult.No, new FrmFolder("EN", dane).ShowDialog());
        Assert.Equal("Selected directory exists and can be found in the files.\nThe files will be deleted.\nDo you want to continue the installation?", sKomunikat);
    }

    [Fact]
    public void WizardInstallsTheProgramAndItsMySqlDatabase()
    {
        // Each step matches one wizard screen in the order the program shows them; a screen of
        // another type would leave its window waiting until the 30 s cancel in Ui.Steps.
        var kroki = Ui.Steps(
            Ui.On<FrmStart>(f => { ((ComboBox)Ui.Find<Control>(f, "cmbJezyk")).SelectedItem = "English"; Ui.Click(f, "Next"); }),
            Ui.On<FrmLisens>(f => { ((CheckBox)Ui.Find<Control>(f, "cbxAkceptuje")).Checked = true; Ui.Click(f, "Next"); }),
            Ui.On<FrmQuestion>(f => Ui.Click(f, "Yes")),
            Ui.On<FrmConnectSQL>(f =>
            {
                Wpisz(f, "cmbHost", "127.0.0.1");
                Wpisz(f, "txtPort", "3306");
                Wpisz(f, "txtLogin", "installer");
                Wpisz(f, "txtHaslo", "installer");
                Ui.Click(f, "Next");
            }),
            Ui.On<FrmMsgBox>(f => Ui.Click(f, "Close")),
            Ui.On<FrmUserSQL>(f => { Wpisz(f, "txtHaslo", "Admin-passw0rd"); Ui.Click(f, "Next"); }),
            Ui.On<FrmFolder>(f => { ((RadioButton)Ui.Find<Control>(f, "rdbPulpitUser")).Checked = true; Ui.Click(f, "Install"); }),
            Ui.On<FrmFinish>(f => Ui.Click(f, "Close")));
        Main();
        Assert.Empty(kroki);

        string sFolder = sKatalog + "/Sample Program";
        Assert.True(File.Exists(sFolder + "/SampleProgram.exe"));
        var db = new DBMySQLHelperInstall.MySqlClientHelperInstall();
        // Logging in as the program's own database user shows that the install created this user
        // with the password from the settings.
        Assert.True(db.Login("127.0.0.1", "3306", "sample_program", "sample_user", "Sample-db-passw0rd"));
        string sHaslo = null;
        Assert.True(db.ExecuteStringDataTableText("SELECT Haslo FROM UR_Role WHERE Login = 'admin' AND Role = 'ADMIN' AND Aktywna = 1", ref sHaslo));
        // The administrator password is stored AES-encoded with the settings key; decoding it must
        // give back what was typed on FrmUserSQL.
        Assert.Equal("Admin-passw0rd", CryptoAES.DecodeAES(sHaslo, "YOUR_DB_SETTINGS_KEY"));
        db.CloseConection();
    }

    /// <summary>
    /// "No" to the database question: FrmConnectProgram signs in to the program's existing database,
    /// the install lays the program down, and the finish screen's choices act.
    /// </summary>
    [Fact]
    public void ProgramOnlyInstallLaysDownFilesShortcutsRegistryAndFinishChoices()
    {
        var admin = new DBMyHelperInstall.MySqlClientHelperInstall();
        Assert.True(admin.Login("127.0.0.1", "3306", null, "installer", "installer"));
        // The database and its user are created beforehand, because answering "Nie" makes the
        // wizard sign in to an existing database instead of creating one.
        Assert.True(admin.ExecuteNonQueryText("CREATE DATABASE sample_program; CREATE USER 'sample_user'@'127.0.0.1' IDENTIFIED BY 'Sample-db-passw0rd'; GRANT ALL ON sample_program.* TO 'sample_user'@'127.0.0.1'"));
        admin.CloseConection();
        var kroki = Ui.Steps(
            Ui.On<FrmStart>(f => { ((ComboBox)Ui.Find<Control>(f, "cmbJezyk")).SelectedItem = "Polski"; Ui.Click(f, "Next"); }),
            Ui.On<FrmLisens>(f => { ((CheckBox)Ui.Find<Control>(f, "cbxAkceptuje")).Checked = true; Ui.Click(f, "Dalej"); }),
            Ui.On<FrmQuestion>(f => Ui.Click(f, "Nie")),
            Ui.On<FrmConnectProgram>(f => { Wpisz(f, "cmbHost", "127.0.0.1"); Wpisz(f, "txtPort", "3306"); Ui.Click(f, "Dalej"); }),
            Ui.On<FrmMsgBox>(f => Ui.Click(f, "Zamknij")),
            Ui.On<FrmFolder>(f => { ((RadioButton)Ui.Find<Control>(f, "rdbPulpitUser")).Checked = true; Ui.Click(f, "Instaluj"); }),
            Ui.On<FrmFinish>(f =>
            {
                ((CheckBox)Ui.Find<Control>(f, "cbxDodajProgramDoAutostart")).Checked = true;
                ((CheckBox)Ui.Find<Control>(f, "cbxUruchomProgram")).Checked = true;
                Ui.Click(f, "Zamknij");
            }));
        // The finally block ends the launched program even when an assert fails, so it does not
        // outlive the test.
        try
        {
            Main();
            Assert.Empty(kroki);

            string sFolder = sKatalog + "/Sample Program";
            foreach (string sPlik in new[] { "SampleProgram.exe", "App.ico", "CzytajTo.txt", "setup.cry" })
                Assert.True(File.Exists(sFolder + "/" + sPlik), sPlik);
            // The copied setup file is signed with two more lines.
            Assert.Equal(35, File.ReadAllLines(sFolder + "/setup.cin").Length);
            // The desktop shortcut exists because rdbPulpitUser was checked on FrmFolder.
            Assert.True(File.Exists(ClsInstall.GetPulpitUser() + "/Sample Program.lnk"));
            Assert.True(File.Exists("/Contoso Sample/Odinstaluj Sample Program.lnk"));
            Assert.True(File.Exists("/Contoso Sample/Contoso Soft.url"));

            // Registry values hold Windows-style paths, so the expected strings are built with
            // backslashes from sKatalog.
            string sWindowsFolder = sKatalog + "\\Sample Program";
            string sGuid = ClsInstall.GetGUIDByName("SampleProgram.exe", sWindowsFolder);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Contoso Soft\Sample Program"))
            {
                Assert.Equal(sGuid, key.GetValue("GUID"));
                Assert.Equal("1.2.3", key.GetValue("VERSION"));
            }
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + sGuid))
                Assert.Equal("\"" + sWindowsFolder + "\\UninstallSampleProgram.exe\" \"" + sWindowsFolder + "\"", key.GetValue("UninstallString"));
            // This key depends on the GUID known only here, so the test removes it itself rather
            // than leaving it to Sprzataj.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + sGuid, false);

            string sAppData = ClsInstall.GetAppDataFolder() + "/Sample Program";
            // setup.lae holds the chosen language code in Base64, and "PL" follows from picking
            // "Polski" on FrmStart.
            Assert.Equal("PL", CryptoBase64.DecodeBase64(File.ReadAllText(sAppData + "/setup.lae").Trim()));
            // The connection file decodes to host, database, user and password, in that order.
            Assert.Equal(new[] { "127.0.0.1", "sample_program", "sample_user", "Sample-db-passw0rd" },
                         CryptoAES.DecodeAES_Array(File.ReadAllLines(sAppData + "/BDConnect.dbc"), "YOUR_DB_SETTINGS_KEY"));
            Assert.True(File.Exists(sAppData + "/Templates/Szablon.txt"));
            Assert.Equal(3, File.ReadAllLines(ClsInstall.GetAppDataFolder() + "/SampleProgram.sec").Length);

            // The Run entry exists because cbxDodajProgramDoAutostart was checked on the finish
            // screen.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
                Assert.Equal(sWindowsFolder + "\\SampleProgram.exe", key.GetValue("Sample Program"));
            // ZamknijProgram only returns true when it found the process, which proves that
            // cbxUruchomProgram launched the program.
            Assert.True(ZamknijProgram(), "the installed program was not started");
        }
        finally
        {
            // After a successful run the process is already gone, so this call makes 50 passes
            // with 100 ms sleeps, about 5 s, before returning false.
            ZamknijProgram();
        }
    }

    /// <summary>Ends the installed sample program (Mono runs it as mono ...SampleProgram.exe); true when it ran.</summary>
    private static bool ZamknijProgram()
    {
        // The sleep sits in the loop's increment, so it runs after each full scan of /proc that
        // finds no match.
        for (int i = 0; i < 50; i++, System.Threading.Thread.Sleep(100))
            foreach (string sProc in Directory.GetDirectories("/proc"))
            {
                int iPid;
                string sCmd;
                // Only numeric entries in /proc are processes; other entries are skipped.
                if (!int.TryParse(Path.GetFileName(sProc), out iPid)) continue;
                // A process can end between the listing and the read, so a failing read just skips
                // that entry.
                try { sCmd = File.ReadAllText(sProc + "/cmdline"); } catch (Exception) { continue; }
                // Under Mono the executable name appears in the arguments of the mono command, so
                // a substring match is used instead of the process name.
                if (!sCmd.Contains("SampleProgram.exe")) continue;
                System.Diagnostics.Process.GetProcessById(iPid).Kill();
                return true;
            }
        return false;
    }

    /// <summary>The "MM" steps against the SQL Server stand-in that .ci/services starts on 127.0.0.1:1433.</summary>
    [Fact]
    public void InstallCreatesTheSqlServerLoginDatabaseAndAdministrator()
    {
        ClsUIData dane = OdczytajUstawienia();
        // Setting "MM" selects the SQL Server path, and the GUID suffix keeps the login and
        // database names unique across runs.
        dane.sBazaDanychRodzajSQL = "MM";
        string sId = Guid.NewGuid().ToString("N");
        dane.sLoginProgramuSQL = "user_" + sId;
        string sBaza = "sample_" + sId;
        var db = new DBHelperInstall.SqlClientHelperInstall();
        Assert.True(db.Login("127.0.0.1", "1433", null, "sa", "Installer-passw0rd"));

        var frm = new FrmInstall(dane, "EN", sKatalog + "\\MM", "N", false, "setup.cin", "127.0.0.1", sBaza, true, "admin", "Admin-passw0rd", true, false);
        // DialogResult.Yes is what the install form is expected to return when every step
        // succeeded.
        Assert.Equal(DialogResult.Yes, frm.ShowDialog());

        // The login and password held in dane must open the new database.
        Assert.True(db.Login("127.0.0.1", "1433", sBaza, dane.sLoginProgramuSQL, dane.sHasloProgramuSQL));
        // Only the log lines that mention this run's database are kept, so entries from earlier
        // runs cannot satisfy the checks.
        string[] sZapis = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "TdsServer.log")).Where(l => l.Contains(sBaza)).ToArray();
        Assert.Contains(sZapis, l => l.EndsWith(": sp_adduser '" + dane.sLoginProgramuSQL + "'"));
        Assert.Contains(sZapis, l => l.Contains("(transaction") && l.Contains(": CREATE TABLE UR_Role ("));
        Assert.Contains(sZapis, l => l.Contains("(transaction") && l.Contains(": insert UR_Role(Login, Haslo, Imie, Nazwisko, Role, Aktywna) values(N'admin', N'" + CryptoAES.EncodeAES("Admin-passw0rd", "YOUR_DB_SETTINGS_KEY") + "'"));
        // The last matching line being a COMMIT shows that the table and administrator writes were
        // committed.
        Assert.Contains(": COMMIT TRANSACTION", sZapis.Last());
        db.CloseConection();
    }

    [Fact]
    public void WrongArchivePasswordEndsInTheErrorScreen()
    {
        // The fourth setup line is replaced with a password that the package's archive does not
        // accept.
        ZmienUstawienie(3, "zle haslo");
        // With these values the script expects the wizard to go from the license screen straight
        // to FrmFolder.
        ZmienUstawienie(14, "0");
        string sKomunikat = null;
        var kroki = Ui.Steps(
            Ui.On<FrmStart>(f => { ((ComboBox)Ui.Find<Control>(f, "cmbJezyk")).SelectedItem = "Polski"; Ui.Click(f, "Next"); }),
            Ui.On<FrmLisens>(f => { ((CheckBox)Ui.Find<Control>(f, "cbxAkceptuje")).Checked = true; Ui.Click(f, "Dalej"); }),
            Ui.On<FrmFolder>(f => Ui.Click(f, "Instaluj")),
            Ui.On<FrmError>(f => { sKomunikat = Ui.Find<Label>(f, "labOpis").Text; Ui.Click(f, "Zamknij"); }));
        Main();
        Assert.Empty(kroki);
        Assert.Equal("Wystąpił nieoczekiwany błąd w programie.\nSkontaktuj się z producentem.", sKomunikat);
        // A failed extraction leaves no installed program folder behind.
        Assert.False(Directory.Exists(sKatalog + "/Sample Program"));
    }
}
