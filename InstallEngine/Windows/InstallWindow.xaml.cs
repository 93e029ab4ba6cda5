/*
 * Runs the installation in a window and shows its progress. The constructor builds a ClsInstalacja
 * from the user's choices, hides the logo when the flag is set, and sets the caption from the
 * language code. Once the window has been drawn, Instaluj runs every step on the UI thread, moving
 * the bar after each one, then hands the result back as DialogResult and closes.
 */
using System.Windows;
using System;
using IUDoom;
using InstallEngine.Data;

namespace InstallEngine.Windows
{
    /// <summary>
    /// Logika interakcji dla klasy InstallWindow.xaml
    /// </summary>
    public partial class InstallWindow : Window
    {
        /// <summary>
        /// Created once in the constructor and used by Instaluj.
        /// </summary>
        private readonly ClsInstalacja clsInstalacja;

        public InstallWindow(ClsUIData clsUIData, string sJezyk, string sFolder, string sPulpitSkrut, bool bMenuStartSkrut, string sFileUstawieniaKryptoName, string sFileUstawieniaLicensName, string sImieLicencja, string sNazwiskiLicencja, string sNazwaFirmyLicencja,
            string sHostSQL, string sDomyslnaBazaDanychSQL, bool bTworzBazeDanych, string sLoginAdministratoraProgramu, string sHasloAdministratoraProgramu, bool bZainstalowacBazeSQL, bool bTrialWersiaData)
        {
            this.clsInstalacja = new ClsInstalacja(clsUIData, sJezyk, sFolder, sPulpitSkrut, bMenuStartSkrut, sFileUstawieniaKryptoName, sFileUstawieniaLicensName, sImieLicencja, sNazwiskiLicencja, sNazwaFirmyLicencja,
                sHostSQL, sDomyslnaBazaDanychSQL, bTworzBazeDanych, sLoginAdministratoraProgramu, sHasloAdministratoraProgramu, bZainstalowacBazeSQL, bTrialWersiaData);

            InitializeComponent();
            // Only the exact string "1" hides the logo; any other value, null included, leaves it
            // shown.
            if (clsUIData.sUkryjLogoGarroNix == "1")
             {
                logoFPControl.SetDisabledLogo();
            }
            // Any code other than these five leaves labOpis with the text it already has.
            if (sJezyk == "EN")
            {
                labOpis.Text = "Installation ...";
            }
            else if (sJezyk == "PL")
            {
                labOpis.Text = "Instalacja ...";
            }
            else if (sJezyk == "NI")
            {
                labOpis.Text = "Installation ...";
            }
            else if (sJezyk == "FR")
            {
                labOpis.Text = "Installation ...";
            }
            else if (sJezyk == "HI")
            {
                labOpis.Text = "Instalación ...";
            }

            
        }

        /// <summary>
        /// Overload without the license fields; it passes null for the four of them.
        /// </summary>
        public InstallWindow(ClsUIData clsUIData, string sJezyk, string sFolder, string sPulpitSkrut, bool bMenuStartSkrut, string sFileUstawieniaKryptoName, 
        string sHostSQL, string sDomyslnaBazaDanychSQL, bool bTworzBazeDanych, string sLoginAdministratoraProgramu, string sHasloAdministratoraProgramu, bool bZainstalowacBazeSQL, bool bTrialWersiaData) 
            : this(clsUIData, sJezyk, sFolder, sPulpitSkrut, bMenuStartSkrut, sFileUstawieniaKryptoName, null, null, null, null, sHostSQL, sDomyslnaBazaDanychSQL, bTworzBazeDanych, sLoginAdministratoraProgramu, sHasloAdministratoraProgramu, bZainstalowacBazeSQL, bTrialWersiaData)
        {
            
        }


        private void TitleBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held down.
            if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }

        private static void DoEvents()
        {
            // Invoking an empty delegate at Background priority lets the dispatcher first run
            // pending work of higher priority, such as rendering.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(delegate { }, System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// This event fires after the first render, so the bar is visible before the install
        /// starts.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Instaluj();
        }

        /// <summary>
        /// Runs the install on the UI thread (ClsInstalacja); the bar moves after each step, and the
        /// window closes with its result.
        /// </summary>
        private void Instaluj()
        {
            // With 5 steps, Maximum is 5 and five ticks of +1 fill the bar.
            pbInstalacja.Maximum = clsInstalacja.IloscKrokow();
            pbInstalacja.Value = 0;
            // Ticks call DoEvents so the bar repaints while the install still holds the UI thread.
            bool bInstall = clsInstalacja.Instaluj(() => { pbInstalacja.Value += 1; DoEvents(); });
            // Returns the outcome to the caller of ShowDialog.
            this.DialogResult = bInstall;
            DoEvents();
            this.Close();
        }
    }
}
