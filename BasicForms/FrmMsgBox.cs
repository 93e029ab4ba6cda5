/*
 * Shows a modal message box whose text, title, colour, icon and buttons come from the static
 * ShowDialog overloads, all of which go through ShowInternal. ShowInternal builds a fresh form and
 * sets the button captions for the language code through MsgBoxCaptions. It then puts the chosen
 * buttons into the right-to-left panel and sets AcceptButton and CancelButton. It returns the
 * DialogResult of the pressed button and disposes the form afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BasicForms
{
    /// <summary>
    /// The Windows Forms message box: the twin of WpfMsgBox, with its button captions per language
    /// and its choice of icon. It is built only through the static ShowDialog overloads and returns
    /// the button pressed.
    /// </summary>
    public class FrmMsgBox : Form
    {
        private PictureBox pbIcon;
        /// <summary>
        /// Holds the same icon as pbIcon but is docked on the right, so the message sits between
        /// two copies of the icon.
        /// </summary>
        private PictureBox pbIconRight;
        private Label labMessage;
        private FlowLayoutPanel pnlButtons;
        private Button btnYes;
        private Button btnNo;
        private Button btnCancel;
        private Button btnOk;

        /// <summary>
        /// Captions are set after InitializeComponent because the buttons exist only once it has
        /// run.
        /// </summary>
        private FrmMsgBox(string sJezyk)
        {
            InitializeComponent();

            SetButtonCaptions(sJezyk);
        }

        private void SetButtonCaptions(string sJezyk)
        {
            // The fourth caption, Send, is not used by this form. btnOk keeps "OK" in every
            // language unless ShowInternal replaces it for an OK-only box.
            string[] sNapisy = MsgBoxCaptions.YesNoCancelSend(sJezyk);
            btnYes.Text = sNapisy[0];
            btnNo.Text = sNapisy[1];
            btnCancel.Text = sNapisy[2];
            btnOk.Text = "OK";
        }

        private static Icon GetIcon(MsgBoxIcon icon)
        {
            switch (icon)
            {
                case MsgBoxIcon.Error: return SystemIcons.Error;
                case MsgBoxIcon.Warning: return SystemIcons.Warning;
                // MsgBoxIcon.OK shows the shield icon. Information and any value outside the enum
                // fall to the default case.
                case MsgBoxIcon.OK: return SystemIcons.Shield;
                case MsgBoxIcon.Question: return SystemIcons.Question;
                default: return SystemIcons.Information;
            }
        }

        /// <summary>
        /// Every overload ends here. Color.Empty keeps the default text colour.
        /// </summary>
        private static DialogResult ShowInternal(string sMessage, string sTitle, Color kolor,
            MessageBoxButtons buttons, MsgBoxIcon icon, string sJezyk)
        {
            using (FrmMsgBox frm = new FrmMsgBox(sJezyk))
            {
                frm.Text = sTitle ?? string.Empty;
                frm.labMessage.Text = sMessage;
                if (!kolor.IsEmpty)
                    frm.labMessage.ForeColor = kolor;

                // One bitmap serves both picture boxes.
                Bitmap bmpIcon = GetIcon(icon).ToBitmap();
                frm.pbIcon.Image = bmpIcon;
                frm.pbIconRight.Image = bmpIcon;

                // The panel flows right to left, so the buttons are added last one first.
                switch (buttons)
                {
                    case MessageBoxButtons.YesNo:
                        frm.pnlButtons.Controls.AddRange(new Control[] { frm.btnNo, frm.btnYes });
                        frm.AcceptButton = frm.btnYes;
                        frm.CancelButton = frm.btnNo;
                        break;
                    case MessageBoxButtons.YesNoCancel:
                        frm.pnlButtons.Controls.AddRange(new Control[] { frm.btnCancel, frm.btnNo, frm.btnYes });
                        frm.AcceptButton = frm.btnYes;
                        frm.CancelButton = frm.btnCancel;
                        break;
                    case MessageBoxButtons.OKCancel:
                        frm.pnlButtons.Controls.AddRange(new Control[] { frm.btnCancel, frm.btnOk });
                        frm.AcceptButton = frm.btnOk;
                        frm.CancelButton = frm.btnCancel;
                        break;
                    // This case also takes any MessageBoxButtons value not listed above, such as
                    // RetryCancel, so such a box gets a single close button. Since CancelButton is
                    // btnOk as well, pressing Esc returns DialogResult.OK.
                    default: // OK
                        frm.btnOk.Text = MsgBoxCaptions.GetCloseButtonText(sJezyk);
                        frm.pnlButtons.Controls.Add(frm.btnOk);
                        frm.AcceptButton = frm.btnOk;
                        frm.CancelButton = frm.btnOk;
                        break;
                }

                // Each button's DialogResult, set in InitializeComponent, closes the modal form
                // and becomes this return value. The using block then disposes the form.
                return frm.ShowDialog();
            }
        }

        public static DialogResult ShowDialog(string sMessage, string sJezyk)
        {
            // This is the simplest overload: no title, the default colour, one close button and
            // the information icon.
            return ShowInternal(sMessage, null, Color.Empty, MessageBoxButtons.OK, MsgBoxIcon.Information, sJezyk);
        }

        public static DialogResult ShowDialog(string sMessage, Color kolor, string sJezyk)
        {
            return ShowInternal(sMessage, null, kolor, MessageBoxButtons.OK, MsgBoxIcon.Information, sJezyk);
        }

        public static DialogResult ShowDialog(string sMessage, string sTitle, Color kolor, MessageBoxButtons buttons, MsgBoxIcon icon, string sJezyk)
        {
            return ShowInternal(sMessage, sTitle, kolor, buttons, icon, sJezyk);
        }

        /// <summary>
        /// Controls added later are docked earlier. So pnlButtons takes the bottom strip first, the
        /// two icons then take the left and right edges, and labMessage fills what is left.
        /// ControlBox is off, so only a button or Esc closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbIcon = new System.Windows.Forms.PictureBox();
            this.pbIconRight = new System.Windows.Forms.PictureBox();
            this.labMessage = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pbIcon, pbIconRight
            // 
            this.pbIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbIcon.Name = "pbIcon";
            this.pbIcon.Size = new System.Drawing.Size(52, 100);
            this.pbIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbIconRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pbIconRight.Name = "pbIconRight";
            this.pbIconRight.Size = new System.Drawing.Size(52, 100);
            this.pbIconRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // labMessage
            // 
            this.labMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labMessage.Name = "labMessage";
            this.labMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Padding = new System.Windows.Forms.Padding(5);
            this.pnlButtons.Size = new System.Drawing.Size(450, 40);
            // 
            // btnYes, btnNo, btnCancel, btnOk
            // 
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(90, 25);
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(90, 25);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 25);
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 25);
            // 
            // FrmMsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(450, 140);
            this.ControlBox = false;
            this.Controls.Add(this.labMessage);
            this.Controls.Add(this.pbIconRight);
            this.Controls.Add(this.pbIcon);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmMsgBox";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
