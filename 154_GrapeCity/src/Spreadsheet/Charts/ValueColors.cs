/*
 * Holds minimum, maximum and middle color values as untyped objects. Import does not read them: it
 * moves the reader past the element, and Clone copies the three references into a new instance.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class ValueColors
    {
        public object MinColor { get; set; }
        public object MaxColor { get; set; }
        public object MidColor { get; set; }

        internal void Import(System.Xml.XmlReader reader, ImportContext context)
        {
            OpenXmlHelper.IgnoreReadingElement(reader);
        }

        internal ValueColors Clone()
        {
            var clone = new ValueColors();
            clone.MinColor = MinColor;
            clone.MaxColor = MaxColor;
            clone.MidColor = MidColor;
            return clone;
        }
    }
}
