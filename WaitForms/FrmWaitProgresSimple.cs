/*
 * Shows a shared progress dialog on a background thread with a step bar, a step count with
 * percentage, elapsed time, an estimate of the time left and the clock time of finishing.
 * StartWait stores the description and step maximum in static fields and starts a
 * BackgroundWorker. The worker creates the form, pauses 100 ms, and runs the form modally on its
 * own thread. While the dialog is shown, the caller reports steps through SetValue, which marshals
 * SetValueForm onto that thread. StopWait lowers bIsAlive and closes the form the same way;
 * bIsAlive and frmW are guarded by lockObject.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace WaitForms
{
    public class FrmWaitProgresSimple : Form
    {
        static FrmWaitProgresSimple frmW = null;
        static string sFrmOpis = null;
        /// <summary>
        /// Bar maximum for the form. The constructor and SetDescryption read it from here. A value
        /// of zero or less leaves the bar and count label as the designer set them.
        /// </summary>
        static int iFrmProcesMax = 0;

        static BackgroundWorker bWorker = null;
        static bool bIsAlive = false;

        /// <summary>
        /// Pause before the worker shows the form; it is also the interval at which the clock and
        /// estimates refresh.
        /// </summary>
        const int INT_THREAD_NORMAL_SLEEP = 100;
        const int INT_THREAD_SHORT_SLEEP = 70;

        private DateTime dStart = DateTime.Now;
        private Timer tTimer;

        static private Object lockObject = new Object();


        #region Konstruktory

        private FrmWaitProgresSimple(string sOpis, int iProcesMax)
        {
            InitializeComponent();
            // SetDescryption takes its maximum from iFrmProcesMax, which StartWait sets before the
            // worker constructs this form.
            SetDescryption(sOpis, FrmWaitProgresSimple.iFrmProcesMax);
        }

        private FrmWaitProgresSimple(int iProcesMax) : this(null, iProcesMax)
        {
        }

        #endregion


        #region Metody Statyczne

        /// <summary>
        /// Uruchomienie dialogu
        /// </summary>
        public static void StartWait(Form parent, string sOpis, int iProcesMax)
        {
            lock (lockObject)
            {
                bIsAlive = true;
            }

            sFrmOpis = sOpis;
            // Stored before RunWorkerAsync, because the worker reads it when it builds or updates
            // the form.
            FrmWaitProgresSimple.iFrmProcesMax = iProcesMax;

            bWorker = new BackgroundWorker();
            bWorker.DoWork += new DoWorkEventHandler(worker_DoWork);
            bWorker.RunWorkerAsync();
        }


        public static void StartWait(Form parent, int iProcesMax)
        {
            StartWait(parent, null, iProcesMax);
        }


        public static void SetValue(int iValue)
        {
            // Before the worker creates the form, and after StopWait, frmW is null and the value
            // is dropped. A value outside 0 to Maximum throws inside SetValueForm, and SafeInvoke
            // swallows the exception.
            if (FrmWaitProgresSimple.frmW != null)
            {
                SafeInvoke(frmW, () => frmW.SetValueForm(iValue));
            }
        }

        #endregion

        /// <summary>
        /// Ustawia Opis ikroków postępu
        /// </summary>
        public void SetDescryption(string sOpis, int iProcesMax)
        {
            // Null or empty keeps the current text.
            if (!string.IsNullOrEmpty(sOpis))
            {
                labOpis.Text = sOpis;
            }

            //Ustawiamy w procesbar max wartość;
            if (FrmWaitProgresSimple.iFrmProcesMax > 0)
            {
                // Restarts the bar at 0 of the new maximum, so for a maximum of 40 the count label
                // reads 0/40.
                pb_Krok.Maximum = FrmWaitProgresSimple.iFrmProcesMax;
                pb_Krok.Step = 1;
                pb_Krok.Value = 0;

                labIlosc.Text = pb_Krok.Value + @"/" + pb_Krok.Maximum;
            }
        }

        public void SetValueForm(int iValue)
        {
            pb_Krok.Value = iValue;

            // Hides the clock while its text is still the designer default, that is, until the
            // first timer tick writes it.
            if (labTime.Text == "0:00")
                labTime.Visible = false;
            else
                labTime.Visible = true;

            // At step 3 of 8 the label reads "3/8   37%".
            labIlosc.Text = pb_Krok.Value + @"/" + pb_Krok.Maximum + "   " + GetPersent() + "%";
            labOpis.Refresh();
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


            // A worker still in its 100 ms pause reads the lowered flag afterwards and does not
            // show the form.
            System.Threading.Thread.Sleep(INT_THREAD_SHORT_SLEEP);

            //Probójemy zniszczyć

            lock (lockObject)
            {
                if (!bIsAlive && frmW != null)
                {
                    // Close runs on the worker thread that owns the form, or directly when no
                    // invoke is required.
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
                // This handler runs on a thread-pool thread, which then owns the form and runs its
                // message loop.
                lock (lockObject)
                {
                    if (bIsAlive)
                    {
                        if (frmW != null)
                        {
                            SafeInvoke(frmW,
                                                     () => frmW.SetDescryption(sFrmOpis, FrmWaitProgresSimple.iFrmProcesMax)
                                );
                        }
                        else
                        {
                            frmW = new FrmWaitProgresSimple(sFrmOpis, FrmWaitProgresSimple.iFrmProcesMax);

                        }

                    }

                }

                // A StopWait arriving during this pause stops the form from being shown.
                System.Threading.Thread.Sleep(INT_THREAD_NORMAL_SLEEP);

                //Uruchamiamy
                FrmWaitProgresSimple frm;
                lock (lockObject)
                {
                    frm = bIsAlive ? frmW : null;
                }
                if (frm != null)
                {
                    // Blocks this worker thread and runs the form's message loop until StopWait
                    // closes it; the form is then released.
                    using (frm) frm.ShowDialog();
                }

            }
            catch { }
        }


        /// <summary>
        /// Runs action on con's thread. It uses Invoke when called from another thread and con is
        /// not disposed, and calls action directly otherwise. A null con does nothing, and every
        /// exception is swallowed.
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


        private void FrmWaitProgresSimple_Load(object sender, EventArgs e)
        {
            dStart = DateTime.Now;

            tTimer = new Timer();
            // Elapsed time and the estimates are recomputed at this 100 ms interval.
            tTimer.Interval = INT_THREAD_NORMAL_SLEEP;
            tTimer.Tick += new EventHandler(tTimer_Tick);
            tTimer.Start();
        }


        private void tTimer_Tick(object sender, EventArgs e)
        {
            // Formats the elapsed ticks through a DateTime: 75 s elapsed shows 00:01:15.
            string sTime = (new DateTime(DateTime.Now.Ticks - dStart.Ticks)).ToString("HH:mm:ss");

            sTime += "   " + this.GetTimeEx();

            labTime.Text = sTime;
            labTime.Refresh();
        }

        private string GetTimeEx()
        {
            // Average time per step times steps left. 30 s elapsed at step 10 of 40 gives 3 s × 30
            // = 90 s; with no step done there is no average yet, so nothing is left to show. The
            // second value returned is the clock time of that finish.
            long finish = pb_Krok.Value <= 0 ? 0 : (DateTime.Now.Ticks - dStart.Ticks) / pb_Krok.Value * (pb_Krok.Maximum - pb_Krok.Value);

            // With 90 s left, the text is 00:01:30 followed by the current clock plus 90 s. Before
            // the first step, it is 00:00:00 followed by the current clock.
            return (new DateTime(finish)).ToString("HH:mm:ss") + "   " + DateTime.Now.AddTicks(finish).ToString("HH:mm:ss");
        }

        /// <summary>
        /// Oblicza procenta procesu
        /// </summary>
        private string GetPersent()
        {
            // Integer division truncates: 3 of 8 gives 37.
            int i = pb_Krok.Value * 100 / (pb_Krok.Maximum <= 0 ? 1 : pb_Krok.Maximum);
            return i.ToString();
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
        private System.Windows.Forms.ProgressBar pb_Krok;
        private Label labIlosc;
        private ImageList imgList;
        private Label labTime;


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmWaitProgresSimple));
            this.labOpis = new System.Windows.Forms.Label();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.pb_Krok = new System.Windows.Forms.ProgressBar();
            this.labIlosc = new System.Windows.Forms.Label();
            this.labTime = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labOpis
            // 
            this.labOpis.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labOpis.Dock = System.Windows.Forms.DockStyle.Top;
            this.labOpis.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labOpis.ForeColor = System.Drawing.Color.Black;
            this.labOpis.Location = new System.Drawing.Point(0, 0);
            this.labOpis.Name = "labOpis";
            this.labOpis.Size = new System.Drawing.Size(788, 71);
            this.labOpis.TabIndex = 1;
            this.labOpis.Text = "Proszę czekać ...";
            this.labOpis.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.pb_Krok.Location = new System.Drawing.Point(0, 149);
            this.pb_Krok.Name = "pb_Krok";
            this.pb_Krok.Size = new System.Drawing.Size(788, 23);
            this.pb_Krok.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pb_Krok.TabIndex = 21;
            // 
            // labIlosc
            // 
            this.labIlosc.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labIlosc.Dock = System.Windows.Forms.DockStyle.Top;
            this.labIlosc.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labIlosc.Location = new System.Drawing.Point(0, 71);
            this.labIlosc.Name = "labIlosc";
            this.labIlosc.Size = new System.Drawing.Size(788, 37);
            this.labIlosc.TabIndex = 22;
            this.labIlosc.Text = "1/99";
            this.labIlosc.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labTime
            // 
            this.labTime.BackColor = System.Drawing.Color.WhiteSmoke;
            this.labTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labTime.Location = new System.Drawing.Point(0, 108);
            this.labTime.Name = "labTime";
            this.labTime.Size = new System.Drawing.Size(788, 41);
            this.labTime.TabIndex = 23;
            this.labTime.Text = "0:00";
            this.labTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FrmWaitProgresSimple
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(788, 172);
            this.ControlBox = false;
            this.Controls.Add(this.labTime);
            this.Controls.Add(this.labIlosc);
            this.Controls.Add(this.pb_Krok);
            this.Controls.Add(this.labOpis);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FrmWaitProgresSimple";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.FrmWaitProgresSimple_Load);
            this.ResumeLayout(false);

        }

        #endregion

    }


}
