/*
 * Holds one mention read from an OpenXml element: the mentioned person's id, the mention's own id,
 * and the mention's start index and length. Import reads these from the element's attributes,
 * ignores unknown attribute names, and then skips any child content.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
    internal sealed class Mention
    {
        private Guid _mentionpersonId;
        private Guid _mentionId;
        private int _startIndex;
        private int _length;
        internal void Import(XmlReader reader)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            reader.MoveToFirstAttribute();
            do
            {
                switch (reader.LocalName)
                {
                    case "mentionpersonId":
                        // Format "B" needs a braced, hyphenated Guid, and ParseExact throws on
                        // anything else. int.Parse likewise throws on bad numbers.
                        _mentionpersonId = Guid.ParseExact(reader.Value, "B");
                        break;
                    case "mentionId":
                        _mentionId = Guid.ParseExact(reader.Value, "B");
                        break;
                    case "startIndex":
                        _startIndex = int.Parse(reader.Value);
                        break;
                    case "length":
                        _length = int.Parse(reader.Value);
                        break;
                }
            } while (reader.MoveToNextAttribute());
            if (!isEmptyElement)
            {
                OpenXmlHelper.IgnoreReadingElement(reader);
            }
        }
    }
}
