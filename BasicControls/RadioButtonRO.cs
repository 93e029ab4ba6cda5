/*
 * Shows a radio button that can switch to a read-only display. When ReadOnly is true, the button
 * hides itself and a BasicPanel in the same place shows its text with a "Radio" or "UnRadio"
 * image, depending on Checked. The panel is built in the constructor and then kept in step by
 * overrides that copy each changed property across. The ReadOnly setter calls SetControl, which
 * raises a guard flag, rebuilds the panel and hides whichever control does not apply.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Permissions;

namespace BasicControls
{
	[Description("RadioButtonRO")]
	public class RadioButtonRO : RadioButton
	{
		private BasicPanel pnlBasic;
		/// <summary>
		/// Chooses which control SetPanel and SetControl show.
		/// </summary>
		private bool bReadOnly;
		/// <summary>
		/// Raised only for the length of SetControl. Each override then returns before its base
		/// call, so the swap raises no events to subscribers.
		/// </summary>
		private bool bCancelMethod;

		private System.ComponentModel.IContainer components;

		public RadioButtonRO()
		{
			InitializeComponent();

			// Parent is null while constructing, so the panel gets its parent later from
			// OnParentChanged.
			pnlBasic = new BasicPanel();
			SetPanel();
		}

		public RadioButtonRO(System.ComponentModel.IContainer container)
		{
			InitializeComponent();

			// Lets the container dispose this control along with itself.
			container.Add(this);

			pnlBasic = new BasicPanel();
			SetPanel();
		}

		public bool ReadOnly
		{
			get { return bReadOnly; }
			set
			{
				// Repeating the current value does not rerun the swap.
				if (value != bReadOnly)
				{
					bReadOnly = value;
					SetControl();
				}
			}
		}

		/// <summary>
		/// Declared with new, so a Control or RadioButton reference still changes the button
		/// itself. While read-only, it reads and sets the panel.
		/// </summary>
		public new bool Visible {
			get
			{
				if (bReadOnly)
					return pnlBasic.Visible;
				else
					return base.Visible;
			}
			set
			{
				if (bReadOnly)
					pnlBasic.Visible = value;
				else
					base.Visible = value;
			}
		}

		private void SetPanel()
		{
			pnlBasic.Location = this.Location;
			pnlBasic.Size = this.Size;
			pnlBasic.Dock = this.Dock;
			pnlBasic.Anchor = this.Anchor;
			pnlBasic.Enabled = this.Enabled;
			pnlBasic.RightToLeft = this.RightToLeft;
			pnlBasic.FontPanel = this.Font;
			pnlBasic.ForeColorPanel = this.ForeColor;
			pnlBasic.BackColorPanel = this.BackColor;
			pnlBasic.TabStop = this.TabStop;
			pnlBasic.TabIndex = this.TabIndex;
			pnlBasic.Parent = this.Parent;
			pnlBasic.TextPanel = this.Text;

			// Visible exactly in read-only mode. The width then gains 20, which OnResize's plain
			// size copy does not keep.
			pnlBasic.Visible = bReadOnly;
			pnlBasic.Size = new Size(pnlBasic.Size.Width + 20, pnlBasic.Size.Height);

			ImageBoxChange();
		}

		private void SetControl()
		{
			bCancelMethod = true;
			SetPanel();
			// Follows SetPanel, so exactly one control is visible. The VisibleChanged raised here
			// is swallowed by the guard.
			base.Visible = !bReadOnly;
			bCancelMethod = false;
		}

		private void ImageBoxChange()
		{
			// Also called from OnCheckedChanged. When AutoCheck clears this button because another
			// in the same container was checked, the panel image follows.
			if (this.Checked)
				pnlBasic.SetImage("Radio");
			else
				pnlBasic.SetImage("UnRadio");
		}

		#region EVENTOS

		/// <summary>
		/// Each override follows one pattern: return while guarded, raise the base event, then copy
		/// the new value to the panel.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnLeave(e);

			ImageBoxChange();
		}

		protected override void OnEnter(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnEnter(e);

			ImageBoxChange();
		}

		protected override void OnCheckedChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnCheckedChanged(e);

			ImageBoxChange();
		}

		/// <summary>
		/// Only forwards the event. Panel visibility is handled by SetPanel and Visible.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnVisibleChanged(e);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnEnabledChanged(e);

			pnlBasic.Enabled = this.Enabled;
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnTextChanged(e);

			pnlBasic.TextPanel = this.Text;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnParentChanged(e);

			pnlBasic.Parent = this.Parent;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnFontChanged(e);

			pnlBasic.FontPanel = this.Font;
		}

		protected override void OnResize(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnResize(e);

			pnlBasic.Size = this.Size;
		}

		protected override void OnDockChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnDockChanged(e);

			pnlBasic.Dock = this.Dock;
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnRightToLeftChanged(e);

			pnlBasic.RightToLeft = this.RightToLeft;
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnLocationChanged(e);

			pnlBasic.Location = this.Location;
		}

		protected override void OnTabIndexChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnTabIndexChanged(e);

			pnlBasic.TabIndex = this.TabIndex;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnBackColorChanged(e);

			pnlBasic.BackColorPanel = this.BackColor;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnForeColorChanged(e);

			pnlBasic.ForeColorPanel = this.ForeColor;
		}

		#endregion

		/// <summary>
		/// Components are disposed only when disposing is true. The base call always runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		
		/// <summary>
		/// Empty designer layout block.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.ResumeLayout(false);
		}
	}
}
