/*
 * Builds two resource readers over this assembly once, in the static constructor, and keeps them
 * in public static fields that other design-time code shares.
 */
namespace GrapeCity.Framework.Spread.InputMan
{
    internal class DesignResources
    {
        /// <summary>
        /// Base names of the two resource sets, both loaded from the assembly that holds
        /// DesignResources.
        /// </summary>
        const string rsStrings = "GrapeCity.Win.PluginInputMan.Design.Strings";
        const string rsCellTypeStrings = "GrapeCity.Win.PluginInputMan.Design.CellTypeStrings";
        public static ResourceReader Strings;
        public static ResourceReader CellTypeStrings;
        static DesignResources()
        {
            Strings = new ResourceReader(rsStrings, typeof(DesignResources).Assembly);
            CellTypeStrings = new ResourceReader(rsCellTypeStrings, typeof(DesignResources).Assembly);
        }
    }
}
