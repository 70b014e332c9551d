/*
 * Maps a numeric index to a palette color. The index cycles through the plain color options, and
 * each full pass through the list shifts the tint. Only palette items with no data and a type of
 * none become color options. CSS colors, gradient stops and pattern backgrounds are all tinted the
 * same way, and unknown color kinds or an empty palette fall back to a shared default color.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System;
    using System.Collections.Generic;

    #region ## 类 _PaletteColorProvider
    public class _PaletteColorProvider : IPaletteColorProvider
    {
        /// <summary>
        /// Fallback returned when there are no color options, when an option yields no color, or
        /// when the color kind is not recognised.
        /// </summary>
        private static readonly ICssColor defaultColor = new _CssColor("");
        /// <summary>
        /// Tint applied per full pass through the palette; after five passes the sequence starts
        /// over with 0.
        /// </summary>
        private static readonly List<double> _colorPattern = new List<double>() { 0, -0.25, -0.5, 0.25, 0.5 };
        #region ## 构造函数 _PaletteColorProvider(paletteItemOptions: IPaletteItemOption[])
        public _PaletteColorProvider(List<IPaletteItemOption> paletteItemOptions)
        {
            _colorOptions = buildColorOptions(paletteItemOptions);
        }

        /// <summary>
        /// Keeps items without data whose type is none, in their original order. Value-bound and
        /// other typed items are left to _ValueColorProvider.
        /// </summary>
        private List<IColorOption> buildColorOptions(List<IPaletteItemOption> a)
        {
            List<IColorOption> b = new List<IColorOption>();

            foreach (IPaletteItemOption c in a) 
            {

                if (c.data != null) continue;
                
                if (c.type == global::GrapeCity.DataVisualization.Options.PaletteItemType.none)
                {
                    b.push(
                        c.color
                    );
                }
            }

            return b;
        }

        #endregion

        #region ## 函数 buildColor(c: IColor, a2: number): IColor
        /// <summary>
        /// Dispatches on the concrete color type. The same index travels to every nested color, so
        /// all gradient stops and pattern backgrounds receive the same tint.
        /// </summary>
        private IColor buildColor(IColor c, double a2)
        {
            if (c is _CssColor) 
            {

                return this.buildCssColor((c as _CssColor).color, a2);
            }
            if (c is _LinearGradientColor) 
            {

                return this.buildLinearGradientColor((c as _LinearGradientColor), a2);
            }
            if (c is _RadialGradientColor) 
            {

                return this.buildRadialGradientColor((c as _RadialGradientColor), a2);
            }
            if (c is _PatternColor) 
            {

                return this.buildPatternColor((c as _PatternColor), a2);
            }
            return defaultColor;
        }

        #endregion

        #region ## 函数 buildPatternColor(a: IPatternColor, a2: number): IPatternColor
        /// <summary>
        /// Tints only the background, recursing through buildColor, and reuses the pattern
        /// unchanged.
        /// </summary>
        private IPatternColor buildPatternColor(IPatternColor a, double a2)
        {
            return new _PatternColor(
                this.buildColor(a.backgroundColor, a2)
                ,a.pattern
            );
        }

        #endregion

        #region ## 函数 buildCssColor(a: string, a2: number): ICssColor
        /// <summary>
        /// The tint depends on how many full passes the index has made. With 4 color options and
        /// index 9, floor(9/4) is 2 and 2 % 5 is 2, which gives -0.5. Index 21 gives floor(21/4) =
        /// 5, and 5 % 5 is 0, so there is no tint.
        /// </summary>
        private ICssColor buildCssColor(string a, double a2)
        {
            _CssColor b = new _CssColor(a);

            double c = _colorPattern.get(TypeScript.Math.floor(a2 / this._colorOptions.Count) % _colorPattern.Count);

            return _ColorUtility._buildColorByTint(b, c) as ICssColor;
        }

        #endregion

        #region ## 函数 buildLinearGradientColor(a: ILinearGradientColor, a2: number): ILinearGradientColor
        /// <summary>
        /// Tints each stop's color and keeps its stop position. The clone is made from the original
        /// gradient, with only the color stops replaced.
        /// </summary>
        private ILinearGradientColor buildLinearGradientColor(ILinearGradientColor a, double a2)
        {
            List<IColorStop> b = new List<IColorStop>();

            foreach (IColorStop c in a.colorStops) 
            {

                b.push(
                    new _ColorStop(
                        this.buildCssColor(c.color, a2).color
                        , c.stop
                    )
                );
            }
            return _LinearGradientColor._cloneWithColorStops((a as _LinearGradientColor), b);
        }

        #endregion

        #region ## 函数 buildRadialGradientColor(a: IRadialGradientColor, a2: number): IRadialGradientColor
        /// <summary>
        /// Builds a new radial gradient from the original center, radius, focus and focus radius,
        /// with each stop's color tinted.
        /// </summary>
        private IRadialGradientColor buildRadialGradientColor(IRadialGradientColor a, double a2)
        {
            List<IColorStop> b = new List<IColorStop>();

            foreach (IColorStop c in a.colorStops) 
            {

                b.push(
                    new _ColorStop(
                        this.buildCssColor(c.color, a2).color
                        , c.stop
                    )
                );
            }
            return new _RadialGradientColor(a.center, a.radius, a.focus, a.focusRadius, b);
        }

        #endregion
        #region ## 属性 colorOptions: ReadonlyArray<IColorOption>
        public List<IColorOption> _colorOptions { get; private set; }
        #endregion

        #region ## 函数 _defaultColor(): IColor
        /// <summary>
        /// Index 0 always selects the first color option with tint 0, because floor(0 / count) is
        /// 0.
        /// </summary>
        public IColor _defaultColor()
        {
            return this._colorWithIndex(0);
        }

        #endregion

        #region ## 函数 _colorWithIndex(index: number): IColor
        /// <summary>
        /// The option is chosen by index modulo the count, and the tint by the number of full
        /// passes. For example, with 3 options, index 7 selects option 1 with tint -0.5, since
        /// floor(7/3) is 2.
        /// </summary>
        public IColor _colorWithIndex(double index)
        {
            if (this._colorOptions == null || this._colorOptions.Count == 0) return defaultColor;

            IColor a = _OptionUtility._colorFromOption(this._colorOptions.get(index % this._colorOptions.Count));

            if (a == null) return defaultColor;

            return this.buildColor(a, index);
        }

        #endregion
    }
    #endregion
}
