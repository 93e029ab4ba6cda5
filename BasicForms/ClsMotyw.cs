using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BasicForms
{
	/// <summary>
	/// Motywy kolorow programu: cztery motywy — granat, jasny szary, jasny
	/// niebieski oraz czarny. Stan motywu jest wspolny dla calego programu
	/// i nie jest nigdzie zapisywany.
	/// </summary>
	public static class ClsMotyw
	{
		/// <summary>Kody motywow.</summary>
		public const string GRANAT = "GRANAT";
		/// <summary>
		/// Codes are upper case; Normalizuj upper-cases input so lookups against these match.
		/// </summary>
		public const string JASNOSZARY = "JASNOSZARY";
		public const string JASNONIEBIESKI = "JASNONIEBIESKI";
		public const string CZARNY = "CZARNY";

		/// <summary>Nazwa pliku motywu.</summary>
		public const string Plik_MOTYW = "setup.the";

		/// <summary>Prefiks kluczy motywu w ResourceDictionary (Motyw.*).</summary>
		public const string PREFIKS = "Motyw.";

		/// <summary>Sufiks kluczy kolorow surowych (Motyw.{rola}.Kolor).</summary>
		public const string SUFIKS_KOLOR = ".Kolor";

		/// <summary>Klucz logo zaleznego od motywu w ResourceDictionary (Motyw.Logo).</summary>
		public const string KLUCZ_LOGO = PREFIKS + "Logo";

		/// <summary>
		/// Logotypy dobrane do tla motywu: GRANAT -> Przezroczyste_Biale_Czarny_Project;
		/// CZARNY -> Przezroczyste_Biale_Niebieski_Project; JASNOSZARY/JASNONIEBIESKI
		/// -> Przezroczyste_Granat_Czarny_Project.
		/// </summary>
		private const string STR_LOGO_BIALE = "pack://application:,,,/BasicForms;component/Resources/Logo/Przezroczyste_Biale_Czarny_Project_500.png";
		/// <summary>
		/// Used for both light themes; see Logo.
		/// </summary>
		private const string STR_LOGO_GRANAT = "pack://application:,,,/BasicForms;component/Resources/Logo/Przezroczyste_Granat_Czarny_Project_500.png";
		private const string STR_LOGO_NIEBIESKI = "pack://application:,,,/BasicForms;component/Resources/Logo/Przezroczyste_Biale_Niebieski_Project_500.png";

		/// <summary>Wszystkie motywy kolorow.</summary>
		public static readonly string[] Motywy = { GRANAT, JASNOSZARY, JASNONIEBIESKI, CZARNY };

		/// <summary>
		/// Paleta motywow. Kolejnosc wartosci rol odpowiada kolejnosci w Motywy:
		/// granat, jasny szary, jasny niebieski, czarny.
		/// </summary>
		private static readonly Dictionary<string, string[]> Paleta = new Dictionary<string, string[]>
		{
			// Tekst
			["Tekst"] = new[] { "#ECECEC", "#000000", "#000000", "#F1F1F1" },
			["TekstJasny"] = new[] { "#FFFFFF", "#000000", "#000000", "#FFFFFF" },
			["TekstPomocniczy"] = new[] { "#8FC7FF", "#5649B0", "#1B4F7A", "#B4AAF5" },
			["TekstPomocniczy2"] = new[] { "#BFD4FF", "#3A3A5C", "#1F3F5A", "#C8C8D8" },
			["TekstPomocniczy3"] = new[] { "#B3E2FF", "#5649B0", "#1B4F7A", "#B4AAF5" },
			["TekstOpis"] = new[] { "#B8C8E4", "#4A4A4A", "#3A4A58", "#BDBDBD" },
			["TekstSzary"] = new[] { "#7F8FA8", "#6C6C6C", "#5A6B78", "#8A8A8A" },
			["TekstWylaczony"] = new[] { "#6E9BD0", "#8A8A8A", "#7F95A6", "#6E6E6E" },
			["Akcent"] = new[] { "#7ED8FF", "#5649B0", "#1B65AD", "#9184EE" },
			["AkcentPostep"] = new[] { "#4FC3F7", "#5649B0", "#1B65AD", "#9184EE" },
			["Blekit"] = new[] { "#9CE4FF", "#3F3490", "#0F4C88", "#B4AAF5" },
			["Czerwien"] = new[] { "#FF6B6B", "#C00000", "#B00000", "#FF6B6B" },
			["Czerwien2"] = new[] { "#FF8A80", "#C62828", "#C62828", "#FF8A80" },
			["Ostrzezenie"] = new[] { "#FFD479", "#8A5A00", "#8A5A00", "#FFD479" },
			["Pomaranczowy"] = new[] { "#FFB74D", "#B85C00", "#B85C00", "#FFB74D" },
			["Zielony"] = new[] { "#8BC34A", "#2E7D32", "#2E7D32", "#8BC34A" },
			["Zielony2"] = new[] { "#7FE08A", "#2E7D32", "#2E7D32", "#7FE08A" },
			["Zielony3"] = new[] { "#6FCF97", "#1B7A3D", "#1B7A3D", "#6FCF97" },
			["Zielony4"] = new[] { "#3EC46D", "#1B7A3D", "#1B7A3D", "#3EC46D" },

			// Ramki
			["Ramka"] = new[] { "#091429", "#CCCEDB", "#8EAFC6", "#3F3F46" },
			["RamkaOkna"] = new[] { "#000080", "#BEBEBE", "#8EAFC6", "#3F3F46" },
			["RamkaOkna2"] = new[] { "#000050", "#BEBEBE", "#8EAFC6", "#3F3F46" },

			// Tlo
			["Korpus"] = new[] { "#003297", "#F7F7F7", "#C8DBE9", "#262626" },
			["Pasek"] = new[] { "#0E2B66", "#EEEEEE", "#A7C6DB", "#1C1C1C" },
			["PasekPrzyciskHover"] = new[] { "#2C3970", "#DADADA", "#94B6CD", "#3E3E42" },
			["Obramowanie"] = new[] { "#12306E", "#CCCEDB", "#9DB9CD", "#3F3F46" },
			["Separator"] = new[] { "#4A82D8", "#CCCEDB", "#9DB9CD", "#3F3F46" },

			// Przycisk
			["Przycisk"] = new[] { "#0E1444", "#FDFDFD", "#E4EEF4", "#333333" },
			["PrzyciskHover"] = new[] { "#16205E", "#E5E3F7", "#D0E3F1", "#3E3E42" },
			["PrzyciskHover2"] = new[] { "#22458C", "#E5E3F7", "#D0E3F1", "#3E3E42" },
			["PrzyciskWcisniety"] = new[] { "#060B24", "#CCC7EE", "#B8D0E2", "#1C1C1C" },

			// Pole
			["Pole"] = new[] { "#001B4D", "#FFFFFF", "#FDFDFE", "#333333" },
			["PoleLista"] = new[] { "#0A1E4A", "#F9F9F9", "#F7FAFC", "#282828" },

			// Wiersze siatki
			["WierszNaprzemienny"] = new[] { "#0C245A", "#F0F0F0", "#ECF3F8", "#2F2F2F" },
			["WierszJasny"] = new[] { "#2461BA", "#F9F9F9", "#F7FAFC", "#2D2D2D" },
			["WierszCiemny"] = new[] { "#123F82", "#EAEAEA", "#E4EEF4", "#262626" },

			// Podswietlenia
			["Podswietlenie"] = new[] { "#3576D4", "#CCC7EE", "#BCD9EF", "#5B51A6" },
			["ZaznaczenieTekstu"] = new[] { "#3E5CA8", "#ADD6FF", "#ADD6FF", "#264F78" },

			// Menu / naglowki
			["Menu"] = new[] { "#1B4FA8", "#F9F9F9", "#F7FAFC", "#282828" },
			["NaglowekHover"] = new[] { "#164080", "#E5E3F7", "#D0E3F1", "#3E3E42" },
			["Hover2"] = new[] { "#16306E", "#E5E3F7", "#D0E3F1", "#3E3E42" },
			["PasekPostepu"] = new[] { "#1F5FBF", "#B3ACE6", "#9CC4E4", "#5B51A6" }
		};

		/// <summary>
		/// Mapa kolor-&gt;rola dla kolorow motywu granatowego.
		/// </summary>
		public static readonly Dictionary<string, string> DawnyKolorNaRole = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{
			["#ECECEC"] = "Tekst",
			["#FFFFFF"] = "TekstJasny",
			["#8FC7FF"] = "TekstPomocniczy",
			["#BFD4FF"] = "TekstPomocniczy2",
			["#B3E2FF"] = "TekstPomocniczy3",
			["#B8C8E4"] = "TekstOpis",
			["#7F8FA8"] = "TekstSzary",
			["#6E9BD0"] = "TekstWylaczony",
			["#7ED8FF"] = "Akcent",
			["#4FC3F7"] = "AkcentPostep",
			["#FF6B6B"] = "Czerwien",
			["#FF8A80"] = "Czerwien2",
			["#FFD479"] = "Ostrzezenie",
			["#8BC34A"] = "Zielony",
			["#7FE08A"] = "Zielony2",
			["#091429"] = "Ramka",
			["#000080"] = "RamkaOkna",
			["#000050"] = "RamkaOkna2",
			["#003297"] = "Korpus",
			["#0E2B66"] = "Pasek",
			["#2C3970"] = "PasekPrzyciskHover",
			["#12306E"] = "Obramowanie",
			["#4A82D8"] = "Separator",
			["#0E1444"] = "Przycisk",
			["#16205E"] = "PrzyciskHover",
			["#060B24"] = "PrzyciskWcisniety",
			["#001B4D"] = "Pole",
			["#0A1E4A"] = "PoleLista",
			["#0C245A"] = "WierszNaprzemienny",
			["#2461BA"] = "WierszJasny",
			["#123F82"] = "WierszCiemny",
			["#3576D4"] = "Podswietlenie",
			["#3E5CA8"] = "ZaznaczenieTekstu",
			["#1B4FA8"] = "Menu",
			["#164080"] = "NaglowekHover",
			["#16306E"] = "Hover2",
			["#1F5FBF"] = "PasekPostepu"
		};

		/// <summary>Motyw obowiazujacy od startu; domyslnie granat.</summary>
		private static string sMotyw = GRANAT;

		/// <summary>
		/// Keyed by logo URI and also stores null, so a logo that failed once is not loaded again.
		/// Guarded by a lock because Logo can run on any thread.
		/// </summary>
		private static readonly Dictionary<string, ImageSource?> logoCache = new Dictionary<string, ImageSource?>();

		/// <summary>
		/// Obramowanie probki motywu. Zamrozony szary #7F7F7F — staly kolor,
		/// widoczny na kazdym motywie.
		/// </summary>
		private static readonly Brush PedzelObwodkiProbki = Zamroz(new SolidColorBrush(Color.FromRgb(0x7F, 0x7F, 0x7F)));

		/// <summary>Zglaszane po zmianie motywu.</summary>
		public static event EventHandler? MotywZmieniony;

		/// <summary>
		/// Aktywny motyw jako jeden z kodow Motywy.
		/// </summary>
		public static string SMotyw => sMotyw;

		/// <summary>
		/// Czy aktywny motyw jest jasny (jasny szary lub jasny niebieski).
		/// </summary>
		public static bool BJasny => JestJasny(sMotyw);

		/// <summary>Czy podany motyw jest jasny (jasny szary lub jasny niebieski).</summary>
		public static bool JestJasny(string? sKod)
		{
			// Null or an unknown code counts as dark.
			return sKod == JASNOSZARY || sKod == JASNONIEBIESKI;
		}

		/// <summary>Role dostepne w motywach.</summary>
		public static IEnumerable<string> Role => Paleta.Keys;

		/// <summary>
		/// Sprowadza nieznany kod do granatu (motyw domyslny).
		/// </summary>
		public static string Normalizuj(string? sKod)
		{
			if (string.IsNullOrWhiteSpace(sKod))
			{
				return GRANAT;
			}

			// " czarny " becomes "CZARNY"; anything not in Motywy falls back to GRANAT.
			string s = sKod.Trim().ToUpperInvariant();
			if (Array.IndexOf(Motywy, s) < 0)
			{
				return GRANAT;
			}

			return s;
		}

		/// <summary>
		/// Wlacza motyw (bez zapisu) i wpisuje go do ResourceDictionary
		/// Application.Current, po czym zglasza MotywZmieniony.
		/// </summary>
		public static void Zastosuj(string? sKod)
		{
			// Set before the resources are written and before the event, so handlers reading
			// SMotyw see the new code.
			sMotyw = Normalizuj(sKod);
			Application? app = Application.Current;
			// Without a running Application only the code changes; the event is still raised.
			if (app != null)
			{
				if (app.Dispatcher.CheckAccess())
				{
					WpiszDoZasobow(app.Resources, sMotyw);
				}
				else
				{
					// Zastosuj moze byc wywolane z innego watku niz watek UI.
					app.Dispatcher.Invoke(() => WpiszDoZasobow(app.Resources, sMotyw));
				}
			}

			// Raised on the calling thread, not marshalled to the UI thread. Dispatcher.Invoke is
			// synchronous, so the resources are already updated.
			MotywZmieniony?.Invoke(null, EventArgs.Empty);
		}

		/// <summary>Wpisuje pedzle i kolory rol motywu oraz jego logo do slownika zasobow.</summary>
		public static void WpiszDoZasobow(ResourceDictionary rd, string? sKod)
		{
			// Normalizuj guarantees a code from Motywy, so iIdx is never -1.
			int iIdx = Array.IndexOf(Motywy, Normalizuj(sKod));
			foreach (KeyValuePair<string, string[]> oPara in Paleta)
			{
				// Dwa klucze na role: zamrozony SolidColorBrush i surowy Color.
				Color oKolor = (Color)ColorConverter.ConvertFromString(oPara.Value[iIdx]);
				SolidColorBrush oPedzel = new SolidColorBrush(oKolor);
				oPedzel.Freeze();
				// For role "Tekst" this writes "Motyw.Tekst" (brush) and "Motyw.Tekst.Kolor"
				// (Color).
				rd[PREFIKS + oPara.Key] = oPedzel;
				rd[PREFIKS + oPara.Key + SUFIKS_KOLOR] = oKolor;
			}

			ImageSource? imLogo = Logo(sKod);
			// If the logo cannot be loaded, any earlier Motyw.Logo entry stays in the dictionary.
			if (imLogo != null)
			{
				rd[KLUCZ_LOGO] = imLogo;
			}
		}

		/// <summary>
		/// Kolor roli w aktywnym motywie.
		/// </summary>
		public static Color Kolor(string sRola)
		{
			return Kolor(sRola, sMotyw);
		}

		/// <summary>Kolor roli w podanym motywie.</summary>
		public static Color Kolor(string sRola, string? sKod)
		{
			// Role names are matched case-sensitively; an unknown role throws rather than falling
			// back.
			if (!Paleta.TryGetValue(sRola, out string[]? szWartosci))
			{
				throw new ArgumentException("Nieznana rola motywu: " + sRola);
			}

			int iIdx = Array.IndexOf(Motywy, Normalizuj(sKod));
			return (Color)ColorConverter.ConvertFromString(szWartosci[iIdx]);
		}

		/// <summary>
		/// Zamrozony pedzel roli w aktywnym motywie.
		/// </summary>
		public static Brush Pedzel(string sRola)
		{
			// A new brush on every call; it does not follow later theme changes, unlike Klucz with
			// SetResourceReference.
			SolidColorBrush oPedzel = new SolidColorBrush(Kolor(sRola));
			oPedzel.Freeze();
			return oPedzel;
		}

		/// <summary>
		/// Klucz ResourceDictionary roli (np. dla SetResourceReference).
		/// </summary>
		public static string Klucz(string sRola)
		{
			return PREFIKS + sRola;
		}

		/// <summary>
		/// Logotyp dla motywu: jasne motywy -> granat; czarny -> bialy na niebieskim;
		/// granat -> bialy.
		/// </summary>
		public static ImageSource? Logo(string? sKod)
		{
			string sK = Normalizuj(sKod);
			// GRANAT and any unknown code use the white logo.
			string sUri = JestJasny(sK) ? STR_LOGO_GRANAT : sK == CZARNY ? STR_LOGO_NIEBIESKI : STR_LOGO_BIALE;
			lock (logoCache)
			{
				if (logoCache.TryGetValue(sUri, out ImageSource? imWczesniej))
				{
					return imWczesniej;
				}

				try
				{
					BitmapImage bmp = new BitmapImage();
					bmp.BeginInit();
					bmp.UriSource = new Uri(sUri, UriKind.Absolute);
					bmp.CacheOption = BitmapCacheOption.OnLoad;
					bmp.EndInit();
					bmp.Freeze();
					imWczesniej = bmp;
				}
				catch (Exception)
				{
					imWczesniej = null;
				}

				logoCache[sUri] = imWczesniej;
				return imWczesniej;
			}
		}

		/// <summary>
		/// Nazwa motywu w podanym jezyku (PL, NI, FR, HI; domyslnie angielski).
		/// </summary>
		public static string Nazwa(string? sKod, string sJezyk)
		{
			string sK = Normalizuj(sKod);
			// Null or empty language means English; an unrecognised code also falls to the English
			// default.
			switch (NormalizujJezyk(sJezyk))
			{
				case "PL": return sK switch
				{
					JASNOSZARY => "Poranna mgła",
					JASNONIEBIESKI => "Letnie niebo",
					CZARNY => "Nocny grafit",
					_ => "Głębia oceanu"
				};
				case "NI": return sK switch
				{
					JASNOSZARY => "Morgennebel",
					JASNONIEBIESKI => "Sommerhimmel",
					CZARNY => "Nachtgraphit",
					_ => "Meerestiefe"
				};
				case "FR": return sK switch
				{
					JASNOSZARY => "Brume matinale",
					JASNONIEBIESKI => "Ciel d'été",
					CZARNY => "Graphite nocturne",
					_ => "Océan profond"
				};
				case "HI": return sK switch
				{
					JASNOSZARY => "Niebla matinal",
					JASNONIEBIESKI => "Cielo de verano",
					CZARNY => "Grafito nocturno",
					_ => "Océano profundo"
				};
				default: return sK switch
				{
					JASNOSZARY => "Morning Mist",
					JASNONIEBIESKI => "Summer Sky",
					CZARNY => "Night Graphite",
					_ => "Ocean Depths"
				};
			}
		}

		/// <summary>
		/// Probka motywu dla panelu wyboru: pasek i korpus w kolorach motywu,
		/// na korpusie kreska w kolorze tekstu.
		/// </summary>
		public static FrameworkElement Probka(string? sKod, double dSzer, double dWys)
		{
			string sK = Normalizuj(sKod);
			// Height 14 gives round(4.2) = 4 px for the bar; never below 3 px. The body row takes
			// the rest.
			double dPasek = Math.Max(3, Math.Round(dWys * 0.3));
			Grid oGrid = new Grid { SnapsToDevicePixels = true };
			oGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(dPasek) });
			oGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

			Border oPasek = new Border { Background = PedzelMotywu("Pasek", sK) };
			Border oKorpus = new Border { Background = PedzelMotywu("Korpus", sK) };
			// Below 12 px there is no text line. For 20x14 the line is max(1, round(14/12)) = 1 px
			// high, with margins round(3.6) = 4 left and round(6) = 6 right.
			if (dWys >= 12)
			{
				oKorpus.Child = new Border
				{
					Background = PedzelMotywu("Tekst", sK),
					Height = Math.Max(1, Math.Round(dWys / 12)),
					Margin = new Thickness(Math.Round(dSzer * 0.18), 0, Math.Round(dSzer * 0.3), 0),
					VerticalAlignment = System.Windows.VerticalAlignment.Center
				};
			}
			Grid.SetRow(oKorpus, 1);

			oGrid.Children.Add(oPasek);
			oGrid.Children.Add(oKorpus);
			Border oRamka = new Border {
				Width = dSzer,
				Height = dWys,
				BorderBrush = PedzelObwodkiProbki,
				BorderThickness = new Thickness(1),
				SnapsToDevicePixels = true,
				Child = oGrid,
				Tag = sK
			};
			return oRamka;
		}

		/// <summary>
		/// Wyroznia wybrany motyw obramowaniem w kolorze akcentu (SetResourceReference);
		/// cofniecie do wartosci bazowej to ClearValue.
		/// </summary>
		public static void ZaznaczWybrany(Control? ctl, bool bWybrany)
		{
			if (ctl == null)
			{
				return;
			}

			if (bWybrany)
			{
				// A resource reference, so the border follows later Zastosuj calls that rewrite
				// Motyw.Akcent.
				ctl.SetResourceReference(Control.BorderBrushProperty, Klucz("Akcent"));
				ctl.BorderThickness = new Thickness(2);
			}
			else
			{
				// ClearValue brings back the style or default values rather than setting explicit
				// ones.
				ctl.ClearValue(Control.BorderBrushProperty);
				ctl.ClearValue(Control.BorderThicknessProperty);
			}
		}

		/// <summary>
		/// Zamrozony pedzel koloru roli dla podanego motywu (probki).
		/// </summary>
		private static Brush PedzelMotywu(string sRola, string sKod)
		{
			return Zamroz(new SolidColorBrush(Kolor(sRola, sKod)));
		}

		private static Brush Zamroz(SolidColorBrush br)
		{
			br.Freeze();
			return br;
		}

		/// <summary>
		/// Napis "Motyw" w podanym jezyku.
		/// </summary>
		public static string NapisMotyw(string sJezyk)
		{
			switch (NormalizujJezyk(sJezyk))
			{
				case "PL": return "Motyw";
				case "NI": return "Design";
				case "FR": return "Thème";
				case "HI": return "Tema";
				default: return "Theme";
			}
		}

		private static string NormalizujJezyk(string sJezyk)
		{
			return string.IsNullOrEmpty(sJezyk) ? "EN" : sJezyk.Trim().ToUpperInvariant();
		}

		/// <summary>
		/// Wypelnia rozwijane pole wyboru motywow probkami motywu i lokalna nazwa,
		/// zaznaczajac motyw wybrany.
		/// </summary>
		public static void WypelnijCombo(System.Windows.Controls.ComboBox? cmb, string sJezyk, string? sKodWybrany)
		{
			if (cmb == null)
			{
				return;
			}

			string sWybrany = Normalizuj(sKodWybrany);
			// Set before Items.Clear and SelectedItem, which can raise SelectionChanged; handlers
			// use TrwaWypelnianie to ignore those events.
			cmbWypelniane = cmb;
			try
			{
				cmb.Items.Clear();
				foreach (string sKod in Motywy)
				{
					StackPanel oPanel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
					FrameworkElement oProbka = ClsMotyw.Probka(sKod, 20, 14);
					oProbka.Margin = new Thickness(0, 0, 6, 0);
					oProbka.VerticalAlignment = System.Windows.VerticalAlignment.Center;
					oPanel.Children.Add(oProbka);
					oPanel.Children.Add(new System.Windows.Controls.TextBlock { Text = Nazwa(sKod, sJezyk), VerticalAlignment = System.Windows.VerticalAlignment.Center });
					System.Windows.Controls.ComboBoxItem oItem = new System.Windows.Controls.ComboBoxItem { Content = oPanel, Tag = sKod };
					cmb.Items.Add(oItem);
					// An unknown or null selected code was normalised to GRANAT, so one item is
					// always selected.
					if (sKod == sWybrany)
					{
						cmb.SelectedItem = oItem;
					}
				}
			}
			finally
			{
				// Reset in finally so an exception does not leave the combo marked as being
				// filled.
				cmbWypelniane = null;
			}
		}

		// ComboBox aktualnie wypelniany przez WypelnijCombo; pozwala odroznic
		// programowe SelectionChanged od wyboru uzytkownika.
		[ThreadStatic]
		private static System.Windows.Controls.ComboBox? cmbWypelniane;

		/// <summary>
		/// Czy ComboBox jest w trakcie programowego wypelniania przez WypelnijCombo.
		/// </summary>
		public static bool TrwaWypelnianie(System.Windows.Controls.ComboBox? cmb)
		{
			return cmb != null && cmb == cmbWypelniane;
		}

		/// <summary>Kod (Tag) pozycji aktualnie wybranej w comboboksie motywow.</summary>
		public static string? WybranyWCombo(System.Windows.Controls.ComboBox? cmb)
		{
			if (cmb != null && cmb.SelectedItem is System.Windows.Controls.ComboBoxItem oItem)
			{
				return oItem.Tag as string;
			}

			return null;
		}
	}
}
