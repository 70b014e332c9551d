using System;
using GrapeCity.Drawing;

namespace GrapeCity.Core
{
    /// <summary>
    /// A theme's format scheme (a:fmtScheme): three levels (subtle .. intense) each of fill styles, effect styles,
    /// line styles and background fill styles, which shapes and charts reference by index.
    /// </summary>
    public class ThemeEffectScheme : IEquatable<ThemeEffectScheme>
    {
        public string Name;
        /// <summary>a:bgFillStyleLst (ThemeReader/ThemeWriter)</summary>
        internal Brush[] _a;
        /// <summary>a:effectStyleLst</summary>
        internal global::EffectStyle[] _b;
        /// <summary>a:lnStyleLst</summary>
        internal Pen[] _c;
        /// <summary>a:fillStyleLst (ThemeReader/ThemeWriter; the fill references index it)</summary>
        internal Brush[] _d;

        /// <summary>A copy whose style lists can be replaced without touching this scheme.</summary>
        public ThemeEffectScheme Copy() => new ThemeEffectScheme
        {
            Name = Name,
            _a = (Brush[])_a?.Clone(),
            _b = (global::EffectStyle[])_b?.Clone(),
            _c = (Pen[])_c?.Clone(),
            _d = (Brush[])_d?.Clone(),
        };

        public bool Equals(ThemeEffectScheme other) =>
            other != null && Name == other.Name && SameItems(_a, other._a) && SameItems(_b, other._b) && SameItems(_c, other._c) && SameItems(_d, other._d);

        public override bool Equals(object obj) => Equals(obj as ThemeEffectScheme);

        /// <summary>
        /// A shape's own fill, else the fill style its reference names (index wrapped over the
        /// list, as ShapeProperties.IsRefFillVisible reads it) in the reference's colour; true when
        /// the theme's was taken. A negative index references nothing.
        /// </summary>
        internal bool GetFillForStyleRef(ref GrapeCity.Spreadsheet.Drawing.StyleReference fillRef, ref Brush fill)
        {
            int index = fillRef.Index;
            if (fill != null || index < 0 || _d == null || _d.Length == 0 || _d[index % _d.Length] == null)
                return false;
            fill = _d[index % _d.Length].ApplyColor(fillRef._color);
            return true;
        }

        /// <summary>
        /// The line style the reference names in its colour, under the shape's own pen values
        /// (Pen.Merge); true when the pen is a new copy that may be changed.
        /// </summary>
        internal bool GetLineForStyleRef(ref GrapeCity.Spreadsheet.Drawing.StyleReference lineRef, ref Pen pen)
        {
            int index = lineRef.Index;
            if (index < 0 || _c == null || _c.Length == 0 || _c[index % _c.Length] == null)
                return false;
            var themePen = _c[index % _c.Length].Clone();
            if (themePen.Brush != null)
                themePen.Brush = themePen.Brush.ApplyColor(lineRef._color);
            pen = pen != null ? pen.Merge(themePen) : themePen;
            return true;
        }

        /// <summary>
        /// A shape's own effects, else the effect style's list the reference names.
        /// </summary>
        internal bool GetEffectsForStyleRef(ref GrapeCity.Spreadsheet.Drawing.StyleReference effectRef, ref GrapeCity.Drawing.Effects.Effect[] effects)
        {
            int index = effectRef.Index;
            if (effects != null || index < 0 || _b == null || _b.Length == 0)
                return false;
            effects = _b[index % _b.Length].EffectList;
            return effects != null;
        }

        public override int GetHashCode() => Name?.GetHashCode() ?? 0;

        private static bool SameItems<T>(T[] a, T[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (!Equals(a[i], b[i]))
                    return false;
            return true;
        }
    }
}
