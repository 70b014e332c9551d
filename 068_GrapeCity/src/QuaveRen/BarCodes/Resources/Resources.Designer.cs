using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace GrapeCity.QuaveRen.BarCodes.Resources
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("GrapeCity.QuaveRen.BarCodes.Resources.Resources", typeof(Resources).Assembly);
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

		internal static string Error_BadValue
		{
			get
			{
				return ResourceManager.GetString("Error_BadValue", resourceCulture);
			}
		}

		internal static string Error_Code128Selector
		{
			get
			{
				return ResourceManager.GetString("Error_Code128Selector", resourceCulture);
			}
		}

		internal static string Error_Code49GroupNo
		{
			get
			{
				return ResourceManager.GetString("Error_Code49GroupNo", resourceCulture);
			}
		}

		internal static string Error_DataMatrixFileIdentifier
		{
			get
			{
				return ResourceManager.GetString("Error_DataMatrixFileIdentifier", resourceCulture);
			}
		}

		internal static string Error_DataMatrixStructureNumber
		{
			get
			{
				return ResourceManager.GetString("Error_DataMatrixStructureNumber", resourceCulture);
			}
		}

		internal static string Error_HaveNoValue
		{
			get
			{
				return ResourceManager.GetString("Error_HaveNoValue", resourceCulture);
			}
		}

		internal static string Error_IncorrectValueLength
		{
			get
			{
				return ResourceManager.GetString("Error_IncorrectValueLength", resourceCulture);
			}
		}

		internal static string Error_MicroPDF417CompactionMode
		{
			get
			{
				return ResourceManager.GetString("Error_MicroPDF417CompactionMode", resourceCulture);
			}
		}

		internal static string Error_MicroPDF417FileID
		{
			get
			{
				return ResourceManager.GetString("Error_MicroPDF417FileID", resourceCulture);
			}
		}

		internal static string Error_MicroPDF417SegmentCount
		{
			get
			{
				return ResourceManager.GetString("Error_MicroPDF417SegmentCount", resourceCulture);
			}
		}

		internal static string Error_MicroPDF417SegmentIndex
		{
			get
			{
				return ResourceManager.GetString("Error_MicroPDF417SegmentIndex", resourceCulture);
			}
		}

		internal static string Error_MicroPDF417SegmentIndexCount
		{
			get
			{
				return ResourceManager.GetString("Error_MicroPDF417SegmentIndexCount", resourceCulture);
			}
		}

		internal static string Error_NoMoreConnection
		{
			get
			{
				return ResourceManager.GetString("Error_NoMoreConnection", resourceCulture);
			}
		}

		internal static string Error_NoMoreGroup
		{
			get
			{
				return ResourceManager.GetString("Error_NoMoreGroup", resourceCulture);
			}
		}

		internal static string Error_OverConnection
		{
			get
			{
				return ResourceManager.GetString("Error_OverConnection", resourceCulture);
			}
		}

		internal static string Error_ParameterError
		{
			get
			{
				return ResourceManager.GetString("Error_ParameterError", resourceCulture);
			}
		}

		internal static string Error_PDF417Col
		{
			get
			{
				return ResourceManager.GetString("Error_PDF417Col", resourceCulture);
			}
		}

		internal static string Error_PDF417ErrorLevel
		{
			get
			{
				return ResourceManager.GetString("Error_PDF417ErrorLevel", resourceCulture);
			}
		}

		internal static string Error_PDF417Row
		{
			get
			{
				return ResourceManager.GetString("Error_PDF417Row", resourceCulture);
			}
		}

		internal static string Error_QRCodeConnectionNo
		{
			get
			{
				return ResourceManager.GetString("Error_QRCodeConnectionNo", resourceCulture);
			}
		}

		internal static string Error_QRCodeModel1Version
		{
			get
			{
				return ResourceManager.GetString("Error_QRCodeModel1Version", resourceCulture);
			}
		}

		internal static string Error_QRCodeModel2Version
		{
			get
			{
				return ResourceManager.GetString("Error_QRCodeModel2Version", resourceCulture);
			}
		}

		internal static string Error_RSSExpandedStackedCount
		{
			get
			{
				return ResourceManager.GetString("Error_RSSExpandedStackedCount", resourceCulture);
			}
		}

		internal static string Error_TooBigValue
		{
			get
			{
				return ResourceManager.GetString("Error_TooBigValue", resourceCulture);
			}
		}

		internal static string ForceEan13BarcodeChecksumCaption
		{
			get
			{
				return ResourceManager.GetString("ForceEan13BarcodeChecksumCaption", resourceCulture);
			}
		}
	}
}
