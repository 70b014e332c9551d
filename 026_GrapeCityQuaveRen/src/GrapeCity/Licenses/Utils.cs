/*
 * Host detection and helpers. IsAppToolsLicensingMode checks whether the entry assembly is one of
 * four named applications with a matching token and the same major version. RunActivateTool
 * launches the activation program when it is installed. GetMachineName returns an empty string
 * when the name cannot be read.
 */
using GrapeCity.QuaveRen.Licensing.Tools;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace GrapeCity.Licenses
{
    internal class Utils
    {
        /// <summary>
        /// Only the major number of this version is compared below.
        /// </summary>
        private static readonly Version Version = new Version("14.2.20743.0");

        public static bool IsAppToolsLicensingMode
        {
            get
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null)
                {
                    var publicKeyToken = entryAssembly.GetPublicKeyToken();
                    var entryAssemblyName = entryAssembly.GetName();
                    var entryAssemblyShortName = entryAssemblyName.Name;
                    var stringComparer = StringComparer.InvariantCultureIgnoreCase;
                    // All three conditions must hold: the token, compared case-insensitively; the
                    // same major version; and one of four names, also compared case-insensitively.
                    return stringComparer.Equals("cc4967777c49a3ff", publicKeyToken) &&
                           (entryAssemblyName.Version.Major == Version.Major) &&
                           (
                             stringComparer.Equals(entryAssemblyShortName, "GrapeCity.QuaveRen.Viewer") ||
                             stringComparer.Equals(entryAssemblyShortName, "GrapeCity.QuaveRen.DesignerClassic") ||
                             stringComparer.Equals(entryAssemblyShortName, "GrapeCity.QuaveRen.WpfViewer") ||
                             stringComparer.Equals(entryAssemblyShortName, "GrapeCity.QuaveRen.Designer")
                           );
                }

                return false;
            }
        }

        /// <summary>
        /// Run the activation tool.
        /// </summary>
        /// <returns>Returns true if starting is successful.</returns>
        public static bool RunActivateTool()
        {
            string app_installdir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "GrapeCity", "gclm", "gclm.exe");
            // Returns false without launching anything when the program is missing. Exceptions
            // from Process.Start are not caught.
            if (File.Exists(app_installdir) == false)
            {
                return false;
            }

            Process.Start(app_installdir);
            return true;
        }

        internal static string GetMachineName()
        {
            // An empty string means the name is unknown. ShouldShowDialog then skips the machine
            // comparison.
            string current = "";
            try
            {
                current = System.Environment.MachineName;
            }
            catch { }

            return current;
        }
    }
}
