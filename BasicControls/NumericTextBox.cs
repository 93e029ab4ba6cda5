/*
 * A TextBox that accepts only digit strings with no leading zero, or empty text. Both typed input
 * and pastes build the text that would result and test it with IsValidResult. Typed input that
 * fails is rejected whole. A paste has the default command cancelled, is cut down by PrepareText
 * to its first run of digits, and is inserted by hand. Ilosc reads the text as an int.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BasicControls {
    public class NumericTextBox : TextBox {
        public NumericTextBox() {
            DataObject.AddPastingHandler(this, OnPaste);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
            e.Handled = !IsValidResult(GetProposedText(e.Text));
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e) {
            if(e.Key==Key.Space) {
                e.Handled=true;   // blokuj spację
            }
            base.OnPreviewKeyDown(e);
        }

        private void OnPaste(object sender,DataObjectPastingEventArgs e) {
            if(!e.DataObject.GetDataPresent(typeof(string))) {
                e.CancelCommand();
                return;
            }
            var sPaste=PrepareText((string)e.DataObject.GetData(typeof(string)));
            e.CancelCommand();

            int iPos=SelectionStart;
            var sNew=Text.Remove(SelectionStart,SelectionLength).Insert(iPos,sPaste);

            if(IsValidResult(sNew)) {
                Text=sNew;
                // The caret is put after the pasted digits. If the result is invalid, the paste is
                // dropped with nothing changed.
                SelectionStart=iPos+sPaste.Length;
            }
        }

        private string GetProposedText(string sInput) {
            return Text.Remove(SelectionStart,SelectionLength).Insert(SelectionStart,sInput);
        }

        private bool IsValidResult(string sText) {
            if(string.IsNullOrEmpty(sText)) {
                return true;
            }
            if(!Regex.IsMatch(sText,"^[0-9]+$")) {
                return false;
            }
            // For example, "05" is rejected, but a single "0" passes.
            if(sText.Length>1&&sText[0]=='0') {
                return false;
            }
            return true;
        }

        public static string PrepareText(string sText) {
            if(string.IsNullOrEmpty(sText)) {
                return "";
            }
            // For example, "a12b34" gives "12", and the later digits are dropped.
            var mt=Regex.Match(sText,"[0-9]+");
            if(!mt.Success) {
                return "";
            }
            return mt.Value;
        }

        public int Ilosc {
            get {
                int i;
                // Empty text, or a number too large for int, gives 0.
                if(!int.TryParse(Text,out i)) {
                    return 0;
                }
                return i;
            }
        }
    }
}
