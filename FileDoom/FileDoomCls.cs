using System;
using System.IO;
using System.Text;

namespace FileDoom
{
    /// <summary>
    /// File and folder helpers of the installer. The int results follow one rule: 1 = done,
    /// 0 = the file to read does not exist, -1 = the operation failed.
    /// </summary>
    public static class FileDoomCls
    {
        public static int ReadFile(string sPath, ref string[] sLines)
        {
            if (!File.Exists(sPath))
                return 0;

            try
            {
                sLines = File.ReadAllLines(sPath);
            }
            catch
            {
                return -1;
            }
            return 1;
        }

        public static int ReadFileText(string sPath, ref string sText)
        {
            if (!File.Exists(sPath))
                return 0;

            try
            {
                sText = File.ReadAllText(sPath);
            }
            catch
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Replaces the file, one line per entry.
        /// </summary>
        public static int WriteFile(string sPath, Encoding encoding, string[] sLines)
        {
            try
            {
                File.WriteAllLines(sPath, sLines, encoding);
            }
            catch
            {
                return -1;
            }
            return 1;
        }

        public static int WriteFile(string sPath, string[] sLines)
        {
            return WriteFile(sPath, new UTF8Encoding(false), sLines);
        }

        /// <summary>
        /// Adds the lines at the end of the file, creating it when missing.
        /// </summary>
        public static int AppendLinesToFile(string sPath, string[] sLines)
        {
            try
            {
                File.AppendAllLines(sPath, sLines);
            }
            catch
            {
                return -1;
            }
            return 1;
        }

        public static bool IsExistsFolder(string sFolder)
        {
            return Directory.Exists(sFolder);
        }

        /// <summary>
        /// Creates the folder with any missing parents; throws when that is not possible.
        /// </summary>
        public static void CreateDirectory(string sFolder)
        {
            Directory.CreateDirectory(sFolder);
        }

        public static bool IsExistsFile(string sPath)
        {
            return File.Exists(sPath);
        }

        public static bool HideFile(string sPath)
        {
            try
            {
                File.SetAttributes(sPath, File.GetAttributes(sPath) | FileAttributes.Hidden);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empties the folder: its files and its subfolders go, the folder itself stays.
        /// Throws when something cannot be deleted.
        /// </summary>
        public static void DeleteAllFiles(string sFolder)
        {
            DirectoryInfo dir = new DirectoryInfo(sFolder);
            foreach (FileInfo file in dir.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (DirectoryInfo sub in dir.GetDirectories())
            {
                sub.Delete(true);
            }
        }

        /// <summary>
        /// Copies the file into the folder under its own name (what follows the last \ or /),
        /// replacing a file already there.
        /// </summary>
        public static bool CopyFile(string sFile, string sDestFolder)
        {
            try
            {
                File.Copy(sFile, Path.Combine(sDestFolder, sFile.Substring(sFile.LastIndexOfAny(new[] { '\\', '/' }) + 1)), true);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool IsFolderEmpty(string sFolder)
        {
            return Directory.GetFileSystemEntries(sFolder).Length == 0;
        }

        public static string GetFileNameWithoutExtension(string sPath)
        {
            return Path.GetFileNameWithoutExtension(sPath);
        }
    }
}
