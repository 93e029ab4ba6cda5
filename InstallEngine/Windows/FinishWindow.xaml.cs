/*
 * Final installer window that shows a given text and offers up to three choices: read-me, run the
 * program and autostart. Two of them are shown only when the matching clsUIData flag is "1". After
 * Close sets DialogResult true, the caller reads the three public properties. The read-me and
 * autostart properties check the same flags again, so a hidden box never counts.
 */
using System.Windows;
using System.Windows.Input;
using IUDoom;

namespace InstallEngine.Windows
{
    public partial class FinishWindow : Window
    {
        /// <summary>
        /// Kept so the properties can check the read-me and autostart flags after the window
        /// closes.
        /// </summary>
        private readonly ClsUIData clsUIData;

        public FinishWindow(string sText, string sJezyk, ClsUIData clsUIData)
        {
            this.clsUIData = clsUIData;
            this.InitializeComponent();

            // When this flag is "1", the logo control is switched to its disabled logo.
            if (clsUIData.sUkryjLogoGarroNix == "1") logoFPControl.SetDisabledLogo();

            this.labOpis.Text = sText;

            // teksty w zależności od wersji językowej
            if (sJezyk == "EN")
            {
                this.cbxPokazPlikReadMe.Content = "Show 'read me' file.";
                this.cbxUruchomProgram.Content = "Run the program.";
                this.cbxDodajProgramDoAutostart.Content = "Add this program to autostart.";
                this.txtClose.Text = "Close";
            }
            else if (sJezyk == "PL")
            {
                this.cbxPokazPlikReadMe.Content = "Pokaż plik 'czytaj mnie'.";
                this.cbxUruchomProgram.Content = "Uruchom program.";
                this.cbxDodajProgramDoAutostart.Content = "Dodaj program do autostart.";
                this.txtClose.Text = "Zamknij";
            }
            else if (sJezyk == "NI")
            {
                this.cbxPokazPlikReadMe.Content = "Zeige die 'lies mich' Datei.";
                this.cbxUruchomProgram.Content = "Starten Sie das Programm.";
                this.cbxDodajProgramDoAutostart.Content = "Fügen Sie das Programm zum Autostart hinzu.";
                this.txtClose.Text = "Schließen";
            }
            else if (sJezyk == "FR")
            {
                this.cbxPokazPlikReadMe.Content = "Montrez le fichier 'Lisez - moi'.";
                this.cbxUruchomProgram.Content = "Démarrer le programme";
                this.cbxDodajProgramDoAutostart.Content = "Ajouter le programme pour démarrer automatiquement.";
                this.txtClose.Text = "Proche";
            }
            else if (sJezyk == "HI")
            {
                this.cbxPokazPlikReadMe.Content = "Muestre el archivo 'Léame'.";
                this.cbxUruchomProgram.Content = "Comience el programa.";
                this.cbxDodajProgramDoAutostart.Content = "Agregue el programa al autoarranque.";
                this.txtClose.Text = "Cerrar";
            }

            // The box shows only for "1", the one value BShowReadMeFile counts.
            if (clsUIData.sPokazReadMeFile != "1")
            {
                this.cbxPokazPlikReadMe.Visibility = System.Windows.Visibility.Hidden;
            }

            // The autostart box follows the same rule: shown and counted only for "1".
            if (clsUIData.sDodajProgramDoAutostart != "1")
            {
                this.cbxDodajProgramDoAutostart.Visibility = System.Windows.Visibility.Hidden;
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
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Any flag value other than "1" gives false, whatever state the hidden box has in XAML.
        /// </summary>
        public bool BShowReadMeFile
        {
            get
            {
                if (clsUIData.sPokazReadMeFile == "1")
                {
                    return this.cbxPokazPlikReadMe.IsChecked.GetValueOrDefault();
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Gated by its flag the same way as BShowReadMeFile; an indeterminate box also counts as
        /// false.
        /// </summary>
        public bool BAutostart
        {
            get
            {
                if (clsUIData.sDodajProgramDoAutostart == "1")
                {
                    return this.cbxDodajProgramDoAutostart.IsChecked.GetValueOrDefault();
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// No flag gates this choice, so the box is always shown and its checked state is returned
        /// directly.
        /// </summary>
        public bool BRunProgram { get { return this.cbxUruchomProgram.IsChecked.GetValueOrDefault(); } }
    }
}
