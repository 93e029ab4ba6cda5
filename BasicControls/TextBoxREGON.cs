/*
 * Restricts a text box to plain digits, at most 14 of them. KeyDown clears the per-key reject
 * flag, sets it while Shift or Alt is held and marks Ctrl+V; KeyPress drops rejected keys and
 * otherwise saves text and selection. TextChanged either cleans pasted text with PrepareText or
 * restores the saved state when IsValidText fails.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BasicControls {
    [Description("TextBoxREGON")]
    public class TextBoxREGON : System.Windows.Forms.TextBox {
        private bool bNonNumber = false;
        private bool bIgnoreChangeText = false;
        private int iSelectionStart;
        private int iSelectionLength;
        private string sTextLast;
        private bool bOnPaste = false;
        private System.ComponentModel.IContainer components;
        #region Construction and Destruction

        public TextBoxREGON() : base() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Required by Class Composition Designer to create control components
        /// </summary>
        /// <param name="container"></param>
        public TextBoxREGON(System.ComponentModel.IContainer container) {
            InitializeComponent();
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
        }

        #endregion

        #region Handling methods

        /// <summary>
        /// Whitespace is stripped, only the first run of digits is kept, and that run is cut to 14
        /// characters: "nr 1234 5678-9" becomes "nr12345678-9" and yields "12345678", while a
        /// 16-digit run keeps its first 14.
        /// </summary>
        public static string PrepareText(string sText) {
            if (string.IsNullOrEmpty(sText)) return string.Empty;

            const string sPattern = @"[0-9]+";
            MatchCollection matches = Regex.Matches(Regex.Replace(sText, @"\s+", ""), sPattern);
            if (matches == null) return string.Empty;
            if (matches.Count < 1) return string.Empty;
            return (matches[0].Value.Length > 14) ? matches[0].Value.Substring(0, 14) : matches[0].Value;
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            // Once a key is rejected the flag stays set until the next KeyDown, so a KeyPress
            // following a Shift or Alt combination is suppressed, control characters included.
            if (!bNonNumber) bNonNumber = !IsCorectKey(e.KeyChar);

            if (bNonNumber) e.Handled = true;
            else {
                // Saved before the character is inserted, so SetTextLast can return to the text as
                // it was before this key.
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
                // bOnPaste is cleared first, so the TextChanged raised here is validated;
                // PrepareText's output of up to 14 digits passes.
                Text = PrepareText(this.Text);
            } else if (!bIgnoreChangeText) {
                if (!IsValidText())
                    SetTextLast();
            }
            base.OnTextChanged(e);
        }

        private bool IsCorectKey(char cValue) {
            // Char.IsDigit also accepts non-ASCII digits; those pass here and are undone by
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
            // Length is checked before the characters, so typing a 15th digit fails here and the
            // previous 14 are restored.
            if (sValue.Length > 14) return false;
            foreach(char c in sValue)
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
            // TextBoxREGON
            // 
            this.ResumeLayout(false);
        }

        #endregion

    }
}
