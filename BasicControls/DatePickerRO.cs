/*
 * A DatePicker with a ReadOnly dependency property. Setting it closes the drop-down and stops
 * mouse hits and keyboard focus on the control and on its template's text box. OnApplyTemplate
 * sets the text box again once the template exists, because the change callback can run before the
 * template is built.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BasicControls {
    public class DatePickerRO :DatePicker {
        public DatePickerRO()
        {
            Foreground = Brushes.Black;
        }

        public bool ReadOnly {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty,value); }
        }

        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly",typeof(bool),typeof(DatePickerRO),
            new PropertyMetadata(false,OnReadOnlyChanged));

        private static void OnReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // GetTemplateChild finds nothing before the template is applied, so at that point only
            // the control itself is changed here.
            var ctrl = (DatePickerRO)d;
            var bReadOnly = (bool)e.NewValue;
            if (bReadOnly) {
                ctrl.IsDropDownOpen = false;
            }
            ctrl.IsHitTestVisible = !bReadOnly; // block all mouse
            ctrl.Focusable = !bReadOnly; // no keyboard focus
            // The template's own text box takes focus by Tab, so it follows the setting too.
            if (ctrl.GetTemplateChild("PART_TextBox") is UIElement txt) txt.Focusable = !bReadOnly;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_TextBox") is UIElement txt) txt.Focusable = !ReadOnly;
        }
    }
}
