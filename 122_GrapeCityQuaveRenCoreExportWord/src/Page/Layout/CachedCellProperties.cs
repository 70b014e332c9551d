/*
 * Serializes table cell properties either as a stored raw XML fragment, written verbatim when Data
 * is non-empty, or through the normal element serialization when Data is null or empty.
 */
using System.Xml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal class CachedCellProperties : TableCellProperties
    {
        public string Data;

        public override void WriteTo(XmlWriter xmlWriter)
        {
            if (string.IsNullOrEmpty(Data))
            {
                base.WriteTo(xmlWriter);
                return;
            }

            xmlWriter.WriteRaw(Data);
        }
    }
}
