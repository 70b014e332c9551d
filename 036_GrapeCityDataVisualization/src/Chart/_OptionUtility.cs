/*
 * Converts chart option objects (text, data point, symbol, fill and stroke settings) into IStyle
 * properties and color objects. The _apply methods copy only the option fields that are set, so
 * several options can be layered onto one style and later calls override earlier ones. The _copy
 * methods assign every field even when it is null. All color options go through _colorFromOption,
 * which picks a pattern, CSS color, linear gradient or radial gradient builder by the option's
 * runtime type. The gradient builders resolve a center point, a radius and a list of color stops
 * whose missing stop positions are spread evenly.
 */
namespace GrapeCity.DataVisualization.Chart {
    using GrapeCity.DataVisualization.TypeScript;
    using GrapeCity.DataVisualization.Options;
    using System.Collections.Generic;
    using System.Text.Json;

    /**
     * @hidden
     */
    public static class _OptionUtility {
        /// <summary>
        /// Trims the text first, so input that is blank after trimming returns "" and is not passed
        /// to _ColorUtility._toStringColor.
        /// </summary>
        public static string _toStringColorFromString(string value) {
            value = value.trim();

            if (value == "") return "";

            return _ColorUtility._toStringColor(value);
        }

        /// <summary>
        /// A date data value cannot match a config value held as a string, so in that case the
        /// string is parsed as a date before the comparison. Every other pairing, null values
        /// included, goes straight to the equality comparer.
        /// </summary>
        public static bool _isDataEqualsConfigData(DataValueType dataValue, DataValueType configValue) {
            if (dataValue != null) {
                if (dataValue.Type == DataValueTypes.Date) {
                    if (configValue != null && configValue.Type == DataValueTypes.String) {
                        configValue = _DateStringParser._dateStringParser._parseDate(configValue.toString());
                    }
                }
            }

            return _DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(dataValue, configValue);
        }

        /// <summary>
        /// Only option fields that are set overwrite the style; unset fields keep the style's
        /// current values.
        /// </summary>
        public static void _applyTextStyleOption(IStyle style, ITextStyleOption option) {
            if (option == null) {
                return;
            }

            if (option.fontFamily != null) {
                style.fontFamily = option.fontFamily;
            }
            if (option.fontSize != null) {
                style.fontSize = option.fontSize;
            }
            if (option.fontWeight != null) {
                style.fontWeight = option.fontWeight;
            }
            if (option.fontStyle != null) {
                // The non-null check has already passed, so FontStyle.Normal here is only the
                // fallback that _toNonNullEnum is handed.
                style.fontStyle = _NativeExtension._toNonNullEnum(option.fontStyle, FontStyle.Normal);
            }
            if (option.opacity != null) {
                style.textOpacity = option.opacity;
            }
            if (option.color != null) {
                style.textFill = option.color;
            }
            // Each of the three decoration flags is checked on its own, so setting only underline
            // leaves the style's overline and line-through values as they are.
            if (option.textDecoration != null) {
                if (option.textDecoration.overline != null) {
                    style.textOverline = option.textDecoration.overline;
                }

                if (option.textDecoration.lineThrough != null) {
                    style.textLineThrough = option.textDecoration.lineThrough;
                }

                if (option.textDecoration.underline != null) {
                    style.textUnderline = option.textDecoration.underline;
                }
            }
            if (option.writingMode != null) {
                style.textWritingMode = option.writingMode;
            }
        }

        /// <summary>
        /// Applies the data point's fill and stroke settings and skips any that are unset.
        /// </summary>
        public static void _applyDataPointStyleOption(this IStyle style, IDataPointStyleOption option) {
            if (option == null) {
                return;
            }

            if (option.fill != null) {
                style.fill = _colorFromOption(option.fill);
            }
            if (option.fillOpacity != null) {
                style.fillOpacity = option.fillOpacity;
            }
            if (option.stroke != null) {
                style.stroke = _colorFromOption(option.stroke);
            }
            if (option.strokeOpacity != null) {
                style.strokeOpacity = option.strokeOpacity;
            }
            if (option.strokeWidth != null) {
                // Only the top member of the data point's stroke width option is used as the
                // single stroke width.
                style.strokeWidth = option.strokeWidth.top;
            }
            if (option.strokeDasharray != null) {
                style.strokeDasharray = option.strokeDasharray;
            }
        }

