/*
 * Runs a modal installer step that collects an SQL host, port and database name, tries a login
 * with them, and reports the outcome through DialogResult. The constructor stores the language
 * code and settings object, builds the controls, relabels them for the language, then loads the
 * default database name and the host list. Both action buttons validate with Sprawdz first. Test
 * connection then calls Polacz without asking the user anything, while Next passes bPytanie true,
 * so a failed login can still be accepted. After the dialog closes, callers read SNazwaBazyDanych
 * and SHostSQL.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BasicForms;
using DBHelperInstall;
using DBMyHelperInstall;
using IUDoom;
using WaitForms;

namespace InstallEngine;

public class FrmConnectProgram : Form
{
    /// <summary>
    /// Language code that selects every visible text. An unlisted code keeps the designer texts,
    /// which mix Polish and English, and all messages fall back to Polish.
    /// </summary>
    private string sJezyk;

    /// <summary>
    /// Shared settings that supply the database kind, the program login and password, the default
    /// database name and the logo flag. The form only reads them.
    /// </summary>
    private ClsUIData clsUIData;

    private IContainer components;

    private TextBox txtNazwaBazyDanych;

    private Button btnOdswierz;

    private ComboBox cmbHost;

    private Label labHost;

    private Label labNazwaBazyDanych;

    private Button btnAnuluj;

    private Button btnDalej;

    private Button btnTestujPolaczenie;

    private BasicControls.TextBoxNumeric txtPort;

    private Label labPort;

    private PictureBox pbbox;

    private LogoFPControl logoFPControl;

    /// <summary>
    /// Reads the control's current text rather than a stored copy, so the value is whatever the
    /// user left when the dialog closed.
    /// </summary>
    public string SNazwaBazyDanych => txtNazwaBazyDanych.Text;

    public string SHostSQL => cmbHost.Text;

    public FrmConnectProgram(string sJezyk, ClsUIData clsUIData)
    {
        this.sJezyk = sJezyk;
        this.clsUIData = clsUIData;
        InitializeComponent();
        // Only the exact string "1" hides the logo.
        if (clsUIData.sUkryjLogoGarroNix == "1")
        {
            logoFPControl.SetDisabledLogo();
        }
        if (sJezyk == "EN")
        {
            labHost.Text = "Host";
            labPort.Text = "Port";
            labNazwaBazyDanych.Text = "Name of the database";
            btnOdswierz.Text = "Refresh";
            btnTestujPolaczenie.Text = "Test connection";
            btnDalej.Text = "Next";
            btnAnuluj.Text = "Cancel";
        }
        else if (sJezyk == "PL")
        {
            labHost.Text = "Host";
            labPort.Text = "Port";
            labNazwaBazyDanych.Text = "Nazwa bazy danych";
            btnOdswierz.Text = "Odśwież";
            btnTestujPolaczenie.Text = "Testuj połączenie";
            btnDalej.Text = "Dalej";
            btnAnuluj.Text = "Anuluj";
        }
        else if (sJezyk == "NI")
        {
            labHost.Text = "Gastgeber";
            labPort.Text = "Hafen";
            labNazwaBazyDanych.Text = "Der Name der Datenbank";
            btnOdswierz.Text = "Auffrischen";
            btnTestujPolaczenie.Text = "Testen Sie die Verbindung";
            btnDalej.Text = "Weiter";
            btnAnuluj.Text = "Stornieren";
        }
        else if (sJezyk == "FR")
        {
            labHost.Text = "Hôte";
            labPort.Text = "Port";
            labNazwaBazyDanych.Text = "Le nom de la base de données";
            btnOdswierz.Text = "Rafraîchir";
            btnTestujPolaczenie.Text = "Testez la connexion";
            btnDalej.Text = "Plus";
            btnAnuluj.Text = "Annuler";
        }
        else if (sJezyk == "HI")
        {
            labHost.Text = "Anfitrión";
            labPort.Text = "Puerto";
            labNazwaBazyDanych.Text = "El nombre de la base de datos";
            btnOdswierz.Text = "Refrescar";
            btnTestujPolaczenie.Text = "Prueba la conexión";
            btnDalej.Text = "Además";
            btnAnuluj.Text = "Cancelar";
        }
        // Must come after InitializeComponent, because it writes into the controls created there.
        UstawKontrolki();
    }

    private void UstawKontrolki()
    {
        // Done once, at construction, so Refresh reloads hosts but never resets the database name.
        txtNazwaBazyDanych.Text = clsUIData.sDomyslnaBazaDanychSQL;
        SetHosts();
    }

    private void SetHosts()
    {
        // The wait form wraps the server lookup. Refresh reruns this whole lookup and reselects
        // the first entry.
        FrmWait.StartWait();
        SqlClientHelperInstall.GetServers(cmbHost);
        cmbHost.SelectedIndex = 0;
        FrmWait.StopWait();
    }

    private void btnOdswierz_Click(object sender, EventArgs e)
    {
        SetHosts();
    }

    private void btnTestujPolaczenie_Click(object sender, EventArgs e)
    {
        if (Sprawdz())
        {
            Polacz(bPytanie: false);
        }
    }

    /// <summary>
    /// Returns true when the login succeeds, or when bPytanie is true and the user chooses Yes
    /// after a failure. The test button ignores the result, while Next closes the form only on
    /// true.
    /// </summary>
    private bool Polacz(bool bPytanie)
    {
        SqlClientHelperInstall sqlClientHelperInstall = new SqlClientHelperInstall();
        MySqlClientHelperInstall mySqlClientHelperInstall = new MySqlClientHelperInstall();
        string text = null;
        bool bOK = false;
        // Only "MM" and "MY" attempt a login. Any other value leaves bOK false, so it is handled
        // as a failed connection.
        if (clsUIData.sBazaDanychRodzajSQL == "MM")
        {
            // The port goes through as entered text. The credentials come from settings, not from
            // the form.
            bOK = sqlClientHelperInstall.Login(cmbHost.Text, txtPort.Text, txtNazwaBazyDanych.Text, clsUIData.sLoginProgramuSQL, clsUIData.sHasloProgramuSQL);
        }
        else if (clsUIData.sBazaDanychRodzajSQL == "MY")
        {
            bOK = mySqlClientHelperInstall.Login(cmbHost.Text, txtPort.Text, txtNazwaBazyDanych.Text, clsUIData.sLoginProgramuSQL, clsUIData.sHasloProgramuSQL);
        }
        if (!bOK)
        {
            // Test mode: the failure message is shown in red and the method returns false, with no
            // question asked.
            if (!bPytanie)
            {
                text = "Połaczenie nie zostalo nawiązane.";
                if (sJezyk == "EN")
                {
                    text = "Not been established connectivity.";
                }
                else if (sJezyk == "NI")
                {
                    text = "Die Verbindung wurde nicht hergestellt.";
                }
                else if (sJezyk == "FR")
                {
                    text = "La connexion n'a pas été établie.";
                }
                else if (sJezyk == "HI")
                {
                    text = "La conexión no fue establecida.";
                }
                FrmMsgBox.ShowDialog(text, Color.Red, sJezyk);
                return false;
            }
            // Polish is the default, so both "PL" and any unlisted code keep this text.
            text = "Połaczenie nie zostalo nawiązane. Czy chcesz zainstalować program mimo braku połączenia z bazą?";
            if (sJezyk == "EN")
            {
                text = "Not been established connectivity. Do you want to install the program, despite the lack of connection to the database?";
            }
            else if (sJezyk == "NI")
            {
                text = "Die Verbindung wurde nicht hergestellt. Möchten Sie das Programm trotz fehlender Verbindung zur Datenbank installieren?";
            }
            else if (sJezyk == "FR")
            {
                text = "La connexion n'a pas été établie. Voulez-vous installer le programme malgré le manque de connexion à la base de données?";
            }
            else if (sJezyk == "HI")
            {
                text = "La conexión no fue establecida. ¿Desea instalar el programa a pesar de la falta de conexión a la base de datos?";
            }
            // Yes lets installation continue without a verified connection, because Next then
            // closes the form with DialogResult.Yes.
            if (FrmMsgBox.ShowDialog(text, "Program", Color.Red, MessageBoxButtons.YesNo, MsgBoxIcon.Question, sJezyk) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }
        // Shown in both modes, so on success Next shows this message before the form closes.
        text = "Połączenie zostało nawiązane. Możesz zainstalować program.";
        if (sJezyk == "EN")
        {
            text = "The connection has been established. You can install.";
        }
        else if (sJezyk == "NI")
        {
            text = "Die Verbindung wurde hergestellt. Sie können das Programm installieren.";
        }
        else if (sJezyk == "FR")
        {
            text = "La connexion a été établie. Vous pouvez installer le programme.";
        }
        else if (sJezyk == "HI")
        {
            text = "La conexión ha sido establecida. Puedes instalar el programa.";
        }
        FrmMsgBox.ShowDialog(text, Color.Green, sJezyk);
        return true;
    }

    /// <summary>
    /// Checks the host first and then the database name, stopping at the first empty one with a
    /// message. Whitespace-only text passes, and the port is not checked here.
    /// </summary>
    private bool Sprawdz()
    {
        string text = null;
        if (string.IsNullOrEmpty(cmbHost.Text))
        {
            text = "Podaj hosta.";
            if (sJezyk == "EN")
            {
                text = "Enter the host.";
            }
            else if (sJezyk == "NI")
            {
                text = "Geben Sie den Host ein.";
            }
            else if (sJezyk == "FR")
            {
                text = "Entrez l'hôte.";
            }
            else if (sJezyk == "HI")
            {
                text = "Ingrese el host.";
            }
            FrmMsgBox.ShowDialog(text, sJezyk);
            return false;
        }
        if (string.IsNullOrEmpty(txtNazwaBazyDanych.Text))
        {
            text = "Podaj nazwę bazy danych.";
            if (sJezyk == "EN")
            {
                text = "Enter the database name.";
            }
            else if (sJezyk == "NI")
            {
                text = "Geben Sie den Namen der Datenbank ein.";
            }
            else if (sJezyk == "FR")
            {
                text = "Entrez le nom de la base de données.";
            }
            else if (sJezyk == "HI")
            {
                text = "Ingrese el nombre de la base de datos.";
            }
            FrmMsgBox.ShowDialog(text, sJezyk);
            return false;
        }
        return true;
    }

    private void btnDalej_Click(object sender, EventArgs e)
    {
        // The && short-circuit means no login is tried when validation fails.
        if (Sprawdz() && Polacz(bPytanie: true))
        {
            // Yes is the signal the caller gets that host and database name are ready to read.
            DialogResult = DialogResult.Yes;
            Close();
        }
    }

    private void btnAnuluj_Click(object sender, EventArgs e)
    {
        // No tells the caller the user backed out of this step.
        DialogResult = DialogResult.No;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        // The components container owns txtPort, which was created with it, so it is disposed here
        // along with the rest of the container.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the fixed dialog layout. ControlBox is false, so the title bar has no close box and
    /// the buttons are the intended way out.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmConnectProgram));
        this.txtNazwaBazyDanych = new System.Windows.Forms.TextBox();
        this.btnOdswierz = new System.Windows.Forms.Button();
        this.cmbHost = new System.Windows.Forms.ComboBox();
        this.labHost = new System.Windows.Forms.Label();
        this.labNazwaBazyDanych = new System.Windows.Forms.Label();
        this.btnAnuluj = new System.Windows.Forms.Button();
        this.btnDalej = new System.Windows.Forms.Button();
        this.btnTestujPolaczenie = new System.Windows.Forms.Button();
        this.txtPort = new BasicControls.TextBoxNumeric(this.components);
        this.labPort = new System.Windows.Forms.Label();
        this.pbbox = new System.Windows.Forms.PictureBox();
        this.logoFPControl = new IUDoom.LogoFPControl();
        ((System.ComponentModel.ISupportInitialize)(this.pbbox)).BeginInit();
        this.SuspendLayout();
        // 
        // txtNazwaBazyDanych
        // 
        this.txtNazwaBazyDanych.Location = new System.Drawing.Point(12, 239);
        this.txtNazwaBazyDanych.Name = "txtNazwaBazyDanych";
        this.txtNazwaBazyDanych.Size = new System.Drawing.Size(370, 20);
        this.txtNazwaBazyDanych.TabIndex = 6;
        // 
        // btnOdswierz
        // 
        this.btnOdswierz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnOdswierz.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnOdswierz.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnOdswierz.ImageIndex = 3;
        this.btnOdswierz.Location = new System.Drawing.Point(262, 138);
        this.btnOdswierz.Name = "btnOdswierz";
        this.btnOdswierz.Size = new System.Drawing.Size(120, 22);
        this.btnOdswierz.TabIndex = 2;
        this.btnOdswierz.Text = "Odśwież";
        this.btnOdswierz.Click += new System.EventHandler(this.btnOdswierz_Click);
        // 
        // cmbHost
        // 
        this.cmbHost.FormattingEnabled = true;
        this.cmbHost.Location = new System.Drawing.Point(12, 139);
        this.cmbHost.Name = "cmbHost";
        this.cmbHost.Size = new System.Drawing.Size(247, 21);
        this.cmbHost.TabIndex = 1;
        // 
        // labHost
        // 
        this.labHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.labHost.AutoSize = true;
        this.labHost.BackColor = System.Drawing.Color.Transparent;
        this.labHost.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labHost.ForeColor = System.Drawing.Color.Black;
        this.labHost.Location = new System.Drawing.Point(12, 116);
        this.labHost.Name = "labHost";
        this.labHost.Size = new System.Drawing.Size(47, 20);
        this.labHost.TabIndex = 0;
        this.labHost.Text = "Host";
        this.labHost.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // labNazwaBazyDanych
        // 
        this.labNazwaBazyDanych.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.labNazwaBazyDanych.AutoSize = true;
        this.labNazwaBazyDanych.BackColor = System.Drawing.Color.Transparent;
        this.labNazwaBazyDanych.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labNazwaBazyDanych.ForeColor = System.Drawing.Color.Black;
        this.labNazwaBazyDanych.Location = new System.Drawing.Point(12, 215);
        this.labNazwaBazyDanych.Name = "labNazwaBazyDanych";
        this.labNazwaBazyDanych.Size = new System.Drawing.Size(166, 20);
        this.labNazwaBazyDanych.TabIndex = 5;
        this.labNazwaBazyDanych.Text = "Nazwa bazy danych";
        this.labNazwaBazyDanych.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // btnAnuluj
        // 
        this.btnAnuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnAnuluj.BackColor = System.Drawing.SystemColors.Control;
        this.btnAnuluj.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAnuluj.BackgroundImage")));
        this.btnAnuluj.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnAnuluj.ForeColor = System.Drawing.Color.Black;
        this.btnAnuluj.Location = new System.Drawing.Point(387, 335);
        this.btnAnuluj.Name = "btnAnuluj";
        this.btnAnuluj.Size = new System.Drawing.Size(130, 25);
        this.btnAnuluj.TabIndex = 9;
        this.btnAnuluj.Text = "Cancel";
        this.btnAnuluj.UseVisualStyleBackColor = false;
        this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
        // 
        // btnDalej
        // 
        this.btnDalej.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnDalej.BackColor = System.Drawing.SystemColors.Control;
        this.btnDalej.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDalej.BackgroundImage")));
        this.btnDalej.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnDalej.ForeColor = System.Drawing.Color.Black;
        this.btnDalej.Location = new System.Drawing.Point(252, 335);
        this.btnDalej.Name = "btnDalej";
        this.btnDalej.Size = new System.Drawing.Size(130, 25);
        this.btnDalej.TabIndex = 8;
        this.btnDalej.Text = "Next";
        this.btnDalej.UseVisualStyleBackColor = false;
        this.btnDalej.Click += new System.EventHandler(this.btnDalej_Click);
        // 
        // btnTestujPolaczenie
        // 
        this.btnTestujPolaczenie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.btnTestujPolaczenie.BackColor = System.Drawing.SystemColors.Control;
        this.btnTestujPolaczenie.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnTestujPolaczenie.BackgroundImage")));
        this.btnTestujPolaczenie.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnTestujPolaczenie.ForeColor = System.Drawing.Color.Black;
        this.btnTestujPolaczenie.Location = new System.Drawing.Point(12, 335);
        this.btnTestujPolaczenie.Name = "btnTestujPolaczenie";
        this.btnTestujPolaczenie.Size = new System.Drawing.Size(226, 25);
        this.btnTestujPolaczenie.TabIndex = 7;
        this.btnTestujPolaczenie.Text = "Test connection";
        this.btnTestujPolaczenie.UseVisualStyleBackColor = false;
        this.btnTestujPolaczenie.Click += new System.EventHandler(this.btnTestujPolaczenie_Click);
        // 
        // txtPort
        // 
        this.txtPort.Location = new System.Drawing.Point(12, 188);
        this.txtPort.Name = "txtPort";
        this.txtPort.Size = new System.Drawing.Size(100, 20);
        this.txtPort.TabIndex = 4;
        this.txtPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // labPort
        // 
        this.labPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.labPort.AutoSize = true;
        this.labPort.BackColor = System.Drawing.Color.Transparent;
        this.labPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labPort.ForeColor = System.Drawing.Color.Black;
        this.labPort.Location = new System.Drawing.Point(12, 165);
        this.labPort.Name = "labPort";
        this.labPort.Size = new System.Drawing.Size(42, 20);
        this.labPort.TabIndex = 3;
        this.labPort.Text = "Port";
        this.labPort.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // pbbox
        // 
        this.pbbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.pbbox.BackColor = System.Drawing.Color.Transparent;
        this.pbbox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pbbox.BackgroundImage")));
        this.pbbox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.pbbox.Location = new System.Drawing.Point(390, 138);
        this.pbbox.Name = "pbbox";
        this.pbbox.Size = new System.Drawing.Size(127, 129);
        this.pbbox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        this.pbbox.TabIndex = 12;
        this.pbbox.TabStop = false;
        // 
        // logoFPControl
        // 
        this.logoFPControl.BackColor = System.Drawing.Color.Transparent;
        this.logoFPControl.Location = new System.Drawing.Point(54, 12);
        this.logoFPControl.Name = "logoFPControl";
        this.logoFPControl.Size = new System.Drawing.Size(410, 65);
        this.logoFPControl.TabIndex = 13;
        // 
        // FrmConnectProgram
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
        this.ClientSize = new System.Drawing.Size(524, 372);
        this.ControlBox = false;
        this.Controls.Add(this.logoFPControl);
        this.Controls.Add(this.txtPort);
        this.Controls.Add(this.labPort);
        this.Controls.Add(this.btnTestujPolaczenie);
        this.Controls.Add(this.btnAnuluj);
        this.Controls.Add(this.btnDalej);
        this.Controls.Add(this.labNazwaBazyDanych);
        this.Controls.Add(this.labHost);
        this.Controls.Add(this.btnOdswierz);
        this.Controls.Add(this.cmbHost);
        this.Controls.Add(this.txtNazwaBazyDanych);
        this.Controls.Add(this.pbbox);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.Name = "FrmConnectProgram";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Connect";
        ((System.ComponentModel.ISupportInitialize)(this.pbbox)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
