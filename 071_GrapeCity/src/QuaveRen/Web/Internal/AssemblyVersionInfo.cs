/*
 * Reads the version of the assembly that holds this class once, in the static constructor, and
 * keeps its major number and full form as strings.
 */
using System;
using GrapeCity.QuaveRen.Web.Internal;
namespace GrapeCity.QuaveRen.Web.Internal
{
#nullable enable
    internal static class AssemblyVersionInfo
    {
        public static readonly string MajorVersion;
        public static readonly string Version;

        static AssemblyVersionInfo()
        {
            int value = typeof(AssemblyVersionInfo).Assembly.GetName().Version.Major;

            MajorVersion = value.ToString();
            Version = typeof(AssemblyVersionInfo).Assembly.GetName().Version.ToString();
        }
    }
}