        /// <summary>
        /// The symbol settings are written onto the general fill and stroke properties, so the
        /// style passed in should be the one used to draw the symbol.
        /// </summary>
        public static void _applyDataPointSymbolStyleOption(this IStyle style, IDataPointStyleOption option) {
            if (option == null) {
                return;
            }

            if (option.symbolFill != null) {
                style.fill = _colorFromOption(option.symbolFill);
            }
            if (option.symbolOpacity != null) {
                style.fillOpacity = option.symbolOpacity;
            }
            if (option.symbolStroke != null) {
                style.stroke = _colorFromOption(option.symbolStroke);
            }
            if (option.symbolStrokeOpacity != null) {
                style.strokeOpacity = option.symbolStrokeOpacity;
            }
            if (option.symbolStrokeWidth != null) {
                style.strokeWidth = option.symbolStrokeWidth;
            }
            if (option.symbolStrokeDasharray != null) {
                style.strokeDasharray = option.symbolStrokeDasharray;
            }
        }

        /// <summary>
        /// Applies the six fill and stroke properties; unset fields leave the style unchanged.
        /// </summary>
        public static void _applyStyleOption(IStyle style, IStyleOption option) {
            if (option == null) {
                return;
            }

            if (option.fillOpacity != null) {
                style.fillOpacity = option.fillOpacity;
            }
            if (option.fill != null) {
                style.fill = _colorFromOption(option.fill);
            }
            if (option.strokeOpacity != null) {
                style.strokeOpacity = option.strokeOpacity;
            }
            if (option.stroke != null) {
                style.stroke = _colorFromOption(option.stroke);
            }
            if (option.strokeWidth != null) {
                style.strokeWidth = option.strokeWidth;
            }
            if (option.strokeDasharray != null) {
                style.strokeDasharray = option.strokeDasharray;
            }
        }

        /// <summary>
        /// Applies the same six properties in the same order as _applyStyleOption.
        /// </summary>
        public static void _applyDataLabelStyleFromStyleOption(IStyle style, IStyleOption option) {
            if (option == null) {
                return;
            }

            if (option.fillOpacity != null) {
                style.fillOpacity = option.fillOpacity;
            }
            if (option.fill != null) {
                style.fill = _colorFromOption(option.fill);
            }
            if (option.strokeOpacity != null) {
                style.strokeOpacity = option.strokeOpacity;
            }
            if (option.stroke != null) {
                style.stroke = _colorFromOption(option.stroke);
            }
            if (option.strokeWidth != null) {
                style.strokeWidth = option.strokeWidth;
            }
            if (option.strokeDasharray != null) {
                style.strokeDasharray = option.strokeDasharray;
            }
        }

        /// <summary>
        /// Touches only fill and fill opacity, so the style's stroke settings are left alone.
        /// </summary>
        public static void _applyFillStyleFromStyleOption(IStyle style, IStyleOption option) {
            if (option == null) {
                return;
            }

            if (option.fillOpacity != null) {
                style.fillOpacity = option.fillOpacity;
            }
            if (option.fill != null) {
                style.fill = _colorFromOption(option.fill);
            }
        }

        /// <summary>
        /// Touches only the four stroke properties, so the style's fill settings are left alone.
        /// </summary>
        public static void _applyLineStyleFromStyleOption(IStyle style, IStyleOption option) {
            if (option == null) {
                return;
            }

            if (option.strokeOpacity != null) {
                style.strokeOpacity = option.strokeOpacity;
            }
            if (option.stroke != null) {
                style.stroke = _colorFromOption(option.stroke);
            }
            if (option.strokeWidth != null) {
                style.strokeWidth = option.strokeWidth;
            }
            if (option.strokeDasharray != null) {
                style.strokeDasharray = option.strokeDasharray;
            }
        }

