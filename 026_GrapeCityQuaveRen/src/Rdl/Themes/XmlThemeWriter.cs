/*
 * Saves a theme as an XML file by building the whole tree in memory and writing it only at the
 * end. WriteTheme creates the root element and fills four sections (colors, fonts, images and
 * constants), each from the matching part of the theme. SaveFont adds one font entry into a
 * section that WriteTheme has already created. The private Colors array holds the color element
 * names, in the same order in which WriteTheme gathers the color values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Themes
{
    /// <summary>
    /// The class to write AR theme to file.
    /// </summary>
    public static class XmlThemeWriter
    {
        /// <summary>
        /// Write theme to file.
        /// </summary>
        /// <param name="theme">The theme to write.</param>
        /// <param name="fileInfo">Information about the theme file.</param>
        public static void WriteTheme(Theme theme, FileInfo fileInfo)
        {
            XmlDocument doc = new XmlDocument();
            // Nothing is attached to the root until all four sections are complete. The root is
            // then added to the document just before it is saved.
            XmlElement themeElement = doc.CreateElement(Constants.ThemeElementName);

            {
                XmlElement colorSchemeElement = doc.CreateElement(Constants.ColorsElementName);
                // This list is matched to the Colors array by position. Its values must be added
                // in the same order as the names in that array, or a color will be written under
                // the wrong element name.
                List<string> str = new List<string>();

                str.Add(theme.Colors.Dark1);
                str.Add(theme.Colors.Dark2);
                str.Add(theme.Colors.Light1);
                str.Add(theme.Colors.Light2);
                str.Add(theme.Colors.Accent1);
                str.Add(theme.Colors.Accent2);
                str.Add(theme.Colors.Accent3);
                str.Add(theme.Colors.Accent4);
                str.Add(theme.Colors.Accent5);
                str.Add(theme.Colors.Accent6);
                str.Add(theme.Colors.Hyperlink);
                str.Add(theme.Colors.HyperlinkFollowed);
                // The loop runs over the names, and each of the twelve names takes the value at
                // the same index. If the Colors array grew longer than this list, str[i] would be
                // read past its end.
                for (int i = 0; i < Colors.Length; i++)
                {
                    // A null or empty color writes no element at all, so an unset color is left
                    // out of the file instead of being saved with empty text.
                    if (!string.IsNullOrEmpty(str[i]))
                    {
                        XmlElement colorElement = doc.CreateElement(Colors[i]);
                        colorElement.AppendChild(doc.CreateTextNode(str[i]));
                        colorSchemeElement.AppendChild(colorElement);
                    }
                }

                
                XmlElement fontSchemeElement = doc.CreateElement(Constants.FontsElementName);
                // Both fonts are written only when MajorFont is set. If MajorFont is null, the
                // Fonts element is still added to the root but stays empty.
                if (theme.Fonts.MajorFont != null)
                {
                    SaveFont(Constants.MajorFontElementName, theme.Fonts.MajorFont, fontSchemeElement);
                    SaveFont(Constants.MinorFontElementName, theme.Fonts.MinorFont, fontSchemeElement);
                }

                // save images
                XmlElement imagesElement = doc.CreateElement(Constants.ImagesElementName);
                // Each image becomes an Image element with Name, MIMEType and ImageData children,
                // in that order.
                foreach (Image image1 in theme.Images)
                {
                    XmlElement imageElement = doc.CreateElement(Constants.ImageElementName);

                    XmlElement nameElement = doc.CreateElement(Constants.ImageNameElementName);
                    nameElement.AppendChild(doc.CreateTextNode(image1.Name));

                    XmlElement mimeTypeElement = doc.CreateElement(Constants.ImageMimeTypeElementName);
                    mimeTypeElement.AppendChild(doc.CreateTextNode(image1.MIMEType));

                    XmlElement dataElement = doc.CreateElement(Constants.ImageDataElementName);
                    // The binary data is stored as Base64 text. For example, the bytes 0x01 0x02
                    // 0x03 become "AQID".
                    dataElement.AppendChild(doc.CreateTextNode(Convert.ToBase64String(image1.ImageData)));

                    imageElement.AppendChild(nameElement);
                    imageElement.AppendChild(mimeTypeElement);
                    imageElement.AppendChild(dataElement);

                    imagesElement.AppendChild(imageElement);
                }

                XmlElement constantsElement = doc.CreateElement(Constants.ConstantsElementName);
                // Constants are written in the order in which the dictionary enumerates its
                // values. Only the constant objects are read; the dictionary keys are not.
                foreach (ThemeConstant constant in theme.ConstantsDictionary.Values)
                {
                    XmlElement constIntsElement = doc.CreateElement(Constants.ConstantElementName);

                    XmlElement nameElement = doc.CreateElement(Constants.ConstantKeyElementName);
                    nameElement.AppendChild(doc.CreateTextNode(constant.Key));
                    constIntsElement.AppendChild(nameElement);

                    XmlElement valueElement = doc.CreateElement(Constants.ConstantValueElementName);
                    // The value is stored as the text from its ToString call. Anything that reads
                    // the file back has to parse that text.
                    valueElement.AppendChild(doc.CreateTextNode(constant.Value.ToString()));
                    constIntsElement.AppendChild(valueElement);

                    // Description is optional. When it is null or empty, the Constant element has
                    // only Key and Value.
                    if (!string.IsNullOrEmpty(constant.Description))
                    {
                        XmlElement descriptionElement = doc.CreateElement(Constants.ConstantDescriptionElementName);
                        descriptionElement.AppendChild(doc.CreateTextNode(constant.Description));
                        constIntsElement.AppendChild(descriptionElement);
                    }

                    constantsElement.AppendChild(constIntsElement);
                }

                // Sets the order of the sections in the file: Colors, Fonts, Images, Constants.
                themeElement.AppendChild(colorSchemeElement);
                themeElement.AppendChild(fontSchemeElement);
                themeElement.AppendChild(imagesElement);
                themeElement.AppendChild(constantsElement);
            }

            doc.AppendChild(themeElement);

            // XmlDocument.Save with a path creates the file, or overwrites it if it already
            // exists.
            doc.Save(fileInfo.FullName);
        }

        /// <summary>
        /// Builds a font element with Family, Style, Size and Weight children and appends it to
        /// root.
        /// </summary>
        private static void SaveFont(string elementName, Font font, XmlElement root)
        {
            // The new elements are created by the document that owns root, because XmlDocument
            // does not allow a node from another document to be appended.
            XmlDocument doc = root.OwnerDocument;

            XmlElement fontElement = doc.CreateElement(elementName);

            XmlElement fontFamilyElement = doc.CreateElement(Constants.FontFamilyElementName);
            fontFamilyElement.AppendChild(doc.CreateTextNode(font.Family));

            XmlElement fontStyleElement = doc.CreateElement(Constants.FontStyleElementName);
            fontStyleElement.AppendChild(doc.CreateTextNode(font.Style));

            XmlElement sizeElement = doc.CreateElement(Constants.FontSizeElementName);
            // Size is the only font value that is not already a string, so it is stored as the
            // text from its ToString call.
            sizeElement.AppendChild(doc.CreateTextNode(font.Size.ToString()));

            XmlElement weightElement = doc.CreateElement(Constants.FontWeightElementName);
            weightElement.AppendChild(doc.CreateTextNode(font.Weight));

            fontElement.AppendChild(fontFamilyElement);
            fontElement.AppendChild(fontStyleElement);
            fontElement.AppendChild(sizeElement);
            fontElement.AppendChild(weightElement);

            root.AppendChild(fontElement);
        }

        /// <summary>
        /// Holds the color element names in the same order in which WriteTheme adds the color
        /// values. Reordering this array changes which value each element gets.
        /// </summary>
        private static readonly string[] Colors =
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

        /// <summary>
        /// Holds the element names written to the theme file. Changing a value here changes the
        /// names in every file that WriteTheme saves afterwards.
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
