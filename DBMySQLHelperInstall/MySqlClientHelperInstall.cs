/*
 * Wraps a single MySQL connection for an installer: it reports whether a local MySQL or MariaDB
 * service exists, opens a connection, runs text SQL and reads results, and manages one
 * transaction. Login builds a connection string and hands back the opened connection. The Login
 * overloads without a ref connection store it in static fields that every instance shares. The
 * execute and transaction methods then work on that static connection, while the pending
 * transaction is kept per instance. Errors are caught and turned into a false return rather than
 * thrown, so callers must check each Boolean result.
 */
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ServiceProcess;

namespace DBMySQLHelperInstall
{
    public class MySqlClientHelperInstall
    {
        /// <summary>
        /// Command timeout used by the overloads that take none; ADO.NET reads CommandTimeout in
        /// seconds, so this allows 30 minutes.
        /// </summary>
        private const int TimeOut = 1800;

        // Atributos de la clase 'MySqlClientHelperInstall'
        static MySqlConnection dbConnection;
        /// <summary>
        /// Like dbConnection, this is static, so one successful Login through the field-based
        /// overloads replaces the connection for every instance.
        /// </summary>
        static string dbConnectionString;
        /// <summary>
        /// Set by BeginTransaction and cleared after a successful commit, rollback or close; while
        /// it is set, every command created here is enlisted in it.
        /// </summary>
        MySqlTransaction dbTransaction;

        public MySqlClientHelperInstall() { }

        public static List<string> GetServers()
        {
            // Obtiene la lista de servidores MySql en esta máquina y lo retorna
            List<string> aServers = new List<string>();
            // The first entry is always an empty string, and "localhost" may follow.
            aServers.Add(string.Empty);

            Boolean bIsMySqlLocal = IsMySqlOrMariaDbInstalledLocally();
            if (bIsMySqlLocal && !aServers.Contains("localhost"))
                aServers.Add("localhost");

            return aServers;
        }

