/*
 * Fixed product identity used for license lookup. The guid names the data folder and selects the
 * .gclicx lines. The version is this assembly's major and minor numbers, and the name is built
 * from the major number.
 */
using GrapeCity.Common;
using System;

namespace GrapeCity.Licenses
{
    internal partial class QuaveRenProductInfo : Product
    {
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

    internal partial class QuaveRenProductInfo 
    {
        private static readonly Version ProductVersion = new Version(typeof(QuaveRenProductInfo).Assembly.GetName().Version.Major, typeof(QuaveRenProductInfo).Assembly.GetName().Version.Minor);
        private static readonly Guid ProductId = new Guid("de456e2c-d2e3-4246-94e8-9648bbd6fbf0");
        /// <summary>
        /// This relies on ProductVersion being declared and initialized above it in the same part
        /// of the class.
        /// </summary>
        private static readonly string ProductName = $"QuaveRen {ProductVersion.Major}";
    }
}
