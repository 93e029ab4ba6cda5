/*
 * Collects the install folder, the Start-menu folder choice and the desktop shortcut scope, and
 * hands them to the caller through SPath, BUtworzSkrotWMenuStart and SUtworzSkrotNaPulpicie once
 * the dialog returns Yes. The constructor builds the controls, applies the logo flag, shows the
 * program name, translates the captions and fills in a default path. Install runs CheckFolder and
 * then CheckOpenProgram, each of which may open a FrmQuestion. If either returns false the form
 * stays open, so the user can change the path and press Install again. Cancel closes with No and
 * asks nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BasicForms;
using FileDoom;
using IUDoom;
using WaitForms;

namespace InstallEngine;

/// <summary>
/// The install folder and the shortcuts (ported from FolderWindow). Install is refused until the
/// folder question and the running-program check are answered.
/// </summary>
public class FrmFolder : Form
{
    /// <summary>
    /// Milliseconds passed to Thread.Sleep after KillApplication, so 3000 means a three-second
    /// pause before the program is checked again.
    /// </summary>
    private const int INT_WAIT_KILL = 3000;

    /// <summary>
    /// Language code compared with "EN", "PL", "NI", "FR" and "HI". Any other value leaves the
    /// designer's English captions and the English default messages.
    /// </summary>
    private string sJezyk;

    /// <summary>
    /// Supplies the program name, exe name, default folder name and logo flag, and is passed on to
    /// every FrmQuestion and FrmError this form opens.
    /// </summary>
    private ClsUIData clsUIData;

    private IContainer components;

    private LogoFPControl logoFPControl;

    private Label labOpis;

    private Label lab1;

    private TextBox txtPath;

    private Button btnWybierz;

    private CheckBox cbxMenuStart;

    private GroupBox grbPulpit;

    private RadioButton rdbPulpitAll;

    private RadioButton rdbPulpitUser;

    private RadioButton rdbPulpitNon;

    private Button btnDalej;

    private Button btnAnuluj;

    /// <summary>
    /// The folder as typed, without trimming; read it only after Yes.
    /// </summary>
    public string SPath => txtPath.Text;

    /// <summary>
    /// Starts checked, because InitializeComponent sets cbxMenuStart.Checked to true.
    /// </summary>
    public bool BUtworzSkrotWMenuStart => cbxMenuStart.Checked;

    /// <summary>
    /// "A" for all users, "U" for the current user and "N" for no desktop shortcut.
    /// </summary>
    public string SUtworzSkrotNaPulpicie => rdbPulpitAll.Checked ? "A" : rdbPulpitUser.Checked ? "U" : "N";

    /// <summary>
    /// InitializeComponent must run first, because the logo, labOpis and UstawKontrolki all use
    /// controls that are null until it has created them.
    /// </summary>
    public FrmFolder(string sJezyk, ClsUIData clsUIData)
    {
        this.sJezyk = sJezyk;
        this.clsUIData = clsUIData;
        InitializeComponent();
        // Only the exact string "1" hides the logo. Any other value, including null or "0", keeps
        // it.
        if (clsUIData.sUkryjLogoGarroNix == "1")
        {
            logoFPControl.SetDisabledLogo();
        }
        // labOpis shows the program name as a heading, not an instruction.
        labOpis.Text = clsUIData.sNazwaProgramu;
        UstawKontrolki();
    }

    /// <summary>
    /// Sets the captions for the chosen language, then the default path. The path is set whatever
    /// the language, so it always replaces any earlier text in txtPath.
    /// </summary>
    private void UstawKontrolki()
    {
        if (sJezyk == "EN")
        {
            btnDalej.Text = "Install";
            btnAnuluj.Text = "Cancel";
            btnWybierz.Text = "Select";
            lab1.Text = "Select the path of the program:";
            cbxMenuStart.Text = "Create a folder in the start menu";
            grbPulpit.Text = "Create a shortcut on your desktop";
            rdbPulpitAll.Text = "For all users";
            rdbPulpitUser.Text = "For logged-in user";
            rdbPulpitNon.Text = "Do not create shortcut";
        }
        else if (sJezyk == "PL")
        {
            btnDalej.Text = "Instaluj";
            btnAnuluj.Text = "Anuluj";
            btnWybierz.Text = "Wybierz";
            lab1.Text = "Wybierz ścieżkę programu:";
            cbxMenuStart.Text = "Utwórz folder w menu start";
            grbPulpit.Text = "Utwórz skrót na pulpicie";
            rdbPulpitAll.Text = "Dla wszystkich użytkowników";
            rdbPulpitUser.Text = "Dla zalogowanego użytkownika";
            rdbPulpitNon.Text = "Nie twórz skrótu";
        }
        else if (sJezyk == "NI")
        {
            btnDalej.Text = "Installieren";
            btnAnuluj.Text = "Stornieren";
            btnWybierz.Text = "Wählen";
            lab1.Text = "Wählen Sie den Programmpfad:";
            cbxMenuStart.Text = "Erstellen Sie einen Ordner im Startmenü";
            grbPulpit.Text = "Erstellen Sie eine Verknüpfung auf Ihrem Desktop";
            rdbPulpitAll.Text = "Für alle Benutzer";
            rdbPulpitUser.Text = "Für einen angemeldeten Benutzer";
            rdbPulpitNon.Text = "Erstellen Sie keine Verknüpfung";
        }
        else if (sJezyk == "FR")
        {
            btnDalej.Text = "Installer";
            btnAnuluj.Text = "Annuler";
            btnWybierz.Text = "Sélectionner";
            lab1.Text = "Choisissez le chemin du programme:";
            cbxMenuStart.Text = "Créer un dossier dans le menu Démarrer";
            grbPulpit.Text = "Créer un raccourci sur votre bureau";
            rdbPulpitAll.Text = "Pour tous les utilisateurs";
            rdbPulpitUser.Text = "Pour un utilisateur connecté";
            rdbPulpitNon.Text = "Ne pas créer un raccourci";
        }
        else if (sJezyk == "HI")
        {
            btnDalej.Text = "Instalar";
            btnAnuluj.Text = "Cancelar";
            btnWybierz.Text = "Seleccionar";
            lab1.Text = "Elija la ruta del programa:";
            cbxMenuStart.Text = "Crea una carpeta en el menú de inicio";
            grbPulpit.Text = "Crea un acceso directo en tu escritorio";
            rdbPulpitAll.Text = "Para todos los usuarios";
            rdbPulpitUser.Text = "Para un usuario conectado";
            rdbPulpitNon.Text = "No crear un acceso directo";
        }
        // Example: if GetFolderMenuFile returns "C:\Programs" and sFolderWProgramFiles is "App",
        // the box starts as "C:\Programs\App". The user may still edit it or use Select.
        txtPath.Text = ClsInstall.GetFolderMenuFile() + "\\" + clsUIData.sFolderWProgramFiles;
    }

    /// <summary>
    /// The &amp;&amp; means CheckOpenProgram, which can kill a process, runs only after the folder
    /// question was answered Yes. A false from either check leaves the form open with no
    /// DialogResult set.
    /// </summary>
    private void btnDalej_Click(object sender, EventArgs e)
    {
        // Sprawdzanie czy istnieje wskazany katalog, potem czy nie jest używany program.
        if (CheckFolder() && CheckOpenProgram())
        {
            // The caller should read the public properties only after this Yes.
            DialogResult = DialogResult.Yes;
            Close();
        }
    }

    private void btnAnuluj_Click(object sender, EventArgs e)
    {
        // No tells the caller that the user abandoned this step.
        DialogResult = DialogResult.No;
        Close();
    }

    /// <summary>
    /// Wybór katalogu programu; cancelling keeps the previous text.
    /// </summary>
    private void btnWybierz_Click(object sender, EventArgs e)
    {
        // English is the default prompt. Only the listed codes replace it.
        string sOpis = "Select the path of the program.";
        if (sJezyk == "PL")
        {
            sOpis = "Wybierz ścieżkę programu.";
        }
        else if (sJezyk == "NI")
        {
            sOpis = "Wählen Sie den Programmpfad.";
        }
        else if (sJezyk == "FR")
        {
            sOpis = "Sélectionnez le chemin du programme.";
        }
        else if (sJezyk == "HI")
        {
            sOpis = "Seleccione la ruta del programa.";
        }
        // Description carries the translated prompt into the folder dialog.
        FrmFolderDialog dialog = new FrmFolderDialog
        {
            Description = sOpis,
            ShowNewFolderButton = false
        };
        // Cancel, or OK with an empty SelectedPath, keeps whatever path was already in the box.
        if (dialog.ShowDialog(this) == DialogResult.OK && !string.IsNullOrEmpty(dialog.SelectedPath))
        {
            txtPath.Text = dialog.SelectedPath;
        }
    }

    /// <summary>
    /// Analiza wprowadzanego katalogu: an existing folder is asked about, a folder with files in it
    /// more sternly, as they will be deleted.
    /// </summary>
    private bool CheckFolder()
    {
        string sKomunikat;
        // When IsExistsFolder reports that the folder does not exist, the check passes without
        // asking anything.
        if (!FileDoomCls.IsExistsFolder(txtPath.Text))
        {
            return true;
        }
        // The message is chosen in two tiers: first this wording for an existing folder, then it
        // is replaced below if the folder has files in it.
        sKomunikat = "Selected directory exists.\nDo you want to continue the installation?";
        if (sJezyk == "PL")
        {
            sKomunikat = "Wybrany katalog istnieje.\nCzy chcesz kontynuować instalację?";
        }
        else if (sJezyk == "NI")
        {
            sKomunikat = "Das ausgewählte Verzeichnis existiert.\nMöchten Sie die Installation fortsetzen?";
        }
        else if (sJezyk == "FR")
        {
            sKomunikat = "Le répertoire sélectionné existe.\nVoulez-vous continuer l'installation?";
        }
        else if (sJezyk == "HI")
        {
            sKomunikat = "El directorio seleccionado existe.\n¿Quieres continuar la instalación?";
        }
        // A non-empty folder swaps the message for one warning that its files will be deleted.
        // Only the wording changes; the question is the same.
        if (!FileDoomCls.IsFolderEmpty(txtPath.Text))
        {
            sKomunikat = "Selected directory exists and can be found in the files.\nThe files will be deleted.\nDo you want to continue the installation?";
            if (sJezyk == "PL")
            {
                sKomunikat = "Wybrany katalog istnieje i znajdują się w nim pliki.\nPliki zostaną usunięte.\nCzy chcesz kontynuować instalację?";
            }
            else if (sJezyk == "NI")
            {
                sKomunikat = "Das ausgewählte Verzeichnis existiert und es sind Dateien darin.\nDie Dateien werden gelöscht.\nMöchten Sie die Installation fortsetzen?";
            }
            else if (sJezyk == "FR")
            {
                sKomunikat = "Le répertoire sélectionné existe et il y a des fichiers dedans.\nLes fichiers seront supprimés.\nVoulez-vous continuer l'installation?";
            }
            else if (sJezyk == "HI")
            {
                sKomunikat = "El directorio seleccionado existe y hay archivos en él.\nLos archivos serán eliminados.\n¿Quieres continuar la instalación?";
            }
        }
        // Only a Yes from FrmQuestion lets the install go ahead. Any other result, such as No or
        // closing the question, returns false.
        return new FrmQuestion(sKomunikat, sJezyk, clsUIData).ShowDialog(this) == DialogResult.Yes;
    }

    /// <summary>
    /// Analiza czy nie jest używany program z katalogu wprowadzonego: the user may have it closed,
    /// and is told when it still runs after INT_WAIT_KILL.
    /// </summary>
    private bool CheckOpenProgram()
    {
        string sKomunikat;
        // The running-program checks receive sNazwaPlikuEXE as returned by
        // GetFileNameWithoutExtension, together with the typed folder.
        string sNazwaPlikuEXE = FileDoomCls.GetFileNameWithoutExtension(clsUIData.sNazwaPlikuEXE);
        // If the program is not reported as running, the check passes without asking anything.
        if (!FileDoomProgram.IsApplicationRunning(txtPath.Text, sNazwaPlikuEXE))
        {
            return true;
        }
        sKomunikat = clsUIData.sNazwaProgramu + " is used\nDo you quit?";
        if (sJezyk == "PL")
        {
            sKomunikat = "Program " + clsUIData.sNazwaProgramu + " jest używany.\nCzy zamknąć program?";
        }
        else if (sJezyk == "NI")
        {
            sKomunikat = "Das " + clsUIData.sNazwaProgramu + " programm wird verwendet..\nMöchten Sie das Programm schließen?";
        }
        else if (sJezyk == "FR")
        {
            sKomunikat = "Le programme " + clsUIData.sNazwaProgramu + " est utilisé.\nVoulez-vous fermer le programme?";
        }
        else if (sJezyk == "HI")
        {
            sKomunikat = "El programa " + clsUIData.sNazwaProgramu + " es usado.\n¿Quieres cerrar el programa?";
        }
        // Declining to close the program returns false, so the form stays open.
        if (new FrmQuestion(sKomunikat, sJezyk, clsUIData).ShowDialog(this) != DialogResult.Yes)
        {
            return false;
        }
        // Próba zamknięcia programu.
        FileDoomProgram.KillApplication(txtPath.Text, sNazwaPlikuEXE);
        // After KillApplication, the thread sleeps for the fixed INT_WAIT_KILL pause between
        // StartWait and StopWait. This gives the process time to exit before the second check, and
        // the UI thread is blocked throughout.
        FrmWait.StartWait();
        System.Threading.Thread.Sleep(INT_WAIT_KILL);
        FrmWait.StopWait();
        // The second check decides the outcome. If the program still runs, the user is shown
        // FrmError and false is returned. Pressing Install again repeats both checks from the
        // start, folder question included.
        if (!FileDoomProgram.IsApplicationRunning(txtPath.Text, sNazwaPlikuEXE))
        {
            return true;
        }
        sKomunikat = clsUIData.sNazwaProgramu + " has not been closed\nClose the program to continue the installation.";
        if (sJezyk == "PL")
        {
            sKomunikat = "Program " + clsUIData.sNazwaProgramu + " nie został zamknięty.\nZamknij program aby kontynuować instalację.";
        }
        else if (sJezyk == "NI")
        {
            sKomunikat = "Das " + clsUIData.sNazwaProgramu + " programm wurde nicht geschlossen.\nSchließen Sie das Programm, um die Installation fortzusetzen.";
        }
        else if (sJezyk == "FR")
        {
            sKomunikat = "Le programme " + clsUIData.sNazwaProgramu + " n'a pas été fermé.\nFermez le programme pour continuer l'installation.";
        }
        else if (sJezyk == "HI")
        {
            sKomunikat = "El programa " + clsUIData.sNazwaProgramu + " no ha sido cerrado.\nCierre el programa para continuar la instalación.";
        }
        new FrmError(sKomunikat, sJezyk, clsUIData).ShowDialog(this);
        return false;
    }

    /// <summary>
    /// Disposes the designer container along with the form's own resources.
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
    /// The designer layout sets the English default texts, with rdbPulpitAll checked, so
    /// SUtworzSkrotNaPulpicie starts as "A". AcceptButton makes Enter run the same checks as
    /// Install. With ControlBox false there is no title-bar close box, so the two buttons are the
    /// visible way to leave.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.logoFPControl = new IUDoom.LogoFPControl();
        this.labOpis = new System.Windows.Forms.Label();
        this.lab1 = new System.Windows.Forms.Label();
        this.txtPath = new System.Windows.Forms.TextBox();
        this.btnWybierz = new System.Windows.Forms.Button();
        this.cbxMenuStart = new System.Windows.Forms.CheckBox();
        this.grbPulpit = new System.Windows.Forms.GroupBox();
        this.rdbPulpitAll = new System.Windows.Forms.RadioButton();
        this.rdbPulpitUser = new System.Windows.Forms.RadioButton();
        this.rdbPulpitNon = new System.Windows.Forms.RadioButton();
        this.btnDalej = new System.Windows.Forms.Button();
        this.btnAnuluj = new System.Windows.Forms.Button();
        this.grbPulpit.SuspendLayout();
        this.SuspendLayout();
        // 
        // logoFPControl
        // 
        this.logoFPControl.BackColor = System.Drawing.Color.Transparent;
        this.logoFPControl.Location = new System.Drawing.Point(54, 12);
        this.logoFPControl.Name = "logoFPControl";
        this.logoFPControl.Size = new System.Drawing.Size(410, 65);
        this.logoFPControl.TabIndex = 8;
        // 
        // labOpis
        // 
        this.labOpis.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labOpis.Location = new System.Drawing.Point(12, 82);
        this.labOpis.Name = "labOpis";
        this.labOpis.Size = new System.Drawing.Size(500, 25);
        this.labOpis.TabIndex = 0;
        this.labOpis.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lab1
        // 
        this.lab1.AutoSize = true;
        this.lab1.Location = new System.Drawing.Point(12, 115);
        this.lab1.Name = "lab1";
        this.lab1.TabIndex = 1;
        this.lab1.Text = "Select the path of the program:";
        // 
        // txtPath
        // 
        this.txtPath.Location = new System.Drawing.Point(12, 135);
        this.txtPath.Name = "txtPath";
        this.txtPath.Size = new System.Drawing.Size(370, 20);
        this.txtPath.TabIndex = 2;
        // 
        // btnWybierz
        // 
        this.btnWybierz.Location = new System.Drawing.Point(387, 133);
        this.btnWybierz.Name = "btnWybierz";
        this.btnWybierz.Size = new System.Drawing.Size(130, 24);
        this.btnWybierz.TabIndex = 3;
        this.btnWybierz.Text = "Select";
        this.btnWybierz.Click += new System.EventHandler(this.btnWybierz_Click);
        // 
        // cbxMenuStart
        // 
        this.cbxMenuStart.Checked = true;
        this.cbxMenuStart.Location = new System.Drawing.Point(12, 165);
        this.cbxMenuStart.Name = "cbxMenuStart";
        this.cbxMenuStart.Size = new System.Drawing.Size(500, 24);
        this.cbxMenuStart.TabIndex = 4;
        this.cbxMenuStart.Text = "Create a folder in the start menu";
        // 
        // grbPulpit
        // 
        this.grbPulpit.Controls.Add(this.rdbPulpitAll);
        this.grbPulpit.Controls.Add(this.rdbPulpitUser);
        this.grbPulpit.Controls.Add(this.rdbPulpitNon);
        this.grbPulpit.Location = new System.Drawing.Point(12, 195);
        this.grbPulpit.Name = "grbPulpit";
        this.grbPulpit.Size = new System.Drawing.Size(505, 105);
        this.grbPulpit.TabIndex = 5;
        this.grbPulpit.TabStop = false;
        this.grbPulpit.Text = "Create a shortcut on your desktop";
        // 
        // rdbPulpitAll, rdbPulpitUser, rdbPulpitNon
        // 
        this.rdbPulpitAll.Checked = true;
        this.rdbPulpitAll.Location = new System.Drawing.Point(10, 20);
        this.rdbPulpitAll.Name = "rdbPulpitAll";
        this.rdbPulpitAll.Size = new System.Drawing.Size(480, 24);
        this.rdbPulpitAll.TabIndex = 0;
        this.rdbPulpitAll.TabStop = true;
        this.rdbPulpitAll.Text = "For all users";
        this.rdbPulpitUser.Location = new System.Drawing.Point(10, 46);
        this.rdbPulpitUser.Name = "rdbPulpitUser";
        this.rdbPulpitUser.Size = new System.Drawing.Size(480, 24);
        this.rdbPulpitUser.TabIndex = 1;
        this.rdbPulpitUser.Text = "For logged-in user";
        this.rdbPulpitNon.Location = new System.Drawing.Point(10, 72);
        this.rdbPulpitNon.Name = "rdbPulpitNon";
        this.rdbPulpitNon.Size = new System.Drawing.Size(480, 24);
        this.rdbPulpitNon.TabIndex = 2;
        this.rdbPulpitNon.Text = "Do not create shortcut";
        // 
        // btnDalej
        // 
        this.btnDalej.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnDalej.Location = new System.Drawing.Point(252, 335);
        this.btnDalej.Name = "btnDalej";
        this.btnDalej.Size = new System.Drawing.Size(130, 25);
        this.btnDalej.TabIndex = 6;
        this.btnDalej.Text = "Install";
        this.btnDalej.Click += new System.EventHandler(this.btnDalej_Click);
        // 
        // btnAnuluj
        // 
        this.btnAnuluj.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnAnuluj.Location = new System.Drawing.Point(387, 335);
        this.btnAnuluj.Name = "btnAnuluj";
        this.btnAnuluj.Size = new System.Drawing.Size(130, 25);
        this.btnAnuluj.TabIndex = 7;
        this.btnAnuluj.Text = "Cancel";
        this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
        // 
        // FrmFolder
        // 
        this.AcceptButton = this.btnDalej;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(524, 372);
        this.ControlBox = false;
        this.Controls.Add(this.logoFPControl);
        this.Controls.Add(this.labOpis);
        this.Controls.Add(this.lab1);
        this.Controls.Add(this.txtPath);
        this.Controls.Add(this.btnWybierz);
        this.Controls.Add(this.cbxMenuStart);
        this.Controls.Add(this.grbPulpit);
        this.Controls.Add(this.btnDalej);
        this.Controls.Add(this.btnAnuluj);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.Name = "FrmFolder";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Folder";
        this.grbPulpit.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
