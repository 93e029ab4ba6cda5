/*
 * Builds a machine identifier from hardware and system facts read through WMI, network interfaces,
 * the environment and the registry. GetComputerGuid tries, in order, the serial of a non-USB disk
 * holding one of a set of drive letters, the first active adapter's physical address, the machine
 * name and the baseboard serial. It stops at the first non-empty value. The WMI, network and
 * registry readers catch their own exceptions and return an empty string, which moves the chain
 * on. The DirectX reader stands apart and tries the 32-bit and then the 64-bit registry view.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace CryptoLib
{
    public static class MachineKey
    {
        /// <summary>
        /// Drive letters in the order GetHDDSerial tries them: C, then D, then A, B and E through
        /// K; the first letter found on a matching disk wins.
        /// </summary>
        const string STR_DRIVE_L = "CDABEFGHIJK";
        public static string GetComputerGuid()
        {
            // The result does not record which source supplied it, so one machine can yield a
            // different kind of value when an earlier source stops answering.
            string sRet = GetHDDSerial();

            if (string.IsNullOrEmpty(sRet))
                sRet = GetMacAddress();

            if (string.IsNullOrEmpty(sRet))
                sRet = GetComputerName();

            if (string.IsNullOrEmpty(sRet))
                sRet = GetProcessorSerial();

            return sRet;
        }

        public static string GetMacAddress()
        {
            string macAddresses = "";

            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Only the first interface reported as Up is used, in enumeration order. If it
                    // has an empty physical address, as a loopback does, the result is empty even
                    // when other adapters are up. Addresses are hex digits without separators.
                    if (nic.OperationalStatus == OperationalStatus.Up)
                    {
                        macAddresses += nic.GetPhysicalAddress().ToString().Trim();
                        break;
                    }
                }
            }
            catch
            {
            }

            return macAddresses;
        }

        public static String GetProcessorSerial()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
                ManagementObjectCollection queryCollection = searcher.Get();
                foreach (ManagementObject m in queryCollection)
                {
                    // The trimmed serial of the first baseboard that has one is returned, even if
                    // trimming leaves it empty.
                    if (m["SerialNumber"] != null)
                        return m["SerialNumber"].ToString().Trim();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        public static string GetHDDSerial()
        {

            // Without WMI (or with no access to it) the searchers throw; the serial is then empty
            // and GetComputerGuid falls back to the MAC address.
            try
            {
                string q = STR_DRIVE_L;


                // The outer loop runs over letters, so all disks, partitions and volumes are
                // enumerated again for each letter; priority follows letter order, not disk order.
                foreach (char c in q)
                {
                    // Disks whose InterfaceType is USB are excluded, so USB drives never supply
                    // the serial.
                    ManagementObjectSearcher querypartition
                        = new ManagementObjectSearcher("select * from Win32_DiskDrive where InterfaceType <> 'USB'");
                    foreach (ManagementObject queryObj_partition in querypartition.Get())
                    {
                        ManagementObjectSearcher querydisk =
                            new ManagementObjectSearcher(@"associators of {Win32_DiskDrive.DeviceID='" + queryObj_partition["DeviceID"] + @"'} where AssocClass = Win32_DiskDriveToDiskPartition");
                        foreach (ManagementObject queryObj_disk in querydisk.Get())
                        {
                            if (queryObj_disk != null)
                            {
                                ManagementObjectSearcher query =
                                    new ManagementObjectSearcher(@"associators of {Win32_DiskPartition.DeviceID='" + queryObj_disk["DeviceID"] + @"'} where AssocClass = Win32_LogicalDiskToPartition");
                                foreach (ManagementObject queryObj in query.Get())
                                {
                                    if (queryObj != null)
                                    {
                                        try
                                        {
                                            // Logical disk names have the form "C:". A match
                                            // returns the disk's serial untrimmed, while a null
                                            // serial lets the search go on to other disks and
                                            // letters.
                                            if ((queryObj["Name"] != null && queryObj["Name"].ToString() == string.Concat(c.ToString(), @":")))
                                            {
                                                if (queryObj_partition["SerialNumber"] != null)
                                                    return (queryObj_partition["SerialNumber"].ToString());
                                            }
                                        }
                                        catch
                                        {
                                        }

                                    }

                                }


                            }

                        }
                    }
                }
            }
            catch
            {
            }
            return string.Empty;

        }


        public static string GetComputerName()
        {
            return System.Environment.MachineName;
        }
        #region "DirectX"
        public static string GetDirectXVersion()
        {
            string sRet = GetDirectXVersion(RegistryView.Registry32);
            if (string.IsNullOrEmpty(sRet))
                sRet = GetDirectXVersion(RegistryView.Registry64);
            return sRet;
        }
        public static string GetDirectXVersion(RegistryView registryView)
        {
            const string OPEN_REG_SUB = "SOFTWARE\\\\microsoft\\\\directx";
            string strVersionNo = "";

            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
                using (RegistryKey key = baseKey.OpenSubKey(OPEN_REG_SUB))
                if (key != null)
                {
                    var versionValue = key.GetValue("Version");
                    if (versionValue != null)
                    {
                        Version Ver = new Version(versionValue as String);
                        strVersionNo = Ver.Major.ToString() + "." + Ver.Minor.ToString() + "." + Ver.Build.ToString() + "." + Ver.Revision.ToString();
                    }
                }
            }
            catch
            {
            }

            return strVersionNo;
        }
        #endregion
    }



}
