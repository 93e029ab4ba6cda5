using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ArchiveDoom
{
    /// <summary>
    /// Reads the installer's password-protected zip archives (SharpZipLib does the work). Every
    /// failure, a wrong password included, is reported as false.
    /// </summary>
    public static class ArchiveManager
    {
        /// <summary>
        /// True when the archive holds the file and the password opens it: the entry is read to
        /// the end, so a wrong password or a damaged entry is found here, before anything is
        /// unpacked.
        /// </summary>
        public static bool IsFileInZipFolder(string sFileInZip, string sZipPath, string sPassword)
        {
            try
            {
                using (ZipFile zip = new ZipFile(File.OpenRead(sZipPath)))
                {
                    zip.Password = sPassword;
                    int iEntry = zip.FindEntry(sFileInZip, true);
                    if (iEntry < 0)
                        return false;

                    using (Stream stream = zip.GetInputStream(iEntry))
                    {
                        stream.CopyTo(Stream.Null);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unpacks the whole archive, with its folders, into sDestFolder, replacing files already
        /// there.
        /// </summary>
        public static bool UnZipFolder(string sDestFolder, string sZipPath, string sPassword)
        {
            try
            {
                FastZip zip = new FastZip { Password = sPassword, CreateEmptyDirectories = true };
                using (Stream stream = File.OpenRead(sZipPath))
                {
                    zip.ExtractZip(stream, sDestFolder, FastZip.Overwrite.Always, null, null, null, true, true);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
