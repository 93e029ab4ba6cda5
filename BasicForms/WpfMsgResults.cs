/*
 * Shows a modal results window. ShowDialog builds it with captions for the language code and
 * writes a comment line. It then fills a rich text box from one pair of dictionaries, a list of
 * pairs, or both, and picks an error or info icon depending on whether any entry was marked as an
 * error. Each result line is coloured by its value, and the box is made read-only once filled. The
 * two save buttons ask for a folder, write the box's whole content as plain text or RTF under a
 * timestamped name, and report the outcome through WpfMsgBox using messages chosen by the language
 * code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace BasicForms;

public partial class WpfMsgResults : Window
{
    /// <summary>
    /// Static messages read by SaveFile; Tlumacz replaces them for each recognised language code.
    /// </summary>
    private static string saveFileSuccessInfo = "Plik został zapisany pomyślnie";
    private static string saveFileFailureInfo = "Wystąpił problem podczas zapisu pliku";

    private WpfMsgResults(string sJezyk)
    {
        InitializeComponent();

        // Captions and tooltips use XAML controls, so translation must follow InitializeComponent.
        Tlumacz(sJezyk);
    }

    private void Tlumacz(string sJezyk)
    {
        // Only EN, PL, NI, FR and HI are handled; any other code leaves the XAML captions in
        // place.
        if (sJezyk == "EN")
        {
            saveFileSuccessInfo = "The file has been saved successfully";
            saveFileFailureInfo = "There was a problem while saving the file";

            Title = "Results";
            txtClose.Text = "Close";

            btnSaveToTXT.ToolTip = "Save results as txt file";
            btnSaveToRTF.ToolTip = "Save results as rtf file";
        }
        else if (sJezyk == "PL")
        {
            saveFileSuccessInfo = "Plik został zapisany pomyślnie";
            saveFileFailureInfo = "Wystąpił problem podczas zapisu pliku";

            Title = "Wyniki";
            txtClose.Text = "Zamknij";

            btnSaveToTXT.ToolTip = "Zapisz wyniki do pliku txt";
            btnSaveToRTF.ToolTip = "Zapisz wyniki do pliku rtf";
        }
        else if (sJezyk == "NI")
        {
            saveFileSuccessInfo = "Die Datei wurde erfolgreich gespeichert";
            saveFileFailureInfo = "Beim Speichern der Datei ist ein Problem aufgetreten";

            Title = "Ergebnisse";
            txtClose.Text = "Schließen";

            btnSaveToTXT.ToolTip = "Speichern Sie die Ergebnisse als txt";
            btnSaveToRTF.ToolTip = "Speichern Sie die Ergebnisse als rtf";
        }
        else if (sJezyk == "FR")
        {
            saveFileSuccessInfo = "Le fichier a été enregistré avec succès";
            saveFileFailureInfo = "Un problème est survenu lors de l'enregistrement du fichier";

            Title = "Résultats";
            txtClose.Text = "Proche";

            btnSaveToTXT.ToolTip = "Enregistrer les résultats sous forme de fichier txt";
            btnSaveToRTF.ToolTip = "Enregistrer les résultats sous forme de fichier rtf";
        }
        else if (sJezyk == "HI")
        {
            saveFileSuccessInfo = "El archivo se ha guardado correctamente";
            saveFileFailureInfo = "Hubo un problema al guardar el archivo";

            Title = "Resultados";
            txtClose.Text = "Cerrar";

            btnSaveToTXT.ToolTip = "Guarde los resultados como archivo txt";
            btnSaveToRTF.ToolTip = "Guarde los resultados como archivo rtf";
        }
    }

    public static bool? ShowDialog(
        string napis,
        Brush kolor,
        string sJezyk,
        Dictionary<string, string> resultsEnum = null,
        Dictionary<string, string> resultsString = null,
        List<Dictionary<string, string>[]> resultsArray = null,
        Window owner = null)
    {
        var wnd = new WpfMsgResults(sJezyk);
        // Unlike WpfMsgBox, the only fallback owner here is MainWindow, and only when it is
        // loaded.
        Window effectiveOwner = owner ?? Application.Current?.MainWindow;
        if (effectiveOwner != null && effectiveOwner.IsLoaded)
            wnd.Owner = effectiveOwner;

        wnd.labKomentarz.Text = napis;
        // The brush is assigned as given, with no null check.
        wnd.labKomentarz.Foreground = kolor;

        bool error = false;

        // Load RichTextBox content (optional)
        if (resultsEnum != null || resultsString != null)
        {
            // Errors accumulate with |=, so one flagged entry in either source switches the icon
            // to error.
            error |= SetResultInfo(wnd, resultsEnum, resultsString, true);
        }


        if (resultsArray != null)
        {
            error |= SetResultInfo(wnd, resultsArray);
        }

        // Both side icons use the same image, error or info.
        string iconName = error ? "error.png" : "icon-info.png";
        var uri = new Uri($"pack://application:,,,/BasicForms;component/Resources/Icons/{iconName}", UriKind.Absolute);
        wnd.imgIconLeft.Source = new BitmapImage(uri);
        wnd.imgIconRight.Source = new BitmapImage(uri);

        return wnd.ShowDialog();
    }

    // --- Window drag from title bar ---
    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ButtonState == MouseButtonState.Pressed)
            DragMove();
    }

    // --- Close button ---
    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        // Every close reports false, so callers cannot tell a result from the return value.
        DialogResult = false; // false = plain Close, matching MessageBox flow
        Close();
    }

    // --- Reusable result formatter ---
    private static bool SetResultInfo(
        WpfMsgResults wnd,
        Dictionary<string, string> resultsString,
        Dictionary<string, string> errorString,
        bool disableRTB)
    {
        // Starts null; concatenating onto null yields just the appended text.
        string? tekst = null;
        Brush selectedBrush = Brushes.Green;

        bool globalError = false;

        // Either dictionary may be missing (ShowDialog passes them on when one is given); a missing
        // one counts as empty.
        int count = resultsString?.Count ?? 0;
        int errorCount = errorString?.Count ?? 0;

        // Entries of the two dictionaries are paired by position through ElementAt, not by key.
        for (int i = 0; i < count; i++)
        {
            var result = resultsString.ElementAt(i);
            tekst += $"{result.Key} - {result.Value}";

            // The paired value is appended with a newline. "ERROR" turns the line red and flags
            // the error, an empty value gives black, and anything else gives green.
            if (i < errorCount && errorCount != 0)
            {
                var error = errorString.ElementAt(i);

                if (result.Value == "ERROR")
                {
                    tekst += error.Value + Environment.NewLine;
                    selectedBrush = Brushes.Red;
                    globalError = true;
                }
                else if (string.IsNullOrEmpty(result.Value))
                {
                    tekst += error.Value + Environment.NewLine;
                    selectedBrush = Brushes.Black;
                }
                else
                {
                    tekst += error.Value + Environment.NewLine;
                    selectedBrush = Brushes.Green;
                }
            }

            // Entries beyond the second dictionary's count get no suffix and no newline, and they
            // reuse the brush left by the previous entry.
            wnd.resultTextBox.AppendText(tekst, selectedBrush);
            tekst = "";
        }

        // Only the single-pair path locks the box here; the list path locks it once after every
        // group is written.
        if (disableRTB)
            wnd.resultTextBox.IsReadOnly = true;

        return globalError;
    }

    private static bool SetResultInfo(
        WpfMsgResults wnd,
        List<Dictionary<string,string>[]> errorStringArray)
    {
        bool globalError = false;

        foreach (Dictionary<string,string>[] dictionary in errorStringArray)
        {
            // Each array must hold at least two dictionaries: index 0 supplies results and index 1
            // the paired texts.
            globalError |= SetResultInfo(wnd, dictionary[0], dictionary[1], false);
        }

        wnd.resultTextBox.IsReadOnly = true;
        return globalError;
    }

    private void btnSaveToTXT_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new WpfFolderDialog();

        // Show dialog
        if (dialog.ShowDialog(this) == true) // 'this' refers to the parent window
        {
            // Only a confirmed folder choice saves; the message box is owned by this window so it
            // opens over the results.
            var result = SaveFile(dialog.SelectedPath, false);
            _ = WpfMsgBox.ShowDialog(result, MessageBoxButton.OK, owner: this);
        }
    }

    private void btnSaveToRTF_Click(object sender, RoutedEventArgs e)
    {
        var dialog = new WpfFolderDialog();

        // Show dialog
        if (dialog.ShowDialog(this) == true) // 'this' refers to the parent window
        {
            var result = SaveFile(dialog.SelectedPath, true);
            _ = WpfMsgBox.ShowDialog(result, MessageBoxButton.OK, owner: this);
        }
    }

    private string SaveFile(string sSelectedFolder, bool isRtf)
    {
        try
        {
            // The name combines today's date and the current time, formatted separately, so two
            // saves within the same second share a name.
            var fileName = $"MergeLog_{DateTime.Today:dd_MM_yy}_{DateTime.Now:HH_mm_ss}" + (isRtf ? ".rtf" : ".txt");
            // An existing file with that name is replaced, because the stream opens with
            // FileMode.Create.
            string filePath = Path.Combine(sSelectedFolder, fileName);

            // The range spans the whole document, so every appended line and its colour are saved.
            var textRange = new TextRange(resultTextBox.Document.ContentStart, resultTextBox.Document.ContentEnd);
            using FileStream fileStream = new FileStream(filePath, FileMode.Create);

            textRange.Save(fileStream, isRtf ? DataFormats.Rtf : DataFormats.Text);
            return saveFileSuccessInfo;
        }
        catch
        {
            // Any exception, from the path, the stream or the save, returns the failure message
            // instead of propagating.
            return saveFileFailureInfo;
        }
    }
}
