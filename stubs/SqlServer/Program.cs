// Stand-in for Microsoft SQL Server, an outside server that no package serves. It serves irdbTest Join,
// the import tool's SQLSERVER data source and irdbcom.addSqlServerTable on loopback, speaking only the
// part of TDS (MS-TDS) that System.Data.SqlClient uses for them: pre-login (encryption not supported,
// so connection strings say Encrypt=false), login7 (accepted, there are no users) and SQL batches.
// SQLite (Microsoft.Data.Sqlite) runs each batch on one database file; a SET session option is
// accepted with no effect.
//    SqlServer <port> <SQLite database file>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class Program
    {
        const int LoginPacketSize = 4096;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("SqlServer <port> <SQLite database file>: a SQL Server stand-in on 127.0.0.1 whose batches SQLite runs");
                Environment.ExitCode = -1;
                return;
            }
            TcpListener listener = Start(int.Parse(args[0]));
            Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            Accept(listener, args[1]);
        }

        public static TcpListener Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            return listener;
        }

        // serves each connection on a thread of its own until the listener is stopped
        public static void Accept(TcpListener listener, string dbFile)
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client, dbFile)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        static void Serve(TcpClient client, string dbFile)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            using (SqliteConnection db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dbFile }.ToString()))
            {
                db.Open();
                int packetSize = LoginPacketSize;
                byte type;
                byte[] message;
                try
                {
                    while ((message = Receive(stream, out type)) != null)
                    {
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(reply);
                        int size = packetSize;
                        switch (type)
                        {
                            case 18: Prelogin(w); break;
                            case 16:
                                packetSize = BitConverter.ToInt32(message, 8);
                                Login(w, packetSize);
                                break;
                            case 1:   // ALL_HEADERS (its length first), then the batch text
                                int headers = BitConverter.ToInt32(message, 0);
                                Batch(w, db, Encoding.Unicode.GetString(message, headers, message.Length - headers));
                                break;
                            // The attention is answered with a DONE whose 0x20 bit marks it
                            // acknowledged, but nothing is cancelled, because each batch has
                            // already run to its end on this thread; SQL Server stops the batch
                            // that is running.
                            case 6: Done(w, 0x20, 0, 0); break;   // attention: acknowledged
                            default: return;
                        }
                        Send(stream, reply.ToArray(), size);
                    }
                }
                catch (IOException) { }
            }
        }

        // one message: the packets up to the one with the end-of-message status bit
        static byte[] Receive(NetworkStream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (stream.ReadAtLeast(header, 8, false) < 8)
                    return null;
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(body);
                message.Write(body);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        static void Send(NetworkStream stream, byte[] data, int packetSize)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - offset);
                bool last = offset + n == data.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packetId++, 0 });
                stream.Write(data, offset, n);
                offset += n;
            } while (offset < data.Length);
        }

        static void Prelogin(BinaryWriter w)
        {
            // options VERSION, ENCRYPTION (2 = not supported), INSTOPT (0 = instance matches), MARS (0 = off)
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0, 1, 2, 4 };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Write(tokens[i]);
                w.Write(new byte[] { (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            w.Write((byte)0xFF);
            foreach (byte[] option in options)
                w.Write(option);
        }

        static void Login(BinaryWriter w, int packetSize)
        {
            // Always reports master as the current database, whatever database the login asked
            // for, because every batch runs on the one SQLite file; SQL Server switches to the
            // database the login names.
            EnvChange(w, 1, "master");
            Token(w, 0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(Collation); t.Write((byte)0); });
            Token(w, 0xAD, t =>
            {
                t.Write((byte)1);                                // SQL_TSQL
                t.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });  // TDS 7.4
                BVarChar(t, "SqlServer stand-in");
                t.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            });
            EnvChange(w, 4, packetSize.ToString(CultureInfo.InvariantCulture));
            Done(w, 0, 0, 0);
        }

        static void Batch(BinaryWriter w, SqliteConnection db, string sql)
        {
            if (sql.TrimStart().StartsWith("SET ", StringComparison.OrdinalIgnoreCase))
            {
                Done(w, 0, 0, 0);
                return;
            }
            try
            {
                using (SqliteCommand cmd = db.CreateCommand())
                {
                    cmd.CommandText = sql;
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                                Rows(w, reader);
                        } while (reader.NextResult());
                        int count = reader.RecordsAffected;
                        Done(w, count >= 0 ? 0x10 : 0, 0, count);
                    }
                }
            }
            catch (Exception e)
            {
                string message = e.Message;
                Token(w, 0xAA, t =>
                {
                    // The error number is SQLite's result code, or 0 for other exceptions, not a
                    // SQL Server message number, so SqlException.Number differs from what SQL
                    // Server gives for the same failure.
                    t.Write(e is SqliteException se ? se.SqliteErrorCode : 0);
                    t.Write((byte)1);     // state
                    t.Write((byte)16);    // class: an error the user can correct
                    t.Write((ushort)message.Length);
                    t.Write(Encoding.Unicode.GetBytes(message));
                    BVarChar(t, "SqlServer");
                    BVarChar(t, "");
                    t.Write(1);           // line
                });
                Done(w, 0x02, 0, 0);
            }
        }

        // one result set: the column types follow the values SQLite gives (or the declared type when all are NULL)
        static void Rows(BinaryWriter w, SqliteDataReader reader)
        {
            int n = reader.FieldCount;
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] values = new object[n];
                reader.GetValues(values);
                rows.Add(values);
            }
            int[] kinds = new int[n];   // 1 integer, 2 floating point, 3 text, 4 long text
            for (int c = 0; c < n; c++)
            {
                foreach (object[] row in rows)
                {
                    object v = row[c];
                    int kind = v is DBNull ? 0 : v is long ? 1 : v is double ? 2 : Convert.ToString(v, CultureInfo.InvariantCulture).Length > 4000 ? 4 : 3;
                    kinds[c] = Math.Max(kinds[c], kind);
                }
                if (kinds[c] == 0)
                {
                    string declared = reader.GetDataTypeName(c).ToUpperInvariant();
                    kinds[c] = declared.Contains("INT") ? 1 : declared.Contains("REAL") || declared.Contains("FLOA") || declared.Contains("DOUB") ? 2 : 3;
                }
            }

            w.Write((byte)0x81);
            w.Write((ushort)n);
            for (int c = 0; c < n; c++)
            {
                w.Write(0);               // user type
                w.Write((ushort)0x0001);  // nullable
                // Integer columns always arrive as bigint and real ones as float, while dates,
                // decimals and the like arrive as nvarchar text; SQL Server sends each column's
                // declared type, so a reader here must ask for long, double or string.
                if (kinds[c] == 1)
                    w.Write(new byte[] { 0x26, 8 });      // INTN(8): bigint
                else if (kinds[c] == 2)
                    w.Write(new byte[] { 0x6D, 8 });      // FLTN(8): float
                else
                {
                    w.Write((byte)0xE7);                 // NVARCHAR(4000), or NVARCHAR(MAX) for longer text
                    w.Write((ushort)(kinds[c] == 4 ? 0xFFFF : 8000));
                    w.Write(Collation);
                }
                BVarChar(w, reader.GetName(c));
            }

            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int c = 0; c < n; c++)
                {
                    object v = row[c];
                    if (kinds[c] <= 2)
                    {
                        w.Write((byte)(v is DBNull ? 0 : 8));
                        if (!(v is DBNull))
                        {
                            if (kinds[c] == 1)
                                w.Write((long)v);
                            else
                                w.Write(Convert.ToDouble(v));
                        }
                        continue;
                    }
                    byte[] text = v is DBNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    if (kinds[c] == 3)
                    {
                        w.Write((ushort)(text == null ? 0xFFFF : text.Length));
                        if (text != null)
                            w.Write(text);
                    }
                    else if (text == null)
                    {
                        w.Write(ulong.MaxValue);     // PLP NULL
                    }
                    else
                    {
                        w.Write((ulong)text.Length); // PLP: the length, one chunk, the terminator
                        if (text.Length > 0)
                        {
                            w.Write(text.Length);
                            w.Write(text);
                        }
                        w.Write(0);
                    }
                }
            }
            Done(w, 0x11, 0xC1, rows.Count);   // more, count; SELECT
        }

        static void Done(BinaryWriter w, int status, int command, long count)
        {
            w.Write((byte)0xFD);
            w.Write((ushort)status);
            w.Write((ushort)command);
            w.Write(count);
        }

        static void EnvChange(BinaryWriter w, byte type, string value)
        {
            Token(w, 0xE3, t => { t.Write(type); BVarChar(t, value); BVarChar(t, value); });
        }

        // a token with a USHORT length before its body
        static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            MemoryStream m = new MemoryStream();
            body(new BinaryWriter(m));
            w.Write(token);
            w.Write((ushort)m.Length);
            w.Write(m.ToArray());
        }

        static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }
    }
}
