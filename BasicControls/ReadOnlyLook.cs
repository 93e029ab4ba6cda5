using System.Windows;

namespace BasicControls;

/// <summary>
/// Wygląd elementu w trybie tylko-do-odczytu: element zostaje przygaszony do
/// <see cref="OPACITY_READ_ONLY"/>, a po powrocie do trybu normalnego odzyskuje
/// swoją pierwotną <c>Opacity</c>.
/// </summary>
public static class ReadOnlyLook
{
	/// <summary>
	/// <c>Opacity</c> elementu w trybie tylko-do-odczytu.
	/// </summary>
	public const double OPACITY_READ_ONLY = 0.4;

	/// <summary>
	/// Gasi <paramref name="element"/>, gdy <paramref name="bReadOnly"/>, i oddaje mu jego <c>Opacity</c> po
	/// powrocie do trybu normalnego.
	/// </summary>
	public static void Apply(UIElement element, bool bReadOnly)
	{
		if (element == null) return;

		// Zapamiętana przeźroczystość sprzed przygaszenia
		double dOpacityPrzed = (double)element.GetValue(OpacityPrzedProperty);
		if (bReadOnly)
		{
			// Tylko pierwsze przejście w readonly zapamiętuje pierwotną wartość; kolejne jej nie nadpisują.
			if (double.IsNaN(dOpacityPrzed)) element.SetValue(OpacityPrzedProperty, element.Opacity);
			element.Opacity = OPACITY_READ_ONLY;
		}
		else if (!double.IsNaN(dOpacityPrzed))
		{
			// Reached only after a dim; calling with false on an element never dimmed leaves its
			// Opacity alone. Example: 1.0 dimmed to 0.4 comes back to 1.0.
			element.Opacity = dOpacityPrzed;
			// Clearing returns the property to NaN, so the next dim saves the element's Opacity at
			// that moment.
			element.ClearValue(OpacityPrzedProperty);
		}
	}

	/// <summary><c>NaN</c> = brak zapamiętanej wartości, cokolwiek innego — zapamiętana <c>Opacity</c> elementu.</summary>
	private static readonly DependencyProperty OpacityPrzedProperty = DependencyProperty.RegisterAttached("OpacityPrzed", typeof(double), typeof(ReadOnlyLook), new PropertyMetadata(double.NaN));
}
