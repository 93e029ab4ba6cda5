using System.Windows.Forms;

namespace DBHelperInstall
{
    /// <summary>
    /// The Windows Forms part of the helper: the rest of the class is in SqlClientHelperInstall.cs.
    /// </summary>
    public partial class SqlClientHelperInstall
    {
        /// <summary>
        /// Fills the combo from GetServers(): its empty first entry lets the user leave the server
        /// blank, which Login turns into localhost.
        /// </summary>
        public static void GetServers(ComboBox cmb)
        {
            cmb.Items.Clear();

            foreach (string name in GetServers())
            {
                cmb.Items.Add(name);
            }
        }
    }
}
