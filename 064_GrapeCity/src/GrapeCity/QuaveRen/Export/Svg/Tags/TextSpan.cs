/*
 * Builds an SVG tspan element that wraps one text node and writes optional position and offset
 * attributes after the inherited ones. Text reads and writes the child node, so the attributes and
 * Children always reflect the current text.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Svg.Tags
{
    internal sealed class TextSpan : AttributedElement, ITextContent
    {
        private readonly SvgTextNode _text;

        public TextSpan(string id, string s) : base(id)
        {
            _text = new SvgTextNode(id + "_text", s);
        }

        public override string Name => "tspan";

        public Length? PositionX { get; set; }

        public Length? PositionY { get; set; }

        public Length? OffsetX { get; set; }

        public Length? OffsetY { get; set; }

        protected override IEnumerable<KeyValuePair<string, string>> Attributes
        {
            get
            {
                // A style of white-space:pre is yielded first when the text is not blank and
                // starts with whitespace; " a" gets it, while "a" and "  " do not. The blank check
                // also keeps index 0 off empty or null text.
                if (!string.IsNullOrWhiteSpace(_text.Text) && char.IsWhiteSpace(_text.Text, 0))
                    yield return new KeyValuePair<string, string>("style", "white-space:pre");

                foreach (var attr in base.Attributes)
                    yield return attr;

                // Unset lengths are skipped; set ones go through Length's explicit string
                // conversion, as x/y for absolute position and dx/dy for relative offset.
                if (PositionX != null)
                    yield return new KeyValuePair<string, string>("x", (string)PositionX.Value);

                if (PositionY != null)
                    yield return new KeyValuePair<string, string>("y", (string)PositionY.Value);

                if (OffsetX != null)
                    yield return new KeyValuePair<string, string>("dx", (string)OffsetX.Value);

                if (OffsetY != null)
                    yield return new KeyValuePair<string, string>("dy", (string)OffsetY.Value);
            }
        }

        public string Text
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }

        public override IEnumerable<ITreeChild> Children
        {
            get { yield return _text; }
        }
    }
}
