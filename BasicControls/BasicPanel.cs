using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BasicControls
{
	/// <summary>
	/// The read-only look of CheckBoxRO and RadioButtonRO: a panel that draws, in the inactive style,
	/// the state glyph chosen by SetImage and the text beside it.
	/// </summary>
	[Description("BasicPanel")]
	public class BasicPanel : Panel
	{
		private const int I_GLYPH = 13;

		private string sImage = "UnChecked";
		private string sText;

		public BasicPanel()
		{
			this.DoubleBuffered = true;
		}

		public Font FontPanel
		{
			get { return this.Font; }
			set { this.Font = value; Invalidate(); }
		}

		public Color ForeColorPanel
		{
			get { return this.ForeColor; }
			set { this.ForeColor = value; Invalidate(); }
		}

		public Color BackColorPanel
		{
			get { return this.BackColor; }
			set { this.BackColor = value; Invalidate(); }
		}

		public string TextPanel
		{
			get { return sText; }
			set { sText = value; Invalidate(); }
		}

		/// <summary>
		/// "Checked" and "UnChecked" draw a check box, "Radio" and "UnRadio" a radio button.
		/// </summary>
		public void SetImage(string sKey)
		{
			sImage = sKey;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			ButtonState state = ButtonState.Inactive;
			if (sImage == "Checked" || sImage == "Radio")
				state |= ButtonState.Checked;

			Rectangle rGlyph = new Rectangle(0, (this.Height - I_GLYPH) / 2, I_GLYPH, I_GLYPH);
			if (sImage == "Radio" || sImage == "UnRadio")
				ControlPaint.DrawRadioButton(e.Graphics, rGlyph, state);
			else
				ControlPaint.DrawCheckBox(e.Graphics, rGlyph, state);

			Rectangle rText = new Rectangle(I_GLYPH + 4, 0, this.Width - I_GLYPH - 4, this.Height);
			TextRenderer.DrawText(e.Graphics, sText, this.Font, rText, this.ForeColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}
	}
}
