using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace irdb.server
{
    /// <summary>
    /// Wraps a certificate creator loaded from certcreatorassembly/certcreatorclassname that has the
    /// methods of CertCreator but does not implement this assembly's CertCreator interface (for instance
    /// it was built against another copy of the library). Both calls are made through reflection.
    /// </summary>
    public class DynamicCertCreator : CertCreator
    {
        private object creator;
        private MethodInfo createCertificateMethod;
        private MethodInfo startMethod;

        public DynamicCertCreator(object creator)
        {
            if (creator == null)
            {
                throw new ArgumentNullException("creator");
            }
            this.creator = creator;
            // Only public instance methods are searched. createCertificate must take exactly two
            // strings, and start must take two parameters whose first can accept a
            // Dictionary<string, string>. When several overloads match, the last one enumerated is
            // kept.
            foreach (MethodInfo m in creator.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] p = m.GetParameters();
                if (m.Name == "createCertificate" && p.Length == 2 && p[0].ParameterType == typeof(string) && p[1].ParameterType == typeof(string))
                {
                    createCertificateMethod = m;
                }
                else if (m.Name == "start" && p.Length == 2 && p[0].ParameterType.IsAssignableFrom(typeof(Dictionary<string, string>)))
                {
                    startMethod = m;
                }
            }
            // start is optional but createCertificate is not, so a class without it fails here,
            // when the plug-in is set up.
            if (createCertificateMethod == null)
            {
                throw new Exception("Class " + creator.GetType().FullName + " has no method createCertificate(string, string).");
            }
        }

        public X509Certificate2 createCertificate(string cert_location, string cert_password)
        {
            object result = createCertificateMethod.Invoke(creator, new object[] { cert_location, cert_password });
            if (result == null)
            {
                return null;
            }
            if (result is X509Certificate2 cert2)
            {
                return cert2;
            }
            // An X509Certificate that is not an X509Certificate2 is wrapped in a new
            // X509Certificate2. A null result is passed through for the caller to report.
            if (result is X509Certificate cert)
            {
                return new X509Certificate2(cert);
            }
            throw new Exception("createCertificate of " + creator.GetType().FullName + " returned a " + result.GetType().FullName + ", not a certificate.");
        }

        /// <summary>
        /// Calls the plug-in's start(iniFileValues, config). The config is passed only if the plug-in's
        /// parameter accepts this ServerConfig, else null. A plug-in without start needs no start-up.
        /// </summary>
        public bool start(Dictionary<string, string> iniFileValues, ServerConfig config)
        {
            if (startMethod == null)
            {
                return true;
            }
            ParameterInfo[] p = startMethod.GetParameters();
            // The config is passed only when it fits the plug-in's declared parameter type, since
            // Invoke throws on an argument of the wrong type.
            object configArg = (config != null && p[1].ParameterType.IsInstanceOfType(config)) ? config : null;
            object result = startMethod.Invoke(creator, new object[] { iniFileValues, configArg });
            // A null or non-bool return counts as failure.
            return result is bool ok && ok;
        }
    }
}