        /**
         * @hidden
         */
        public static void _applyStrokeOption(IStyle style, IColorOption option) {
            if (option == null) {
                return;
            }

            // A set option always replaces the stroke, even when _colorFromOption yields null for
            // an unrecognised option type.
            style.stroke = _colorFromOption(option);
        }

        /**
         * @hidden
         */
        public static void _applyFillOption(this IStyle style, IColorOption option) {
            if (option == null) {
                return;
            }

            style.fill = _colorFromOption(option);
        }

        /**
         * @hidden
         */
        public static void _applyBackgroundColorOption(IStyle style, IDataPointStyleOption option) {
            if (option.backgroundColor != null) {
                // The same color object is given to both fill and stroke, so the outline matches
                // the background.
                IColor? color = _colorFromOption(option.backgroundColor);

                style.fill = color;
                style.stroke = color;
            }
        }

        /// <summary>
        /// The type checks run in a fixed order: pattern, CSS color, linear gradient, radial
        /// gradient. An option of none of these types, or a null option, gives null.
        /// </summary>
        public static IColor? _colorFromOption(IColorOption? option) {
            if (option == null) {
                return null;
            }

            if (option is IPatternOption) {
                return _patternColorFromOption(option as IPatternOption);
            }

            if (option is ICssColorOption) {
                return _cssColorFromOption(option as ICssColorOption);
            }

            if (option is ILinearGradientOption) {
                return _linearGradientColorFromOption(option as ILinearGradientOption);
            }

            if (option is IRadialGradientOption) {
                return _radialGradientColorFromOption(option as IRadialGradientOption);
            }

            return null;
        }

        public static IStyle _createStyleFromOption(IStyleOption option) {
            // The style is built with all seven arguments null, so any property the option leaves
            // unset stays null; a null option returns null rather than this empty style.
            IStyle res = _StyleUtility._buildStyle(null, null, null, null, null, null, null);

            if (option == null) {
                return null;
            }

            if (option.fillOpacity != null) {
                res.fillOpacity = option.fillOpacity;
            }
            if (option.fill != null) {
                res.fill = _colorFromOption(option.fill);
            }

            if (option.strokeOpacity != null) {
                res.strokeOpacity = option.strokeOpacity;
            }
            if (option.stroke != null) {
                res.stroke = _colorFromOption(option.stroke);
            }

            if (option.strokeWidth != null) {
                res.strokeWidth = option.strokeWidth;
            }
            if (option.strokeDasharray != null) {
                res.strokeDasharray = option.strokeDasharray;
            }

            return res;
        }

        /// <summary>
        /// Unlike _applyFillStyleFromStyleOption, both values are assigned unconditionally, so an
        /// unset fill in the option clears the style's fill.
        /// </summary>
        public static void _copyFillStyleFromStyleOption(IStyle style, IStyleOption option) {
            if (option == null) {
                return;
            }

            style.fillOpacity = option.fillOpacity;
            style.fill = _colorFromOption(option.fill);
        }

        /// <summary>
        /// Assigns all four stroke values unconditionally, so unset option fields clear the
        /// matching style properties.
        /// </summary>
        public static void _copyLineStyleFromStyleOption(IStyle style, IStyleOption option) {
            if (option == null) {
                return;
            }

            style.strokeOpacity = option.strokeOpacity;
            style.stroke = _colorFromOption(option.stroke);
            style.strokeWidth = option.strokeWidth;
            style.strokeDasharray = option.strokeDasharray;
        }

        private static ICssColor _cssColorFromOption(ICssColorOption option) {
            // A CSS option without a color string gives null, not a color object.
            if (option.color == null) {
                return null;
            }

            return new _CssColor(option.color);
        }

