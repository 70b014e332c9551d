/*
 * Exposes two static readers over string resource sets embedded in this assembly, one for general
 * design strings and one for cell-type strings, created once when the class is initialized.
 */
using System.ComponentModel.Design;
using System.Resources;

namespace GrapeCity.Framework.Spread.InputMan
{
    internal class DesignResources
    {
        private const string rsStrings = "GrapeCity.Win.PluginInputMan.Design.Strings";
        private const string rsCellTypeStrings = "GrapeCity.Win.PluginInputMan.Design.CellTypeStrings";

        #region 静的プロパティ
        public static ResourceReader Strings = new ResourceReader(rsStrings, typeof(DesignResources).Assembly);
        public static ResourceReader CellTypeStrings = new ResourceReader(rsCellTypeStrings, typeof(DesignResources).Assembly);
        #endregion
    }
}
