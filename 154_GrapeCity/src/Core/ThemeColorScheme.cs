using System;

namespace GrapeCity.Core
{
    /// <summary>
    /// A theme's colour scheme (clrScheme): its name and the twelve colours in the order dk1, lt1,
    /// dk2, lt2, accent1..accent6, hlink, folHlink (the SchemeThemeColors slots ThemeReader and
    /// ThemeWriter use).
    /// </summary>
    public sealed class ThemeColorScheme : IEquatable<ThemeColorScheme>
    {

        internal const int ColorCount = 12;

        public string Name { get; set; }

        internal SchemeColor[] _c = new SchemeColor[ColorCount];

        /// <summary>The default Office theme's colour scheme (a new copy, from Theme.Default).</summary>
        public static ThemeColorScheme Default => Theme.Default.ColorScheme;

        private static ThemeColorScheme[] _builtIn;

        /// <summary>The colour schemes of the built-in themes, in Theme.BuiltInThemes' order (built once, shared).</summary>
        internal static ThemeColorScheme[] BuiltInColorSchemes
            => _builtIn ?? (_builtIn = Array.ConvertAll(Theme.BuiltInThemes, theme => theme.ColorScheme));

        /// <summary>
        /// The colour of a slot as stored (Theme.ResolveColor swaps the first four slots when it reads).
        /// </summary>
        public SchemeColor this[ThemeColors index]
        {
            get => _c[(int)index];
            set => _c[(int)index] = value;
        }

        public ThemeColorScheme Clone() => new ThemeColorScheme { Name = Name, _c = (SchemeColor[])_c.Clone() };

        public bool Equals(ThemeColorScheme other)
        {
            if (other is null || other.Name != Name || other._c.Length != _c.Length)
                return false;
            for (int i = 0; i < _c.Length; i++)
            {
                if (!other._c[i].Equals(_c[i]))
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj) => Equals(obj as ThemeColorScheme);

        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
    }
}