        private static ILinearGradientColor _linearGradientColorFromOption(ILinearGradientOption option) {
            // Hands the option's angle and the normalised color stops to
            // _LinearGradientColor._fromDegree.
            return _LinearGradientColor._fromDegree(option.angle, _colorStopsFromOption(option.colorStops));
        }

        private static IRadialGradientColor _radialGradientColorFromOption(IRadialGradientOption option) {
            // The center and radius are in unit coordinates, where 0 and 1 are the edges of the
            // area being filled.
            IPoint point = _positionFromOption(option.position);
            double r = _radiusFromOption(option.extentKeyword, point);

            // The same center and radius are passed for both circle arguments of
            // _RadialGradientColor.
            return new _RadialGradientColor(point, r, point, r, _colorStopsFromOption(option.colorStops));
        }

        /// <summary>
        /// Entry 0 sets the horizontal position and entry 1 sets the vertical position; the default
        /// center is (0.5, 0.5). For example Left with offset 0.25 gives x = 0.25, while Right with
        /// offset 0.25 gives x = 1 - 0.25 = 0.75.
        /// </summary>
        private static IPoint _positionFromOption(List<IGradientPositionOption>? positions) {
            IPoint p = new _Point(0.5, 0.5);

            if (positions == null) {
                return p;
            }

            if (positions.Count <= 0) {
                return p;
            }

            GradientPositionKeyword keyword = positions.get(0).keyword;

            switch (keyword) {
                case GradientPositionKeyword.Left:
                    p.x = positions.get(0).offset;

                    break;
                case GradientPositionKeyword.Right:
                    p.x = 1 - positions.get(0).offset;

                    break;
                // Center, and any keyword not listed, leaves x at its default of 0.5.
                case GradientPositionKeyword.Center:
                    break;
            }

            keyword = positions.get(1).keyword;

            switch (keyword) {
                case GradientPositionKeyword.Top:
                    p.y = positions.get(1).offset;

                    break;
                case GradientPositionKeyword.Bottom:
                    p.y = 1 - positions.get(1).offset;

                    break;
                // Center, and any keyword not listed, leaves y at its default of 0.5.
                case GradientPositionKeyword.Center:
                    break;
            }

            return p;
        }

        private static double _radiusFromOption(GradientExtentKeyword keyword, IPoint center) {
            // x and y are the distances from the center to the nearest vertical and horizontal
            // edges of the unit square. For a center of (0.2, 0.5): x = 0.2 and y = 0.5, so
            // ClosestSide is 0.2, ClosestCorner is sqrt(0.04 + 0.25) ≈ 0.539, FarthestSide is
            // max(0.8, 0.5) = 0.8, and FarthestCorner is sqrt(0.64 + 0.25) ≈ 0.943.
            double x = Math.min(center.x, 1 - center.x);
            double y = Math.min(center.y, 1 - center.y);

            switch (keyword) {
                case GradientExtentKeyword.ClosestSide:
                    return Math.min(x, y);
                case GradientExtentKeyword.ClosestCorner:
                    return Math.sqrt(x * x + y * y);
                case GradientExtentKeyword.FarthestSide:
                    return Math.max(1 - x, 1 - y);
                case GradientExtentKeyword.FarthestCorner:
                    return Math.sqrt(
                        (1 - x) * (1 - x) + (1 - y) * (1 - y)
                    );
            }

            // Reached for any extent keyword not handled above; the radius then falls back to half
            // the unit square.
            return 0.5;
        }

        private static IPatternColor _patternColorFromOption(IPatternOption option) {
            IColor? color = _colorFromOption(option.color);
            List<IPathWithStyle> pattern = new List<IPathWithStyle>();

            // Builds one styled path per pattern entry, in order. An entry without its own style
            // gets a fill style from _StyleUtility._buildFillStyle.
            foreach (IPathWithStyleOption i in option.pattern) {
                IStyle? style = null;
                if (i.style != null) {
                    style = _createStyleFromOption(i.style);
                } else {
                    style = _StyleUtility._buildFillStyle(null, "");
                }

                // Content of the form "center|path" is split, and only the text after the bar is
                // stored as the path. Any other content, including text with more than one bar, is
                // stored whole.
                List<string> path = i.content.split("|");
                if (path != null && path.Count == 2) {
                    if (path.get(0) == "center") {
                        pattern.push(new _PathWithStyle(style, path.get(1)));
                        continue;
                    }
                }

                pattern.push(new _PathWithStyle(style, i.content));
            }

            return new _PatternColor(
                color, pattern
            );
        }

