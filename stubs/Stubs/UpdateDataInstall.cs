// STAND-IN for the vendor's install-registration service (UpdateDataInstallApp), which cannot be had
// here: nothing is sent anywhere; each call is recorded as a line in UpdateDataInstall.log in the
// temporary folder.
using System;
using System.IO;

namespace UpdateDataInstallApp
{
    public static class UpdateDataInstall
    {
        public static void UpdateData(string sGuidInstall, string sAkcja)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), "UpdateDataInstall.log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sGuidInstall + " " + sAkcja + Environment.NewLine);
        }
    }
}
