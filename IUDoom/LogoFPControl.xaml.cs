/*
 * Shows a logo user control defined in XAML and lets callers hide its logo element on demand.
 */
using System.Windows;
using System.Windows.Controls;



namespace IUDoom
{
    /// <summary>
    /// Interaction logic for LogoFPControl.xaml
    /// </summary>
    public partial class LogoFPControl : UserControl
    {
        public LogoFPControl()
        {
            InitializeComponent();
        }
        public void SetDisabledLogo()
        {
            // Collapsed rather than Hidden, so the logo also gives up its layout space.
            pxLogo.Visibility = Visibility.Collapsed;
        }
    }
}
