/*
 * Static helpers for chart legends. They merge legend layout options, test a legend model's type
 * (searching nested combined legends), and map legend types to kinds. They also find the one color
 * or style shared by every point view a legend symbol's item relates to, and sync each legend
 * item's selected flag from its related models. Each `_getRelated...` and
 * `_getRelativedSeriesViewStyle` method starts from `symbol._legendItemView()._data`, walks the
 * related point views, and checks them against each other through the private `_equals` overloads.
 * Any disagreement makes the method return null rather than pick one value.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
public class _LegendUtility {
	/// <summary>
	/// Later entries in the list override earlier ones field by field, and a null field keeps
	/// whatever the result already held. For example, [{groupHAlign: Right}, {top: 5}] gives
	/// groupHAlign Right, top 5, groupVAlign Top. An empty list returns the seeded defaults
	/// unchanged.
	/// </summary>
	public static ILegendsOption _mergeOptions(params ILegendsOption[] list)
	{
		int i;
		ILegendsOption result;

		result = new _LegendOption(default(JsonElement?), default(bool?));
		// These four defaults are set before the loop so that a field no entry supplies still ends
		// up with a value; `left` and `top` get no default here.
		result.groupHAlign = HAlign.Left;
		result.groupVAlign = VAlign.Top;
		result.groupOrientation = Orientation.Vertical;
		result.groupPadding = _PaddingUtility._buildPadding(0, 0, 0, 0);
		for (i = 0; i < list.Length; i++)
		{
			// Each line overwrites the field only when this entry has a non-null value, so a value
			// set by an earlier entry survives later nulls.
			result.left = list[i].left != null ? list[i].left : (result.left);
			result.top = list[i].top != null ? list[i].top : (result.top);
			result.groupHAlign = list[i].groupHAlign != null ? list[i].groupHAlign : (result.groupHAlign);
			result.groupVAlign = list[i].groupVAlign != null ? list[i].groupVAlign : (result.groupVAlign);
			result.groupOrientation = list[i].groupOrientation != null ? list[i].groupOrientation : result.groupOrientation;
			result.groupPadding = list[i].groupPadding != null ? list[i].groupPadding : result.groupPadding;
		}
		return result;
	}

    /// <summary>
    /// Returns true when any legend definition reachable from this model has the given type. A
    /// single model checks its one definition, a merged model checks any of its definitions, and a
    /// combined model recurses into its child legends, so combined legends nested at any depth are
    /// searched. Any other model kind, or a null type, yields false.
    /// </summary>
    public static bool _isType(
        ILegendDataModel legend,
        LegendType? legendType)
        {
            // A null type matches nothing, so the method returns early rather than comparing
            // definitions against null.
            if(legendType == null)    
            return false;

            if (legend is ISingleLegendDataModel)
            {
                var definition =
                    ((ISingleLegendDataModel)
                        legend)
                        ._definition;
                return
                    definition._legendType == legendType;
            }

            if (legend is IMergedLegendDataModel)
            {
                var definitions =
                    ((IMergedLegendDataModel)
                        legend)
                        ._definitions;
                return
                    ArrayExtension.some(
                        definitions,
                        definition =>
                            definition._legendType == legendType);
            }

            // The recursive call lets a combined legend contain merged, single or further combined
            // legends.
            if (legend is ICombinedLegendDataModel)
            {
                var legends =
                    ((ICombinedLegendDataModel)
                        legend)
                        ._legends;
                return
                    ArrayExtension.some(
                        legends,
                        childLegend =>
                            _isType(
                                childLegend, legendType));
            }

            return false;
        }

    /// <summary>
    /// Maps each of the six handled legend types to the kind of the same name. Any other value
    /// falls through to the default branch and throws `RuntimeError` with `InvalidTypeMapping`, so
    /// a new legend type needs its own case here.
    /// </summary>
    public static _LegendKind _typeToKind(LegendType legendType)
        {
            switch (legendType)
            {
                case LegendType.ColorScale:
                {
                    return _LegendKind.ColorScale;
                }

                case LegendType.Size:
                {
                    return _LegendKind.Size;
                }

                case LegendType.Series:
                {
                    return _LegendKind.Series;
                }

                case LegendType.Slice:
                {
                    return _LegendKind.Slice;
                }

                case LegendType.Points:
                {
                    return _LegendKind.Points;
                }

                case LegendType.ShapeScale:
                {
                    return _LegendKind.ShapeScale;
                }

                default:
                {
                    throw
                        new
                            RuntimeError(ErrorCode.InvalidTypeMapping);
                }
            }
        }

	
        /// <summary>
        /// Returns the series color shared by every point view related to the symbol's item.
        /// Non-itemized item data or an empty point list gives null. A point whose parent does not
        /// expose `ISeriesModel` also gives null, as do two differing colors.
        /// </summary>
        public static IColor _getRelatedSeriesViewColor(
            ILegendSymbolView symbol)
        {
            var data = symbol
                ._legendItemView()
                ._data;

            IColor result = null;

            if (data is IItemizedPointLegendItemDataModel)
            {
                var pointViews =
                    ((IItemizedPointLegendItemDataModel)
                        data)
                        ._getRelatedPointViews();
                foreach (var pointView in pointViews)
                {
                    var parent =
                            pointView
                            .parent
                            .queryInterface(
                                SeriesModelViewUid.ISeriesModel) as ISeriesModel;
                    // One point without a series parent means no common series color can be
                    // claimed, so the whole lookup gives up.
                    if (parent == null)
                        return null;

                    // Because the check is on `result` rather than on "first point", a null series
                    // color is replaced by the next point's color. Colors [null, red, red]
                    // therefore give red. Colors [red, null] give null, since `_equals` treats one
                    // null as unequal.
                    if (result == null)
                    {
                        result =
                            parent
                            .color;
                    }
                    else
                    {
                        if (!_equals(result, parent.color))
                            return
                                null;
                    }
                }
            }

            return result;
        }

	/// <summary>
	/// Returns the series style shared by the parent series views of all related point views, but
	/// only when the item's legend is a data-point itemized legend. Every parent must be an
	/// `ISeriesView` with a non-null detail value. All detail keys must match the first one, and
	/// all styles must match the first style under the `ISeriesStyleOption` comparison. An empty
	/// point list returns null.
	/// </summary>
	public static ISeriesStyleOption _getRelativedSeriesViewStyle(ILegendSymbolView symbol)
	{
			if (symbol
                    ._legendItemView()
                    ._data
                    ._legend is IDataPointItemizedLegendDataModel)
			{
					var itemData = symbol._legendItemView()._data as _ItemizedPointLegendItemDataModel;
					ISeriesStyleOption result = null;
					DataValueType dataKey = null;
					// An explicit first-item flag is used instead of a null check, so a null first
					// style is kept as the baseline and later null styles compare equal to it.
					var isFirst = true;

					var pointViews = itemData._getRelatedPointViews();
					foreach (IPointView pointView in pointViews)
					{
						var parent = pointView.parent.queryInterface(SeriesViewUid.ISeriesView) as ISeriesView;
						if (parent == null)
						{
							return null;
						}

						var detailValue = parent._getDetailValue();
						if (detailValue == null)
						{
							return null;
						}

						if (isFirst)
						{
							result = parent._getSeriesStyle();
							dataKey = detailValue._key();
							isFirst = false;
						}
						else
						{
							// Both the detail key and the style must agree. Two series with
							// identical styles but different keys still give null, since the key
							// is compared with `!=`.
							if (dataKey != detailValue._key() || !_equals(result, parent._getSeriesStyle()))
							{
								return null;
							}
						}
					}

					return result;
			}
			else
			{
					return null;
			}
	}
    
    /// <summary>
    /// Same pattern as `_getRelatedSeriesViewColor`, but compares each point view's own color with
    /// no parent lookup. A null color on earlier points is again replaced by the next point's
    /// color, because the branch tests `result == null`.
    /// </summary>
    public static IColor _getRelatedPointViewsColor(ILegendSymbolView symbol)
        {
            var data = symbol
                ._legendItemView()
                ._data;

            IColor result = null;

            if (data is IItemizedPointLegendItemDataModel)
            {
                var pointViews =
                    ((IItemizedPointLegendItemDataModel)
                        data)
                        ._getRelatedPointViews();
                foreach (var pointView in pointViews)
                {
                    if (result == null)
                    {
                        result =
                            pointView
                            ._getPointColor();
                    }
                    else
                    {
                        if (!_equals(
                            result,
                            pointView
                                ._getPointColor()))
                            return
                                null;
                    }
                }
            }

            return result;
        }

    /// <summary>
    /// Takes the first related point view's style as the baseline and compares every later view
    /// against it. It returns that style only when all views agree, and null when the item data is
    /// not itemized, the list is empty, or any style differs.
    /// </summary>
    public static IDataPointStyleOption _getRelatedPointViewsStyle(
            ILegendSymbolView symbol)
        {
            var data = symbol._legendItemView()._data;

            if (data is IItemizedPointLegendItemDataModel)
            {
                var pointViews =
                    ((IItemizedPointLegendItemDataModel)
                        data)
                        ._getRelatedPointViews();

                // The empty check is needed because the next step reads index 0 unconditionally.
                if (pointViews.Count <= 0)
                    return
                        null;

                var result =
                        ArrayExtension
                        .get(pointViews, 0)
                        .style;

                // The loop starts at 1 because index 0 is the baseline; a single point view
                // returns its style without any comparison.
                for (var i = 1; i < pointViews.Count; ++i)
                {
                    var style =
                            ArrayExtension
                            .get(pointViews, i)
                            .style;

                    if (!_equals(result, style))
                        return null;
                }

                return result;
            }

            return null;
        }

    /// <summary>
    /// Same first-as-baseline scan as `_getRelatedPointViewsStyle`, applied to `selectedStyle`. The
    /// comparison goes through the `ISelectionStyleOption` overload, which adds the adorners check.
    /// </summary>
    public static ISelectionStyleOption _getRelatedPointViewsSelectedStyle(
            ILegendSymbolView symbol)
        {
            var data = symbol._legendItemView()._data;

            if (data is IItemizedPointLegendItemDataModel)
            {
                var pointViews =
                    ((IItemizedPointLegendItemDataModel)
                        data)
                        ._getRelatedPointViews();

                if (pointViews.Count <= 0)
                    return null;

                var result =
                        ArrayExtension
                        .get(pointViews, 0)
                        .selectedStyle;

                for (var i = 1; i < pointViews.Count; ++i)
                {
                    var style =
                            ArrayExtension
                            .get(pointViews, i)
                            .selectedStyle;

                    if (!_equals(result, style))
                        return null;
                }

                return result;
            }

            return null;
        }

    /// <summary>
    /// Mirror of the selected-style lookup for `unselectedStyle`, with the same null results for
    /// non-itemized data, an empty list or any mismatch.
    /// </summary>
    public static ISelectionStyleOption _getRelatedPointViewsUnselectedStyle(
            ILegendSymbolView symbol)
        {
            var data = symbol._legendItemView()._data;

            if (data is IItemizedPointLegendItemDataModel)
            {
                var pointViews =
                    ((IItemizedPointLegendItemDataModel)
                        data)
                        ._getRelatedPointViews();

                if (pointViews.Count <= 0)
                    return null;

                var result =
                        ArrayExtension
                        .get(pointViews, 0)
                        .unselectedStyle;

                for (var i = 1; i < pointViews.Count; ++i)
                {
                    var style =
                            ArrayExtension
                            .get(pointViews, i)
                            .unselectedStyle;

                    if (!_equals(result, style))
                        return null;
                }

                return result;
            }

            return null;
        }

    /// <summary>
    /// Compares `text.textStyle` across the related point views, using the first view as the
    /// baseline. Every view's `text` is read directly.
    /// </summary>
    public static ITextStyleOption _getRelatedPointViewsTextStyle(
            ILegendSymbolView symbol)
        {
            var data = symbol._legendItemView()._data;

            if (data is IItemizedPointLegendItemDataModel)
            {
                var pointViews =
                    ((IItemizedPointLegendItemDataModel)
                        data)
                        ._getRelatedPointViews();

                if (pointViews.Count <= 0)
                    return null;

                var result =
                        ArrayExtension
                        .get(pointViews, 0)
                        .text
                        .textStyle;

                for (var i = 1; i < pointViews.Count; ++i)
                {
                    var style =
                            ArrayExtension
                            .get(pointViews, i)
                            .text
                            .textStyle;

                    if (!_equals(result, style))
                        return null;
                }

                return result;
            }

            return null;
        }
    /// <summary>
    /// Two nulls are equal and one null is unequal. Otherwise every field must match, and the first
    /// difference returns false. Colors go through the shared color comparer and stroke width
    /// through its extension helper; the remaining fields use `!=`.
    /// </summary>
    private static bool _equals(
            ISeriesStyleOption a,
            ISeriesStyleOption b)
        {
            if (a == null && b == null)
                return true;
            if (a != null && b != null)
            {
                if (a.symbols != b.symbols)
                    return false;

                if (a.fillOpacity != b.fillOpacity)
                    return false;

                if (!_ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.fill, b.fill))
                    return false;

                if (!_ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.backgroundColor, b.backgroundColor))
                    return false;

                if (!_ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.stroke, b.stroke))
                    return false;

                if (a.strokeDasharray != b.strokeDasharray)
                    return false;

                if (a.strokeOpacity != b.strokeOpacity)
                    return false;

                if (!_StrokeWidthOptionExtension._equalsStrokeWidthOption(a.strokeWidth, b.strokeWidth))
                    return false;

                if (!_ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.symbolFill, b.symbolFill))
                    return false;

                if (a.symbolOpacity != b.symbolOpacity)
                    return false;

                if (a.symbolShape != b.symbolShape)
                    return false;

                if (a.symbolSize != b.symbolSize)
                    return false;

                if (!_ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.symbolStroke, b.symbolStroke))
                    return false;

                if (a.symbolStrokeDasharray != b.symbolStrokeDasharray)
                    return false;

                if (a.symbolStrokeOpacity != b.symbolStrokeOpacity)
                    return false;

                if (a.symbolStrokeWidth != b.symbolStrokeWidth)
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the series overload, this has no up-front null handling for `a` and `b` and reads
        /// their fields directly. Each field goes through a type-specific comparer singleton
        /// (number, color, stroke width or string).
        /// </summary>
        private static bool _equals(
            IDataPointStyleOption a,
            IDataPointStyleOption b)
        {
            if (!_NumberEqualityComparer
                ._numberEqualityComparer
                ._equalsWith(a.fillOpacity, b.fillOpacity))
                return false;

            if (!_NumberEqualityComparer
                ._numberEqualityComparer
                ._equalsWith(a.strokeOpacity, b.strokeOpacity))
                return false;

            if (!_ColorOptionEqualityComparer
                ._colorOptionEqualityComparer
                ._equalsWith(a.fill, b.fill))
                return false;

            if (!_ColorOptionEqualityComparer
                ._colorOptionEqualityComparer
                ._equalsWith(
                    a.backgroundColor,
                    b.backgroundColor))
                return false;

            if (!_ColorOptionEqualityComparer
                ._colorOptionEqualityComparer
                ._equalsWith(a.stroke, b.stroke))
                return false;

            if (!_StrokeWidthOptionEqualityComparer
                ._strokeWidthOptionEqualityComparer
                ._equalsWith(
                    a.strokeWidth,
                    b.strokeWidth))
                return false;

            if (!_StringEqualityComparer
                ._stringEqualityComparer
                ._equalsWith(
                    a.strokeDasharray,
                    b.strokeDasharray))
                return false;

            if (!_StringEqualityComparer
                ._stringEqualityComparer
                ._equalsWith(
                    a.symbolShape,
                    b.symbolShape))
                return false;

            if (!_NumberEqualityComparer
                ._numberEqualityComparer
                ._equalsWith(
                    a.symbolOpacity,
                    b.symbolOpacity))
                return false;

            if (!_NumberEqualityComparer
                ._numberEqualityComparer
                ._equalsWith(
                    a.symbolStrokeOpacity,
                    b.symbolStrokeOpacity))
                return false;

            if (!_ColorOptionEqualityComparer
                ._colorOptionEqualityComparer
                ._equalsWith(
                    a.symbolFill,
                    b.symbolFill))
                return false;

            if (!_ColorOptionEqualityComparer
                ._colorOptionEqualityComparer
                ._equalsWith(
                    a.symbolStroke,
                    b.symbolStroke))
                return false;

            if (!_NumberEqualityComparer
                ._numberEqualityComparer
                ._equalsWith(
                    a.symbolStrokeWidth,
                    b.symbolStrokeWidth))
                return false;

            if (!_StringEqualityComparer
                ._stringEqualityComparer
                ._equalsWith(
                    a.symbolStrokeDasharray,
                    b.symbolStrokeDasharray))
                return false;

            if (!_NumberEqualityComparer
                ._numberEqualityComparer
                ._equalsWith(
                    a.symbolSize,
                    b.symbolSize))
                return false;

            return true;
        }

        /// <summary>
        /// Reuses the data-point comparison through the base interface, then adds the one field
        /// that selection styles carry, `adorners`, compared with `!=`.
        /// </summary>
        private static bool _equals(
            ISelectionStyleOption a,
            ISelectionStyleOption b)
        {
            if (!_equals(
                (IDataPointStyleOption)a,
                (IDataPointStyleOption)b))
                return false;

            if (a.adorners != b.adorners)
                return false;

            return true;
        }

        /// <summary>
        /// Color, size, family and weight are compared as strings, opacity as a number, and
        /// decoration by its own comparer. Font style, overflow, writing mode and alignment use
        /// `!=`.
        /// </summary>
        private static bool _equals(
            ITextStyleOption a,
            ITextStyleOption b)
        {
            if (!_StringEqualityComparer
                ._stringEqualityComparer
                ._equalsWith(a.color, b.color))
                return false;

            if (!_NumberEqualityComparer
                ._numberEqualityComparer
                ._equalsWith(
                    a.opacity,
                    b.opacity))
                return false;

            if (!_StringEqualityComparer
                ._stringEqualityComparer
                ._equalsWith(
                    a.fontSize,
                    b.fontSize))
                return false;

            if (!_StringEqualityComparer
                ._stringEqualityComparer
                ._equalsWith(
                    a.fontFamily,
                    b.fontFamily))
                return false;

            if (!_StringEqualityComparer
                ._stringEqualityComparer
                ._equalsWith(
                    a.fontWeight,
                    b.fontWeight))
                return false;

            if (a.fontStyle != b.fontStyle)
                return false;

            if (!_TextDecorationOptionEqualityComparer
                ._textDecorationOptionEqualityComparer
                ._equalsWith(
                    a.textDecoration,
                    b.textDecoration))
                return false;

            if (a.overflow != b.overflow)
                return false;

            if (a.writingMode != b.writingMode)
                return false;

            if (a.alignment != b.alignment)
                return false;

            return true;
        }

        /// <summary>
        /// Handles nulls itself so that callers can compare a possibly null running result against
        /// a new color without guarding. Two non-null colors defer to `IColor.equalsWith`.
        /// </summary>
        private static bool _equals(
            IColor a,
            IColor b)
        {
            if (a == null && b == null)
                return true;
            if (a == null || b == null)
                return false;
            return a.equalsWith(b);
        }
        /// <summary>
        /// For every itemized legend in the plot area, each item's `selected` becomes true only
        /// when every related point or series model is selected. Related models of other element
        /// types are skipped, and an item with no point or series models ends up false.
        /// </summary>
        public static void _updateLegendItemSelectedState(IPlotAreaModel plotArea)
        {
            foreach (var legend in plotArea.legends)
            {
                if (legend is IItemizedLegendModel)
                {
                    var itemizedLegend = legend as IItemizedLegendModel;

                    foreach (var item in itemizedLegend.items)
                    {
                        // Null here means "no point or series seen yet", which lets the first
                        // related model set the starting value.
                        bool? selected = null;

                        foreach (var relatedModel in item.relatedModels())
                        {
                            switch (relatedModel.type)
                            {
                                case ElementType.Point:
                                    var pointModel = (IPointModel)relatedModel;

                                    if (selected == null)
                                    {
                                        selected = pointModel.selected;
                                    }
                                    else
                                    {
                                        // Once `selected` is false it stays false, so one
                                        // unselected model decides the result. For points with
                                        // selected flags [true, false, true], the value goes true,
                                        // then false, and stays false.
                                        if (selected == (true) &&
                                            !pointModel.selected)
                                            selected = (false);
                                    }
                                    break;
                                case ElementType.Series:
                                    var seriesModel =
                                        (ISeriesModel)relatedModel;

                                    if (selected == null)
                                    {
                                        selected = seriesModel.selected;
                                    }
                                    else
                                    {
                                        if (selected == (true) &&
                                            !seriesModel.selected)
                                        {
                                            selected = (false);
                                        }
                                    }
                                    break;
                            }
                        }

                        // No point or series model was found, so the item falls back to unselected
                        // rather than keeping its old state.
                        if (selected == null)
                        {
                            item.selected = (false);
                        }
                        else
                        {
                            item.selected = (bool)selected;
                        }
                    }
                }
            }
        }
    
    }
}
