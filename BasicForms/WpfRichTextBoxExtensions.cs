using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace BasicForms;

public static class WpfRichTextBoxExtensions
{
    /// <summary>
    /// Appends the text at the end of the box, in the given colour.
    /// </summary>
    public static void AppendText(this RichTextBox box, string sText, Brush brush)
    {
        TextRange range = new TextRange(box.Document.ContentEnd, box.Document.ContentEnd) { Text = sText };
        range.ApplyPropertyValue(TextElement.ForegroundProperty, brush);
    }
}
