// STAND-IN for the shortcut helper the WPF version calls (CreateShortcut.ShellLinkHelper): there is no
// Windows shell here, so it writes the shell link (.lnk) file itself, in the documented Shell Link
// format: the 76-byte header and the string data (description, target, arguments, icon).
using System;
using System.IO;
using System.Text;

namespace CreateShortcut
{
    public static class ShellLinkHelper
    {
        private static readonly Guid LINK_CLSID = new Guid("00021401-0000-0000-C000-000000000046");

        private const int HAS_NAME = 0x04;
        private const int HAS_RELATIVE_PATH = 0x08;
        private const int HAS_ARGUMENTS = 0x20;
        private const int HAS_ICON_LOCATION = 0x40;
        private const int IS_UNICODE = 0x80;
        private const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Writes (or replaces) the shortcut sLinkPath to sTargetPath; null strings are left out.
        /// </summary>
        public static void CreateShortcut(string sLinkPath, string sTargetPath, string sDescription, string sIconLocation, string sArguments)
        {
            int iFlags = IS_UNICODE | HAS_RELATIVE_PATH;
            if (sDescription != null) iFlags |= HAS_NAME;
            if (sArguments != null) iFlags |= HAS_ARGUMENTS;
            if (sIconLocation != null) iFlags |= HAS_ICON_LOCATION;

            using (BinaryWriter writer = new BinaryWriter(File.Create(sLinkPath)))
            {
                writer.Write(0x4C);                     // HeaderSize
                writer.Write(LINK_CLSID.ToByteArray());
                writer.Write(iFlags);
                writer.Write(0);                        // FileAttributes
                writer.Write(0L);                       // CreationTime
                writer.Write(0L);                       // AccessTime
                writer.Write(0L);                       // WriteTime
                writer.Write(0);                        // FileSize
                writer.Write(0);                        // IconIndex
                writer.Write(SW_SHOWNORMAL);
                writer.Write((short)0);                 // HotKey
                writer.Write((short)0);                 // Reserved1
                writer.Write(0);                        // Reserved2
                writer.Write(0);                        // Reserved3

                // String data, in the order the format fixes.
                WriteString(writer, sDescription);
                WriteString(writer, sTargetPath);
                WriteString(writer, sArguments);
                WriteString(writer, sIconLocation);

                writer.Write(0);                        // TerminalBlock
            }
        }

        private static void WriteString(BinaryWriter writer, string sText)
        {
            if (sText == null)
                return;

            writer.Write((ushort)sText.Length);
            writer.Write(Encoding.Unicode.GetBytes(sText));
        }
    }
}
