/*
 * Shows a modal dialog where the user picks a database server and database name, tests a
 * connection with the program's stored login, and confirms before installation continues. On
 * construction it sets captions by language code, prefills the database name from the UI data and
 * fills the host list from the server helper chosen by the database kind. Test and Next both run
 * Sprawdz first, then Polacz. Test only reports the result, while Next closes with DialogResult
 * true when the connection succeeds or the user agrees to go on without it. The caller then reads
 * the chosen host and database name from the two properties.
 */
using System;
using System.Windows;
using System.Windows.Input;

using BasicForms;

using DBHelperInstall;
using DBMySQLHelperInstall;

using IUDoom;
using WaitForms;

namespace InstallEngine.Windows
  {
  /// <summary>
  /// Interaction logic for ConnectProgramWindow.xaml
  /// </summary>
  public partial class ConnectProgramWindow : Window
    {
    private readonly string sJezyk;
    private readonly ClsUIData clsUIData;

    public ConnectProgramWindow(string sJezyk, ClsUIData clsUIData)
      {
      this.sJezyk = sJezyk;
      this.clsUIData = clsUIData;
      InitializeComponent();

      if (clsUIData.sUkryjLogoGarroNix == "1")
        logoFPControl.SetDisabledLogo();

      // Captions for codes other than EN, PL, NI, FR and HI stay as defined in the XAML.
      if (sJezyk == "EN") 
        {
        labHost.Text = "Host";
        labPort.Text = "Port";
        labNazwaBazyDanych.Text = "Name of the database";
        txtOdswierz.Text = "Refresh";
        txtTestujPolaczenie.Text = "Test connection";
        txtDalej.Text = "Next";
        txtAnuluj.Text = "Cancel";
        }
      else if (sJezyk == "PL") 
        {
        labHost.Text = "Host";
        labPort.Text = "Port";
        labNazwaBazyDanych.Text = "Nazwa bazy danych";
        txtOdswierz.Text = "Odśwież";
        txtTestujPolaczenie.Text = "Testuj połączenie";
        txtDalej.Text = "Dalej";
        txtAnuluj.Text = "Anuluj";
        }
      else if (sJezyk == "NI") 
        {
        labHost.Text = "Gastgeber";
        labPort.Text = "Hafen";
        labNazwaBazyDanych.Text = "Der Name der Datenbank";
        txtOdswierz.Text = "Auffrischen";
        txtTestujPolaczenie.Text = "Testen Sie die Verbindung";
        txtDalej.Text = "Weiter";
        txtAnuluj.Text = "Stornieren";
        }
      else if (sJezyk == "FR") 
        {
        labHost.Text = "Hôte";
        labPort.Text = "Port";
        labNazwaBazyDanych.Text = "Le nom de la base de données";
        txtOdswierz.Text = "Rafraîchir";
        txtTestujPolaczenie.Text = "Testez la connexion";
        txtDalej.Text = "Plus";
        txtAnuluj.Text = "Annuler";
        }
      else if (sJezyk == "HI") 
        {
        labHost.Text = "Anfitrión";
        labPort.Text = "Puerto";
        labNazwaBazyDanych.Text = "El nombre de la base de datos";
        txtOdswierz.Text = "Refrescar";
        txtTestujPolaczenie.Text = "Prueba la conexión";
        txtDalej.Text = "Además";
        txtAnuluj.Text = "Cancelar";
        }

      UstawKontrolki();
      }

    private void UstawKontrolki()
      {
      // Prefills the database name from the UI data; Sprawdz later rejects it if it is empty.
      txtNazwaBazyDanych.Text = clsUIData.sDomyslnaBazaDanychSQL;

      SetHosts();
      }

    private void SetHosts()
      {
      // The wait indicator covers the server enumeration, and the finally block pairs it with a
      // StopWait even when enumeration throws.
      WpfWait.StartWait(null, sJezyk);
      try
        {
        // Clearing first makes Refresh replace the list rather than append duplicate entries.
        cmbHost.Items.Clear();

        // Only the kind "MY" enumerates through the MySQL helper; every other value, including
        // "MM", uses the SQL client helper.
        foreach (string sServerInstance in clsUIData.sBazaDanychRodzajSQL == "MY" ? MySqlClientHelperInstall.GetServers() : SqlClientHelperInstall.GetServers())
          cmbHost.Items.Add(sServerInstance);

        // Selects the first server. If the list is empty, SelectedIndex is set to 0 with nothing in
        // Items. If enumeration throws, the wait indicator is still closed.
        cmbHost.SelectedIndex = 0;
        }
      finally
        {
        WpfWait.StopWait();
        }
      }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
      if (e.ButtonState == MouseButtonState.Pressed)
        DragMove();
      }

    private void btnOdswierz_Click(object sender, RoutedEventArgs e)
      {
      SetHosts();
      }

    private void btnTestujPolaczenie_Click(object sender, RoutedEventArgs e)
      {
      if (!Sprawdz())
        return;

      Polacz(false);
      }

    /// <summary>
    /// With bPytanie false, a failure shows an error and returns false. With it true, a failure
    /// asks Yes/No and returns true on Yes, so installation can proceed without a working
    /// connection. A success shows a success message in both modes and returns true.
    /// </summary>
    private bool Polacz(bool bPytanie)
      {
      SqlClientHelperInstall clsSQL = new SqlClientHelperInstall();
      MySqlClientHelperInstall clsMySql = new MySqlClientHelperInstall();

      string sMsg;
      bool bOK = false;

      // Login is attempted only for the kinds "MM" and "MY"; any other kind leaves bOK false and
      // takes the failure path. The host comes from the combo box Text, and the port is passed as
      // raw text.
      if (clsUIData.sBazaDanychRodzajSQL == "MM")
        bOK = clsSQL.Login(cmbHost.Text, txtPort.Text, txtNazwaBazyDanych.Text,
          clsUIData.sLoginProgramuSQL, clsUIData.sHasloProgramuSQL);
      else if (clsUIData.sBazaDanychRodzajSQL == "MY")
        bOK = clsMySql.Login(cmbHost.Text, txtPort.Text, txtNazwaBazyDanych.Text,
          clsUIData.sLoginProgramuSQL, clsUIData.sHasloProgramuSQL);

      if (!bOK)
        {
        if (!bPytanie)
          {
          // Polish is the fallback message here for any code other than EN, NI, FR and HI.
          sMsg = "Połaczenie nie zostalo nawiązane.";

          if (sJezyk == "EN") sMsg = "Not been established connectivity.";
          else if (sJezyk == "NI") sMsg = "Die Verbindung wurde nicht hergestellt.";
          else if (sJezyk == "FR") sMsg = "La connexion n'a pas été établie.";
          else if (sJezyk == "HI") sMsg = "La conexión no fue establecida.";

          WpfMsgBox.ShowDialog(sMsg, WpfMsgBox.ErrorBrush, null, sJezyk);
          return false;
          }

        sMsg = "Połaczenie nie zostalo nawiązane. Czy chcesz zainstalować program mimo braku połączenia z bazą?";

        if (sJezyk == "EN") sMsg = "Not been established connectivity. Do you want to install the program, despite the lack of connection to the database?";
        else if (sJezyk == "NI") sMsg = "Die Verbindung wurde nicht hergestellt. Möchten Sie das Programm trotz fehlender Verbindung zur Datenbank installieren?";
        else if (sJezyk == "FR") sMsg = "La connexion n'a pas été établie. Voulez-vous installer le programme malgré le manque de connexion à la base de données?";
        else if (sJezyk == "HI") sMsg = "La conexión no fue establecida. ¿Desea instalar el programa a pesar de la falta de conexión a la base de datos?";

        return WpfMsgBox.ShowDialog(sMsg, MessageBoxButton.YesNo, sJezyk,
                     WpfMsgBox.ErrorBrush, "Program", MsgBoxIcon.Question) == MessageBoxResult.Yes;
        }

      sMsg = "Połączenie zostało nawiązane. Możesz zainstalować program.";

      if (sJezyk == "EN") sMsg = "The connection has been established. You can install.";
      else if (sJezyk == "NI") sMsg = "Die Verbindung wurde hergestellt. Sie können das Programm installieren.";
      else if (sJezyk == "FR") sMsg = "La connexion a été établie. Vous pouvez installer le programme.";
      else if (sJezyk == "HI") sMsg = "La conexión ha sido establecida. Puedes instalar el programa.";

      WpfMsgBox.ShowDialog(sMsg, WpfMsgBox.SuccessBrush, null, sJezyk);
      return true;
      }

    /// <summary>
    /// Checks only that the host and database name are non-empty; the port is not checked and goes
    /// to Login as typed. Returns false after showing the message for the first missing field.
    /// </summary>
    private bool Sprawdz()
      {
      string sMsg;

      if (String.IsNullOrEmpty(cmbHost.Text))
        {
        sMsg = "Podaj hosta.";

        if (sJezyk == "EN") sMsg = "Enter the host.";
        else if (sJezyk == "NI") sMsg = "Geben Sie den Host ein.";
        else if (sJezyk == "FR") sMsg = "Entrez l'hôte.";
        else if (sJezyk == "HI") sMsg = "Ingrese el host.";

        WpfMsgBox.ShowDialog(sMsg, sJezyk);
        return false;
        }

      if (String.IsNullOrEmpty(txtNazwaBazyDanych.Text))
        {
        sMsg = "Podaj nazwę bazy danych.";

        if (sJezyk == "EN") sMsg = "Enter the database name.";
        else if (sJezyk == "NI") sMsg = "Geben Sie den Namen der Datenbank ein.";
        else if (sJezyk == "FR") sMsg = "Entrez le nom de la base de données.";
        else if (sJezyk == "HI") sMsg = "Ingrese el nombre de la base de datos.";

        WpfMsgBox.ShowDialog(sMsg, sJezyk);
        return false;
        }

      return true;
      }

    private void btnDalej_Click(object sender, RoutedEventArgs e)
      {
      // Fields are checked before Polacz, so an empty host or database name never reaches a login
      // attempt.
      if (!Sprawdz())
        return;

      // Passing true means a failed connection asks whether to continue; answering Yes still
      // closes the dialog with DialogResult true.
      if (!Polacz(true))
        return;

      DialogResult = true;
      Close();
      }

    private void btnAnuluj_Click(object sender, RoutedEventArgs e)
      {
      DialogResult = false;
      Close();
      }

    public string SNazwaBazyDanych
      {
      get { return txtNazwaBazyDanych.Text; }
      }

    /// <summary>
    /// Returns the combo box Text, the same value passed to Login, rather than the selected item.
    /// </summary>
    public string SHostSQL
      {
      get { return cmbHost.Text; }
      }
    }
  }
