/*
 * Holds a money pattern plus decimal and group separators for a number display field, and copies
 * them onto a NumberMoneyPatternDisplayField for editing or painting. The Pattern setter accepts
 * only text that a MoneyPatternTranslator reports as active. Each separator stays null until set,
 * and until then its getter returns the first character of the matching separator of the current
 * culture. Both Initialize methods copy the resolved separator values rather than resetting the
 * target, so the target receives the culture's characters as they stand at copy time.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Threading;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public class NumberMoneyPatternDisplayFieldInfo : NumberDisplayFieldInfo
    {
        /// <summary>
        /// Null until set; while null, the getter returns the culture's decimal separator.
        /// </summary>
        private char? _decimalSeparator;
        /// <summary>
        /// Null until set; while null, the getter returns the culture's group separator.
        /// </summary>
        private char? _groupSeparator;
        /// <summary>
        /// Default pattern, matching the DefaultValue attribute on Pattern.
        /// </summary>
        private string _pattern = "###[####:万]";

        public NumberMoneyPatternDisplayFieldInfo()
            : base()
        {
        }
        public NumberMoneyPatternDisplayFieldInfo(string pattern)
            : base()
        {
            _pattern = pattern;
        }

        [SRDescription("NumberMoneyPatternDisplayField.Pattern")]
        [DefaultValue("###[####:万]")]
        [TypeConverter(typeof(NumberMoneyPatternDisplayFieldTypeConverter))]
        public string Pattern
        {
            get { return _pattern; }
            set 
            {
                // Parses the candidate before storing it; if IsActive is false, ArgumentException
                // is thrown and _pattern keeps its old value.
                MoneyPatternTranslator mpp = new MoneyPatternTranslator(value);
                if (!mpp.IsActive)
                {
                    throw new ArgumentException("Not a valid pattern.", "value");
                }
                _pattern = value;
            }
        }

        [SRDescription("NumberMoneyPatternDisplayField.DecimalSeparator")]
        public char DecimalSeparator
        {
            get
            {
                if (_decimalSeparator == null)
                {
                    // Takes only the first character, for example '.' under en-US.
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
                }
                return (char)_decimalSeparator;
            }
            set
            {
                // Uses the same digit-and-sign exclusion test as GroupSeparator.
                if (!GrapeCity.Win.Text.NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                {
                    throw new ArgumentException("Invalid value for DecimalSeparator.");
                }
                _decimalSeparator = value;
            }
        }
        internal bool ShouldSerializeDecimalSeparator()
        {
            return _decimalSeparator != null;
        }
        internal void ResetDecimalSeparator()
        {
            _decimalSeparator = null;
        }

        [SRDescription("NumberMoneyPatternDisplayField.GroupSeparator")]
        public char GroupSeparator
        {
            get
            {
                if (_groupSeparator == null)
                {
                    // Takes only the first character, for example ',' under en-US.
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
                }
                return (char)_groupSeparator;
            }
            set
            {
                if (!GrapeCity.Win.Text.NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                {
                    throw new ArgumentException("Invalid value for GroupSeparator.");
                }
                _groupSeparator = value;
            }
        }
        internal bool ShouldSerializeGroupSeparator()
        {
            return _groupSeparator != null;
        }
        internal void ResetGroupSeparator()
        {
            _groupSeparator = null;
        }

        internal override void InitializeEditingControl(object numberMoneyPatternDisplayFieldValue)
        {
            base.InitializeEditingControl(numberMoneyPatternDisplayFieldValue);

            NumberMoneyPatternDisplayField numberMoneyPatternDisplayField = numberMoneyPatternDisplayFieldValue as NumberMoneyPatternDisplayField;
            // Copies Pattern first, then the group and decimal separators. Each getter turns a
            // null field into the culture character, so the target always gets a concrete value.
            numberMoneyPatternDisplayField.Pattern = Pattern;
            numberMoneyPatternDisplayField.GroupSeparator = GroupSeparator;
            numberMoneyPatternDisplayField.DecimalSeparator = DecimalSeparator;
        }

        internal override void InitializePaintHelper(object numberMoneyPatternDisplayFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberMoneyPatternDisplayFieldValue, forText, isGrayScale);

            NumberMoneyPatternDisplayField numberMoneyPatternDisplayField = numberMoneyPatternDisplayFieldValue as NumberMoneyPatternDisplayField;
            // Makes the same copy as InitializeEditingControl, onto the field used for painting.
            numberMoneyPatternDisplayField.Pattern = Pattern;
            numberMoneyPatternDisplayField.GroupSeparator = GroupSeparator;
            numberMoneyPatternDisplayField.DecimalSeparator = DecimalSeparator;
        }
        internal override DisplayField CreateEditingControlObject()
        {
            // Returns a fresh field for the Initialize methods to fill.
            return new NumberMoneyPatternDisplayField();
        }
    }
}
