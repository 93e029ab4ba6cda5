/*
 * Shows the program's name and description from ClsUIData and lets the user pick the installer's
 * language from those switched on. sKodyJezykow and the combo box's items are filled together in
 * the same order, one pair per language, so a combo index is also the index of the code SJezyk
 * returns. Next closes with Yes only once a language is chosen; otherwise it warns and stays open.
 * Cancel closes with No without checking. The logo is disabled when the setup file sets its hide
 * flag to "1".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BasicForms;
using IUDoom;

namespace InstallEngine;

/// <summary>
/// The first screen: the program's name and description, and the choice of the installer's
/// language among those the setup file switches on ("1"). No language is chosen yet, so its texts
/// are English. With a single language on offer it is chosen already.
/// </summary>
public class FrmStart : Form
{
    /// <summary>
    /// Runs parallel to cmbJezyk.Items: entry i is the code of item i. Both grow only in
    /// DodajJezyk, which keeps them aligned.
    /// </summary>
    private readonly List<string> sKodyJezykow = new List<string>();

    private IContainer components;

    private LogoFPControl logoFPControl;

    private Label labNazwaProgramu;

    private Label labOProgramie;

    private Label labJezyk;

    private ComboBox cmbJezyk;

    private Button btnDalej;

    private Button btnAnuluj;

    /// <summary>
    /// The code of the chosen language ("PL", "EN", "NI", "FR", "HI"), or null when none is.
    /// </summary>
    public string SJezyk => cmbJezyk.SelectedIndex < 0 ? null : sKodyJezykow[cmbJezyk.SelectedIndex];

    public FrmStart(ClsUIData clsUIData)
    {
        InitializeComponent();
        if (clsUIData.sUkryjLogoGarroNix == "1")
        {
            logoFPControl.SetDisabledLogo();
        }
        labNazwaProgramu.Text = clsUIData.sNazwaProgramu;
        labOProgramie.Text = clsUIData.sOProgramie;
        DodajJezyk(clsUIData.sJezykPolski, "PL", "Polski");
        DodajJezyk(clsUIData.sJezykAngielski, "EN", "English");
        DodajJezyk(clsUIData.sJezykNiemiecki, "NI", "Deutsch");
        DodajJezyk(clsUIData.sJezykFrancuski, "FR", "Français");
        DodajJezyk(clsUIData.sJezykHiszpanski, "HI", "Español");
        // With two or more languages nothing is preselected. With none, the list stays empty and
        // Next keeps showing the warning, because SelectedIndex stays -1.
        if (cmbJezyk.Items.Count == 1)
        {
            cmbJezyk.SelectedIndex = 0;
        }
    }

    private void DodajJezyk(string sFlaga, string sKod, string sNazwa)
    {
        // Only the exact string "1" switches a language on; null, "0" or " 1" leave it out.
        if (sFlaga == "1")
        {
            sKodyJezykow.Add(sKod);
            cmbJezyk.Items.Add(sNazwa);
        }
    }

    private void btnDalej_Click(object sender, EventArgs e)
    {
        if (SJezyk == null)
        {
            FrmMsgBox.ShowDialog("Select the language of the installation.", "EN");
            return;
        }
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

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.logoFPControl = new IUDoom.LogoFPControl();
        this.labNazwaProgramu = new System.Windows.Forms.Label();
        this.labOProgramie = new System.Windows.Forms.Label();
        this.labJezyk = new System.Windows.Forms.Label();
        this.cmbJezyk = new System.Windows.Forms.ComboBox();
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
        // labNazwaProgramu
        // 
        this.labNazwaProgramu.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labNazwaProgramu.Location = new System.Drawing.Point(12, 85);
        this.labNazwaProgramu.Name = "labNazwaProgramu";
        this.labNazwaProgramu.Size = new System.Drawing.Size(500, 30);
        this.labNazwaProgramu.TabIndex = 0;
        this.labNazwaProgramu.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // labOProgramie
        // 
        this.labOProgramie.Location = new System.Drawing.Point(12, 120);
        this.labOProgramie.Name = "labOProgramie";
        this.labOProgramie.Size = new System.Drawing.Size(500, 140);
        this.labOProgramie.TabIndex = 1;
        // 
        // labJezyk
        // 
        this.labJezyk.AutoSize = true;
        this.labJezyk.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labJezyk.Location = new System.Drawing.Point(12, 272);
        this.labJezyk.Name = "labJezyk";
        this.labJezyk.TabIndex = 2;
        this.labJezyk.Text = "Language";
        // 
        // cmbJezyk
        // 
        this.cmbJezyk.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbJezyk.Location = new System.Drawing.Point(12, 295);
        this.cmbJezyk.Name = "cmbJezyk";
        this.cmbJezyk.Size = new System.Drawing.Size(247, 21);
        this.cmbJezyk.TabIndex = 3;
        // 
        // btnDalej
        // 
        this.btnDalej.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnDalej.Location = new System.Drawing.Point(252, 335);
        this.btnDalej.Name = "btnDalej";
        this.btnDalej.Size = new System.Drawing.Size(130, 25);
        this.btnDalej.TabIndex = 4;
        this.btnDalej.Text = "Next";
        this.btnDalej.Click += new System.EventHandler(this.btnDalej_Click);
        // 
        // btnAnuluj
        // 
        this.btnAnuluj.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.btnAnuluj.Location = new System.Drawing.Point(387, 335);
        this.btnAnuluj.Name = "btnAnuluj";
        this.btnAnuluj.Size = new System.Drawing.Size(130, 25);
        this.btnAnuluj.TabIndex = 5;
        this.btnAnuluj.Text = "Cancel";
        this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
        // 
        // FrmStart
        // 
        this.AcceptButton = this.btnDalej;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(524, 372);
        this.ControlBox = false;
        this.Controls.Add(this.logoFPControl);
        this.Controls.Add(this.labNazwaProgramu);
        this.Controls.Add(this.labOProgramie);
        this.Controls.Add(this.labJezyk);
        this.Controls.Add(this.cmbJezyk);
        this.Controls.Add(this.btnDalej);
        this.Controls.Add(this.btnAnuluj);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.Name = "FrmStart";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Setup";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
