/*
 * Fill is an empty abstract base whose protected constructor allows only derived fills to exist.
 * PatternFill stores a pattern type with fore and back colors as 16-bit values and compares by
 * value, so two separately built fills with equal fields are equal and hash alike.
 */
using System;

namespace GrapeCity.SpreadBuilder.Style
{
    abstract class Fill
    {
        protected Fill() { }
    }

    sealed class PatternFill : Fill
    {
        private UInt16 _backColor;
        private UInt16 _foreColor;
        private PatternType _patternType;

        public UInt16 BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public UInt16 ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public PatternType PatternType
        {
            get { return _patternType; }
            set { _patternType = value; }
        }

        /// <summary>
        /// The as cast gives null for null or for any other type, so the result is false, and since
        /// PatternFill is sealed only PatternFill instances can match.
        /// </summary>
        public override bool Equals(object obj)
        {
            PatternFill fill = obj as PatternFill;
            if (fill == null)
            {
                return false;
            }
            return _backColor == fill.BackColor
                && _foreColor == fill.ForeColor
                && _patternType == fill.PatternType;
        }

        public override int GetHashCode()
        {
            return _backColor.GetHashCode()
                ^ _foreColor.GetHashCode()
                ^ _patternType.GetHashCode();
        }
    }
}
