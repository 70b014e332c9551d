using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    /// <summary>
    /// Holds Xml text nodes with some portion of text
    /// </summary>
    internal class TextContentRange : ContentRange
    {
        private int mTextStartIndex;
        private int mTextLength;
        /// <summary>
        /// Neither constructor checks the start or length against the node text. A bad range fails
        /// only when Text is read.
        /// </summary>
        public TextContentRange(XmlText element, int textStartIndex, int textLength) : base(element)
        {
            this.mTextStartIndex = textStartIndex;
            this.mTextLength = textLength;
        }
        public TextContentRange(XmlNode element, int textStartIndex, int textLength) : base(element)
        {
            this.mTextStartIndex = textStartIndex;
            this.mTextLength = textLength;
        }

        ///<summary>Start index of the text in the XmlText element</summary>
        public int TextStartIndex => mTextStartIndex;
        /// <summary>Number of characters to output from the XmlText.Value of the element</summary>
        public int TextLength
        {
            get { return mTextLength; }
            // Changing the length affects what Text returns on later reads, and it must still fit
            // within the text from TextStartIndex.
            set { mTextLength = value; }
        }

        /// <summary>
        /// The text is cut from the node's current Value on every read, so changes to the node show
        /// up here.
        /// </summary>
        public virtual string Text => Element.Value.Substring(TextStartIndex, TextLength);
        /// <summary>Get the XmlText element that defines this text</summary>
        public XmlText ElementAsXmlText => (XmlText)Element;
        public override string ToString()
        {
            return "TextContentRange {" + Text + "}";
        }
    }

    /// <summary>
    /// A content range with content from a XmlText element seperated at some point
    /// </summary>
    internal class UnboundTextContentRange : TextContentRange
    {
        private string _Text;


        /// <summary>
        /// The text comes from the given string and not from the element, so the range can hold
        /// text that is no longer in the node. The element stays the owner for styling.
        /// </summary>
        public UnboundTextContentRange(string text, int textStartIndex, int textLength, XmlNode element) : base(element, textStartIndex, textLength)
        {
            _Text = text;
        }

        /// <summary>
        /// TextStartIndex and TextLength index into the given string, not into the element's value.
        /// </summary>
        public override string Text => _Text.Substring(TextStartIndex, TextLength);

        /// <summary>Full text determined by the element</summary>
        public string FullText => _Text;
        public override string ToString()
        {
            return "UnboundTextContentRange {" + Text + "}";
        }
    }
}
