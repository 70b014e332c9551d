/*
 * Presents one stop of a color scale rule: its color through an IndexedFormatColor keyed by
 * position, and its threshold type and value through a ConditionValue.
 */
using System;
namespace GrapeCity.Documents.Excel
{
    internal class ColorScaleCriterion : IColorScaleCriterion
    {
        private readonly int _n;
        private readonly IndexedFormatColor _color;
        private readonly ConditionValue _value;
        private readonly FormatConditionBase _cv;

        public ColorScaleCriterion(int nIndex, FormatConditionBase cv)
        {
            _n = nIndex;
            _cv = cv;
            var cfs = cv.Rule as ColorScaleRule;
            _color = new IndexedFormatColor(nIndex, cv);

            ConditionalValue colorScale = null;
            // When the rule has no thresholds, or fewer than this index needs, the ConditionValue
            // is built over null. The threshold is captured here, so a later replacement of the
            // condition's Rule is not seen by this object.
            if ((cfs.Thresholds != null) && (cfs.Thresholds.Count > nIndex))
                colorScale = cfs.Thresholds[nIndex];
            _value = new ConditionValue(colorScale, cv);
        }
        public IFormatColor FormatColor
        {
            get
            {
                return _color;
            }
        }

        public int Index
        {
            get
            {
                return _n;
            }
        }

        public ConditionValueTypes Type 
        {
            get
            {
                return _value.Type;
            }
            set
            {
                // Each change refreshes the owning condition, so the new threshold takes effect.
                _value.Type = value;
                _cv.Refresh();
            }
        }
        public object Value
        {
            get
            {
                return _value.Value;
            }
            set
            {
                _value.Value = value;
                _cv.Refresh();
            }
        }

    }
}
