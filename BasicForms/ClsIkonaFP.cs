using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BasicForms
{
	/// <summary>
	/// Ikona programu nadawana oknom, gdy ich wlasciwosc Icon nie zostala ustawiona.
	/// Wczytywana raz i zamrazana, co pozwala dzielic ja miedzy wszystkie okna.
	/// </summary>
	public static class ClsIkonaFP
	{
		private const string STR_URI = "pack://application:,,,/BasicForms;component/Resources/Icons/fp_icon.png";

		private static ImageSource? ikona;

		/// <summary>Zamrozona ikona programu; null, gdy nie udalo sie jej wczytac.</summary>
		public static ImageSource? Ikona
		{
			get
			{
				// Only a successful load is kept; after a failure this returns null and the next
				// read tries to load again.
				if (ikona != null)
				{
					return ikona;
				}

				try
				{
					BitmapImage bmp = new BitmapImage();
					bmp.BeginInit();
					bmp.UriSource = new Uri(STR_URI, UriKind.Absolute);
					bmp.CacheOption = BitmapCacheOption.OnLoad;
					bmp.EndInit();
					// Frozen, so one instance can be assigned to windows on any thread.
					bmp.Freeze();
					ikona = bmp;
				}
				catch (Exception)
				{
					return null;
				}

				return ikona;
			}
		}

		/// <summary>
		/// Nadaje oknu ikone programu. Nie nadpisuje ikony ustawionej przez
		/// wywolujacy kod, a takze nie robi nic, gdy ikona nie zostala wczytana.
		/// </summary>
		public static void Podepnij(Window? window)
		{
			if (window == null)
			{
				return;
			}

			// An icon already set by the caller is left in place.
			if (window.Icon != null)
			{
				return;
			}

			ImageSource? ikona = Ikona;
			if (ikona != null)
			{
				window.Icon = ikona;
			}
		}
	}
}
