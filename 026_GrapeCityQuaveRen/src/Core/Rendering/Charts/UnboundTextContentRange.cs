/*
 * A text range whose characters come from a string it holds rather than from the node's value,
 * while the node is still passed to the base range.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class UnboundTextContentRange : TextContentRange
    {
        private string text;

        public UnboundTextContentRange(string text, int textStartIndex, int textLength, XmlNode element)
            : base(element, textStartIndex, textLength)
        {
            this.text = text;
        }

        /// <summary>
        /// The base start and length are applied to the held string: text "hello" with start 1 and
        /// length 3 gives "ell".
        /// </summary>
        public override string Text => text.Substring(base.TextStartIndex, base.TextLength);

        public string FullText => text;

        public override string ToString()
        {
            return "UnboundTextContentRange {" + Text + "}";
        }
    }
}
