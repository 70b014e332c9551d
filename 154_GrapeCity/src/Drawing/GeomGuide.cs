/*
 * Holds one DrawingML shape guide as its name and formula text. It reads or writes the guide as a
 * single gd element with those two attributes, passing both strings through unchanged.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    internal struct GeomGuide
    {
        public string name;
        public string fmla;

        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context)
        {
            writer.WriteStartElement("a", "gd", null);
            writer.WriteAttributeString("name", this.name);
            writer.WriteAttributeString("fmla", this.fmla);
            writer.WriteEndElement();
        }

        internal void Import(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Attributes are told apart by first letter only: f fills fmla, n fills name,
                    // and others are ignored.
                    switch (reader.LocalName[0])
                    {
                        case 'f':
                            this.fmla = reader.Value;
                            break;
                        case 'n':
                            this.name = reader.Value;
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
        }
    }
}
