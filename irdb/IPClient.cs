/*
 * Implements the TCP client side of a binary request/response protocol for an in-memory database
 * server. It also has a factory that picks this client or an HTTP client from a connection string.
 * A constructor connects, optionally through comma-separated failover hosts, and wraps the socket
 * in optional TLS and Windows negotiation. It then authenticates with either a plain exchange or a
 * salted SHA-512 challenge, and every other public method needs that to have succeeded. Each
 * operation writes MAGIC_NUM, a command byte and its fields through one buffered writer, flushes,
 * and reads back MAGIC_NUM, a status byte and any payload from the matching reader. Because one
 * writer/reader pair carries every exchange, each request must be fully answered before the next
 * is written.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// Holds one connection. The opened and authenticated flags are set to true together only in
    /// setupConn, after the server accepts authentication. They are cleared by failed handshakes
    /// and by close. Most request methods refuse to write unless both flags are set.
    /// </summary>
    public class IPClient : IDisposable, CommonClient
    {
        /// <summary>
        /// Raw socket stream from the connected TcpClient. The read and write timeouts are set on
        /// this stream, and the TLS, negotiate and buffering layers are built above it.
        /// </summary>
        private System.Net.Sockets.NetworkStream? netStream;
        /// <summary>
        /// Set only when Windows authentication is requested. close() closes it separately and
        /// ignores any error from doing so.
        /// </summary>
        private System.Net.Security.NegotiateStream? negotiateStream;
        /// <summary>
        /// The writer and the reader wrap one shared 100000-byte BufferedStream. Written bytes
        /// reach the server only when Flush is called, so every request flushes before it reads the
        /// reply.
        /// </summary>
        private io.BinaryWriterArray writer;
        private io.BinaryReaderArray reader;
        /// <summary>
        /// setupConn combines this phrase with the UTF-8 password bytes to form the base hash.
        /// Because it is static, it applies to every instance and to every hash computed after it
        /// is changed.
        /// </summary>
        public static string saltyPhrase = "SALT_PLACEHOLDER"; // Change this to the same value in the InMemoryDBServer.
        /// <summary>
        /// setupConn reads this once per connection to choose between the plaintext AUTH exchange
        /// and the salted AUTH_V2 challenge. Changing it affects only connections opened
        /// afterwards.
        /// </summary>
        public static bool HASH_PASSWORDS_AUTH = false; // Change this to match the same value set in InMemoryDBServer in inmemoryServer.cfg (HASH_PASSWORDS_AUTH = true)
        private bool opened = false;
        private bool authenticated = false;
        /// <summary>
        /// Stays null until a connect attempt fails. Hosts are added in the order they were tried,
        /// starting with the primary host.
        /// </summary>
        public System.Collections.Generic.List<string>? failedConnections;
        /// <summary>
        /// Makes disposal idempotent: a second Dispose call returns at once without calling close
        /// again.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// setupConn multiplies this by 1000 to get milliseconds, so 30 becomes 30000. The field is
        /// static, so a change affects later constructors that rely on the default.
        /// </summary>
        public static int defaultReadTimeout = 30;   // In seconds - Subsequent read operations from the server must complete within this time frame, or throw SocketException.

        public static int defaultWriteTimeout = 10;  // In seconds - Subsequent write operations to the server must complete within this time frame, or throw SocketException.

        /// <summary>
        /// Creates the list lazily, so a client that connected on the first try never allocates
        /// one.
        /// </summary>
        private void addFailedConnection(string hostname)
        {
            if (failedConnections == null)
            {
                failedConnections = new List<string>();
            }
            failedConnections.Add(hostname);
        }

        /// <summary>
        /// When failures were recorded, this returns the live list, so changes made by the caller
        /// alter this client's record. With no failures it returns a fresh empty list on each call.
        /// </summary>
        public List<string> getFailedConnections()
        {
            if (failedConnections == null)
            {
                return new List<string>();
            }
            return failedConnections;
        }

        /// <summary>
        /// Replaced by a new TcpClient for each failover attempt, because the client whose Connect
        /// failed is closed before the next host is tried.
        /// </summary>
        private TcpClient client = new TcpClient();
        /// <summary>
        /// Holds the host that actually accepted the connection and stays empty until then. It is
        /// also the target name given to TLS authentication.
        /// </summary>
        private string connectedHost = "";

        /// <summary>
        /// Enables timeouts with the default read and write limits. It uses no failover hosts, no
        /// TLS and no Windows authentication.
        /// </summary>
        public IPClient(string host, int port, string username, string password, out bool success)
        {
            setupConn(host, port, username, password, out success, true, defaultReadTimeout, defaultWriteTimeout, "", false, false);
        }

        /// <summary>
        /// Uses the same defaults, but enableTimeOut also selects the timeout or no-timeout variant
        /// of the authentication command byte.
        /// </summary>
        public IPClient(string host, int port, string username, string password, out bool success, bool enableTimeOut)
        {
            setupConn(host, port, username, password, out success, enableTimeOut, defaultReadTimeout, defaultWriteTimeout, "", false, false);
        }

        /// <summary>
        /// readTimeout and writeTimeout are in seconds and are applied only when enableTimeOut is
        /// true.
        /// </summary>
        public IPClient(string host, int port, string username, string password, out bool success, bool enableTimeOut, int readTimeout, int writeTimeout)
        {
            setupConn(host, port, username, password, out success, enableTimeOut, readTimeout, writeTimeout, "", false, false);
        }

        /// <summary>
        /// failover_host is a comma-separated list that is tried only after the primary host fails
        /// to connect.
        /// </summary>
        public IPClient(string host, int port, string username, string password, out bool success, bool enableTimeOut, int readTimeout, int writeTimeout, string failover_host)
        {
            setupConn(host, port, username, password, out success, enableTimeOut, readTimeout, writeTimeout, failover_host, false, false);
        }

        /// <summary>
        /// Full overload. Every other constructor forwards to setupConn with fixed values for the
        /// arguments it omits.
        /// </summary>
        public IPClient(string host, int port, string username, string password, out bool success, bool enableTimeOut, int readTimeout, int writeTimeout, string failover_host, bool windowsAuth, bool encrypt)
        {
            setupConn(host, port, username, password, out success, enableTimeOut, readTimeout, writeTimeout, failover_host, windowsAuth, encrypt);
        }

        /// <summary>
        /// Returns an empty string until a connection succeeds. After failover it names the
        /// failover host that answered, not the primary host.
        /// </summary>
        public string getConnectedHost()
        {
            return connectedHost;
        }

        /// <summary>
        /// Parses semicolon-separated key=value pairs. Keys are trimmed and matched without regard
        /// to case, and values are trimmed and split at the first '=', so a value may itself
        /// contain '='. Entries without '=' and unknown keys are skipped, and a later duplicate key
        /// overwrites an earlier one. A value containing ';' is cut at that character by the split.
        /// </summary>
        public IPClient(string connString, out bool success)
        {
            // Default connection values
            string address = "localhost";
            // These defaults apply when the string omits a key: localhost, port 5060, user default
            // and an empty password.
            ushort port = 5060;
            string password = "";
            string username = "default";
            string failoverHostname = "";
            // No key in the string turns timeouts on. Connections from this constructor therefore
            // always send a no-timeout authentication command and set no socket timeouts.
            bool enableTimeOut = false;
            bool windowsAuth = false;
            bool encrypt = false;
            string[] curArr;
            string key;
            string value;
            int readTimeout = IPClient.defaultReadTimeout;
            int writeTimeout = IPClient.defaultWriteTimeout;

            curArr = connString.Trim().Split(';');
            for (int bb = 0; bb < curArr.Length; bb++)
            {
                if (curArr[bb].Contains("="))
                {
                    key = curArr[bb].Substring(0, curArr[bb].IndexOf('=')).Trim().ToLower();

                    value = curArr[bb].Substring(curArr[bb].IndexOf('=') + 1).Trim();

                    if (string.Compare(key, "pwd", true) == 0)
                    {
                        password = value;
                    }
                    else if (string.Compare(key, "host", true) == 0)
                    {
                        address = value;
                    }
                    else if (string.Compare(key, "port", true) == 0)
                    {
                        // int.Parse throws FormatException for non-numeric text. The cast to
                        // ushort keeps only the low 16 bits under default unchecked arithmetic:
                        // 70000 becomes 4464, and -1 becomes 65535.
                        port = (ushort)int.Parse(value);
                    }
                    else if (string.Compare(key, "irdb", true) == 0 || string.Compare(key, "database", true) == 0)
                    {
                    }
                    else if (string.Compare(key, "username", true) == 0)
                    {
                        username = value;
                    }
                    else if (string.Compare(key, "failover_host", true) == 0)
                    {
                        failoverHostname = value;
                    }
                    else if (string.Compare(key, "windowsauth", true) == 0 && string.Compare(value, "true", true) == 0)
                    {
                        // windowsauth and encrypt switch on only for the value true, in any case.
                        // Any other value, including false, leaves the default of false.
                        windowsAuth = true;
                    }
                    else if (string.Compare(key, "encrypt", true) == 0 && string.Compare(value, "true", true) == 0)
                    {
                        encrypt = true;
                    }
                    else if (string.Compare(key, "autotimeout", true) == 0)
                    {
                    }
                }
            }

            // The connection is opened here. The constructor therefore blocks on network I/O and
            // can throw connect, TLS or read exceptions from setupConn.
            setupConn(address, (int)port, username, password, out success, enableTimeOut, readTimeout, writeTimeout, failoverHostname, windowsAuth, encrypt);
        }

        /// <summary>
        /// Returns the 64-byte SHA-512 digest of the UTF-8 password bytes combined by Util.Combine
        /// with the UTF-8 saltyPhrase, password first. setupConn folds this value into both AUTH_V2
        /// proofs, so the same password and phrase always give the same base hash.
        /// </summary>
        public static byte[] getBasePasswordHash(string password)
        {
            byte[] dataArr;
            byte[] saltyPhraseBytes = System.Text.Encoding.UTF8.GetBytes(saltyPhrase);
            byte[] passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);

            dataArr = Util.Combine(passwordBytes, saltyPhraseBytes);
            byte[] baseHashedResult = null;

            using (SHA512 sha = SHA512.Create())
            {
                baseHashedResult = sha.ComputeHash(dataArr);
            }
            return (baseHashedResult);
        }

        /// <summary>
        /// Runs the whole connection sequence in order: connect with failover, build the stream
        /// stack, send the authentication request, then read the final MAGIC_NUM and status reply.
        /// success is true only when that last reply is OK. Every handshake failure after the
        /// connect closes the socket and clears the flags. Exceptions from the final Connect
        /// attempt, from TLS or negotiate authentication, and from stream reads reach the
        /// constructor's caller.
        /// </summary>
        private void setupConn(string host, int port, string username,
                                        string password, out bool success, bool enableTimeOut,
                                        int readTimeout, int writeTimeout, string failoverHost, bool windowsAuth, bool encrypt)
        {
            // Failover applies only when failoverHost is non-empty. Otherwise a single Connect is
            // tried and its exception is not caught.
            if (failoverHost != null && failoverHost.Length > 0)
            {
                try
                {
                    client.Connect(host, port);
                    connectedHost = host;
                }
                catch (Exception)
                {
                    try
                    {
                        // The failed client is closed and discarded. Errors from Close are ignored
                        // because the client is replaced anyway.
                        client.Close();
                    }
                    catch (Exception) { }
                    addFailedConnection(host);
                    // For "b,c,d", the loop tries b and then c, and the last entry d is tried
                    // below, outside any catch, so its failure propagates. Entries are not
                    // trimmed, so "b, c" yields " c" as a host name.
                    string[] hosts = failoverHost.Split(',');
                    int znum;
                    // The loop stops one short of the last entry. A successful connect breaks out
                    // with znum below hosts.Length - 1, which skips the final attempt.
                    for (znum = 0; znum < hosts.Length - 1; znum++)
                    {
                        try
                        {
                            client = new TcpClient();
                            client.Connect(hosts[znum], port);
                            connectedHost = hosts[znum];
                            break;
                        }
                        catch (Exception)
                        {
                            try
                            {
                                client.Close();
                            }
                            catch (Exception) { }
                            addFailedConnection(hosts[znum]);
                        }
                    }

                    // znum equals hosts.Length - 1 only when every earlier entry failed. With a
                    // single failover entry the loop never runs, znum stays 0, and that entry is
                    // tried directly.
                    if (znum == hosts.Length - 1)
                    {
                        client = new TcpClient();
                        client.Connect(hosts[hosts.Length - 1], port);
                        connectedHost = hosts[hosts.Length - 1];
                    }
                }
            }
            else
            {
                client.Connect(host, port);
                connectedHost = host;
            }
            // Only a connected client reaches this point. Every later layer is built on this
            // stream.
            netStream = client.GetStream();

            if (encrypt == true)
            {
                // TLS validates the server certificate against connectedHost. A failover host is
                // therefore checked under its own name rather than the primary host's name.
                var sslStream = new System.Net.Security.SslStream(netStream);
                sslStream.AuthenticateAsClient(connectedHost);

                if(windowsAuth == true)
                {
                    // With leaveInnerStreamOpen set to false, closing negotiateStream also closes
                    // the TLS stream beneath it.
                    negotiateStream = new System.Net.Security.NegotiateStream(sslStream, false);
                    negotiateStream.AuthenticateAsClient();
                }

                // Timeouts are applied only after the TLS and negotiate handshakes, so those
                // handshakes run without them. The values are converted to milliseconds, so a
                // readTimeout of 30 becomes 30000.
                if (enableTimeOut)
                {
                    netStream.ReadTimeout = readTimeout * 1000;
                    netStream.WriteTimeout = writeTimeout * 1000;
                }
                // Protocol traffic goes through the TLS stream behind a 100000-byte buffer that
                // the writer and reader share.
                System.IO.BufferedStream bufferedStream = new System.IO.BufferedStream(sslStream, 100000);
                writer = new io.BinaryWriterArray(bufferedStream);
                reader = new io.BinaryReaderArray(bufferedStream);
            }
            else
            {
                // Without TLS, the negotiate handshake runs directly on the socket stream.
                if (windowsAuth == true)
                {
                    negotiateStream = new System.Net.Security.NegotiateStream(netStream, false);
                    negotiateStream.AuthenticateAsClient();
                }

                if (enableTimeOut)
                {
                    netStream.ReadTimeout = readTimeout * 1000;
                    netStream.WriteTimeout = writeTimeout * 1000;
                }
                // The writer and reader both wrap this one BufferedStream over the raw socket
                // stream.
                System.IO.BufferedStream bufferedStream = new System.IO.BufferedStream(netStream, 100000);
                writer = new io.BinaryWriterArray(bufferedStream);
                reader = new io.BinaryReaderArray(bufferedStream);
            }

            // Every request, including this handshake, starts with MAGIC_NUM. The command byte
            // that follows also tells the server whether this session uses timeouts.
            writer.Write(InMemoryDBHost.MAGIC_NUM);
            if (HASH_PASSWORDS_AUTH == false)
            {
                if (enableTimeOut)
                {
                    writer.Write((byte)InMemoryProtocol.AUTH);   // ** Timeout on
                }
                else
                {
                    writer.Write((byte)InMemoryProtocol.AUTH_NO_TIMEOUT);     // *** Timeout off
                }

                // With Windows authentication no credentials follow the command byte. Otherwise
                // the username and password are sent exactly as given.
                if (windowsAuth == false)
                {
                    writer.Write(username);
                    writer.Write(password);
                }

                // The flush is needed because nothing reaches the server until the buffer is
                // flushed. The reply is read after both branches.
                writer.Flush();
            }
            else
            {
                if (enableTimeOut)
                {
                    writer.Write((byte)InMemoryProtocol.AUTH_V2); // ** Timeout on
                }
                else
                {
                    writer.Write((byte)InMemoryProtocol.AUTH_V2_NO_TIMEOUT);     // *** Timeout off
                }

                // AUTH_V2 without Windows authentication takes two rounds. The client first proves
                // it knows the base hash, and the server answers OK plus 64 random bytes. The
                // client then sends a second proof before the final status read that all paths
                // share.
                if (windowsAuth == false)
                {
                    writer.Write(username);
                    byte[] dataArr;
                    // A fresh 64-byte random salt for each connection makes the first proof
                    // different every time, even for the same password.
                    byte[] saltStr = new byte[64];

                    using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                    {
                        rng.GetBytes(saltStr);
                    }

                    // dataArr is the salt combined with the 64-byte base hash, and it is kept
                    // because the second proof reuses it. The first proof is SHA-512(dataArr),
                    // which is 64 bytes.
                    dataArr = Util.Combine(saltStr, getBasePasswordHash(password));
                    byte[] hashedResult = null;

                    using (SHA512 sha = SHA512.Create())
                    {
                        hashedResult = sha.ComputeHash(dataArr);
                    }

                    // After the username, the request carries the salt bytes and then the first
                    // proof, so the server receives the salt together with the hash built from it.
                    writer.Write(saltStr);
                    writer.Write(hashedResult);
                    writer.Flush();

                    ushort magicNum = 0;

                    // The server's first reply must start with MAGIC_NUM. Any other value closes
                    // the socket and reports failure without reading further.
                    magicNum = reader.ReadUInt16();

                    if (magicNum != InMemoryDBHost.MAGIC_NUM)
                    {
                        client.Close();
                        success = false;
                        authenticated = false;
                        return;
                    }
                    // OK here only accepts the first proof. The flags set in this branch are
                    // cleared again if the challenge is short or the final reply is not OK.
                    if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
                    {
                        success = true;
                        opened = true;
                        authenticated = true;
                        // The challenge must be exactly 64 bytes. A shorter read fails the
                        // connection before any second proof is sent.
                        byte[] randomBytes = reader.ReadBytes(64);
                        if (randomBytes.Length != 64)
                        {
                            opened = false;
                            authenticated = false;
                            success = false;
                            client.Close();
                            return;
                        }
                        using (SHA512 sha = SHA512.Create())
                        {
                            // The second proof is SHA-512 of dataArr combined with the server's 64
                            // random bytes, which ties the answer to this particular challenge.
                            hashedResult = sha.ComputeHash(Util.Combine(dataArr, randomBytes));
                            writer.Write(hashedResult);
                        }
                    }
                    else
                    {
                        // Any status other than OK for the first proof ends the attempt before the
                        // final read.
                        opened = false;
                        authenticated = false;
                        success = false;
                        client.Close();
                        return;
                    }
                }
                // This flush sends the second proof. When Windows authentication is used, it sends
                // only the bare AUTH_V2 command byte.
                writer.Flush();
            }
            ushort mgNum = 0;

            // Both schemes end with the same reply shape: MAGIC_NUM followed by a status byte. OK
            // is the only outcome that leaves the connection open.
            mgNum = reader.ReadUInt16();

            if (mgNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                success = false;
                authenticated = false;
                return;
            }
            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                success = true;
                opened = true;
                authenticated = true;
                return;
            }
            // A non-OK final status closes the socket, and no error text is read.
            opened = false;
            authenticated = false;
            success = false;
            client.Close();
        }

        /// <summary>
        /// Sends LOAD with the database name and maps the status byte. OK gives true; PENDING_LOAD
        /// and ERR give false with a message. Any other status gives false with errors left empty,
        /// and so does a MAGIC_NUM mismatch, which also closes the socket.
        /// </summary>
        public bool load(string dbName, out string errors)
        {
            errors = "";
            // This guard is shared by the request methods: both flags must be set and the
            // TcpClient must report connected. Otherwise nothing is written and the stream stays
            // untouched.
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            // The second check tests the underlying Socket directly. listConnections,
            // listDatabases, listDatabasesDetailed and listTempDatabases skip this check.
            if (!client.Client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            // A null or empty name is rejected locally before any byte is written, so no partial
            // request is left in the buffer.
            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot load a blank database.";
                return (false);
            }

            // The request is laid out as MAGIC_NUM, the LOAD byte, then dbName.
            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LOAD);
            writer.Write(dbName);

            writer.Flush();

            ushort magicNum = 0;

            // A wrong MAGIC_NUM means the rest of the reply cannot be interpreted, so the socket
            // is closed instead of reading on.
            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.PENDING_LOAD)
            {
                errors = "Database is currently loading on the Server. Please try back again.";
                return (false);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = "Error Loading Database";
                return (false);
            }

            return (false);
        }

        /// <summary>
        /// Unload a database from memory on the server
        /// </summary>
        public bool unload(string dbName, out string errors)
        {
            // Uses the same request shape as load, with UNLOAD. Unlike load, an unexpected status
            // sets an explanatory message instead of leaving errors empty, and there is no
            // PENDING_LOAD case.
            errors = "";
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot unload a blank database.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.UNLOAD);
            writer.Write(dbName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = "Error Unloading Database";
                return (false);
            }

            errors = "Invalid response from server, while trying to Unload Database";
            return (false);
        }

        /// <summary>
        /// Reload a database into memory on the server if it's loaded, otherwise just load it
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public bool reload(string dbName, out string errors)
        {
            // Mirrors load with the RELOAD command, including the PENDING_LOAD reply and empty
            // errors for an unexpected status.
            errors = "";
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot reload a blank database.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.RELOAD);
            writer.Write(dbName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.PENDING_LOAD)
            {
                errors = "Database is currently loading on the Server. Please try back again.";
                return (false);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = "Error Loading Database";
                return (false);
            }

            return (false);
        }

        /// <summary>
        /// Streams a whole database to the server in one request. The request carries MAGIC_NUM,
        /// TRANSFER_DB_TO_SERVER, the name and the loadWhenFinished flag, followed by the data
        /// db.save writes into the same writer. The token is passed only to db.save; after the
        /// final flush the method waits for the reply regardless. An ERR reply carries a server
        /// message that is read as a string.
        /// </summary>
        public bool transferDBToServer(string dbName, InMemoryDatabase db, bool loadWhenFinished, out string errors, CancellationToken token)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot execute a query against a blank database.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.TRANSFER_DB_TO_SERVER);
            writer.Write(dbName);
            writer.Write(loadWhenFinished);

            // db.save writes through the shared writer, so its output follows the header fields
            // directly within the same request.
            db.save(writer, false, token);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                errors = "";
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (false);
            }

            errors = "Invalid Response";
            return (false);
        }

        /// <summary>
        /// Sends DELETE_DB with the name. An ERR reply carries a server message; any status that is
        /// neither OK nor ERR gives "Invalid Response".
        /// </summary>
        public bool deleteDB(string dbName, out string errors)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot execute a query against a blank database.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.DELETE_DB);
            writer.Write(dbName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                errors = "";
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (false);
            }

            errors = "Invalid Response";
            return (false);
        }

        /// <summary>
        /// Takes no database name and runs only the first connection guard. On OK, the connection
        /// list is read from the stream as an InMemoryTable.
        /// </summary>
        public InMemoryTable listConnections(out string errors)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LIST_CONNECTIONS);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                InMemoryTable retVal = new InMemoryTable(reader);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }

        /// <summary>
        /// Plain execution is executeWithTag with a null tag, which selects the EXECUTE command.
        /// </summary>
        public InMemoryTable execute(string dbName, string sql, out string errors)
        {
            return (executeWithTag(dbName, sql, null, out errors));
        }

        /// <summary>
        /// The tag selects the command. A null tag sends EXECUTE with the name and SQL; a non-null
        /// tag sends EXECUTE_WITH_TAG and appends the tag after the SQL. OK is followed by a result
        /// table and ERR by a message string, while a MAGIC_NUM mismatch closes the socket and
        /// returns null.
        /// </summary>
        public InMemoryTable executeWithTag(string dbName, string sql, string? tag, out string errors)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot execute a query against a blank database.";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);

            writer.Write((tag == null) ? (byte)InMemoryProtocol.EXECUTE : (byte)InMemoryProtocol.EXECUTE_WITH_TAG);

            writer.Write(dbName);
            writer.Write(sql);
            if (tag != null)
            {
                writer.Write(tag);
            }

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                InMemoryTable retVal = new InMemoryTable(reader);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }

        /// <summary>
        /// The two public wrappers choose EXECUTE_WITH_PARAMS or, in executeSPWithParams,
        /// EXECUTE_SP_WITH_PARAMS. Both share the private overload below.
        /// </summary>
        public InMemoryTable executeWithParams(string dbName, string sql, Dictionary<string, ImpVar> parameters, out string errors)
        {
            return (executeWithParams(dbName, sql, parameters, out errors, false));
        }

        public InMemoryTable executeSPWithParams(string dbName, string sql, Dictionary<string, ImpVar> parameters, out string errors)
        {
            return (executeWithParams(dbName, sql, parameters, out errors, true));
        }

        /// <summary>
        /// Writes the parameter count, then each name followed by that value's own serialization
        /// from ImpVar.Write. Each value is sent beside its name, so pairs stay together in
        /// whatever order the dictionary enumerates. parameters must be non-null here, because its
        /// Count is read without the empty-dictionary substitution that parseWithParams makes.
        /// </summary>
        private InMemoryTable executeWithParams(string dbName, string sql, Dictionary<string, ImpVar> parameters, out string errors, bool isStoredProcedure)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot execute a query against a blank database.";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);

            if (isStoredProcedure == true)
            {
                writer.Write((byte)InMemoryProtocol.EXECUTE_SP_WITH_PARAMS);
            }
            else
            {
                writer.Write((byte)InMemoryProtocol.EXECUTE_WITH_PARAMS);
            }

            writer.Write(dbName);
            writer.Write(sql);
            writer.Write(parameters.Count);

            foreach (KeyValuePair<string, ImpVar> p in parameters)
            {
                writer.Write(p.Key);
                ((ImpVar)p.Value).Write(writer);
            }

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                InMemoryTable retVal = new InMemoryTable(reader);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }

        public bool parseWithParams(string dbName, string sql, Dictionary<string, ImpVar> parameters, out string errors)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            // A null dictionary becomes an empty one, so the count written below is 0 and no pairs
            // follow.
            if (parameters == null)
            {
                parameters = new Dictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot parse a query against a blank database.";
                return (false);
            }

            // Uses the same layout as executeWithParams, with PARSE_WITH_PARAMS. Success returns
            // true and no result table is read.
            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.PARSE_WITH_PARAMS);
            writer.Write(dbName);
            writer.Write(sql);
            writer.Write(parameters.Count);

            foreach (KeyValuePair<string, ImpVar> p in parameters)
            {
                writer.Write(p.Key);
                ((ImpVar)p.Value).Write(writer);
            }

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                errors = "";
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (false);
            }

            errors = "Invalid Response";
            return (false);

        }

        /// <summary>
        /// Asks the server to prepare SQL. On OK the reply holds the statement name, an Int32
        /// parameter count and then a table read with InMemoryTable(reader, true). statementName
        /// stays null and noParams stays -1 on every failure path, including the early guards.
        /// </summary>
        public InMemoryTable prepareStatement(string dbName, string sql, out string statementName, out int noParams, out string errors)
        {
            statementName = null;
            noParams = -1;
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot execute a statement against a blank database.";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.PREPARE_STATEMENT);

            writer.Write(dbName);
            writer.Write(sql);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                statementName = reader.ReadString();
                noParams = reader.ReadInt32();
                InMemoryTable retVal = new InMemoryTable(reader, true);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }

        /// <summary>
        /// Both names must be non-empty. The reply is status only: ERR brings no text, and any
        /// other unexpected status gives "Invalid Response".
        /// </summary>
        public bool dropStatement(string dbName, string statementName, out string errors)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot drop a statement against a blank database.";
                return (false);
            }

            if (statementName == null || statementName.Length == 0)
            {
                errors = "The statementName name needs to be specified. You cannot drop a blank statement.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.DROP_STATEMENT);

            writer.Write(dbName);
            writer.Write(statementName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                errors = "";
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = "Error Dropping Statement"; // the server sends no text with this ERR
                return (false);
            }

            errors = "Invalid Response";
            return (false);
        }

        /// <summary>
        /// On OK, the reply carries the cursor name before the table. cursorName stays null on
        /// failure. That name is what fetchFromCursor and closeCursor take to address the cursor.
        /// </summary>
        public InMemoryTable createCursor(string dbName, string sql, out string cursorName, out string errors)
        {
            cursorName = null;
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot create a cursor against a blank database.";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.CREATE_CURSOR);

            writer.Write(dbName);
            writer.Write(sql);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                cursorName = reader.ReadString();
                InMemoryTable retVal = new InMemoryTable(reader, true);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }

        /// <summary>
        /// Requests rows startRow through endRow of a named cursor and returns them as a table. The
        /// row numbers are sent as given, without local range checks. Every failure, including the
        /// guards, a bad MAGIC_NUM and any non-OK status, yields null with no message.
        /// </summary>
        public InMemoryTable/*?*/ fetchFromCursor(string databaseName, string cursorName, int startRow, int endRow)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (null);
            }

            if (!client.Client.Connected)
            {
                return (null);
            }

            if (databaseName == null || databaseName.Length == 0)
            {
                return (null);
            }

            if (cursorName == null || cursorName.Length == 0)
            {
                return (null);
            }


            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.FETCH_FROM_CURSOR);
            writer.Write(databaseName);
            writer.Write(cursorName);
            writer.Write(startRow);
            writer.Write(endRow);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                InMemoryTable retVal = new InMemoryTable(reader);
                return (retVal);
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// The reply is status only, and both the database name and the cursor name must be
        /// non-empty.
        /// </summary>
        public bool closeCursor(string databaseName, string cursorName, out string errors)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (false);
            }

            if (databaseName == null || databaseName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot close a cursor against a blank database.";
                return (false);
            }

            if (cursorName == null || cursorName.Length == 0)
            {
                errors = "The cursor name needs to be specified. You cannot close a blank cursor.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.CLOSE_CURSOR);
            writer.Write(databaseName);
            writer.Write(cursorName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                errors = "";
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = "Error Closing Cursor"; // the server sends no text with this ERR
                return (false);
            }

            errors = "Invalid Response";
            return (false);
        }

        /// <summary>
        /// Passes no tag, so STATEMENT_EXECUTE is sent.
        /// </summary>
        public InMemoryTable statementExecute(string dbName, string statementName, List<string> parameters, out string errors)
        {
            return statementExecute(dbName, statementName, parameters, null, out errors);
        }

        /// <summary>
        /// Runs a prepared statement by name. A null parameter list counts as zero parameters, and
        /// values are sent as strings in list order. A non-null tag is written after the
        /// parameters, whereas executeWithTag writes it after the SQL. For two parameters and tag
        /// "t", the request is MAGIC_NUM, STATEMENT_EXECUTE_WITH_TAG, dbName, statementName, 2, p0,
        /// p1, "t".
        /// </summary>
        public InMemoryTable statementExecute(string dbName, string statementName, List<string> parameters, string? tag, out string errors)
        {
            int numParam = 0;

            if (parameters != null)
            {
                numParam = parameters.Count;
            }

            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot execute a statement against a blank database.";
                return (null);
            }

            if (statementName == null || statementName.Length == 0)
            {
                errors = "The staement name needs to be specified. You cannot execute a statement with a blank name.";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);

            writer.Write((tag == null) ? (byte)InMemoryProtocol.STATEMENT_EXECUTE : (byte)InMemoryProtocol.STATEMENT_EXECUTE_WITH_TAG);

            writer.Write(dbName);
            writer.Write(statementName);
            writer.Write(numParam);
            for (int i = 0; i < numParam; ++i)
            {
                writer.Write(parameters[i]);
            }

            if (tag != null)
            {
                writer.Write(tag);
            }

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                InMemoryTable retVal = new InMemoryTable(reader);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }

        /// <summary>
        /// Works like untagged statementExecute, but the OK reply starts with the new cursor name,
        /// followed by a table read with InMemoryTable(reader, true). cursorName is empty, not
        /// null, on failure.
        /// </summary>
        public InMemoryTable statementCreateCursor(string dbName, string statementName, List<string> parameters, out string cursorName, out string errors)
        {
            int numParam = 0;

            cursorName = "";
            if (parameters != null)
            {
                numParam = parameters.Count;
            }

            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot create a cursor from a statement against a blank database.";
                return (null);
            }

            if (statementName == null || statementName.Length == 0)
            {
                errors = "The statement name needs to be specified. You cannot create a cursor from a statement with a blank statement name.";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.STATEMENT_CREATE_CURSOR);

            writer.Write(dbName);
            writer.Write(statementName);
            writer.Write(numParam);

            for (int i = 0; i < numParam; ++i)
            {
                writer.Write(parameters[i]);
            }

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                cursorName = reader.ReadString();
                InMemoryTable retVal = new InMemoryTable(reader, true);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }

        /// <summary>
        /// Returns table names as strings inside an object array sized by the Int32 count the
        /// server sends; a count of 0 gives an empty array. Any failure returns null with no
        /// message.
        /// </summary>
        public object[] listTables(string dbName)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (null);
            }

            if (!client.Client.Connected)
            {
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LIST_TABLES);
            writer.Write(dbName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (null);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                int rCount = reader.ReadInt32();
                object[] retReader = new object[rCount];

                for (int x = 0; x < rCount; x++)
                {
                    retReader[x] = reader.ReadString();
                }
                return (retReader);
            }

            return (null);
        }

        /// <summary>
        /// Each field record is a name string, a type byte and two Int32 values, and the two
        /// integers are read only to move past them. When datatypes is non-null, the types are
        /// appended in field order without clearing the list first. They therefore line up with the
        /// returned names only if the list started empty.
        /// </summary>
        public object[] listFields(string dbName, string tableName, List<DataTypes>? datatypes)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (null);
            }

            if (!client.Client.Connected)
            {
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LIST_FIELDS);
            writer.Write(dbName);
            writer.Write(tableName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (null);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                int numberOfRows = reader.ReadInt32();
                object[] results = new object[numberOfRows];

                for (int x = 0; x < numberOfRows; x++)
                {
                    results[x] = reader.ReadString();
                    DataTypes dt = (DataTypes)reader.ReadByte();
                    if (datatypes != null)
                    {
                        datatypes.Add(dt);
                    }
                    int size = reader.ReadInt32();
                    int sizeB = reader.ReadInt32();
                }
                return (results);
            }

            return (null);
        }

        /// <summary>
        /// Sends ISLOADINGV2 and returns the server's Int32 on OK. A result of -1 stands for every
        /// local or protocol failure.
        /// </summary>
        public int isLoading(string dbName)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (-1);
            }

            if (!client.Client.Connected)
            {
                return (-1);
            }

            if (dbName == null || dbName.Length == 0)
            {
                return (-1);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.ISLOADINGV2);
            writer.Write(dbName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (-1);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                return (reader.ReadInt32());
            }

            return (-1);
        }


        /// <summary>
        /// Runs only the first connection guard. The names come back as an Int32 count followed by
        /// that many strings.
        /// </summary>
        public object[] listDatabases()
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LIST_DBS);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (null);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                int rCount = reader.ReadInt32();
                object[] retReader = new object[rCount];

                for (int x = 0; x < rCount; x++)
                {
                    retReader[x] = reader.ReadString();
                }
                return (retReader);
            }

            return (null);
        }

        /// <summary>
        /// Reads each record in a fixed order: name, LoadStatus as Int32, loaded file creation
        /// time, load time, loaded file size, estimated size, current file creation time and
        /// current file size. The times arrive as Int64 values restored with DateTime.FromBinary.
        /// Reading any field out of order would misalign every later record.
        /// </summary>
        public DBStats[] listDatabasesDetailed()
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LIST_DBS_DETAILED);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (null);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                int rCount = reader.ReadInt32();
                DBStats[] retReader = new DBStats[rCount];

                for (int x = 0; x < rCount; x++)
                {
                    DBStats ds = new DBStats();
                    ds.dbName = reader.ReadString();
                    ds.loadStatus = (LoadStatus)reader.ReadInt32();
                    ds.loadedFileCreated = DateTime.FromBinary(reader.ReadInt64());
                    ds.loadedTime = DateTime.FromBinary(reader.ReadInt64());
                    ds.loadedFileSize = reader.ReadInt64();
                    ds.estimatedSize = reader.ReadInt64();
                    ds.currentFileCreated = DateTime.FromBinary(reader.ReadInt64());
                    ds.currentFileSize = reader.ReadInt64();
                    retReader[x] = ds;
                }
                return (retReader);
            }

            return (null);
        }

        /// <summary>
        /// Close the server connection and dispose of any resources
        /// </summary>
        public void close()
        {
            // Acts only while opened is true. It sends QUIT without waiting for a reply, closes
            // the reader, the writer, the negotiate stream and the TcpClient, and then clears the
            // flags. Any exception is swallowed, and one thrown part way leaves the flags set, so
            // a later close call runs the sequence again.
            try
            {
                if (opened)
                {
                    writer.Write(InMemoryDBHost.MAGIC_NUM);
                    writer.Write((byte)InMemoryProtocol.QUIT);
                    writer.Flush();
                    reader.Close();
                    writer.Close();
                    if(negotiateStream != null)
                    {
                        try
                        {
                            negotiateStream.Close();
                        }
                        catch (Exception) { }
                    }
                    client.Close();
                    opened = false;
                    authenticated = false;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The public Dispose takes the full path, which also suppresses the finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Create, but do not connect a CommonClient
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="success"></param>
        /// <returns></returns>
        public static CommonClient createCommonClient(string? connectionString, out bool success)
        {
            // Scans only the host, username, pwd and httptimeout keys. A host whose first four
            // characters equal http, ignoring case, sends those values to HTTPClient. Otherwise
            // the whole string goes to the IPClient constructor, which parses it again and
            // connects immediately. A null string returns null with success false, and a
            // non-numeric httptimeout is ignored, leaving the timeout null.
            success = false;
            if(connectionString == null)
            {
                return(null);
            }
            // Default connection values


            string[] ss = connectionString.Trim().Split(';');
            bool populateParameters = true;
            string password = "";
            string username = "default";
            string address = "";
            int? httpTimeOut = null;
            for (int bb = 0; bb < ss.Length; bb++)
            {
                if (ss[bb].Contains("="))
                {
                    string key = ss[bb].Substring(0, ss[bb].IndexOf('=')).Trim().ToLower();

                    string value = ss[bb].Substring(ss[bb].IndexOf('=') + 1).Trim();

                    if (string.Compare(key, "pwd", true) == 0)
                    {
                        password = value;
                    }
                    else if (string.Compare(key, "host", true) == 0)
                    {
                        address = value;
                        // The first four characters are compared with http ignoring case, so https
                        // addresses also take the HTTP route.
                        if (string.Compare(address.Left(4), "http", true) == 0)
                        {
                            populateParameters = false;
                        }
                    }
                    else if (string.Compare(key, "username", true) == 0)
                    {
                        username = value;
                    }
                    else if (string.Compare(key, "httptimeout", true) == 0)
                    {
                        int tempHttpTimeOut;
                        if (Int32.TryParse(value, out tempHttpTimeOut) == true)
                        {
                            httpTimeOut = tempHttpTimeOut;
                        }
                    }
                }
            }
            
            // With no host key, address stays empty, but the IPClient path is still taken and
            // connects to its default of localhost.
            if (populateParameters == true)
            {
                return (new IPClient(connectionString, out success));
            }
            else
            {
                return (new HTTPClient(address, username, password, httpTimeOut, out success));
            }
        }

        /// <summary>
        /// Runs only if Dispose was never called. It still calls close, which tries to send QUIT
        /// when the connection is open.
        /// </summary>
        ~IPClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// disposing set to true suppresses finalization. Both paths call close and mark the object
        /// disposed even when close throws.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                GC.SuppressFinalize(this);
            }

            try
            {
                close();
            }
            catch (Exception) { }
            disposed = true;
        }

        /// <summary>
        /// Sends the number of names and then each database name, and returns true only on an OK
        /// status. An empty list still sends a request with a count of 0.
        /// </summary>
        public bool markActivity(List<string> databases)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (false);
            }

            if (!client.Client.Connected)
            {
                return (false);
            }

            
            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.MARK_ACTIVITY);
            writer.Write(databases.Count);
            foreach(string dbName in databases)
            {
                writer.Write(dbName);
            }

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (false);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// The command carries no fields, and the result reports only whether the status byte was
        /// OK.
        /// </summary>
        public bool reloadUsers()
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (false);
            }

            if (!client.Client.Connected)
            {
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.RELOAD_USERS);


            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (false);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                return (true);
            }

            return (false);
        }

        

        /// <summary>
        /// Sends the Int64 connection ID. Unlike the query methods, an unexpected status here also
        /// closes the socket and reports "Protocol Error".
        /// </summary>
        public bool killConnection(long connectionID, out string errors)
        {
            errors = "";
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }


            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.KILL_CONNECTION_BY_ID);
            writer.Write(connectionID);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                errors = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (false);
            }

            errors = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// Follows the same exchange as killConnection, with the tag string in place of the numeric
        /// ID.
        /// </summary>
        public bool killConnectionByTag(string tag, out string errors)
        {
            errors = "";
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Authenticated or Connected";
                return (false);
            }


            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.KILL_CONNECTION_BY_TAG);
            writer.Write(tag);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                errors = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (false);
            }

            errors = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// On OK, returns the string the server sends back. Otherwise it returns null with
        /// lastError set, and an unexpected status also closes the socket.
        /// </summary>
        public string? createTempDB(out string lastError)
        {
            lastError = "";
            if (!opened || !authenticated || !client.Connected)
            {
                lastError = "Not Authenticated or Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                lastError = "Not Authenticated or Connected";
                return (null);
            }


            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.CREATE_TEMPDB);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                lastError = "Protocol Error";
                client.Close();
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (reader.ReadString());
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                lastError = reader.ReadString();
                return (null);
            }

            lastError = "Protocol Error";
            client.Close();
            return (null);
        }

        /// <summary>
        /// The permanent name is written before the temp name, the reverse of the parameter order,
        /// and the loadWhenFinished flag follows.
        /// </summary>
        public bool saveTempDB(string tempDBName, string permanentDBName, bool loadWhenFinished, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (permanentDBName == null || permanentDBName.Length == 0)
            {
                error = "The database name needs to be specified.";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.SAVE_TEMPDB);
            writer.Write(permanentDBName);
            writer.Write(tempDBName);
            writer.Write(loadWhenFinished);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// Here the parameters and the wire share the same order: permanent name first, then temp
        /// name.
        /// </summary>
        public bool loadDBtoTempDB(string permanentDBName, string tempDBName, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (permanentDBName == null || permanentDBName.Length == 0)
            {
                error = "The database name needs to be specified.";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LOAD_DB_TO_TEMPDB);
            writer.Write(permanentDBName);
            writer.Write(tempDBName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// Sends only the temp database name. The status handling matches the other temp-database
        /// calls, so an unexpected status closes the socket.
        /// </summary>
        public bool removeTempDB(string tempDBName, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.REMOVE_TEMPDB);
            writer.Write(tempDBName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// addTableInChunksToTempDB calls this after the last chunk. The table name is validated
        /// before the database name, so a call with both empty reports the table name.
        /// </summary>
        public bool columnizeTableInTempDB(string tempDBName, string tableName, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (tableName == null || tableName.Length == 0)
            {
                error = "The table name needs to be specified.";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.COLUMNIZE_TABLE_IN_TEMPDB);
            writer.Write(tempDBName);
            writer.Write(tableName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// Checks the table name before the temp database name, then sends both in database-first
        /// order with DROP_TABLE_FROM_TEMPDB.
        /// </summary>
        public bool dropTableInTempDB(string tempDBName, string tableName, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (tableName == null || tableName.Length == 0)
            {
                error = "The table name needs to be specified.";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.DROP_TABLE_FROM_TEMPDB);
            writer.Write(tempDBName);
            writer.Write(tableName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// The table must be non-null and compiled before anything is sent. The header is flushed
        /// on its own, table.save then writes the table through the same writer, and a second flush
        /// sends the rest before the status reply is read.
        /// </summary>
        public bool addTableToTempDB(string tempDBName, string tableName, InMemoryTable table, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            if (tableName == null || tableName.Length == 0)
            {
                error = "The table name needs to be specified.";

                return (false);
            }

            if (table == null)
            {
                error = "InMemoryTable parameter cannot be null";
                return (false);
            }

            if (!table.isCompiled)
            {
                error = "InMemoryTable must be compiled.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.ADD_TABLE_TO_TEMPDB);
            writer.Write(tempDBName);
            writer.Write(tableName);
            writer.Flush();

            table.save(writer);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// Follows the same exchange as addTableToTempDB, using ADD_TABLE_TO_DB against a permanent
        /// database name.
        /// </summary>
        public bool addTableToDB(string dbName, string tableName, InMemoryTable table, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (dbName == null || dbName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            if (tableName == null || tableName.Length == 0)
            {
                error = "The table name needs to be specified.";
                return (false);
            }

            if (table == null)
            {
                error = "InMemoryTable parameter cannot be null";
                return (false);
            }

            if (!table.isCompiled)
            {
                error = "InMemoryTable must be compiled.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.ADD_TABLE_TO_DB);
            writer.Write(dbName);
            writer.Write(tableName);
            writer.Flush();

            table.save(writer);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// Sends one compiled piece of a table with ADD_TABLE_CHUNK_TO_TEMPDB.
        /// addTableInChunksToTempDB calls it repeatedly for the same table name and finishes with
        /// columnizeTableInTempDB.
        /// </summary>
        public bool addTableChunkToTempDB(string tempDBName, string tableName, InMemoryTable tableChunk, out string error)
        {
            error = "";
            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            if (tableName == null || tableName.Length == 0)
            {
                error = "The table name needs to be specified.";
                return (false);
            }

            if (tableChunk == null)
            {
                error = "InMemoryTable parameter cannot be null";
                return (false);
            }

            if (!tableChunk.isCompiled)
            {
                error = "InMemoryTable must be compiled.";
                return (false);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.ADD_TABLE_CHUNK_TO_TEMPDB);
            writer.Write(tempDBName);
            writer.Write(tableName);
            writer.Flush();

            tableChunk.save(writer);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                error = "Protocol Error";
                client.Close();
                return (false);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                return (true);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                error = reader.ReadString();
                return (false);
            }

            error = "Protocol Error";
            client.Close();
            return (false);
        }

        /// <summary>
        /// Builds InMemoryTable objects from a DbDataReader, passing importNumber (100000) to each
        /// build, and uploads them to a temp database. Inside this method the parameter named
        /// reader hides the field, so reader means the DbDataReader; all protocol reads happen in
        /// the methods it calls. The data reader is closed, with errors ignored, on the
        /// single-table path, after a failed chunk, and on completion.
        /// </summary>
        public bool addTableInChunksToTempDB(string tempDBName, string tableName, DbDataReader reader, CancellationToken token, out string error)
        {
            Int32 importNumber = 100000;
            error = "";
            if (token.IsCancellationRequested)
            {
                error = "Request Cancelled.";
                return (false);
            }

            if (!opened || !authenticated || !client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (!client.Client.Connected)
            {
                error = "Not Authenticated or Connected";
                return (false);
            }

            if (tempDBName == null || tempDBName.Length == 0)
            {
                error = "The temp database name needs to be specified.";
                return (false);
            }

            if (tableName == null || tableName.Length == 0)
            {
                error = "The table name needs to be specified.";
                return (false);
            }

            if (reader == null)
            {
                error = "DbDataReader parameter cannot be null.";
                return (false);
            }
            // Cancellation is checked before any request and after each table is built, but not
            // while a chunk is being sent.
            InMemoryTable it = new InMemoryTable(tableName, reader, true, token, importNumber);

            if (token.IsCancellationRequested)
            {
                error = "Request Cancelled.";
                return (false);
            }

            // A positive rowImportLimit after the first build sends that table in one
            // ADD_TABLE_TO_TEMPDB request, and no columnize step follows.
            if (it.rowImportLimit > 0)
            {
                try
                {
                    reader.Close();
                }
                catch (Exception) { }
                return (addTableToTempDB(tempDBName, tableName, it, out error));
            }
            // While rowImportLimit is 0, each built table is sent as a chunk and the next is built
            // from the same reader. The first table with a non-zero value leaves the loop and is
            // sent as the final chunk. For example, values 0, 0 and 5 send three chunks and then
            // columnize.
            while (it.rowImportLimit == 0)
            {
                if (!(addTableChunkToTempDB(tempDBName, tableName, it, out error)))
                {
                    try
                    {
                        reader.Close();
                    }
                    catch (Exception) { }
                    return (false);
                }
                it = new InMemoryTable(tableName, reader, true, token, importNumber);

                if (token.IsCancellationRequested)
                {
                    error = "Request Cancelled.";
                    return (false);
                }
            }

            // The final chunk is sent even when the loop never ran, as with a negative
            // rowImportLimit on the first build.
            if (!(addTableChunkToTempDB(tempDBName, tableName, it, out error)))
            {
                try
                {
                    reader.Close();
                }
                catch (Exception) { }
                return (false);
            }

            try
            {
                reader.Close();
            }
            catch (Exception) { }
            // Columnizing runs once, after every chunk has been accepted, and its outcome becomes
            // the method's result.
            return (columnizeTableInTempDB(tempDBName, tableName, out error));
        }

        /// <summary>
        /// Returns temp database names as a string array, or null on any failure. Only the first
        /// connection guard runs.
        /// </summary>
        public string[]? listTempDatabases()
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LIST_TEMPDBS);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (null);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                int rCount = reader.ReadInt32();
                string[] retReader = new string[rCount];

                for (int x = 0; x < rCount; x++)
                {
                    retReader[x] = reader.ReadString();
                }
                return (retReader);
            }

            return (null);
        }

        /// <summary>
        /// Each record is read in order as the table name, an Int64 row count and a CompileStatus
        /// byte. A count of 0 yields an empty array.
        /// </summary>
        public TempDBStats[]? listTempDBTables(string dbName)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                return (null);
            }

            if (!client.Client.Connected)
            {
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);
            writer.Write((byte)InMemoryProtocol.LIST_TEMPDB_TABLES);
            writer.Write(dbName);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                return (null);
            }

            if (reader.ReadByte() == (byte)InMemoryProtocol.OK)
            {
                int rCount = reader.ReadInt32();
                TempDBStats[] retReader = new TempDBStats[rCount];

                for (int x = 0; x < rCount; x++)
                {
                    TempDBStats tbs = new TempDBStats();
                    tbs.tableName = reader.ReadString();
                    tbs.rowsRead = (long)reader.ReadInt64();
                    tbs.compileStatus = (CompileStatus)reader.ReadByte();
                    retReader[x] = tbs;
                }
                return (retReader);
            }

            return (null);
        }

        /// <summary>
        /// Runs SQL against a temp database with EXECUTE_TEMPDB. The reply handling matches
        /// executeWithTag: OK gives a result table, ERR a server message, and a bad MAGIC_NUM
        /// closes the socket.
        /// </summary>
        public InMemoryTable executeTempDB(string dbName, string sql, out string errors)
        {
            if (!opened || !authenticated || !client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (!client.Client.Connected)
            {
                errors = "Not Connected";
                return (null);
            }

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot execute a query against a blank database.";
                return (null);
            }

            writer.Write(InMemoryDBHost.MAGIC_NUM);

            writer.Write((byte)InMemoryProtocol.EXECUTE_TEMPDB);
            writer.Write(dbName);
            writer.Write(sql);

            writer.Flush();

            ushort magicNum = 0;

            magicNum = reader.ReadUInt16();
            if (magicNum != InMemoryDBHost.MAGIC_NUM)
            {
                client.Close();
                errors = "Protocol Error";
                return (null);
            }

            InMemoryProtocol readNum = (InMemoryProtocol)reader.ReadByte();

            if (readNum == InMemoryProtocol.OK)
            {
                InMemoryTable retVal = new InMemoryTable(reader);
                errors = "";
                return (retVal);
            }
            else if (readNum == InMemoryProtocol.ERR)
            {
                errors = reader.ReadString();
                return (null);
            }

            errors = "Invalid Response";
            return (null);
        }


    }
}
