/*
 * Tests the read-only swap, input filtering and formatting of the WinForms edit controls, and
 * checks the search panel, message box and wait windows, driving them through calls to Ui. Tests
 * that check visibility, timers or dialogs host the control in a Form they show. The filtering and
 * formatting tests use bare controls with no form. Every expected text assumes the pl-PL culture
 * that the constructor sets, with a comma for decimals and a dot between thousands.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BasicControls;
using BasicForms;
using WaitForms;
using Xunit;

public class ControlTests
{
    public ControlTests()
    {
        // xUnit builds a new instance for every test, so this runs before each one. Expected texts
        // such as "12.345,67" depend on it.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
    }

    [Fact]
    public void ReadOnlyControlsHideTheEditorAndShowTheValue()
    {
        using (var frm = new Form())
        {
            var cbx = new CheckBoxRO { Text = "Zgoda", Checked = true };
            var cmb = new ComboBoxRO();
            frm.Controls.Add(cbx);
            frm.Controls.Add(cmb);
            cmb.Items.Add("MariaDB");
            cmb.SelectedIndex = 0;
            // WinForms reports Visible as false while the parent form is hidden, so the form is
            // shown before any visibility is checked.
            frm.Show();

            cbx.ReadOnly = true;
            cmb.ReadOnly = true;
            // Single() requires exactly one BasicPanel and one TextBox among the form's controls.
            // Making the two editors read-only must therefore have added each of them next to the
            // editors.
            BasicPanel pnl = frm.Controls.OfType<BasicPanel>().Single();
            TextBox txt = frm.Controls.OfType<TextBox>().Single();
            // The cast reads Control's own Visible, whatever the derived type declares.
            Assert.False(((Control)cbx).Visible);
            Assert.True(pnl.Visible);
            Assert.Equal("Zgoda", pnl.TextPanel);
            Assert.False(((Control)cmb).Visible);
            Assert.True(txt.Visible && txt.ReadOnly);
            Assert.Equal("MariaDB", txt.Text);

            // Switching back must reverse the swap: the check box shows again and its panel hides.
            cbx.ReadOnly = false;
            Assert.True(((Control)cbx).Visible);
            Assert.False(pnl.Visible);
        }
    }

    [Fact]
    public void DigitBoxesKeepOnlyWhatTheirRuleAllows()
    {
        var num = new TextBoxNumeric();
        Ui.Type(num, "0");
        Ui.Type(num, "5");
        // Once a leading zero is typed, the next digit is refused and the text stays "0".
        Assert.Equal("0", num.Text);
        num.Text = "";
        Ui.Type(num, "1a2-3");
        // The letter and the dash are dropped, leaving the digits "123".
        Assert.Equal(123, num.Ilosc);

        var pct = new TextBoxPercent();
        Ui.Type(pct, "150");
        // The third digit is refused, so "150" ends as "15".
        Assert.Equal("15", pct.Text);

        var nip = new TextBoxNIP();
        Ui.Type(nip, "123-456-78-901");
        // The dashes are dropped and input stops at ten digits, so the eleventh digit, the final
        // 1, is lost.
        Assert.Equal("1234567890", nip.Text);

        var regon = new TextBoxREGON();
        Ui.Paste(regon, "REGON: 123 456 789");
        // A paste goes through the same filter, so only the nine digits remain.
        Assert.Equal("123456789", regon.Text);
    }

    [Fact]
    public void MoneyAndMeasureBoxesKeepTheirSeparators()
    {
        var money = new TextBoxMoney();
        Ui.Type(money, "12345,678");
        // The third decimal digit is refused and a dot is put between thousands: "12345,678"
        // becomes "12.345,67".
        Assert.Equal("12.345,67", money.Text);
        Assert.Equal(12345.67m, money.DKwota);
        // Delete takes the separator out of "0,5": the text goes back to what it was just before.
        money.Text = "";
        Ui.Type(money, "0,5");
        money.Select(1, 1);
        money.SelectedText = "";
        Assert.Equal("0,5", money.Text);

        var measure = new TextBoxMeasure();
        Ui.Paste(measure, "długość 1 234.5 m");
        // Letters and spaces are dropped, the dot is read as the decimal separator and two
        // decimals are padded. Unlike the money box, no thousands dot is added.
        Assert.Equal("1234,50", measure.Text);
        measure.Text = "";
        Ui.Type(measure, "0,5");
        measure.Select(1, 1);
        measure.SelectedText = "";
        Assert.Equal("0,5", measure.Text);
        // With '.' passed as the separator, "1.2345" is cut down to two decimals: "1.23".
        Assert.Equal("1.23", TextBoxMeasure.PrepareText("1.2345", 2, '.', true));
    }

    [Fact]
    public void PhoneBoxGroupsDigitsAndKeepsTheCaret()
    {
        var tel = new TextBoxPhone();
        Ui.Type(tel, "+48a123456789");
        // The plus sign and country code are kept, the letter is dropped and the remaining nine
        // digits are grouped in threes.
        Assert.Equal("+48 123 456 789", tel.Text);

        tel.Text = "123 456 789";
        tel.SelectionStart = 1;
        Ui.Type(tel, "0");
        // Typing 0 at caret 1 gives the digits 1023456789. These are regrouped into "102 345 678
        // 9", which moves every space.
        Assert.Equal("102 345 678 9", tel.Text);
        // The caret still lands right after the inserted 0, at index 2, with nothing selected.
        Assert.Equal(2, tel.SelectionStart);
        Assert.Equal(0, tel.SelectionLength);
    }

    [Fact]
    public void TimeBoxConvertsFractionsOfAnHour()
    {
        // Hours are padded to four digits and the fraction is turned into minutes: 0.1 h × 60 = 6
        // min, and 0.75 h gives 45 min.
        Assert.Equal("0002:06", TextBoxTime.ConvertToString(2.1m));
        Assert.Equal("0002:45", TextBoxTime.ConvertToString(2.75m));
        Assert.Equal("0000:20", TextBoxTime.ConvertToString(TextBoxTime.ConvertToDecimal("0000:20")));
        // The comma text "2,05" is read as 2.05 h, and 0.05 × 60 = 3 min gives "0002:03".
        // ValueDecimal keeps 2.05.
        var time = new TextBoxTime { ValueDecimalToString = "2,05" };
        Assert.Equal("0002:03", time.Text);
        Assert.Equal(2.05m, time.ValueDecimal);
    }

    [Fact]
    public void SearchPanelRaisesTheSearchAfterThePause()
    {
        using (var frm = new Form())
        {
            var sp = new SearchPanel();
            frm.Controls.Add(sp);
            frm.Show();
            int iWywolan = 0;
            sp.SearchEventHandler = (s, e) => iWywolan++;

            Ui.Type(sp.Controls.OfType<TextBox>().Single(), "abc");
            // The handler must not have run yet right after typing, and the change flag is still
            // false.
            Assert.False(sp.BSzukajZmiana);
            Ui.Pump(300);
            Assert.Equal(0, iWywolan);
            Assert.True(Ui.WaitFor(() => iWywolan > 0, 5000));
            Ui.Pump(200);
            // Over the whole wait the handler runs exactly once, so the three keystrokes lead to
            // one search and not three.
            Assert.Equal(1, iWywolan);
            Assert.Equal("abc", sp.SSzukajText);
            Assert.True(sp.BSzukajZmiana);
        }
    }

    [Fact]
    public void MessageBoxReturnsTheButtonPressed()
    {
        Ui.Press("Nie");
        // With "PL" the buttons carry Polish labels, and "Nie" maps to DialogResult.No.
        Assert.Equal(DialogResult.No, FrmMsgBox.ShowDialog("Kontynuować?", "Program", Color.Red, MessageBoxButtons.YesNo, MsgBoxIcon.Question, "PL"));
        Ui.Press("Close");
        // The two-argument overload with "EN" offers a Close button that yields OK.
        Assert.Equal(DialogResult.OK, FrmMsgBox.ShowDialog("Done.", "EN"));
    }

    [Fact]
    public void WaitFormsStartAndStop()
    {
        // OpenForms is copied with ToArray before Any runs. A form that opens or closes during the
        // check therefore cannot change the collection while it is being enumerated.
        Func<Func<Form, bool>, bool> otwarte = warunek => Application.OpenForms.Cast<Form>().ToArray().Any(warunek);
        FrmWait.StartWait("Proszę czekać");
        Assert.True(Ui.WaitFor(() => otwarte(f => f is FrmWait), 5000));
        FrmWait.StopWait();

        FrmWaitProgresSimple.StartWait(null, "Kopiowanie", 4);
        Assert.True(Ui.WaitFor(() => otwarte(f => f is FrmWaitProgresSimple), 5000));
        FrmWaitProgresSimple.SetValue(2);
        FrmWaitProgresSimple.StopWait();
        // Both wait windows must have left OpenForms after StopWait.
        Assert.True(Ui.WaitFor(() => !otwarte(f => f is FrmWait || f is FrmWaitProgresSimple), 5000));

        // The countdown window is released once closed, its timer with it.
        Form frmTime = null;
        Ui.OnDialog(f => { frmTime = f; Ui.Click(f, "Anuluj"); });
        FrmWaitProgresTime.StartWait(null, 1);
        Assert.True(frmTime.IsDisposed);
    }
}
