/*
 * Wraps a CSS color string as an IColor whose type is always Css, and hands out three shared
 * default instances. Each default is created on its first request and then reused. equalsWith
 * treats two _CssColor objects as equal when their strings match, and treats every other IColor
 * kind as unequal.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public partial class _CssColor : ICssColor
    {
        private static IColor _noneValue;
        private static IColor _defaultStyleColorValue;
        private static IColor _defaultBarLineStrokeValue;

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls cannot
        /// create two instances, and every later call gets the same reference.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static IColor _none()
        {
            if (_noneValue == null)
            {
                _noneValue = new _CssColor("");
            }
            return _noneValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static IColor _defaultStyleColor()
        {
            if (_defaultStyleColorValue == null)
            {
                _defaultStyleColorValue = new _CssColor("");
            }
            return _defaultStyleColorValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static IColor _defaultBarLineStroke()
        {
            if (_defaultBarLineStrokeValue == null)
            {
                _defaultBarLineStrokeValue = new _CssColor("");
            }
            return _defaultBarLineStrokeValue;
        }

        /// <summary>
        /// A null argument becomes the empty string, so color is never null and the == comparison
        /// in equalsWith needs no null check.
        /// </summary>
        public _CssColor(string color)
        {
            type = ColorType.Css;
            if (color != null)
            {
                this.color = color;
            }
            else
            {
                this.color = "";
            }
        }

        public string color { get; private set; }

        public ColorType type { get; private set; }

        public bool equalsWith(IColor other)
        {
            if (other == null)
            {
                return false;
            }
            else if (this == other)
            {
                return true;
            }
            else if (other is _CssColor)
            {
                return color == ((_CssColor)other).color;
            }
            else
            {
                return false;
            }
        }
    }
}
