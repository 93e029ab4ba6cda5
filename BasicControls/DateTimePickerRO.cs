/*
 * Shows a date picker that can switch to a read-only display. When ReadOnly is true, the picker
 * hides itself and a read-only TextBox shows its value as text. The text box is created in the
 * constructor and kept in place by the property-change overrides, and its text is refreshed on
 * enter, leave and ValueChanged. Unlike the simple swap, a separate visibility flag keeps a
 * control hidden by the caller from reappearing when ReadOnly is toggled. SetControl raises the
 * guard flag so the overrides do nothing while it swaps the two controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BasicControls
{
	[Description("DateTimePickerRO")]
	public class DateTimePickerRO : DateTimePicker
	{
		private TextBox txtTextBox;
		private bool bReadOnly;
		/// <summary>
		/// True only during SetControl. Overrides return at once, so events raised by the swap are
		/// not passed to subscribers.
		/// </summary>
		private bool bCancelMethod;
		/// <summary>
		/// The visibility asked for through Visible; the swap shows one of the two only when true.
		/// </summary>
		private bool bVisible = true;

		private System.ComponentModel.IContainer components;

		public DateTimePickerRO()
		{
			InitializeComponent();

			txtTextBox = new TextBox();
			// The picker has no parent yet, so the text box stays without a parent until
			// OnParentChanged.
			SetTextBox();
		}

		public DateTimePickerRO(System.ComponentModel.IContainer container)
		{
			InitializeComponent();

			container.Add(this);

			txtTextBox = new TextBox();
			SetTextBox();
		}

		public bool ReadOnly
		{
			get { return bReadOnly; }
			set
			{
				// Only a real change runs SetControl.
				if (value != bReadOnly)
				{
					bReadOnly = value;
					SetControl();
				}
			}
		}

		/// <summary>
		/// Declared with new, so it applies only through a DateTimePickerRO reference.
		/// </summary>
		public new bool Visible {
			get
			{
				if (bReadOnly)
					return txtTextBox.Visible;
				else
					return base.Visible;
			}
			set
			{
				// Stored before branching. For example, Visible = false then ReadOnly = true:
				// SetTextBox hides the text box and SetControl keeps the picker hidden, so neither
				// control appears.
				bVisible = value;
				if (bReadOnly)
					txtTextBox.Visible = value;
				else
					base.Visible = value;
			}
		}

		private void SetTextBox()
		{
			txtTextBox.ReadOnly = true;
			txtTextBox.Location = this.Location;
			txtTextBox.Size = this.Size;
			txtTextBox.Dock = this.Dock;
			txtTextBox.Anchor = this.Anchor;
			txtTextBox.Enabled = this.Enabled;
			txtTextBox.RightToLeft = this.RightToLeft;
			txtTextBox.Font = this.Font;
			txtTextBox.TabStop = this.TabStop;
			txtTextBox.TabIndex = this.TabIndex;
			txtTextBox.Parent = this.Parent;

			txtTextBox.Visible = bReadOnly && bVisible;

			TextBoxTextChange();
		}

		private void SetControl()
		{
			bCancelMethod = true;
			SetTextBox();
			// Exactly one control is shown when bVisible is true, and none when it is false.
			base.Visible = !bReadOnly && bVisible;
			bCancelMethod = false;
		}

		private void TextBoxTextChange()
		{
			// With ShowCheckBox on and its box cleared, the text box is emptied rather than
			// showing a date.
			bool bShowValue = true;

			if (this.ShowCheckBox && !this.Checked)
				bShowValue = false;

			if (bShowValue)
			{
				// Only a Custom format containing ':' is treated as including a time. Every other
				// format, Time included, gets the date-only pattern. In .NET patterns, ':' is
				// written as the culture's time separator.
				if (this.Format == DateTimePickerFormat.Custom && this.CustomFormat.IndexOf(":") > -1)
					txtTextBox.Text = this.Value.ToString("yyyy-MM-dd HH:mm:ss");
				else
					txtTextBox.Text = this.Value.ToString("yyyy-MM-dd");
			}
			else
				txtTextBox.Text = "";
		}

		#region EVENTOS

		/// <summary>
		/// Each override follows one pattern: return while guarded, raise the base event, then
		/// mirror the change onto the text box.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnLeave(e);

			TextBoxTextChange();
		}

		protected override void OnEnter(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnEnter(e);

			TextBoxTextChange();
		}

		/// <summary>
		/// Keeps the shown text current while the picker itself may be hidden.
		/// </summary>
		protected override void OnValueChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnValueChanged(e);

			TextBoxTextChange();
		}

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

			txtTextBox.Enabled = this.Enabled;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnParentChanged(e);

			txtTextBox.Parent = this.Parent;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnFontChanged(e);

			txtTextBox.Font = this.Font;
		}

		protected override void OnResize(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnResize(e);

			txtTextBox.Size = this.Size;
		}

		protected override void OnDockChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnDockChanged(e);

			txtTextBox.Dock = this.Dock;
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnRightToLeftChanged(e);

			txtTextBox.RightToLeft = this.RightToLeft;
		}

		protected override void OnLocationChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;
			
			base.OnLocationChanged(e);
			
			txtTextBox.Location = this.Location;
		}

		protected override void OnTabIndexChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnTabIndexChanged(e);

			txtTextBox.TabIndex = this.TabIndex;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnBackColorChanged(e);

			txtTextBox.BackColor = this.BackColor;
		}

		#endregion

		/// <summary>
		/// With disposing false, both managed disposals are skipped and only the base runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The overlay text box is not in components.
			if (disposing)
				txtTextBox.Dispose();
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
