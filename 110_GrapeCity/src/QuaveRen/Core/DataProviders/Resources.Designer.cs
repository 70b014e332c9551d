namespace GrapeCity.QuaveRen.Core.DataProviders;

using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using global::GrapeCity.QuaveRen.Core.DataProviders.Compression;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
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
				resourceMan = new global::System.Resources.ResourceManager(ResourceStrings.GetString(18757), typeof(Resources).Assembly);
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo ResourceCulture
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

	internal static string Message01 => ResourceManager.GetString(ResourceStrings.GetString(18872), resourceCulture);

	internal static string Message02 => ResourceManager.GetString(ResourceStrings.GetString(18829), resourceCulture);

	internal static string Message03 => ResourceManager.GetString(ResourceStrings.GetString(18925), resourceCulture);

	internal static string Message04 => ResourceManager.GetString(ResourceStrings.GetString(18887), resourceCulture);

	internal static string Message05 => ResourceManager.GetString(ResourceStrings.GetString(18986), resourceCulture);

	internal static string Message06 => ResourceManager.GetString(ResourceStrings.GetString(18949), resourceCulture);

	internal static string Message07 => ResourceManager.GetString(ResourceStrings.GetString(18971), resourceCulture);

	internal static string Message08 => ResourceManager.GetString(ResourceStrings.GetString(19052), resourceCulture);

	internal static string Message09 => ResourceManager.GetString(ResourceStrings.GetString(19068), resourceCulture);

	internal static string Message10 => ResourceManager.GetString(ResourceStrings.GetString(19033), resourceCulture);

	internal static string Message11 => ResourceManager.GetString(ResourceStrings.GetString(19119), resourceCulture);

	internal static string Message12 => ResourceManager.GetString(ResourceStrings.GetString(19084), resourceCulture);

	internal static string Message13 => ResourceManager.GetString(ResourceStrings.GetString(19188), resourceCulture);

	internal static string Message14 => ResourceManager.GetString(ResourceStrings.GetString(19151), resourceCulture);

	internal static string Message15 => ResourceManager.GetString(ResourceStrings.GetString(19235), resourceCulture);

	internal static string Message16 => ResourceManager.GetString(ResourceStrings.GetString(19256), resourceCulture);
}
