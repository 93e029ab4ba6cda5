/*
 * Keeps a text box to a whole-number percentage. By default only 0 to 100 is allowed. MinusEnebled
 * also allows a leading '-' and values down to -100, and MoreThen100 lifts the range limits,
 * keeping only non-negativity while minus is off. KeyDown resets the reject flag and marks Ctrl+V,
 * KeyPress filters keys and saves text and selection for each accepted one, and TextChanged either
 * cleans pasted text with PrepareText or restores the saved state when IsValidText fails. Procent
 * reads the value back as an int.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BasicControls {
    [Description("TextBoxPercent")]
    public class TextBoxPercent : System.Windows.Forms.TextBox {
        private bool bNonNumber = false;
        private bool bIgnoreChangeText = false;
        private int iSelectionStart;
        private int iSelectionLength;
        private string sTextLast;
        private bool bMoreThen100 = false;
        private bool bMinusEnebled = false;
        private bool bOnPaste = false;
        private System.ComponentModel.IContainer components;

        #region Construction and Destruction

        public TextBoxPercent() : base() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Required by Class Composition Designer to create control components
        /// </summary>
        /// <param name="container"></param>
        public TextBoxPercent(System.ComponentModel.IContainer container) {
            InitializeComponent();
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
        }

        #endregion

        #region Handling methods

        /// <summary>
        /// Whitespace is removed, the first run of digits (with an optional leading '-' when
        /// negatives are allowed) is parsed, and unparsable or out-of-range values give an empty
        /// string. With both flags off, "abc 150%" matches "150" and is rejected as above 100,
        /// while "12345678901" fails int.TryParse and is rejected too.
        /// </summary>
        public static string PrepareText(string sText, bool bMoreThen100, bool bMinusEnebled) {
            if (string.IsNullOrEmpty(sText)) return string.Empty;

            string sPattern = (bMinusEnebled) ? @"\-?[0-9]+" : @"[0-9]+";
            MatchCollection matches = Regex.Matches(Regex.Replace(sText, @"\s+", ""), sPattern);
            if (matches.Count < 1) return string.Empty;
            int iPercent = 0;
            if (!int.TryParse(matches[0].Value, out iPercent))
                return string.Empty;
            if (!bMoreThen100) {
                if (iPercent > 100) return string.Empty;
                if (bMinusEnebled) {
                    if (iPercent < -100) return string.Empty;
                }
                else if( iPercent < 0 ) return string.Empty;
            }
            // The matched text is returned as is, so "007" survives here; the TextChanged that
            // follows rejects its leading zero and restores the snapshot from the last accepted
            // KeyPress.
            return matches[0].Value;
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            // Once a key is rejected the flag stays set until the next KeyDown, so a KeyPress
            // after a Shift or Alt combination is suppressed, control characters included.
            if( !bNonNumber ) bNonNumber = !IsCorectKey(e.KeyChar);
        
            if( bNonNumber ) e.Handled = true;
            else {
                this.iSelectionStart = this.SelectionStart;
                this.iSelectionLength = this.SelectionLength;
                this.sTextLast = this.Text;
            }    
            base.OnKeyPress(e);
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            bNonNumber = false;
            if( e.Shift || e.Alt) {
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
                Text = PrepareText(this.Text, bMoreThen100, bMinusEnebled);
            } else if(!bIgnoreChangeText) {
                if( !IsValidText() )
                    SetTextLast();
            }
            base.OnTextChanged(e);
        }

        private bool IsCorectKey(char cValue) {
            // A '-' is accepted only while the caret is at position 0 and negatives are allowed;
            // with MinusEnebled off it falls through and is rejected as neither a control
            // character nor a digit.
            if(bMinusEnebled && cValue == '-') {
                if( this.SelectionStart != 0) return false;
                return true;
            }
            if( !Char.IsControl(cValue) && !Char.IsDigit(cValue) )
                return false;

            return true;
        }
        protected override void OnLeave(EventArgs e) {
            // A lone "-" is allowed while typing, so it is cleared here to keep a sign without
            // digits from staying in the box once focus moves away.
            if(this.Text == "-") {
                this.Text = string.Empty;
            }
            base.OnLeave(e);
        }

        /// <summary>
        /// sprawdza poprawnosc wpisu.
        /// warunki:
        ///		* procent musi byc liczba calkowita
        ///		* bez bMoreThen100 procent miesci sie w zakresie 0..100 (-100..100 gdy bMinusEnebled = true)
        ///		* liczba nie moze zaczynac sie od zera
        /// </summary>
        /// <returns></returns>
        private bool IsValidText() {
            if (string.IsNullOrEmpty(this.Text)) return true;
            // A lone "-" passes so that a negative number can be typed sign first.
            if( bMinusEnebled && this.Text == "-") return true;

            string sValue = this.Text;
            int iPercent = 0;
            if( !int.TryParse(sValue, out iPercent) ) return false;
            // With MoreThen100 set, the only check is that negatives need MinusEnebled: 250
            // passes, and -5 passes only when negatives are allowed.
            if (bMoreThen100) {
                if (!bMinusEnebled && iPercent < 0) return false;
            }
            else if( !bMinusEnebled ) {
                if( (iPercent < 0) || (iPercent > 100) ) 
                    return false;
            } else {
                if ((iPercent < -100) || (iPercent > 100))
                    return false;
            }
            // Rejects leading zeros such as "05", while "0" on its own passes.
            if (sValue[0] == '0' && sValue.Length > 1) return false;

            return true;
        }
        private void SetTextLast() {
            // Assigning Text raises TextChanged again, which revalidates the restored value;
            // errors from the selection setters are ignored.
            this.Text = sTextLast;
            try {
                this.SelectionStart = iSelectionStart;
            } catch { }
            try {
                this.SelectionLength = iSelectionLength;
            } catch { }
        }
        
        /// <summary>
        /// zwraca wartość procentową
        /// </summary>
        public int Procent {
            get {
                // Empty text reads as 0; any other text is converted with Convert.ToInt32.
                if (string.IsNullOrEmpty(this.Text)) return 0;
                return Convert.ToInt32(this.Text);
            }
        }
        /// <summary>
        /// Pozwala procentowi przekroczyć 100%
        /// </summary>
        public bool MoreThen100 {
            get { return bMoreThen100; }
            set { bMoreThen100 = value; }
        }
        /// <summary>
        /// Mozliwość uzyskania ujemneg procentu
        /// </summary>
        public bool MinusEnebled
        {
            get { return bMinusEnebled; }
            set { bMinusEnebled = value; }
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
            // TextBoxPercent
            // 
            this.ResumeLayout(false);
        }

        #endregion

    }
}
