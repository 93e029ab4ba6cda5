using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace DBHelperInstall
{
    /// <summary>
    /// Wraps one shared SqlConnection (static, so every instance uses the same one) and a
    /// per-instance transaction; every public call returns false on any exception instead of
    /// throwing.
    /// </summary>
    public class SqlClientHelperInstall
    {
        /// <summary>
        /// CommandTimeout is in seconds, so 1800 gives 30 minutes per command for the overloads
        /// without a timeout argument.
        /// </summary>
        private const int TimeOut = 1800; // 30 מינוט
        /// <summary>
        /// Static: a Login through one instance replaces the connection used by all instances, and
        /// the old one is not closed here.
        /// </summary>
        private static SqlConnection sqlConnection = null;
        private static string sqlConnectionString = null;
        private SqlTransaction sqlTransaction = null;

        public SqlClientHelperInstall()
        {
        }

        public static void GetServers(ComboBox cmb)
        {
            cmb.Items.Clear();

            // The empty first entry lets the user leave the server blank, which Login turns into
            // localhost.
            cmb.Items.Add("");

            // The enumeration is a network broadcast; it can take several seconds and block the UI
            // thread, and it may list only part of the servers.
            DataTable dt = System.Data.Sql.SqlDataSourceEnumerator.Instance.GetDataSources();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string name = null;

                // A default instance has no InstanceName, so the entry is just the server name; a
                // named one becomes "server\instance".
                if (!string.IsNullOrEmpty(dt.Rows[i]["InstanceName"] as string))
                {
                    name = dt.Rows[i]["ServerName"].ToString() + @"\" + dt.Rows[i]["InstanceName"].ToString();
                }
                else
                {
                    name = dt.Rows[i]["ServerName"].ToString();
                }

                // The same server can answer more than once, so duplicates are skipped.
                if (!cmb.Items.Contains(name))
                {
                    cmb.Items.Add(name);
                }
            }
        }

        /// <summary>
        /// Builds the connection string and opens it; the ref outputs change only when Open
        /// succeeds, so on failure the caller keeps its previous connection and string.
        /// </summary>
        public bool Login(string host, string sPort, string dataBase, string user, string password, ref SqlConnection sqlConnection_Proc, ref string sqlConnectionString_Proc)
        {
            string sqlConnectionString_Local = "";

            if (!string.IsNullOrEmpty(host))
            {
                sqlConnectionString_Local += "Server=" + host;
            }
            else
            {
                sqlConnectionString_Local += @"Server=localhost";
            }

            if (!string.IsNullOrEmpty(sPort))
            {
                // SqlClient takes the port after a comma in Server, e.g. "db01,1433".
                sqlConnectionString_Local += "," + sPort;
            }

            sqlConnectionString_Local += "; ";

            if (!string.IsNullOrEmpty(dataBase))
            {
                sqlConnectionString_Local += "Initial Catalog=" + dataBase + ";";
            }

            if (user == null)
                user = "";
            if (password == null)
                password = "";

            // SQL sign-in needs both a user and a password; if either is empty, Windows sign-in is
            // used instead.
            if(!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
                sqlConnectionString_Local += "User ID=" + user + "; Password=" + password + ";";
            else
                sqlConnectionString_Local += "Integrated Security = SSPI;";

            sqlConnectionString_Local += "Asynchronous Processing=true;";
            sqlConnectionString_Local += "MultipleActiveResultSets=True;";

            SqlConnection sqlConnection_Local = new SqlConnection(sqlConnectionString_Local);

            try
            {
                // open sql connection
                sqlConnection_Local.Open();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            sqlConnectionString_Proc = sqlConnectionString_Local;
            sqlConnection_Proc = sqlConnection_Local;

            return true;
        }

        /// <summary>
        /// Stores the result in the shared static connection that the other methods use.
        /// </summary>
        public bool Login(string host, string sPort, string dataBase, string user, string password)
        {
            return Login(host, sPort, dataBase, user, password, ref sqlConnection, ref sqlConnectionString);
        }

        /// <summary>
        /// Opens a connection for the caller only; the shared connection is left as it is.
        /// </summary>
        public bool Login(string host, string sPort, string dataBase, string user, string password, ref SqlConnection sqlConnection_Proc)
        {
            string dbxSqlConnectionString = null;
            return Login(host, sPort, dataBase, user, password, ref sqlConnection_Proc, ref dbxSqlConnectionString);
        }

        public bool Login(string host, string sPort, string dataBase)
        {
            return Login(host, sPort, dataBase, null, null, ref sqlConnection, ref sqlConnectionString);
        }

        /// <summary>
        /// Needs a prior successful Login into the shared connection; otherwise sqlConnection is
        /// null and this returns false.
        /// </summary>
        public bool BeginTransaction()
        {
            try
            {
                if (!EnableOpenConection())
                    return false;

                sqlTransaction = sqlConnection.BeginTransaction();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool CommitTransaction()
        {
            try
            {
                // With no open transaction, commit counts as success, so callers may call it
                // unconditionally.
                if (sqlTransaction == null)
                    return true;

                if (!EnableOpenConection())
                    return false;

                sqlTransaction.Commit();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            // Cleared only after a successful commit, so a failed commit leaves the transaction
            // set for a later rollback.
            sqlTransaction = null;

            return true;
        }

        public bool RollbackTransaction()
        {
            try
            {
                if (sqlTransaction == null)
                    return true;

                if (!EnableOpenConection())
                    return false;

                sqlTransaction.Rollback();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            sqlTransaction = null;

            return true;
        }

        public bool ExecuteNonQueryText(string sqlText, int iTimeOut)
        {
            SqlCommand sqlCommand = new SqlCommand();

            try
            {
                if (!EnableOpenConection())
                    return false;

                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;

                // Once a transaction is open SqlClient rejects commands on that connection without
                // it, so every command must be attached.
                if (sqlTransaction != null)
                    sqlCommand.Transaction = sqlTransaction;

                sqlCommand.CommandText = sqlText;
                sqlCommand.CommandTimeout = iTimeOut;

                sqlCommand.ExecuteNonQuery();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool ExecuteNonQueryText(string sqlText)
        {
            return ExecuteNonQueryText(sqlText, TimeOut);
        }

        public bool ExecuteDataSetText(string sqlText, int iTimeOut, ref DataSet dataset)
        {
            SqlDataAdapter dataAdapter = new SqlDataAdapter();

            dataset = new DataSet();

            SqlCommand sqlCommand = new SqlCommand();

            try
            {
                // Unlike the other calls, the result is ignored here; a failed reopen shows up as
                // an exception from Fill instead.
                EnableOpenConection();

                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;

                if (sqlTransaction != null)
                    sqlCommand.Transaction = sqlTransaction;

                sqlCommand.CommandText = sqlText;
                sqlCommand.CommandTimeout = iTimeOut;

                dataAdapter.SelectCommand = sqlCommand;
                dataAdapter.Fill(dataset);
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool ExecuteDataSetText(string sqlText, ref DataSet dataset)
        {
            return ExecuteDataSetText(sqlText, TimeOut, ref dataset);
        }

        /// <summary>
        /// Returns the first column of the first row as text; an empty result throws inside and
        /// comes back as false, leaving sRes unchanged.
        /// </summary>
        public bool ExecuteStringDataSetText(string sqlText, int iTimeOut, ref string sRes)
        {
            DataSet dataset = null;

            try
            {
                if (!ExecuteDataSetText(sqlText, iTimeOut, ref dataset))
                    return false;

                // A DBNull value yields an empty string, not null.
                sRes = dataset.Tables[0].Rows[0][0].ToString();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public bool ExecuteStringDataSetText(string sqlText, ref string sRes)
        {
            return ExecuteStringDataSetText(sqlText, TimeOut, ref sRes);
        }

        /// <summary>
        /// Closes the shared static connection, so it affects every instance; later calls reopen it
        /// through EnableOpenConection.
        /// </summary>
        public bool CloseConection()
        {
            try
            {
                sqlConnection.Close();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reopens only a Closed or Broken connection; Connecting or Open counts as usable.
        /// </summary>
        private bool EnableOpenConection()
        {
            if (sqlConnection.State == ConnectionState.Closed || sqlConnection.State == ConnectionState.Broken)
            {
                return OpenConection();
            }

            return true;
        }

        private bool OpenConection()
        {
            try
            {
                sqlConnection.Open();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
