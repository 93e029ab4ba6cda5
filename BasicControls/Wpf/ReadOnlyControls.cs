using System.Windows;
using System.Windows.Controls;

namespace BasicControls
{
    /// <summary>
    /// The WPF twin of the Windows Forms ComboBoxRO: while ReadOnly it takes no mouse or keyboard
    /// input and is dimmed (ReadOnlyLook), its text staying in view.
    /// </summary>
    public class ComboBoxRO : ComboBox
    {
        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(ComboBoxRO),
            new PropertyMetadata(false, (d, e) =>
            {
                // An open list is closed first; it would stay open once hit testing is off.
                if ((bool)e.NewValue) ((ComboBoxRO)d).IsDropDownOpen = false;
                ReadOnlyInput.Apply((Control)d, (bool)e.NewValue);
            }));
    }

    /// <summary>
    /// The WPF twin of the Windows Forms CheckBoxRO: while ReadOnly it cannot be ticked and is
    /// dimmed (ReadOnlyLook), its state staying in view.
    /// </summary>
    public class CheckBoxRO : CheckBox
    {
        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(CheckBoxRO),
            new PropertyMetadata(false, (d, e) => ReadOnlyInput.Apply((Control)d, (bool)e.NewValue)));
    }

    internal static class ReadOnlyInput
    {
        /// <summary>
        /// Blocks the mouse and keyboard focus instead of disabling the control, and dims it.
        /// </summary>
        internal static void Apply(Control ctrl, bool bReadOnly)
        {
            ctrl.IsHitTestVisible = !bReadOnly;
            ctrl.Focusable = !bReadOnly;
            ReadOnlyLook.Apply(ctrl, bReadOnly);
        }
    }
}
