/*
 * Models an SVG desc element whose single child is a text node; Text reads and writes that node,
 * so Children always yields the current text.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Svg.Tags
{
    internal sealed class DescriptionElement : ITreeChild, ITextContent
    {
        private readonly SvgTextNode _text;

        public DescriptionElement(string id, string s) : base(id)
        {
            // The child's id is the element id plus "_text", so "d1" gives "d1_text".
            _text = new SvgTextNode(id + "_text", s);
        }

        public override string Name => "desc";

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
