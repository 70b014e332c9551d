/*
 * Serializes a Theme into an XML file whose root Theme element holds Colors, Fonts, Images and
 * Constants sections, in that order. WriteTheme builds each section as a detached element on one
 * XmlDocument, appends the sections to the root only at the end, and then saves the document to
 * the given path. SaveFont adds font elements through the owner document of the section element it
 * is given. A section with no entries is still written as an empty element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Themes;

namespace GrapeCity.QuaveRen.ThemeEditor.ThemeReader
{
    static class XmlThemeWriter
    {
        /// <summary>
        /// Element names for the theme colors: the name at position i labels the value at index i
        /// of the list WriteTheme builds, so the two orders must stay the same.
        /// </summary>
        static readonly string[] Colors = new string[] { "Dark1", "Dark2", "Light1", "Light2", "Accent1", "Accent2", "Accent3", "Accent4", "Accent5", "Accent6", "Hyperlink", "HyperlinkFollowed" };

        /// <summary>
        /// Writes theme to xml file
        /// </summary>
        /// <param name="theme">Theme to write</param>
        /// <param name="fileInfo">File info of xml file to write theme to</param>
        public static void WriteTheme(Theme theme, FileInfo fileInfo)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Theme");

            // Colors
            XmlElement colors = doc.CreateElement("Colors");
            // Collects the twelve color values in the same order as Colors, so the loop below can
            // pair each value with its element name by index.
            var colorArr = new List<string>();
            colorArr.Add(theme.Colors.Dark1);
            colorArr.Add(theme.Colors.Dark2);
            colorArr.Add(theme.Colors.Light1);
            colorArr.Add(theme.Colors.Light2);
            colorArr.Add(theme.Colors.Accent1);
            colorArr.Add(theme.Colors.Accent2);
            colorArr.Add(theme.Colors.Accent3);
            colorArr.Add(theme.Colors.Accent4);
            colorArr.Add(theme.Colors.Accent5);
            colorArr.Add(theme.Colors.Accent6);
            colorArr.Add(theme.Colors.Hyperlink);
            colorArr.Add(theme.Colors.HyperlinkFollowed);
            for (int i = 0; i < Colors.Length; i++)
            {
                // A null or empty color produces no element; for example, an unset Accent6 leaves
                // only eleven children under Colors.
                if (!String.IsNullOrEmpty(colorArr[i]))
                {
                    var color = doc.CreateElement(Colors[i]);
                    color.AppendChild(doc.CreateTextNode(colorArr[i]));
                    colors.AppendChild(color);
                }
            }

            // Fonts
            XmlElement fonts = doc.CreateElement("Fonts");
            // MinorFont is written only when MajorFont is set, and when MajorFont is null the
            // Fonts element stays empty.
            if (theme.Fonts.MajorFont != null)
            {
                SaveFont("MajorFont", theme.Fonts.MajorFont, fonts);
                SaveFont("MinorFont", theme.Fonts.MinorFont, fonts);
            }

            // images
            XmlElement images = doc.CreateElement("Images");
            foreach (Image image in theme.Images)
            {
                XmlElement imageEl = doc.CreateElement("Image");
                XmlElement namE = doc.CreateElement("Name");
                namE.AppendChild(doc.CreateTextNode(image.Name));
                XmlElement mIMEType = doc.CreateElement("MIMEType");
                mIMEType.AppendChild(doc.CreateTextNode(image.MIMEType));
                XmlElement imageData = doc.CreateElement("ImageData");
                // The image bytes are stored as Base64 text so that they fit in an XML text node.
                imageData.AppendChild(doc.CreateTextNode(Convert.ToBase64String(image.ImageData)));

                imageEl.AppendChild(namE);
                imageEl.AppendChild(mIMEType);
                imageEl.AppendChild(imageData);

                images.AppendChild(imageEl);
            }
            // constants
            XmlElement constants = doc.CreateElement("Constants");
            foreach (ThemeConstant constant in theme.ConstantsDictionary.Values)
            {
                XmlElement constantEl = doc.CreateElement("Constant");
                XmlElement namE = doc.CreateElement("Key");
                namE.AppendChild(doc.CreateTextNode(constant.Key));
                constantEl.AppendChild(namE);
                XmlElement value = doc.CreateElement("Value");
                value.AppendChild(doc.CreateTextNode(constant.Value.ToString()));
                constantEl.AppendChild(value);
                // Description is optional and is emitted only when it is non-empty, while Key and
                // Value are always written.
                if (!String.IsNullOrEmpty(constant.Description))
                {
                    XmlElement description = doc.CreateElement("Description");
                    description.AppendChild(doc.CreateTextNode(constant.Description));
                    constantEl.AppendChild(description);
                }
                constants.AppendChild(constantEl);
            }

            root.AppendChild(colors);
            root.AppendChild(fonts);
            root.AppendChild(images);
            root.AppendChild(constants);
            doc.AppendChild(root);
            // Save writes to the file's full path and replaces any file already there.
            doc.Save(fileInfo.FullName);
        }

        private static void SaveFont(string elementName, Font font, XmlElement root)
        {
            // A node can only be appended under a parent owned by the same XmlDocument that
            // created it, so the document is taken from the section element rather than passed in
            // separately.
            XmlDocument doc = root.OwnerDocument;
            XmlElement font_xml = doc.CreateElement(elementName);
            XmlElement family = doc.CreateElement("Family");
            family.AppendChild(doc.CreateTextNode(font.Family));
            XmlElement fontStyle = doc.CreateElement("Style");
            fontStyle.AppendChild(doc.CreateTextNode(font.Style));
            XmlElement fontSize = doc.CreateElement("Size");
            fontSize.AppendChild(doc.CreateTextNode(font.Size.ToString()));
            XmlElement fontWeight = doc.CreateElement("Weight");
            fontWeight.AppendChild(doc.CreateTextNode(font.Weight));
            font_xml.AppendChild(family);
            font_xml.AppendChild(fontStyle);
            font_xml.AppendChild(fontSize);
            font_xml.AppendChild(fontWeight);
            root.AppendChild(font_xml);
        }

    }
}
