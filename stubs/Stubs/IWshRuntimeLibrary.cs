// STAND-IN for the Windows Script Host object model (IWshRuntimeLibrary, a COM library; there is no
// COM here). Only what ClsInstall calls: WshShell.CreateShortcut and the shortcut's target, icon,
// description and Save, which writes the .lnk file through ShellLinkHelper.
using CreateShortcut;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Description { get; set; }
        string IconLocation { get; set; }
        string TargetPath { get; set; }
        void Save();
    }

    public class WshShell
    {
        /// <summary>
        /// Like the COM object, this returns an object for the caller to cast; nothing is written
        /// until Save.
        /// </summary>
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }

        private class WshShortcut : IWshShortcut
        {
            private readonly string sPathLink;

            public WshShortcut(string sPathLink)
            {
                this.sPathLink = sPathLink;
            }

            public string Description { get; set; }
            public string IconLocation { get; set; }
            public string TargetPath { get; set; }

            public void Save()
            {
                ShellLinkHelper.CreateShortcut(sPathLink, TargetPath, Description, IconLocation, null);
            }
        }
    }
}
