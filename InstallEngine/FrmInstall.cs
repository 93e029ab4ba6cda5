/*
 * Runs the actual install with the choices gathered by the earlier screens. The constructor builds
 * one ClsInstalacja from them and sets the label's language. OnShown sizes the progress bar from
 * IloscKrokow, then runs Instaluj synchronously, passing a callback that advances the bar one
 * step. It then sets Yes or No from Instaluj's result and closes itself, so ShowDialog returns
 * only once the install has finished.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using InstallEngine.Data;
using IUDoom;

namespace InstallEngine;

/// <summary>
/// The install screen (the twin of InstallWindow): it runs the install (ClsInstalacja) as soon as it
/// is shown, moves its bar after each step, and closes with DialogResult.Yes only when the install
/// succeeded.
/// </summary>
public class FrmInstall : Form
{
    /// <summary>
    /// Created once in the constructor and used only in OnShown.
    /// </summary>
    private readonly ClsInstalacja clsInstalacja;

    private IContainer components;

    private LogoFPControl logoFPControl;

    private Label labOpis;

    private ProgressBar pbInstalacja;

    public FrmInstall(ClsUIData clsUIData, string sJezyk, string sFolder, string sPulpitSkrut, bool bMenuStartSkrut, string sFileUstawieniaKryptoName,
        string sHostSQL, string sDomyslnaBazaDanychSQL, bool bTworzBazeDanych, string sLoginAdministratoraProgramu, string sHasloAdministratoraProgramu, bool bZainstalowacBazeSQL, bool bTrialWersiaData)
    {
        // No licence file in this version: its name and the licensee are left null.
        clsInstalacja = new ClsInstalacja(clsUIData, sJezyk, sFolder, sPulpitSkrut, bMenuStartSkrut, sFileUstawieniaKryptoName, null, null, null, null,
            sHostSQL, sDomyslnaBazaDanychSQL, bTworzBazeDanych, sLoginAdministratoraProgramu, sHasloAdministratoraProgramu, bZainstalowacBazeSQL, bTrialWersiaData);
        InitializeComponent();
        if (clsUIData.sUkryjLogoGarroNix == "1")
        {
            logoFPControl.SetDisabledLogo();
        }
        // Only PL and HI change the label. Every other code keeps "Installation ...".
        if (sJezyk == "PL")
        {
            labOpis.Text = "Instalacja ...";
        }
        else if (sJezyk == "HI")
        {
            labOpis.Text = "Instalación ...";
        }
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Maximum must be set before any tick. With 5 steps, five callbacks bring Value to 5,
        // equal to Maximum. A sixth call would exceed Maximum, which ProgressBar rejects with
        // ArgumentOutOfRangeException.
        pbInstalacja.Maximum = clsInstalacja.IloscKrokow();
        pbInstalacja.Value = 0;
        // Ticks call DoEvents so the bar repaints while the install still holds the UI thread.
        bool bInstall = clsInstalacja.Instaluj(() => { pbInstalacja.Value += 1; Application.DoEvents(); });
        DialogResult = bInstall ? DialogResult.Yes : DialogResult.No;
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
        this.labOpis = new System.Windows.Forms.Label();
        this.pbInstalacja = new System.Windows.Forms.ProgressBar();
        this.SuspendLayout();
        // 
        // logoFPControl
        // 
        this.logoFPControl.BackColor = System.Drawing.Color.Transparent;
        this.logoFPControl.Location = new System.Drawing.Point(20, 12);
        this.logoFPControl.Name = "logoFPControl";
        this.logoFPControl.Size = new System.Drawing.Size(410, 65);
        // 
        // labOpis
        // 
        this.labOpis.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
        this.labOpis.Location = new System.Drawing.Point(10, 90);
        this.labOpis.Name = "labOpis";
        this.labOpis.Size = new System.Drawing.Size(430, 40);
        this.labOpis.Text = "Installation ...";
        this.labOpis.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // pbInstalacja
        // 
        this.pbInstalacja.Location = new System.Drawing.Point(10, 140);
        this.pbInstalacja.Name = "pbInstalacja";
        this.pbInstalacja.Size = new System.Drawing.Size(430, 20);
        this.pbInstalacja.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
        // 
        // FrmInstall
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(450, 175);
        this.ControlBox = false;
        this.Controls.Add(this.logoFPControl);
        this.Controls.Add(this.labOpis);
        this.Controls.Add(this.pbInstalacja);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "FrmInstall";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Install";
        this.ResumeLayout(false);
    }
}
