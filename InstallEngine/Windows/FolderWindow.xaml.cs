/*
 * Shows the installer step where the user picks the target folder, chooses whether to create a
 * Start menu folder, and picks a desktop shortcut mode, with all texts chosen from a language
 * code. The constructor fills the captions and a default path. btnDalej_Click runs CheckFolder and
 * then CheckOpenProgram, and it closes with DialogResult true only when both return true. The
 * caller then reads SPath, BUtworzSkrotWMenuStart and SUtworzSkrotNaPulpicie, which read the
 * controls directly, so they return the state at the moment of closing. Both checks may open
 * QuestionWindow or ErrorWindow dialogs owned by this window and sharing its language and
 * clsUIData.
 */
using System.Windows;
using System.Windows.Input;
using BasicForms;
using FileDoom;
using IUDoom;
using WaitForms;

using static FileDoom.FileDoomCls;

namespace InstallEngine.Windows
{
    /// <summary>
    /// Interaction logic for FolderWindow.xaml
    /// </summary>
    public partial class FolderWindow : Window
    {
        /// <summary>
        /// Pause in milliseconds between asking to kill the running program and checking it again;
        /// 3000 gives a three-second wait.
        /// </summary>
        private const int INT_WAIT_KILL = 3000;

        /// <summary>
        /// Compared by exact, case-sensitive match against "EN", "PL", "NI", "FR" and "HI". With
        /// any other value, the captions keep their XAML texts and the dialog messages fall back to
        /// English.
        /// </summary>
        private readonly string sJezyk;
        /// <summary>
        /// Supplies the program name, executable name and default subfolder, and is passed on to
        /// every question and error dialog this window opens.
        /// </summary>
        private readonly ClsUIData clsUIData;

        public FolderWindow(string sJezyk, ClsUIData clsUIData)
        {
            this.sJezyk = sJezyk;
            this.clsUIData = clsUIData;
            // InitializeComponent must run before any control below is touched; until it has run,
            // the named controls are still null.
            InitializeComponent();
            // Only the exact string "1" switches the logo to its disabled form; any other value,
            // including an empty string, keeps the default logo.
            if (clsUIData.sUkryjLogoGarroNix == "1")
            {
                logoFPControl.SetDisabledLogo();
            }
            labOpis.Text = clsUIData.sNazwaProgramu;
            // Besides the captions, this call also fills in the default path, so txtPath already
            // has a value when the window first appears.
            UstawKontrolki();
        }

