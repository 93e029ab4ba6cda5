/*
 * Shows the licence text with the program name filled in, and translated captions for the listed
 * language codes. Next only closes the form with Yes once the acceptance box is ticked. Otherwise
 * it shows a translated reminder through FrmMsgBox and leaves the form open. Cancel closes with
 * No.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BasicForms;
using IUDoom;

namespace InstallEngine;

/// <summary>
/// The licence agreement, which must be accepted before Next.
/// </summary>
public class FrmLisens : Form
{
    /// <summary>
    /// Kept so the click handler can pick the reminder's language.
    /// </summary>
    private string sJezyk;

    private IContainer components;

    private LogoFPControl logoFPControl;

    private TextBox txtLicencja;

    private CheckBox cbxAkceptuje;

    private Button btnDalej;

    private Button btnAnuluj;

    /// <summary>
    /// InitializeComponent must run before the language branch and the logo flag touch the
    /// controls.
    /// </summary>
    public FrmLisens(string sJezyk, ClsUIData clsUIData)
    {
        this.sJezyk = sJezyk;
        InitializeComponent();
        if (clsUIData.sUkryjLogoGarroNix == "1")
        {
            logoFPControl.SetDisabledLogo();
        }
        // {0} is replaced by sNazwaProgramu in the string.Format call below. Any other literal
        // brace in these texts would make string.Format throw a FormatException.
        string sLicencja = "{0} is licensed, not sold. You may use it on the computers your licence covers; you may not copy, sell or change it without the producer's consent. The program is provided as is, without warranty.";
        // For any code not listed, the English licence stays, along with the designer's English
        // captions.
        if (sJezyk == "PL")
        {
            sLicencja = "{0} jest licencjonowany, nie sprzedawany. Możesz go używać na komputerach objętych licencją; nie możesz go kopiować, sprzedawać ani zmieniać bez zgody producenta. Program jest dostarczany w stanie, w jakim jest, bez gwarancji.";
            cbxAkceptuje.Text = "Akceptuję warunki umowy licencyjnej.";
            btnDalej.Text = "Dalej";
            btnAnuluj.Text = "Anuluj";
        }
        else if (sJezyk == "NI")
        {
            sLicencja = "{0} wird lizenziert, nicht verkauft. Sie dürfen es auf den Computern verwenden, die Ihre Lizenz abdeckt; Sie dürfen es ohne Zustimmung des Herstellers nicht kopieren, verkaufen oder ändern. Das Programm wird ohne Gewährleistung bereitgestellt.";
            cbxAkceptuje.Text = "Ich akzeptiere die Lizenzvereinbarung.";
            btnDalej.Text = "Weiter";
            btnAnuluj.Text = "Stornieren";
        }
        else if (sJezyk == "FR")
        {
            sLicencja = "{0} est concédé sous licence, non vendu. Vous pouvez l'utiliser sur les ordinateurs couverts par votre licence ; vous ne pouvez pas le copier, le vendre ni le modifier sans l'accord du producteur. Le programme est fourni tel quel, sans garantie.";
            cbxAkceptuje.Text = "J'accepte le contrat de licence.";
            btnDalej.Text = "Plus";
            btnAnuluj.Text = "Annuler";
        }
        else if (sJezyk == "HI")
        {
            sLicencja = "{0} se otorga bajo licencia, no se vende. Puede usarlo en los equipos que cubre su licencia; no puede copiarlo, venderlo ni modificarlo sin el consentimiento del productor. El programa se proporciona tal cual, sin garantía.";
            cbxAkceptuje.Text = "Acepto el acuerdo de licencia.";
            btnDalej.Text = "Además";
            btnAnuluj.Text = "Cancelar";
        }
        txtLicencja.Text = string.Format(sLicencja, clsUIData.sNazwaProgramu);
    }

    private void btnDalej_Click(object sender, EventArgs e)
    {
        // When the box is unticked, the return skips setting DialogResult, so the user stays on
        // this screen after the message.
        if (!cbxAkceptuje.Checked)
        {
            string text = "Accept the licence agreement to continue.";
            if (sJezyk == "PL")
            {
                text = "Zaakceptuj umowę licencyjną, aby kontynuować.";
            }
            else if (sJezyk == "NI")
            {
                text = "Akzeptieren Sie die Lizenzvereinbarung, um fortzufahren.";
            }
            else if (sJezyk == "FR")
            {
                text = "Acceptez le contrat de licence pour continuer.";
            }
            else if (sJezyk == "HI")
            {
                text = "Acepte el acuerdo de licencia para continuar.";
            }
            FrmMsgBox.ShowDialog(text, sJezyk);
            return;
        }
        // Yes is reached only after acceptance, so a Yes result always means the licence was
        // accepted.
        DialogResult = DialogResult.Yes;
        Close();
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

    /// <summary>
    /// The designer leaves cbxAkceptuje unticked by default, so the user must tick it. txtLicencja
    /// is read-only with TabStop false, so Tab starts at the acceptance box.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.logoFPControl = new IUDoom.LogoFPControl();
        this.txtLicencja = new System.Windows.Forms.TextBox();
        this.cbxAkceptuje = new System.Windows.Forms.CheckBox();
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
        this.logoFPControl.TabIndex = 4;
        // 
        // txtLicencja
        // 
        this.txtLicencja.Location = new System.Drawing.Point(12, 85);
        this.txtLicencja.Multiline = true;
        this.txtLicencja.Name = "txtLicencja";
        this.txtLicencja.ReadOnly = true;
        this.txtLicencja.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.txtLicencja.Size = new System.Drawing.Size(500, 205);
        this.txtLicencja.TabStop = false;
        // 
        // cbxAkceptuje
        // 
        this.cbxAkceptuje.Location = new System.Drawing.Point(12, 298);
        this.cbxAkceptuje.Name = "cbxAkceptuje";
        this.cbxAkceptuje.Size = new System.Drawing.Size(500, 24);
        this.cbxAkceptuje.TabIndex = 0;
        this.cbxAkceptuje.Text = "I accept the licence agreement.";
        // 
        // btnDalej
        // 
        this.btnDalej.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnDalej.Location = new System.Drawing.Point(252, 335);
        this.btnDalej.Name = "btnDalej";
        this.btnDalej.Size = new System.Drawing.Size(130, 25);
        this.btnDalej.TabIndex = 1;
        this.btnDalej.Text = "Next";
        this.btnDalej.Click += new System.EventHandler(this.btnDalej_Click);
        // 
        // btnAnuluj
        // 
        this.btnAnuluj.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnAnuluj.Location = new System.Drawing.Point(387, 335);
        this.btnAnuluj.Name = "btnAnuluj";
        this.btnAnuluj.Size = new System.Drawing.Size(130, 25);
        this.btnAnuluj.TabIndex = 2;
        this.btnAnuluj.Text = "Cancel";
        this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
        // 
        // FrmLisens
        // 
        this.AcceptButton = this.btnDalej;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(524, 372);
        this.ControlBox = false;
        this.Controls.Add(this.logoFPControl);
        this.Controls.Add(this.txtLicencja);
        this.Controls.Add(this.cbxAkceptuje);
        this.Controls.Add(this.btnDalej);
        this.Controls.Add(this.btnAnuluj);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.Name = "FrmLisens";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Licence";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
