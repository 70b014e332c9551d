using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Resources;

namespace GrapeCity.Licenses
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[DebuggerNonUserCode]
	internal class Strings
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				ResourceManager resourceManager;
				if (resourceMan == null)
				{
					resourceManager = new ResourceManager("GrapeCity.Licenses.Strings", typeof(Strings).Assembly);
					resourceMan = resourceManager;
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

		internal static string About_AssemblyVersionPrompt
		{
			get
			{
				return ResourceManager.GetString("About_AssemblyVersionPrompt", resourceCulture);
			}
		}

		internal static string About_CompanyAddress
		{
			get
			{
				return ResourceManager.GetString("About_CompanyAddress", resourceCulture);
			}
		}

		internal static string About_CopyRight
		{
			get
			{
				return ResourceManager.GetString("About_CopyRight", resourceCulture);
			}
		}

		internal static string About_DialogTitle
		{
			get
			{
				return ResourceManager.GetString("About_DialogTitle", resourceCulture);
			}
		}

		internal static string About_FileVersionPrompt
		{
			get
			{
				return ResourceManager.GetString("About_FileVersionPrompt", resourceCulture);
			}
		}

		internal static string About_LawInformation
		{
			get
			{
				return ResourceManager.GetString("About_LawInformation", resourceCulture);
			}
		}

		internal static string About_LicenseToPrompt
		{
			get
			{
				return ResourceManager.GetString("About_LicenseToPrompt", resourceCulture);
			}
		}

		internal static string About_ManufacturerName
		{
			get
			{
				return ResourceManager.GetString("About_ManufacturerName", resourceCulture);
			}
		}

		internal static string About_OKButtonCaption
		{
			get
			{
				return ResourceManager.GetString("About_OKButtonCaption", resourceCulture);
			}
		}

		internal static string About_ProductKeyPrompt
		{
			get
			{
				return ResourceManager.GetString("About_ProductKeyPrompt", resourceCulture);
			}
		}

		internal static string About_ProductName
		{
			get
			{
				return ResourceManager.GetString("About_ProductName", resourceCulture);
			}
		}

		internal static string About_ProductSeries
		{
			get
			{
				return ResourceManager.GetString("About_ProductSeries", resourceCulture);
			}
		}

		internal static string About_VersionPrompt
		{
			get
			{
				return ResourceManager.GetString("About_VersionPrompt", resourceCulture);
			}
		}

		internal static string About_WebURL
		{
			get
			{
				return ResourceManager.GetString("About_WebURL", resourceCulture);
			}
		}

		internal static UnmanagedMemoryStream AboutBoxBackground
		{
			get
			{
				return ResourceManager.GetStream("AboutBoxBackground", resourceCulture);
			}
		}

		internal static string LicenseManagerNotFound
		{
			get
			{
				return ResourceManager.GetString("LicenseManagerNotFound", resourceCulture);
			}
		}

		internal static UnmanagedMemoryStream OneGrapeIcon
		{
			get
			{
				return ResourceManager.GetStream("OneGrapeIcon", resourceCulture);
			}
		}

		internal Strings()
		{
		}
	}
}
