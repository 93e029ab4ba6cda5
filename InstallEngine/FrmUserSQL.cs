/*
 * Collects the program administrator's login and password and exposes them unchanged through
 * SLoginAdministratora and SHasloAdministratora. The constructor translates labels and buttons for
 * EN, PL, NI, FR and HI; any other code keeps the designer's texts, which are Polish labels and
 * English buttons. It then fills the login from ClsUIData. Next runs Sprawdz and closes with Yes
 * only when both fields are filled; Cancel closes with No without checking anything.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BasicForms;
using IUDoom;

namespace InstallEngine;

/// <summary>
/// Asks for the program administrator's login and password, which the install writes to the
/// database (UR_Role). Both are required. The login starts as the one the setup file names.
/// </summary>
public class FrmUserSQL : Form
{
    /// <summary>
    /// Stored so that Sprawdz can choose the language of its messages after the constructor has
    /// run.
    /// </summary>
    private string sJezyk;

    private IContainer components;

    private LogoFPControl logoFPControl;

    private Label labLogin;

    private TextBox txtLogin;

    private Label labHaslo;

    private TextBox txtHaslo;

    private Button btnDalej;

    private Button btnAnuluj;

    public string SLoginAdministratora => txtLogin.Text;

    /// <summary>
    /// Returned as typed. The box masks it on screen with '*', but the text itself is not altered.
    /// </summary>
    public string SHasloAdministratora => txtHaslo.Text;

    public FrmUserSQL(string sJezyk, ClsUIData clsUIData)
    {
        this.sJezyk = sJezyk;
        InitializeComponent();
        if (clsUIData.sUkryjLogoGarroNix == "1")
        {
            logoFPControl.SetDisabledLogo();
        }
        if (sJezyk == "EN")
        {
            labLogin.Text = "Login of the program administrator";
            labHaslo.Text = "Password of the program administrator";
            btnDalej.Text = "Next";
            btnAnuluj.Text = "Cancel";
        }
        else if (sJezyk == "PL")
        {
            labLogin.Text = "Login administratora programu";
            labHaslo.Text = "Hasło administratora programu";
            btnDalej.Text = "Dalej";
            btnAnuluj.Text = "Anuluj";
        }
        else if (sJezyk == "NI")
        {
            labLogin.Text = "Login des Programmadministrators";
            labHaslo.Text = "Passwort des Programmadministrators";
            btnDalej.Text = "Weiter";
            btnAnuluj.Text = "Stornieren";
        }
        else if (sJezyk == "FR")
        {
            labLogin.Text = "Login de l'administrateur du programme";
            labHaslo.Text = "Mot de passe de l'administrateur du programme";
            btnDalej.Text = "Plus";
            btnAnuluj.Text = "Annuler";
        }
        else if (sJezyk == "HI")
        {
            labLogin.Text = "Inicio de sesión del administrador del programa";
            labHaslo.Text = "Contraseña del administrador del programa";
            btnDalej.Text = "Además";
            btnAnuluj.Text = "Cancelar";
        }
        // Set after the translations and outside them, so the setup file's login is filled in
        // whatever the language. The user can still edit it, and a null value leaves the box
        // empty.
        txtLogin.Text = clsUIData.sLoginAdministratoraProgramu;
    }

    /// <summary>
    /// Shows only the first problem found: the login first, then the password.
    /// </summary>
    private bool Sprawdz()
    {
        // Stops at the first empty field, so the password is checked only once the login is
        // filled.
        string text = null;
        // Only empty text fails: a login made of spaces passes, and nothing is trimmed.
        if (string.IsNullOrEmpty(txtLogin.Text))
        {
            // Polish is the default message, so PL and any code not listed below get it.
            text = "Podaj login.";
            if (sJezyk == "EN")
            {
                text = "Enter the login.";
            }
            else if (sJezyk == "NI")
            {
                text = "Login eingeben";
            }
            else if (sJezyk == "FR")
            {
                text = "Entrez le login";
            }
            else if (sJezyk == "HI")
            {
                text = "Ingresa iniciar sesión.";
            }
            FrmMsgBox.ShowDialog(text, sJezyk);
            return false;
        }
        // As with the login, a password made only of spaces passes this check.
        if (string.IsNullOrEmpty(txtHaslo.Text))
        {
            text = "Podaj hasło.";
            if (sJezyk == "EN")
            {
                text = "Enter the password.";
            }
            else if (sJezyk == "NI")
            {
                text = "Geben Sie das Passwort ein.";
            }
            else if (sJezyk == "FR")
            {
                text = "Entrez le mot de passe.";
            }
            else if (sJezyk == "HI")
            {
                text = "Ingrese la contraseña.";
            }
            FrmMsgBox.ShowDialog(text, sJezyk);
            return false;
        }
        return true;
    }

    private void btnDalej_Click(object sender, EventArgs e)
    {
        // On false the form stays open with the typed values, so the user can correct them and
        // press Next again.
        if (Sprawdz())
        {
            DialogResult = DialogResult.Yes;
            Close();
        }
    }

    private void btnAnuluj_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.No;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.logoFPControl = new IUDoom.LogoFPControl();
        this.labLogin = new System.Windows.Forms.Label();
        this.txtLogin = new System.Windows.Forms.TextBox();
        this.labHaslo = new System.Windows.Forms.Label();
        this.txtHaslo = new System.Windows.Forms.TextBox();
        this.btnDalej = new System.Windows.Forms.Button();
        this.btnAnuluj = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // logoFPControl
        // 
        this.logoFPControl.BackColor = System.Drawing.Color.Transparent;
        this.logoFPControl.Location = new System.Drawing.Point(54, 12);
        this.logoFPControl.Name = "logoFPControl";
        this.logoFPControl.Size = new System.Drawing.Size(410, 65);
        this.logoFPControl.TabIndex = 6;
        // 
        // labLogin
        // 
        this.labLogin.AutoSize = true;
        this.labLogin.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labLogin.Location = new System.Drawing.Point(12, 116);
        this.labLogin.Name = "labLogin";
        this.labLogin.TabIndex = 0;
        this.labLogin.Text = "Login administratora programu";
        // 
        // txtLogin
        // 
        this.txtLogin.Location = new System.Drawing.Point(12, 139);
        this.txtLogin.Name = "txtLogin";
        this.txtLogin.Size = new System.Drawing.Size(500, 20);
        this.txtLogin.TabIndex = 1;
        // 
        // labHaslo
        // 
        this.labHaslo.AutoSize = true;
        this.labHaslo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labHaslo.Location = new System.Drawing.Point(12, 175);
        this.labHaslo.Name = "labHaslo";
        this.labHaslo.TabIndex = 2;
        this.labHaslo.Text = "Hasło administratora programu";
        // 
        // txtHaslo
        // 
        this.txtHaslo.Location = new System.Drawing.Point(12, 198);
        this.txtHaslo.Name = "txtHaslo";
        this.txtHaslo.PasswordChar = '*';
        this.txtHaslo.Size = new System.Drawing.Size(500, 20);
        this.txtHaslo.TabIndex = 3;
        // 
        // btnDalej
        // 
        this.btnDalej.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnDalej.Location = new System.Drawing.Point(252, 250);
        this.btnDalej.Name = "btnDalej";
        this.btnDalej.Size = new System.Drawing.Size(130, 25);
        this.btnDalej.TabIndex = 4;
        this.btnDalej.Text = "Next";
        this.btnDalej.Click += new System.EventHandler(this.btnDalej_Click);
        // 
        // btnAnuluj
        // 
        this.btnAnuluj.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnAnuluj.Location = new System.Drawing.Point(387, 250);
        this.btnAnuluj.Name = "btnAnuluj";
        this.btnAnuluj.Size = new System.Drawing.Size(130, 25);
        this.btnAnuluj.TabIndex = 5;
        this.btnAnuluj.Text = "Cancel";
        this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
        // 
        // FrmUserSQL
        // 
        this.AcceptButton = this.btnDalej;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(524, 287);
        this.ControlBox = false;
        this.Controls.Add(this.logoFPControl);
        this.Controls.Add(this.labLogin);
        this.Controls.Add(this.txtLogin);
        this.Controls.Add(this.labHaslo);
        this.Controls.Add(this.txtHaslo);
        this.Controls.Add(this.btnDalej);
        this.Controls.Add(this.btnAnuluj);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.Name = "FrmUserSQL";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Administrator";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
