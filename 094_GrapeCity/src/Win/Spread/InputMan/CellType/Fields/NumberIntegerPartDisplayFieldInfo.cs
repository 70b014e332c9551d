/*
 * Holds the grouping and minimum-digit settings for the integer part of a number display field and
 * copies them onto a NumberIntegerPartDisplayField for editing or painting. While unset, the group
 * separator and group sizes fall back to the current thread's culture. In that case the setup
 * methods call the control's reset methods instead of copying the culture values. MinDigits starts
 * at 1 and is copied on every setup.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Represents the editing control for a cell.
    /// </summary>
    [Serializable()]
    public class NumberIntegerPartDisplayFieldInfo : NumberDisplayFieldInfo
    {
        #region Fields
        /// <summary>
        /// Null in either of these fields means unset, and the value then follows the culture.
        /// </summary>
        private char? _groupSeparator;
        private int[] _groupSizes;
        private int _minDigits = 1;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes using the default values.
        /// </summary>
        public NumberIntegerPartDisplayFieldInfo() { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the group separation symbol.
        /// </summary>
        /// <value></value>
        [
        SRDescription("NumberIntegerPartDisplayField.GroupSeparator")
        ]
        public char GroupSeparator
        {
            // While unset, returns the first character of the culture's NumberGroupSeparator, for
            // example ',' under en-US.
            get { return _groupSeparator ?? Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0]; }
            set
            {
                // Throws when NumberSegments.VerifyExcludeText flags the character against the
                // digits, '+' and '-'.
                if (!NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                {
                    throw new System.ArgumentException(SR.GetString("NumberIntegerPartField.InvalidGroupSeparator"));
                }
                _groupSeparator = value;
            }
        }

        internal bool ShouldSerializeGroupSeparator()
        {
            return (_groupSeparator != null);
        }

        internal void ResetGroupSeparator()
        {
            this._groupSeparator = null;
        }

        /// <summary>
        /// Gets or sets the group size.
        /// </summary>
        [
        SRDescription("NumberIntegerPartDisplayField.GroupSizes"),
        ]
        public int[] GroupSizes
        {
            // While unset, returns the culture's NumberGroupSizes array; for en-US that is {3}.
            get { return _groupSizes ?? Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes; }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }

                // The checks walk a copy of the array. Every entry must be within 1..9, except
                // that the last entry may be 0. For example, {3, 2, 0} and {3} pass, {3, 0, 2}
                // fails at index 1, and {10} fails the upper check. An empty array passes, because
                // the loop never runs.
                int[] groupSizes = (int[])value.Clone();
                for (int i = 0; i < groupSizes.Length; i++)
                {
                    if (groupSizes[i] < 1)
                    {
                        if (i == groupSizes.Length - 1 && (groupSizes[i] == 0))
                        {
                            break;
                        }
                        throw new System.ArgumentException(SR.GetString("IntegerPartEntry.GroupSizes"));
                    }

                    if (groupSizes[i] > 9)
                    {
                        throw new System.ArgumentException(SR.GetString("IntegerPartEntry.GroupSizes"));
                    }
                }
                _groupSizes = value;
            }
        }

        /// <summary>
        /// True only after GroupSizes was assigned and ResetGroupSizes has not been called since.
        /// </summary>
        internal bool ShouldSerializeGroupSizes()
        {
            return (_groupSizes != null);
        }

        internal void ResetGroupSizes()
        {
            this._groupSizes = null;
        }
        /// <summary>
        /// Indicates the minimum number of digits.
        /// </summary>
        /// <value></value>
        [
        SRDescription("NumberIntegerPartDisplayField.MinDigits"),
        DefaultValue(1)
        ]
        public int MinDigits
        {
            get { return _minDigits; }
            set
            {
                // Only negative values are rejected; no upper bound is checked here.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("MinDigits",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MinDigits", value.ToString(), 0));
                }
                _minDigits = value;
            }
        }

        #endregion

        /// <summary>
        /// The separator and the sizes are copied only when set here; otherwise the control's reset
        /// methods are called, so its own defaults apply. MinDigits is copied every time.
        /// </summary>
        internal override void InitializeEditingControl(object numberIntegerPartDisplayFieldValue)
        {
            base.InitializeEditingControl(numberIntegerPartDisplayFieldValue);

            NumberIntegerPartDisplayField numberIntegerPartDisplayField =
                numberIntegerPartDisplayFieldValue as NumberIntegerPartDisplayField;

            if (this.ShouldSerializeGroupSeparator())
            {
                numberIntegerPartDisplayField.GroupSeparator = this.GroupSeparator;
            }
            else
            {
                numberIntegerPartDisplayField.ResetGroupSeparator();
            }
            if (this.ShouldSerializeGroupSizes())
            {
                numberIntegerPartDisplayField.GroupSizes = this.GroupSizes;
            }
            else
            {
                numberIntegerPartDisplayField.ResetGroupSizes();
            }
            numberIntegerPartDisplayField.MinDigits = this.MinDigits;

        }

        /// <summary>
        /// Repeats the InitializeEditingControl steps on the field used for painting; the two
        /// methods must change together.
        /// </summary>
        internal override void InitializePaintHelper(object numberIntegerPartDisplayFieldValue, bool forText,
                                                     bool isGrayScale)
        {
            base.InitializePaintHelper(numberIntegerPartDisplayFieldValue, forText, isGrayScale);
            NumberIntegerPartDisplayField numberIntegerPartDisplayField =
                numberIntegerPartDisplayFieldValue as NumberIntegerPartDisplayField;

            if (this.ShouldSerializeGroupSeparator())
            {
                numberIntegerPartDisplayField.GroupSeparator = this.GroupSeparator;
            }
            else
            {
                numberIntegerPartDisplayField.ResetGroupSeparator();
            }
            if (this.ShouldSerializeGroupSizes())
            {
                numberIntegerPartDisplayField.GroupSizes = this.GroupSizes;
            }
            else
            {
                numberIntegerPartDisplayField.ResetGroupSizes();
            }
            numberIntegerPartDisplayField.MinDigits = this.MinDigits;

        }

        /// <summary>
        /// Creates the display field that both setup methods cast the passed object to.
        /// </summary>
        internal override DisplayField CreateEditingControlObject()
        {
            return new NumberIntegerPartDisplayField();
        }

    }
}
