/*
 * Stores the images embedded in a theme as media parts and writes the theme's relationship part
 * that points to them. A first pass over PartBlobs saves each blob through ImageStore and records
 * the returned media part name under the blob's path. A second pass over the same blobs writes one
 * image relationship per blob, looking up that name to build the target. Nothing is written when
 * the theme has no parts or no blobs.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    /// <summary>Save theme files into xlsx files.</summary>
    internal static class ThemeRelationshipWriter
    {
        /// <summary>Save theme files into xlsx files.</summary>
        internal static void WriteThemeRelationships(IPackageArchive archive, ThemeDefinition themesPart)
        {
            // With no embedded blobs there is nothing to save, so no relationships part is
            // created.
            if (themesPart.Parts == null || themesPart.Parts.PartBlobs == null)
                return;
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<PartKey, byte[]> entry in themesPart.Parts.PartBlobs)
            {
                // The image format comes from the extension of RelationshipType: ".png" becomes
                // "png", and Enum.Parse then needs a member with exactly that name. An unmatched
                // name throws, and so does an empty extension, on Substring(1).
                string extension = Path.GetExtension(entry.Key.RelationshipType);
                string mediaPartName = ImageStore.SaveImage(archive, new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData()
                {
                    Bytes = entry.Value,
                    Format = (ImageFileFormat)Enum.Parse(typeof(ImageFileFormat), extension.Substring(1))
                });
                // The path serves as both the lookup key here and the relationship Id later, so a
                // repeated path makes Dictionary.Add throw.
                dictionary.Add(entry.Key.Path, mediaPartName);
            }
            // The relationships are always written to the part for theme1.xml.
            IPackageEntry entryPart = archive.GetEntry("xl/theme/_rels/theme1.xml.rels");
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Encoding = new System.Text.UTF8Encoding();
            using Stream stream = entryPart.OpenStream();
            using XmlWriter xmlWriter = XmlWriter.Create(stream, settings);
            // WriteStartDocument(true) writes the XML declaration with standalone="yes".
            xmlWriter.WriteStartDocument(true);
            xmlWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
            foreach (KeyValuePair<PartKey, byte[]> entry in themesPart.Parts.PartBlobs)
            {
                xmlWriter.WriteStartElement("Relationship");
                // The blob path is used directly as the relationship Id.
                xmlWriter.WriteAttributeString("Id", entry.Key.Path);
                xmlWriter.WriteAttributeString("Type", "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");
                string MediaPartName = dictionary[entry.Key.Path];
                // The target is relative to xl/theme, so "../media/" resolves to the package's
                // xl/media folder where the image was saved.
                xmlWriter.WriteAttributeString("Target", "../media/" + MediaPartName);
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
        }
    }
}