        private static Boolean IsMySqlOrMariaDbInstalledLocally()
        {
            try
            {
                // Reading the service list can throw without enough rights; the catch below then
                // makes the check report false.
                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController service in services)
                {
                    // Matches are case-insensitive substrings, so a service named "MySQL80" or
                    // "MariaDB" counts.
                    if (service.ServiceName.IndexOf("mysql", StringComparison.OrdinalIgnoreCase) >= 0 ||
                        service.ServiceName.IndexOf("mariadb", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // No tiene permiso de administrador o no tiene instalado mysql Server
            }

            return false;
        }

        public Boolean Login(string host, string port, string dataBase, string user, string password, ref MySqlConnection DbConnection_Proc, ref string DbConnectionString_Proc)
        {
            // Autentifica la conexión y abre la BBDD

            // Internamente compone el "DbConnectionString"
            MySqlConnectionStringBuilder csbConnection = new MySqlConnectionStringBuilder();
            if (!string.IsNullOrEmpty(host))
            {
                // A port is applied only together with an explicit host; with host "" and port
                // "3307" the server becomes localhost and the port is dropped.
                if (!string.IsNullOrEmpty(port))
                {
                    csbConnection["SERVER"] = host;
                    csbConnection["PORT"] = port;
                }
                else
                {
                    csbConnection["SERVER"] = host;
                }
            }
            else
            {
                // Si el servidor no se informa, tiramos por defecto al servidor local
                csbConnection["SERVER"] = "localhost";
            }

            if (!string.IsNullOrEmpty(dataBase))
                csbConnection["DATABASE"] = dataBase;

            // En caso de no usar un usuario de BBDD específico dejar vacías las variables user y password
            if (!string.IsNullOrEmpty(user))
                csbConnection["UID"] = user;

            if (!string.IsNullOrEmpty(password))
                csbConnection["PASSWORD"] = password;

            // Charset is always forced to utf8, whatever other values were given.
            csbConnection["charset"] = "utf8";

            var sConnectionString = csbConnection.ConnectionString;

            var oDbConnection = new MySqlConnection(sConnectionString);

            try
            {
                // Any failure to open, such as bad credentials or an unreachable host, ends in
                // false.
                oDbConnection.Open();
            }
            catch (Exception)
            {
                return false;
            }

            // The ref outputs are written only after Open succeeds, so on failure the caller's
            // previous connection and string stay as they were; on success the connection they
            // held is closed.
            if (DbConnection_Proc != null)
                DbConnection_Proc.Close();
            DbConnectionString_Proc = sConnectionString;
            DbConnection_Proc = oDbConnection;

            return true;
        }

        public Boolean Login(string host, string port, string dataBase, string user, string password)
        {
            // Abre conexión MySql exitosa usando las variables
            return this.Login(host, port, dataBase, user, password, ref dbConnection, ref dbConnectionString);
        }

        public Boolean Login(string host, string port, string dataBase, string user, string password, ref MySqlConnection DbConnection_Proc)
        {
            // Abre conexión MySql exitosa usando las variables
            string sDbConnectionString = null;
            // The composed connection string is written to this local and then discarded.
            return this.Login(host, port, dataBase, user, password, ref DbConnection_Proc, ref sDbConnectionString);
        }

        public Boolean Login(string host, string port, string dataBase)
        {
            // Abre conexión a la bbdd sin usuario ni contraseña
            return this.Login(host, port, dataBase, null, null, ref dbConnection, ref dbConnectionString);
        }

        public Boolean BeginTransaction()
        {
            try
            {
                // prepara e inicia transacción
                if (!EnableOpenConection())
                    return false;

                // Needs an earlier successful field-based Login; if dbConnection is still null,
                // EnableOpenConection throws and the catch returns false.
                dbTransaction = dbConnection.BeginTransaction();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public Boolean CommitTransaction()
        {
            try
            {
                // prepara y cierra transacción con un commit
                if (dbTransaction == null)
                    return true;

                if (!EnableOpenConection())
                    return false;

                dbTransaction.Commit();
            }
            catch (Exception)
            {
                return false;
            }

            // Cleared only after Commit succeeds; if it throws, the transaction stays set so a
            // rollback can still be tried.
            dbTransaction = null;
            return true;
        }

        public Boolean RollbackTransaction()
        {
            try
            {
                // prepara y cierra transacción con un rollback
                if (dbTransaction == null)
                    return true;

                if (!EnableOpenConection())
                    return false;

                dbTransaction.Rollback();
            }
            catch (Exception)
            {
                return false;
            }

            // Cleared only after Rollback succeeds, as in CommitTransaction.
            dbTransaction = null;
            return true;
        }

        public Boolean ExecuteNonQueryText(string sqlText, int iTimeOut)
        {
            // Ejecuta comando SQL
            try
            {
                // The result is not checked here, so only an exception from the later steps makes
                // this method return false.
                EnableOpenConection();

                MySqlCommand dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandType = CommandType.Text;
                if (dbTransaction != null)
                    dbCommand.Transaction = dbTransaction;
                dbCommand.CommandText = sqlText;
                dbCommand.CommandTimeout = iTimeOut;
                dbCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        public Boolean ExecuteNonQueryText(string sqlText)
        {
            // Ejecuta comando SQL
            return this.ExecuteNonQueryText(sqlText, TimeOut);
        }

        public Boolean ExecuteDataTableText(string sqlText, int iTimeOut, ref DataTable dataTable)
        {
            DataSet dataSet = new DataSet();

            try
            {
                EnableOpenConection();

                MySqlCommand dbCommand = dbConnection.CreateCommand();
                dbCommand.CommandType = CommandType.Text;
                if (dbTransaction != null)
                    dbCommand.Transaction = dbTransaction;
                dbCommand.CommandText = sqlText;
                dbCommand.CommandTimeout = iTimeOut;
                var dbAdapter = CreateAdapter(dbCommand);
                dbAdapter.Fill(dataSet);

                // On success the caller's table is replaced with the first result set. If the
                // statement returns no result set, indexing Tables[0] throws and the method
                // returns false, leaving the caller's table untouched.
                dataTable = dataSet.Tables[0];
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        public Boolean ExecuteDataTableText(string sqlText, ref DataTable dataTable)
        {
            return this.ExecuteDataTableText(sqlText, TimeOut, ref dataTable);
        }

        public Boolean ExecuteStringDataTableText(string sqlText, int iTimeOut, ref string sRes)
        {
            // Retorna en string el primer registro
            DataTable dataTable = null;
            try
            {
                if (!this.ExecuteDataTableText(sqlText, iTimeOut, ref dataTable))
                    return false;

                // Only the first column of the first row is read. Zero rows give an empty string,
                // and a database NULL converts to an empty string through DBNull.ToString.
                if (dataTable.Rows.Count > 0)
                    sRes = dataTable.Rows[0][0].ToString();
                else
                    sRes = string.Empty;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        public Boolean ExecuteStringDataTableText(string sqlText, ref string sRes)
        {
            return this.ExecuteStringDataTableText(sqlText, TimeOut, ref sRes);
        }

        public Boolean CloseConection()
        {
            // Cierra la conexión MySql
            try
            {
                // Closing rolls back a pending transaction, so it is dropped here too.
                dbConnection.Close();
                dbTransaction = null;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private Boolean EnableOpenConection()
        {
            // Comprueba si la conexión responde o la abre
            // Internamente usan el objeto 'dbConnection'

            return dbConnection.Ping() || this.OpenConection();
        }

        private Boolean OpenConection()
        {
            try
            {
                dbConnection.Open();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private IDbDataAdapter CreateAdapter(IDbCommand command)
        {
            // The cast requires a MySqlCommand; any other IDbCommand throws InvalidCastException.
            return new MySqlDataAdapter((MySqlCommand)command);
        }
    }
}
