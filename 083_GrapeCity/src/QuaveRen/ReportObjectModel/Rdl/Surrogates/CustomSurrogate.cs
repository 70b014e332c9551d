/*
 * Keeps the contents of an RDL Custom element as an opaque string. OnRead copies every child
 * element of Custom into InnerXML without formatting, and OnWrite writes that string back inside a
 * new Custom element, so the content passes through unchanged without being parsed into objects.
 */
using System;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class CustomSurrogate : SurrogateBase
    {
        public CustomSurrogate(Manager manager) : base(manager) { }
        public override string ElementName => "Custom";

        public override Type ObjectType => typeof(Custom);

        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin Custom Surrogate OnRead");
            // The reader must already be positioned on the Custom start element before OnRead is
            // called.
            DiagContext.ReportObjectModel.Assert(reader.LocalName == "Custom", "Expected Custom Element.");

            var customItem = new Custom();

            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw) { Formatting = Formatting.None };

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    //Process the XML stream for each element.
                    while (reader.NodeType == XmlNodeType.Element)
                        xw.WriteNode(reader, true);
                    if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                    {
                        break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                {
                    break;
                }
            }

            xw.Close();
            customItem.InnerXML = sw.ToString();
            Manager.RegisterVerbose("End Custom Surrogate OnRead.");
            return customItem;
        }

        protected override void OnWrite(object customObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("BeginCustom Surrogate OnWrite");
            var custom = customObject as Custom;

            if (custom == null)
                return;

            // When InnerXML is empty, no Custom element is written at all.
            if (custom.InnerXML.Length > 0)
            {
                writer.WriteStartElement("Custom");
                // WriteRaw writes the stored markup unescaped, so InnerXML must already be
                // well-formed XML.
                writer.WriteRaw(custom.InnerXML);
                writer.WriteEndElement();
            }

            Manager.RegisterVerbose("End Custom Surrogate OnWrite");
        }
    }
}
