using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BasicControls {
    /// <summary>
    /// Drop-down of installed font families, each name drawn in its own face. The first item is
    /// empty, so no font can be chosen.
    /// </summary>
    [Description("ComboBoxFontFamilyRO")]
    public class ComboBoxFontFamilyRO : ComboBoxRO {
        public ComboBoxFontFamilyRO() {
            Init();
        }

        public ComboBoxFontFamilyRO(IContainer container) : base(container) {
            Init();
        }

        /// <summary>
        /// Families without a regular style are left out, because OnDrawItem always builds a
        /// regular font.
        /// </summary>
        private void Init() {
            try {
                DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
                DrawItem += new DrawItemEventHandler(OnDrawItem);

                Items.Clear();
                Items.Add(string.Empty);
                foreach (FontFamily f in FontFamily.Families)
                    if (f.IsStyleAvailable(FontStyle.Regular))
                        Items.Add(f.Name);

            } catch { }
        }

        protected virtual void OnDrawItem(object sender, DrawItemEventArgs e) {
            try {
                // The row's background, highlighted when selected, is painted first.
                e.DrawBackground();
                // utworzenie czcionki dla danego itema
                string sItem = Items[e.Index].ToString();
                // A row index of -1 or a name that cannot form a family throws here, and the catch
                // leaves that row's text undrawn. The font is released after each row.
                using (FontFamily ffItem = new FontFamily(sItem))
                using (Font fItem = new Font(ffItem, 12, FontStyle.Regular, GraphicsUnit.Pixel)) {
                    Brush b = (e.State & DrawItemState.Selected) != 0 ? SystemBrushes.HighlightText : Brushes.Black;

                    // rysowanie itema
                    e.Graphics.DrawString(sItem, fItem, b, e.Bounds);
                }
                e.DrawFocusRectangle();
            } catch { }
        }
    }
}
