using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace irdb.server
{
    /// <summary>
    /// The certificate creator used when no certcreatorassembly/certcreatorclassname is configured:
    /// it loads the certificate (with its private key, e.g. a .pfx/.p12 file) named by encrypt_cert,
    /// opened with encrypt_password, for the SslStream of encrypted connections.
    /// </summary>
    public class DefaultCertCreator : CertCreator
    {
        public X509Certificate2 createCertificate(string cert_location, string cert_password)
        {
            if (!File.Exists(cert_location))
            {
                throw new FileNotFoundException("Certificate file " + cert_location + " not found.", cert_location);
            }
            X509Certificate2 cert = new X509Certificate2(cert_location, cert_password);
            // SslStream.AuthenticateAsServer needs the private key, so a certificate loaded
            // without one is refused here at start-up rather than on the first encrypted
            // connection.
            if (!cert.HasPrivateKey)
            {
                throw new Exception("Certificate " + cert_location + " has no private key, so it cannot be used by the server.");
            }
            return cert;
        }

        /// <summary>
        /// Checks that the certificate file named in the ini file (encrypt_cert) exists.
        /// </summary>
        public bool start(Dictionary<string, string> iniFileValues, ServerConfig config)
        {
            // A parsed config takes precedence. Without one the raw ini value is used, and a
            // missing encrypt_cert entry gives "", which fails the check below.
            string certFile = config != null ? config.encrypt_cert : BlankDictionaryUtil.getValue(iniFileValues, "encrypt_cert");
            if (string.IsNullOrEmpty(certFile) || !File.Exists(certFile))
            {
                ConLogger.WriteLine("Certificate file " + certFile + " not found.");
                return false;
            }
            return true;
        }
    }
}
