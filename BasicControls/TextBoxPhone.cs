/*
 * Limits a text box to digits, '+' and spaces, and regroups the content into blocks of three as
 * the user types. KeyDown resets the reject flag, sets it only for Alt and marks Ctrl+V; KeyPress
 * drops rejected keys and saves text and selection into the Last fields. TextChanged cleans pasted
 * text with PrepareText, restores the saved state when IsValidText fails, and otherwise calls the
 * instance AddSpaces, which rebuilds the grouping and moves the selection through the Current
 * fields. bIgnoreChangeText is set only around AddSpaces' own Text assignment, so that nested
 * TextChanged is neither validated nor regrouped.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BasicControls {
    [Description("TextBoxPhone")] 
    public class TextBoxPhone : System.Windows.Forms.TextBox {
        private bool bNonNumber = false;
        private bool bIgnoreChangeText = false;
        private int iSelectionLastStart;
        private int iSelectionLastLength;
        private int iSelectionCurrentStart;
        private int iSelectionCurrentLength;
        private string sTextLast;
        private bool bOnPaste = false;
        private System.ComponentModel.IContainer components;
        #region Construction and Destruction

        public TextBoxPhone() : base() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Required by Class Composition Designer to create control components
        /// </summary>
        /// <param name="container"></param>
        public TextBoxPhone(System.ComponentModel.IContainer container) {
            InitializeComponent();
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
        }

        #endregion

        #region Handling methods

        /// <summary>
        /// All whitespace is removed before matching, so the space in the pattern never matches;
        /// the first run of an optional '+' followed by digits is kept and grouped. "tel. +48 123
        /// 456 789" becomes "tel.+48123456789", matches "+48123456789" and returns "+48 123 456
        /// 789".
        /// </summary>
        public static string PrepareText(string sText) {
            if (string.IsNullOrEmpty(sText)) return string.Empty;

            const string sPattern = @"\+?[0-9 ]+";
            MatchCollection matches = Regex.Matches(Regex.Replace(sText, @"\s+", ""), sPattern);
            if (matches == null) return string.Empty;
            if (matches.Count < 1) return string.Empty;

            return AddSpaces(matches[0].Value);
        }

        /// <summary>
        /// Counts from the left, treating any '+' as a character, and puts a space after every
        /// third character except at the end: "1234567" gives "123 456 7".
        /// </summary>
        public static string AddSpaces(string sValue) {
            string sText = sValue.Replace(" ", "");
            string sAfterText = string.Empty;
            int i;
            for (i = 0; i < sText.Length; i++) {
                sAfterText += sText[i].ToString();
                if ((i + 1) % 3 == 0 && i < sText.Length - 1) sAfterText += " ";
            }
            return sAfterText;
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            if (!bNonNumber) bNonNumber = !IsCorectKey(e.KeyChar);

            if (bNonNumber) e.Handled = true;
            else {
                this.iSelectionLastStart = this.SelectionStart;
                this.iSelectionLastLength = this.SelectionLength;
                this.sTextLast = this.Text;
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            bNonNumber = false;
            // Only Alt blocks the key, which leaves Shift combinations, such as '+' on layouts
            // that need Shift, to the per-character check.
            if (e.Alt) {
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
                // The assignment raises a second TextChanged with bOnPaste already cleared, which
                // validates and regroups the prepared text again.
                Text = PrepareText(this.Text);
            } else if (!bIgnoreChangeText) {
                if (!IsValidText())
                    SetTextLast();
                else
                    AddSpaces();
            }
            base.OnTextChanged(e);
        }

        private bool IsCorectKey(char cValue) {
            if (!Char.IsControl(cValue) && !Char.IsDigit(cValue) && cValue != '+' && cValue != ' ')
                return false;

            return true;
        }
        protected override void OnLeave(EventArgs e) {
            base.OnLeave(e);
        }

        private bool IsValidText() {
            if (string.IsNullOrEmpty(this.Text)) return true;

            string sValue = this.Text;
            foreach(char c in sValue)
                if( (c < '0' || c > '9') && c != '+' && c != ' ') return false;

            return true;
        }
        private void AddSpaces() {
            // Typing '7' at the end of "123 456" gives "123 4567" with the caret at 8; one space
            // lies before it, so 7 digits precede the caret, and the rebuild adds spaces after
            // digits 3 and 6, both before the caret, giving "123 456 7" with the caret at 9. A
            // typed space is dropped: "123 " with the caret at 4 becomes "123" with the caret at
            // 3.
            int iSpaces = 0;
            int iSpacesBefore = 0;
            for (int j = 0; j < this.Text.Length; j++)
                if (this.Text[j] == ' ') {
                    if (j < this.SelectionStart) iSpacesBefore++;
                    else if (j < this.SelectionStart + this.SelectionLength) iSpaces++;
                }

            // The caret is converted by subtracting the spaces before it, the selection length by
            // subtracting the spaces inside it. One is then added back to the caret for each space
            // inserted before it, and to the length for each space inserted between selected digits.
            this.iSelectionCurrentStart = this.SelectionStart - iSpacesBefore;
            this.iSelectionCurrentLength = this.SelectionLength - iSpaces;
            int iDigitsBefore = this.iSelectionCurrentStart;
            int iDigitsSelected = this.iSelectionCurrentLength;

            string sText = this.Text.Replace(" ", "");
            string sAfterText = string.Empty;
            int i;
            for (i = 0; i < sText.Length; i++) {
                sAfterText += sText[i].ToString();
                if ((i + 1) % 3 == 0 && i < sText.Length - 1) {
                    sAfterText += " ";
                    if (i < iDigitsBefore) this.iSelectionCurrentStart++;
                    else if (i < iDigitsBefore + iDigitsSelected - 1) this.iSelectionCurrentLength++;
                }
            }
            // Because of the flag, the nested TextChanged from this assignment only reaches
            // base.OnTextChanged.
            bIgnoreChangeText = true;
            this.Text = sAfterText;
            bIgnoreChangeText = false;
            SetCurrentPosition();
        }

        private void SetTextLast() {
            // When the snapshot passes IsValidText, the TextChanged raised here regroups it and
            // places the caret through SetCurrentPosition; SetLastPosition then replaces that with
            // the saved selection.
            this.Text = sTextLast;
            SetLastPosition();
        }
        private void SetLastPosition() {
            try {
                this.SelectionStart = iSelectionLastStart;
            } catch { }
            try {
                this.SelectionLength = iSelectionLastLength;
            } catch { }
        }
        private void SetCurrentPosition() {
            try {
                this.SelectionStart = iSelectionCurrentStart;
            } catch { }
            try {
                this.SelectionLength = iSelectionCurrentLength;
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
            // TextBoxPhone
            // 
            this.ResumeLayout(false);
        }

        #endregion

    }
}
