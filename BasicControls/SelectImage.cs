/*
 * A clickable thumbnail that loads an image from a file and shows hover and selection by changing
 * its background colour. Selection is tracked in static fields shared by every instance. Clicking
 * one thumbnail unselects the one clicked before and reports the choice through a single shared
 * handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BasicControls
{
    public partial class SelectImage : UserControl
    {
        public SelectImage(string sFilePath)
        {
            this.sFilePath = sFilePath;
            InitializeComponent();
            // Throws if the file is missing or not a readable image. Only the clone is kept, so the
            // image read from the file is released at once.
            using (Image imgFile = Image.FromFile(sFilePath))
                pbImage.Image = imgFile.Clone() as Image;
            // The same handlers go on both the control and the picture box that covers most of it,
            // so the mouse reacts over either one.
            this.MouseHover += new EventHandler(NMouseHover);
            this.MouseLeave += new EventHandler(NMouseLeave);
            this.MouseClick += new MouseEventHandler(NMouseClick);
            this.MouseDoubleClick += new MouseEventHandler(NMouseDoubleClick);
            pbImage.MouseHover += new EventHandler(NMouseHover);
            pbImage.MouseLeave += new EventHandler(NMouseLeave);
            pbImage.MouseClick += new MouseEventHandler(NMouseClick);
            pbImage.MouseDoubleClick += new MouseEventHandler(NMouseDoubleClick);
        }

        public void Unselect()
        {
            this.BackColor = Color.White;
        }

        void NMouseHover(object sender, EventArgs e)
        {
            // Selection is compared by file path, so the hover colour does not override the
            // selected colour.
            if (sSelectedFilePath != sFilePath)
            {
                this.BackColor = Color.LightSkyBlue;
            }
        }

        void NMouseLeave(object sender, EventArgs e)
        {
            if (sSelectedFilePath != sFilePath)
            {
                this.BackColor = Color.White;
            }
        }

        void NMouseClick(object sender, EventArgs e)
        {
            // Only a click on a different path clears the previous control. Clicking the selected
            // one again just repaints it.
            if (sSelectedFilePath != sFilePath) if (sLastControl != null) sLastControl.Unselect();
            this.BackColor = Color.DarkBlue;
            sSelectedFilePath = sFilePath;
            // Invoked without a null check, so EventHandlerSelect must be assigned before any
            // thumbnail is clicked.
            ehSelect.Invoke(sender, e);
            sLastControl = this;
        }

        void NMouseDoubleClick(object sender, EventArgs e)
        {
            NMouseClick(sender, e);
        }

        /// <summary>
        /// Static, so there is one selection across all SelectImage instances in the process.
        /// </summary>
        static string sSelectedFilePath;
        static SelectImage sLastControl;
        string sFilePath;
        static EventHandler ehSelect;

        public static string SelectedFilePath
        {
            get
            {
                return sSelectedFilePath;
            }
        }

        public static EventHandler EventHandlerSelect
        {
            set
            {
                ehSelect = value;
            }
        }
    }
}
