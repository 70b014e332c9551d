namespace GrapeCity.Viewer.Properties
{
	[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCode]
	internal class BaseResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal BaseResources()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new global::System.Resources.ResourceManager("GrapeCity.Viewer.Properties.BaseResources", typeof(BaseResources).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string CustomPaperName
		{
			get { return ResourceManager.GetString("CustomPaperName", resourceCulture); }
		}

		internal static string ExportType_Csv
		{
			get { return ResourceManager.GetString("ExportType_Csv", resourceCulture); }
		}

		internal static string ExportType_Docx
		{
			get { return ResourceManager.GetString("ExportType_Docx", resourceCulture); }
		}

		internal static string ExportType_Excel
		{
			get { return ResourceManager.GetString("ExportType_Excel", resourceCulture); }
		}

		internal static string ExportType_Html
		{
			get { return ResourceManager.GetString("ExportType_Html", resourceCulture); }
		}

		internal static string ExportType_Pdf
		{
			get { return ResourceManager.GetString("ExportType_Pdf", resourceCulture); }
		}

		internal static string ExportType_RichText
		{
			get { return ResourceManager.GetString("ExportType_RichText", resourceCulture); }
		}

		internal static string ExportType_Text
		{
			get { return ResourceManager.GetString("ExportType_Text", resourceCulture); }
		}

		internal static string ExportType_Word
		{
			get { return ResourceManager.GetString("ExportType_Word", resourceCulture); }
		}

		internal static string ExportType_Xml
		{
			get { return ResourceManager.GetString("ExportType_Xml", resourceCulture); }
		}

		internal static string MarginError_Bottom
		{
			get { return ResourceManager.GetString("MarginError_Bottom", resourceCulture); }
		}

		internal static string MarginError_Left
		{
			get { return ResourceManager.GetString("MarginError_Left", resourceCulture); }
		}

		internal static string MarginError_LeftAndRight
		{
			get { return ResourceManager.GetString("MarginError_LeftAndRight", resourceCulture); }
		}

		internal static string MarginError_Right
		{
			get { return ResourceManager.GetString("MarginError_Right", resourceCulture); }
		}

		internal static string MarginError_Top
		{
			get { return ResourceManager.GetString("MarginError_Top", resourceCulture); }
		}

		internal static string MarginError_TopAndBottom
		{
			get { return ResourceManager.GetString("MarginError_TopAndBottom", resourceCulture); }
		}

		internal static string MeasureUnit_Cantimeter
		{
			get { return ResourceManager.GetString("MeasureUnit_Cantimeter", resourceCulture); }
		}

		internal static string MeasureUnit_Inch
		{
			get { return ResourceManager.GetString("MeasureUnit_Inch", resourceCulture); }
		}

		internal static string MultivalueParameter_SelectAll
		{
			get { return ResourceManager.GetString("MultivalueParameter_SelectAll", resourceCulture); }
		}

		internal static string PagesPerSheet_ValidValues
		{
			get { return ResourceManager.GetString("PagesPerSheet_ValidValues", resourceCulture); }
		}

		internal static string SearchResult_BeforeBegin
		{
			get { return ResourceManager.GetString("SearchResult_BeforeBegin", resourceCulture); }
		}

		internal static string SearchResult_PastEnd
		{
			get { return ResourceManager.GetString("SearchResult_PastEnd", resourceCulture); }
		}

		internal static string ValidationError_InvalidDataType
		{
			get { return ResourceManager.GetString("ValidationError_InvalidDataType", resourceCulture); }
		}

		internal static string ValidationError_InvalidParameterValue
		{
			get { return ResourceManager.GetString("ValidationError_InvalidParameterValue", resourceCulture); }
		}

		internal static string ValidationError_ValueRequired
		{
			get { return ResourceManager.GetString("ValidationError_ValueRequired", resourceCulture); }
		}
	}
}
