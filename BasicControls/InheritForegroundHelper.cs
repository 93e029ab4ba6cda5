/*
 * Each time the given control raises Loaded, this binds its Foreground to the
 * TextElement.Foreground of its nearest FrameworkElement ancestor, unless Foreground has a local
 * value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace BasicControls
{
    public static class InheritForegroundHelper
    {
        public static void Attach(Control control)
        {
            control.Loaded+=(s,e) => {
                var vs=DependencyPropertyHelper.GetValueSource(control,Control.ForegroundProperty);
                // Values from styles, themes or inheritance are replaced. After the first run the
                // binding itself counts as a local value, so later Loaded events leave it in
                // place.
                if (vs.BaseValueSource!= BaseValueSource.Local) {
                    var bind=new Binding {
                        Path= new PropertyPath("(0)",TextElement.ForegroundProperty),
                        RelativeSource= new RelativeSource {
                            Mode= RelativeSourceMode.FindAncestor,
                            AncestorType=typeof(FrameworkElement),
                        },
                    };
                    control.SetBinding(Control.ForegroundProperty,bind);
                }
            };
        }
    }
}
