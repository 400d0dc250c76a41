// Stand-in for SQL Server, which does not run here. It listens on 127.0.0.1 at the port given
// first on its command line, loads the T-SQL scripts named after it into an in-memory SQLite
// database and answers System.Data.SqlClient's stored procedure calls with just enough TDS:
// PRELOGIN without encryption, LOGIN7 (any login), RPC. Each procedure's SELECT runs in SQLite
// with the call's parameters bound by name; ints go back as INTN, everything else as NVARCHAR.
// Usage: mono SqlServer.exe PORT SCRIPT.sql [SCRIPT.sql ...]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public static class TdsServer
    {
        private static readonly SqliteConnection Db = new SqliteConnection("Data Source=:memory:");
        private static readonly Dictionary<string, string> Procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args.Skip(1)).Join();
        }

        /// <summary>
        /// Runs the scripts' table and insert batches, keeps each procedure's SELECT, then serves
        /// every connection on a thread of its own. Returns the thread that accepts connections.
        /// </summary>
        public static Thread Start(int port, IEnumerable<string> scripts)
        {
            Db.Open();
            foreach (string script in scripts)
            {
                foreach (string batch in Regex.Split(File.ReadAllText(script), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    // Of each procedure, only the SELECT after AS is kept, and it later runs as
                    // SQLite SQL. SQL Server runs the whole T-SQL body, so a body with other
                    // statements or T-SQL-only syntax behaves differently here.
                    Match procedure = Regex.Match(batch, @"^\s*CREATE\s+PROC(?:EDURE)?\s+(\w+).*?\bAS\s+(SELECT\b.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    if (procedure.Success)
                    {
                        Procedures[procedure.Groups[1].Value] = procedure.Groups[2].Value;
                    }
                    else if (batch.Trim().Length > 0)
                    {
                        new SqliteCommand(batch, Db).ExecuteNonQuery();
                    }
                }
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread accept = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true };
            accept.Start();
            return accept;
        }

        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    Stream stream = client.GetStream();
                    byte type;
                    byte[] message;
                    while ((message = Read(stream, out type)) != null)
                    {
                        MemoryStream answer = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(answer, Encoding.Unicode);
                        if (type == 18)
                        {
                            // PRELOGIN: VERSION and ENCRYPTION = 2 (not supported), so all stays plain.
                            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 2 });
                        }
                        else if (type == 16)
                        {
                            // LOGINACK for TDS 7.4, then DONE.
                            string name = "SqlServer stand-in";
                            // Any LOGIN7 is acknowledged without reading its user, password or
                            // database. SQL Server checks them and can refuse the login.
                            w.Write((byte)0xAD);
                            w.Write((ushort)(10 + 2 * name.Length));
                            w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)name.Length });
                            w.Write(name.ToCharArray());
                            w.Write(new byte[] { 1, 0, 0, 0 });
                            Done(w, 0xFD, 0, 0);
                        }
                        else if (type == 3)
                        {
                            Call(message, w);
                        }
                        else
                        {
                            // Every other message, such as a plain SQL batch, gets only an empty
                            // DONE and runs nothing. SQL Server executes it.
                            Done(w, 0xFD, 0, 0);
                        }
                        Send(stream, answer.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as an unknown procedure name or a SQLite error, ends the
                // connection with no reply. SQL Server would send an error token and keep the
                // connection.
                Console.Error.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// An RPC: ALL_HEADERS, the procedure's name, option flags, then each parameter as name,
        /// status and TYPE_INFO (INTN or GUID) with its value.
        /// </summary>
        private static void Call(byte[] message, BinaryWriter w)
        {
            int pos = BitConverter.ToInt32(message, 0);
            int length = BitConverter.ToUInt16(message, pos);
            string name = Encoding.Unicode.GetString(message, pos + 2, 2 * length);
            pos += 4 + 2 * length;
            // All calls share one in-memory SQLite connection and so run one at a time. SQL Server
            // runs sessions side by side.
            lock (Db)
            {
                SqliteCommand command = new SqliteCommand(Procedures[name], Db);
                while (pos < message.Length)
                {
                    length = message[pos];
                    string parameter = Encoding.Unicode.GetString(message, pos + 1, 2 * length);
                    pos += 1 + 2 * length + 1;
                    byte dataType = message[pos];
                    length = message[pos + 2];
                    pos += 3;
                    object value = DBNull.Value;
                    // Only GUID and integer parameters are decoded, and a length of 0 binds
                    // DBNull. SQL Server accepts every TDS parameter type.
                    if (length > 0 && dataType == 0x24)
                    {
                        value = new Guid(message.Skip(pos).Take(16).ToArray()).ToString().ToUpperInvariant();
                    }
                    else if (length > 0)
                    {
                        value = length == 8 ? BitConverter.ToInt64(message, pos) : BitConverter.ToInt32(message, pos);
                    }
                    command.Parameters.AddWithValue(parameter, value);
                    pos += length;
                }

                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    bool[] isInt = Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetDataTypeName(i).ToUpperInvariant().Contains("INT")).ToArray();
                    w.Write((byte)0x81);
                    w.Write((ushort)isInt.Length);
                    for (int i = 0; i < isInt.Length; i++)
                    {
                        w.Write(0);
                        w.Write((ushort)1);
                        w.Write(isInt[i] ? new byte[] { 0x26, 4 } : new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                        w.Write((byte)reader.GetName(i).Length);
                        w.Write(reader.GetName(i).ToCharArray());
                    }

                    long rows = 0;
                    for (; reader.Read(); rows++)
                    {
                        w.Write((byte)0xD1);
                        for (int i = 0; i < isInt.Length; i++)
                        {
                            if (reader.IsDBNull(i))
                            {
                                w.Write(isInt[i] ? new byte[] { 0 } : new byte[] { 0xFF, 0xFF });
                            }
                            else if (isInt[i])
                            {
                                w.Write((byte)4);
                                w.Write(Convert.ToInt32(reader.GetValue(i)));
                            }
                            else
                            {
                                string text = Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                                w.Write((ushort)(2 * text.Length));
                                w.Write(text.ToCharArray());
                            }
                        }
                    }

                    Done(w, 0xFF, 0x10, rows);
                    w.Write((byte)0x79);
                    w.Write(0);
                    Done(w, 0xFE, 0, 0);
                }
            }
        }

        private static void Done(BinaryWriter w, byte token, ushort status, long rows)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(rows);
        }

        /// <summary>
        /// One message, from as many packets as it takes; null when the client has gone.
        /// </summary>
        private static byte[] Read(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                if (!Fill(stream, header))
                {
                    type = 0;
                    return null;
                }
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!Fill(stream, body))
                {
                    type = 0;
                    return null;
                }
                message.Write(body, 0, body.Length);
            }
            while ((header[1] & 1) == 0);
            type = header[0];
            return message.ToArray();
        }

        private static bool Fill(Stream stream, byte[] buffer)
        {
            for (int done = 0, read; done < buffer.Length; done += read)
            {
                if ((read = stream.Read(buffer, done, buffer.Length - done)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a reply as packets of type 4 of at most 4,096 bytes, the last one marked.
        /// </summary>
        private static void Send(Stream stream, byte[] data)
        {
            for (int pos = 0; ; pos += 4088)
            {
                int length = Math.Min(4088, data.Length - pos);
                bool last = pos + length >= data.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 4;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = 1;
                Buffer.BlockCopy(data, pos, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                if (last)
                {
                    return;
                }
            }
        }
    }
}
