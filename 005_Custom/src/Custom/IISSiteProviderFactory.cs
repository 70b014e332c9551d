/*
 * Chooses the site provider for the installed IIS by reading its major version from the registry,
 * and hands the same instance to every later caller.
 */
using System;

namespace Custom
{
    public static class IisSiteProviderFactory
    {
        private static ISiteProvider _instance = null;
        public static ISiteProvider Create()
        {
            // Only a successfully built provider is cached; a lookup that throws leaves _instance
            // null, so the next call checks the registry again.
            if (_instance != null)
            {
                return _instance;
            }
            else
            {
                var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp");
                // A missing InetStp key is reported as an unresolved version.
                if (regKey == null) throw new Exception("IIS version could not be resolved.");

                var iisVersion = regKey.GetValue("MajorVersion");
                // MajorVersion must be stored as a DWORD, which the registry API returns as an
                // int; any other value type is rejected the same way.
                if (iisVersion == null || !(iisVersion is int)) throw new Exception("IIS version could not be resolved.");

                // IIS 7 and later get IisSiteProvider: MajorVersion 10 passes, while 6 throws
                // "Unsupported IIS version."
                if ((int)iisVersion >= 7)
                {
                    var provider = new IisSiteProvider();
                    _instance = provider;
                    return provider;
                }
                else
                {
                    throw new Exception("Unsupported IIS version.");
                }
            }
        }
    }
}
