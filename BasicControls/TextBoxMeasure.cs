using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BasicControls {
    /// <summary>
    /// Amount box. Keys are limited to digits, control keys and the decimal separator. Any text
    /// change that fails IsMoneyText is rolled back to the text and selection saved at the last
    /// accepted key press. Ctrl+V pastes are reformatted instead.
    /// </summary>
    [Description("TextBoxMeasure")]
    public class TextBoxMeasure : System.Windows.Forms.TextBox {
        /// <summary>
        /// Set in OnKeyDown when Shift or Alt is held. It stays set for the following KeyPress,
        /// which then rejects the character unchecked.
        /// </summary>
        private bool bNonNumber = false;
        private bool bIgnoreChangeText = false;
        private int iSelectionStart;
        private int iSelectionLength;
        private string sTextLast;
        private bool bOnPaste = false;
        private System.ComponentModel.IContainer components;
        private int iDecimalPlaces = 2;
        private char cDecimalsSeparator = ',';
        private bool bAddZeros = true;

        #region Construction and Destruction

        public TextBoxMeasure() {
            InitializeComponent();
        }

        public TextBoxMeasure(System.ComponentModel.IContainer container) {
            InitializeComponent();
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
        }
        #endregion

        #region Handling methods
        /// <summary>
        /// przygotowanie textu klasy do obiektów textbox, albo stringu
        /// </summary>
        /// <param name="sText">text który ma być przetwarzany</param>
        /// <returns>przetworzony tekst</returns>
        public static string PrepareText(string sText, int iDecimalPlaces, char cDecimalsSeparator, bool bAddZeros) {
            if (string.IsNullOrEmpty(sText)) return string.Empty;

            string sReturn;
            // Both ',' and '.' count as the decimal mark. Whitespace is removed and only the first
            // run of digits and separators is kept, e.g. "1 234.5 zl" with ',' and 2 places gives
            // "1234,5", then "1234,50". The separator is escaped inside the character class.
            sText = sText.Replace(',', cDecimalsSeparator).Replace('.', cDecimalsSeparator);
            MatchCollection matches = Regex.Matches(Regex.Replace(sText, @"\s+", ""), @"[0-9\" + cDecimalsSeparator.ToString() + "]+");
            if (matches == null) return string.Empty;
            if (matches.Count < 1) return string.Empty;

            sReturn = AddSeparator(matches[0].Value, cDecimalsSeparator, iDecimalPlaces, bAddZeros);
            return sReturn;
        }

        /// <summary>
        /// zamiana wartosci na wartosc dla SQL
        /// </summary>
        /// <param name="sValue">wartość wejściowa</param>
        /// <returns>bez separatorów i zmieniony znak dziesiętny (np. , na .)</returns>
        public static string ChangeDecimalToSQL(string sValue) {
            // Spaces and every '.' are removed before ',' becomes '.', so input must use ',' as
            // its decimal mark: "1.234,5" gives "1234.5".
            if (string.IsNullOrWhiteSpace(sValue)) return sValue;
            return sValue.Replace(" ", "").Replace(".", "").Replace(",", ".");
        }

        /// <summary>
        /// zamiana wartosci SQL na wartosc Decimal
        /// </summary>
        /// <param name="sValue">wartość wejściowa</param>
        /// <returns>wartość wstawiona w decimal</returns>
        public static string ChangeSQLToDecimal(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue)) return sValue;
            return sValue.Replace(".", ",");
        }

        /// <summary>
        /// wymazuje z wartości Value znaki '.'
        /// </summary>
        public static string ChangeValueToDecimal(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue)) return sValue;
            // Treats '.' as a group mark: "1.234,56" gives "1234,56".
            return sValue.Replace(".", "");
        }

        public static decimal ConvertToDecimal(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue)) return 0;
            // Blank gives 0. Convert.ToDecimal parses with the current culture and throws
            // FormatException on non-numeric text.
            return Convert.ToDecimal(ChangeValueToDecimal(sValue));
        }

        /// <summary>
        /// ConvertToSQL(this.Text)
        /// </summary>
        public static string ConvertToSQL(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue)) return string.Empty;
            // "1.234,56" gives "1234.56". Blank gives an empty string, never null.
            return ChangeValueToDecimal(sValue).Replace(",", ".");
        }

        /// <summary>
        /// ConvertFromSQL("50.00")
        /// </summary>
        /// <returns>50,00</returns>
        public static string ConvertFromSQL(string sValue) {
            if (string.IsNullOrWhiteSpace(sValue)) return string.Empty;
            return sValue.Replace(".", ",");
        }

        /// <summary>
        /// metoda zaokrąglenia i dodaje odpowiednie separatory i zera
        /// </summary>
        /// <param name="sValue">zaokrąglenie wartości</param>
        /// <param name="cDecimalsSeparator">rodzaj separatory</param>
        /// <param name="iDecimalPlaces">ilość miejsc po przecinku</param>
        /// <param name="bAddZeros">czy chcemy aby zera na końcu się dodawały?</param>
        /// <param name="bTextChange">zwraca czy nastąpiła jakaś zamiana w Text?</param>
        /// <returns>zmieniony tekst</returns>
        public static string AddSeparator(string sValue, char cDecimalsSeparator, int iDecimalPlaces, bool bAddZeros, ref bool bTextChange) {
            // Rounds only when there are more decimals than allowed, then optionally pads with
            // zeros. bTextChange is true if either step altered the text.
            bool bTextChangeRound = false;
            bool bTextChangeAddZeros = false;
            string sAfter = Round(sValue, cDecimalsSeparator, iDecimalPlaces, ref bTextChangeRound);
            if (bAddZeros) sAfter = AddZeros(sAfter, cDecimalsSeparator, iDecimalPlaces, ref bTextChangeAddZeros);
            bTextChange = bTextChangeRound | bTextChangeAddZeros;
            return sAfter;
        }
        public static string AddSeparator(string sValue, char cDecimalsSeparator, int iDecimalPlaces, bool bAddZeros) {
            bool bNonUse = false;
            return AddSeparator(sValue, cDecimalsSeparator, iDecimalPlaces, bAddZeros, ref bNonUse);
        }
        /// <summary>
        /// Overloads without a separator use ','. Those without a place count use 2. Decimal
        /// overloads format with the current culture.
        /// </summary>
        public static string AddSeparator(string sValue, int iDecimalPlaces, bool bAddZeros) {
            bool bNonUse = false;
            return AddSeparator(sValue, ',', iDecimalPlaces, bAddZeros, ref bNonUse);
        }
        public static string AddSeparator(string sValue, bool bAddZeros) {
            bool bNonUse = false;
            return AddSeparator(sValue, ',', 2, bAddZeros, ref bNonUse);
        }
        public static string AddSeparator(decimal dValue, bool bAddZeros) {
            return AddSeparator(dValue.ToString(), bAddZeros);
        }
        public static string AddSeparator(decimal dValue, int iDecimalPlaces, bool bAddZeros) {
            return AddSeparator(dValue.ToString(), iDecimalPlaces, bAddZeros);
        }

        /// <summary>
        /// Zaokrągla ciąg znaków
        /// </summary>
        /// <param name="sValue">Ciąg znaków do przetworzenia w formacie decimal</param>
        /// <param name="iDecimalPlaces">ilość miejsc po przecinku</param>
        /// <param name="bTextChange">czy nastąpiła zmiana?</param>
        /// <returns>przetworzony ciąg w wartości decimal</returns>
        public static string Round(string sValue, char cDecimalsSeparator, int iDecimalPlaces, ref bool bTextChange) {
            bTextChange = false;
            string sAfter = sValue;
            // Digits after the separator are Length - 1 - index. With no separator the index is
            // -1, so "12345" counts 5 places. It is then rounded back to "12345", but bTextChange
            // is still set.
            if (sAfter.Length - 1 - sAfter.LastIndexOf(cDecimalsSeparator) > iDecimalPlaces) {
                // Math.Round rounds midpoints to even, so "2,125" becomes 2,12. The result is
                // formatted with the current culture.
                // The separator is read and written as a comma, the one ConvertToDecimal keeps.
                sAfter = Math.Round(TextBoxMeasure.ConvertToDecimal(sAfter.Replace(cDecimalsSeparator, ',')), iDecimalPlaces).ToString().Replace(',', cDecimalsSeparator);
                bTextChange = true;
            }
            return sAfter;
        }
        public static string Round(string sValue, int iDecimalPlaces, ref bool bTextChange) {
            return Round(sValue, ',', iDecimalPlaces, ref bTextChange);
        }
        public static string Round(string sValue, ref bool bTextChange) {
            return Round(sValue, ',', 2, ref bTextChange);
        }
        public static string Round(string sValue, int iDecimalPlaces) {
            bool bNonUse = false;
            return Round(sValue, ',', iDecimalPlaces, ref bNonUse);
        }
        public static string Round(string sValue) {
            bool bNonUse = false;
            return Round(sValue, ',', 2, ref bNonUse);
        }
        public static string Round(decimal dValue) {
            bool bNonUse = false;
            return Round(dValue.ToString(), ',', 2, ref bNonUse);
        }
        public static decimal DRound(decimal dValue) {
            bool bNonUse = false;
            return TextBoxMeasure.ConvertToDecimal(Round(dValue.ToString(), ',', 2, ref bNonUse));
        }
        public static decimal DRound(string sValue) {
            bool bNonUse = false;
            return TextBoxMeasure.ConvertToDecimal(Round(sValue, ',', 2, ref bNonUse));
        }

        /// <summary>
        /// dodaje separator i zera do wpisanych liczb
        /// </summary>
        /// <param name="sValue">Ciąg znaków do przetworzenia w formacie decimal</param>
        /// <param name="iDecimalPlaces">ilość miejsc po przecinku</param>
        /// <param name="bTextChange">czy nastąpiła zmiana?</param>
        /// <returns>przetworzony ciąg w wartości decimal</returns>
        private static string AddZeros(string sValue, char cDecimalsSeparator, int iDecimalPlaces, ref bool bTextChange) {
            // "5" with ',' and 2 places becomes "5," and then "5,00". bTextChange is set if either
            // the separator or a zero was added.
            bTextChange = false;
            string sAfter = sValue;
            if (!string.IsNullOrWhiteSpace(sValue)) {
                if (sAfter.LastIndexOf(cDecimalsSeparator) == -1) {
                    sAfter += Convert.ToString(cDecimalsSeparator);
                    bTextChange = true;
                }
                if (sAfter.Length - 1 - sAfter.LastIndexOf(cDecimalsSeparator) < iDecimalPlaces) {
                    while (sAfter.Length - 1 - sAfter.LastIndexOf(cDecimalsSeparator) < iDecimalPlaces) {
                        sAfter += "0";
                        if (!bTextChange) bTextChange = true;
                    }
                }
            } else {
                // Blank input becomes "0" + separator + iDecimalPlaces zeros.
                sAfter += "0" + Convert.ToString(cDecimalsSeparator) + new string('0', iDecimalPlaces);
                bTextChange = true;
            }
            return sAfter;
        }
        private static string AddZeros(string sValue, int iDecimalPlaces, ref bool bTextChange) {
            return AddZeros(sValue, ',', iDecimalPlaces, ref bTextChange);
        }
        private static string AddZeros(string sValue, ref bool bTextChange) {
            return AddZeros(sValue, ',', 2, ref bTextChange);
        }

        /// <summary>
        /// Text and selection are saved before an accepted key is applied, so SetTextLast can undo
        /// the edit if the result is invalid.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e) {
            if( !bNonNumber ) bNonNumber = !IsCorectKey(e.KeyChar);

            if( bNonNumber ) e.Handled = true;
            else {
                iSelectionStart = this.SelectionStart;
                iSelectionLength = this.SelectionLength;
                sTextLast = this.Text;
            }    
            base.OnKeyPress(e);
        }
        protected override void OnKeyDown(KeyEventArgs e) {
            bNonNumber = false;
            // Any key with Shift or Alt held is rejected at KeyPress.
            if(e.Shift || e.Alt) {
                bNonNumber = true;
                base.OnKeyDown(e);
                return;
            }
            // Only Ctrl+V raises the paste flag. Text pasted any other way is checked like typed
            // text.
            if (e.Modifiers == Keys.Control && e.KeyCode == Keys.V) {
                bOnPaste = true;
            }
            base.OnKeyDown(e);
        }
        protected override void OnTextChanged(EventArgs e) {
            if (bOnPaste) {
                // The flag is cleared before Text is assigned. The nested OnTextChanged therefore
                // checks the prepared text with IsMoneyText and rolls it back if it fails.
                bOnPaste = false;
                Text = PrepareText(this.Text, iDecimalPlaces, cDecimalsSeparator, bAddZeros);
            } else if(!bIgnoreChangeText) {
                if( !IsMoneyText() ) {
                    SetTextLast();
                } else {
                    // Delete, cut and a mouse paste raise no KeyPress, so the snapshot also follows
                    // every accepted change.
                    iSelectionStart = this.SelectionStart;
                    iSelectionLength = this.SelectionLength;
                    sTextLast = this.Text;
                }
            }
            base.OnTextChanged(e);
        }
        /// <summary>
        /// Control characters pass so that Backspace and Ctrl shortcuts keep working.
        /// </summary>
        private bool IsCorectKey(char cValue) {
            if( !Char.IsControl(cValue) && !Char.IsDigit(cValue) && cValue != cDecimalsSeparator)
                return false;

            return true;
        }
        protected override void OnLeave(EventArgs e) {
            if (bAddZeros) {
                // Validation is suspended while padding. Text is assigned only when AddZeros
                // changed it, so leaving an empty box fills in "0,00" (with 2 places).
                bIgnoreChangeText = true;
                bool bTextChange = false;
                string sNewValue = AddZeros(Text, cDecimalsSeparator, iDecimalPlaces, ref bTextChange);
                if (bTextChange) Text = sNewValue;
                bIgnoreChangeText = false;
            }
            base.OnLeave(e);
        }
        /// <summary>
        /// Text must parse as a decimal in the current culture and have at most iDecimalPlaces
        /// digits after the separator. A leading zero is allowed only as "0" or directly before the
        /// separator: "0,5" passes, while "05" and "00,5" fail.
        /// </summary>
        private bool IsMoneyText() {
            if (string.IsNullOrWhiteSpace(this.Text)) return true;

            decimal dValue;
            string sValue = this.Text;
            if (!Decimal.TryParse(sValue, out dValue)) return false;
            if (sValue.LastIndexOf(cDecimalsSeparator) != -1)
                if (sValue.Length - 1 - sValue.LastIndexOf(cDecimalsSeparator) > iDecimalPlaces) return false;

            if (sValue[0] == '0') {
                if (sValue.LastIndexOf(cDecimalsSeparator) != -1) {
                    if (sValue.LastIndexOf(cDecimalsSeparator) > 1)
                        return false;
                } else if (sValue.Length > 1)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Assigning Text re-enters OnTextChanged with the saved text. A selection setter that
        /// throws is ignored.
        /// </summary>
        private void SetTextLast() {
            this.Text = sTextLast;
            try {
                this.SelectionStart = iSelectionStart;
            } catch { }
            try {
                this.SelectionLength = iSelectionLength;
            } catch { }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Ilość miejsce po przecinku, domyślnie 2
        /// </summary>
        public int DecimalPlaces {
            get { return this.iDecimalPlaces; }
            set { this.iDecimalPlaces = value; }
        }
        /// <summary>
        /// Rodzaj znaku zastępującego przecinek, domyślnie ','
        /// </summary>
        public char DecimalsSeparator {
            get { return this.cDecimalsSeparator; }
            set { this.cDecimalsSeparator = value; }
        }
        /// <summary>
        /// Zwraca ilość w typie decimal
        /// </summary>
        public decimal Ilosc {
            get {
                // Goes through ConvertToDecimal, so text that does not parse in the current
                // culture throws.
                if (string.IsNullOrWhiteSpace(this.Text)) return 0;
                return ConvertToDecimal(this.Text);
            }
        }
        /// <summary>
        /// Czy dodaje zera w końcu liczby po przecinku, domyślnie 'true'
        /// </summary>
        public bool BAddZeros {
            get { return this.bAddZeros; }
            set { this.bAddZeros = value; }
        }
        #endregion


        #region Code from IDE

        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // TextBoxMeasure
            // 
            this.ResumeLayout(false);
        }

        #endregion


    }
}
