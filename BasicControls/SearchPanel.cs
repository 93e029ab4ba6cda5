/*
 * A debounced search box. Edits copy the text into the search text only when it has at least three
 * characters, and a 700 ms WinForms timer holds back the search callback until typing pauses. Key
 * presses stamp the last-key time, which both the timer tick and BSzukajZmiana check. ClearSearch
 * resets everything and fires the callback at once.
 */
using System;
using System.Windows.Forms;

namespace BasicControls
{
    public partial class SearchPanel : UserControl
    {
        EventHandler searchEH;
        /// <summary>
        /// Updated by KeyPress, the clear button and ClearSearch. Code that compares against it
        /// treats any time within the last 700 ms as "still typing".
        /// </summary>
        DateTime dtLastKeyTime = DateTime.Now;
        const int I_MIN_LETTERS = 3;
        const int I_INTERVAL = 700;
        string sSearchText = string.Empty;
        /// <summary>
        /// bSearchEmpty remembers whether the last change BSzukajZmiana reported was to an empty
        /// search. bIsClear silences TextChanged while ClearSearch empties the box.
        /// </summary>
        bool bIsTimer, bSearchEmpty = true, bIsClear = false;
        object olock = new object();
        public SearchPanel()
        {
            InitializeComponent();
            SetTimer();
        }
        public void ClearSearch()
        {
            bIsClear = true;
            StopTimer();
            sSearchText = string.Empty;
            txtSzukaj.Text = string.Empty;
            // Fires the callback directly with null sender and args instead of waiting for the
            // timer.
            if(searchEH != null)
                searchEH.Invoke(null, null);
            dtLastKeyTime = DateTime.Now;
            bIsClear = false;
        }
        void SetTimer()
        {
            lock (olock)
            {
                bIsTimer = false;
                timer.Interval = I_INTERVAL;
                // Subscribed once from the constructor, so each tick raises Timer_Tick a single
                // time.
                timer.Tick += new EventHandler(Timer_Tick);
            }
        }
        public void FocusControl()
        {
            txtSzukaj.Focus();
        }
        private void txtSzukaj_TextChanged(object sender, EventArgs e)
        {
            if (bIsClear) return;
            if (txtSzukaj.Text.Length >= I_MIN_LETTERS)
            {
                sSearchText = txtSzukaj.Text;
            }
            else
            {
                sSearchText = string.Empty;
            }
            // Text of one or two characters still restarts the timer, so the callback also fires
            // after a search shrinks to empty.
            StartTimer();
        }
        void StartTimer()
        {
            lock (olock)
            {
                // Stopping before starting restarts the interval, so every edit pushes the next
                // tick a full 700 ms away.
                if (bIsTimer) timer.Stop();
                timer.Start();
                bIsTimer = true;
            }
        }
        void StopTimer()
        {
            lock (olock)
            {
                if (bIsTimer)
                {
                    timer.Stop();
                    bIsTimer = false;
                }
            }
        }
        private void btnCzysc_Click(object sender, EventArgs e)
        {
            // Setting the text raises TextChanged, which empties the search text and starts the
            // timer. The following lines then restamp the key time and restart the timer again.
            txtSzukaj.Text = string.Empty;
            dtLastKeyTime = DateTime.Now;
            StartTimer();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // If a key was pressed in the last 700 ms, the tick is skipped but the timer keeps
            // running, so the check repeats on the next tick.
            if (dtLastKeyTime > DateTime.Now.AddMilliseconds(-I_INTERVAL)) return;
            if (searchEH != null)
            {
                searchEH.Invoke(sender, e);
            }
            StopTimer();
        }
        private void txtSzukaj_KeyPress(object sender, KeyPressEventArgs e)
        {
            dtLastKeyTime = DateTime.Now;
        }

        public EventHandler SearchEventHandler
        {
            get
            {
                return searchEH;
            }
            set
            {
                searchEH = value;
            }
        }

        public string SSzukajText
        {
            get
            {
                return sSearchText;
            }
        }

        public bool BSzukajZmiana
        {
            get
            {
                // If the user is still typing, no change is reported.
                if (dtLastKeyTime > DateTime.Now.AddMilliseconds(-I_INTERVAL)) return false;
                if (sSearchText.Length >= I_MIN_LETTERS)
                {
                    if (bSearchEmpty)
                        bSearchEmpty = false;
                    return true;
                }
                else
                {
                    // Example: the search goes from "abc" to "ab", leaving the search text empty.
                    // The first call returns true and sets bSearchEmpty; later calls return false
                    // until three characters return.
                    if (!bSearchEmpty)
                    {
                        bSearchEmpty = true;
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