        /// <summary>
        /// Turns color stop options into stops with explicit positions. A missing first stop
        /// becomes 0 and a missing last stop becomes 1. Missing interior stops are spread evenly
        /// between their set neighbours. Example: stops [unset, 0.3, unset, unset] give the
        /// positions 0, 0.3, 0.65 and 1, because the last span 0.3 to 1 is split over two steps of
        /// 0.35.
        /// </summary>
        private static List<IColorStop> _colorStopsFromOption(List<IColorStopOption> options) {
            int startIndex = 0;
            double endStop = 0;
            int endIndex = 0;
            int count = options.Count;

            List<IColorStop> result = new List<IColorStop>();

            double startStop = 0;

            for (var i = 0; i < options.Count; i++) {
                IColorStopOption option = options.get(i);
                double? stop = option.stop;

                if (stop == null) {
                    // A first stop without a position anchors the first segment at 0.
                    if (i == 0) {
                        startIndex = i;
                        startStop = 0;
                    }

                    // An unset interior stop is skipped here and gets its interpolated position
                    // when the next set stop, or the end of the list, closes the segment.
                    if (i != count - 1) {
                        continue;
                    }

                    endIndex = i;
                    endStop = 1;

                    // Guards the single-entry case, where start and end are the same index and
                    // there is no segment to collect.
                    if (endIndex <= startIndex) {
                        continue;
                    }

                    // The finished segment holds stops from startIndex up to, but not including,
                    // endIndex. The end stop then becomes the start of the next segment, so each
                    // boundary stop is emitted exactly once.
                    result.push(_collectColorStops(options, startStop, startIndex, endStop, endIndex).toArray());

                    startIndex = endIndex;
                    startStop = endStop;

                    continue;
                }

                // A first stop with a position starts the first segment at that value instead of
                // 0.
                if (i == 0) {
                    startIndex = i;
                    startStop = (double)stop;
                }

                endIndex = i;
                endStop = (double)stop;

                if (endIndex <= startIndex) {
                    continue;
                }

                result.push(_collectColorStops(options, startStop, startIndex, endStop, endIndex).toArray());

                startIndex = endIndex;
                startStop = endStop;
            }

            // Segments leave out their end stop, so the final stop is added here with its resolved
            // position.
            result.push(
                new _ColorStop(options.get(endIndex).color, endStop)
            );

            return result;
        }

        /// <summary>
        /// Spaces the stops from startIndex up to endIndex evenly. Start and end positions of 0.3
        /// and 1 over indices 1 to 3 give a step of 0.35 and the positions 0.3 and 0.65; endIndex
        /// itself is not included.
        /// </summary>
        private static List<IColorStop> _collectColorStops(List<IColorStopOption> options, double startStop, double startIndex,
                                    double endStop, double endIndex) {
            List<IColorStop> stops;

            // An empty or reversed index range has no valid step, so it is reported as an internal
            // error rather than divided by zero.
            if (startIndex >= endIndex) {
                throw new RuntimeError(ErrorCode._InternalError, startStop, startIndex, endStop, endIndex);
            }

            double step = (endStop - startStop) / (endIndex - startIndex);
            double index;

            stops = new List<IColorStop>();

            for (index = startIndex; index < endIndex; index += 1) {
                IColorStopOption option = options.get(index);
                stops.push(
                    new _ColorStop(option.color, (startStop + (index - startIndex) * step))
                );
            }

            return stops;
        }
    }
}
