/*
 * Wraps one MySQL connection, created through the ADO.NET provider factory, behind methods that
 * return a bool instead of throwing. The Login overloads that take no connection parameter store
 * the opened connection in static fields, so every instance then shares it, while the transaction
 * is kept per instance. The transaction and execute methods reopen that shared connection when it
 * is closed or broken, and each command joins the instance's pending transaction if there is one.
 * Login should succeed first; otherwise the methods that reach the shared connection find it null
 * and return false.
 */
using System;
using System.Data;
using System.Data.Common;

namespace DBMyHelperInstall
{
    public class MySqlClientHelperInstall
    {
        private const string SQL_PROVIDER_NAME = "MySql.Data.MySqlClient";
        /// <summary>
        /// Default command timeout in seconds (1800 is 30 minutes), used by the overloads that take
        /// no timeout.
        /// </summary>
        private const int TimeOut = 1800;

        /// <summary>
        /// Static, so the connection opened through the Login overloads that bind these fields is
        /// shared by every instance of the class.
        /// </summary>
        private static DbConnection dbConnection;
        private static string dbConnectionString;
        /// <summary>
        /// Per instance; set by BeginTransaction and cleared after a successful commit, rollback or
        /// close.
        /// </summary>
        private DbTransaction dbTransaction;

        public MySqlClientHelperInstall()
        {

        }

        /// <summary>
        /// Builds the connection string and opens a new connection, handing both back through the
        /// ref parameters only if the open succeeds; on failure the caller's connection and string
        /// are left untouched.
        /// </summary>
        public bool Login(string host, string port, string dataBase, string user, string password, ref DbConnection DbConnection_Proc, ref string DbConnectionString_Proc)
        {
            DbConnectionStringBuilder csb = new DbConnectionStringBuilder();

            // With no host the server falls back to localhost and any port is ignored; for
            // example, an empty host with port 3307 yields only SERVER=localhost.
            if (!String.IsNullOrEmpty(host))
            {
                if (!String.IsNullOrEmpty(port))
                {
                    csb["SERVER"] = host;
                    csb["PORT"] = port;
                }
                else
                {
                    csb["SERVER"] = host;
                }
            }
            else
            {
                csb["SERVER"] = "localhost";
            }
            // An empty database, user or password is left out of the string rather than set to an
            // empty value.
            if (!String.IsNullOrEmpty(dataBase))
            {
                csb["DATABASE"] = dataBase;
            }
            if (!String.IsNullOrEmpty(user))
            {
                csb["UID"] = user;
            }
            if (!String.IsNullOrEmpty(password))
            {
                csb["PASSWORD"] = password;
            }
            csb["charset"] = "utf8";

            var sConnectionString = csb.ConnectionString;

            // The factory lookup runs outside the try, so an exception from it leaves Login
            // instead of becoming a false return.
            DbConnection vDbConnection = GetFactory().CreateConnection();
            vDbConnection.ConnectionString = sConnectionString;

            try
            {
                vDbConnection.Open();
            }
            catch (Exception)
            {
                return false;
            }

            // The connection replaced here is closed first, so a repeated Login leaves none open.
            if (DbConnection_Proc != null)
                DbConnection_Proc.Close();
            DbConnectionString_Proc = sConnectionString;
            DbConnection_Proc = vDbConnection;
            return true;
        }

        /// <summary>
        /// Binds the static fields, so the new connection becomes the one the rest of the class
        /// uses.
        /// </summary>
        public bool Login(string host, string port, string dataBase, string user, string password)
        {
            return Login(host, port, dataBase, user, password, ref dbConnection, ref dbConnectionString);
        }
        /// <summary>
        /// Opens a connection only for the caller; the built connection string goes to a local and
        /// is discarded, and the shared fields are not changed.
        /// </summary>
        public bool Login(string host, string port, string dataBase, string user, string password, ref DbConnection DbConnection_Proc)
        {
            string DbConnectionString_Proc = null;
            return Login(host, port, dataBase, user, password, ref DbConnection_Proc, ref DbConnectionString_Proc);
        }

        /// <summary>
        /// Same as the full overload on the shared fields, with no user or password in the string.
        /// </summary>
        public bool Login(string host, string port, string dataBase)
        {
            return Login(host,port, dataBase, null, null, ref dbConnection, ref dbConnectionString);
        }

        #region Transactions

