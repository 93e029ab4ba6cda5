/*
 * Collects a database host, port, authentication type, credentials and database name, and checks
 * them against a live server before the dialog can end with DialogResult.Yes. The constructor
 * localises the texts, then UstawKontrolki fills the authentication list and the host list by
 * clsUIData.sBazaDanychRodzajSQL: "MM" selects the SQL Server helper and "MY" the MySQL helper.
 * The Test and Next buttons both run Sprawdz for empty-field checks and then Polacz. Polacz logs
 * in and asks the server whether the named database exists; that answer must agree with the "do
 * not create" checkbox. The read-only properties then expose the host, the database name and
 * whether to create it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BasicControls;
using BasicForms;
using DBHelperInstall;
using DBMySQLHelperInstall;
using IUDoom;
using WaitForms;

namespace InstallEngine
{
    /// <summary>
    /// The database server, sign-in and database name (ported from ConnectSQLWindow). For "MM" it
    /// signs in with the SQL Server helper, for "MY" with the MySQL helper, whose shared connection
    /// FrmInstall goes on to use.
    /// </summary>
    public class FrmConnectSQL : Form
    {
        /// <summary>
        /// Language code compared with "EN", "PL", "NI", "FR" and "HI" wherever a text is chosen.
        /// For any other code, the control texts keep their English defaults and the message boxes
        /// keep their Polish defaults, because each message starts from its Polish text.
        /// </summary>
        private readonly string sJezyk;
        /// <summary>
        /// Supplies the database kind, the default database name and the logo flag. This form only
        /// reads it and never writes to it.
        /// </summary>
        private readonly ClsUIData clsUIData;

        /// <summary>
        /// Owns the BasicControls components created with it in InitializeComponent; Dispose
        /// releases them through this container.
        /// </summary>
        private IContainer components;
        private LogoFPControl logoFPControl;
        private Label labHost;
        private ComboBoxRO cmbHost;
        private Button btnOdswierz;
        private Label labPort;
        private TextBoxNumeric txtPort;
        private Label labRodzajPolaczenia;
        private ComboBoxRO cmbRodzajAutentykacji;
        private Label labLogin;
        private TextBox txtLogin;
        private Label labHaslo;
        private TextBox txtHaslo;
        private Label labNazwaBazyDanych;
        private TextBox txtNazwaBazyDanych;
        private CheckBoxRO cbxNieTworzBazyDanych;
        private Button btnTestujPolaczenie;
        private Button btnDalej;
        private Button btnAnuluj;

        /// <summary>
        /// Both fields are stored before InitializeComponent, and the controls must exist before
        /// the texts below are assigned. UstawKontrolki runs last because it reads sJezyk and
        /// clsUIData to fill the lists.
        /// </summary>
        public FrmConnectSQL(string sJezyk, ClsUIData clsUIData)
        {
            this.sJezyk = sJezyk;
            this.clsUIData = clsUIData;
            this.InitializeComponent();

            if (clsUIData.sUkryjLogoGarroNix == "1") logoFPControl.SetDisabledLogo();

            // Only these five codes are recognised; any other code keeps the English texts set in
            // InitializeComponent.
            if (sJezyk == "EN")
            {
                this.labHost.Text = "Host";
                this.labPort.Text = "Port";
                this.labRodzajPolaczenia.Text = "Authentication type";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Password";
                this.labNazwaBazyDanych.Text = "Name of the database";
                this.cbxNieTworzBazyDanych.Text = "Do not create a database (the database exists).";
                this.btnOdswierz.Text = "Refresh";
                this.btnTestujPolaczenie.Text = "Test connection";
                this.btnDalej.Text = "Next";
                this.btnAnuluj.Text = "Cancel";
            }
            else if (sJezyk == "PL")
            {
                this.labHost.Text = "Host";
                this.labPort.Text = "Port";
                this.labRodzajPolaczenia.Text = "Rodzaj autentykacji";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Hasło";
                this.labNazwaBazyDanych.Text = "Nazwa bazy danych";
                this.cbxNieTworzBazyDanych.Text = "Nie zakładaj bazy danych (baza danych istnieje).";
                this.btnOdswierz.Text = "Odśwież";
                this.btnTestujPolaczenie.Text = "Testuj połączenie";
                this.btnDalej.Text = "Dalej";
                this.btnAnuluj.Text = "Anuluj";
            }
            else if (sJezyk == "NI")
            {
                this.labHost.Text = "Gastgeber";
                this.labPort.Text = "Hafen";
                this.labRodzajPolaczenia.Text = "Art der Authentifizierung";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Kennwort";
                this.labNazwaBazyDanych.Text = "Der Name der Datenbank";
                this.cbxNieTworzBazyDanych.Text = "Richten Sie keine Datenbank ein (Datenbank existiert).";
                this.btnOdswierz.Text = "Auffrischen";
                this.btnTestujPolaczenie.Text = "Testen Sie die Verbindung";
                this.btnDalej.Text = "Weiter";
                this.btnAnuluj.Text = "Stornieren";
            }
            else if (sJezyk == "FR")
            {
                this.labHost.Text = "Hôte";
                this.labPort.Text = "Port";
                this.labRodzajPolaczenia.Text = "Type d'authentification";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Mot de passe";
                this.labNazwaBazyDanych.Text = "Le nom de la base de données";
                this.cbxNieTworzBazyDanych.Text = "Ne pas mettre en place une base de données (la base de données existe).";
                this.btnOdswierz.Text = "Rafraîchir";
                this.btnTestujPolaczenie.Text = "Testez la connexion";
                this.btnDalej.Text = "Plus";
                this.btnAnuluj.Text = "Annuler";
            }
            else if (sJezyk == "HI")
            {
                this.labHost.Text = "Anfitrión";
                this.labPort.Text = "Puerto";
                this.labRodzajPolaczenia.Text = "Tipo de autenticación";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Contraseña";
                this.labNazwaBazyDanych.Text = "El nombre de la base de datos";
                this.cbxNieTworzBazyDanych.Text = "No configure una base de datos (la base de datos existe).";
                this.btnOdswierz.Text = "Refrescar";
                this.btnTestujPolaczenie.Text = "Prueba la conexión";
                this.btnDalej.Text = "Además";
                this.btnAnuluj.Text = "Cancelar";
            }

            this.UstawKontrolki();
        }

        private void UstawKontrolki()
        {
            // Prefills the default name, which the user may overwrite. If the field is left empty,
            // Sprawdz stops Test and Next.
            this.txtNazwaBazyDanych.Text = this.clsUIData.sDomyslnaBazaDanychSQL;

            // The SQL Server list is an empty entry, then SQL Server authentication at index 1,
            // then Windows authentication at index 2. Sprawdz asks for a login only at index 1,
            // and IsWindowsAuthSelected matches these exact Windows strings, so any change of
            // order or wording here must be made there too.
            if (this.clsUIData.sBazaDanychRodzajSQL == "MM")
            {
                this.cmbRodzajAutentykacji.Items.Add("");

                if (this.sJezyk == "PL")
                {
                    this.cmbRodzajAutentykacji.Items.Add("Autentykacja SQL Serwer");
                    this.cmbRodzajAutentykacji.Items.Add("Autentykacja Windows");
                }
                if (this.sJezyk == "EN")
                {
                    this.cmbRodzajAutentykacji.Items.Add("SQL Server Authentication");
                    this.cmbRodzajAutentykacji.Items.Add("Windows Authentication");
                }
                if (this.sJezyk == "NI")
                {
                    this.cmbRodzajAutentykacji.Items.Add("SQL Server-Authentifizierung");
                    this.cmbRodzajAutentykacji.Items.Add("Windows-Authentifizierung");
                }
                if (this.sJezyk == "FR")
                {
                    this.cmbRodzajAutentykacji.Items.Add("Authentification SQL Server");
                    this.cmbRodzajAutentykacji.Items.Add("Authentification Windows");
                }
                if (this.sJezyk == "HI")
                {
                    this.cmbRodzajAutentykacji.Items.Add("Autenticación de SQL Server");
                    this.cmbRodzajAutentykacji.Items.Add("Autenticación de Windows");
                }
            }
            else if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
            {
                // MySQL gets a single entry. IsWindowsAuthSelected never matches it, so MySQL
                // always takes the login-and-password path in Polacz.
                if (this.sJezyk == "PL")
                {
                    this.cmbRodzajAutentykacji.Items.Add("Autentykacja MySQL");
                }
                if (this.sJezyk == "EN")
                {
                    this.cmbRodzajAutentykacji.Items.Add("MySQL Authentication");
                }
                if (this.sJezyk == "NI")
                {
                    this.cmbRodzajAutentykacji.Items.Add("MySQL-Authentifizierung");
                }
                if (this.sJezyk == "FR")
                {
                    this.cmbRodzajAutentykacji.Items.Add("Authentification MySQL");
                }
                if (this.sJezyk == "HI")
                {
                    this.cmbRodzajAutentykacji.Items.Add("Autenticación de MySQL");
                }
            }

            // Selects the entry only when it is the sole one. With MySQL and a known language, the
            // single item is preselected. With SQL Server, three items stay unselected, so the
            // user must choose. With an unknown language, SQL Server gets only the empty entry,
            // which is selected here and then rejected by Sprawdz; MySQL gets no entry at all.
            if (this.cmbRodzajAutentykacji.Items.Count == 1)
            {
                this.cmbRodzajAutentykacji.SelectedIndex = 0;
            }

            // Fills the host list after the authentication list, so the wait form is shown once
            // the form's lists are set up.
            this.SetHosts();

            // MySQL offers no server discovery, so there is nothing to refresh.
            if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
            {
                this.btnOdswierz.Visible = false;
            }

            // Needed because no SelectedIndexChanged fires when nothing was selected, as in the
            // SQL Server case. With an empty choice the login and password fields stay enabled.
            this.UpdateLoginHasloEnabled();
        }

        /// <summary>
        /// Rebuilds the host list from the helper's server discovery, with the wait form shown
        /// around the call. Clearing first keeps a refresh from appending duplicates. Any kind
        /// other than "MY" uses the SQL Server helper.
        /// </summary>
        private void SetHosts()
        {
            FrmWait.StartWait();
            this.cmbHost.Items.Clear();
            IEnumerable<string> serwery = this.clsUIData.sBazaDanychRodzajSQL == "MY"
                ? MySqlClientHelperInstall.GetServers()
                : SqlClientHelperInstall.GetServers();
            foreach (string s in serwery)
            {
                this.cmbHost.Items.Add(s);
            }
            // Both helpers start their list with an empty entry, so index 0 always exists; the host
            // can still be typed in.
            this.cmbHost.SelectedIndex = 0;
            FrmWait.StopWait();
        }

        /// <summary>
        /// Repeats the discovery on demand. The button is hidden for MySQL, so this handler only
        /// runs for the SQL Server helper.
        /// </summary>
        private void btnOdswierz_Click(object sender, EventArgs e)
        {
            this.SetHosts();
        }

        /// <summary>
        /// Runs the same validation and connection check as Next but leaves the form open. The
        /// result is used only for the message Polacz shows.
        /// </summary>
        private void btnTestujPolaczenie_Click(object sender, EventArgs e)
        {
            if (!this.Sprawdz()) return;

            this.Polacz();
        }

        private void cmbRodzajAutentykacji_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateLoginHasloEnabled();
        }

        // Dla "Windows Authentication" oba pola Login i Hasło są niepotrzebne i ich etykiety szare.
        private void UpdateLoginHasloEnabled()
        {
            bool windowsAuth = this.IsWindowsAuthSelected();
            this.labLogin.Enabled = !windowsAuth;
            this.txtLogin.Enabled = !windowsAuth;
            this.labHaslo.Enabled = !windowsAuth;
            this.txtHaslo.Enabled = !windowsAuth;
        }

        /// <summary>
        /// Compares the shown text with the Windows entry in each of the five languages, so the
        /// result does not depend on sJezyk. An empty choice or the MySQL entry yields false, which
        /// keeps the login and password fields enabled.
        /// </summary>
        private bool IsWindowsAuthSelected()
        {
            string sAutentykacja = this.cmbRodzajAutentykacji.Text;
            return sAutentykacja == "Autentykacja Windows" || sAutentykacja == "Windows Authentication" ||
                   sAutentykacja == "Windows-Authentifizierung" || sAutentykacja == "Authentification Windows" ||
                   sAutentykacja == "Autenticación de Windows";
        }

        /// <summary>
        /// Works in three stages: log in, ask whether the database exists, then compare the answer
        /// with the checkbox. Each failure shows a red message and returns false, while success
        /// shows a green message and returns true. Both helpers are created on every call, but only
        /// the one matching the database kind is used.
        /// </summary>
        private bool Polacz()
        {
            SqlClientHelperInstall sql = new SqlClientHelperInstall();
            MySqlClientHelperInstall mysql = new MySqlClientHelperInstall();
            string sText;
            bool bOK = false;
            // If the database kind is neither "MM" nor "MY", no branch runs and bOK stays false,
            // so the failure message below is shown.
            if (!this.IsWindowsAuthSelected())
            {
                if (this.clsUIData.sBazaDanychRodzajSQL == "MM")
                {
                    // login login +, hasło hasło +
                    bOK = sql.Login(this.cmbHost.Text, this.txtPort.Text, null, this.txtLogin.Text, this.txtHaslo.Text);
                }
                else if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
                {
                    bOK = mysql.Login(this.cmbHost.Text, this.txtPort.Text, null, this.txtLogin.Text, this.txtHaslo.Text);
                }
            }
            else // Windows Authentication
            {
                if (this.clsUIData.sBazaDanychRodzajSQL == "MM")
                {
                    // login Nie +, hasło Nie +
                    bOK = sql.Login(this.cmbHost.Text, this.txtPort.Text, null);
                }
                else if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
                {
                    // Połączenia na Windows Auth lub brak loginu do MySQL nie jest wspierane – poinformuj użytkownika.
                    bOK = false;
                }
            }
            // A failed login ends here before any query is sent, so the existence check only runs
            // on a connection that succeeded.
            if (!bOK)
            {
                sText = "Połaczenie nie zostalo nawiązane.";
                if (this.sJezyk == "EN")
                {
                    sText = "Not been established connectivity.";
                }
                else if (this.sJezyk == "NI")
                {
                    sText = "Die Verbindung wurde nicht hergestellt.";
                }
                else if (this.sJezyk == "FR")
                {
                    sText = "La connexion n'a pas été établie.";
                }
                else if (this.sJezyk == "HI")
                {
                    sText = "La conexión no fue establecida.";
                }
                FrmMsgBox.ShowDialog(sText, Color.Red, this.sJezyk);
                return false;
            }

            // poprawne połączenie, sprawdź bazę danych czy istnieje
            string sWynik = null;
            bool bSprawdzono = false;
            if (this.clsUIData.sBazaDanychRodzajSQL == "MM")
            {
                // Doubling single quotes keeps the name inside the T-SQL string literal: O'Shop
                // becomes O''Shop. A null text is turned into an empty string so Replace can run.
                string sNazwa = (this.txtNazwaBazyDanych.Text ?? string.Empty).Replace("'", "''");
                string strQuery = "IF (EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = '" + sNazwa + "')) SELECT '1' ELSE SELECT '0'";
                // The query returns '1' or '0' as text into sWynik. bSprawdzono reports only whether the
                // query ran.
                bSprawdzono = sql.ExecuteStringDataSetText(strQuery, ref sWynik);
            }
            else if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
            {
                // MySQL also treats a backslash as an escape inside a string literal by default,
                // so it is doubled as well as the quotes: a\b becomes a\\b.
                string sNazwa = (this.txtNazwaBazyDanych.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
                string strQuery = "SELECT IF(EXISTS (SELECT SCHEMA_NAME FROM INFORMATION_SCHEMA.SCHEMATA WHERE SCHEMA_NAME = '" + sNazwa + "'), '1','0')";
                bSprawdzono = mysql.ExecuteStringDataTableText(strQuery, ref sWynik);
            }

            // Reached when the query could not run. This case is reported separately from a
            // database that exists or is missing.
            if (!bSprawdzono)
            {
                sText = "Wystąpił błąd podczas sprawdzania czy baza danych istnieje.";
                if (this.sJezyk == "EN")
                {
                    sText = "An error occurred while checking the database exists.";
                }
                else if (this.sJezyk == "NI")
                {
                    sText = "Beim Überprüfen der Existenz der Datenbank ist ein Fehler aufgetreten.";
                }
                else if (this.sJezyk == "FR")
                {
                    sText = "Une erreur s'est produite lors de la vérification de l'existence de la base de données.";
                }
                else if (this.sJezyk == "HI")
                {
                    sText = "Se produjo un error al verificar si existe la base de datos.";
                }
                FrmMsgBox.ShowDialog(sText, Color.Red, this.sJezyk);
                return false;
            }

            bool bZgodne = false;
            // Any result other than "0" or "1", including null, leaves bZgodne false and is reported
            // as a mismatch below.
            if (sWynik == "0")
            {
                if (!this.cbxNieTworzBazyDanych.Checked) { bZgodne = true; }
            }
            // The pairs that pass are "0" with the box unchecked, where a new database will be
            // created, and "1" with the box checked, where an existing one will be used.
            if (sWynik == "1")
            {
                if (this.cbxNieTworzBazyDanych.Checked) { bZgodne = true; }
            }

            if (bZgodne)
            {
                // database dostepna
                sText = "Połączenie zostało nawiązane. Możesz zainstalować program.";
                if (this.sJezyk == "EN")
                {
                    sText = "The connection has been established. You can install.";
                }
                else if (this.sJezyk == "NI")
                {
                    sText = "Die Verbindung wurde hergestellt. Sie können das Programm installieren.";
                }
                else if (this.sJezyk == "FR")
                {
                    sText = "La connexion a été établie. Vous pouvez installer le programme.";
                }
                else if (this.sJezyk == "HI")
                {
                    sText = "La conexión ha sido establecida. Puedes instalar el programa.";
                }
                FrmMsgBox.ShowDialog(sText, Color.Green, this.sJezyk);
                return true;
            }
            else
            {
                // The message is picked by the checkbox alone. For example, for database "shop",
                // the server answers "1" and the box is unchecked, so the user is told "shop"
                // already exists. An unexpected answer with the box unchecked gives the same
                // "exists" text.
                if (!this.cbxNieTworzBazyDanych.Checked)
                {
                    sText = "Baza danych " + this.txtNazwaBazyDanych.Text + " istnieje.\nZmień nazwę bazy danych i sprawdź ponownie.";
                    if (this.sJezyk == "EN")
                    {
                        sText = this.txtNazwaBazyDanych.Text + " database exists.\nChange the name of the database and check again.";
                    }
                    else if (this.sJezyk == "NI")
                    {
                        sText = "Die " + this.txtNazwaBazyDanych.Text + " Datenbank existiert.\nBenennen Sie die Datenbank um und überprüfen Sie sie erneut.";
                    }
                    else if (this.sJezyk == "FR")
                    {
                        sText = "La base de données " + this.txtNazwaBazyDanych.Text + " existe.\nRenommez la base de données et vérifiez à nouveau.";
                    }
                    else if (this.sJezyk == "HI")
                    {
                        sText = "La base de datos " + this.txtNazwaBazyDanych.Text + " existe..\nCambie el nombre de la base de datos y vuelva a verificar.";
                    }
                }
                else
                {
                    sText = "Baza danych " + this.txtNazwaBazyDanych.Text + " nie istnieje.\nZmień nazwę bazy danych i sprawdź ponownie.";
                    if (this.sJezyk == "EN")
                    {
                        sText = this.txtNazwaBazyDanych.Text + " database not exists.\nChange the name of the database and check again.";
                    }
                    else if (this.sJezyk == "NI")
                    {
                        sText = "Die " + this.txtNazwaBazyDanych.Text + " Datenbank existiert nicht.\nBenennen Sie die Datenbank um und überprüfen Sie sie erneut";
                    }
                    else if (this.sJezyk == "FR")
                    {
                        sText = "La base de données " + this.txtNazwaBazyDanych.Text + " n'existe pas.\nRenommez la base de données et vérifiez à nouveau.";
                    }
                    else if (this.sJezyk == "HI")
                    {
                        sText = "La base de datos " + this.txtNazwaBazyDanych.Text + " no existe.\nCambie el nombre de la base de datos y vuelva a verificar.";
                    }
                }
                FrmMsgBox.ShowDialog(sText, Color.Red, this.sJezyk);
                return false;
            }
        }

        /// <summary>
        /// Checks host, authentication type, login and database name in that order, and stops at
        /// the first empty one with a plain message and false. The password is never required. A
        /// login is required only at index 1, which is SQL Server authentication in the "MM" list,
        /// so the single MySQL entry at index 0 passes without a login.
        /// </summary>
        private bool Sprawdz()
        {
            string sText;
            if (string.IsNullOrEmpty(this.cmbHost.Text))
            {
                sText = "Podaj hosta.";
                if (this.sJezyk == "EN")
                {
                    sText = "Enter the host.";
                }
                else if (this.sJezyk == "NI")
                {
                    sText = "Geben Sie den Host ein.";
                }
                else if (this.sJezyk == "FR")
                {
                    sText = "Entrez l'hôte.";
                }
                else if (this.sJezyk == "HI")
                {
                    sText = "Ingrese el host.";
                }
                FrmMsgBox.ShowDialog(sText, this.sJezyk);
                return false;
            }
            if (string.IsNullOrEmpty(this.cmbRodzajAutentykacji.Text))
            {
                sText = "Wybierz rodzaj autentykacji.";
                if (this.sJezyk == "EN")
                {
                    sText = "Select the type of authentication.";
                }
                else if (this.sJezyk == "NI")
                {
                    sText = "Wählen Sie die Art der Authentifizierung.";
                }
                else if (this.sJezyk == "FR")
                {
                    sText = "Choisissez le type d'authentification.";
                }
                else if (this.sJezyk == "HI")
                {
                    sText = "Elija el tipo de autenticación.";
                }
                FrmMsgBox.ShowDialog(sText, this.sJezyk);
                return false;
            }
            if (this.cmbRodzajAutentykacji.SelectedIndex == 1 && string.IsNullOrEmpty(this.txtLogin.Text))
            {
                sText = "Podaj login.";
                if (this.sJezyk == "EN")
                {
                    sText = "Enter the login.";
                }
                else if (this.sJezyk == "NI")
                {
                    sText = "Login eingeben";
                }
                else if (this.sJezyk == "FR")
                {
                    sText = "Entrez le login";
                }
                else if (this.sJezyk == "HI")
                {
                    sText = "Ingresa iniciar sesión.";
                }
                FrmMsgBox.ShowDialog(sText, this.sJezyk);
                return false;
            }
            if (string.IsNullOrEmpty(this.txtNazwaBazyDanych.Text))
            {
                sText = "Podaj nazwę bazy danych.";
                if (this.sJezyk == "EN")
                {
                    sText = "Enter the database name.";
                }
                else if (this.sJezyk == "NI")
                {
                    sText = "Geben Sie den Namen der Datenbank ein.";
                }
                else if (this.sJezyk == "FR")
                {
                    sText = "Entrez le nom de la base de données.";
                }
                else if (this.sJezyk == "HI")
                {
                    sText = "Ingrese el nombre de la base de datos.";
                }
                FrmMsgBox.ShowDialog(sText, this.sJezyk);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sprawdz runs first so that Polacz never connects with missing fields. Only when both
        /// pass does the dialog return Yes.
        /// </summary>
        private void btnDalej_Click(object sender, EventArgs e)
        {
            // sprawdź połączenie
            if (!this.Sprawdz()) return;

            if (!this.Polacz()) return;

            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        /// <summary>
        /// Returns No without any checks; the entered values remain in the controls.
        /// </summary>
        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        /// <summary>
        /// These read the controls directly, so SHostSQL returns a typed-in host as well as one
        /// picked from the list.
        /// </summary>
        public string SNazwaBazyDanych { get { return this.txtNazwaBazyDanych.Text; } }
        public string SHostSQL { get { return this.cmbHost.Text; } }
        /// <summary>
        /// Inverse of the checkbox: unchecked, the database is created.
        /// </summary>
        public bool BTworzBazeDanych { get { return !this.cbxNieTworzBazyDanych.Checked; } }

        /// <summary>
        /// Releases the container's components; the base class handles the form and its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the shared bold label at x 12. The 3-pixel offset lines its text up with the
        /// input placed at iTop, so labHost sits at 93 beside cmbHost at 90.
        /// </summary>
        private static Label NewLabel(string sName, string sText, int iTop)
        {
            return new Label
            {
                AutoSize = true,
                Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238))),
                Location = new Point(12, iTop + 3),
                Name = sName,
                Text = sText
            };
        }

        /// <summary>
        /// Lays the fields out at the same x of 190 in rows 30 pixels apart, from 90 to 240,
        /// matching the labels from NewLabel. Tab indexes 0 to 10 follow that top-down order. The
        /// authentication list is a drop-down list, so its text is always one of the items
        /// UstawKontrolki adds. The form has no control box, so the title bar offers no close
        /// button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.logoFPControl = new IUDoom.LogoFPControl();
            this.labHost = NewLabel("labHost", "Host", 90);
            this.cmbHost = new BasicControls.ComboBoxRO(this.components);
            this.btnOdswierz = new System.Windows.Forms.Button();
            this.labPort = NewLabel("labPort", "Port", 120);
            this.txtPort = new BasicControls.TextBoxNumeric(this.components);
            this.labRodzajPolaczenia = NewLabel("labRodzajPolaczenia", "Authentication type", 150);
            this.cmbRodzajAutentykacji = new BasicControls.ComboBoxRO(this.components);
            this.labLogin = NewLabel("labLogin", "Login", 180);
            this.txtLogin = new System.Windows.Forms.TextBox();
            this.labHaslo = NewLabel("labHaslo", "Password", 210);
            this.txtHaslo = new System.Windows.Forms.TextBox();
            this.labNazwaBazyDanych = NewLabel("labNazwaBazyDanych", "Name of the database", 240);
            this.txtNazwaBazyDanych = new System.Windows.Forms.TextBox();
            this.cbxNieTworzBazyDanych = new BasicControls.CheckBoxRO(this.components);
            this.btnTestujPolaczenie = new System.Windows.Forms.Button();
            this.btnDalej = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // logoFPControl
            // 
            this.logoFPControl.BackColor = System.Drawing.Color.Transparent;
            this.logoFPControl.Location = new System.Drawing.Point(54, 12);
            this.logoFPControl.Name = "logoFPControl";
            this.logoFPControl.Size = new System.Drawing.Size(410, 65);
            // 
            // cmbHost
            // 
            this.cmbHost.Location = new System.Drawing.Point(190, 90);
            this.cmbHost.Name = "cmbHost";
            this.cmbHost.Size = new System.Drawing.Size(190, 21);
            this.cmbHost.TabIndex = 0;
            // 
            // btnOdswierz
            // 
            this.btnOdswierz.Location = new System.Drawing.Point(387, 89);
            this.btnOdswierz.Name = "btnOdswierz";
            this.btnOdswierz.Size = new System.Drawing.Size(130, 23);
            this.btnOdswierz.TabIndex = 1;
            this.btnOdswierz.Text = "Refresh";
            this.btnOdswierz.Click += new System.EventHandler(this.btnOdswierz_Click);
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(190, 120);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(100, 20);
            this.txtPort.TabIndex = 2;
            this.txtPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cmbRodzajAutentykacji
            // 
            this.cmbRodzajAutentykacji.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRodzajAutentykacji.Location = new System.Drawing.Point(190, 150);
            this.cmbRodzajAutentykacji.Name = "cmbRodzajAutentykacji";
            this.cmbRodzajAutentykacji.Size = new System.Drawing.Size(327, 21);
            this.cmbRodzajAutentykacji.TabIndex = 3;
            this.cmbRodzajAutentykacji.SelectedIndexChanged += new System.EventHandler(this.cmbRodzajAutentykacji_SelectedIndexChanged);
            // 
            // txtLogin, txtHaslo, txtNazwaBazyDanych
            // 
            this.txtLogin.Location = new System.Drawing.Point(190, 180);
            this.txtLogin.Name = "txtLogin";
            this.txtLogin.Size = new System.Drawing.Size(327, 20);
            this.txtLogin.TabIndex = 4;
            this.txtHaslo.Location = new System.Drawing.Point(190, 210);
            this.txtHaslo.Name = "txtHaslo";
            this.txtHaslo.PasswordChar = '*';
            this.txtHaslo.Size = new System.Drawing.Size(327, 20);
            this.txtHaslo.TabIndex = 5;
            this.txtNazwaBazyDanych.Location = new System.Drawing.Point(190, 240);
            this.txtNazwaBazyDanych.Name = "txtNazwaBazyDanych";
            this.txtNazwaBazyDanych.Size = new System.Drawing.Size(327, 20);
            this.txtNazwaBazyDanych.TabIndex = 6;
            // 
            // cbxNieTworzBazyDanych
            // 
            this.cbxNieTworzBazyDanych.Location = new System.Drawing.Point(12, 272);
            this.cbxNieTworzBazyDanych.Name = "cbxNieTworzBazyDanych";
            this.cbxNieTworzBazyDanych.Size = new System.Drawing.Size(505, 24);
            this.cbxNieTworzBazyDanych.TabIndex = 7;
            this.cbxNieTworzBazyDanych.Text = "Do not create a database (the database exists).";
            // 
            // btnTestujPolaczenie
            // 
            this.btnTestujPolaczenie.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnTestujPolaczenie.Location = new System.Drawing.Point(12, 335);
            this.btnTestujPolaczenie.Name = "btnTestujPolaczenie";
            this.btnTestujPolaczenie.Size = new System.Drawing.Size(226, 25);
            this.btnTestujPolaczenie.TabIndex = 8;
            this.btnTestujPolaczenie.Text = "Test connection";
            this.btnTestujPolaczenie.Click += new System.EventHandler(this.btnTestujPolaczenie_Click);
            // 
            // btnDalej
            // 
            this.btnDalej.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnDalej.Location = new System.Drawing.Point(252, 335);
            this.btnDalej.Name = "btnDalej";
            this.btnDalej.Size = new System.Drawing.Size(130, 25);
            this.btnDalej.TabIndex = 9;
            this.btnDalej.Text = "Next";
            this.btnDalej.Click += new System.EventHandler(this.btnDalej_Click);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnAnuluj.Location = new System.Drawing.Point(387, 335);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(130, 25);
            this.btnAnuluj.TabIndex = 10;
            this.btnAnuluj.Text = "Cancel";
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // FrmConnectSQL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 372);
            this.ControlBox = false;
            this.Controls.Add(this.logoFPControl);
            this.Controls.Add(this.labHost);
            this.Controls.Add(this.cmbHost);
            this.Controls.Add(this.btnOdswierz);
            this.Controls.Add(this.labPort);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.labRodzajPolaczenia);
            this.Controls.Add(this.cmbRodzajAutentykacji);
            this.Controls.Add(this.labLogin);
            this.Controls.Add(this.txtLogin);
            this.Controls.Add(this.labHaslo);
            this.Controls.Add(this.txtHaslo);
            this.Controls.Add(this.labNazwaBazyDanych);
            this.Controls.Add(this.txtNazwaBazyDanych);
            this.Controls.Add(this.cbxNieTworzBazyDanych);
            this.Controls.Add(this.btnTestujPolaczenie);
            this.Controls.Add(this.btnDalej);
            this.Controls.Add(this.btnAnuluj);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FrmConnectSQL";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SQL";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
