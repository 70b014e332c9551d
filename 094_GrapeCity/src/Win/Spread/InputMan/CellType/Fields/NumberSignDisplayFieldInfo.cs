/*
 * Holds the positive and negative sign patterns of a number display field and copies them onto a
 * NumberSignDisplayField for editing or painting. PositivePattern defaults to an empty string.
 * NegativePattern stays null until set, and until then its getter returns the current culture's
 * NegativeSign. Null assigned through either setter is stored as an empty string, so only
 * ResetNegativePattern brings back the culture fallback.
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
    public class NumberSignDisplayFieldInfo : NumberDisplayFieldInfo
    {
        /// <summary>
        /// Null means the culture's NegativeSign is used; after any assignment the field is never
        /// null.
        /// </summary>
        private string _negativePattern;
        private string _positivePattern = "";

        public NumberSignDisplayFieldInfo()
            : base()
        {
        }
        /// <summary>
        /// Both arguments go through the setters, so null becomes an empty string and the negative
        /// pattern counts as explicitly set.
        /// </summary>
        public NumberSignDisplayFieldInfo(string positivePattern, string negativePattern)
        {
            PositivePattern = positivePattern;
            NegativePattern = negativePattern;
        }

        [SRDescription("NumberSignDisplayField.NegativePattern")]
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
                // Assigning null therefore stores "" and makes ShouldSerializeNegativePattern
                // return true; it does not restore the culture sign.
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

        [SRDescription("NumberSignDisplayField.PositivePattern")]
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

        internal override void InitializeEditingControl(object numberSignDisplayFieldValue)
        {
            base.InitializeEditingControl(numberSignDisplayFieldValue);

            NumberSignDisplayField numberSignDisplayField = numberSignDisplayFieldValue as NumberSignDisplayField;
            // Copies the resolved values, so an unset negative pattern reaches the target as the
            // culture sign at copy time.
            numberSignDisplayField.PositivePattern = PositivePattern;
            numberSignDisplayField.NegativePattern = NegativePattern;
        }

        internal override void InitializePaintHelper(object numberSignDisplayFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberSignDisplayFieldValue, forText, isGrayScale);

            NumberSignDisplayField numberSignDisplayField = numberSignDisplayFieldValue as NumberSignDisplayField;
            numberSignDisplayField.PositivePattern = PositivePattern;
            numberSignDisplayField.NegativePattern = NegativePattern;
        }
        internal override DisplayField CreateEditingControlObject()
        {
            // Returns a fresh field for the Initialize methods to fill.
            return new NumberSignDisplayField();
        }
    }
}
