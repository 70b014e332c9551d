using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.Exchangeable;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// The extension list steps of the helpers: each ext child (uri = the extension's key) of the
    /// element the reader is on, handed to its extension positioned on the ext's first child.
    /// </summary>
    internal static partial class OpenXmlHelper
    {
        /// <summary>
        /// Each ext goes to the object's extension of its key, made by the object
        /// (CreateExtension) and added to its extensions when it has none yet; an ext no
        /// extension takes is skipped. The reader is left on the element's end tag.
        /// </summary>
        internal static void ReadExtensionList<T>(XmlReader reader, PackagePart packagePart, ImportContext context, T extensibleObject)
            where T : IExtensibleObject<T>
        {
            ReadExtensions(reader, (key) =>
            {
                var extensions = extensibleObject.Extensions;
                var extension = extensions?.Find<IExtension<T>>(key);
                if (extension == null && (extension = extensibleObject.CreateExtension(reader, context, key)) != null)
                    extensions?.Add(key, extension);
                if (extension == null)
                    return false;
                if (MoveToFirstChild(reader))
                    extension.ImportExtensionData(reader, packagePart, context, extensibleObject, key);
                return true;
            });
        }

        /// <summary>
        /// The ext of the given key goes to the extended data (none: every ext is skipped); the
        /// others are skipped. The reader is left on the element's end tag.
        /// </summary>
        internal static void ReadExtensionList(XmlReader reader, ImportContext context, IExtendedData data, Guid key)
        {
            ReadExtensions(reader, (extensionKey) =>
            {
                if (data == null || !extensionKey.Equals(key))
                    return false;
                if (MoveToFirstChild(reader))
                    data.ImportExtensionData(reader, context);
                return true;
            });
        }

        /// <summary>
        /// Extended data as the ext element ReadExtensionList reads it back (uri = the
        /// SpreadDesktop extension key, the key its readers ask for), written when the data asks
        /// for it; prefix is the ext element's (null at its caller: none).
        /// </summary>
        internal static void WriteExtension(this XmlWriter writer, ExportContext context, string prefix, IExtendedData data)
        {
            if (data == null || !data.IsRequiredExport(context))
                return;
            writer.WriteStartElement(prefix, "ext", null);
            writer.WriteAttributeString("uri", Signatures.SpreadDesktopExtensionText);
            data.ExportExtensionData(writer, context);
            writer.WriteEndElement();
        }

        private static void ReadExtensions(XmlReader reader, Func<Guid, bool> read)
        {
            if (reader.IsEmptyElement)
                return;
            int depth = reader.Depth;
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                int extDepth = reader.Depth;
                if (reader.LocalName != "ext" || reader.IsEmptyElement || !Guid.TryParse(reader.GetAttribute("uri"), out var key) || !read(key))
                {
                    reader.IgnoreReadingElement();
                    continue;
                }
                // On from where the extension stopped to the ext's end tag.
                while (reader.Depth > extDepth && reader.Read())
                {
                }
            }
        }

        // From an element's start tag to its first child element; false (on the end tag) when it has none.
        private static bool MoveToFirstChild(XmlReader reader)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                    return true;
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                    return false;
            }
            return false;
        }
    }
}
