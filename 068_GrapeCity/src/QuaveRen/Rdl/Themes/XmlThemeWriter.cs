/*
 * Saves a Theme as an XML file. Colors, fonts, images and constants are each built into their own
 * element under one root, and the finished document is written to the path of the given FileInfo.
 * WriteTheme drives the whole build and calls SaveFont for the fonts. SaveFont attaches to the
 * same XmlDocument through the parent element's OwnerDocument. Element names come from the nested
 * Constants class, and the Colors array sets which palette entries are written and in what order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using GrapeCity.QuaveRen;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Rdl.Themes
{
	public static class XmlThemeWriter
	{
		/// <summary>
		/// Position i here must name the same color that WriteTheme adds at position i of
		/// ___thisIsList; both hold 12 entries. A color added to only one of them would pair names
		/// with the wrong values, or index past the end of the list.
		/// </summary>
		private static readonly string[] Colors = {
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

		/// <summary>
		/// Builds the whole tree in memory and touches the file only in the final Save call, so an
		/// exception earlier leaves any existing file unchanged; Save overwrites a file already at
		/// that path.
		/// </summary>
		public static void WriteTheme(Theme theme, FileInfo fileInfo)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement rootElement = doc.CreateElement(Constants.ThemeElementName);
			XmlElement child = doc.CreateElement(Constants.ColorsElementName);
			List<string> ___thisIsList = new List<string>();
			ThemeColors themeColors = theme.Colors;
			string _dark1 = themeColors.Dark1;
			ThemeColors themeColors2 = theme.Colors;
			string _dark2 = themeColors2.Dark2;
			___thisIsList.Add(_dark1);
			___thisIsList.Add(_dark2);
			___thisIsList.Add(theme.Colors.Light1);
			___thisIsList.Add(theme.Colors.Light2);
			___thisIsList.Add(theme.Colors.Accent1);
			___thisIsList.Add(theme.Colors.Accent2);
			___thisIsList.Add(theme.Colors.Accent3);
			___thisIsList.Add(theme.Colors.Accent4);
			___thisIsList.Add(theme.Colors.Accent5);
			___thisIsList.Add(theme.Colors.Accent6);
			___thisIsList.Add(theme.Colors.Hyperlink);
			___thisIsList.Add(theme.Colors.HyperlinkFollowed);

			// Null or empty colors are left out rather than written as empty elements; a theme
			// with only Dark1 and Accent1 set gives a Colors element with just those two children,
			// in array order.
			for (int i = 0; i < Colors.Length; ++i)
			{
				if (!string.IsNullOrEmpty(___thisIsList[i]))
				{
					XmlElement xmlElement = doc.CreateElement(Colors[i]);
					xmlElement.AppendChild(doc.CreateTextNode(___thisIsList[i]));
					child.AppendChild(xmlElement);
				}
			}

			XmlElement xmlElement2 = doc.CreateElement(Constants.FontsElementName);

			// MinorFont is written only inside this check on MajorFont, so with no MajorFont the
			// Fonts element is saved with no children.
			if (theme.Fonts.MajorFont != null)
			{
				SaveFont(Constants.MajorFontElementName, theme.Fonts.MajorFont, xmlElement2);
				SaveFont(Constants.MinorFontElementName, theme.Fonts.MinorFont, xmlElement2);
			}

			XmlElement xmlElement3 = doc.CreateElement(Constants.ImagesElementName);

			// Each image becomes Name, MIMEType and ImageData children in that order. The raw
			// bytes are Base64-encoded so the binary data can sit as element text; for example,
			// bytes 0x01 0x02 0x03 become "AQID".
			foreach (Image image in theme.Images)
			{
				XmlElement xmlElement4 = doc.CreateElement(Constants.ImageElementName);
				XmlElement xmlElement5 = doc.CreateElement(Constants.ImageNameElementName);
				xmlElement5.AppendChild(doc.CreateTextNode(image.Name));
				XmlElement xmlElement6 = doc.CreateElement(Constants.ImageMimeTypeElementName);
				xmlElement6.AppendChild(doc.CreateTextNode(image.MIMEType));
				XmlElement xmlElement7 = doc.CreateElement(Constants.ImageDataElementName);
				xmlElement7.AppendChild(doc.CreateTextNode(Convert.ToBase64String(image.ImageData)));
				xmlElement4.AppendChild(xmlElement5);
				xmlElement4.AppendChild(xmlElement6);
				xmlElement4.AppendChild(xmlElement7);
				xmlElement3.AppendChild(xmlElement4);
			}

			XmlElement xmlElement8 = doc.CreateElement(Constants.ConstantsElementName);

			// Key and Value are always written, with Value converted through ToString. Description
			// is added only when it has text.
			foreach (ThemeConstant value in theme.ConstantsDictionary.Values)
			{
				XmlElement xmlElement9 = doc.CreateElement(Constants.ConstantElementName);
				XmlElement xmlElement10 = doc.CreateElement(Constants.ConstantKeyElementName);
				xmlElement10.AppendChild(doc.CreateTextNode(value.Key));
				xmlElement9.AppendChild(xmlElement10);
				XmlElement xmlElement11 = doc.CreateElement(Constants.ConstantValueElementName);
				xmlElement11.AppendChild(doc.CreateTextNode(value.Value.ToString()));
				xmlElement9.AppendChild(xmlElement11);
				if (!string.IsNullOrEmpty(value.Description))
				{
					XmlElement xmlElement12 = doc.CreateElement(Constants.ConstantDescriptionElementName);
					xmlElement12.AppendChild(doc.CreateTextNode(value.Description));
					xmlElement9.AppendChild(xmlElement12);
				}
				xmlElement8.AppendChild(xmlElement9);
			}
			// The four sections are attached only after all are built, always in the order Colors,
			// Fonts, Images, Constants. Each one is present even when it has no children.
			rootElement.AppendChild(child);
			rootElement.AppendChild(xmlElement2);
			rootElement.AppendChild(xmlElement3);
			rootElement.AppendChild(xmlElement8);
			doc.AppendChild(rootElement);
			doc.Save(fileInfo.FullName);
		}

		/// <summary>
		/// Builds the element named by elementName with Family, Style, Size and Weight children in
		/// that order and appends it to root. Nodes come from root.OwnerDocument because
		/// XmlDocument rejects nodes created by another document.
		/// </summary>
		private static void SaveFont(string elementName, Font font, XmlElement root)
		{
			XmlDocument xmlDocument = root.OwnerDocument;
			XmlElement xmlElement = xmlDocument.CreateElement(elementName);
			XmlElement xmlElement2 = xmlDocument.CreateElement(Constants.FontFamilyElementName);
			xmlElement2.AppendChild(xmlDocument.CreateTextNode(font.Family));
			XmlElement xmlElement3 = xmlDocument.CreateElement(Constants.FontStyleElementName);
			xmlElement3.AppendChild(xmlDocument.CreateTextNode(font.Style));
			XmlElement xmlElement4 = xmlDocument.CreateElement(Constants.FontSizeElementName);
			xmlElement4.AppendChild(xmlDocument.CreateTextNode(font.Size.ToString()));
			XmlElement xmlElement5 = xmlDocument.CreateElement(Constants.FontWeightElementName);
			xmlElement5.AppendChild(xmlDocument.CreateTextNode(font.Weight));
			xmlElement.AppendChild(xmlElement2);
			xmlElement.AppendChild(xmlElement3);
			xmlElement.AppendChild(xmlElement4);
			xmlElement.AppendChild(xmlElement5);
			root.AppendChild(xmlElement);
		}

		/// <summary>
		/// Element names shared by WriteTheme, SaveFont and the Colors array; renaming one changes
		/// the XML written for every theme.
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
