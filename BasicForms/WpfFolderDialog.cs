/*
 * Wraps the WPF OpenFolderDialog in the same way as the file wrapper, with its own remembered last
 * folder and centring of the native dialog. The static PickFolder call builds, shows and reads the
 * dialog in a single call.
 */
using System;
using Microsoft.Win32;
using System.Windows;

namespace BasicForms
{
	public class WpfFolderDialog
	{
		private readonly OpenFolderDialog dialog = new OpenFolderDialog();

		/// <summary>
		/// This is separate from the file dialog's remembered folder, so picking a file does not
		/// change where this dialog starts.
		/// </summary>
		private static string sLastUsedFolder;

		public string Description { set { dialog.Title = value; } }
		/// <summary>
		/// This writes InitialDirectory directly, so in LastUsed mode ShowDialog overwrites it
		/// whenever a folder is stored.
		/// </summary>
		public string FolderNameStart { set { dialog.InitialDirectory = value; } }
		public bool ShowNewFolderButton { set {} }
		public DialogStartFolderMode StartFolderMode { get; set; }
		public string SelectedPath { get { return dialog.FolderName; } }

		public bool? ShowDialog(Window owner = null)
		{
			if (StartFolderMode == DialogStartFolderMode.LastUsed && !string.IsNullOrEmpty(sLastUsedFolder))
				dialog.InitialDirectory = sLastUsedFolder;

			dialog.ClientGuid = Guid.NewGuid();

			bool? bResult;
			using (new CenterDialogHelper())
			{
				bResult = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
			}

			if (bResult == true && !string.IsNullOrEmpty(dialog.FolderName))
				sLastUsedFolder = dialog.FolderName;

			return bResult;
		}

		/// <summary>
		/// Returns true only when the user confirms; otherwise the out path is null. The default
		/// Fixed mode makes the dialog start in sFolderNameStart.
		/// </summary>
		public static bool PickFolder(string sFolderNameStart, string sDescription, bool bShowNewFolderButton, out string sSelectedPath, Window owner = null, DialogStartFolderMode eStartFolderMode = DialogStartFolderMode.Fixed)
		{
			WpfFolderDialog dlg = new WpfFolderDialog
			{
				FolderNameStart = sFolderNameStart,
				Description = sDescription,
				ShowNewFolderButton = bShowNewFolderButton,
				StartFolderMode = eStartFolderMode
			};

			bool bOk = dlg.ShowDialog(owner) == true;
			sSelectedPath = bOk ? dlg.SelectedPath : null;
			return bOk;
		}
	}
}
