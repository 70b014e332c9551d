/*
 * A value type pairing a font name with bold and italic switches, compared by value through Equals
 * and the == and != operators.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    public struct FontInfo
    {
        private string _fontName;
        private bool _bold;
        private bool _italic;

        public string Name
        {
            get { return _fontName; }
            set { _fontName = value; }
        }

        public bool Bold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        public bool Italic
        {
            get { return _italic; }
            set { _italic = value; }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is FontInfo))
                return false;

            var info = (FontInfo)obj;
            // The name uses ordinary string equality, so two null names count as equal.
            return Name == info.Name
                   && Bold == info.Bold
                   && Italic == info.Italic;
        }

        public override int GetHashCode()
        {
            // A null name is left out of the hash. Boolean hashes are 1 and 0, so bold and italic
            // both true XOR to 0, the same as both false.
            if (Name != null)
            {
                return Name.GetHashCode() ^
                       Bold.GetHashCode() ^
                       Italic.GetHashCode();
            }

            return Bold.GetHashCode() ^
                   Italic.GetHashCode();
        }

        public static bool operator ==(FontInfo left, FontInfo right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(FontInfo left, FontInfo right)
        {
            return !(left.Equals(right));
        }
    }
}
