using System.Drawing;
using System.Windows.Forms;
using IUDoom;

namespace InstallEngine;

/// <summary>
/// The last screen (the twin of FinishWindow): FrmError's message and Close button, with the
/// read-me, run-program and autostart choices. The read-me and autostart boxes are hidden unless
/// their flags allow them, and the matching properties also recheck those flags.
/// </summary>
public class FrmFinish : FrmError
{
    private readonly ClsUIData clsUIData;

    private CheckBox cbxPokazPlikReadMe;

    private CheckBox cbxUruchomProgram;

    private CheckBox cbxDodajProgramDoAutostart;

    public FrmFinish(string sText, string sJezyk, ClsUIData clsUIData) : base(sText, sJezyk, clsUIData)
    {
        this.clsUIData = clsUIData;
        cbxPokazPlikReadMe = AddCheckBox("cbxPokazPlikReadMe", "Show 'read me' file.", 0);
        cbxUruchomProgram = AddCheckBox("cbxUruchomProgram", "Run the program.", 1);
        cbxDodajProgramDoAutostart = AddCheckBox("cbxDodajProgramDoAutostart", "Add this program to autostart.", 2);
        ClientSize = new Size(ClientSize.Width, ClientSize.Height + 85);
        Text = "Finish";

        // teksty w zależności od wersji językowej
        if (sJezyk == "PL")
        {
            cbxPokazPlikReadMe.Text = "Pokaż plik 'czytaj mnie'.";
            cbxUruchomProgram.Text = "Uruchom program.";
            cbxDodajProgramDoAutostart.Text = "Dodaj program do autostart.";
        }
        else if (sJezyk == "NI")
        {
            cbxPokazPlikReadMe.Text = "Zeige die 'lies mich' Datei.";
            cbxUruchomProgram.Text = "Starten Sie das Programm.";
            cbxDodajProgramDoAutostart.Text = "Fügen Sie das Programm zum Autostart hinzu.";
        }
        else if (sJezyk == "FR")
        {
            cbxPokazPlikReadMe.Text = "Montrez le fichier 'Lisez - moi'.";
            cbxUruchomProgram.Text = "Démarrer le programme";
            cbxDodajProgramDoAutostart.Text = "Ajouter le programme pour démarrer automatiquement.";
        }
        else if (sJezyk == "HI")
        {
            cbxPokazPlikReadMe.Text = "Muestre el archivo 'Léame'.";
            cbxUruchomProgram.Text = "Comience el programa.";
            cbxDodajProgramDoAutostart.Text = "Agregue el programa al autoarranque.";
        }

        // A box shows only for "1", the one value its property counts.
        cbxPokazPlikReadMe.Visible = clsUIData.sPokazReadMeFile == "1";
        cbxDodajProgramDoAutostart.Visible = clsUIData.sDodajProgramDoAutostart == "1";
    }

    /// <summary>
    /// The boxes go, one under another, below the message as the form has laid it out.
    /// </summary>
    private CheckBox AddCheckBox(string sName, string sText, int iRow)
    {
        CheckBox cbx = new CheckBox
        {
            Location = new Point(40, labOpis.Bottom + 5 + iRow * 25),
            Name = sName,
            Size = new Size(420, 22),
            Text = sText
        };
        Controls.Add(cbx);
        return cbx;
    }

    public bool BShowReadMeFile => clsUIData.sPokazReadMeFile == "1" && cbxPokazPlikReadMe.Checked;

    public bool BAutostart => clsUIData.sDodajProgramDoAutostart == "1" && cbxDodajProgramDoAutostart.Checked;

    public bool BRunProgram => cbxUruchomProgram.Checked;
}
