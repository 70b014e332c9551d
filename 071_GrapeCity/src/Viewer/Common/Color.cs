/*
 * Packs a color into one long holding a 32-bit ARGB value (alpha in bits 24–31, red 16–23, green
 * 8–15, blue 0–7), plus an empty flag that tells an unset color apart from a real one whose value
 * is zero. Every FromArgb overload passes through MakeArgb or a uint cast, so the values they
 * produce lie between 0 and uint.MaxValue. The public long constructor stores any value as given.
 */
namespace GrapeCity.Viewer.Common
{
	public struct Color
    {
        /// <summary>
        /// Empty and Transparent both hold value 0 but differ in the flag, so Empty == Transparent
        /// is false.
        /// </summary>
        public static readonly Color Empty = new Color(true);
        public static readonly Color Blue = new Color(value: 4278190335L);
        public static readonly Color Transparent = new Color(value: 0L);
        public static readonly Color White = new Color(value: uint.MaxValue);
        public static readonly Color Black = new Color(value: 4278190080L);
        public static readonly Color Red = new Color(value: 4294901760L);
        public static readonly Color Gray = new Color(value: 4286611584L);
        public static readonly Color DarkBlue = new Color(value: 4278190219L);
        private readonly bool _empty;
        private readonly long _value;

        private Color(bool empty)
        {
            _empty = empty;
            _value = 0L;
        }

        public Color(long value)
        {
            _value = value;
            _empty = false;
        }

        public long Value => _value;

        /// <summary>
        /// Each channel getter shifts the packed value and masks it to 8 bits; for a color built
        /// from a=255, r=1, g=2, b=3, R reads (value &gt;&gt; 16) &amp; 0xFF = 1.
        /// </summary>
        public byte R => (byte)((Value >> 16) & 0xFF);

        public byte G => (byte)((Value >> 8) & 0xFF);

        public byte B => (byte)(Value & 0xFF);

        public byte A => (byte)((Value >> 24) & 0xFF);

        public bool IsEmpty => _empty;

        public static bool operator !=(Color color1, Color color2)
        {
            // Two colors match only when both the value and the empty flag agree; == is defined as
            // the negation of this.
            return color1.Value != color2.Value || color1._empty != color2._empty;
        }

        public static bool operator ==(Color color1, Color color2)
        {
            return !(color1 != color2);
        }

        public static Color FromArgb(int value)
        {
            return new Color((uint)value);
        }

        public int ToArgb()
        {
            // Truncates to int, so a color with alpha 128 or more comes back negative;
            // FromArgb(int) undoes this through its uint cast.
            return (int)Value;
        }

        private static long MakeArgb(byte alpha, byte red, byte green, byte blue)
        {
            // & binds tighter than |, so the -1 mask leaves alpha << 24 unchanged; an alpha of 128
            // or more makes the int negative, and the uint cast restores the positive 32-bit
            // pattern.
            return (uint)(red << 16 | green << 8 | blue | alpha << 24 & -1);
        }

        public static Color FromArgb(int a, Color c)
        {
            return FromArgb(a, (int)c.R, (int)c.G, (int)c.B);
        }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(MakeArgb(a, r, g, b));
        }

        public static Color FromArgb(int r, int g, int b)
        {
            return new Color(MakeArgb(byte.MaxValue, (byte)r, (byte)g, (byte)b));
        }

        public static Color FromArgb(int a, int r, int g, int b)
        {
            return new Color(MakeArgb((byte)a, (byte)r, (byte)g, (byte)b));
        }

        public bool Equals(Color obj)
        {
            if (obj._empty.Equals(_empty)) return obj._value == _value;
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj.GetType() != typeof(Color)) return false;
            return Equals((Color)obj);
        }

        public override int GetHashCode()
        {
            return _empty.GetHashCode() * 397 ^ _value.GetHashCode();
        }

        public static implicit operator uint(Color color)
        {
            return (uint) color.ToArgb();
        }
    }
}
