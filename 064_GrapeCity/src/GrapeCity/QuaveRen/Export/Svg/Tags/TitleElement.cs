/*
 * Models an SVG title element with one text child whose id is the element id plus "_text"; Text
 * gets and sets that child's content, which Children yields.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Svg.Tags
{
    internal sealed class TitleElement : ITreeChild, ITextContent
    {
        private readonly SvgTextNode _text;

        public TitleElement(string id, string s) : base(id)
        {
            _text = new SvgTextNode(id + "_text", s);
        }

        public override string Name => "title";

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
