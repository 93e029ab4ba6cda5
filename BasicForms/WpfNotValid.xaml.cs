using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
namespace BasicForms;

/// <summary>
/// Widok okna komunikatu walidacji.
///  Wzorzec MVVM: Document map/description okna i kontrolek widoku (code-behind View)
/// </summary>
public partial class WpfNotValid : Window
{
    /// <summary>
    /// Inicjalizuje nowe okno walidacji.
    /// </summary>
    /// <param name="sText">
    /// Lista komunikatów, które zostaną wyświetlone w oknie walidacji.
    /// Wymagany jest parametr.
    /// </param>
    /// <param name="sJezyk">
    /// Kod języka interfejsu. Obsługiwane wartości:
    /// "PL", "EN", "NI", "FR", "HI".
    /// </param>
    public WpfNotValid(List<string> sText, string sJezyk = "PL")
    {
        InitializeComponent();
        // Must follow InitializeComponent, because txtClose exists only after it runs.
        Tlumacz(sJezyk);
        UstawText(sText);
        // Owner is set only once the main window is loaded, because WPF rejects an owner that has
        // not been shown yet. Without an owner, CenterOwner has no window to center on.
        Window? oOkno = Application.Current?.MainWindow;
        if (oOkno is not null && oOkno.IsLoaded )
        {
            Owner = oOkno;
        }
    }
    /// <summary>
    /// Ustawia teksty nagłówka okna i przycisku zamykającego zależnie od języka aplikacji.
    /// </summary>
    /// <param name="sJezyk">
    /// Kod języka interfejsu: "PL", "EN", "NI", "FR", "HI".
    /// </param>
    private void Tlumacz(string sJezyk)
    {
        // The comparison is exact and case-sensitive. Any other code keeps the Polish texts from
        // the XAML.
        if (sJezyk == "EN")
        {
            Title = "Attention!";
            txtClose.Text = "Close";
        }
        else if (sJezyk == "PL")
        {
            Title = "Uwaga!";
            txtClose.Text = "Zamknij";
        }
        else if (sJezyk == "NI")
        {
            Title = "Achtung!";
            txtClose.Text = "Schließen";
        }
        else if (sJezyk == "FR")
        {
            Title = "Attention !";
            txtClose.Text = "Fermer";
        }
        else if (sJezyk == "HI")
        {
            Title = "¡Precaución!";
            txtClose.Text = "Cerrar";
        }
    }

    /// <summary>
    /// Ustawia zawartość listy komentarzy w oknie walidacji.
    /// </summary>
    /// <param name="sText">
    /// Lista komunikatów wyświetlanych kolejno jako elementy listy.
    /// </param>
    private void UstawText(List<string> sText)
    {
        // The list is bound as given. A List sends no change notifications, so items added after
        // this are not displayed.
        icKomentarz.ItemsSource = sText;
    }

    /// <summary>
    /// Umożliwia przesunięcie okna chwytem za górny pasek tytułu.
    /// </summary>
    /// <param name="sender">Źródło zdarzenia.</param>
    /// <param name="e">Argumenty zdarzenia.</param>
    private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove throws unless the left button is held down.
        if (e.ButtonState == MouseButtonState.Pressed)
        { 
            DragMove(); 
        }
    }

    /// <summary>
    /// Obsługa przycisku Zamknij.
    /// </summary>
    /// <param name="sender">Źródło zdarzenia.</param>
    /// <param name="e">Argumenty zdarzenia.</param>
    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult is valid only when the window was opened with ShowDialog.
        DialogResult = false;
        Close();
    }
}
