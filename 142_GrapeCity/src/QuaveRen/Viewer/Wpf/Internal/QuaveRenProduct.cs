/*
 * Describes the QuaveRen product to the licensing code: a fixed GUID, a version taken from the
 * major and minor parts of the executing assembly's version, and a name that carries the major
 * version. The GUID names the design-time license folder, prefixes matching lines in embedded
 * license resources and keys saved license-context entries.
 */
using System;
using Reflection = System.Reflection.Assembly;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal class QuaveRenProduct : GrapeCity.Common.Product
    {
        private static readonly Version ProductVersion = new Version(Reflection.GetExecutingAssembly().GetName().Version.Major, Reflection.GetExecutingAssembly().GetName().Version.Minor);
        private static readonly Guid ProductId = new Guid("742a5cf8-2204-4873-9dc9-ff56d67411bd");
        /// <summary>
        /// With that version the name is "QuaveRen 3".
        /// </summary>
        private static readonly string ProductName = $"QuaveRen {ProductVersion.Major}";

        public override Guid Guid
        {
            get
            {
                return ProductId;
            }
        }

        public override string Name
        {
            get
            {
                return ProductName;
            }
        }

        public override Version Version
        {
            get
            {
                return ProductVersion;
            }
        }
    }
}