        /// <summary>
        /// Sets the captions through an if-else chain on the language code, so at most one branch
        /// applies. A code such as lower-case "en" matches none of them and leaves the XAML texts
        /// in place.
        /// </summary>
        private void UstawKontrolki()
        {
            if (this.sJezyk == "EN")
            {
                txtDalej.Text = "Install";
                txtAnuluj.Text = "Cancel";
                txtWybierz.Text = "Select";
                lab1.Text = "Select the path of the program:";
                cbxMenuStart.Content = "Create a folder in the start menu";
                grbPulpit.Header = "Create a shortcut on your desktop";
                rdbPulpitAll.Content = "For all users";
                rdbPulpitUser.Content = "For logged-in user";
                rdbPulpitNon.Content = "Do not create shortcut";
            }
            else if (this.sJezyk == "PL")
            {
                txtDalej.Text = "Instaluj";
                txtAnuluj.Text = "Anuluj";
                txtWybierz.Text = "Wybierz";
                lab1.Text = "Wybierz ścieżkę programu:";
                cbxMenuStart.Content = "Utwórz folder w menu start";
                grbPulpit.Header = "Utwórz skrót na pulpicie";
                rdbPulpitAll.Content = "Dla wszystkich użytkowników";
                rdbPulpitUser.Content = "Dla zalogowanego użytkownika";
                rdbPulpitNon.Content = "Nie twórz skrótu";
            }
            else if (this.sJezyk == "NI")
            {
                txtDalej.Text = "Installieren";
                txtAnuluj.Text = "Stornieren";
                txtWybierz.Text = "Wählen";
                lab1.Text = "Wählen Sie den Programmpfad:";
                cbxMenuStart.Content = "Erstellen Sie einen Ordner im Startmenü";
                grbPulpit.Header = "Erstellen Sie eine Verknüpfung auf Ihrem Desktop";
                rdbPulpitAll.Content = "Für alle Benutzer";
                rdbPulpitUser.Content = "Für einen angemeldeten Benutzer";
                rdbPulpitNon.Content = "Erstellen Sie keine Verknüpfung";
            }
            else if (this.sJezyk == "FR")
            {
                txtDalej.Text = "Installer";
                txtAnuluj.Text = "Annuler";
                txtWybierz.Text = "Sélectionner";
                lab1.Text = "Choisissez le chemin du programme:";
                cbxMenuStart.Content = "Créer un dossier dans le menu Démarrer";
                grbPulpit.Header = "Créer un raccourci sur votre bureau";
                rdbPulpitAll.Content = "Pour tous les utilisateurs";
                rdbPulpitUser.Content = "Pour un utilisateur connecté";
                rdbPulpitNon.Content = "Ne pas créer un raccourci";
            }
            else if (this.sJezyk == "HI")
            {
                txtDalej.Text = "Instalar";
                txtAnuluj.Text = "Cancelar";
                txtWybierz.Text = "Seleccionar";
                lab1.Text = "Elija la ruta del programa:";
                cbxMenuStart.Content = "Crea una carpeta en el menú de inicio";
                grbPulpit.Header = "Crea un acceso directo en tu escritorio";
                rdbPulpitAll.Content = "Para todos los usuarios";
                rdbPulpitUser.Content = "Para un usuario conectado";
                rdbPulpitNon.Content = "No crear un acceso directo";
            }
            // Runs for every language, including unknown codes. The path is GetFolderMenuFile's
            // result and the configured subfolder joined by a single backslash, so a result "X"
            // and a subfolder "App" give "X\App".
            txtPath.Text = InstallEngine.Data.ClsInstall.GetFolderMenuFile() + "\\"
                + clsUIData.sFolderWProgramFiles;
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is still pressed, because WPF throws
            // from DragMove otherwise.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// The order matters: the folder question comes first and the running-program check, which
        /// can kill processes, comes second. A user who declines to reuse the folder therefore
        /// never has a program killed.
        /// </summary>
        private void btnDalej_Click(object sender, RoutedEventArgs e)
        {
            // Sprawdzanie czy istnieje wskazany katalog.
            if (!CheckFolder())
            {
                return;
            }
            // Sprawdza czy nie jest używany program.
            if (!CheckOpenProgram())
            {
                return;
            }
            // Setting DialogResult requires the window to have been opened with ShowDialog. A true
            // value tells the caller to read the path and option properties.
            DialogResult = true;
            Close();
        }

        private void btnAnuluj_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the caller the user cancelled, so the chosen path and options
            // should be ignored.
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Wybór katalogu programu.
        /// </summary>
        private void btnWybierz_Click(object sender, RoutedEventArgs e)
        {
            // English is used both for "EN" and as the fallback for any code the chain below does
            // not match.
            string sOpis = "Select the path of the program.";
            if (this.sJezyk == "PL")
            {
                sOpis = "Wybierz ścieżkę programu.";
            }
            else if (this.sJezyk == "NI")
            {
                sOpis = "Wählen Sie den Programmpfad.";
            }
            else if (this.sJezyk == "FR")
            {
                sOpis = "Sélectionnez le chemin du programme.";
            }
            else if (this.sJezyk == "HI")
            {
                sOpis = "Seleccione la ruta del programa.";
            }
            // txtPath changes only when the picker reports success and returns a non-empty path;
            // otherwise the previous path, default or typed, is kept.
            if (WpfFolderDialog.PickFolder(null, sOpis, false, out string sPath)
                && !string.IsNullOrEmpty(sPath))
            {
                txtPath.Text = sPath;
            }
        }
        /// <summary>
        /// Analiza wprowadzanego katalogu.
        /// </summary>
        private bool CheckFolder()
        {
            string sKomunikat = "";
            bool bPytanie = false;
            // Sprawdza czy istnieje katalog.
            if (FileDoomCls.IsExistsFolder(txtPath.Text))
            {
                sKomunikat = "Selected directory exists.\n"
                    + "Do you want to continue the installation?";
                if (this.sJezyk == "PL")
                {
                    sKomunikat = "Wybrany katalog istnieje.\n"
                        + "Czy chcesz kontynuować instalację?";
                }
                else if (this.sJezyk == "NI")
                {
                    sKomunikat = "Das ausgewählte Verzeichnis existiert.\n"
                        + "Möchten Sie die Installation fortsetzen?";
                }
                else if (this.sJezyk == "FR")
                {
                    sKomunikat = "Le répertoire sélectionné existe.\n"
                        + "Voulez-vous continuer l'installation?";
                }
                else if (this.sJezyk == "HI")
                {
                    sKomunikat = "El directorio seleccionado existe.\n"
                        + "¿Quieres continuar la instalación?";
                }
                // bPytanie alone decides whether a question is shown. The emptiness check below
                // only swaps in a stronger message and never changes whether the question appears.
                bPytanie = true;
                // Sprawdza czy istnieją pliki w istniejącym katalogu.
                if (!IsFolderEmpty(txtPath.Text))
                {
                    sKomunikat = "Selected directory exists and can be found in the files.\n"
                        + "The files will be deleted.\n"
                        + "Do you want to continue the installation?";
                    if (this.sJezyk == "PL")
                    {
                        sKomunikat = "Wybrany katalog istnieje i znajdują się w nim pliki.\n"
                            + "Pliki zostaną usunięte.\nCzy chcesz kontynuować instalację?";
                    }
                    else if (this.sJezyk == "NI")
                    {
                        sKomunikat = "Das ausgewählte Verzeichnis existiert und es sind Dateien darin.\n"
                            + "Die Dateien werden gelöscht.\n"
                            + "Möchten Sie die Installation fortsetzen?";
                    }
                    else if (this.sJezyk == "FR")
                    {
                        sKomunikat = "Le répertoire sélectionné existe et il y a des fichiers dedans.\n"
                            + "Les fichiers seront supprimés.\n"
                            + "Voulez-vous continuer l'installation?";
                    }
                    else if (this.sJezyk == "HI")
                    {
                        sKomunikat = "El directorio seleccionado existe y hay archivos en él.\n"
                            + "Los archivos serán eliminados.\n"
                            + "¿Quieres continuar la instalación?";
                    }
                }
            }
            if(bPytanie)
            {
                QuestionWindow fQuestionWindow = new QuestionWindow(sKomunikat, sJezyk, clsUIData)
                {
                    Owner = this
                };
                // ShowDialog returns bool?, and GetValueOrDefault turns a null result into false,
                // which stops the install just as an explicit no would.
                return fQuestionWindow.ShowDialog().GetValueOrDefault();
            }
            return true;
        }
        /// <summary>
        /// Analiza czy nie jest używany program z katalogu wprowadzonego.
        /// </summary>
        private bool CheckOpenProgram()
        {
            string sKomunikat = "";
            bool bPytanie = false;
            // The same reduced executable name goes to both the running check and the kill call,
            // so both look for the same process name together with the same path.
            string sNazwaPlikuEXE = GetFileNameWithoutExtension(clsUIData.sNazwaPlikuEXE);
            if (FileDoomProgram.IsApplicationRunning(txtPath.Text, sNazwaPlikuEXE))
            {
                sKomunikat = clsUIData.sNazwaProgramu + " is used\n"
                        + "Do you quit?";
                if (this.sJezyk == "PL")
                {
                    sKomunikat = "Program " + clsUIData.sNazwaProgramu
                        + " jest używany.\nCzy zamknąć program?";
                }
                else if (this.sJezyk == "NI")
                {
                    sKomunikat = "Das " + clsUIData.sNazwaProgramu + " programm wird verwendet..\n"
                        + "Möchten Sie das Programm schließen?";
                }
                else if (this.sJezyk == "FR")
                {
                    sKomunikat = "Le programme " + clsUIData.sNazwaProgramu + " est utilisé.\n"
                        + "Voulez-vous fermer le programme?";
                }
                else if (this.sJezyk == "HI")
                {
                    sKomunikat = "El programa " + clsUIData.sNazwaProgramu + " es usado.\n"
                        + "¿Quieres cerrar el programa?";
                }
                bPytanie = true;
            }
            if (bPytanie)
            {
                // Pytanie o zamknięcie programu.
                QuestionWindow fQuestionWindow = new QuestionWindow(sKomunikat, sJezyk, clsUIData)
                {
                    Owner = this
                };
                // Declining returns false, so the program keeps running and this window stays open
                // for another attempt.
                if (!fQuestionWindow.ShowDialog().GetValueOrDefault())
                {
                    return false;
                }
                // Próba zamknięcia programu.
                FileDoomProgram.KillApplication(txtPath.Text, sNazwaPlikuEXE);
                // The wait indicator covers the fixed pause. The Sleep runs on the calling thread,
                // so this window does not respond until StopWait is reached.
                WpfWait.StartWait(null, sJezyk);
                System.Threading.Thread.Sleep(INT_WAIT_KILL);
                WpfWait.StopWait();
                // Sprawdza czy program został zamknięty.
                if (FileDoomProgram.IsApplicationRunning(txtPath.Text, sNazwaPlikuEXE))
                {
                    sKomunikat = clsUIData.sNazwaProgramu + " has not been closed\n"
                        + "Close the program to continue the installation.";
                    if (this.sJezyk == "PL")
                    {
                        sKomunikat = "Program " + clsUIData.sNazwaProgramu + " nie został zamknięty.\n"
                            + "Zamknij program aby kontynuować instalację.";
                    }
                    else if (this.sJezyk == "NI")
                    {
                        sKomunikat = "Das " + clsUIData.sNazwaProgramu + " programm wurde nicht geschlossen.\n"
                            + "Schließen Sie das Programm, um die Installation fortzusetzen.";
                    }
                    else if (this.sJezyk == "FR")
                    {
                        sKomunikat = "Le programme " + clsUIData.sNazwaProgramu + " n'a pas été fermé.\n"
                            + "Fermez le programme pour continuer l'installation.";
                    }
                    else if (this.sJezyk == "HI")
                    {
                        sKomunikat = "El programa " + clsUIData.sNazwaProgramu + " no ha sido cerrado.\n"
                            + "Cierre el programa para continuar la instalación.";
                    }
                    ErrorWindow fErrorWindow = new ErrorWindow(sKomunikat, sJezyk, this.clsUIData)
                    {
                        Owner = this
                    };
                    fErrorWindow.ShowDialog();
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Returns whatever is in the text box, manual edits included. It was validated by
        /// CheckFolder only if the window closed through btnDalej_Click.
        /// </summary>
        public string SPath
        {
            get
            {
                return txtPath.Text;
            }
        }

        public bool BUtworzSkrotWMenuStart
        {
            get
            {
                // A null checkbox state counts as false, meaning no Start menu folder is created.
                return cbxMenuStart.IsChecked.GetValueOrDefault();
            }
        }

        public string SUtworzSkrotNaPulpicie
        {
            get
            {
                // The mode is a single letter: "A" for all users, "U" for the logged-in user, and
                // "N" otherwise. The all-users button is tested first, and "N" is also returned
                // when no button is checked.
                if (rdbPulpitAll.IsChecked.GetValueOrDefault())
                {
                    return "A";
                }
                if (rdbPulpitUser.IsChecked.GetValueOrDefault())
                {
                    return "U";
                }
                return "N";
            }
        }
    }
}
