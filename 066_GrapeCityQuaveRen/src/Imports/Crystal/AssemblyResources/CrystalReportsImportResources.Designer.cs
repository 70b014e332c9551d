namespace GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode()]
    internal class CrystalReportsImportResources
    {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal CrystalReportsImportResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources.CrystalReportsImportResources", typeof(CrystalReportsImportResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }


        internal static string alignmentNotSupported => ResourceManager.GetString("alignmentNotSupported", resourceCulture);


        internal static string areaSectionKindNotSupported => ResourceManager.GetString("areaSectionKindNotSupported", resourceCulture);


        internal static string borderStyleNotRecognized => ResourceManager.GetString("borderStyleNotRecognized", resourceCulture);


        internal static string controlTypeNotImported => ResourceManager.GetString("controlTypeNotImported", resourceCulture);


        internal static string controlTypeReplacedWhileimporting => ResourceManager.GetString("controlTypeReplacedWhileimporting", resourceCulture);


        internal static string dataSourceKindNotSupported => ResourceManager.GetString("dataSourceKindNotSupported", resourceCulture);


        internal static string formulaNotFound => ResourceManager.GetString("formulaNotFound", resourceCulture);


        internal static string groupMismatch => ResourceManager.GetString("groupMismatch", resourceCulture);


        internal static string groupNameFieldWarning => ResourceManager.GetString("groupNameFieldWarning", resourceCulture);


        internal static string reportNameDifference => ResourceManager.GetString("reportNameDifference", resourceCulture);


        internal static string runningFieldWarning => ResourceManager.GetString("runningFieldWarning", resourceCulture);


        internal static string sortOrderNotFound => ResourceManager.GetString("sortOrderNotFound", resourceCulture);


        internal static string sortOrderNotImported => ResourceManager.GetString("sortOrderNotImported", resourceCulture);


        internal static string specialExpressionNotSupported => ResourceManager.GetString("specialExpressionNotSupported", resourceCulture);


        internal static string summaryOperationNotSupported => ResourceManager.GetString("summaryOperationNotSupported", resourceCulture);


        internal static string underlineAndStrikeout => ResourceManager.GetString("underlineAndStrikeout", resourceCulture);


        internal static string unexpectedFieldFormat => ResourceManager.GetString("unexpectedFieldFormat", resourceCulture);
    }
}
