using System;
using System.Collections.Generic;
#if NETFRAMEWORK
// The framework's client: Microsoft.Data.SqlClient's .NET Framework build needs a Windows-only
// native library, which the Windows Forms version cannot load under Mono.
using System.Data.Sql;
using System.Data.SqlClient;
#else
using Microsoft.Data.Sql;
using Microsoft.Data.SqlClient;
#endif
using Microsoft.Win32;
using System.Data;

namespace DBHelperInstall
{
    /// <summary>
    /// Clase Base donde se encuentra los procedimientos para el tratamiento de BBDD SQL
    /// Concepción de código para tratamiento de transacciones en framework .NET core
    /// </summary>
    public partial class SqlClientHelperInstall
    {

        private const Int32 TimeOut = 1800;

        /// <summary>
        /// The connection and its string are static, so every instance of this class shares one
        /// connection, and the Login overloads that fill these fields replace it for all of them.
        /// The transaction below belongs to each instance but runs on that shared connection.
        /// </summary>
        static SqlConnection sqlConnection = null;
        static string sqlConnectionString = null;
        SqlTransaction sqlTransaction = null;

        public SqlClientHelperInstall()
        {
        }

        public static List<string> GetServers()
        {
            // The list always starts with an empty entry, so callers get at least one item even
            // when nothing is found. Passing that entry to Login as the host connects to
            // localhost, and an empty name from either source is merged into it by the Contains
            // checks.
            List<string> serversEncontrados = new List<string>() { "" };

            // 1. Detección Remota (Vía SQL Browser)
            foreach (string remoto in GetServersFromBrowserService())
            {
                // Contains here is ordinal and case-sensitive, so "SRV1\SQLEXPRESS" and
                // "srv1\SQLEXPRESS" are both kept. Network entries come first, and a local
                // instance already found on the network keeps its earlier position.
                if (!serversEncontrados.Contains(remoto))
                {
                    serversEncontrados.Add(remoto);
                }
            }

            // 2. Añadir Locales: Usamos .Contains() para un único método directo
            foreach (string local in GetLocalInstancesFromRegistry())
            {
                if (!serversEncontrados.Contains(local))
                {
                    serversEncontrados.Add(local);
                }
            }

            return serversEncontrados;
        }

        private static List<string> GetServersFromBrowserService()
        {
            List<string> lista = new();
            // Any failure, including a disabled browser service, ends the scan. Rows added before
            // the failure are still returned, so the list may be partial or empty.
            try
            {
                DataTable dt = SqlDataSourceEnumerator.Instance.GetDataSources();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string nombreServidor;

                    // Verificamos si existe el valor de la nueva columna
                    if (!string.IsNullOrEmpty(dt.Rows[i]["InstanceName"] as string))
                    {
                        // Using "as string" turns a DBNull instance name into null, which sends it
                        // to the plain server name branch. For example, "SRV1" with "SQLEXPRESS"
                        // gives "SRV1\SQLEXPRESS".
                        nombreServidor = dt.Rows[i]["ServerName"]?.ToString() + "\\" + dt.Rows[i]["InstanceName"].ToString();
                    }
                    else
                    {
                        // Si el campo InstanceName viene vacío, usamos el método antiguo compatible
                        nombreServidor = dt.Rows[i]["ServerName"].ToString();
                    }

                    lista.Add(nombreServidor);
                }
            }
            catch
            {
                // Ignorar si el servicio SQL Browser está deshabilitado
            }
            return lista;
        }

        /// <summary>
        /// Consulta las Claves de Registro locales para obtener las instancias instaladas
        /// </summary>
        private static List<string> GetLocalInstancesFromRegistry()
        {
            List<string> listaLocal = new();

            // Definimos manualmente las dos vistas para evitar el using de System.Linq
            RegistryView[] vistas = { RegistryView.Registry64, RegistryView.Registry32 };

            // 64-bit and 32-bit installs register under different registry views, so both are
            // read. The same instance can appear in both views, and the check before Add keeps
            // only one copy.
            foreach (var view in vistas)
            {
                // A failure in one view is swallowed so the other view is still read.
                try
                {
                    using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey regKeySql = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
                    {
                        if (regKeySql == null)
                            continue;

                        foreach (string instanceNickname in regKeySql.GetValueNames())
                        {
                            // The default instance is reached by the machine name alone, and a
                            // named instance by MACHINE\NAME. On "PC01", "SQLEXPRESS" becomes
                            // "PC01\SQLEXPRESS".
                            string sourceFormat = instanceNickname.Equals("MSSQLSERVER", StringComparison.OrdinalIgnoreCase)
                                              ? Environment.MachineName
                                              : Environment.MachineName + @"\" + instanceNickname;

                            if (!listaLocal.Contains(sourceFormat))
                            {
                                listaLocal.Add(sourceFormat);
                            }
                        }
                    }
                }
                catch
                {
                    // Ignorar lecturas de llave bloqueadas
                }
            }

            return listaLocal;
        }

