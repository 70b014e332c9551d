using System;
using System.Drawing;

namespace C1.Util
{
    /// <summary>
    /// Implements a method to get an unique Cache entry for a Font with a specific Style.
    /// </summary>
    internal class FontKey
    {
        /// <summary>
        ///     Flag for bold font style: 00000001
        /// </summary>
        public const byte c_flgBold = 0x01;

        /// <summary>
        ///     Flag for italic font style: 00000010
        /// </summary>
        public const byte c_flgItalic = 0x02;

        /// <summary>
        /// Bit 0 is bold and bit 1 is italic. Other bits are kept and compared, but they do not
        /// affect Style.
        /// </summary>
        private byte m_bFlags;
        private string m_strName;


        /// <summary>
        ///     Initializes a new instance of the <see cref="FontKey"/> class.
        /// </summary>
        /// <param name="name">Name of the Font.</param>
        /// <param name="flags">Font style flags.</param>
        public FontKey(string name, byte flags)
        {
            this.m_strName = name;
            this.m_bFlags = flags;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FontKey"/> class.
        /// </summary>
        /// <param name="name">Name of the Font.</param>
        /// <param name="bold"><see cref="bool"/> value indicating whether or not the font has a bold style associated with it.</param>
        /// <param name="italic"><see cref="bool"/> value indicating whether or not the font has a italic style associated with it.</param>
        public FontKey(string name, bool bold, bool italic)
            : this(name, (byte)((bold ? c_flgBold : 0) | (italic ? c_flgItalic : 0)))
        {
        }

        /// <summary>
        ///     Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        ///     A hash code for the current <see cref="FontKey"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // A null name hashes as 0, so the key depends on the flags alone, matching the ==
            // operator where two null names are equal.
            int iHC = 0;
            if (m_strName != null)
            {
                iHC = m_strName.GetHashCode();
            }

            // The flags are XORed only into the low bits. Example: the same name with bold (1) and
            // with italic (2) gives hashes that differ in the low two bits.
            iHC ^= m_bFlags;
            return iHC;
        }

        /// <summary>
        ///     Determines whether the specified <see cref="FontKey"/> Object is
        ///     equal to this instance.
        /// </summary>
        /// <param name="obj"><see cref="FontKey"/> Object to compare</param>
        /// <returns>
        ///     true if the specified <see cref="FontKey"/> Object is equal to this instance;
        ///     false otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This calls the overloaded == operator, not reference equality, so the name and flags
            // decide equality.
            return (obj is FontKey) && (this == (FontKey)obj);
        }

        /// <summary>
        ///     Gets the Name of the font.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
        }

        /// <summary>
        ///     Gets an <see cref="Byte"/> containing the accumulated bits representing the flags set.
        /// </summary>
        public byte Flags
        {
            get { return m_bFlags; }
        }

        /// <summary>
        ///     Gets a value indicating whether the font has a Bold style.
        /// </summary>
        public bool Bold
        {
            get { return ((m_bFlags & c_flgBold) != 0); }
        }

        /// <summary>
        ///     Gets a value indicating whether the font has a Italic style.
        /// </summary>
        public bool Italic
        {
            get { return ((m_bFlags & c_flgItalic) != 0); }
        }

        /// <summary>
        ///     Gets the <see cref="FontStyle"/> for the font represented by this <see cref="FontKey"/>.
        /// </summary>
        public System.Drawing.FontStyle Style
        {
            get
            {
                System.Drawing.FontStyle fs = 0;
                if (this.Bold)
                {
                    fs |= System.Drawing.FontStyle.Bold;
                }
                if (this.Italic)
                {
                    fs |= System.Drawing.FontStyle.Italic;
                }
                return fs;
            }
        }

        /// <summary>
        ///     Tests whether two <see cref="FontKey"/> instances are equal.
        /// </summary>
        /// <param name="v1">The <see cref="FontKey"/> that is to the left of the equality operator.</param>
        /// <param name="v2">The <see cref="FontKey"/> that is to the right of the equality operator.</param>
        /// <returns>
        ///     true if v1 and v2 are equivalent; otherwise, false.
        /// </returns>
        public static bool operator ==(FontKey v1, FontKey v2)
        {
            // Both operands are dereferenced, so a null on either side throws
            // NullReferenceException. Names are compared with ordinal, case-sensitive string
            // equality.
            return  v1.m_bFlags == v2.m_bFlags && v1.m_strName == v2.m_strName;
        }

        /// <summary>
        ///     Tests whether two <see cref="FontKey"/> instances are not equal. 
        /// </summary>
        /// <param name="v1">The <see cref="FontKey"/> that is to the left of the inequality operator.</param>
        /// <param name="v2">The <see cref="FontKey"/> that is to the right of the inequality operator.</param>
        /// <returns>
        ///     true if v1 and v2 are different; otherwise, false.
        /// </returns>
        public static bool operator !=(FontKey v1, FontKey v2)
        {
            return v1.m_bFlags != v2.m_bFlags || v1.m_strName != v2.m_strName;
        }
    }
}
