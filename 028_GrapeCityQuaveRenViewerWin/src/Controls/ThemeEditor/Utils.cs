/*
 * Supplies the theme editor's default theme values: color strings, major and minor font settings,
 * and an optional logo image. GetDefaultTheme copies the current values of these static fields
 * into a new Theme on each call. The logo bytes are encoded from an embedded resource on first use
 * and then cached.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Themes;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using Image = GrapeCity.QuaveRen.Rdl.Themes.Image;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	/// <summary>
	/// Static helper class for the theme editor.
	/// </summary>
	static internal class Utils
	{
		/// <summary>
		/// Null until DefaultImageData is first read, then holds the encoded logo bytes.
		/// </summary>
		private static byte[] _defaultImageData;
		/// <summary>
		/// These public static fields are not readonly, so any reassignment changes every theme
		/// built by later GetDefaultTheme calls.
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
		public static string DefaultMajorFontSize = "16pt";
		public static string DefaultMinorFontSize = "10pt";
		public static string DefaultMajorFontStyle = "Normal";
		public static string DefaultMinorFontStyle = "Normal";
		public static string DefaultMajorFontWeight = "Bold";
		public static string DefaultMinorFontWeight = "Normal";
		public static string DefaultImageMimeType = "image/gif";
		public static string DefaultImageName = "Logo";

		/// <summary>
		/// Default image data.
		/// </summary>
		public static byte[] DefaultImageData
		{
			get
			{
				// On the first read, the resource bitmap is saved in its own raw format to memory.
				// Later reads return this same array instance, so changes to its contents reach
				// all later themes.
				if (_defaultImageData == null)
				{
					using (var ms = new MemoryStream())
					{
						ThemeEditorResources.logo.Save(ms, ThemeEditorResources.logo.RawFormat);
						_defaultImageData = ms.ToArray();
					}
				}
				return _defaultImageData;
			}
		}

		private static Theme _defaultTheme;

		public static Theme GetDefaultTheme(bool addDefaultImage)
		{
			// Each call builds a new Theme, so callers never share one. The field only keeps the
			// most recently built theme.
			_defaultTheme = new Theme()
			{
				Colors =
				{
					Accent1 = Utils.DefaultAccent1,
					Accent2 = Utils.DefaultAccent2,
					Accent3 = Utils.DefaultAccent3
				}
			};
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
			// The explicit Length conversion turns the size string, such as "16pt", into the
			// model's Length type.
			_defaultTheme.Fonts.MajorFont.Size = (Length)DefaultMajorFontSize;
			_defaultTheme.Fonts.MajorFont.Style = Utils.DefaultMajorFontStyle;
			_defaultTheme.Fonts.MajorFont.Weight = Utils.DefaultMajorFontWeight;

			_defaultTheme.Fonts.MinorFont.Family = Utils.DefaultMinorFontFamily;
			_defaultTheme.Fonts.MinorFont.Size = (Length)DefaultMinorFontSize;
			_defaultTheme.Fonts.MinorFont.Style = Utils.DefaultMinorFontStyle;
			_defaultTheme.Fonts.MinorFont.Weight = Utils.DefaultMinorFontWeight;
			// When true, exactly one image named "Logo" is added. When false, the theme's Images
			// collection is left as created.
			if (addDefaultImage)
			{
				var defaultImage = new Image()
				{
					Name = DefaultImageName,
					MIMEType = DefaultImageMimeType,
					ImageData = DefaultImageData,
				};
				_defaultTheme.Images.Add(defaultImage);
			}
			return _defaultTheme;
		}
	}
}
