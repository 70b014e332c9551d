/*
 * Static helpers look up design-time strings by name, with or without a culture and format
 * arguments; every overload forwards to the shared DesignResources.Strings reader.
 */
#region using
using System.ComponentModel.Design;
using System.Globalization;
#endregion

namespace GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CellType 
{
    /// <exclude/>
    internal class CellTypeSR 
    {
        /// <summary>
        /// Reading DesignResources.Strings here runs its static constructor first, so the reader is
        /// built before any lookup.
        /// </summary>
        private static GrapeCity.Framework.Spread.InputMan.ResourceReader StringsResource = GrapeCity.Framework.Spread.InputMan.DesignResources.Strings;

        public static string GetString(string name) 
        {
            // The cast ties null to the CultureInfo parameter; what a null culture means is left
            // to ResourceReader.
            return StringsResource.GetString((CultureInfo)null, name);
        }

        public static string GetString(string name, params object[] args) 
        {
            return StringsResource.GetString(null, name, args);
        }

        public static string GetString(CultureInfo culture, string name) 
        {
            return StringsResource.GetString(culture, name);
        }
        
        public static string GetString(CultureInfo culture, string name, params object[] args) 
        {
            return StringsResource.GetString(culture, name, args);
        }
    }
}
