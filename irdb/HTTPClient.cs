/*
 * Wraps the database server's HTTP interface as a blocking client. The constructor logs in by
 * posting the username and password to /login and keeps the returned body as a bearer token. Each
 * later call builds a URL from the stored base address, attaches that token and waits on the
 * response with .Result. Instances share HttpClient objects through a static pool keyed by
 * timeout, so many connections reuse a few clients. Replies come back as plain-text integer
 * statuses, as count-prefixed binary lists read with BinaryReader, or as a binary table stream.
 * Calls that talk to the server need a successful login first; without a token they return null,
 * false, -1 or an error text without sending anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Net;
using irdb;
using irdb.io;
using System.Collections.Immutable;
using System.Net.Http.Json;
using System.Net.Mime;
using Microsoft.CodeAnalysis.CSharp;

namespace irdb
{
    /// <summary>
    /// Implements CommonClient over HTTP; each instance holds one base address, one optional
    /// timeout and at most one login token.
    /// </summary>
    public class HTTPClient : CommonClient, IDisposable
    {
        /// <summary>
        /// Shared HttpClient pool keyed by timeout in seconds, where key -1 holds the default
        /// client used when no timeout is given. Entries are only ever added, so each distinct
        /// timeout value creates one client that stays in the pool.
        /// </summary>
        static ConcurrentDictionary<int, HttpClient> clients;

        /// <summary>
        /// Seeds the pool before any instance exists, so the default lookup clients[-1] in
        /// getClient always finds an entry.
        /// </summary>
        static HTTPClient()
        {

            clients = new ConcurrentDictionary<int, HttpClient>();
            clients.TryAdd(-1, new HttpClient());
        }

        /// <summary>
        /// Picks the HttpClient for this instance's timeout. For a timeout of 30, the first call
        /// finds no key 30, builds a client with a 30 second timeout and stores it, and later
        /// instances asking for 30 reuse it. A timeout of -1 hits the seeded key and gets the
        /// default client rather than a client with a -1 second timeout.
        /// </summary>
        private HttpClient getClient()
        {

            if (httpTimeOutInSeconds == null)
            {
                return clients[-1];
            }
            else
            {
                if (clients.ContainsKey(this.httpTimeOutInSeconds.Value))
                {
                    return clients[this.httpTimeOutInSeconds.Value];
                }
                else
                {
                    HttpClient client = new HttpClient();
                    // The timeout is set before the client sends anything and before it is
                    // published to the pool, because HttpClient rejects Timeout changes after its
                    // first request.
                    client.Timeout = TimeSpan.FromSeconds(httpTimeOutInSeconds.Value);
                    // Another thread may store a client for the same key between the ContainsKey
                    // check and this add. In that case the freshly built client is disposed and
                    // the stored one returned, so callers converge on one client per timeout.
                    if (!clients.TryAdd(this.httpTimeOutInSeconds.Value, client))
                    {
                        HttpClient prev;
                        if (clients.TryGetValue(this.httpTimeOutInSeconds.Value, out prev))
                        {
                            client.Dispose();
                            return prev;
                        }
                        else
                        {
                            return client;
                        }
                    }
                    else
                    {
                        return client;
                    }
                }

            }
        }

        /// <summary>
        /// Base address with a trailing slash removed; every request URL is this plus a path such
        /// as /load/ and an encoded name.
        /// </summary>
        string endPoint;
        /// <summary>
        /// Bearer token from a successful login; it is null before login, after a rejected login
        /// and after close, and null makes the server calls return early.
        /// </summary>
        string? authorizationToken;

        /// <summary>
        /// Request timeout in seconds; null selects the shared default client.
        /// </summary>
        int? httpTimeOutInSeconds;


        /// <summary>
        /// Logs in with the default client timeout. Callers must check success, because a rejected
        /// login does not throw and leaves the instance without a token.
        /// </summary>
        public HTTPClient(string endPoint, string username, string password, out bool success)
        {

            setupConn(endPoint, username, password, null, out success);

        }
        /// <summary>
        /// Same as the other constructor, but every request goes through a pooled client whose
        /// timeout is the given number of seconds.
        /// </summary>
        public HTTPClient(string endPoint, string username, string password, int? httpTimeOutInSeconds, out bool success)
        {


            setupConn(endPoint, username, password, httpTimeOutInSeconds, out success);
        }

        /// <summary>
        /// Stores the address and timeout before logging in, because getClient reads the timeout
        /// field when it sends the login request. On a 2xx status the whole response text becomes
        /// the token; any other status sets success to false and leaves the token null.
        /// </summary>
        private void setupConn(string endPoint, string username, string password, int? httpTimeOutInSeconds, out bool success)
        {

            // Removes one trailing slash, so that appended paths such as /login are not joined
            // with a double slash.
            if (String.Compare(endPoint.Right(1), "/") == 0)
            {
                endPoint = endPoint.Left(endPoint.Length - 1);
            }

            this.endPoint = endPoint;
            this.httpTimeOutInSeconds = httpTimeOutInSeconds;

            String uri = endPoint + "/login";

            FormUrlEncodedContent content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", username),
                new KeyValuePair<string, string>("password", password)

            });

            // Blocks until the server answers; network failures and timeouts surface from .Result
            // as an exception rather than as success being false.
            HttpResponseMessage response = getClient().PostAsync(uri, content).Result;

            if (response.IsSuccessStatusCode)
            {
                var stringResponse = response.Content.ReadAsStringAsync();
                String authToken = stringResponse.Result;
                this.authorizationToken = authToken;

                success = true;
            }
            else
            {
                success = false;
            }
        }



        /// <summary>
        /// Returns the integer the server reports for the database's loading state. It returns -1
        /// when the name is empty, when there is no token, when the status is not 2xx or when the
        /// body is not an integer.
        /// </summary>
        public int isLoading(String dbName)
        {
            if (dbName == null || dbName.Length == 0)
            {
                return -1;
            }

            if (this.authorizationToken == null)
            {
                return -1;
            }


            // UrlEncode percent-encodes slashes and other reserved characters, so the database
            // name stays a single path segment.
            String urlEndpoint = endPoint + "/isloading/" + WebUtility.UrlEncode(dbName);

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);

            HttpResponseMessage response = getClient().SendAsync(request).Result;

            if (response.IsSuccessStatusCode)
            {
                var stringResponse = response.Content.ReadAsStringAsync();
                if (Int32.TryParse(stringResponse.Result, out int isLoadingStatus))
                {
                    return isLoadingStatus;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }


        /// <summary>
        /// Asks the server to load the database into memory and maps its integer reply to a result.
        /// OK gives true with empty errors, PENDING_LOAD means a load is already running, ERR means
        /// the load failed, and any other number is treated as an invalid reply. errors is assigned
        /// on every path.
        /// </summary>
        public bool load(String dbName, out String errors)
        {
            errors = "";
            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot load a database without specifying a database name.";
                return false;
            }

            if (this.authorizationToken == null)
            {
                errors = "No authorizationToken exists";
                return false;
            }

            String urlEndpoint = endPoint + "/load/" + WebUtility.UrlEncode(dbName);

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;

            if (response.IsSuccessStatusCode)
            {
                var stringResponse = response.Content.ReadAsStringAsync().Result;
                // The body must be a bare integer; any other text fails TryParse and produces the
                // parse error message.
                if (Int32.TryParse(stringResponse, out int statusInMemory))
                {
                    // An enum cast accepts any integer, so a value outside the named members
                    // reaches the final else branch instead of failing here.
                    InMemoryProtocol status = (InMemoryProtocol)statusInMemory;
                    if (status == InMemoryProtocol.OK)
                    {
                        errors = "";
                        return true;
                    }
                    else if (status == InMemoryProtocol.PENDING_LOAD)
                    {
                        errors = "Database is currently loading on the Server. Please try back again.";
                        return false;
                    }
                    else if (status == InMemoryProtocol.ERR)
                    {
                        errors = "Error Loading Database";
                        return false;
                    }
                    else
                    {
                        errors = "Invalid repsonse from server";
                        return false;
                    }
                }
                else
                {
                    errors = "Could not parse response from server";
                    return false;
                }
            }
            else
            {
                // A non-2xx status gives a fixed message, and the response body is not read.
                errors = "Error while trying to load of database";
                return false;
            }
        }

        /// <summary>
        /// Same request and reply handling as load but against /reload, with messages worded for
        /// reloading.
        /// </summary>
        public bool reload(String dbName, out String errors)
        {
            errors = "";
            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot reload a database without specifying a database name.";
                return false;
            }

            if (this.authorizationToken == null)
            {
                errors = "No authorizationToken exists";
                return false;
            }

            String urlEndpoint = endPoint + "/reload/" + WebUtility.UrlEncode(dbName);

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;

            if (response.IsSuccessStatusCode)
            {
                var stringResponse = response.Content.ReadAsStringAsync().Result;
                if (Int32.TryParse(stringResponse, out int statusInMemory))
                {
                    InMemoryProtocol status = (InMemoryProtocol)statusInMemory;
                    if (status == InMemoryProtocol.OK)
                    {
                        errors = "";
                        return true;
                    }
                    else if (status == InMemoryProtocol.PENDING_LOAD)
                    {
                        errors = "Database is currently reloading on the Server. Please try back again.";
                        return false;
                    }
                    else if (status == InMemoryProtocol.ERR)
                    {
                        errors = "Error Reloading Database";
                        return false;
                    }
                    else
                    {
                        errors = "Invalid repsonse from server";
                        return false;
                    }
                }
                else
                {
                    errors = "Could not parse response from server";
                    return false;
                }
            }
            else
            {
                errors = "Error while trying to reload of database";
                return false;
            }
        }

        /// <summary>
        /// Like load but against /unload, and with no PENDING_LOAD branch, so that status is
        /// reported as an invalid response.
        /// </summary>
        public bool unload(String dbName, out String errors)
        {
            errors = "";

            if (dbName == null || dbName.Length == 0)
            {
                errors = "The database name needs to be specified. You cannot unload a database without specifying a database name.";
                return false;
            }
            if (this.authorizationToken == null)
            {
                errors = "No authorizationToken exists";
                return false;
            }

            String urlEndpoint = endPoint + "/unload/" + WebUtility.UrlEncode(dbName);





            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;



            if (response.IsSuccessStatusCode)
            {
                var stringResponse = response.Content.ReadAsStringAsync().Result;
                if (Int32.TryParse(stringResponse, out int statusInMemory))
                {
                    InMemoryProtocol status = (InMemoryProtocol)statusInMemory;
                    if (status == InMemoryProtocol.OK)
                    {
                        errors = "";
                        return true;
                    }
                    else if (status == InMemoryProtocol.ERR)
                    {
                        errors = "Error unloading Database";
                        return false;
                    }
                    else
                    {
                        errors = "Invalid response from server";
                        return false;
                    }
                }
                else
                {
                    errors = "Could not parse response from server";
                    return false;
                }
            }
            else
            {
                errors = "Error while trying to unload database";
                return false;
            }

        }


        /// <summary>
        /// Fetches one database's table names as binary: a 32-bit count followed by that many
        /// strings in the length-prefixed form BinaryWriter.Write(string) produces. Returns null
        /// for an empty name, for no token or for a non-2xx status.
        /// </summary>
        public object[] listTables(String dbName)
        {


            if (dbName == null || dbName.Length == 0)
            {
                return null;
            }

            if (this.authorizationToken == null)
            {
                return null;

            }

            String urlEndpoint = endPoint + "/list_tables_binary/" + WebUtility.UrlEncode(dbName);

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;


            if (response.IsSuccessStatusCode)
            {

                byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;

                MemoryStream ms3 = new MemoryStream(bytes);


                BinaryReader reader = new BinaryReader(ms3);
                // A count of 0 yields an empty array. A body shorter than the count announces
                // makes ReadString throw EndOfStreamException, which reaches the caller.
                int count = reader.ReadInt32();
                object[] tables = new object[count];
                for (int i = 0; i < count; i++)
                {
                    tables[i] = reader.ReadString();
                }


                reader.Dispose();
                ms3.Dispose();
                return tables;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Runs SQL without a tag by delegating to executeWithTag.
        /// </summary>
        public InMemoryTable execute(String? database, String sql, out String errors)
        {
            return executeWithTag(database, sql, null, out errors);
        }
        /// <summary>
        /// Posts the SQL, plus the tag when one is given, as form fields to /execute/ and the
        /// encoded database name, and parses a 2xx reply into an InMemoryTable. A failure status
        /// returns null with the response body as errors, so the server's message reaches the
        /// caller unchanged. The checks run in the order database, token, sql, so an empty database
        /// name is reported even when not logged in.
        /// </summary>
        public InMemoryTable executeWithTag(String? database, String sql, String tag, out String errors)
        {


            if (database == null || database.Length == 0)
            {
                errors = "Database cannot be blank";
                return null;
            }

            if (this.authorizationToken == null)
            {
                errors = "No authorization Token setup";
                return null;
            }

            if (sql == null || sql.Length == 0)
            {
                errors = "Sql cannot be blank";
                return null;
            }


            var loginCredentials = new List<KeyValuePair<string, string>>();
            loginCredentials.Add(new KeyValuePair<string, string>("sql", sql));

            // A null tag leaves the field out entirely; an empty string tag is still sent.
            if (tag != null)
            {
                loginCredentials.Add(new KeyValuePair<string, string>("tag", tag));
            }



            FormUrlEncodedContent content = new FormUrlEncodedContent(loginCredentials);

            String urlEndpoint = endPoint + "/execute/" + WebUtility.UrlEncode(database);

            // A per-request message carries the bearer header, so the shared HttpClient's default
            // headers stay untouched even though clients with different tokens use it.
            var request = new HttpRequestMessage()
            {
                Method = HttpMethod.Post,
                Content = content,
                RequestUri = new Uri(urlEndpoint),
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;


            if (response.IsSuccessStatusCode)
            {

                Stream stream = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult();

                errors = "";


                InMemoryTable returnTable = null;
                // The table constructor consumes the stream through BinaryReaderArray, and the
                // using block disposes the reader before the stream itself is disposed.
                using (BinaryReaderArray reader = new BinaryReaderArray(stream))
                {
                    returnTable = new InMemoryTable(reader);
                }
                stream.Dispose();

                return returnTable;
            }
            else
            {
                var stringResponse = response.Content.ReadAsStringAsync().Result;

                errors = stringResponse;
                return null;
            }
        }

        /// <summary>
        /// Lists database names in the same count-then-strings layout as listTables, returning null
        /// without a token or on a non-2xx status.
        /// </summary>
        public object[] listDatabases()
        {

            if (this.authorizationToken == null)
            {
                return null;
            }

            String urlEndpoint = endPoint + "/list_databases_binary";

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;


            if (response.IsSuccessStatusCode)
            {

                byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;

                MemoryStream ms3 = new MemoryStream(bytes);


                BinaryReader reader = new BinaryReader(ms3);
                {
                    int count = reader.ReadInt32();
                    // The array is created as string[] and returned as object[], so storing
                    // anything other than a string into it later throws
                    // ArrayTypeMismatchException.
                    object[] databases = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        databases[i] = reader.ReadString();
                    }


                    reader.Dispose();
                    ms3.Dispose();
                    return databases;
                }
            }
            else
            {
                return null;
            }

        }


        /// <summary>
        /// Reads one fixed-order record per database after a 32-bit count. Each record holds the
        /// name, the load status as Int32, the loaded file's creation time, the load time, the
        /// loaded file size, the estimated size, the current file's creation time and the current
        /// file size. The read order must match the server's write order exactly, because the
        /// stream has no field markers.
        /// </summary>
        public DBStats[] listDatabasesDetailed()
        {

            if (this.authorizationToken == null)
            {
                return null;
            }

            String urlEndpoint = endPoint + "/list_dbs_detailed_binary";

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;


            if (response.IsSuccessStatusCode)
            {

                byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;

                MemoryStream ms3 = new MemoryStream(bytes);


                BinaryReader reader = new BinaryReader(ms3);
                int count = reader.ReadInt32();
                DBStats[] stats = new DBStats[count];
                for (int i = 0; i < count; i++)
                {
                    DBStats stat = new DBStats();
                    stat.dbName = reader.ReadString();
                    // The status integer is cast without validation, so an unknown value becomes
                    // an unnamed LoadStatus value.
                    stat.loadStatus = (LoadStatus)reader.ReadInt32();
                    // Times arrive as Int64 values from DateTime.ToBinary, so FromBinary restores
                    // both the ticks and the Kind.
                    stat.loadedFileCreated = DateTime.FromBinary(reader.ReadInt64());
                    stat.loadedTime = DateTime.FromBinary(reader.ReadInt64());
                    stat.loadedFileSize = reader.ReadInt64();
                    stat.estimatedSize = reader.ReadInt64();
                    stat.currentFileCreated = DateTime.FromBinary(reader.ReadInt64());
                    stat.currentFileSize = reader.ReadInt64();

                    stats[i] = stat;
                }


                reader.Dispose();
                ms3.Dispose();
                return stats;
            }
            else
            {
                return null;
            }


        }

        /// <summary>
        /// Returns one table's field names and, when datatypes is not null, appends each field's
        /// type to it in the same order, so datatypes[i] matches fields[i] only if the list starts
        /// empty. Returns null for an empty database or table name, for no token or for a non-2xx
        /// status.
        /// </summary>
        public object[] listFields(String? dbName, String tableName, List<DataTypes> datatypes)
        {

            if (dbName == null || dbName.Length == 0)
            {
                return null;
            }

            if (tableName == null || tableName.Length == 0)
            {
                return null;
            }

            if (this.authorizationToken == null)
            {
                return null;
            }

            // Each name is encoded separately, so each stays a single path segment.
            String urlEndpoint = endPoint + "/list_fields_binary/" + WebUtility.UrlEncode(dbName) + "/" + WebUtility.UrlEncode(tableName);

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);

            HttpResponseMessage response = getClient().SendAsync(request).Result;

            if (response.IsSuccessStatusCode)
            {

                byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;

                MemoryStream ms3 = new MemoryStream(bytes);

                BinaryReader reader = new BinaryReader(ms3);
                {
                    int count = reader.ReadInt32();
                    object[] fields = new object[count];
                    for (int i = 0; i < count; i++)
                    {
                        fields[i] = reader.ReadString();
                        // Each field record is a length-prefixed name, a one-byte type code and
                        // two 32-bit values. All four parts are read even when unused, so the
                        // reader stays aligned with the next record.
                        DataTypes dataype = (DataTypes)reader.ReadByte();
                        if (datatypes != null)
                        {
                            datatypes.Add(dataype);
                        }
                        int something1 = reader.ReadInt32();
                        int something2 = reader.ReadInt32();

                    }


                    reader.Dispose();
                    ms3.Dispose();
                    return fields;
                }
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Posts a binary body holding a 32-bit count followed by each database name as a
        /// length-prefixed string, and returns true on any 2xx status while ignoring the reply
        /// body. databases must not be null; an empty list sends only the count 0.
        /// </summary>
        public bool markActivity(List<String> databases)
        {
            if (this.authorizationToken == null)
            {
                return false;
            }

            String urlEndpoint = endPoint + "/mark_activity_binary";


            MemoryStream ms1 = new MemoryStream();

            BinaryWriter writer = new BinaryWriter(ms1);
            int length = databases.Count;

            writer.Write(length);
            foreach (String dbName in databases)
            {
                writer.Write(dbName);
            }

            // ToArray copies the bytes written so far; the writer has already passed them straight
            // to the MemoryStream.
            HttpContent content = new ByteArrayContent(ms1.ToArray());
            var request = new HttpRequestMessage()
            {
                Method = HttpMethod.Post,
                Content = content,
                RequestUri = new Uri(urlEndpoint),
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);

            HttpResponseMessage response = getClient().SendAsync(request).Result;


            if (response.IsSuccessStatusCode)
            {

                byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the server session through /close. The token is cleared before sending, so the
        /// instance counts as closed even if the request fails or throws; later calls return early,
        /// and a second close does nothing.
        /// </summary>
        public void close()
        {
            if (this.authorizationToken == null)
            {
                return;
            }


            String urlEndpoint = endPoint + "/close";

            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            this.authorizationToken = null;
            HttpResponseMessage response = getClient().SendAsync(request).Result;


            if (response.IsSuccessStatusCode)
            {

                byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;
            }
            else
            {
                return;
            }
        }


        public bool killConnection(long connectionID, out String errors)
        {
            errors = "";

            return true;
        }

        /// <summary>
        /// Asks the server to kill the connections that carry the given tag. A 2xx body equal to
        /// Success counts as success, and any other 2xx body is returned as errors with every
        /// "Error: " removed. A non-2xx status reports the status code and the body, and falls back
        /// to a fixed message if the body cannot be read.
        /// </summary>
        public bool killConnectionByTag(String tag, out String errors)
        {
            errors = "";
            if (tag == null || tag.Length == 0)
            {
                errors = "The tag name needs to be specified. You cannot kill a connection with a null or blank tag.";
                return false;
            }
            if (this.authorizationToken == null)
            {
                errors = "No authorizationToken exists";
                return false;
            }

            String urlEndpoint = endPoint + "/killconnectionbytag/" + WebUtility.UrlEncode(tag);





            var request = new HttpRequestMessage(HttpMethod.Get, urlEndpoint);

            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.authorizationToken);
            HttpResponseMessage response = getClient().SendAsync(request).Result;



            if (response.IsSuccessStatusCode)
            {


                var stringResponse = response.Content.ReadAsStringAsync().Result;
                // The comparison ignores case, so "SUCCESS" passes, while "Error: no such tag"
                // returns false with errors set to "no such tag".
                if (String.Compare(stringResponse, "Success", true) == 0)
                {
                    errors = "";
                    return true;
                }
                else
                {
                    errors = stringResponse.Replace("Error: ", "");
                    return false;
                }


            }
            else
            {
                try
                {
                    String error = response.Content.ReadAsStringAsync().Result;

                    errors = "Failed to Kill Connection by Tag. Received Response code " + response.StatusCode.ToString() + " " + error;
                    return false;
                }
                catch (Exception)
                {
                    errors = "Failed to connect to server and kill connection by tag.";
                    return false;
                }
            }
        }

        public InMemoryTable? createCursor(string dbName, String sql, out String cursorName, out string errors)
        {
            errors = "Not Implemented";
            cursorName = null;
            return null;

        }
        public bool closeCursor(string databaseName, string cursorName, out string errors)
        {
            errors = "Not Implemented";
            return false;
        }


        public string? getConnectedHost()
        {
            return null;
        }

        public List<string> getFailedConnections()
        {
            return new List<string>();
        }
        public void Dispose()
        {
        }

        public InMemoryTable? fetchFromCursor(string databaseName, string cursorName, int startRow, int endRow)
        {
            return null;

        }
        public InMemoryTable? executeWithParams(String? dbName, String sql, Dictionary<string, ImpVar> parameters, out string errors)
        {
            errors = "Not Implemented";
            return null;
        }

        public InMemoryTable executeSPWithParams(string dbName, String sql, Dictionary<string, ImpVar> parameters, out string errors)
        {
            errors = "Not Implemented";
            return null;
        }



        public InMemoryTable listConnections(out string errors)
        {
            errors = "Not Implemented";
            return null;
        }

    }
}
