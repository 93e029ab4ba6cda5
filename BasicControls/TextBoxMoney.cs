/*
 * Restricts a WinForms text box to money amounts with a set number of decimal places and an
 * optional leading minus sign. For each key, OnKeyDown runs first and decides whether the
 * character is blocked. OnKeyPress then either swallows the character or saves a copy of the text
 * and selection. OnTextChanged checks the new text: it reverts to that copy when the text is not a
 * valid amount, and otherwise reformats it with thousands separators. While the control rewrites
 * its own text, bIgnoreChangeText turns this check off. A keyboard Ctrl+V paste is normalized
 * rather than checked, and leaving the control pads the decimals.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BasicControls
{
    [Description("TextBoxMoney")]
    public class TextBoxMoney : TextBox
    {
        /// <summary>
        /// OnKeyDown resets this for each keystroke and OnKeyPress reads it; while it is true, the
        /// key's character is swallowed.
        /// </summary>
        bool bNonNumber = false;
        /// <summary>
        /// Set while the control rewrites its own Text, so the TextChanged that follows skips
        /// validation and formatting.
        /// </summary>
        bool bIgnoreChangeText = false;
        int iSelectionStart = 0;
        int iSelectionLength = 0;
        /// <summary>
        /// Copy of the last accepted text and selection, which SetTextLast restores when an edit
        /// gives an invalid amount.
        /// </summary>
        string sTextLast = "";

        int iDecimalPlaces = 2;
        bool bMinusEnebled = false;
        bool bOnPaste = false;

        private System.ComponentModel.IContainer components;
        public TextBoxMoney()
        {
            InitializeComponent();
        }
        public TextBoxMoney(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            InitializeComponent();
            container.Add(this);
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

            // Any Shift or Alt combination blocks the character in OnKeyPress, so shifted symbols
            // and Shift+digit can't be typed.
            if (e.Shift || e.Alt)
            {
                bNonNumber = true;
                base.OnKeyDown(e);
                return;
            }

            // Only a keyboard Ctrl+V is marked; the next TextChanged then normalizes the whole
            // text instead of validating it.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V)
                bOnPaste = true;

            base.OnKeyDown(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (bOnPaste)
            {
                // The flag is cleared before Text is assigned because that assignment raises
                // TextChanged again, and the second call must take the validation branch rather
                // than repeat the paste path.
                bOnPaste = false;
                this.Text = BasicConversions.MoneyConversions.PrepareText(this.Text, iDecimalPlaces, bMinusEnebled);
            }
            else if (!bIgnoreChangeText)
            {
                // An invalid result puts the saved copy back; setting Text there raises
                // TextChanged again with the restored text.
                if (!IsMoneyText())
                    SetTextLast();
                else
                {
                    AddThousandsSeparator();
                    // Delete, cut and a mouse paste raise no KeyPress, so the snapshot also follows
                    // every accepted change.
                    iSelectionStart = this.SelectionStart;
                    iSelectionLength = this.SelectionLength;
                    sTextLast = this.Text;
                }
            }

            base.OnTextChanged(e);
        }

        private bool IsCorectKey(char cValue)
        {
            // A minus is accepted only while the caret is at position 0; with minus disabled it
            // falls through to the check below and is rejected.
            if (bMinusEnebled && cValue == '-')
            {
                if (this.SelectionStart != 0)
                    return false;

                return true;
            }
            else if (!char.IsControl(cValue) && !char.IsDigit(cValue) && cValue != BasicConversions.ClsCulture.CDecimalsSeparator)
                return false;

            return true;
        }

        protected override void OnLeave(EventArgs e)
        {
            #region Add Decimal
            // Turns validation off while the text is finalized, so the padded value is neither
            // reformatted nor reverted.
            bIgnoreChangeText = true;

            // A lone minus has no value and is cleared before padding.
            if (this.Text == "-")
                this.Text = string.Empty;

            bool bResult = false;
            // bResult reports whether AddZeros produced a replacement; the text changes only when
            // it is true.
            string sResult = BasicConversions.MoneyConversions.AddZeros(this.Text, iDecimalPlaces, ref bResult);

            if (bResult)
                this.Text = sResult;

            bIgnoreChangeText = false;
            #endregion

            base.OnLeave(e);
        }

        private bool IsMoneyText()
        {
            if (string.IsNullOrWhiteSpace(this.Text))
                return true;

            if (bMinusEnebled && this.Text == "-")
                return true;

            // Thousands separators are stripped first, so the parse and the digit counts see only
            // digits, sign and decimal separator.
            string sCheckVal = this.Text.Replace(Convert.ToString(BasicConversions.ClsCulture.CThousandsSeparator), string.Empty);

            decimal dResult;
            if (!decimal.TryParse(sCheckVal, out dResult))
                return false;

            // Counts the digits after the last decimal separator; with 2 places and '.' as
            // separator, "12.345" gives 6 - 1 - 2 = 3 > 2 and is rejected.
            if (sCheckVal.LastIndexOf(BasicConversions.ClsCulture.CDecimalsSeparator) != -1
                && sCheckVal.Length - 1 - sCheckVal.LastIndexOf(BasicConversions.ClsCulture.CDecimalsSeparator) > iDecimalPlaces)
                return false;

            // Leading zeros: "0" and "0.5" pass, while "05" and "00.5" (separator at index 2) are
            // rejected.
            if(sCheckVal[0] == '0')
            {
                if (sCheckVal.LastIndexOf(BasicConversions.ClsCulture.CDecimalsSeparator) != -1)
                {
                    if (sCheckVal.LastIndexOf(BasicConversions.ClsCulture.CDecimalsSeparator) > 1)
                        return false;
                }
                else if (sCheckVal.Length > 1)
                    return false;
            }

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

        private void AddThousandsSeparator()
        {
            bIgnoreChangeText = true;

            int iBeforeTextLength = this.Text.Length;
            int iSelectionStart = this.SelectionStart;
            int iSelectionLength = this.SelectionLength;

            this.Text = BasicConversions.MoneyConversions.AddThousandsSeparator(this.Text, this.Focused);

            // The caret moves by the whole change in length: text growing from 4 to 5 characters
            // moves a caret at 4 to 5.
            int iSeparatorLength = this.Text.Length - iBeforeTextLength;

            try { this.SelectionStart = iSelectionStart + iSeparatorLength; }
            catch { }
            try { this.SelectionLength = iSelectionLength; }
            catch { }

            bIgnoreChangeText = false;
        }

        /// <summary>
        /// Read by IsMoneyText, paste normalization and OnLeave; changing it does not revalidate
        /// the current text.
        /// </summary>
        public int DecimalPlaces { get => iDecimalPlaces; set => iDecimalPlaces = value; }

        public decimal DKwota
        {
            get
            {
                // Empty or whitespace text reads as zero instead of being converted.
                if (string.IsNullOrWhiteSpace(this.Text))
                    return decimal.Zero;

                return Convert.ToDecimal(BasicConversions.MoneyConversions.ChangeValueToDecimal(this.Text));
            }
            // Assigning the formatted value raises TextChanged, so the value goes through the same
            // check as typed text.
            set => this.Text = BasicConversions.MoneyConversions.AddSeparator(value);
        }

        public bool MinusEnebled { get => bMinusEnebled; set => bMinusEnebled = value; }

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
            this.components = new System.ComponentModel.Container();
        }
    }
}
