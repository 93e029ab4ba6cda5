/*
 * WPF counterpart of FrmQuestion. It puts sText into labOpis and hides the logo when the setup
 * file's flag is "1". It sets DialogResult to true for Yes or false for No before closing. Labels
 * are translated for PL, NI, FR and HI; other codes keep the texts defined in the XAML.
 */
using System.Windows;
using System.Windows.Input;
using IUDoom;

namespace InstallEngine.Windows
{
    /// <summary>
    /// Asks a question: ErrorWindow's shape with Yes (true) and No (false). Only the button labels
    /// are translated; the question is shown as given.
    /// </summary>
    public partial class QuestionWindow : Window
    {
        public QuestionWindow(string sText, string sJezyk, ClsUIData clsUIData)
        {
            this.InitializeComponent();

            if (clsUIData.sUkryjLogoGarroNix == "1") logoFPControl.SetDisabledLogo();

            this.labOpis.Text = sText;

            // teksty w zależności od wersji językowej
            if (sJezyk == "PL")
            {
                this.txtYes.Text = "Tak";
                this.txtNo.Text = "Nie";
            }
            else if (sJezyk == "NI")
            {
                this.txtYes.Text = "Ja";
                this.txtNo.Text = "Nein";
            }
            else if (sJezyk == "FR")
            {
                this.txtYes.Text = "Oui";
                this.txtNo.Text = "Non";
            }
            else if (sJezyk == "HI")
            {
                this.txtYes.Text = "Sí";
                this.txtNo.Text = "No";
            }
        }

        /// <summary>
        /// Lets the user move the borderless window by its title bar. DragMove is called only while
        /// the left button is still pressed, because WPF throws if it is called otherwise.
        /// </summary>
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
