using System;
using System.Windows.Forms;

namespace BasicForms
{
    /// <summary>
    /// Folder selection dialog.
    /// </summary>
public class FrmFolderDialog : CommonDialog
{
    private string sFolderName;         // startup Folder Name
    private string sDescription = null; // dialog description

        private FolderBrowserDialog dialog = new FolderBrowserDialog();

        /// <summary>
        /// Gets or sets the folder dialog.
        /// </summary>
        public FolderBrowserDialog Dialog
        {
            get { return dialog; }
            set { dialog = value; }
        }
    private bool bShowNewFolderButton = true;
    /// <summary>
    /// This hides CommonDialog.ShowDialog rather than overriding it. A call made through a
    /// CommonDialog reference runs the base version, which only calls RunDialog.
    /// </summary>
    public DialogResult ShowDialog()
    {
        return ShowDialog(null);
    }
    public DialogResult ShowDialog(IWin32Window owner)
    {
        // Settings are copied onto the wrapped dialog on every show, so they still apply after
        // Reset or after Dialog is replaced.
        dialog.ShowNewFolderButton = bShowNewFolderButton;
        // A null or empty start folder leaves SelectedPath as it was, so the previous choice is
        // offered again.
        if (!string.IsNullOrEmpty(sFolderName))
        {
            dialog.SelectedPath = sFolderName;
        }
        if (!string.IsNullOrEmpty(sDescription))
        {
            dialog.Description = sDescription;
        }
        // Without an owner, the parameterless call lets Windows Forms pick the active window as
        // the parent.
        if (owner == null)
        {
            return dialog.ShowDialog();
        }
        else
        {
            return dialog.ShowDialog(owner);
        }
    }
    /// <summary>
    /// Gets the selected folder name.
    /// </summary>
    public string SelectedPath
    {
        get { return dialog.SelectedPath; }
    }
    /// <summary>
    /// Sets a value indicating whether the New Folder button appears in the folder browser dialog box.
    /// </summary>
    public bool ShowNewFolderButton
    {
        set { bShowNewFolderButton = value; }
    }
    /// <summary>
    /// Sets the Folder Name on startup.
    /// </summary>
    public string FolderNameStart
    {
        set { sFolderName = value; }
    }
    /// <summary>
    /// Sets a value indicating the description text.
    /// </summary>
    public string Description
    {
        set { sDescription = value; }
    }
    /// <summary>
    /// Resets properties to their default values.
    /// </summary>  
    public override void Reset()
    {
        // Resets only the wrapped dialog. The stored start folder, description and button flag are
        // kept and applied again on the next show.
        dialog.Reset();
    }
    /// <summary>
    /// Runs a common dialog box with the specified owner.
    /// </summary>
    /// <param name="hwndOwner">A handle representing the window to be the parent of the dialog.</param>
    protected override bool RunDialog(IntPtr hwndOwner)
    {
        // This returns OK without showing anything. Only the ShowDialog methods declared here
        // display the real dialog.
        return true;
    }
}



    /// <summary>
    /// File selection dialog.
    /// </summary>
public class FrmFileDialog : CommonDialog
{
    /// <summary>
    /// The open file dialog.
    /// </summary>
    private OpenFileDialog dialog = new OpenFileDialog();
        /// <summary>
        /// Gets or sets the open file dialog.
        /// </summary>
    public OpenFileDialog Dialog
    {
        get { return dialog; }
        set { dialog = value; }
    }
    /// <summary>
    /// The start file name.
    /// </summary>
    private string sFileName = null;
    /// <summary>
    /// The multiselect.
    /// </summary>
    private bool bMultiselect = false;

    /// <summary>
    /// Show the file dialog.
    /// </summary>
        /// <returns>Dialog result.</returns>
    public DialogResult ShowDialog()
    {
        return ShowDialog(null);
    }
    /// <summary>
    /// Shows the dialog.
    /// </summary>
    /// <param name="owner">Owner window.</param>
    /// <returns>Dialog result.</returns>
    public DialogResult ShowDialog(IWin32Window owner)
    {
        // Turning off name validation and the file-exists check lets the user type a name that
        // does not exist yet.
        dialog.ValidateNames = false;
        dialog.CheckFileExists = false;
        // The folder part of the path must still exist.
        dialog.CheckPathExists = true;
        dialog.Multiselect = bMultiselect;
        // Assigned on every show, so an unset InitialDirectory replaces any value set directly on
        // Dialog.
        dialog.InitialDirectory = InitialDirectory;
        if (!string.IsNullOrEmpty(sFileName))
        {
            dialog.FileName = sFileName;
        }
        if (owner == null)
        {
            return dialog.ShowDialog();
        }
        else
        {
            return dialog.ShowDialog(owner);
        }
    }
    /// <summary>
    /// Gets the selected path.
    /// </summary>
    public string SelectedPath
    {
        get { return dialog.FileName; }
    }
    /// <summary>
    /// Gets the selected paths.
    /// </summary>
    public string[] SelectedPaths
    {
        // With Multiselect off, this holds at most one path.
        get { return dialog.FileNames; }
    }
    /// <summary>
    /// Sets the file name on startup.
    /// </summary>
    public string FileNameStart
    {
        set { sFileName = value; }
    }
    /// <summary>
    /// Sets the title.
    /// </summary>
    public string Title
    {
        // Title and Filter are written straight to the current dialog, so replacing Dialog
        // afterwards discards them.
        set { dialog.Title = value; }
    }
    /// <summary>
    /// Sets the filter.
    /// </summary>
    public string Filter
    {
        set { dialog.Filter = value; }
    }
    /// <summary>
    /// Gets the file name.
    /// </summary>
    /// <returns>The file name.</returns>
    public string FileName
    {
        get
        {
            return dialog.FileName;
        }
    }
    /// <summary>
    /// Gets or sets a value indicating whether multiple files can be selected.
    /// </summary>
    public bool Multiselect
    {
        get { return bMultiselect; }
        set { bMultiselect = value; }
    }
    /// <summary>
    /// Gets or sets the initial directory.
    /// </summary>
    /// <returns>The initial directory.</returns>
    public string InitialDirectory { get; set; }
    /// <summary>
    /// Resets properties to their default values.
    /// </summary>  
    public override void Reset()
    {
        // Resets only the wrapped dialog. The stored file name, multiselect flag and
        // InitialDirectory are applied again on the next show.
        dialog.Reset();
    }
    /// <summary>
    /// Runs a common dialog box with the specified owner.
    /// </summary>
    /// <param name="hwndOwner">A handle representing the window to be the parent of the dialog.</param>
    protected override bool RunDialog(IntPtr hwndOwner)
    {
        return true;
    }
}








}
