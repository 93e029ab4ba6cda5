/*
 * Shows a combo box that can switch to a read-only display. When ReadOnly is true, the combo box
 * hides itself and a read-only TextBox at the same position shows its current text. The text box
 * is created in the constructor and kept aligned by the property-change overrides. Text,
 * selection, enter and leave events all refresh the copied text, so it stays current while the
 * combo box is hidden. The ReadOnly setter triggers the swap through SetControl, whose guard flag
 * makes every override return at once during the swap.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BasicControls
{
	[Description("ComboBoxRO")]
	public class ComboBoxRO : ComboBox
	{
		private TextBox txtTextBox;
		private bool bReadOnly;
		/// <summary>
		/// Set only inside SetControl. While true, the overrides skip both the base call and their
		/// own update.
		/// </summary>
		private bool bCancelMethod;

		private System.ComponentModel.IContainer components;

		public ComboBoxRO()
		{
			InitializeComponent();

			// Parent is null here, so the text box has no parent until OnParentChanged assigns the
			// combo box's parent.
			txtTextBox = new TextBox();
			SetTextBox();
		}

		public ComboBoxRO(System.ComponentModel.IContainer container)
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
		/// Declared with new, so calls through a Control or ComboBox reference bypass it and act on
		/// the combo box. While read-only, it reads and sets the text box.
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
				if (bReadOnly)
					txtTextBox.Visible = value;
				else
					base.Visible = value;
			}
		}

		private void SetTextBox()
		{
			// A read-only TextBox still lets the user select and copy the shown text but not edit
			// it.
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

			// Visible only in read-only mode. SetControl then hides the combo box in the opposite
			// case.
			txtTextBox.Visible = bReadOnly;

			TextBoxTextChange();
		}

		private void SetControl()
		{
			bCancelMethod = true;
			SetTextBox();
			base.Visible = !bReadOnly;
			bCancelMethod = false;
		}

		private void TextBoxTextChange()
		{
			// Runs on enter, leave, SelectedIndexChanged and TextChanged, so picking an item or
			// typing both update the copy.
			txtTextBox.Text = this.Text;
		}

		#region EVENTOS

		/// <summary>
		/// Each override follows the same pattern: skip everything while the guard is up, raise the
		/// base event, then mirror the change onto the text box.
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

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnSelectedIndexChanged(e);
		
			TextBoxTextChange();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnTextChanged(e);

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

		/// <summary>
		/// SetTextBox copies no colours, so back and fore colours reach the text box only through
		/// this override and OnForeColorChanged.
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnBackColorChanged(e);

			txtTextBox.BackColor = this.BackColor;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			if (bCancelMethod)
				return;

			base.OnForeColorChanged(e);

			txtTextBox.ForeColor = this.ForeColor;
		}

		#endregion

		/// <summary>
		/// On the finalizer path (disposing false), only the base disposal runs.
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
		/// Empty designer layout block with no controls between suspend and resume.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.ResumeLayout(false);
		}
	}
}
