/*
 * Overlays one data-point or selection style onto another, copying only the fields the source
 * sets: nullable values with HasValue and references that are non-null. The public entry points
 * check the destination's runtime type. An internal destination is routed to the _mergeToInternal
 * methods, which write through its _set methods, and any other destination has its properties
 * assigned directly. Selection merges reuse the data-point merge and then carry over adorners. A
 * null source or destination makes every method return without changes.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _DataPointStyleOptionExtension
    {
        static public void _mergeDataPointStyleOption(
            IDataPointStyleOption dst, 
            IDataPointStyleOption src)
        {
            // Unset fields in src leave dst untouched, so merging an empty style changes nothing.
            // Reference fields such as fill are assigned, not copied, so dst and src then share
            // those objects.
            if (ReferenceEquals(null, src)
                || ReferenceEquals(null, dst))
            {
                return;
            }

            // Checked first so internal destinations get their values through setters and the
            // border-radius cloning below, instead of plain assignment.
            if (dst is IInternalDataPointStyleOption)
            {
                _mergeToInternalDataPointStyleOption((IInternalDataPointStyleOption)dst, src);
                return;
            }

            if (src.strokeOpacity.HasValue)
            {
                dst.strokeOpacity = src.strokeOpacity;
            }
            if (null != src.fill)
            {
                dst.fill = src.fill;
            }
            if (src.fillOpacity.HasValue)
            {
                dst.fillOpacity = src.fillOpacity;
            }
            if (null != src.backgroundColor)
            {
                dst.backgroundColor = src.backgroundColor;
            }
            if (null != src.stroke)
            {
                dst.stroke = src.stroke;
            }
            if (null != src.strokeWidth)
            {
                dst.strokeWidth = src.strokeWidth;
            }
            if (null != src.strokeDasharray)
            {
                dst.strokeDasharray = src.strokeDasharray;
            }
            if (null != src.symbolShape)
            {
                dst.symbolShape = src.symbolShape;
            }
            if (src.symbolOpacity.HasValue)
            {
                dst.symbolOpacity = src.symbolOpacity;
            }
            if (src.symbolStrokeOpacity.HasValue)
            {
                dst.symbolStrokeOpacity = src.symbolStrokeOpacity;
            }
            if (null != src.symbolFill)
            {
                dst.symbolFill = src.symbolFill;
            }
            if (null != src.symbolStroke)
            {
                dst.symbolStroke = src.symbolStroke;
            }
            if (src.symbolStrokeWidth.HasValue)
            {
                dst.symbolStrokeWidth = src.symbolStrokeWidth;
            }
            if (null != src.symbolStrokeDasharray)
            {
                dst.symbolStrokeDasharray = src.symbolStrokeDasharray;
            }
            if (src.symbolSize.HasValue)
            {
                dst.symbolSize = src.symbolSize;
            }
            // On this path the border radius is taken as it is, without the emptiness check or the
            // clone done for internal destinations.
            if (null != src.borderRadius)
            {
                dst.borderRadius = src.borderRadius;
            }
        }

        static public void _mergeSelectionStyleOption(
            ISelectionStyleOption dst,
            ISelectionStyleOption src)
        {
            if (ReferenceEquals(null, src)
                || ReferenceEquals(null, dst))
            {
                return;
            }
            // An internal selection destination goes through the extension method, which merges
            // the data-point fields and then sets adorners.
            if (dst is IInternalSelectionStyleOption)
            {
                _DataPointStyleOptionExtension._mergeToInternalSelectionStyleOption((IInternalSelectionStyleOption)dst, src);
                return;
            }
            _mergeDataPointStyleOption(
                dst, 
                src);
            // Unlike the style fields, adorners are assigned without a null check, so a source
            // without adorners replaces the destination's with null.
            dst.adorners = src.adorners;
        }

        /// <summary>
        /// Applies the same field-by-field overlay as the public merge, but each value goes through
        /// the matching _set method of the internal destination.
        /// </summary>
        static public void _mergeToInternalDataPointStyleOption(IInternalDataPointStyleOption dst, IDataPointStyleOption src)
        {
            if (ReferenceEquals(null, dst)
                || ReferenceEquals(null, src))
            {
                return;
            }
            if (src.fillOpacity.HasValue)
            {
                dst._setFillOpacity(src.fillOpacity);
            }
            if (src.strokeOpacity.HasValue)
            {
                dst._setStrokeOpacity(src.strokeOpacity);
            }
            if (null != src.fill)
            {
                dst._setFill(src.fill);
            }
            if (null != src.backgroundColor)
            {
                dst._setBackgroundColor(src.backgroundColor);
            }
            if (null != src.stroke)
            {
                dst._setStroke(src.stroke);
            }
            if (null != src.strokeWidth)
            {
                dst._setStrokeWidth(src.strokeWidth);
            }
            if (null != src.strokeDasharray)
            {
                dst._setStrokeDasharray(src.strokeDasharray);
            }
            if (null != src.symbolShape)
            {
                dst._setSymbolShape(src.symbolShape);
            }
            if (src.symbolOpacity.HasValue)
            {
                dst._setSymbolOpacity(src.symbolOpacity);
            }
            if (src.symbolStrokeOpacity.HasValue)
            {
                dst._setSymbolStrokeOpacity(src.symbolStrokeOpacity);
            }
            if (null != src.symbolFill)
            {
                dst._setSymbolFill(src.symbolFill);
            }
            if (null != src.symbolStroke)
            {
                dst._setSymbolStroke(src.symbolStroke);
            }
            if (src.symbolStrokeWidth.HasValue)
            {
                dst._setSymbolStrokeWidth(src.symbolStrokeWidth);
            }
            if (null != src.symbolStrokeDasharray)
            {
                dst._setSymbolStrokeDasharray(src.symbolStrokeDasharray);
            }
            if (src.symbolSize.HasValue)
            {
                dst._setSymbolSize(src.symbolSize);
            }
            if (null != src.borderRadius)
            {
                // A border radius is copied only when _isEmpty says it is not empty. A clone is
                // stored so later changes to src's object do not reach dst.
                if (false == _BorderRadiusExtension._isEmpty(src.borderRadius))
                {
                    dst._setBorderRadius(_BorderRadiusOptionCloneMaker._borderRadiusOptionCloneMaker._cloneOf(src.borderRadius));
                }
                
            }
        }

        /// <summary>
        /// Declared as an extension on IInternalSelectionStyleOption. The same dst is passed to the
        /// data-point merge, so this type must also be usable as an IInternalDataPointStyleOption.
        /// </summary>
        static public void _mergeToInternalSelectionStyleOption(
            this IInternalSelectionStyleOption dst,
            ISelectionStyleOption src)
        {
            if (ReferenceEquals(null, src)
                || ReferenceEquals(null, dst))
            {
                return;
            }

            _mergeToInternalDataPointStyleOption(dst, src);
            // Adorners are passed to the setter whether or not src sets them.
            dst._setAdorners(src.adorners);
        }
    }
}
