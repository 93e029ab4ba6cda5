using System;
using System.Diagnostics;
using System.IO;

namespace FileDoom
{
    /// <summary>
    /// Finds and ends the running copies of a program started from a given folder.
    /// </summary>
    public static class FileDoomProgram
    {
        public static bool IsApplicationRunning(string sFolder, string sExeNameNoExt)
        {
            foreach (Process process in Process.GetProcessesByName(sExeNameNoExt))
            {
                if (IsFromFolder(process, sFolder))
                    return true;
            }
            return false;
        }

        public static void KillApplication(string sFolder, string sExeNameNoExt)
        {
            foreach (Process process in Process.GetProcessesByName(sExeNameNoExt))
            {
                try
                {
                    if (IsFromFolder(process, sFolder))
                        process.Kill();
                }
                catch
                {
                    // The process ended meanwhile, or it may not be ended by this user.
                }
            }
        }

        /// <summary>
        /// A process whose module cannot be read (another user's, or one that has just ended)
        /// counts as not from the folder.
        /// </summary>
        private static bool IsFromFolder(Process process, string sFolder)
        {
            try
            {
                string sProcessFolder = Path.GetDirectoryName(process.MainModule.FileName);
                return string.Equals(Path.GetFullPath(sProcessFolder).TrimEnd(Path.DirectorySeparatorChar),
                                     Path.GetFullPath(sFolder).TrimEnd(Path.DirectorySeparatorChar),
                                     StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }
    }
}
