/*
 * Serializes a Theme to an XML file with a Theme root that holds Colors, Fonts, Images and
 * Constants sections, in that order. WriteTheme builds every section in one XmlDocument, attaches
 * them, and saves the document to the path of the given FileInfo. Colors are named through a fixed
 * element-name array matched by index to the theme's color values. Fonts go through SaveFont, and
 * images are stored as Base64 text. All element names come from the nested Constants class.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	public static class XmlThemeWriter
	{
		/// <summary>
		/// Element names listed in the same order as the color values in WriteTheme. Index i of
		/// this array names the value at index i there, so reordering either list alone mislabels
		/// colors.
		/// </summary>
		private static readonly string[] Colors = new []
		{
			Constants.Dark1ElementName,
			Constants.Dark2ElementName,
			Constants.Light1ElementName,
			Constants.Light2ElementName,
			Constants.Accent1ElementName,
			Constants.Accent2ElementName,
			Constants.Accent3ElementName,
			Constants.Accent4ElementName,
			Constants.Accent5ElementName,
			Constants.Accent6ElementName,
			Constants.HyperlinkElementName,
			Constants.HyperlinkFollowedElementName
		};

		public static void WriteTheme(Theme theme, FileInfo fileInfo)
		{
			var document = new XmlDocument();
			// The root is built first but attached to the document last, after all four sections
			// are filled in.
			var themeRoot = document.CreateElement(Constants.ThemeElementName);
			// Colors
			var colorsRoot = document.CreateElement(Constants.ColorsElementName);
			var colors = new List<string>
			{
				theme.Colors.Dark1,
				theme.Colors.Dark2,
				theme.Colors.Light1,
				theme.Colors.Light2,
				theme.Colors.Accent1,
				theme.Colors.Accent2,
				theme.Colors.Accent3,
				theme.Colors.Accent4,
				theme.Colors.Accent5,
				theme.Colors.Accent6,
				theme.Colors.Hyperlink,
				theme.Colors.HyperlinkFollowed
			};
			// Loops over this array's 12 names. A color that is null or empty is left out rather
			// than written as an empty element, so a theme with no Accent6 gets no Accent6
			// element.
			for (var i = 0; i < Colors.Length; i++)
			{
				if (string.IsNullOrEmpty(colors[i]))
				{
					continue;
				}
				var element = document.CreateElement(Colors[i]);
				// The color value is stored as element text exactly as given, with no format
				// conversion.
				element.AppendChild(document.CreateTextNode(colors[i]));
				colorsRoot.AppendChild(element);
			}
			// Fonts
			var fontsRoot = document.CreateElement(Constants.FontsElementName);
			// MajorFont alone decides whether the Fonts section gets children. When it is null the
			// section stays empty and MinorFont is not written either.
			if (theme.Fonts.MajorFont != null)
			{
				SaveFont(Constants.MajorFontElementName, theme.Fonts.MajorFont, fontsRoot);
				SaveFont(Constants.MinorFontElementName, theme.Fonts.MinorFont, fontsRoot);
			}
			// Images
			var imagesRoot = document.CreateElement(Constants.ImagesElementName);
			// Each image becomes an Image element with Name, MIMEType and ImageData children, with
			// the raw bytes encoded as Base64 text.
			foreach (var image in theme.Images)
			{
				var imageElement = document.CreateElement(Constants.ImageElementName);
				var imageNameElement = document.CreateElement(Constants.ImageNameElementName);
				imageNameElement.AppendChild(document.CreateTextNode(image.Name));
				var imageTypeElement = document.CreateElement(Constants.ImageMimeTypeElementName);
				imageTypeElement.AppendChild(document.CreateTextNode(image.MIMEType));
				var imageDataElement = document.CreateElement(Constants.ImageDataElementName);
				imageDataElement.AppendChild(document.CreateTextNode(System.Convert.ToBase64String(image.ImageData)));

				imageElement.AppendChild(imageNameElement);
				imageElement.AppendChild(imageTypeElement);
				imageElement.AppendChild(imageDataElement);

				imagesRoot.AppendChild(imageElement);
			}
			var constantsRoot = document.CreateElement(Constants.ConstantsElementName);
			// Iterates the dictionary's values and takes the key from each value's own Key
			// property. Value is written through ToString, and Description only when it is
			// non-empty.
			foreach (var constant in theme.ConstantsDictionary.Values)
			{
				var constantElement = document.CreateElement(Constants.ConstantElementName);
				var constantKeyElement = document.CreateElement(Constants.ConstantKeyElementName);
				constantKeyElement.AppendChild(document.CreateTextNode(constant.Key));
				constantElement.AppendChild(constantKeyElement);
				var constantValueElement = document.CreateElement(Constants.ConstantValueElementName);
				constantValueElement.AppendChild(document.CreateTextNode(constant.Value.ToString()));
				constantElement.AppendChild(constantValueElement);
				if (!string.IsNullOrEmpty(constant.Description))
				{
					var constantDescriptionElement = document.CreateElement(Constants.ConstantDescriptionElementName);
					constantDescriptionElement.AppendChild(document.CreateTextNode(constant.Description));
					constantElement.AppendChild(constantDescriptionElement);
				}
				constantsRoot.AppendChild(constantElement);
			}

			// Sections are attached in a fixed order, and even an empty section is written as an
			// empty element, so a reader always finds all four.
			themeRoot.AppendChild(colorsRoot);
			themeRoot.AppendChild(fontsRoot);
			themeRoot.AppendChild(imagesRoot);
			themeRoot.AppendChild(constantsRoot);
			document.AppendChild(themeRoot);
			// XmlDocument.Save writes to the full path, replacing any existing file there.
			document.Save(fileInfo.FullName);
		}

		private static void SaveFont(string elementName, Font font, XmlElement root)
		{
			// Elements are created from the owner document of the given root so they can be
			// appended to it.
			var xmlDocument = root.OwnerDocument;
			var fontRoot = xmlDocument.CreateElement(elementName);
			var fontFamilyElement = xmlDocument.CreateElement(Constants.FontFamilyElementName);
			fontFamilyElement.AppendChild(xmlDocument.CreateTextNode(font.Family));
			var fontStyleElement = xmlDocument.CreateElement(Constants.FontStyleElementName);
			fontStyleElement.AppendChild(xmlDocument.CreateTextNode(font.Style));
			var fontSizeElement = xmlDocument.CreateElement(Constants.FontSizeElementName);
			fontSizeElement.AppendChild(xmlDocument.CreateTextNode(font.Size.ToString()));
			var fontWeightElement = xmlDocument.CreateElement(Constants.FontWeightElementName);
			fontWeightElement.AppendChild(xmlDocument.CreateTextNode(font.Weight));
			fontRoot.AppendChild(fontFamilyElement);
			fontRoot.AppendChild(fontStyleElement);
			fontRoot.AppendChild(fontSizeElement);
			fontRoot.AppendChild(fontWeightElement);
			root.AppendChild(fontRoot);
		}

		/// <summary>
		/// Holds the XML element names shared by WriteTheme and SaveFont.
		/// </summary>
		private static class Constants
		{
			public const string ThemeSchemaName = "GrapeCity.QuaveRen.ThemeEditor.ThemeReader.Themes.xsd";
			public const string ThemeElementName = "Theme";
			public const string ColorsElementName = "Colors";
			public const string Dark1ElementName = "Dark1";
			public const string Dark2ElementName = "Dark2";
			public const string Light1ElementName = "Light1";
			public const string Light2ElementName = "Light2";
			public const string Accent1ElementName = "Accent1";
			public const string Accent2ElementName = "Accent2";
			public const string Accent3ElementName = "Accent3";
			public const string Accent4ElementName = "Accent4";
			public const string Accent5ElementName = "Accent5";
			public const string Accent6ElementName = "Accent6";
			public const string HyperlinkElementName = "Hyperlink";
			public const string HyperlinkFollowedElementName = "HyperlinkFollowed";
			public const string FontsElementName = "Fonts";
			public const string MajorFontElementName = "MajorFont";
			public const string MinorFontElementName = "MinorFont";
			public const string FontFamilyElementName = "Family";
			public const string FontStyleElementName = "Style";
			public const string FontSizeElementName = "Size";
			public const string FontWeightElementName = "Weight";
			public const string ImagesElementName = "Images";
			public const string ImageElementName = "Image";
			public const string ImageNameElementName = "Name";
			public const string ImageMimeTypeElementName = "MIMEType";
			public const string ImageDataElementName = "ImageData";
			public const string ConstantsElementName = "Constants";
			public const string ConstantElementName = "Constant";
			public const string ConstantKeyElementName = "Key";
			public const string ConstantValueElementName = "Value";
			public const string ConstantDescriptionElementName = "Description";

		}
	}
}
