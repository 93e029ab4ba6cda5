using System.Windows.Forms;

namespace IUDoom
{
    /// <summary>
    /// The Windows Forms twin of the WPF LogoFPControl (LogoFPControl.xaml): the logo picture, which
    /// SetDisabledLogo hides. The logo art is not part of the project, so the picture is blank.
    /// </summary>
    public class LogoFPControl : UserControl
    {
        private PictureBox pxLogo;

        public LogoFPControl()
        {
            InitializeComponent();
        }

        public void SetDisabledLogo()
        {
            pxLogo.Visible = false;
        }

        private void InitializeComponent()
        {
            this.pxLogo = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pxLogo
            // 
            this.pxLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pxLogo.Name = "pxLogo";
            this.pxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // LogoFPControl
            // 
            this.Controls.Add(this.pxLogo);
            this.Name = "LogoFPControl";
            this.ResumeLayout(false);
        }
    }
}
