/*
 * Holds the default theme values and builds a default theme from them. GetDefaultTheme creates a
 * new Theme on every call, fills its colors and both fonts from the static defaults, and can add
 * the logo image. The image bytes come from the logo resource; they are encoded once in the
 * resource's own format and cached in a static field, so every default image shares that one
 * array.
 */
using System.IO;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using Length = GrapeCity.QuaveRen.Extensibility.Definition.Components.Length;
using Image = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Image;
using GrapeCity.QuaveRen.Viewer.Win.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	internal static class Utils
	{
		/// <summary>
		/// These are public static fields that are not readonly. Changing one changes every default
		/// theme built afterward.
		/// </summary>
		public static string DefaultLight1 = "White";
		public static string DefaultLight2 = "#F4F9FF";
		public static string DefaultDark1 = "Black";
		public static string DefaultDark2 = "#3184BD";
		public static string DefaultAccent1 = "#6d91d0";
		public static string DefaultAccent2 = "#e8ae4b";
		public static string DefaultAccent3 = "#e6e84b";
		public static string DefaultAccent4 = "#c5e84b";
		public static string DefaultAccent5 = "#e6ab56";
		public static string DefaultAccent6 = "#a1e2e2";

		public static string DefaultHyperlink = "#0000ff";
		public static string DefaultHyperlinkFollowed = "#800080";
		
		public static string DefaultMajorFontFamily = "Tahoma";
		public static string DefaultMinorFontFamily = "Tahoma";
		/// <summary>
		/// Sizes are kept as strings and turned into Length values by the explicit cast in
		/// GetDefaultTheme.
		/// </summary>
		public static string DefaultMajorFontSize = "16pt";
		public static string DefaultMinorFontSize = "10pt";
		public static string DefaultMajorFontStyle = "Normal";
		public static string DefaultMinorFontStyle = "Normal";
		public static string DefaultMajorFontWeight = "Bold";
		public static string DefaultMinorFontWeight = "Normal";
		public static string DefaultImageMimeType = @"image/gif";
		public static string DefaultImageName = "Logo";

		/// <summary>
		/// Null until DefaultImageData is first read; after that, the same array is returned every
		/// time.
		/// </summary>
		private static byte[] _defaultImageData = null;

		public static byte[] DefaultImageData
		{
            get
            {
				if (_defaultImageData == null)
				{
					using (MemoryStream mem = new MemoryStream())
					{
						// Saving in RawFormat keeps the resource's own file format instead of
						// re-encoding it to a fixed one.
						ThemeEditorResources.logo.Save(mem, ThemeEditorResources.logo.RawFormat);
						_defaultImageData = mem.ToArray();
					}
				}
				return _defaultImageData;
			}
        }

		/// <summary>
		/// Overwritten by every GetDefaultTheme call, so it holds only the most recently built
		/// theme. Each caller still gets its own instance.
		/// </summary>
		private static Theme _defaultTheme = null;
        
		public static Theme GetDefaultTheme(bool addDefaultImage)
		{
			_defaultTheme = new Theme();
			_defaultTheme.Colors.Accent1 = Utils.DefaultAccent1;
			_defaultTheme.Colors.Accent2 = Utils.DefaultAccent2;
			_defaultTheme.Colors.Accent3 = Utils.DefaultAccent3;
			_defaultTheme.Colors.Accent4 = Utils.DefaultAccent4;
			_defaultTheme.Colors.Accent5 = Utils.DefaultAccent5;
			_defaultTheme.Colors.Accent6 = Utils.DefaultAccent6;
			_defaultTheme.Colors.Light1 = Utils.DefaultLight1;
			_defaultTheme.Colors.Light2 = Utils.DefaultLight2;
			_defaultTheme.Colors.Dark1 = Utils.DefaultDark1;
			_defaultTheme.Colors.Dark2 = Utils.DefaultDark2;
			_defaultTheme.Colors.Hyperlink = Utils.DefaultHyperlink;
			_defaultTheme.Colors.HyperlinkFollowed = Utils.DefaultHyperlinkFollowed;

			_defaultTheme.Fonts.MajorFont.Family = Utils.DefaultMajorFontFamily;
			_defaultTheme.Fonts.MajorFont.Size = (Length)Utils.DefaultMajorFontSize;
			_defaultTheme.Fonts.MajorFont.Style = Utils.DefaultMajorFontStyle;
			_defaultTheme.Fonts.MajorFont.Weight = Utils.DefaultMajorFontWeight;

			_defaultTheme.Fonts.MinorFont.Family = Utils.DefaultMinorFontFamily;
			_defaultTheme.Fonts.MinorFont.Size = (Length)Utils.DefaultMinorFontSize;
			_defaultTheme.Fonts.MinorFont.Style = Utils.DefaultMinorFontStyle;
			_defaultTheme.Fonts.MinorFont.Weight = Utils.DefaultMinorFontWeight;

			// The image is added only on request. The theme editor's constructor asks for it, so a
			// new editor starts with one image named Logo.
			if (addDefaultImage)
			{
				Image image = new Image();
				image.Name = Utils.DefaultImageName;
				image.MIMEType = Utils.DefaultImageMimeType;
				// The image receives the cached array itself, not a copy. The images editor's
				// update assigns a new array rather than writing into this one.
				image.ImageData = Utils.DefaultImageData;

				_defaultTheme.Images.Add(image);
            }

            return _defaultTheme;
        }
	}
}
