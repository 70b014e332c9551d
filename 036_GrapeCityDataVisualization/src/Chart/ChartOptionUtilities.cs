/*
 * Builds copies of chart option objects (border radius values, data labels, data point styles) and
 * compares legend, padding, palette item and stroke width options field by field. Each clone
 * starts from a fresh internal option created with null arguments and takes over the source's
 * option() through _setOption. It then copies the fields one by one, handing nested option objects
 * to other makers' shared instances so that the copy gets its own nested objects. The copy methods
 * write through the plain property setters, or through the internal _set methods when the target
 * implements the internal interface. Each comparer checks for the same reference first, then for
 * null, then compares fields in a fixed order and returns false at the first mismatch.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    #region cloneMaker

    public class _BorderRadiusValueOptionCloneMaker : ICloneMaker<IBorderRadiusValueOption>
    {
        /// <summary>
        /// Shared instance that callers use instead of creating new makers; the class holds no
        /// state, so one instance can serve every call.
        /// </summary>
        public static readonly _BorderRadiusValueOptionCloneMaker _borderRadiusValueOptionCloneMaker = new _BorderRadiusValueOptionCloneMaker();

        #region Clone Function

        /// <summary>
        /// other must not be null, because other.option() is called without a check. Each of the
        /// four corners is handled on its own: a null corner stays null, and a non-null corner is
        /// cloned rather than shared with the source.
        /// </summary>
        public IBorderRadiusValueOption _cloneOf(IBorderRadiusValueOption other)
        {
            // The null constructor arguments are not the final state; _setOption on the next line
            // supplies the source's option object.
            var newBorderRadiusValueOption = new _BorderRadiusValueOption(null, null);
            newBorderRadiusValueOption._setOption(other.option());
            newBorderRadiusValueOption.topLeft = other.topLeft == null ? null : _ValueOptionCloneMarker._valueOptionCloneMarker._cloneOf(other.topLeft);
            newBorderRadiusValueOption.topRight = other.topRight == null ? null : _ValueOptionCloneMarker._valueOptionCloneMarker._cloneOf(other.topRight);
            newBorderRadiusValueOption.bottomLeft = other.bottomLeft == null ? null : _ValueOptionCloneMarker._valueOptionCloneMarker._cloneOf(other.bottomLeft);
            newBorderRadiusValueOption.bottomRight = other.bottomRight == null ? null : _ValueOptionCloneMarker._valueOptionCloneMarker._cloneOf(other.bottomRight);
            return newBorderRadiusValueOption;
        }

        #endregion
    }

    public class _DataLabelOptionCloneMaker : ICloneMaker<IDataLabelOption>
    {
        /// <summary>
        /// Shared stateless instance, used the same way as the border radius maker's.
        /// </summary>
        public static readonly _DataLabelOptionCloneMaker _dataLabelOptionCloneMaker = new _DataLabelOptionCloneMaker();

        #region Clone Function

        /// <summary>
        /// Like the border radius clone, this calls other.option() without a null check. The fields
        /// are then filled by _copyToInternal, because the new object is the internal type.
        /// </summary>
        public IDataLabelOption _cloneOf(IDataLabelOption other)
        {
            var newOption = new _DataLabelOption(null, null);
            newOption._setOption(other.option());
            _copyToInternal(other, newOption);
            return newOption;
        }

        #endregion
        #region Copy Function

        /// <summary>
        /// Returns silently when either side is null. A target that implements
        /// IInternalDataLabelOption goes to _copyToInternal and returns, so only other targets
        /// reach the property setters below.
        /// </summary>
        public void _copy(IDataLabelOption from, IDataLabelOption to)
        {
            if (from == null || to == null)
                return;

            if (to is IInternalDataLabelOption)
            {
                _copyToInternal(from, (IInternalDataLabelOption)to);
                return;
            }

            // scope, template and overlappingLabels are assigned as they are. format, style and
            // textStyle are cloned when they are non-null, so the target does not hold the
            // source's nested objects.
            to.scope = from.scope;
            to.template = from.template;
            to.format = from.format == null ? null : _FormatOptionCloneMarker._formatOptionCloneMarker._cloneOf(from.format);
            to.overlappingLabels = from.overlappingLabels;
            to.style = from.style == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(from.style);
            to.textStyle = from.textStyle == null ? null : _TextStyleOptionCloneMarker._textStyleOptionCloneMarker._cloneOf(from.textStyle);
        }
        /// <summary>
        /// Sets the same fields as _copy with the same null-stays-null rule, but through the
        /// internal _set methods. A field added to one method has to be added to the other as well,
        /// or the two paths will produce different copies.
        /// </summary>
        public void _copyToInternal(IDataLabelOption from, IInternalDataLabelOption to)
        {
            if (from == null || to == null)
                return;

            to._setScope(from.scope);
            to._setTemplate(from.template);
            to._setFormat(from.format == null ? null : _FormatOptionCloneMarker._formatOptionCloneMarker._cloneOf(from.format));
            to._setOverlappingLabels(from.overlappingLabels);
            to._setStyle(from.style == null ? null : _StyleOptionCloneMaker._styleOptionCloneMaker._cloneOf(from.style));
            to._setTextStyle(from.textStyle == null ? null : _TextStyleOptionCloneMarker._textStyleOptionCloneMarker._cloneOf(from.textStyle));
        }

        #endregion
    }

    public class _DataPointStyleOptionCloneMaker : ICloneMaker<IDataPointStyleOption>
    {
        public static readonly _DataPointStyleOptionCloneMaker _dataPointStyleOptionCloneMaker = new _DataPointStyleOptionCloneMaker();

        #region Clone Function
        /// <summary>
        /// Same pattern as the data label clone: other must be non-null, and _copyToInternal fills
        /// in every field.
        /// </summary>
        public IDataPointStyleOption _cloneOf(IDataPointStyleOption other)
        {
            var newOption = new _DataPointStyleOption(null, null);
            newOption._setOption(other.option());
            _copyToInternal(other, newOption);
            return newOption;
        }

        #endregion
        #region Copy Function
        /// <summary>
        /// Null on either side is a no-op. Internal targets are sent to _copyToInternal, and only
        /// other targets fall through to the property assignments.
        /// </summary>
        public void _copy(IDataPointStyleOption from, IDataPointStyleOption to)
        {
            if (from == null || to == null)
                return;

            if (to is IInternalDataPointStyleOption)
            {
                _copyToInternal(from, (IInternalDataPointStyleOption)to);
                return;
            }

            // Opacities, dash arrays, symbol shape, size and stroke width are assigned directly.
            // Colors, stroke width and border radius are cloned when they are present.
            to.fillOpacity = from.fillOpacity;
            to.strokeOpacity = from.strokeOpacity;

            to.fill = from.fill == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.fill);
            to.backgroundColor = from.backgroundColor == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.backgroundColor);
            to.stroke = from.stroke == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.stroke);
            to.strokeWidth = from.strokeWidth == null ? null : _StrokeWidthOptionCloneMarker._strokeWidthOptionCloneMarker._cloneOf(from.strokeWidth);
            to.strokeDasharray = from.strokeDasharray;
            to.symbolOpacity = from.symbolOpacity;
            to.symbolStrokeWidth = from.symbolStrokeWidth;
            to.symbolShape = from.symbolShape;
            to.symbolFill = from.symbolFill == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.symbolFill);
            to.symbolStroke = from.symbolStroke == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.symbolStroke);
            to.symbolStrokeOpacity = from.symbolStrokeOpacity;
            to.symbolStrokeDasharray = from.symbolStrokeDasharray;
            to.symbolSize = from.symbolSize;
            // Border radius is cloned through _BorderRadiusOptionCloneMaker, not through the
            // value-option maker defined at the top of this file.
            to.borderRadius = from.borderRadius == null ? null : _BorderRadiusOptionCloneMaker._borderRadiusOptionCloneMaker._cloneOf(from.borderRadius);
        }

        /// <summary>
        /// Covers the same field list as _copy, in the same order, through the internal setters.
        /// Keep the two lists matched when fields change.
        /// </summary>
        public void _copyToInternal(IDataPointStyleOption from, IInternalDataPointStyleOption to)
        {
            if (from == null || to == null)
                return;
            to._setFillOpacity(from.fillOpacity);
            to._setStrokeOpacity(from.strokeOpacity);

            to._setFill(from.fill == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.fill));
            to._setBackgroundColor(from.backgroundColor == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.backgroundColor));
            to._setStroke(from.stroke == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.stroke));
            to._setStrokeWidth(from.strokeWidth == null ? null : _StrokeWidthOptionCloneMarker._strokeWidthOptionCloneMarker._cloneOf(from.strokeWidth));
            to._setStrokeDasharray(from.strokeDasharray);
            to._setSymbolOpacity(from.symbolOpacity);
            to._setSymbolStrokeWidth(from.symbolStrokeWidth);
            to._setSymbolShape(from.symbolShape);
            to._setSymbolFill(from.symbolFill == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.symbolFill));
            to._setSymbolStroke(from.symbolStroke == null ? null : _ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(from.symbolStroke));
            to._setSymbolStrokeOpacity(from.symbolStrokeOpacity);
            to._setSymbolStrokeDasharray(from.symbolStrokeDasharray);
            to._setSymbolSize(from.symbolSize);
            to._setBorderRadius(from.borderRadius == null ? null : _BorderRadiusOptionCloneMaker._borderRadiusOptionCloneMaker._cloneOf(from.borderRadius));
        }

        #endregion
    }


    #endregion

    #region option EqualityComparer

    public class _LegendsOptionEqualityComparer : IEqualityComparer<ILegendsOption>
    {
        public static readonly _LegendsOptionEqualityComparer _legendsOptionEqualityComparer = new _LegendsOptionEqualityComparer();

        #region IEqualityComparer<ILegendsOption> Members

        /// <summary>
        /// Returns true for the same reference, and false when only one side is null.
        /// </summary>
        public bool _equalsWith(ILegendsOption a, ILegendsOption b)
        {
            if ((object)a == (object)b)
                return true;

            if (a == null || b == null)
                return false;

            if (!_NumberEqualityComparer._numberEqualityComparer._equalsWith(a.left, b.left))
                return false;

            // Only a.left is tested here because the line above already required both lefts to be
            // equal. For example, with both lefts at 10 and different groupHAlign values, this
            // check is skipped, so alignment matters only when left has no value.
            if (!a.left.HasValue && !(a.groupHAlign == b.groupHAlign))
                return false;

            if (!_NumberEqualityComparer._numberEqualityComparer._equalsWith(a.top, b.top))
                return false;

            // Same rule on the vertical axis: groupVAlign is compared only when top has no value.
            if (!a.top.HasValue && !(a.groupVAlign == b.groupVAlign))
                return false;

            if (!(a.groupOrientation == b.groupOrientation))
                return false;

            // The padding comparer makes the final decision, including when one or both paddings
            // are null.
            return _PaddingOptionEqualityComparer._paddingOptionEqualityComparer._equalsWith(a.groupPadding, b.groupPadding);
        }

        #endregion
    }
    public class _PaddingOptionEqualityComparer : IEqualityComparer<IPaddingOption>
    {
        public static readonly _PaddingOptionEqualityComparer _paddingOptionEqualityComparer = new _PaddingOptionEqualityComparer();

        #region IEqualityComparer<IPaddingOption> Members

        /// <summary>
        /// Compares left, top, right and bottom with the default value-option comparer and stops at
        /// the first side that differs. Two null paddings are equal through the reference check.
        /// </summary>
        public bool _equalsWith(IPaddingOption a, IPaddingOption b)
        {
            if ((object)a == (object)b)
                return true;

            if (a == null || b == null)
                return false;

            if (!_ValueOptionEqualityComparer._defaultEqualityComparer._equalsWith(a.left, b.left))
                return false;

            if (!_ValueOptionEqualityComparer._defaultEqualityComparer._equalsWith(a.top, b.top))
                return false;

            if (!_ValueOptionEqualityComparer._defaultEqualityComparer._equalsWith(a.right, b.right))
                return false;

            if (!_ValueOptionEqualityComparer._defaultEqualityComparer._equalsWith(a.bottom, b.bottom))
                return false;

            return true;
        }

        #endregion
    }

    public class _PaletteItemOptionEqualityComparer : IEqualityComparer<IPaletteItemOption>
    {
        public static readonly _PaletteItemOptionEqualityComparer _paletteItemOptionEqualityComparer = new _PaletteItemOptionEqualityComparer();

        /// <summary>
        /// Static readonly fields are initialized in textual order, so the item comparer above
        /// already exists when this array comparer is built from it. If the two declarations were
        /// swapped, the array comparer would receive null.
        /// </summary>
        public static readonly _ArrayEqualityComparer<IPaletteItemOption> _paletteItemOptionArrayEqualityComparer = new _ArrayEqualityComparer<IPaletteItemOption>(_paletteItemOptionEqualityComparer);

        #region IEqualityComparer<IPaletteItemOption> Members

        public bool _equalsWith(IPaletteItemOption a, IPaletteItemOption b)
        {
            if ((object)a == (object)b)
                return true;

            if (a == null || b == null)
                return false;

            // Both the type and the data must match before the colors are compared, and the color
            // comparison then decides the result.
            if (a.type == b.type && _DataValueTypeEqualityComparer._dataValueTypeEqualityComparer._equalsWith(a.data, b.data))
                return _ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.color, b.color);

            return false;
        }

        #endregion
    }

    public class _StrokeWidthOptionEqualityComparer : IEqualityComparer<IStrokeWidthOption>
    {
        public static readonly _StrokeWidthOptionEqualityComparer _strokeWidthOptionEqualityComparer = new _StrokeWidthOptionEqualityComparer();

        #region IEqualityComparer<IStrokeWidthOption> Members

        /// <summary>
        /// All four sides must be equal under the number comparer for a true result. Any one side
        /// that differs makes the result false.
        /// </summary>
        public bool _equalsWith(IStrokeWidthOption a, IStrokeWidthOption b)
        {
            if ((object)a == (object)b)
                return true;

            if (a == null || b == null)
                return false;

            if (_NumberEqualityComparer._numberEqualityComparer._equalsWith(a.left, b.left) &&
                _NumberEqualityComparer._numberEqualityComparer._equalsWith(a.top, b.top) &&
                _NumberEqualityComparer._numberEqualityComparer._equalsWith(a.right, b.right) &&
                _NumberEqualityComparer._numberEqualityComparer._equalsWith(a.bottom, b.bottom))
                return true;

            return false;
        }

        #endregion
    }

    #endregion
}
