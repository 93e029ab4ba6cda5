/*
 * Shows a modal countdown of a given number of minutes on the calling thread, with the time
 * remaining and a bar that gains one unit per second. StartWait blocks until the dialog closes.
 * The dialog closes with DialogResult Yes once the countdown passes its end, or with No when the
 * cancel button is clicked. The Load handler fixes the end time and bar size, and a 200 ms timer
 * updates both.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WaitForms
{
    public class FrmWaitProgresTime : Form
    {
        static FrmWaitProgresTime frmW;
        static string sFrmOpis;

        private DateTime dEnd = DateTime.Now;
        private const int INT_MILISECUND = 200;

        private Timer tTimer;
        /// <summary>
        /// Set by the constructor and read only in the Load handler, which runs when ShowDialog
        /// starts.
        /// </summary>
        private int iMinuteWait;

        #region Konstruktory

        private FrmWaitProgresTime(string sOpis, int iMinuteWait)
        {
            InitializeComponent();
            SetDescryption(sOpis);
            this.iMinuteWait = iMinuteWait;
        }

        private FrmWaitProgresTime(int iMinuteWait)
            : this(null, iMinuteWait)
        {
        }
        #endregion

        #region Metody Statyczne

        /// <summary>
        /// Uruchomienie dialogu
        /// </summary>
        public static void StartWait(Form parent, string sOpis, int iMinuteWait)
        {
            sFrmOpis = sOpis;
            // Released once closed, which also stops its timer.
            using (frmW = new FrmWaitProgresTime(sFrmOpis, iMinuteWait))
                frmW.ShowDialog(parent);
        }


        public static void StartWait(Form parent, int iMinuteWait)
        {
            StartWait(parent, null, iMinuteWait);
        }


        #endregion

        #region Metody prywatne


        private void FrmWaitProgres_Load(object sender, EventArgs e)
        {
            // The countdown is measured from load, not from construction. With zero minutes, the
            // first tick closes with Yes.
            dEnd = DateTime.Now.AddMinutes(iMinuteWait);
            // One bar unit per second, so 2 minutes gives a maximum of 120.
            pb_Krok.Maximum = 60 * iMinuteWait;

            tTimer = new Timer();
            tTimer.Interval = INT_MILISECUND;
            tTimer.Tick += new EventHandler(tTimer_Tick);
            tTimer.Start();
        }


        private void tTimer_Tick(object sender, EventArgs e)
        {

            if (dEnd > DateTime.Now)
            {
                // Formats the remaining ticks through a DateTime: 45.7 s left shows 00:00:45.
                labTime.Text = (new DateTime(dEnd.Ticks - DateTime.Now.Ticks)).ToString("HH:mm:ss");
                // Whole seconds elapsed: a maximum of 120 with 45.7 s left gives 120 − 45 = 75.
                pb_Krok.Value = pb_Krok.Maximum - ((int)(dEnd - DateTime.Now).TotalSeconds);
                Application.DoEvents();
                return;
            }

            // Reached on the first tick at or after dEnd.
            this.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.Close();
        }


        /// <summary>
        /// Ustawia Opis
        /// </summary>
        private void SetDescryption(string sOpis)
        {
            if (!string.IsNullOrEmpty(sOpis))
            {
                labOpis.Text = sOpis;
            }
        }


        private void btnAnuluj_Click(object sender, EventArgs e)
        {
            // No marks a cancel, while Yes marks a finished countdown.
            this.DialogResult = System.Windows.Forms.DialogResult.No;
            this.Close();
        }




        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The timer is not in components; disposing it stops it.
            if (disposing && tTimer != null)
                tTimer.Dispose();
            base.Dispose(disposing);
        }


        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labOpis;
        private System.Windows.Forms.Panel pnlDol;
        private System.Windows.Forms.ProgressBar pb_Krok;
        private Label labTime;
        private ImageList imgList;
        private Button btnAnuluj;


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWaitProgresTime));
            this.labOpis = new System.Windows.Forms.Label();
            this.pnlDol = new System.Windows.Forms.Panel();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.pb_Krok = new System.Windows.Forms.ProgressBar();
            this.labTime = new System.Windows.Forms.Label();
            this.pnlDol.SuspendLayout();
            this.SuspendLayout();
            // 
            // labOpis
            // 
            this.labOpis.Dock = System.Windows.Forms.DockStyle.Top;
            this.labOpis.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labOpis.Location = new System.Drawing.Point(0, 0);
            this.labOpis.Name = "labOpis";
            this.labOpis.Size = new System.Drawing.Size(642, 71);
            this.labOpis.TabIndex = 1;
            this.labOpis.Text = "Proszę czekać ...";
            this.labOpis.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlDol
            // 
            this.pnlDol.Controls.Add(this.btnAnuluj);
            this.pnlDol.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlDol.Location = new System.Drawing.Point(0, 146);
            this.pnlDol.Name = "pnlDol";
            this.pnlDol.Size = new System.Drawing.Size(642, 40);
            this.pnlDol.TabIndex = 20;
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAnuluj.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.btnAnuluj.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAnuluj.ImageIndex = 0;
            this.btnAnuluj.ImageList = this.imgList;
            this.btnAnuluj.Location = new System.Drawing.Point(470, 6);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(160, 25);
            this.btnAnuluj.TabIndex = 23;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.UseVisualStyleBackColor = true;
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "blad.ico");
            // 
            // pb_Krok
            // 
            this.pb_Krok.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pb_Krok.Location = new System.Drawing.Point(0, 123);
            this.pb_Krok.Name = "pb_Krok";
            this.pb_Krok.Size = new System.Drawing.Size(642, 23);
            this.pb_Krok.TabIndex = 21;
            // 
            // labTime
            // 
            this.labTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labTime.Location = new System.Drawing.Point(0, 71);
            this.labTime.Name = "labTime";
            this.labTime.Size = new System.Drawing.Size(642, 52);
            this.labTime.TabIndex = 22;
            this.labTime.Text = "1:23";
            this.labTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FrmWaitProgresTime
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(642, 186);
            this.ControlBox = false;
            this.Controls.Add(this.labTime);
            this.Controls.Add(this.pb_Krok);
            this.Controls.Add(this.pnlDol);
            this.Controls.Add(this.labOpis);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmWaitProgres";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FrmWaitProgres_Load);
            this.pnlDol.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }

}
