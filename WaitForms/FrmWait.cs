/*
 * Shows one shared wait dialog with an elapsed-time clock on a background thread while the caller
 * keeps working. StartWait raises the shared bIsAlive flag and starts a BackgroundWorker. The
 * worker creates the form, pauses, and then runs the form modally on its own thread. StopWait
 * lowers the flag and closes the form by marshalling Close onto that thread. All static fields are
 * shared by every caller, and bIsAlive and frmW are read and written under lockObject.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WaitForms
{
    public class FrmWait : Form
    {
        /// <summary>
        /// The one live dialog. It is created on the worker thread and set back to null by
        /// StopWait, so it is null before the worker first runs and after a stop.
        /// </summary>
        static FrmWait frmW = null;
        static string sFrmOpis = null;

        static BackgroundWorker bWorker = null;
        /// <summary>
        /// True from StartWait until StopWait. The worker checks it before creating the form and
        /// again before showing it, so a stop in between keeps the dialog from appearing.
        /// </summary>
        static bool bIsAlive = false;

        /// <summary>
        /// Length of the worker's pause between creating and showing the form; it is also the clock
        /// timer's interval.
        /// </summary>
        const int INT_THREAD_NORMAL_SLEEP = 300;
        /// <summary>
        /// Pause in StopWait between lowering the flag and looking up the form to close.
        /// </summary>
        const int INT_THREAD_SHORT_SLEEP = 70;

        private DateTime dStart = DateTime.Now;
        private Timer tTimer;

        static private Object lockObject = new Object();


        #region Konstruktory

        private FrmWait(string sOpis)
        {
            InitializeComponent();
            SetDescryption(sOpis);
        }

        private FrmWait() : this(null)
        {
        }

        #endregion


        #region Metody Statyczne

        /// <summary>
        /// Uruchomienie dialogu
        /// </summary>
        public static void StartWait(string sOpis)
        {
            lock (lockObject)
            {
                bIsAlive = true;
            }

            // Read by the worker when it builds the form or refreshes its text. A StartWait while
            // a form already exists makes the worker update that form's description.
            sFrmOpis = sOpis;

            bWorker = new BackgroundWorker();
            bWorker.DoWork += new DoWorkEventHandler(worker_DoWork);
            bWorker.RunWorkerAsync();
        }


        public static void StartWait()
        {
            StartWait(null);
        }

        #endregion

        /// <summary>
        /// Ustawia Opis
        /// </summary>
        public void SetDescryption(string sOpis)
        {
            // Null or empty keeps the current text, which before any call is the designer default.
            if (!string.IsNullOrEmpty(sOpis))
            {
                labOpis.Text = sOpis;
            }
        }


        /// <summary>
        /// Zatrzymanie animacji
        /// </summary>
        public static void StopWait()
        {
            //Najpierw odblokowujemy
            lock (lockObject)
            {
                bIsAlive = false;
            }


            // A worker still in its 300 ms pause reads the lowered flag afterwards and does not
            // show the form.
            System.Threading.Thread.Sleep(INT_THREAD_SHORT_SLEEP);

            //Probójemy zniszczyć
            lock (lockObject)
            {
                if (!bIsAlive && frmW != null)
                {
                    // The form belongs to the worker thread, so Close is marshalled there. When no
                    // invoke is required, SafeInvoke runs it on this thread instead.
                    SafeInvoke(frmW, () =>
                         {
                             frmW.Close();
                             frmW = null;
                         }
                    );
                    bWorker = null;

                    frmW = null;
                }
            }
        }


        #region Metody prywatne


        /// <summary>
        /// Worker z wątkiem animacji
        /// </summary>
        static void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // This handler runs on a thread-pool thread, so a form created here is owned by
                // that thread, and ShowDialog below runs its message loop there.
                lock (lockObject)
                {
                    if (bIsAlive)
                    {
                        if (frmW != null)
                        {
                            SafeInvoke(frmW,
                                () => frmW.SetDescryption(sFrmOpis)
                                );
                        }
                        else
                        {
                            frmW = new FrmWait(sFrmOpis);

                        }

                    }

                }

                // A StopWait arriving during this pause stops the form from being shown.
                System.Threading.Thread.Sleep(INT_THREAD_NORMAL_SLEEP);

                //Uruchamiamy
                FrmWait frm;
                lock (lockObject)
                {
                    frm = bIsAlive ? frmW : null;
                }
                if (frm != null)
                {
                    // Blocks the worker until StopWait closes the form, which is then released.
                    using (frm) frm.ShowDialog();
                }

            }
            catch { }
        }


        /// <summary>
        /// Runs action on con's thread. It uses Invoke when called from another thread and con is
        /// not disposed, and calls action directly otherwise. A null con does nothing, and any
        /// exception, including one from action, is swallowed.
        /// </summary>
        private static void SafeInvoke(Control con, Action action)
        {
            try
            {
                if (con != null)
                {
                    if (con.InvokeRequired)
                    {

                        if (!con.IsDisposed)
                            con.Invoke(action);
                    }
                    else action();
                }
            }
            catch { }
        }


        private void FrmWait_Load(object sender, EventArgs e)
        {
            dStart = DateTime.Now;

            tTimer = new Timer();
            tTimer.Interval = INT_THREAD_NORMAL_SLEEP;
            tTimer.Tick += new EventHandler(tTimer_Tick);
            tTimer.Start();
        }


        private void tTimer_Tick(object sender, EventArgs e)
        {
            // Formats the elapsed time by building a DateTime from the tick difference: 90 s
            // elapsed shows 00:01:30.
            labTime.Text = (new DateTime(DateTime.Now.Ticks - dStart.Ticks)).ToString("HH:mm:ss");
            Application.DoEvents();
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
        private System.Windows.Forms.ProgressBar pbar;
        private Label labTime;


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labOpis = new System.Windows.Forms.Label();
            this.pbar = new System.Windows.Forms.ProgressBar();
            this.labTime = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labOpis
            // 
            this.labOpis.Dock = System.Windows.Forms.DockStyle.Top;
            this.labOpis.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labOpis.Location = new System.Drawing.Point(0, 0);
            this.labOpis.Name = "labOpis";
            this.labOpis.Size = new System.Drawing.Size(391, 60);
            this.labOpis.TabIndex = 1;
            this.labOpis.Text = "Proszę czekać ...";
            this.labOpis.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbar
            // 
            this.pbar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pbar.Location = new System.Drawing.Point(0, 120);
            this.pbar.Name = "pbar";
            this.pbar.Size = new System.Drawing.Size(391, 23);
            this.pbar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbar.TabIndex = 4;
            // 
            // labTime
            // 
            this.labTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labTime.Location = new System.Drawing.Point(0, 60);
            this.labTime.Name = "labTime";
            this.labTime.Size = new System.Drawing.Size(391, 60);
            this.labTime.TabIndex = 5;
            this.labTime.Text = "00:00:00";
            this.labTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FrmWait
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(391, 143);
            this.ControlBox = false;
            this.Controls.Add(this.labTime);
            this.Controls.Add(this.pbar);
            this.Controls.Add(this.labOpis);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmWait";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FrmWait_Load);
            this.ResumeLayout(false);

        }

        #endregion

    }


}
