using System.Diagnostics.CodeAnalysis;
using System.Xml;
using DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
    /// <summary>
    /// Lets already-built cell properties be reused as XML without rebuilding child elements.
    /// </summary>
    internal class PreserializedTableCellProperties : TableCellProperties
    {
        /// <summary>
        /// Serialized table cell properties
        /// </summary>
        public string Data;

        /// <summary>
        /// Implements serialization in xml format
        /// </summary>
        /// <param name="xmlWriter">xml writer instance</param>
        public override void WriteTo(XmlWriter xmlWriter)
        {
            // Raw output is written as is, so Data must already hold a well-formed tcPr element;
            // otherwise the normal serialization runs.
            if (string.IsNullOrEmpty(Data))
                base.WriteTo(xmlWriter);
            else 
                xmlWriter.WriteRaw(Data);
        }
    }
}
