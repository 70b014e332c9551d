/*
 * Persists an embedded style sheet as an EmbeddedStyleSheet element, with a Name attribute and its
 * text in a Data child. Reading goes through ReadNode, which takes one callback for child elements
 * and one for attributes. Writing goes through WriteNode, which is given the element name and a
 * callback that fills in the element's content.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using SPM = GrapeCity.QuaveRen.Rdl.Persistence.Metadata.StandardPropertyMetadata;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class EmbeddedStylesheetSurrogate : SurrogateBase<EmbeddedStyleSheet>
    {
        public EmbeddedStylesheetSurrogate(Manager manager) : base(manager, "EmbeddedStyleSheet")
        {
        }

        protected override void ReadElement(ManagedXmlReader reader, EmbeddedStyleSheet element)
        {
            // Only Data is claimed here. Every other child name returns false, so ReadNode decides
            // what happens to it.
            ReadNode(reader, element, (s, r, _) =>
            {
                switch (r.LocalName)
                {
                    case SPM.Data:
                        s.Data = r.ReadString();
                        return true;
                }

                return false;
            },
            (s, r) =>
            {
                s.Name = r.GetAttribute(nameof(s.Name));
            });
        }

        protected override void WriteElement(XmlWriter writer, EmbeddedStyleSheet embeddedStyleSheet)
        {
            WriteNode(writer, ElementName, embeddedStyleSheet, (w, sheet, surr) =>
            {
                w.WriteAttributeString(nameof(sheet.Name), sheet.Name);
                // Data is written only when IsNotEmpty accepts it, but the Name attribute is
                // always written.
                WriteIf(w, SPM.Data, sheet.Data, IsNotEmpty);
            });
        }
    }
}
