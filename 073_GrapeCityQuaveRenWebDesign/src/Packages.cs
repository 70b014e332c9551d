using System;
using System.Linq;
using System.IO;

namespace GrapeCity.QuaveRen.Web.Design
{
    /// <summary>
    /// Packages installed for the controls
    /// </summary>
    public static class Packages
    {
        /// <summary>
        /// Stores package info
        /// </summary>
        public struct PackageInfo
        {
            /// <summary>
            /// Package name, e.g. "GrapeCity.QuaveRen.Web"
            /// </summary>
            public readonly string Name;
            /// <summary>
            /// Package version, e.g. "1.2.3-dev.4105"
            /// </summary>
            public readonly string Version;
            /// <summary>
            /// Language suffix, e.g. "ja"
            /// </summary>
            public readonly string LangSuffix;
            /// <summary>
            /// Assembly version, e.g. "1.2.3.0"
            /// </summary>
            public readonly string AssemblyVersion;

            public PackageInfo(string fileName)
            {
                // Removes the ".nupkg" extension (6 characters), then finds the version from the
                // right. For example, "GrapeCity.QuaveRen.Web.1.2.3-dev.4105" has the version
                // "1.2.3-dev.4105".
                var s = fileName.Substring(0, fileName.Length - 6);
                var idx = s.LastIndexOf('.');
                var idx2 = s.LastIndexOf('.', idx - 1);
                var idx3 = s.LastIndexOf('.', idx2 - 1);
                var idx4 = s.LastIndexOf('.', idx3 - 1);
                int n;
                // A fourth numeric segment is taken as part of the version only when it parses as
                // an int. Otherwise the version keeps three dot-separated parts.
                idx = idx4 > 0 && int.TryParse(s.Substring(idx4 + 1, idx3 - idx4 - 1), out n) ? idx4 : idx3;
                Version = s.Substring(idx + 1);
                var name = s.Substring(0, s.Length - Version.Length - 1);
                var langSuffix = "";
                // A ".ja" ending marks a Japanese package. It is stored in LangSuffix and removed
                // from Name.
                if (name.EndsWith(".ja"))
                {
                    langSuffix = "ja";
                    name = name.Substring(0, name.Length - 3);
                }
                LangSuffix = langSuffix;
                Name = name;
                AssemblyVersion = Version.Split('-')[0] + ".0";
            }
        }

        /// <summary>
        /// Web Viewer package
        /// </summary>
        public static readonly PackageInfo WebViewer;
        /// <summary>
        /// HTML Designer package
        /// </summary>
        public static readonly PackageInfo WebDesigner;
        /// <summary>
        /// Desktop QuaveRen package
        /// </summary>
        public static readonly PackageInfo QuaveRen;
        /// <summary>
        /// Core RDL package
        /// </summary>
        public static readonly PackageInfo CoreRdl;
        /// <summary>
        /// Core Data Providers package
        /// </summary>
        public static readonly PackageInfo CoreDataProviders;
        /// <summary>
        /// Data Engine package
        /// </summary>
        public static readonly PackageInfo DataEngine;
        /// <summary>
        /// DataVisualization Chart package
        /// </summary>
        public static readonly PackageInfo DvChart;
        /// <summary>
        /// GrapeCity.Documents package
        /// </summary>
        public static readonly PackageInfo RenriNo;
        /// <summary>
        /// QuaveRen Document package
        /// </summary>
        public static readonly PackageInfo ArCoreDocument;
        /// <summary>
        /// QuaveRen Scripting package
        /// </summary>
        public static readonly PackageInfo ArScripting;
        /// <summary>
        /// QuaveRen Chart package
        /// </summary>
        public static readonly PackageInfo ArChart;

        /// <summary>
        /// Looks in the NuGet registry folder if there is one, and otherwise in a Packages folder
        /// next to this assembly. If neither exists, every field keeps its default value and every
        /// Name is null.
        /// </summary>
        static Packages()
        {
            string packagePath;
            var hasRegistry = NuGetHelper.IsNugetRegistryExists(out packagePath);
            if (!hasRegistry)
            {
                packagePath = Path.Combine(Path.GetDirectoryName(typeof(Packages).Assembly.Location), "Packages");
                if (!Directory.Exists(packagePath))
                    return;
            }
            var packages = Directory.GetFiles(packagePath, "*.nupkg").Select(x => new PackageInfo(Path.GetFileName(x)));
            // Names are matched without regard to case. If two files have the same name, the one
            // listed last wins.
            foreach (var package in packages)
            {
                var name = package.Name.ToLowerInvariant();
                if (name == "GrapeCity.QuaveRen.Web".ToLowerInvariant())
                    WebViewer = package;
                if (name == "GrapeCity.QuaveRen.Core.Rdl".ToLowerInvariant())
                    CoreRdl = package;
                if (name == "GrapeCity.QuaveRen.Core.DataProviders".ToLowerInvariant())
                    CoreDataProviders = package;
                if (name == "Gcef.Data.DataEngine".ToLowerInvariant())
                    DataEngine = package;
                if (name == "Grapecity.DataVisualization.Chart".ToLowerInvariant())
                    DvChart = package;
                if (name == "GrapeCity.QuaveRen.Core.Scripting".ToLowerInvariant())
                    ArScripting = package;
                if (name == "GrapeCity.QuaveRen.Core.Document".ToLowerInvariant())
                    ArCoreDocument = package;
                if (name == "GrapeCity.QuaveRen.Chart".ToLowerInvariant())
                    ArChart = package;
                if (name == "GrapeCity.Documents.Common".ToLowerInvariant())
                    RenriNo = package;
                if (name == "GrapeCity.QuaveRen.Aspnet.Designer".ToLowerInvariant())
                    WebDesigner = package;
                if (name == "GrapeCity.QuaveRen".ToLowerInvariant())
                    QuaveRen = package;
            }
        }
    }
}
