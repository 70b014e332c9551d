using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Core.Document
{
	[GeneratedCode( "System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0" )]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceManager;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable( EditorBrowsableState.Advanced )]
		internal static ResourceManager Manager
		{
			get
			{
				if (resourceManager == null)
				{
					resourceManager = new ResourceManager(ResourceStrings.GetString(36609), typeof(Resources).Assembly);
				}

				return resourceManager;
			}
		}

		[EditorBrowsable( EditorBrowsableState.Advanced )]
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

		/// <summary>
		/// Looks up descriptions by name (LocalizedDescriptionAttribute). The table of texts is not
		/// part of the sources, so a lookup gives back its key.
		/// </summary>
		internal static KeyLookup bbvn { get; } = new KeyLookup();

		internal sealed class KeyLookup
		{
			public string GetString(string key) => key;
		}

		// The document font (111 Document/Drawing/Font.cs) names its message; like the descriptions above, it
		// is looked up by that name and the lookup gives back the key.
		internal static string FontSizeExceptionMessage => bbvn.GetString(nameof(FontSizeExceptionMessage));

		internal static string LocalizedString01 => Manager.GetString(ResourceStrings.GetString(36689), resourceCulture);

		internal static string LocalizedString02 => Manager.GetString(ResourceStrings.GetString(36792), resourceCulture);

		internal static string LocalizedString03 => Manager.GetString(ResourceStrings.GetString(36782), resourceCulture);

		internal static string LocalizedString04 => Manager.GetString(ResourceStrings.GetString(36757), resourceCulture);

		internal static string LocalizedString05 => Manager.GetString(ResourceStrings.GetString(36858), resourceCulture);

		internal static string LocalizedString06 => Manager.GetString(ResourceStrings.GetString(36832), resourceCulture);

		internal static string LocalizedString07 => Manager.GetString(ResourceStrings.GetString(36823), resourceCulture);

		internal static string LocalizedString08 => Manager.GetString(ResourceStrings.GetString(35899), resourceCulture);

		internal static string LocalizedString09 => Manager.GetString(ResourceStrings.GetString(35874), resourceCulture);

		internal static string LocalizedString10 => Manager.GetString(ResourceStrings.GetString(35862), resourceCulture);

		internal static string LocalizedString11 => Manager.GetString(ResourceStrings.GetString(35953), resourceCulture);

		internal static string LocalizedString12 => Manager.GetString(ResourceStrings.GetString(35938), resourceCulture);

		internal static string LocalizedString13 => Manager.GetString(ResourceStrings.GetString(35925), resourceCulture);

		internal static string LocalizedString14 => Manager.GetString(ResourceStrings.GetString(36028), resourceCulture);

		internal static string LocalizedString15 => Manager.GetString(ResourceStrings.GetString(36000), resourceCulture);
	}
}