        /// <summary>
        /// Función que permite conectarse a una BBDD SQL, por SQL o por Directorio Activo 
        /// </summary>
        /// <param name="host">Pertenece a la IP del Servidor SQL</param>
        /// <param name="sPort">Pertenece al puerto del Servidor SQL</param>
        /// <param name="dataBase">Pertenece al nombre de la BBDD Destino</param>
        /// <param name="user">Pertenece al Usuario de la BBDD</param>
        /// <param name="password">Pertenece al password del usuario de la BBDD</param>
        /// <param name="sqlConnection_Proc">Valor pasado por referencia de la Conexion SQLConnection</param>
        /// <param name="sqlConnectionString_Proc">Valor pasado por referencia del String de Conexion SQL</param>
        /// <returns>Booleano que indica si la conexion se ha realizado correctamente</returns>
        public bool Login(String host, String sPort, String dataBase, String user, String password, ref SqlConnection sqlConnection_Proc, ref String sqlConnectionString_Proc)
        {
            string connection = "";
            string port = string.IsNullOrEmpty(sPort) ? "" : "," + sPort;

            if (!string.IsNullOrEmpty(host))
            {
                connection += "Server=" + host + port + "; ";
            }
            else
            {
                connection += "Server=localhost" + port + "; ";
            }

            if (!string.IsNullOrEmpty(dataBase))
            {
                connection += "Initial Catalog=" + dataBase + ";";
            }

            user ??= "";
            password ??= "";

            // A SQL login is used only when both user and password are non-empty. If either is
            // empty, the connection falls back to Windows sign-in.
            if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password))
            {
                connection += "User ID=" + user + "; Password=" + password + ";";
            }
            else
            {
                connection += "Integrated Security = SSPI;";
            }

            // Multiple active result sets let several commands or readers be open on this one
            // connection at the same time.
            connection += "MultipleActiveResultSets=True;";

            // Apertura de la conexión de BBDD
            SqlConnection sqlConnectionNew;
            // On any failure Login returns false and leaves both ref arguments as they were. They
            // are assigned only after Open succeeds.
            try
            {
                sqlConnectionNew = new SqlConnection(connection);
                sqlConnectionNew.Open();
            }
            catch (SqlException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }

            // The connection replaced here is closed, so a repeated Login leaves none open.
            if (sqlConnection_Proc != null)
                sqlConnection_Proc.Close();
            sqlConnectionString_Proc = connection;
            sqlConnection_Proc = sqlConnectionNew;

            return true;
        }

        /// <summary>
        /// Sobrecarga del método Login
        /// </summary>
        /// <param name="host">Pertenece a la IP del Servidor SQL</param>
        /// <param name="sPort">Pertenece al puerto del Servidor SQL</param>
        /// <param name="dataBase">Pertenece al nombre de la BBDD Destino</param>
        /// <param name="user">Pertenece al Usuario de la BBDD</param>
        /// <param name="password">Pertenece al password del usuario de la BBDD</param>
        /// <returns>Booleano que indica si la conexion se ha realizado correctamente</returns>
        public bool Login(string host, string sPort, string dataBase, string user, string password)
        {
            // This overload stores the connection and its string in the shared static fields,
            // which every command, transaction and close method then uses.
            return Login(host, sPort, dataBase, user, password, ref sqlConnection, ref sqlConnectionString);
        }

        /// <summary>
        /// Sobrecarga del método Login
        /// </summary>
        /// <param name="host">Pertenece a la IP del Servidor SQL</param>
        /// <param name="sPort">Pertenece al puerto del Servidor SQL</param>
        /// <param name="dataBase">Pertenece al nombre de la BBDD Destino</param>
        /// <param name="user">Pertenece al Usuario de la BBDD</param>
        /// <param name="password">Pertenece al password del usuario de la BBDD</param>
        /// <param name="sqlConnection_Proc">>Valor pasado por referencia de la Conexion SQLConnection</param>
        /// <returns>Booleano que indica si la conexion se ha realizado correctamente</returns>
        public bool Login(string host, string sPort, string dataBase, string user, string password, ref SqlConnection sqlConnection_Proc)
        {
            string sqlConnectionString_Proc = null;
            // This overload hands the connection back only through the ref argument and leaves the
            // shared fields unchanged, so the Execute methods of this class do not use it.
            return Login(host, sPort, dataBase, user, password, ref sqlConnection_Proc, ref sqlConnectionString_Proc);
        }

        /// <summary>
        /// Sobrecarga del método Login
        /// </summary>
        /// <param name="host">Pertenece a la IP del Servidor SQL</param>
        /// <param name="sPort">Pertenece al puerto del Servidor SQL</param>
        /// <param name="dataBase">Pertenece al nombre de la BBDD Destino</param>
        /// <returns>Booleano que indica si la conexion se ha realizado correctamente</returns>
        public bool Login(string host, string sPort, string dataBase)
        {
            return Login(host, sPort, dataBase, null, null, ref sqlConnection, ref sqlConnectionString);
        }

        /// <summary>
        /// Inicia una transacion SQL
        /// </summary>
        /// <returns>Booleano que indica si la creacion de la transacion se ha realizado correctamente</returns>
        public bool BeginTransaction()
        {
            try
            {
                // Before any Login the shared connection is null, and the exception this raises is
                // caught below and reported as false.
                if (!EnableOpenConection())
                {
                    return false;
                }
                // SqlClient allows only one pending transaction per connection, so a second call
                // before commit or rollback fails, returns false and keeps the existing
                // transaction.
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

        /// <summary>
        /// Realiza un Commit de la transaccion
        /// </summary>
        /// <returns>Booleano que indica si el Commit se ha realizado correctamente</returns>
        public bool CommitTransaction()
        {
            try
            {
                // Having no pending transaction counts as success.
                if (sqlTransaction == null)
                {
                    return true;
                }
                if (!EnableOpenConection())
                {
                    return false;
                }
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
            // The field is cleared only after a successful commit. On failure it stays set, so
            // later commands still join it and a rollback can still be tried.
            sqlTransaction = null;
            return true;
        }

        /// <summary>
        /// Realiza un rollback de la transaccion
        /// </summary>
        /// <returns>Booleano que indica si el rollback se ha realizado correctamente</returns>
        public bool RollbackTransaction()
        {
            try
            {
                if (sqlTransaction == null)
                {
                    return true;
                }
                if (!EnableOpenConection())
                {
                    return false;
                }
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

        /// <summary>
        /// Ejecuta un update en base de datos
        /// </summary>
        /// <param name="sqlText">Update SQL a ejecutar</param>
        /// <param name="iTimeOut">Timeout de la consulta</param>
        /// <returns>Booleano que indica el resultado de la ejecución</returns>
        public bool ExecuteNonQueryText(string sqlText, int iTimeOut)
        {
            SqlCommand cmdSQL = new SqlCommand();
            try
            {
                if (!EnableOpenConection())
                {
                    return false;
                }

                cmdSQL.Connection = sqlConnection;
                cmdSQL.CommandType = CommandType.Text;
                // SqlClient requires a command to carry the pending transaction of its connection,
                // otherwise execution throws.
                if (sqlTransaction != null)
                {
                    cmdSQL.Transaction = sqlTransaction;
                }
                cmdSQL.CommandText = sqlText;
                // The timeout is in seconds, and 0 means no limit. The overload without a timeout
                // passes 1800, which is 30 minutes.
                cmdSQL.CommandTimeout = iTimeOut;

                cmdSQL.ExecuteNonQuery();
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
        /// Ejecuta un update en base de datos
        /// </summary>
        /// <param name="sqlText">Update SQL a ejecutar</param>
        /// <returns>Booleano que indica el resultado de la ejecución</returns>
        public bool ExecuteNonQueryText(string sqlText)
        {
            return ExecuteNonQueryText(sqlText, TimeOut);
        }

        /// <summary>
        /// Ejecuta un select en base de datos
        /// </summary>
        /// <param name="sqlText">Select SQL a ejecutar</param>
        /// <param name="iTimeOut">Timeout de la consulta</param>
        /// <param name="dataset">Valor pasado por referencia del dataset con los datos devueltos</param>
        /// <returns>Booleano que indica el resultado de la ejecución</returns>
        public bool ExecuteDataSetText(string sqlText, int iTimeOut, ref DataSet dataset)
        {
            SqlDataAdapter dAdapter = new SqlDataAdapter();
            // The dataset is replaced before anything runs, so on a false result the caller holds
            // an empty DataSet, not its previous one.
            dataset = new DataSet();

            SqlCommand sqlCommand = new SqlCommand();
            try
            {
                EnableOpenConection();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                if (sqlTransaction != null)
                {
                    sqlCommand.Transaction = sqlTransaction;
                }
                sqlCommand.CommandText = sqlText;
                sqlCommand.CommandTimeout = iTimeOut;
                dAdapter.SelectCommand = sqlCommand;

                dAdapter.Fill(dataset);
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
        /// Ejecuta un select en base de datos
        /// </summary>
        /// <param name="sqlText">Select SQL a ejecutar</param>
        /// <param name="dataset">Valor pasado por referencia del dataset con los datos devueltos</param>
        /// <returns>Booleano que indica el resultado de la ejecución</returns>
        public bool ExecuteDataSetText(string sqlText, ref DataSet dataset)
        {
            return ExecuteDataSetText(sqlText, TimeOut, ref dataset);
        }

        /// <summary>
        /// Ejecuta un select de una sola columna una sola fila en base de datos
        /// </summary>
        /// <param name="sqlText">Select SQL a ejecutar</param>
        /// <param name="iTimeOut">Timeout de la consulta</param>
        /// <param name="sRes">Valor pasado por referencia con los datos devueltos por la consulta</param>
        /// <returns>Booleano que indica el resultado de la ejecución</returns>
        public bool ExecuteStringDataSetText(string sqlText, int iTimeOut, ref string sRes)
        {
            DataSet dataset = null;
            try
            {
                if (!ExecuteDataSetText(sqlText, iTimeOut, ref dataset))
                {
                    return false;
                }

                // Only the first column of the first row of the first table is read. An empty
                // result throws, returns false and leaves sRes unchanged, while a NULL value
                // becomes an empty string.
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

        /// <summary>
        /// Ejecuta un select de una sola columna una sola fila en base de datos
        /// </summary>
        /// <param name="sqlText">Select SQL a ejecutar</param>
        /// <param name="sRes">Valor pasado por referencia con los datos devueltos por la consulta</param>
        /// <returns>Booleano que indica el resultado de la ejecución</returns>
        public bool ExecuteStringDataSetText(string sqlText, ref string sRes)
        {
            return ExecuteStringDataSetText(sqlText, TimeOut, ref sRes);
        }

        /// <summary>
        /// Cierra la conexión de BBDD
        /// </summary>
        /// <returns>Booleano que indica si se ha efectuado el cierre de la conexion</returns>
        public bool CloseConection()
        {
            try
            {
                // Close keeps the connection object and its string, so the next command reopens it
                // through EnableOpenConection. It rolls back a pending transaction, which is
                // dropped too.
                sqlConnection.Close();
                sqlTransaction = null;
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
        /// Comprueba el estado de la conexión y la abre si es preciso
        /// </summary>
        /// <returns>Booleano que indica si se ha efectuado la apertura de la conexion o no es necesaria</returns>
        private bool EnableOpenConection()
        {
            // Any state other than Closed or Broken, such as Open, Connecting or Executing, counts
            // as usable without reopening.
            if ((sqlConnection.State != ConnectionState.Closed && sqlConnection.State != ConnectionState.Broken) || OpenConection())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Abre la conexión de BBDD
        /// </summary>
        /// <returns>Booleano que indica si se ha efectuado la apertura de la conexion</returns>
        private bool OpenConection()
        {
            try
            {
                // A broken connection must be closed before it can open again.
                if (sqlConnection.State == ConnectionState.Broken)
                    sqlConnection.Close();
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
