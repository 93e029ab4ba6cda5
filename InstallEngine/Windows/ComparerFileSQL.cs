using System;
using System.Collections.Generic;
using System.IO;

namespace InstallEngine.Windows
{
    /// <summary>
    /// Orders SQL script paths by the number in the file name, which must be an integer.
    /// </summary>
    public class ComparerFileSQL : IComparer<string>
    {
        public int Compare(string sPath1, string sPath2)
        {
            string[] sParts1 = sPath1.Split('.');
            string[] sParts2 = sPath2.Split('.');
            string sName1 = sParts1[0];
            string sName2 = sParts2[0];
            // Key is the text between the last directory separator and the first dot, e.g.
            // "Data\SQL\12.csql" gives 12.
            int iNumber1 = Convert.ToInt32(sName1.Substring(sName1.LastIndexOf(Path.DirectorySeparatorChar) + 1));
            int iNumber2 = Convert.ToInt32(sName2.Substring(sName2.LastIndexOf(Path.DirectorySeparatorChar) + 1));

            return iNumber1.CompareTo(iNumber2);
        }
    }
}
