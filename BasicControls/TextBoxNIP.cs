/*
 * Restricts a text box to plain digits, at most 10 of them. KeyDown clears the per-key reject
 * flag, sets it while Shift or Alt is held and marks Ctrl+V as a paste. KeyPress drops rejected
 * characters and otherwise saves the text and selection before the character lands. TextChanged
 * then either cleans pasted text with PrepareText or, when the new text fails IsValidText, puts
 * the saved state back. The flags rely on WinForms raising KeyDown before KeyPress for each key.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BasicControls {
    [Description("TextBoxNIP")]
    public class TextBoxNIP : System.Windows.Forms.TextBox {
        private bool bNonNumber = false;
        private bool bIgnoreChangeText = false;
        private int iSelectionStart;
        private int iSelectionLength;
        private string sTextLast;
        private bool bOnPaste = false;
        private System.ComponentModel.IContainer components;

        #region Construction and Destruction

        public TextBoxNIP() : base() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Required by Class Composition Designer to create control components
        /// </summary>
        /// <param name="container"></param>
        public TextBoxNIP(System.ComponentModel.IContainer container) {
            InitializeComponent();
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
        }

        #endregion

        #region Handling methods

        /// <summary>
        /// Whitespace is removed first, then only the first run of digits is kept and cut to 10
        /// characters: "ab 12 34-5" becomes "ab1234-5", whose first run is "1234".
        /// </summary>
        public static string PrepareText(string sText) {
            if (string.IsNullOrEmpty(sText)) return string.Empty;

            const string sPattern = @"[0-9]+";
            MatchCollection matches = Regex.Matches(Regex.Replace(sText, @"\s+", ""), sPattern);
            if (matches == null) return string.Empty;
            if (matches.Count < 1) return string.Empty;
            return (matches[0].Value.Length > 10) ? matches[0].Value.Substring(0, 10) : matches[0].Value;
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            if( bIgnoreChangeText ) return;

            // Once a key is rejected the flag stays set until the next KeyDown, so a KeyPress that
            // follows a Shift or Alt combination is suppressed, control characters included.
            if (!bNonNumber) bNonNumber = !IsCorectKey(e.KeyChar);

            if (bNonNumber) e.Handled = true;
            else {
                // The snapshot is taken before the character is inserted, so SetTextLast can
                // return to it if the result fails validation.
                this.iSelectionStart = this.SelectionStart;
                this.iSelectionLength = this.SelectionLength;
                this.sTextLast = this.Text;
            }
            base.OnKeyPress(e);
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            bNonNumber = false;
            if (e.Shift || e.Alt) {
                bNonNumber = true;
                base.OnKeyDown(e);
                return;
            }
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V) {
                bOnPaste = true;
            }
            base.OnKeyDown(e);
        }
        protected override void OnTextChanged(EventArgs e) {
            if (bOnPaste) {
                bOnPaste = false;
                // bOnPaste is cleared first so the TextChanged raised by this assignment goes
                // through IsValidText, which PrepareText's output of up to 10 digits passes.
                Text = PrepareText(this.Text);
            } else if (!bIgnoreChangeText) {
                if (!IsValidText())
                    SetTextLast();
            }
            base.OnTextChanged(e);
        }

        private bool IsCorectKey(char cValue) {
            // Char.IsDigit also accepts non-ASCII digits; those get through here and are undone by
            // IsValidText, which allows only '0' to '9'.
            if (!Char.IsControl(cValue) && !Char.IsDigit(cValue))
                return false;

            return true;
        }
        protected override void OnLeave(EventArgs e) {
            base.OnLeave(e);
        }

        private bool IsValidText() {
            if (string.IsNullOrEmpty(this.Text)) return true;

            string sValue = this.Text;
            if (sValue.Length > 10) return false;
            foreach (char c in sValue)
                if (c < '0' || c > '9') return false;

            return true;
        }

        private void SetTextLast() {
            // Assigning Text raises TextChanged again, which revalidates the restored text; errors
            // from the selection setters are ignored.
            this.Text = sTextLast;
            try {
                this.SelectionStart = iSelectionStart;
            } catch { }
            try {
                this.SelectionLength = iSelectionLength;
            } catch { }

        }

        #endregion

        #region Code from IDE

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // TextBoxNIP
            // 
            this.ResumeLayout(false);
        }

        #endregion

    }
}
