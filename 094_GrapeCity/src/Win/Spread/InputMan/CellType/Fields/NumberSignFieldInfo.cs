/*
 * Holds the positive and negative sign patterns of a number input field and copies them onto a
 * NumberSignField for editing or painting. PositivePattern defaults to an empty string, an unset
 * NegativePattern reads as the culture's NegativeSign, and null passed to either setter becomes an
 * empty string. The info cannot create its own field, so the caller supplies one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Threading;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public class NumberSignFieldInfo : NumberFieldInfo
    {
        private string _negativePattern;
        private string _positivePattern = "";

        /// <summary>
        /// The constructor is internal, so only this assembly can create this info.
        /// </summary>
        internal NumberSignFieldInfo() : base() { }

        [SRDescription("NumberSignField.NegativePattern")]
        [TypeConverter(typeof(NumberFormatNegativePatternConverter))]
        public string NegativePattern
        {
            get {
                if (_negativePattern == null)
                {
                    // For example "-" under en-US.
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;
                }
                return _negativePattern; 
            }
            set 
            {
                // Null becomes "", which marks the pattern as set; only ResetNegativePattern
                // returns it to the culture sign.
                if (value == null)
                {
                    value = string.Empty;
                }
                _negativePattern = value; 
            }
        }
        internal bool ShouldSerializeNegativePattern()
        {
            return _negativePattern != null;
        }
        internal void ResetNegativePattern()
        {
            _negativePattern = null;
        }

        [SRDescription("NumberSignField.PositivePattern")]
        [DefaultValue("")]
        [TypeConverter(typeof(NumberFormatPositivePatternConverter))]
        public string PositivePattern
        {
            get { return _positivePattern; }
            set 
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                _positivePattern = value;
            }
        }

        internal override void InitializeEditingControl(object numberSignFieldValue)
        {
            base.InitializeEditingControl(numberSignFieldValue);

            // The argument must be a NumberSignField; any other type gives null from the as-cast,
            // and the next line throws.
            NumberSignField numberSignField = numberSignFieldValue as NumberSignField;
            numberSignField.PositivePattern = PositivePattern;
            numberSignField.NegativePattern = NegativePattern;
        }

        internal override void InitializePaintHelper(object numberSignFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberSignFieldValue, forText, isGrayScale);

            NumberSignField numberSignField = numberSignFieldValue as NumberSignField;
            // Copies the resolved values, so an unset negative pattern reaches the target as the
            // culture sign at copy time.
            numberSignField.PositivePattern = PositivePattern;
            numberSignField.NegativePattern = NegativePattern;
        }

        /// <summary>
        /// Always throws; the NumberSignField must come from the caller.
        /// </summary>
        internal override Field CreateEditingControlObject()
        {
            throw new NotSupportedException();
        }
    }
}
