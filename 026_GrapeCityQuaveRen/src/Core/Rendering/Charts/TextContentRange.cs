/*
 * Names a run of characters inside an XML node's value by start index and length, and reads that
 * run on demand as Text.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class TextContentRange : ContentRange2
    {
        private int textStartIndex;

        private int textLength;

        /// <summary>
        /// Both constructors store the same two values; this one takes a text node, the other takes
        /// any node.
        /// </summary>
        public TextContentRange(XmlText element, int textStartIndex, int textLength)
            : base(element)
        {
            this.textStartIndex = textStartIndex;
            this.textLength = textLength;
        }

        public TextContentRange(XmlNode element, int textStartIndex, int textLength)
            : base(element)
        {
            this.textStartIndex = textStartIndex;
            this.textLength = textLength;
        }

        public int TextStartIndex => textStartIndex;

        /// <summary>
        /// Only the length can change after construction, and Text is read anew each time, so it
        /// reflects the new length.
        /// </summary>
        public int TextLength
        {
            get
            {
                return textLength;
            }
            set
            {
                textLength = value;
            }
        }

        /// <summary>
        /// Substring throws when start plus length runs past the end of the node's value.
        /// </summary>
        public virtual string Text => Element.Value.Substring(TextStartIndex, TextLength);

        /// <summary>
        /// This is a direct cast, so it throws InvalidCastException when the range was built on a
        /// node that is not XmlText.
        /// </summary>
        public XmlText ElementAsXmlText => (XmlText)Element;

        public override string ToString()
        {
            return "TextContentRange {" + Text + "}";
        }
    }
}
