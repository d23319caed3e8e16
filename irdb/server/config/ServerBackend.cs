/*
 * Declares server operations for per-user data directories, database file locations, two password
 * checks, error messages, and starting from ini values plus a ServerConfig.
 */
using System.Collections.Generic;

namespace irdb.server;

public interface ServerBackend
{
	void errorMessage(string message);
	string getDBFileLocation(string dbName, string username);
	string getUserDataDir(string username);
	bool doesUserDataDirExist(string username);
	void createUserDataDirExist(string username);
	bool verifyPassword(string p_username, string p_password);
	/// <summary>
	/// Takes client and server random bytes and a client password hash rather than a plain password
	/// string.
	/// </summary>
	bool verifyPasswordV2(string p_username, byte[] clientRndBytes, byte[] clientPasswordHash, byte[] serverRndBytes);
	bool start(Dictionary<string, string> iniFileValues, ServerConfig config);
}
