/*
 * Shows a modal dialog that collects a program code together with either a company name or a first
 * name and surname, with captions and messages chosen by a language code. The constructor stores
 * the code and UI data, applies the logo flag and title, then sets captions. The Next handler
 * validates the fields and closes with DialogResult true. The caller then reads the four read-only
 * properties, which return the text boxes' current contents.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using IUDoom;

namespace InstallEngine.Windows
  {
  /// <summary>
  /// Interaction logic for CodeWindow.xaml
  /// </summary>
  public partial class CodeWindow : Window
    {
    private readonly string sJezyk;
    private readonly ClsUIData clsUIData;

    public CodeWindow(string sJezyk, ClsUIData clsUIData)
      {
      this.sJezyk = sJezyk;
      this.clsUIData = clsUIData;

      InitializeComponent();

      // Only the exact string "1" switches the logo control to its disabled form; any other value,
      // including null, keeps the default logo.
      if (clsUIData.sUkryjLogoGarroNix == "1")
        logoFPControl.SetDisabledLogo();

      labOpis.Text = clsUIData.sNazwaProgramu;
      UstawKontrolki();
      }

    /// <summary>
    /// Sets captions for the codes EN, PL, NI, FR and HI; for any other code, including null, no
    /// branch matches and the controls keep their XAML text.
    /// </summary>
    private void UstawKontrolki()
      {
      if (sJezyk == "EN")
        {
        txtDalej.Text = "Next";
        txtAnuluj.Text = "Cancel";

        labImie.Text = "Name:";
        labNazwisko.Text = "Surname:";
        labNazwaFirmy.Text = "Company Name:";
        lab1.Text = "Enter the code of the program:";
        }
      else if (sJezyk == "PL")
        {
        txtDalej.Text = "Dalej";
        txtAnuluj.Text = "Anuluj";

        labImie.Text = "Imię:";
        labNazwisko.Text = "Nazwisko:";
        labNazwaFirmy.Text = "Nazwa firmy:";
        lab1.Text = "Podaj kod programu:";
        }
      else if (sJezyk == "NI")
        {
        txtDalej.Text = "Weiter";
        txtAnuluj.Text = "Stornieren";

        labImie.Text = "Name:";
        labNazwisko.Text = "Familienname:";
        labNazwaFirmy.Text = "Der Name der Firma:";
        lab1.Text = "Geben Sie den Programmcode ein:";
        }
      else if (sJezyk == "FR")
        {
        txtDalej.Text = "Plus";
        txtAnuluj.Text = "Annuler";

        labImie.Text = "Nom:";
        labNazwisko.Text = "Nom de famille:";
        labNazwaFirmy.Text = "Le nom de l'entreprise:";
        lab1.Text = "Entrez le code du programme:";
        }
      else if (sJezyk == "HI")
        {
        txtDalej.Text = "Además";
        txtAnuluj.Text = "Cancelar";

        labImie.Text = "Nombre:";
        labNazwisko.Text = "Apellido:";
        labNazwaFirmy.Text = "El nombre de la empresa:";
        lab1.Text = "Ingrese el código del programa:";
        }
      }

    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
      if (e.ButtonState == MouseButtonState.Pressed)
        DragMove();
      }

    private void btnDalej_Click(object sender, RoutedEventArgs e)
      {
      // A non-empty company name is enough on its own; without it, both first name and surname are
      // required. For example, an empty company, a filled name and an empty surname give the
      // details error. IsNullOrEmpty lets whitespace-only text through.
      if (String.IsNullOrEmpty(txtNazwaFirmy.Text))
        if (String.IsNullOrEmpty(txtImie.Text) || String.IsNullOrEmpty(txtNazwisko.Text))
          {
          // English is the fallback message for any code other than PL, NI, FR and HI.
          string sMsg = "Please enter your details.";

          if (sJezyk == "PL") sMsg = "Podaj swoje dane.";
          else if (sJezyk == "NI") sMsg = "Gib deine Daten an.";
          else if (sJezyk == "FR") sMsg = "Fournissez vos coordonnées.";
          else if (sJezyk == "HI") sMsg = "Proporcione sus detalles.";

          new ErrorWindow(sMsg, sJezyk, clsUIData) { Owner = this }.ShowDialog();
          return;
          }

      // The code is checked only after the identity fields pass, so at most one error dialog
      // appears per click.
      if (String.IsNullOrEmpty(txtCode.Text))
        {
        string sMsg = "Enter the code of the program.";

        if (sJezyk == "PL") sMsg = "Podaj kod programu.";
        else if (sJezyk == "NI") sMsg = "Geben Sie den Programmcode ein.";
        else if (sJezyk == "FR") sMsg = "Entrez le code du programme.";
        else if (sJezyk == "HI") sMsg = "Ingrese el código del programa.";

        new ErrorWindow(sMsg, sJezyk, clsUIData) { Owner = this }.ShowDialog();
        return;
        }

      DialogResult = true;
      Close();
      }

    private void btnAnuluj_Click(object sender, RoutedEventArgs e)
      {
      DialogResult = false;
      Close();
      }

    /// <summary>
    /// Reads the text box live; after ShowDialog returns true, validation has ensured it is
    /// non-empty.
    /// </summary>
    public string SCode
      {
      get { return txtCode.Text; }
      }

    public string SImie
      {
      get { return txtImie.Text; }
      }

    public string SNazwisko
      {
      get { return txtNazwisko.Text; }
      }

    public string SNazwaFirmy
      {
      get { return txtNazwaFirmy.Text; }
      }
    }
  }
