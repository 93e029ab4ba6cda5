/*
 * A fixed-size, centred dialog with no control box shows the caller's message and can hide the
 * logo. Its single button closes it with DialogResult.Yes, and as the AcceptButton it also answers
 * the Enter key.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IUDoom;

namespace InstallEngine;

/// <summary>
/// Shows a message with one Close button (the twin of ErrorWindow). Only the button label is
/// translated; the message is shown as given.
/// </summary>
public class FrmError : Form
{
    private IContainer components;

    private LogoFPControl logoFPControl;

    protected Label labOpis;

    protected Button btnClose;

    public FrmError(string sText, string sJezyk, ClsUIData clsUIData)
    {
        InitializeComponent();
        // Only the exact string "1" hides the logo, and any other value leaves it shown.
        if (clsUIData.sUkryjLogoGarroNix == "1")
        {
            logoFPControl.SetDisabledLogo();
        }
        labOpis.Text = sText;
        // An unmatched language code keeps the label "Close" that InitializeComponent already set.
        if (sJezyk == "EN")
        {
            btnClose.Text = "Close";
        }
        else if (sJezyk == "PL")
        {
            btnClose.Text = "Zamknij";
        }
        else if (sJezyk == "NI")
        {
            btnClose.Text = "Schließen";
        }
        else if (sJezyk == "FR")
        {
            btnClose.Text = "Proche";
        }
        else if (sJezyk == "HI")
        {
            btnClose.Text = "Cerrar";
        }
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        // The only button always answers Yes, like ErrorWindow's true.
        DialogResult = DialogResult.Yes;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        // The base Form disposes the child controls, so only the designer container needs
        // releasing here.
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
        this.labOpis = new System.Windows.Forms.Label();
        this.btnClose = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // logoFPControl
        // 
        this.logoFPControl.BackColor = System.Drawing.Color.Transparent;
        this.logoFPControl.Location = new System.Drawing.Point(35, 12);
        this.logoFPControl.Name = "logoFPControl";
        this.logoFPControl.Size = new System.Drawing.Size(410, 65);
        this.logoFPControl.TabIndex = 2;
        // 
        // labOpis
        // 
        this.labOpis.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labOpis.Location = new System.Drawing.Point(12, 85);
        this.labOpis.Name = "labOpis";
        this.labOpis.Size = new System.Drawing.Size(456, 70);
        this.labOpis.TabIndex = 0;
        this.labOpis.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // btnClose
        // 
        this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnClose.Location = new System.Drawing.Point(338, 163);
        this.btnClose.Name = "btnClose";
        this.btnClose.Size = new System.Drawing.Size(130, 25);
        this.btnClose.TabIndex = 1;
        this.btnClose.Text = "Close";
        this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
        // 
        // FrmError
        // 
        this.AcceptButton = this.btnClose;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(480, 200);
        this.ControlBox = false;
        this.Controls.Add(this.logoFPControl);
        this.Controls.Add(this.labOpis);
        this.Controls.Add(this.btnClose);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.Name = "FrmError";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Error";
        this.ResumeLayout(false);
    }
}