        /// <summary>
        /// Returns false if the shared connection cannot be opened or the provider refuses to begin
        /// a transaction.
        /// </summary>
        public bool BeginTransaction()
        {
            try
            {
                if (!EnableOpenConection())
                {
                    return false;
                }

                dbTransaction = dbConnection.BeginTransaction();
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

                // With no pending transaction the call counts as success, so it can be made
                // unconditionally.
                if (dbTransaction == null)
                {
                    return true;
                }

                if (!EnableOpenConection())
                {
                    return false;
                }
                dbTransaction.Commit();
            }
            catch (Exception)
            {
                return false;
            }

            // Cleared only after a successful commit; on failure the reference stays, so
            // RollbackTransaction can still be tried.
            dbTransaction = null;

            return true;
        }
        public bool RollbackTransaction()
        {
            try
            {
                if (dbTransaction == null)
                {
                    return true;
                }

                if (!EnableOpenConection())
                {
                    return false;
                }

                dbTransaction.Rollback();
            }
            catch (Exception)
            {
                return false;
            }

            // As with commit, the reference is cleared only once the rollback has succeeded.
            dbTransaction = null;

            return true;
        }

        #endregion

        #region Excecutes

        public bool ExecuteNonQueryText(string sqlText, int iTimeOut)
        {
            try
            {
                // The result is not checked: if the open fails, the command run below throws and
                // the method returns false.
                EnableOpenConection();
                using (DbCommand cmd = dbConnection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Attaching the pending transaction keeps the statement inside it.
                    if (dbTransaction != null)
                    {
                        cmd.Transaction = dbTransaction;
                    }
                    cmd.CommandText = sqlText;
                    cmd.CommandTimeout = iTimeOut;
                    cmd.ExecuteNonQuery();
                }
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

        public bool ExecuteDataTableText(string sqlText, int iTimeOut, ref DataTable dataTable)
        {
            try
            {
                EnableOpenConection();
                using (DbCommand cmd = dbConnection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    if (dbTransaction != null)
                    {
                        cmd.Transaction = dbTransaction;
                    }
                    cmd.CommandText = sqlText;
                    cmd.CommandTimeout = iTimeOut;

                    // The table is assigned to the caller before Load, so a failure while loading
                    // can leave the caller holding a new table even though false is returned.
                    using (DbDataReader dr = cmd.ExecuteReader())
                    {
                        dataTable = new DataTable();
                        dataTable.Load(dr);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        public bool ExecuteDataTableText(string sqlText, ref DataTable dataTable)
        {
            return ExecuteDataTableText(sqlText, TimeOut, ref dataTable);
        }

        /// <summary>
        /// Returns the first column of the first row as text; for example, rows (5),(7) give "5".
        /// No rows give an empty string, a database null also becomes an empty string through
        /// ToString, and sRes is unchanged on failure.
        /// </summary>
        public bool ExecuteStringDataTableText(string sqlText, int iTimeOut, ref string sRes)
        {

            DataTable dataTable = null;

            try
            {
                bool doExecute = ExecuteDataTableText(sqlText, iTimeOut, ref dataTable);
                if (!doExecute)
                {
                    return false;
                }
                if (dataTable.Rows.Count > 0)
                {
                    sRes = dataTable.Rows[0][0].ToString();
                }
                else
                {
                    sRes = string.Empty;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        public bool ExecuteStringDataTableText(string sqlText, ref string sRes)
        {
            return ExecuteStringDataTableText(sqlText, TimeOut, ref sRes);
        }

        /// <summary>
        /// Returns false rather than throwing when no Login has set the shared connection.
        /// </summary>
        public bool CloseConection()
        {
            try
            {
                dbConnection.Close();
                // Closing rolls back a pending transaction, so it is dropped here too.
                dbTransaction = null;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Auxiliares
        private bool EnableOpenConection()
        {
            // Only Closed or Broken trigger a reopen; Broken must be closed and reopened before
            // use, while other states are left alone.
            if (dbConnection.State == ConnectionState.Closed || dbConnection.State == ConnectionState.Broken)
            {
                if (!OpenConection())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks the provider up by its invariant name on every call; this works only where that
        /// name is registered with DbProviderFactories.
        /// </summary>
        private DbProviderFactory GetFactory()
        {
            return DbProviderFactories.GetFactory(SQL_PROVIDER_NAME);
        }

        /// <summary>
        /// Any open failure is returned as false and the exception is discarded.
        /// </summary>
        private bool OpenConection()
        {
            try
            {
                if (dbConnection.State == ConnectionState.Broken)
                    dbConnection.Close();
                dbConnection.Open();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
