using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace BasicForms;

/// <summary>
/// Umożliwia ustawianie jednoliniowego tekstu i ikony przycisków WPF
/// w trybie kontroler–widok.
/// </summary>
public static class WpfPrzyciskHelper
{
    /// <summary>
    /// Ustawia jednoliniowy tekst przycisku.
    /// </summary>
    /// <param name="btn">Docelowy przycisk.</param>
    /// <param name="sTekst">Tekst do ustawienia.</param>
    public static void UstawTekst(Button btn, string sTekst)
    {
        // Null arguments are ignored without any error.
        if (btn is null || sTekst is null) 
            return;
        // Content that is not a panel is replaced by the text, so any previous content is
        // discarded.
        if (btn.Content is not Panel oPanel)
        {
            btn.Content = sTekst;
            return;
        }
        // Only direct children are searched, and only the first TextBlock receives the text.
        foreach (UIElement oElement in oPanel.Children)
        {
            if (oElement is TextBlock oTekst)
            {
                oTekst.Text = sTekst;
                return;
            }
        }
        // A panel with no TextBlock shows the text as a tooltip instead.
        btn.ToolTip = sTekst;
    }
    /// <summary>
    /// Pobiera tekst aktualnie ustawiony dla przycisku.
    /// </summary>
    /// <param name="btn">Przycisk, z którego odczytywany jest tekst.</param>
    /// <returns>Jednoliniowy tekst przycisku lub pusty ciąg.</returns>
    public static string PobierzTekst(Button btn)
    {
        if (btn is null)
            return "";
        // For non-string content, this returns the object's ToString result.
        if (btn.Content is not Panel oPanel)
            return btn.Content?.ToString() ?? "";
        foreach (UIElement oElement in oPanel.Children)
        {
            if (oElement is TextBlock oTekst)
                return oTekst.Text;
        }
        // Text placed in the tooltip by UstawTekst is not read back here.
        return "";
    }
    /// <summary>
    /// Ustawia ikonę w kontrolce Image (jeśli istnieje w strukturze przycisku).
    /// </summary>
    /// <param name="btn">Docelowy przycisk.</param>
    /// <param name="ikona">Źródło obrazu do ustawienia.</param>
    public static void UstawIkone(Button btn, ImageSource ikona)
    { 
        if (btn is null || ikona is null) 
            return;
        // Without a panel there is no Image to fill, so the icon is dropped.
        if (btn.Content is not Panel oPanel) 
            return;
        foreach (UIElement oElement in oPanel.Children)
        {
            if (oElement is Image oObraz)
            {
                oObraz.Source = ikona;
                return;
            }
        }
    }
    /// <summary>
    /// Tryb pomocniczy: komenda "Zamknij" – ustawia tekst przycisku i opcjonalnie
    /// ikonę pobraną z zasobu o podanym kluczu.
    /// </summary>
    /// <param name="btn">Docelowy przycisk.</param>
    /// <param name="sTekstZamknij">jednoliniowy tekst "Zamknij" na przycisku z języka systemu</param>
    /// <param name="sKluczZasobuIkony">Opcjonalny klucz zasobu ikony.</param>
    public static void UstawJakoZamknij(Button btn, string sTekstZamknij, string? sKluczZasobuIkony = null)
    {
        UstawTekst(btn, sTekstZamknij);

        // The text is set even when no icon key is given.
        if (string.IsNullOrEmpty(sKluczZasobuIkony))
            return;

        if (btn is null)
            return;

        // A missing key, or a resource that is not an ImageSource, leaves the icon unchanged.
        if (btn.TryFindResource(sKluczZasobuIkony) is ImageSource oZrodlo)
        {
            UstawIkone(btn, oZrodlo);
        }
    }



}
public enum DialogStartFolderMode
{
    Fixed,
    LastUsed
}
