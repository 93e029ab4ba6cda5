/*
 * Wraps the WPF OpenFileDialog behind write-only setters. It can start in the folder of the last
 * confirmed selection, which all instances share, and it centres the native dialog while
 * ShowDialog blocks.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Windows;

namespace BasicForms
{
	public class WpfFileDialog
	{
		private readonly OpenFileDialog dialog = new OpenFileDialog();

		/// <summary>
		/// Static, so it is shared by every instance in the process and is updated only after a
		/// confirmed selection.
		/// </summary>
		private static string sLastUsedFolder;

		public string FileNameStart { set { dialog.FileName = value; } }
		public string Title { set { dialog.Title = value; } }
		public string Filter { set { dialog.Filter = value; } }
		public string InitialDirectory { get; set; }
		public DialogStartFolderMode StartFolderMode { get; set; }

		public bool Multiselect
		{
			get { return dialog.Multiselect; }
			set { dialog.Multiselect = value; }
		}

		public string SelectedPath { get { return dialog.FileName; } }
		public string[] SelectedPaths { get { return dialog.FileNames; } }
		public string FileName { get { return dialog.FileName; } }

		public bool? ShowDialog(Window owner = null)
		{
			dialog.ValidateNames = false;
			dialog.CheckFileExists = false;
			dialog.CheckPathExists = true;

			if (!string.IsNullOrEmpty(InitialDirectory))
				dialog.InitialDirectory = InitialDirectory;

			// In LastUsed mode a stored folder overrides InitialDirectory; on the first call
			// nothing is stored, so InitialDirectory applies.
			if (StartFolderMode == DialogStartFolderMode.LastUsed && !string.IsNullOrEmpty(sLastUsedFolder))
				dialog.InitialDirectory = sLastUsedFolder;

			// A fresh GUID on each call means no dialog state the shell saved under an earlier
			// GUID is reused.
			dialog.ClientGuid = Guid.NewGuid();

			bool? bResult;
			// The helper is created just before the dialog opens, so its baseline excludes the
			// dialog, and it is disposed once ShowDialog returns.
			using (new CenterDialogHelper())
			{
				bResult = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
			}

			// With Multiselect, FileName is the first selected file, so its directory is stored.
			if (bResult == true && !string.IsNullOrEmpty(dialog.FileName))
				sLastUsedFolder = Path.GetDirectoryName(dialog.FileName);

			return bResult;
		}
	}
}
