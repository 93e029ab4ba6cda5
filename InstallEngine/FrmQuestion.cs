/*
 * Turns the inherited error dialog into a yes/no question. The existing btnClose is relabelled Yes
 * and moved left. A new No button takes btnClose's old place, size, font and anchor, and closes
 * the form with DialogResult.No. Button labels are translated for PL, NI, FR and HI. Any other
 * code keeps the English labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IUDoom;

namespace InstallEngine;

/// <summary>
/// Asks a question: FrmError's shape with Yes (its button, answering Yes) and No.
/// </summary>
public class FrmQuestion : FrmError
{
    private Button btnNie;

    public FrmQuestion(string sText, string sJezyk, ClsUIData clsUIData) : base(sText, sJezyk, clsUIData)
    {
        btnNie = new Button
        {
            Anchor = btnClose.Anchor,
            Font = btnClose.Font,
            Location = btnClose.Location,
            Name = "btnNie",
            Size = btnClose.Size,
            TabIndex = 2,
            Text = "No"
        };
        btnNie.Click += new EventHandler(btnNie_Click);
        // The shift is the button's width plus a 6-pixel gap. For example, a 75-wide Yes at Left
        // 400 moves to 319 and ends at 394, leaving 6 pixels before No at 400.
        btnClose.Location = new Point(btnClose.Left - btnClose.Width - 6, btnClose.Top);
        btnClose.Text = "Yes";
        Controls.Add(btnNie);
        // Pressing Esc clicks No, so Esc answers No.
        CancelButton = btnNie;
        Text = "Question";
        if (sJezyk == "PL")
        {
            btnClose.Text = "Tak";
            btnNie.Text = "Nie";
        }
        else if (sJezyk == "NI")
        {
            btnClose.Text = "Ja";
            btnNie.Text = "Nein";
        }
        else if (sJezyk == "FR")
        {
            btnClose.Text = "Oui";
            btnNie.Text = "Non";
        }
        else if (sJezyk == "HI")
        {
            btnClose.Text = "Sí";
            btnNie.Text = "No";
        }
    }

    private void btnNie_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.No;
        Close();
    }
}
