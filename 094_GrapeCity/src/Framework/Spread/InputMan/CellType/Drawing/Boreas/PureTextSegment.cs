/*
 * Holds a TextRange and an integer attribute, both set once at construction and exposed read-only
 * through Range and Attribute.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Boreas
{
    internal class PureTextSegment : ITextSegment
    {
        private TextRange _range;
        private int _attribute;

        public PureTextSegment(
            TextRange range,
            int attribute)
        {
            _range = range;
            _attribute = attribute;
        }

        public TextRange Range
        {
            get
            {
                return _range;
            }
        }

        public int Attribute
        {
            get
            {
                return _attribute;
            }
        }
    }
}
