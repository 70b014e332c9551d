/*
 * Reflection helpers that read an assembly's file version, simple name and public key token as
 * strings; the version and token helpers return an empty string when the value is unavailable.
 */
using System;
using System.Reflection;
using System.Text;

namespace GrapeCity.QuaveRen.Licensing.Tools
{
    internal static class AssemblyExtensions
    {
        internal static string GetAssemblyFileVersion(this Assembly assembly)
        {
            if (assembly != null)
            {
                // Prefers AssemblyFileVersionAttribute, falls back to the assembly version, and
                // returns empty on a SecurityException or a null assembly.
                object[] attrs = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if (attrs.Length > 0)
                {
                    AssemblyFileVersionAttribute fileVersionAttribute = attrs[0] as AssemblyFileVersionAttribute;
                    if (fileVersionAttribute != null) return fileVersionAttribute.Version;
                }

                try
                {
                    return assembly.GetName().Version.ToString();
                }
                catch (System.Security.SecurityException) { }
            }

            return string.Empty;
        }

        internal static string GetAssemblyName(this Assembly assembly)
        {
            return assembly.FullName.Split(',')[0];
        }

        public static string GetPublicKeyToken(this Assembly assembly)
        {   
            byte[] tokenBytes = assembly.GetName().GetPublicKeyToken();

            // Only an 8-byte token is formatted, as 16 lowercase hex digits; an unsigned
            // assembly's empty token gives an empty string.
            if (tokenBytes == null || tokenBytes.Length != 8)
            {
                return string.Empty;
            }

            var tokenString = new StringBuilder(16);
            foreach (byte b in tokenBytes)
            {
                tokenString.AppendFormat("{0:x2}", b);
            }

            return tokenString.ToString();
        }
    }
}
