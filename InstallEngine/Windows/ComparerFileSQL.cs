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
        public int Compare(string sP_1, string sP_2)
        {
            string[] sWart = sP_1.Split('.');
            string[] sWaro = sP_2.Split('.');
            string sTwo = sWart[0];
            string sPo = sWaro[0];
            // Key is the text between the last directory separator and the first dot, e.g.
            // "Data\SQL\12.csql" gives 12.
            int iInt = Convert.ToInt32(sTwo.Substring(sTwo.LastIndexOf(Path.DirectorySeparatorChar) + 1));
            int iIt = Convert.ToInt32(sPo.Substring(sPo.LastIndexOf(Path.DirectorySeparatorChar) + 1));

            return iInt.CompareTo(iIt);
        }
    }
}
