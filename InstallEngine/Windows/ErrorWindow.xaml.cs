/*
 * Shows a given error text with one Close button whose caption follows the language code. The
 * window can be dragged by its title bar, and closing always sets DialogResult true.
 */
using System.Windows;
using System.Windows.Input;
using IUDoom;

namespace InstallEngine.Windows
{
    public partial class ErrorWindow : Window
    {
        public ErrorWindow(string sText, string sJezyk, ClsUIData clsUIData)
        {
            this.InitializeComponent();

            // When this flag is "1", the logo control is switched to its disabled logo.
            if (clsUIData.sUkryjLogoGarroNix == "1") logoFPControl.SetDisabledLogo();

            this.labOpis.Text = sText;

            // teksty w zależności od wersji językowej
            if (sJezyk == "EN")
            {
                this.txtClose.Text = "Close";
            }
            else if (sJezyk == "PL")
            {
                this.txtClose.Text = "Zamknij";
            }
            else if (sJezyk == "NI")
            {
                this.txtClose.Text = "Schließen";
            }
            else if (sJezyk == "FR")
            {
                this.txtClose.Text = "Proche";
            }
            else if (sJezyk == "HI")
            {
                this.txtClose.Text = "Cerrar";
            }
        }
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The only way out sets true, so the result just confirms the message was seen.
            this.DialogResult = true;
            this.Close();
        }
    }
}
