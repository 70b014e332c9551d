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
        /// <summary>a:fillStyleLst</summary>
        internal Brush[] _a;
        /// <summary>a:effectStyleLst</summary>
        internal global::EffectStyle[] _b;
        /// <summary>a:lnStyleLst</summary>
        internal Pen[] _c;
        /// <summary>a:bgFillStyleLst</summary>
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
