/*
 * Static helpers for the licensing code. One checks whether the entry application is one of four
 * named tools that carry a fixed public key token and share this library's major version. Another
 * starts an external activation tool if its executable exists. A third reads the machine name
 * without letting a failure escape.
 */
using System;
using System.IO;
using System.Reflection;
using GrapeCity.QuaveRen.Licensing.Tools;

namespace GrapeCity.Licenses
{
    internal class Utils
    {
        public static bool IsAppToolsLicensingMode
        {
            get
            {
                // GetEntryAssembly returns null when there is no managed entry point, such as
                // calls from unmanaged hosts; that case falls through to the false at the end.
                Assembly appAssembly = Assembly.GetEntryAssembly();
                if (appAssembly != null)
                {
                    string publicKeyToken = appAssembly.GetPublicKeyToken();
                    AssemblyName appName = appAssembly.GetName();
                    var assemblyName = appName.Name;
                    var stringComparer = StringComparer.InvariantCultureIgnoreCase;
                    // All three tests must pass: the token matches ignoring case, the major
                    // versions are equal, and the name is one of the four listed. For example, a
                    // listed tool at major version 16 gives false against a library at version 17.
                    return stringComparer.Equals("cc4967777c49a3ff", publicKeyToken) &&
                        appName.Version.Major == AssemblyInfo2.MajorVersion &&
                        (stringComparer.Equals(assemblyName, "GrapeCity.QuaveRen.Viewer") ||
                         stringComparer.Equals(assemblyName, "GrapeCity.QuaveRen.DesignerClassic") ||
                         stringComparer.Equals(assemblyName, "GrapeCity.QuaveRen.WpfViewer") ||
                         stringComparer.Equals(assemblyName, "GrapeCity.QuaveRen.Designer"));
                }
                return false;
            }
        }

        public static bool RunActivateTool()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GrapeCity", "gclm", "gclm.exe");
            // Returning false without starting anything lets callers tell that the tool could not
            // be launched.
            if (!File.Exists(path))
                return false;

            // Process.Start does not wait, so true means only that the tool was started, not that
            // activation succeeded.
            System.Diagnostics.Process.Start(path);
            return true;
        }

        internal static string GetMachineName()
        {
            // If reading the machine name throws, the empty initial value is what gets returned.
            string localName = "";
            try
            {
                localName = Environment.MachineName;
            }
            catch
            {
            }
            return localName;
        }
    }
}
