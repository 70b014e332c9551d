/*
 * Works out the license level once per process and supplies the evaluation notice text for the
 * professional or standard level. The static constructor first fills both notice strings from this
 * library's resources, then sets up a lazy value whose first read scans the loaded assemblies
 * signed with one specific public key and picks a level from them. When that scan finds a product
 * assembly, it also reloads the notice strings from that assembly's resources. So GetEvalMessage
 * can return different text before and after the first GetLicenseLevel call.
 */
using System;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Resources;


using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using Resources = GrapeCity.QuaveRen.Rendering.Properties.Resources;
    internal static class LicenseChecker
    {
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory is thread-safe in execution-and-publication
        /// mode, so the assembly scan below runs at most once even under concurrent first reads.
        /// </summary>
        private static readonly Lazy<LicenseLevel> licenseLevel;
        private static string evalMessagePro, evalMessageSta;

        static LicenseChecker()
        {
            evalMessagePro = string.Format(Resources.EvaluationNoticePro, Resources.ArVersion);
            evalMessageSta = string.Format(Resources.EvaluationNotice, Resources.ArVersion);
            licenseLevel = new Lazy<LicenseLevel>(() =>
            {
                // Each assembly's full public key is written as uppercase two-digit hex pairs and
                // compared with this string. Only exact matches are kept for the name lookups
                // below.
                var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(x => string.Join("", x.GetName().GetPublicKey().Select(b => string.Format("{0:X2}", b))) == "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5").ToArray();
                // Either named test assembly among the matches yields Professional at once, with
                // no reflection and no change to the notice strings.
                if (assemblies.Any(x => x.GetName().Name == "GrapeCity.QuaveRen.Core.Rendering.Tests" || x.GetName().Name == "GrapeCity.QuaveRen.Core.Exports.Text.Page.Tests"))
                {
                    return LicenseLevel.Professional;
                }
                else if (typeof(LicenseChecker).Assembly.GetType("GrapeCity.QuaveRen.PageReport") != null)
                {
                    var ar = typeof(LicenseChecker).Assembly;
                    LoadResourceTexts(ar, "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources");
                    return GetLicenseLevel(ar, "GrapeCity.QuaveRen.PageReport");
                }
                else
                {
                    // An assembly named GrapeCity.QuaveRen is preferred, and DataDynamics.Reports
                    // is used only when that one is absent.
                    Assembly ar = assemblies.FirstOrDefault(x => x.GetName().Name == "GrapeCity.QuaveRen") ?? assemblies.FirstOrDefault(x => x.GetName().Name == "DataDynamics.Reports");
                    if (ar != null)
                    {
                        LoadResourceTexts(ar, "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources");

                        var level = GetLicenseLevel(ar, "GrapeCity.QuaveRen.PageReport");
                        var win = assemblies.FirstOrDefault(x => x.GetName().Name == "GrapeCity.QuaveRen.Viewer.Win");
                        // The viewer assembly is asked only when the main assembly reports None. A
                        // level found there never replaces a non-None result.
                        if (level == LicenseLevel.None && win != null)
                        {
                            level = GetLicenseLevel(win, "GrapeCity.QuaveRen.Viewer.Win.Viewer");
                        }
                        return level;
                    }
                }
                // Reached when neither product assembly was found among the matches.
                return LicenseLevel.None;
            });

        }

        /// <summary>
        /// Creates an instance of the named type and reads its LicenseLevel property, which may be
        /// static or instance, public or non-public. A missing type or property gives None.
        /// Activator.CreateInstance needs a public parameterless constructor and throws otherwise.
        /// </summary>
        private static LicenseLevel GetLicenseLevel(Assembly assembly, string type)
        {
            var licenseCollection = assembly.GetType(type);
            if (licenseCollection == null)
                return LicenseLevel.None;
            var reportLicense = Activator.CreateInstance(licenseCollection);
            var property = licenseCollection.GetProperty("LicenseLevel", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance);
            if (property == null)
                return LicenseLevel.None;
            return (LicenseLevel)property.GetValue(reportLicense);
        }

        private static void LoadResourceTexts(Assembly assembly, string resourcesPath)
        {
            // Only the major version is substituted into the notice format, e.g. 14 for assembly
            // version 14.2.0.0.
            int version = assembly.GetName().Version.Major;
            var resourceManager = new ResourceManager(resourcesPath, assembly);
            evalMessagePro = string.Format(resourceManager.GetString("EvaluationNoticePro", CultureInfo.CurrentCulture), version);
            evalMessageSta = string.Format(resourceManager.GetString("EvaluationNotice", CultureInfo.CurrentCulture), version);
        }

        /// <summary>
        /// The first call triggers the assembly scan and any notice-text reload.
        /// </summary>
        public static LicenseLevel GetLicenseLevel()
        {
            return licenseLevel.Value;
        }

        public static string GetEvalMessage(bool pro)
        {
            return pro ? evalMessagePro : evalMessageSta;
        }
    }
}
