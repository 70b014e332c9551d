/*
 * Describes a pattern fill for charts: a background color plus a list of styled path strings.
 * Value equality compares style, path text, background color and the pattern list through shared
 * static comparer instances, so `_PatternColor.equalsWith` depends on the array comparer built in
 * `_PatternWithStyleEqualityComparer`.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PathWithStyle : IPathWithStyle, IEquatable<IPathWithStyle>
    {
        public _PathWithStyle(IStyle style, string content)
        {
            this.style = style;
            this.content = content;
        }

        private IStyle _style;
        public IStyle style
        {
            get { return _style; }
            set { _style = value; }
        }

        private string _content;
        public string content
        {
            get { return _content; }
            set { _content = value; }
        }

        /// <summary>
        /// Same reference returns true early; otherwise styles go through the shared style comparer
        /// and `content` is compared by string value. A null `other` yields false.
        /// </summary>
        public bool equalsWith(IPathWithStyle other)
        {
            if (other == null)
                return false;
            if (this == other)
                return true;
            return
                other != null
                && _StyleEqualityComparer._styleEqualityComparer._equalsWith(this.style, other.style)
                && this.content == other.content;
        }
    }

    public class _PatternColor : IPatternColor, IEquatable<IColor>, IColor
    {
        public _PatternColor(IColor backgroundColor, List<IPathWithStyle> pattern)
        {
            // The type is always `Pattern` for this class, because only the constructor sets it
            // and the setter is private.
            this.type = ColorType.Pattern;
            this.pattern = pattern;
            this.backgroundColor = backgroundColor;
        }

        private ColorType _type;
        public ColorType type
        {
            get { return _type; }
            private set { _type = value; }
        }
        private IColor _backgroundColor;
        public IColor backgroundColor
        {
            get { return _backgroundColor; }
            private set { _backgroundColor = value; }
        }
        private List<IPathWithStyle> _pattern;
        public List<IPathWithStyle> pattern
        {
            get { return _pattern; }
            private set { _pattern = value; }
        }

        /// <summary>
        /// Only another `_PatternColor` can match. A different `IColor` implementation returns
        /// false even if its type is also `Pattern`.
        /// </summary>
        public bool equalsWith(IColor other)
        {
            if (other == null)
                return false;
            if (this == other)
                return true;
            return
                other is _PatternColor
                && _ColorEqualityComparer._colorEqualityComparer._equalsWith(this.backgroundColor, (other as _PatternColor).backgroundColor)
                && _PatternWithStyleEqualityComparer._patternWithStyleArrayEqualityComparer._equalsWith(this.pattern, (other as _PatternColor).pattern);
        }

    }

    public class _PatternWithStyleEqualityComparer : _ObjectEqualityComparer<IPathWithStyle>
    {
        public static readonly _PatternWithStyleEqualityComparer _patternWithStyleEqualityComparer = new _PatternWithStyleEqualityComparer();
        /// <summary>
        /// Static initializers run in textual order, so the element comparer above exists before it
        /// is passed here. Swapping these two lines would hand `null` to the array comparer.
        /// </summary>
        public static readonly _ArrayEqualityComparer<IPathWithStyle> _patternWithStyleArrayEqualityComparer = new _ArrayEqualityComparer<IPathWithStyle>(_patternWithStyleEqualityComparer);
    }
}
