// The action property's summary texts (126 DdrDesigner/Tools/ActionRootConverter.cs), read by name from the designer's
// common table like the rest of CommonResources; their entries are not in the sources.
namespace GrapeCity.QuaveRen.Design.Resources;

internal partial class CommonResources {

    internal static string ActionRootConverter_None {
        get {
            return ResourceManager.GetString("ActionRootConverter_None", resourceCulture);
        }
    }

    internal static string ActionRootConverter_Bookmark {
        get {
            return ResourceManager.GetString("ActionRootConverter_Bookmark", resourceCulture);
        }
    }

    internal static string ActionRootConverter_Hyperlink {
        get {
            return ResourceManager.GetString("ActionRootConverter_Hyperlink", resourceCulture);
        }
    }

    internal static string ActionRootConverter_Drillthrough {
        get {
            return ResourceManager.GetString("ActionRootConverter_Drillthrough", resourceCulture);
        }
    }

    internal static string ActionRootConverter_Slice {
        get {
            return ResourceManager.GetString("ActionRootConverter_Slice", resourceCulture);
        }
    }

    internal static string ActionRootConverter_ApplyParameters {
        get {
            return ResourceManager.GetString("ActionRootConverter_ApplyParameters", resourceCulture);
        }
    }
}
