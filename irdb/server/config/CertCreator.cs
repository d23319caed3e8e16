using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace irdb.server;

/// <remarks>
/// This interface is used for plugging in customised certificate creation implementations.
/// </remarks>
public interface CertCreator {
  X509Certificate2 createCertificate(string cert_location, string cert_password);
  /// <summary>
  /// Takes the ini file's key/value strings together with the ServerConfig and returns a bool.
  /// </summary>
  bool start(Dictionary<string, string> iniFileValues, ServerConfig config);
}
