/*
 * Presents several fonts as one: each of the four font properties yields the value all sources
 * share, or null when they differ. Merging with another font wraps both in a new instance, so
 * repeated merges nest. Equality and hashing compare those merged values, so it can equal any font
 * with the same four values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class MergedFont : ItemDesignerBase, IFont, IMergeable
    {
        private readonly IEnumerable<IFont> _fonts;

        public MergedFont(IEnumerable<IFont> fonts)
        {
            // Copies the sequence once, so property reads never re-enumerate a lazy source.
            _fonts = fonts.ToList();
        }

        public ExpressionInfo FontStyle => MergeValues(_fonts, x => x.FontStyle);

        public ExpressionInfo FontFamily => MergeValues(_fonts, x => x.FontFamily);

        public ExpressionInfo FontSize => MergeValues(_fonts, x => x.FontSize);

        public ExpressionInfo FontWeight => MergeValues(_fonts, x => x.FontWeight);

        /// <summary>
        /// The argument must be an IFont, or the cast throws.
        /// </summary>
        object IMergeable.Merge(object item) => new MergedFont(new IFont[] { this, (IFont)item });

        public override int GetHashCode()
        {
            // A null property hashes as a fixed literal, so unset or conflicting values do not
            // throw.
            return (FontStyle ?? "\"\"").GetHashCode() ^
                (FontFamily ?? "\"\"").GetHashCode() ^
                (FontSize ?? "\"\"").GetHashCode() ^
                (FontWeight ?? "\"\"").GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var font = obj as IFont;
            if (font == null)
                return false;
            return ValuesEquals(FontStyle, font.FontStyle) &&
                ValuesEquals(FontFamily, font.FontFamily) &&
                ValuesEquals(FontSize, font.FontSize) &&
                ValuesEquals(FontWeight, font.FontWeight);
        }

        private static TValue MergeValues<TItem, TValue>(IEnumerable<TItem> items, Func<TItem, TValue> getter) where TValue : class
        {
            var values = items.Select(getter).ToArray();
            // Distinct uses default equality: sizes 10 and 10 give 10, while 10 and 12 give null.
            // An empty list gives null without indexing.
            return values.Distinct().Count() == 1 ? values[0] : null;
        }

        private static bool ValuesEquals<TValue>(TValue value1, TValue value2) where TValue : class
        {
            return value1 == null ? value2 == null : value1.Equals(value2);
        }
    }
}
