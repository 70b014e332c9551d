using System.Reflection;

// The localizable strings that the framework's icon type converter (icon_f.cs) and the super tooltip's image entry
// (ImageEntry.NewEntries) read, written from those callers: looked up through StringsManager as the ribbon's
// DesignStrings and Strings are, with the text the code itself gives as default.
namespace C1.Win
{
    internal static class DesignStrings
    {
        public static string None
        {
            get { return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "None"); }
        }

        // The property grid's context menu (EditDialogs' ResettablePropertyGrid); the resource is not in the sources, so
        // the default is the resource name.
        public static string PropertyGridResetMenu
        {
            get { return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "PropertyGridResetMenu"); }
        }

        public static string PropertyGridDescriptionMenu
        {
            get { return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), "PropertyGridDescriptionMenu"); }
        }
    }
}

namespace C1.Win.SuperTooltip
{
    internal static class Strings
    {
        public static string ImageFilter
        {
            get { return global::C1.Win.Localization.StringsManager.GetString(MethodInfo.GetCurrentMethod(), ImageCollection.IMAGE_FILTER); }
        }
    }
}
