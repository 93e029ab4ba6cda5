/*
 * Restricts a WinForms text box to whole numbers that int.TryParse accepts, without leading zeros.
 * As in the money box, OnKeyDown clears or sets the block flag for each key. OnKeyPress then
 * swallows rejected characters or saves a copy of the text and selection. OnTextChanged reverts to
 * that copy when the new text fails IsNumberText. A keyboard Ctrl+V instead replaces the text with
 * the first run of digits found in it, which is then checked like any other change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace BasicControls
{
    [Description("TextBoxNumeric")]
    public class TextBoxNumeric : TextBox
    {
        /// <summary>
        /// OnKeyDown resets this for each keystroke; while it is true, OnKeyPress swallows the
        /// character.
        /// </summary>
        bool bNonNumber = false;
        bool bIgnoreChangeText = false;
        int iSelectionStart = 0;
        int iSelectionLength = 0;
        string sTextLast = "";

        bool bOnPaste = false;

        private System.ComponentModel.IContainer components;

        public TextBoxNumeric()
        {
            InitializeComponent();
        }
        public TextBoxNumeric(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();
            container.Add(this);
        }

        /// <summary>
        /// Removes all whitespace, then returns the first run of digits 0-9; "ab 12 34x5" becomes
        /// "ab1234x5" and yields "1234". Text with no digit gives an empty string.
        /// </summary>
        public static string PrepareText(string sText)
        {
            if (string.IsNullOrEmpty(sText))
                return string.Empty;

            MatchCollection oMatches = Regex.Matches(Regex.Replace(sText, @"\s+", ""), "[0-9]+");

            if (oMatches == null)
                return string.Empty;

            if (oMatches.Count < 1)
                return string.Empty;

            return oMatches[0].Value;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!bNonNumber)
                bNonNumber = !IsCorectKey(e.KeyChar);

            if (bNonNumber)
                e.Handled = true;
            else
            {
                iSelectionStart = this.SelectionStart;
                iSelectionLength = this.SelectionLength;

                sTextLast = this.Text;
            }

            base.OnKeyPress(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bNonNumber = false;

            // Shift or Alt blocks the character, which keeps shifted symbols out.
            if (e.Shift || e.Alt)
            {
                bNonNumber = true;
                base.OnKeyDown(e);
                return;
            }

            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
                bOnPaste = true;

            base.OnKeyDown(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (bOnPaste)
            {
                bOnPaste = false;
                // The flag is cleared first because this assignment raises TextChanged again, and
                // that call then validates the extracted digits.
                this.Text = PrepareText(this.Text);
            }
            else if (!bIgnoreChangeText && !IsNumberText())
                SetTextLast();

            base.OnTextChanged(e);
        }

        private bool IsCorectKey(char cValue)
        {
            // Only digits and control characters such as Backspace pass; no sign or separator can
            // be typed.
            if (!char.IsControl(cValue) && !char.IsDigit(cValue))
                return false;

            return true;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }

        private bool IsNumberText()
        {
            if (string.IsNullOrEmpty(this.Text))
                return true;

            string sCheckVal = this.Text;

            int iResult;
            // int.TryParse rejects values beyond int range, so 2147483648 or any longer digit
            // string reverts the edit.
            if (!int.TryParse(sCheckVal, out iResult))
                return false;

            // A leading zero is allowed only as the whole text, so "0" passes and "07" is
            // rejected.
            if (sCheckVal[0] == '0' && sCheckVal.Length > 1)
                return false;

            return true;
        }

        private void SetTextLast()
        {
            this.Text = sTextLast;

            // Failures while setting the selection are swallowed, so the text is still restored.
            try { this.SelectionStart = iSelectionStart; }
            catch { }
            try { this.SelectionLength = iSelectionLength; }
            catch { }
        }

        public int Ilosc
        {
            get
            {
                // Empty text reads as 0 instead of being converted.
                if (string.IsNullOrEmpty(this.Text))
                    return 0;

                return Convert.ToInt32(this.Text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.ResumeLayout(false);
        }
    }
}
