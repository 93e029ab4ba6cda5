/*
 * Builds an uppercase key by appending selected hardware properties to an application key and then
 * dropping every character outside ASCII letters, digits and underscore. Baseboard product and
 * manufacturer come from WMI through RunQuery, and the disk serial from MachineKey.GetHDDSerial;
 * GetSystemInfoReg uses only the disk serial. Any property that cannot be read adds an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace CryptoLib
{
    public static class SystemInfo
    {
        public static string GetSystemInfo(string sApplicationKey)
        {
            return GetSystemInfo(sApplicationKey, true, true, true);
        }

        public static string GetSystemInfoReg(string sApplicationKey)
        {
            return GetSystemInfo(sApplicationKey, false, false, true);
        }

        public static string GetSystemInfo(string sApplicationKey, bool bUseBaseBoardProduct, bool bUseBaseBoardManufacturer, bool bUseDiskDriveSignature)
        {
            if (bUseBaseBoardProduct)
                sApplicationKey += RunQuery("BaseBoard", "Product");

            if (bUseBaseBoardManufacturer)
                sApplicationKey += RunQuery("BaseBoard", "Manufacturer");

            if (bUseDiskDriveSignature)
                sApplicationKey += MachineKey.GetHDDSerial();

            sApplicationKey = RemoveUseLess(sApplicationKey);
            return sApplicationKey.ToUpper();
        }

        public static string RemoveUseLess(string st)
        {
            char c = '0';

            // Walking backwards keeps the indices of unvisited characters valid while Remove
            // shortens the string. Only the upper-cased test char is compared, so lowercase ASCII
            // is kept, while letters such as é are dropped.
            for (int i = st.Length - 1; i >= 0; i--)
            {
                c = Char.ToUpper(st[i]);
                if (c < 'A' || c > 'Z')
                    if (c < '0' || c > '9')
                        if (c != '_')
                            st = st.Remove(i, 1);
            }

            return st;
        }

        private static string RunQuery(String TableName, String MethodName)
        {
            // Without WMI the searcher throws; the property then counts as empty, as for a missing one.
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("Select * from Win32_" + TableName);
                foreach (ManagementObject mo in mos.Get())
                {
                    try
                    {
                        string interfaceType = string.Empty;
                        try
                        {
                            if (mo["InterfaceType"] != null)
                                interfaceType = mo["InterfaceType"].ToString().ToUpper().Trim();
                        }
                        catch
                        {
                        }
                        // Returns the property of the first object whose InterfaceType is not USB,
                        // including objects that lack that property. If the requested property is
                        // null, the exception is caught and the next object is tried.
                        if (interfaceType != "USB")
                            return mo[MethodName].ToString().Trim();
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
