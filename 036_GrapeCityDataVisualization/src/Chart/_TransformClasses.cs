/*
 * Carries a text annotation's animated state: the anchored transform from the base class plus the
 * displayed text and a flag telling whether the last interpolation moved the anchor. lerp
 * interpolates position only when start and end share a connection point, but always interpolates
 * the text. assign copies that state, and clone builds on assign. Equality needs equal text and
 * equal base state.
 */
using System;


// ReSharper disable InconsistentNaming

namespace GrapeCity.DataVisualization.Chart
{
    public partial interface ITextTransformInfo :
        IAnchoredTransformInfo
    {
        string _getText();

        /// <summary>
        /// Null until lerp runs; true when the position was interpolated, false when it was left as
        /// is.
        /// </summary>
        bool? _getLerped();
    }

    public class _TextTransformInfo :
        _AnchoredTransformInfo,
        ITextTransformInfo
    {
        public override void init()
        {
            base.init();
            _text = null;
            _lerped = null;
        }

        public override void assign(ITransformInfo info)
        {
            base.assign(info);

            // The cast assumes the source is a text transform info; the text and flag are read
            // from it.
            var info_ = info as ITextTransformInfo;

            if (info_._getText() != null)
            {
                _text = info_._getText();
            }

            _text = info_._getText();
            _lerped = info_._getLerped();
        }

        public override void lerp(ITransformInfo start, ITransformInfo end, double t)
        {
            var s = start as ITextTransformInfo;
            var e = end as ITextTransformInfo;

            // Differing connection points skip base.lerp, so the anchored position keeps whatever
            // it held before this call.
            if (s._getConnectionPoint().equalsWith(e._getConnectionPoint()))
            {
                base.lerp(s, e, t);
                _lerped = true;
            }
            else
            {
                _lerped = false;
            }

            // Text is interpolated in either case, using the same progress value t as the
            // position.
            _text = _TextLerpUtility._lerp(s._getText(), e._getText(), t);
        }

        public override bool equalsWith(ITransformInfo other)
        {
            if (other is _TextTransformInfo)
            {
                // String == compares by value, so two infos with equal text pass on to the base
                // comparison.
                if (_text == (other as _TextTransformInfo)._getText())
                {
                    return base.equalsWith(other as _TextTransformInfo);
                }
            }

            return false;
        }

        private String _text;

        public String _getText()
        {
            return _text;
        }

        public void _setText(string value)
        {
            this._text = value;
        }

        private bool? _lerped;

        public bool? _getLerped()
        {
            return _lerped;
        }

        /// <summary>
        /// The clone is filled through assign, so it takes the base state, the text and the lerped
        /// flag.
        /// </summary>
        public override ITransformInfo clone()
        {
            var that = new _TextTransformInfo();
            that.assign(this);
            return that;
        }
    }
}
