using System;
using System.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A colour as the spreadsheet model keeps it: 32-bit ARGB, with the name of a system or web
    /// colour when it was made from one. It converts to and from System.Drawing.Color, on which it
    /// is built. The short members are the names its callers use: fc/fd/fe/ff are the red, green,
    /// blue and alpha parts, fl the ARGB value, fj and fk the system-colour flag and the name.
    /// </summary>
    internal struct Color2 : IEquatable<Color2>
    {
        private readonly Color color;

        public Color2(ColorIndex known)
        {
            this.color = Color.FromKnownColor((KnownColor)known);
        }

        private Color2(Color color)
        {
            this.color = color;
        }

        public static readonly Color2 Empty = default(Color2);
        public static readonly Color2 Automatic = default(Color2);
        public static readonly Color2 Transparent = new Color2(Color.Transparent);
        public static readonly Color2 Black = new Color2(Color.Black);
        public static readonly Color2 White = new Color2(Color.White);
        public static readonly Color2 Red = new Color2(Color.Red);

        /// <summary>Black: the default text and line colour, and everything in black-and-white printing.</summary>
        public static readonly Color2 w = Black;

        /// <summary>Black, for text drawn in the default colour.</summary>
        public static readonly Color2 ap = Black;

        /// <summary>White: the paper colour.</summary>
        public static readonly Color2 ey = White;

        /// <summary>White, for cell backgrounds without a colour of their own.</summary>
        public static readonly Color2 cg = White;

        /// <summary>Gray, for marks drawn over cells (indeterminate check boxes, print area borders).</summary>
        public static readonly Color2 bq = new Color2(Color.Gray);

        /// <summary>No colour: the fallback where an index has none.</summary>
        public static readonly Color2 lop = Empty;

        public byte R => this.color.R;
        public byte G => this.color.G;
        public byte B => this.color.B;
        public byte A => this.color.A;

        public byte fc => this.color.R;
        public byte fd => this.color.G;
        public byte fe => this.color.B;
        public byte ff => this.color.A;

        public int Argb => this.color.ToArgb();

        public int fl => this.color.ToArgb();

        /// <summary>Whether this is a system colour (window, window text, ...).</summary>
        public bool fj => this.color.IsSystemColor;

        /// <summary>The colour's name: a known colour's name, else its ARGB value in hex.</summary>
        public string fk => this.color.Name;

        public bool IsEmpty => this.color.IsEmpty;

        public int ToArgb() => this.color.ToArgb();

        public int j() => this.color.ToArgb();

        public int k() => this.color.ToArgb();

        /// <summary>This colour lightened (tint &gt; 0) or darkened (tint &lt; 0) as a theme tint does it.</summary>
        public Color2 o(double tint) => ColorScheme2.ApplyTint(this, tint);

        public static Color2 FromArgb(int argb) => new Color2(Color.FromArgb(argb));

        public static Color2 FromArgb(int alpha, int red, int green, int blue) => new Color2(Color.FromArgb(alpha, red, green, blue));

        public static Color2 FromArgb(int red, int green, int blue) => new Color2(Color.FromArgb(red, green, blue));

        public static Color2 FromArgb(int alpha, Color2 baseColor) => new Color2(Color.FromArgb(alpha, baseColor.color));

        /// <summary>An opaque colour from a 24-bit RGB value.</summary>
        public static Color2 FromRgb(int rgb) => new Color2(Color.FromArgb(unchecked((int)0xFF000000) | (rgb & 0xFFFFFF)));

        public static Color2 FromRgb(int red, int green, int blue) => new Color2(Color.FromArgb(red, green, blue));

        public static Color2 f(int red, int green, int blue) => FromRgb(red, green, blue);

        public static Color2 d(int alpha, int red, int green, int blue) => FromArgb(alpha, red, green, blue);

        public static Color2 b(int argb) => FromArgb(argb);

        public static Color2 c(int rgb) => FromRgb(rgb);

        /// <summary>
        /// Moves between a colour and its bare 24-bit value: a value without alpha (as read from
        /// "#rrggbb" text) becomes opaque, and an opaque colour loses its alpha (to be written as
        /// "#rrggbb").
        /// </summary>
        public static Color2 e(Color2 color) => color.A == 0 ? FromRgb(color.ToArgb()) : FromArgb(color.ToArgb() & 0xFFFFFF);

        /// <summary>The colour with full alpha (a VML "#rrggbb" colour is opaque).</summary>
        public static Color2 ToOpaque(Color2 color) => FromArgb(255, color);

        /// <summary>The 24-bit red/green/blue value, without alpha.</summary>
        public int ToRgbValue() => this.color.ToArgb() & 0xFFFFFF;

        public bool IsSystemColor => this.color.IsSystemColor;

        /// <summary>The system or web colour this colour was made from (0 when none).</summary>
        public ColorIndex ToIndexedColor() => (ColorIndex)this.color.ToKnownColor();

        public static explicit operator Color(Color2 color) => color.color;

        public static explicit operator Color2(Color color) => new Color2(color);

        public static bool operator ==(Color2 left, Color2 right) => left.Equals(right);

        public static bool operator !=(Color2 left, Color2 right) => !left.Equals(right);

        public bool Equals(Color2 other) => this.color.Equals(other.color);

        public override bool Equals(object obj) => obj is Color2 other && this.Equals(other);

        public override int GetHashCode() => this.color.GetHashCode();

        public override string ToString() => this.color.ToString();
    }
}
