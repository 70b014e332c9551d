using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace GrapeCity.QuaveRen.Imports.Access
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[DebuggerNonUserCode]
	internal class Strings
	{
		internal Strings()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("GrapeCity.QuaveRen.Imports.Access.Strings", typeof(Strings).Assembly);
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

		internal static string AccessItemConvertionErrorMessage
		{
			get
			{
				return ResourceManager.GetString("AccessItemConvertionErrorMessage", resourceCulture);
			}
		}

		internal static string AccessItemConvertionMessage
		{
			get
			{
				return ResourceManager.GetString("AccessItemConvertionMessage", resourceCulture);
			}
		}

		internal static string AccessNotInstalledException
		{
			get
			{
				return ResourceManager.GetString("AccessNotInstalledException", resourceCulture);
			}
		}

		internal static string AccessObjectNotCreatableException
		{
			get
			{
				return ResourceManager.GetString("AccessObjectNotCreatableException", resourceCulture);
			}
		}

		internal static string BmpNotFoundException
		{
			get
			{
				return ResourceManager.GetString("BmpNotFoundException", resourceCulture);
			}
		}

		internal static string CloseReportError
		{
			get
			{
				return ResourceManager.GetString("CloseReportError", resourceCulture);
			}
		}

		internal static string ControlTypeNotSupportedMessage
		{
			get
			{
				return ResourceManager.GetString("ControlTypeNotSupportedMessage", resourceCulture);
			}
		}

		internal static string DatabaseNotOpenException
		{
			get
			{
				return ResourceManager.GetString("DatabaseNotOpenException", resourceCulture);
			}
		}

		internal static string DataSourceFieldsImportedMessage
		{
			get
			{
				return ResourceManager.GetString("DataSourceFieldsImportedMessage", resourceCulture);
			}
		}

		internal static string DataSourceSchemaEmptyMessage
		{
			get
			{
				return ResourceManager.GetString("DataSourceSchemaEmptyMessage", resourceCulture);
			}
		}

		internal static string EmbeddedImageNotConvertedMessage
		{
			get
			{
				return ResourceManager.GetString("EmbeddedImageNotConvertedMessage", resourceCulture);
			}
		}

		internal static string FoundReportMessage
		{
			get
			{
				return ResourceManager.GetString("FoundReportMessage", resourceCulture);
			}
		}

		internal static string ImageDirectoryDeleteException
		{
			get
			{
				return ResourceManager.GetString("ImageDirectoryDeleteException", resourceCulture);
			}
		}

		internal static string ImageInformationException
		{
			get
			{
				return ResourceManager.GetString("ImageInformationException", resourceCulture);
			}
		}

		internal static string ImportAbortedException
		{
			get
			{
				return ResourceManager.GetString("ImportAbortedException", resourceCulture);
			}
		}

		internal static string IncompatibleFormatException
		{
			get
			{
				return ResourceManager.GetString("IncompatibleFormatException", resourceCulture);
			}
		}

		internal static string NoDatabaseFileException
		{
			get
			{
				return ResourceManager.GetString("NoDatabaseFileException", resourceCulture);
			}
		}

		internal static string PageHeaderCopiedMessage
		{
			get
			{
				return ResourceManager.GetString("PageHeaderCopiedMessage", resourceCulture);
			}
		}

		internal static string PageSettingsCopiedMessage
		{
			get
			{
				return ResourceManager.GetString("PageSettingsCopiedMessage", resourceCulture);
			}
		}

		internal static string PrinterInaccessibleMessage
		{
			get
			{
				return ResourceManager.GetString("PrinterInaccessibleMessage", resourceCulture);
			}
		}

		internal static string ProcessingReportMessage
		{
			get
			{
				return ResourceManager.GetString("ProcessingReportMessage", resourceCulture);
			}
		}

		internal static string ProgIDInvalidTypeException
		{
			get
			{
				return ResourceManager.GetString("ProgIDInvalidTypeException", resourceCulture);
			}
		}

		internal static string ReportFooterCopiedMessage
		{
			get
			{
				return ResourceManager.GetString("ReportFooterCopiedMessage", resourceCulture);
			}
		}

		internal static string ReportGroupsCopiedMessage
		{
			get
			{
				return ResourceManager.GetString("ReportGroupsCopiedMessage", resourceCulture);
			}
		}

		internal static string ReportHeaderCopiedMessage
		{
			get
			{
				return ResourceManager.GetString("ReportHeaderCopiedMessage", resourceCulture);
			}
		}

		internal static string SaveReportMessage
		{
			get
			{
				return ResourceManager.GetString("SaveReportMessage", resourceCulture);
			}
		}

		internal static string UnknownComponentTypeException
		{
			get
			{
				return ResourceManager.GetString("UnknownComponentTypeException", resourceCulture);
			}
		}

		internal static string UnknownErrorException
		{
			get
			{
				return ResourceManager.GetString("UnknownErrorException", resourceCulture);
			}
		}

		internal static string WatermarkCopiedMessage
		{
			get
			{
				return ResourceManager.GetString("WatermarkCopiedMessage", resourceCulture);
			}
		}

		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;
	}
}
