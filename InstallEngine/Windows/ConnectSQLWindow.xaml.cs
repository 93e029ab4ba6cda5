/*
 * Collects and checks the connection settings for the installer's database step. The constructor
 * stores the language code and clsUIData, sets captions for that language, then fills the
 * authentication list and the host list: type "MM" uses SqlClientHelperInstall and type "MY" uses
 * MySqlClientHelperInstall. Test connection and Next both run Sprawdz on the form fields and then
 * Polacz. Polacz logs in, asks the server whether the named database exists and compares that
 * answer with the "do not create" box. Only Next closes the window with DialogResult true when
 * both pass; the caller then reads the three public properties.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IUDoom;
using WaitForms;
using BasicForms;
using BasicControls;
using DBHelperInstall;
using DBMySQLHelperInstall;

namespace  InstallEngine.Windows
{
    public partial class ConnectSQLWindow : Window
    {
        /// <summary>
        /// Language code ("EN", "PL", "NI", "FR", "HI") that picks every caption and message; any
        /// other value leaves the XAML texts and the Polish message defaults in place.
        /// </summary>
        private readonly string sJezyk;
        /// <summary>
        /// Installer settings read here: the database type ("MM" or "MY"), the default database
        /// name and the logo flag.
        /// </summary>
        private readonly ClsUIData clsUIData;

        public ConnectSQLWindow(string sJezyk, ClsUIData clsUIData)
        {
            this.sJezyk = sJezyk;
            this.clsUIData = clsUIData;
            this.InitializeComponent();

            // When this flag is "1", the logo control is switched to its disabled logo.
            if (clsUIData.sUkryjLogoGarroNix == "1") logoFPControl.SetDisabledLogo();

            // Only the five known codes change captions; an unknown code keeps whatever the XAML
            // defines.
            if (sJezyk == "EN")
            {
                this.labHost.Text = "Host";
                this.labPort.Text = "Port";
                this.labRodzajPolaczenia.Text = "Authentication type";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Password";
                this.labNazwaBazyDanych.Text = "Name of the database";
                this.cbxNieTworzBazyDanych.Content = "Do not create a database (the database exists).";
                this.txtOdswierz.Text = "Refresh";
                this.txtTestujPolaczenie.Text = "Test connection";
                this.txtDalej.Text = "Next";
                this.txtAnuluj.Text = "Cancel";
            }
            else if (sJezyk == "PL")
            {
                this.labHost.Text = "Host";
                this.labPort.Text = "Port";
                this.labRodzajPolaczenia.Text = "Rodzaj autentykacji";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Hasło";
                this.labNazwaBazyDanych.Text = "Nazwa bazy danych";
                this.cbxNieTworzBazyDanych.Content = "Nie zakładaj bazy danych (baza danych istnieje).";
                this.txtOdswierz.Text = "Odśwież";
                this.txtTestujPolaczenie.Text = "Testuj połączenie";
                this.txtDalej.Text = "Dalej";
                this.txtAnuluj.Text = "Anuluj";
            }
            else if (sJezyk == "NI")
            {
                this.labHost.Text = "Gastgeber";
                this.labPort.Text = "Hafen";
                this.labRodzajPolaczenia.Text = "Art der Authentifizierung";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Kennwort";
                this.labNazwaBazyDanych.Text = "Der Name der Datenbank";
                this.cbxNieTworzBazyDanych.Content = "Richten Sie keine Datenbank ein (Datenbank existiert).";
                this.txtOdswierz.Text = "Auffrischen";
                this.txtTestujPolaczenie.Text = "Testen Sie die Verbindung";
                this.txtDalej.Text = "Weiter";
                this.txtAnuluj.Text = "Stornieren";
            }
            else if (sJezyk == "FR")
            {
                this.labHost.Text = "Hôte";
                this.labPort.Text = "Port";
                this.labRodzajPolaczenia.Text = "Type d'authentification";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Mot de passe";
                this.labNazwaBazyDanych.Text = "Le nom de la base de données";
                this.cbxNieTworzBazyDanych.Content = "Ne pas mettre en place une base de données (la base de données existe).";
                this.txtOdswierz.Text = "Rafraîchir";
                this.txtTestujPolaczenie.Text = "Testez la connexion";
                this.txtDalej.Text = "Plus";
                this.txtAnuluj.Text = "Annuler";
            }
            else if (sJezyk == "HI")
            {
                this.labHost.Text = "Anfitrión";
                this.labPort.Text = "Puerto";
                this.labRodzajPolaczenia.Text = "Tipo de autenticación";
                this.labLogin.Text = "Login";
                this.labHaslo.Text = "Contraseña";
                this.labNazwaBazyDanych.Text = "El nombre de la base de datos";
                this.cbxNieTworzBazyDanych.Content = "No configure una base de datos (la base de datos existe).";
                this.txtOdswierz.Text = "Refrescar";
                this.txtTestujPolaczenie.Text = "Prueba la conexión";
                this.txtDalej.Text = "Además";
                this.txtAnuluj.Text = "Cancelar";
            }

            // Must run after InitializeComponent, because it fills controls, and after sJezyk is
            // stored, because it picks entry texts by language.
            this.UstawKontrolki();
        }

        private void UstawKontrolki()
        {
            // Prefills the database name; the user may change it before testing.
            this.txtNazwaBazyDanych.Text = this.clsUIData.sDomyslnaBazaDanychSQL;

            // Any type other than "MM" or "MY" adds no entries, so Sprawdz later stops with
            // "select the type of authentication".
            if (this.clsUIData.sBazaDanychRodzajSQL == "MM")
            {
                // The blank first entry keeps the fixed order 0 = blank, 1 = SQL Server
                // authentication, 2 = Windows authentication, which Sprawdz relies on when it
                // requires a login at index 1.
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

            // Only a single-entry list is preselected, which is the MySQL case with a known
            // language. The three-entry SQL Server list starts with nothing chosen, so the user
            // must pick an entry.
            if (this.cmbRodzajAutentykacji.Items.Count == 1)
            {
                this.cmbRodzajAutentykacji.SelectedIndex = 0;
            }

            // Host discovery runs once on open. For SQL Server it can run again from the Refresh
            // button.
            this.SetHosts();

            if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
            {
                // MySQL hosts can't be refreshed here, so the button is hidden and the list keeps
                // what the first SetHosts call found.
                this.btnOdswierz.Visibility = System.Windows.Visibility.Hidden;
            }

            // Sets the initial enabled state of login and password to match the selection made
            // above. With nothing selected, both fields stay enabled.
            this.UpdateLoginHasloEnabled();
        }

        /// <summary>
        /// Rebuilds the host list from whatever the matching helper's GetServers returns and
        /// selects the first entry. A wait indicator shows while the lookup runs.
        /// </summary>
        private void SetHosts()
        {
            WpfWait.StartWait(null, this.sJezyk);
            try
            {
                this.cmbHost.Items.Clear();
                // Every type other than "MY" goes to the SQL Server helper.
                IEnumerable<string> serwery = this.clsUIData.sBazaDanychRodzajSQL == "MY"
                    ? MySqlClientHelperInstall.GetServers()
                    : SqlClientHelperInstall.GetServers();
                foreach (string s in serwery)
                {
                    this.cmbHost.Items.Add(s);
                }
                this.cmbHost.SelectedIndex = 0;
            }
            finally
            {
                // In finally, so the wait indicator is removed even when GetServers throws.
                WpfWait.StopWait();
            }
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove may only be called while the left button is down; otherwise WPF throws
            // InvalidOperationException.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnOdswierz_Click(object sender, RoutedEventArgs e)
        {
            this.SetHosts();
        }

        private void btnTestujPolaczenie_Click(object sender, RoutedEventArgs e)
        {
            // Polacz reports its own outcome in a dialog, so its return value isn't needed here.
            if (!this.Sprawdz()) return;

            this.Polacz();
        }

        private void cmbRodzajAutentykacji_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the login and password fields in step with the chosen authentication type.
            this.UpdateLoginHasloEnabled();
        }

        // Dla "Windows Authentication" oba pola Login i Hasło są niepotrzebne i ich etykiety szare.
        private void UpdateLoginHasloEnabled()
        {
            // Decides from the selected entry text, not from its index, so it works for both the
            // SQL Server and MySQL lists.
            bool windowsAuth = this.IsWindowsAuthSelected();
            this.labLogin.IsEnabled = !windowsAuth;
            this.txtLogin.IsEnabled = !windowsAuth;
            this.labHaslo.IsEnabled = !windowsAuth;
            this.txtHaslo.IsEnabled = !windowsAuth;
        }

        private bool IsWindowsAuthSelected()
        {
            // While the selection changes Text still holds the old entry, so the item is read.
            string sAutentykacja = this.cmbRodzajAutentykacji.SelectedItem as string ?? this.cmbRodzajAutentykacji.Text;
            // Matches the Windows entry in all five languages. If an entry text in UstawKontrolki
            // changes, this list must change with it.
            return sAutentykacja == "Autentykacja Windows" || sAutentykacja == "Windows Authentication" ||
                   sAutentykacja == "Windows-Authentifizierung" || sAutentykacja == "Authentification Windows" ||
                   sAutentykacja == "Autenticación de Windows";
        }

        /// <summary>
        /// Returns true only when login succeeds, the existence query runs and its answer agrees
        /// with the "do not create" box. Each failure shows its own error dialog and returns false,
        /// so callers only decide whether to proceed.
        /// </summary>
        private bool Polacz()
        {
            // Both helpers are created, but only the one for the chosen type logs in. That same
            // instance then runs the existence query below.
            SqlClientHelperInstall sql = new SqlClientHelperInstall();
            MySqlClientHelperInstall mysql = new MySqlClientHelperInstall();
            string sText;
            bool bOK = false;
            // If the type is neither "MM" nor "MY", no branch runs and bOK stays false, which
            // gives the "not established" message.
            if (!this.IsWindowsAuthSelected())
            {
                if (this.clsUIData.sBazaDanychRodzajSQL == "MM")
                {
                    // login login +, hasło hasło +
                    bOK = sql.Login(this.cmbHost.Text, this.txtPort.Text, null, this.txtLogin.Text, this.txtHaslo.Password);
                }
                else if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
                {
                    // MySQL login takes the same host, port, login and password arguments as the
                    // SQL Server call.
                    bOK = mysql.Login(this.cmbHost.Text, this.txtPort.Text, null, this.txtLogin.Text, this.txtHaslo.Password);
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
            // A failed login stops here, before any query is sent.
            if (!bOK)
            {
                // The Polish text is the default, so "PL" and any unknown code get it. Every
                // message below follows the same pattern.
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
                WpfMsgBox.ShowDialog(sText, WpfMsgBox.ErrorBrush, null, this.sJezyk);
                return false;
            }

            // poprawne połączenie, sprawdź bazę danych czy istnieje
            string sWynik = null;
            bool bSprawdzono = false;
            if (this.clsUIData.sBazaDanychRodzajSQL == "MM")
            {
                // Doubling single quotes keeps the name inside the string literal. For example,
                // O'Neil becomes 'O''Neil' in the query.
                string sNazwa = (this.txtNazwaBazyDanych.Text ?? string.Empty).Replace("'", "''");
                // sysdatabases in master lists the server's databases, so the query answers
                // whether the name is taken.
                string strQuery = "IF (EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = '" + sNazwa + "')) SELECT '1' ELSE SELECT '0'";
                // The query returns '1' or '0' as text into sWynik. bSprawdzono reports only whether the
                // query ran.
                bSprawdzono = sql.ExecuteStringDataSetText(strQuery, ref sWynik);
            }
            else if (this.clsUIData.sBazaDanychRodzajSQL == "MY")
            {
                // MySQL treats a backslash as an escape inside string literals, so backslashes are
                // doubled before quotes. For example, a\b'c becomes a\\b''c.
                string sNazwa = (this.txtNazwaBazyDanych.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
                string strQuery = "SELECT IF(EXISTS (SELECT SCHEMA_NAME FROM INFORMATION_SCHEMA.SCHEMATA WHERE SCHEMA_NAME = '" + sNazwa + "'), '1','0')";
                // MySQL uses the DataTable variant of the query call; it fills sWynik the same
                // way.
                bSprawdzono = mysql.ExecuteStringDataTableText(strQuery, ref sWynik);
            }

            // A query that failed to run is reported separately from a database that is present or
            // missing.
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
                WpfMsgBox.ShowDialog(sText, WpfMsgBox.ErrorBrush, null, this.sJezyk);
                return false;
            }

            bool bZgodne = false;
            // Any result other than "0" or "1", including null, leaves bZgodne false and is reported
            // as a mismatch below.
            if (sWynik == "0")
            {
                // The result is accepted in two cases. "0" (no such database) with the box
                // unchecked means a new database will be created. "1" (database exists) with the
                // box checked means the existing one will be used.
                if (!this.cbxNieTworzBazyDanych.IsChecked.GetValueOrDefault()) { bZgodne = true; }
            }
            if (sWynik == "1")
            {
                if (this.cbxNieTworzBazyDanych.IsChecked.GetValueOrDefault()) { bZgodne = true; }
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
                // The success dialog uses the success brush; every other outcome of this method
                // uses the error brush.
                WpfMsgBox.ShowDialog(sText, WpfMsgBox.SuccessBrush, null, this.sJezyk);
                return true;
            }
            else
            {
                // The mismatch message follows the box. Unchecked means the name is taken and must
                // change. Checked means the database to reuse is missing.
                if (!this.cbxNieTworzBazyDanych.IsChecked.GetValueOrDefault())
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
                WpfMsgBox.ShowDialog(sText, WpfMsgBox.ErrorBrush, null, this.sJezyk);
                return false;
            }
        }

        /// <summary>
        /// Checks host, authentication type, login and database name in that order and stops at the
        /// first gap with a plain dialog. The password is never checked.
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
                WpfMsgBox.ShowDialog(sText, this.sJezyk);
                return false;
            }
            // The blank entry at index 0 has empty text, so choosing it counts as no choice.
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
                WpfMsgBox.ShowDialog(sText, this.sJezyk);
                return false;
            }
            // A login is required only at index 1, which is SQL Server authentication in the
            // three-entry list. The single MySQL entry sits at index 0, so this check never
            // applies there.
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
                WpfMsgBox.ShowDialog(sText, this.sJezyk);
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
                WpfMsgBox.ShowDialog(sText, this.sJezyk);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Next repeats the full check and connection test even after a successful Test connection,
        /// so the values returned are the ones just verified.
        /// </summary>
        private void btnDalej_Click(object sender, RoutedEventArgs e)
        {
            // sprawdź połączenie
            if (!this.Sprawdz()) return;

            if (!this.Polacz()) return;

            // DialogResult true tells the caller it can read SNazwaBazyDanych, SHostSQL and
            // BTworzBazeDanych.
            this.DialogResult = true;
            this.Close();
        }

        private void btnAnuluj_Click(object sender, RoutedEventArgs e)
        {
            // False signals cancellation; the caller shouldn't use the field values.
            this.DialogResult = false;
            this.Close();
        }

        public string SNazwaBazyDanych { get { return this.txtNazwaBazyDanych.Text; } }
        public string SHostSQL { get { return this.cmbHost.Text; } }
        /// <summary>
        /// Inverse of the "do not create" box. An unchecked or indeterminate box gives true,
        /// meaning a new database should be created.
        /// </summary>
        public bool BTworzBazeDanych { get { return !this.cbxNieTworzBazyDanych.IsChecked.GetValueOrDefault(); } }
    }
}
