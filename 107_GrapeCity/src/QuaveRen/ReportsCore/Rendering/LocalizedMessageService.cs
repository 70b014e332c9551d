/*
 * Looks up a text by name among the non-public static properties of CoreResources through
 * reflection, and returns the value's string form, or null when that value is null.
 */
using System.Reflection;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
    internal class LocalizedMessageService : ILocalizedTextService
    {
        public string GetLocalizedText(string resourceName)
        {
            var osIdentityString = typeof(CoreResources)
                .GetProperty(resourceName, BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null, null);
            return osIdentityString?.ToString();
        }
    }
}
