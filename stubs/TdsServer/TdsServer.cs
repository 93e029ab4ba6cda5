// STAND-IN for Microsoft SQL Server, which cannot run here: a small server on 127.0.0.1 speaking just
// enough of SQL Server's wire protocol (TDS 7.4, no encryption, no MARS) for System.Data.SqlClient as
// DBHelperInstall.SqlClientHelperInstall uses it: sign-in, SQL batches, one-row one-column results and
// transactions. It keeps only the state the installer's statements touch: the logins and databases it
// was told to create answer the existence queries (master.dbo.syslogins, master.dbo.sysdatabases);
// every other statement is accepted and recorded, line by line, in the record file.
// Settings (TdsServer.exe.config): Port, Login and Password of the administrator, Record (the file;
// empty means TdsServer.log in the temporary folder).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace TdsServer
{
    public static class Program
    {
        private static readonly object oLock = new object();
        private static readonly Dictionary<string, string> Logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Only master exists at start. SQL Server also has tempdb, model and msdb, so here an
        /// existence query for those answers "0" and USE on them fails.
        /// </summary>
        private static readonly HashSet<string> Databases = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "master" };
        private static string sRecord;

        public static void Main()
        {
            int iPort = int.Parse(ConfigurationManager.AppSettings["Port"]);
            Logins[ConfigurationManager.AppSettings["Login"]] = ConfigurationManager.AppSettings["Password"];
            sRecord = ConfigurationManager.AppSettings["Record"];
            if (string.IsNullOrEmpty(sRecord))
                sRecord = Path.Combine(Path.GetTempPath(), "TdsServer.log");

            TcpListener listener = new TcpListener(IPAddress.Loopback, iPort);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + iPort + ", record: " + sRecord);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client.GetStream()).Run()) { IsBackground = true }.Start();
            }
        }

        private static void Record(string sLine)
        {
            lock (oLock)
                File.AppendAllText(sRecord, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sLine + Environment.NewLine);
        }

        /// <summary>One client connection: its login, database and transaction.</summary>
        private class Session
        {
            private const byte PRELOGIN = 0x12, LOGIN7 = 0x10, SQLBATCH = 0x01, TRANSACTION = 0x0E, REPLY = 0x04;
            private const int TM_BEGIN_XACT = 5, TM_COMMIT_XACT = 7, TM_ROLLBACK_XACT = 8;

            private readonly Stream stream;
            private string sLogin;
            private string sDatabase = "master";
            private long lTransaction;

            public Session(Stream stream)
            {
                this.stream = stream;
            }

            public void Run()
            {
                try
                {
                    byte bType;
                    byte[] message;
                    while ((message = ReadMessage(out bType)) != null)
                    {
                        // Any other message type, such as an RPC request or an attention, is read
                        // and dropped without a reply, so the client keeps waiting. SQL Server
                        // answers each request.
                        if (bType == PRELOGIN) Send(PreLoginReply());
                        else if (bType == LOGIN7) { if (!Login(message)) return; }
                        else if (bType == SQLBATCH) Send(Batch(Encoding.Unicode.GetString(message, SkipHeaders(message), message.Length - SkipHeaders(message))));
                        else if (bType == TRANSACTION) Send(Transaction(message, SkipHeaders(message)));
                    }
                }
                catch (IOException)
                {
                    // The client has gone.
                }
                finally
                {
                    stream.Close();
                }
            }

            /// <summary>A message is one or more packets; the last has the end-of-message bit.</summary>
            private byte[] ReadMessage(out byte bType)
            {
                MemoryStream message = new MemoryStream();
                byte[] header = new byte[8];
                bType = 0;
                do
                {
                    if (!ReadFull(header, 8)) return null;
                    bType = header[0];
                    byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                    if (!ReadFull(data, data.Length)) return null;
                    message.Write(data, 0, data.Length);
                }
                while ((header[1] & 0x01) == 0);
                return message.ToArray();
            }

            private bool ReadFull(byte[] buffer, int iCount)
            {
                for (int iRead = 0, n; iRead < iCount; iRead += n)
                    if ((n = stream.Read(buffer, iRead, iCount - iRead)) == 0) return false;
                return true;
            }

            private void Send(byte[] message)
            {
                const int PACKET = 4096;
                for (int i = 0; i == 0 || i < message.Length; i += PACKET - 8)
                {
                    int iLength = Math.Min(PACKET - 8, message.Length - i);
                    byte[] packet = new byte[iLength + 8];
                    packet[0] = REPLY;
                    packet[1] = (byte)(i + iLength >= message.Length ? 1 : 0);
                    packet[2] = (byte)(packet.Length >> 8);
                    packet[3] = (byte)packet.Length;
                    packet[6] = 1;
                    Array.Copy(message, i, packet, 8, iLength);
                    stream.Write(packet, 0, packet.Length);
                }
                stream.Flush();
            }

            /// <summary>Batches and transaction requests start with ALL_HEADERS: its total length comes first.</summary>
            private static int SkipHeaders(byte[] message)
            {
                return BitConverter.ToInt32(message, 0);
            }

            private static byte[] PreLoginReply()
            {
                // Options: version 15.0.2000, encryption not supported, no instance, no thread id, no MARS.
                byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
                // Encryption is always reported as not supported, so nothing is encrypted, not
                // even the login. SQL Server normally encrypts at least the login.
                byte[] tokens = { 0, 1, 2, 3, 4 };
                MemoryStream reply = new MemoryStream();
                int iOffset = options.Length * 5 + 1;
                for (int i = 0; i < options.Length; i++)
                {
                    reply.Write(new[] { tokens[i], (byte)(iOffset >> 8), (byte)iOffset, (byte)(options[i].Length >> 8), (byte)options[i].Length }, 0, 5);
                    iOffset += options[i].Length;
                }
                reply.WriteByte(0xFF);
                foreach (byte[] option in options)
                    reply.Write(option, 0, option.Length);
                return reply.ToArray();
            }

            private static string LoginString(byte[] login, int iField)
            {
                return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, iField), BitConverter.ToUInt16(login, iField + 2) * 2);
            }

            /// <summary>LOGIN7: user name at 40, password at 44 (each byte XOR 0xA5 after a nibble swap), database at 68.</summary>
            private bool Login(byte[] login)
            {
                string sUser = LoginString(login, 40);
                byte[] password = Encoding.Unicode.GetBytes(LoginString(login, 44));
                for (int i = 0; i < password.Length; i++)
                {
                    byte b = (byte)(password[i] ^ 0xA5);
                    password[i] = (byte)(b << 4 | b >> 4);
                }
                string sPassword = Encoding.Unicode.GetString(password);
                string sCatalog = LoginString(login, 68);
                Tokens reply = new Tokens();
                lock (oLock)
                {
                    string sKnown;
                    if (!Logins.TryGetValue(sUser, out sKnown) || sKnown != sPassword)
                    {
                        Send(reply.Error(18456, 14, "Login failed for user '" + sUser + "'.").Done(0x02, 0, 0).ToArray());
                        return false;
                    }
                    if (sCatalog != "" && !Databases.Contains(sCatalog))
                    {
                        Send(reply.Error(4060, 11, "Cannot open database \"" + sCatalog + "\" requested by the login. The login failed.").Done(0x02, 0, 0).ToArray());
                        return false;
                    }
                }
                sLogin = sUser;
                if (sCatalog != "") sDatabase = sCatalog;
                Send(reply.EnvChange(1, sDatabase, "master").EnvChange(4, "4096", "4096").LoginAck().Done(0, 0, 0).ToArray());
                return true;
            }

            private static string Unquote(string sText, string sQuote)
            {
                return sText.Replace(sQuote + sQuote, sQuote);
            }

            private byte[] Batch(string sSql)
            {
                Tokens reply = new Tokens();
                Match m;
                lock (oLock)
                {
                    if ((m = Regex.Match(sSql, @"^\s*USE\s+\[?((?:[^\]]|\]\])+?)\]?\s*;?\s*$", RegexOptions.IgnoreCase)).Success)
                    {
                        string sName = Unquote(m.Groups[1].Value, "]");
                        if (!Databases.Contains(sName))
                            return reply.Error(911, 16, "Database '" + sName + "' does not exist.").Done(0x02, 0, 0).ToArray();
                        reply.EnvChange(1, sName, sDatabase);
                        sDatabase = sName;
                        return reply.Done(0, 0, 0).ToArray();
                    }
                    // Only queries in this exact IF EXISTS … SELECT '1' ELSE SELECT '0' shape get
                    // a result. Any other SELECT falls through, is recorded, and gets a bare DONE
                    // with no rows, where SQL Server would return its result set.
                    if ((m = Regex.Match(sSql, @"EXISTS\s*\(\s*SELECT\s+\w+\s+FROM\s+master\.dbo\.(syslogins|sysdatabases)\s+WHERE\s+name\s*=\s*N?'((?:[^']|'')*)'\s*\)\s*\)\s*SELECT\s+'1'\s+ELSE\s+SELECT\s+'0'", RegexOptions.IgnoreCase)).Success)
                    {
                        string sName = Unquote(m.Groups[2].Value, "'");
                        bool bIs = m.Groups[1].Value.ToLower() == "syslogins" ? Logins.ContainsKey(sName) : Databases.Contains(sName);
                        return reply.Value(bIs ? "1" : "0").ToArray();
                    }
                    if ((m = Regex.Match(sSql, @"^\s*CREATE\s+LOGIN\s+\[((?:[^\]]|\]\])+)\]\s+WITH\s+PASSWORD\s*=\s*N?'((?:[^']|'')*)'", RegexOptions.IgnoreCase)).Success)
                    {
                        string sName = Unquote(m.Groups[1].Value, "]");
                        if (Logins.ContainsKey(sName))
                            return reply.Error(15025, 16, "The server principal '" + sName + "' already exists.").Done(0x02, 0, 0).ToArray();
                        Logins[sName] = Unquote(m.Groups[2].Value, "'");
                    }
                    else if ((m = Regex.Match(sSql, @"^\s*CREATE\s+DATABASE\s+\[((?:[^\]]|\]\])+)\]", RegexOptions.IgnoreCase)).Success)
                    {
                        string sName = Unquote(m.Groups[1].Value, "]");
                        if (!Databases.Add(sName))
                            return reply.Error(1801, 16, "Database '" + sName + "' already exists. Choose a different database name.").Done(0x02, 0, 0).ToArray();
                    }
                }
                // Every statement reaching this point is only recorded and reported as done, with
                // no row count and no error, even where SQL Server would reject it. DROP, ALTER or
                // GRANT statements change nothing here.
                Record(sLogin + "@" + sDatabase + (lTransaction != 0 ? " (transaction " + lTransaction + ")" : "") + ": " + sSql.Replace("\r", " ").Replace("\n", " "));
                return reply.Done(0, 0, 0).ToArray();
            }

            /// <summary>
            /// A ROLLBACK here only records. Logins and databases created inside the transaction
            /// stay, whereas SQL Server undoes a rolled-back transaction's work. A second BEGIN
            /// simply replaces the descriptor.
            /// </summary>
            private byte[] Transaction(byte[] message, int iRequest)
            {
                int iType = BitConverter.ToUInt16(message, iRequest);
                Tokens reply = new Tokens();
                if (iType == TM_BEGIN_XACT)
                {
                    lTransaction = DateTime.Now.Ticks;
                    reply.EnvChange(8, BitConverter.GetBytes(lTransaction), new byte[0]);
                    Record(sLogin + "@" + sDatabase + ": BEGIN TRANSACTION " + lTransaction);
                }
                else if (iType == TM_COMMIT_XACT || iType == TM_ROLLBACK_XACT)
                {
                    reply.EnvChange(iType == TM_COMMIT_XACT ? 9 : 10, new byte[0], BitConverter.GetBytes(lTransaction));
                    Record(sLogin + "@" + sDatabase + ": " + (iType == TM_COMMIT_XACT ? "COMMIT" : "ROLLBACK") + " TRANSACTION " + lTransaction);
                    lTransaction = 0;
                }
                return reply.Done(0, 0, 0).ToArray();
            }
        }

        /// <summary>The tokens of a reply, written little-endian as TDS wants them.</summary>
        private class Tokens
        {
            private readonly MemoryStream ms = new MemoryStream();
            private readonly BinaryWriter w;

            public Tokens()
            {
                w = new BinaryWriter(ms, Encoding.Unicode);
            }

            public byte[] ToArray()
            {
                w.Flush();
                return ms.ToArray();
            }

            private static byte[] BVarChar(string sText)
            {
                byte[] text = Encoding.Unicode.GetBytes(sText);
                byte[] result = new byte[text.Length + 1];
                result[0] = (byte)sText.Length;
                text.CopyTo(result, 1);
                return result;
            }

            private static byte[] BVarByte(byte[] data)
            {
                byte[] result = new byte[data.Length + 1];
                result[0] = (byte)data.Length;
                data.CopyTo(result, 1);
                return result;
            }

            private Tokens Env(int iType, byte[] newValue, byte[] oldValue)
            {
                w.Write((byte)0xE3);
                w.Write((ushort)(1 + newValue.Length + oldValue.Length));
                w.Write((byte)iType);
                w.Write(newValue);
                w.Write(oldValue);
                return this;
            }

            public Tokens EnvChange(int iType, string sNew, string sOld)
            {
                return Env(iType, BVarChar(sNew), BVarChar(sOld));
            }

            /// <summary>Begin (8), commit (9) and rollback (10) carry the 8-byte transaction descriptor.</summary>
            public Tokens EnvChange(int iType, byte[] newDescriptor, byte[] oldDescriptor)
            {
                return Env(iType, BVarByte(newDescriptor), BVarByte(oldDescriptor));
            }

            public Tokens LoginAck()
            {
                byte[] name = BVarChar("Microsoft SQL Server");
                w.Write((byte)0xAD);
                w.Write((ushort)(1 + 4 + name.Length + 4));
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                w.Write(name);
                w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
                return this;
            }

            public Tokens Error(int iNumber, int iClass, string sMessage)
            {
                byte[] server = BVarChar("TdsServer");
                w.Write((byte)0xAA);
                w.Write((ushort)(4 + 1 + 1 + 2 + sMessage.Length * 2 + server.Length + 1 + 4));
                w.Write(iNumber);
                w.Write((byte)1);
                w.Write((byte)iClass);
                w.Write((ushort)sMessage.Length);
                w.Write(Encoding.Unicode.GetBytes(sMessage));
                w.Write(server);
                w.Write((byte)0);
                w.Write(1);
                return this;
            }

            public Tokens Done(int iStatus, int iCommand, long lRows)
            {
                w.Write((byte)0xFD);
                w.Write((ushort)iStatus);
                w.Write((ushort)iCommand);
                w.Write(lRows);
                return this;
            }

            /// <summary>A result of one row and one unnamed nvarchar column.</summary>
            public Tokens Value(string sValue)
            {
                w.Write((byte)0x81);
                w.Write((ushort)1);
                w.Write(0);                                             // user type
                w.Write((ushort)1);                                     // nullable
                w.Write((byte)0xE7);                                    // nvarchar
                w.Write((ushort)8000);
                w.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });   // collation
                w.Write((byte)0);                                       // no name
                w.Write((byte)0xD1);
                w.Write((ushort)(sValue.Length * 2));
                w.Write(Encoding.Unicode.GetBytes(sValue));
                return Done(0x10, 0xC1, 1);
            }
        }
    }
}
