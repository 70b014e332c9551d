/*
 * Holds the symbol size and text that a boxed text symbol carries through animation, in addition
 * to the anchored state kept by the base class. Each override lets the base class handle its own
 * state first and then handles these two fields. init clears them, assign copies them from another
 * info, lerp blends them between a start and an end info, and equalsWith compares them. clone
 * builds a new instance and fills it through assign.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Implement <see cref="IBoxTextSymbolTransformInfo"/>.
    /// </summary>
    public class _BoxTextSymbolTransformInfo : _AnchoredTransformInfo, IBoxTextSymbolTransformInfo
    {
        ISize _symbolSize;
        string _text;

        /// <inheritdoc/>
        public override void init()
        {
            base.init();

            _symbolSize = null;
            _text = null;
        }

        /// <inheritdoc/>
        public override void assign(ITransformInfo info)
        {
            base.assign(info);

            // The cast is not null-checked, so info must implement IBoxTextSymbolTransformInfo.
            // The size is taken through clone rather than shared, and a null source size leaves
            // the current size as it was.
            var temp = info as IBoxTextSymbolTransformInfo;
            if (temp._getSymbolSize() != null)
            {
                _symbolSize = temp._getSymbolSize().clone();
            }
            _text = temp._getText();
        }

        /// <inheritdoc/>
        public override void lerp(ITransformInfo start, ITransformInfo end, double t)
        {
            base.lerp(start, end, t);

            var startTemp = start as IBoxTextSymbolTransformInfo;
            var endTemp = end as IBoxTextSymbolTransformInfo;

            // Size is blended only when both ends carry one, otherwise it keeps its current value;
            // text is blended in every case.
            if (startTemp._getSymbolSize() != null && endTemp._getSymbolSize() != null)
            {
                _symbolSize.width = bl.a(startTemp._getSymbolSize().width, endTemp._getSymbolSize().width, t);
                _symbolSize.height = bl.a(startTemp._getSymbolSize().height, endTemp._getSymbolSize().height, t);
            }

            _text = _TextLerpUtility._lerp(startTemp._getText(), endTemp._getText(), t);
        }

        /// <inheritdoc/>
        public override bool equalsWith(ITransformInfo other)
        {
            if (other != null && other is _BoxTextSymbolTransformInfo)
            {
                // Two infos match when their texts are equal and both sizes are null, or both are
                // non-null and equal. If only one side has a size, the result is false.
                if (_symbolSize == null &&
                    (other as _BoxTextSymbolTransformInfo)._getSymbolSize() == null &&
                    _text == (other as _BoxTextSymbolTransformInfo)._getText())
                {
                    return base.equalsWith(other as _BoxTextSymbolTransformInfo);
                }

                if (_symbolSize != null &&
                    (other as _BoxTextSymbolTransformInfo)._getSymbolSize() != null &&
                    _symbolSize.equalsWith((other as _BoxTextSymbolTransformInfo)._getSymbolSize()) &&
                    _text == (other as _BoxTextSymbolTransformInfo)._getText())
                {
                    return base.equalsWith(other as _BoxTextSymbolTransformInfo);
                }
            }

            return false;
        }

        /// <inheritdoc/>
        public ISize _getSymbolSize()
        {
            return _symbolSize;
        }

        /// <inheritdoc/>
        public void _setSymbolSize(double width, double height)
        {
            // Each call replaces the size with a new object rather than changing the existing one.
            _symbolSize = new _Size(width, height);
        }

        /// <inheritdoc/>
        public string _getText()
        {
            return _text;
        }

        /// <inheritdoc/>
        public void _setText(string value)
        {
            _text = value;
        }

        /// <inheritdoc/>
        public override ITransformInfo clone()
        {
            var instance = new _BoxTextSymbolTransformInfo();
            instance.assign(this);
            return instance;
        }
    }
}
