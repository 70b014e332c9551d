/*
 * Holds the integer-part settings of a number field (group separator, group sizes, digit bounds
 * and spin increment) and copies them onto a NumberIntegerPartField for editing and for painting.
 * Separator, group sizes and maximum digits are nullable. When one is null, its getter falls back
 * to the current thread culture or to NumberSegments.DecimalMaxLength, and the ShouldSerialize and
 * Reset pairs test and clear that null. Both Initialize methods copy only explicitly set values
 * and reset the target for the rest, so the target keeps its own defaults. The info cannot create
 * its own field, so the caller must supply one.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Text;
using System.Threading;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    [Serializable]
    public class NumberIntegerPartFieldInfo : NumberFieldInfo
    {
        /// <summary>
        /// Null until set; while null, the getter returns the culture's group separator.
        /// </summary>
        private char? _groupSeparator;
        /// <summary>
        /// Null until set; while null, the getter returns the culture's NumberGroupSizes.
        /// </summary>
        private int[] _groupSizes;
        private int _minDigits;
        /// <summary>
        /// Null until set; while null, MaxDigits reads as NumberSegments.DecimalMaxLength.
        /// </summary>
        private int? _maxDigits;
        /// <summary>
        /// Null means no increment; the Initialize methods then reset the target's increment.
        /// </summary>
        private int? _spinIncrement;

        internal NumberIntegerPartFieldInfo() : base() { }

        [SRDescription("NumberIntegerPartField.GroupSeparator")]
        public char GroupSeparator
        {
            get
            {
                if (_groupSeparator == null)
                {
                    // Takes only the first character of the culture string, for example ',' under
                    // en-US.
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];                        
                }
                return (char)_groupSeparator;
            }
            set
            {
                // Throws when VerifyExcludeText returns false for the one-character string,
                // checked against the digits 0 to 9 and the + and - signs.
                if (!GrapeCity.Win.Text.NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                {
                    throw new ArgumentException(SR.GetString("NumberIntegerPartField.InvalidGroupSeparator"));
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

        [SRDescription("NumberIntegerPartField.GroupSizes")]
        public int[] GroupSizes
        {
            get
            {
                if (_groupSizes == null)
                {                    
                    // Returns the culture's array itself, for example {3} under en-US.
                    return Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes;
                }
                return _groupSizes;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                int[] sizes = (int[])value.Clone();
                // Each size must be 1 to 9, but the last may be 0. So {3,2,0} passes, {0,3} throws
                // at index 0, {3,10} throws at index 1, and an empty array passes because the loop
                // never runs.
                for (int i = 0; i < sizes.Length; i++)
                {
                    if (sizes[i] < 1)
                    {
                        if (!(i == sizes.Length - 1 && sizes[i] == 0))
                        {
                            throw new ArgumentException(SR.GetString("IntegerPartEntry.GroupSizes"));
                        }
                    }
                    if (sizes[i] > 9)
                    {
                        throw new ArgumentException(SR.GetString("IntegerPartEntry.GroupSizes"));
                    }
                }
                _groupSizes = value;
            }
        }
        internal bool ShouldSerializeGroupSizes()
        {
            return _groupSizes != null;
        }
        internal void ResetGroupSizes()
        {
            _groupSizes = null;
        }

        [SRDescription("NumberIntegerPartField.MinDigits")]
        [DefaultValue(0)]
        public int MinDigits
        {
            get { return _minDigits; }
            set
            {
                // MinDigits must lie in 0..MaxDigits; with MaxDigits 5, setting 6 throws.
                if (value < 0 || value > MaxDigits)
                {
                    throw new ArgumentOutOfRangeException("MinDigits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinDigits", value.ToString(), 0, MaxDigits));
                }
                _minDigits = value;
            }
        }

        [SRDescription("NumberIntegerPartField.MaxDigits")]
        public int MaxDigits
        {
            get 
            {
                if (_maxDigits == null)
                {
                    return GrapeCity.Win.Text.NumberSegments.DecimalMaxLength;
                }
                return (int)_maxDigits;
            }
            set
            {
                // MaxDigits must lie between MinDigits and DecimalMaxLength, so the two bounds can
                // never cross.
                if (value < MinDigits || value > GrapeCity.Win.Text.NumberSegments.DecimalMaxLength)
                {
                    throw new ArgumentOutOfRangeException("MaxDigits", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDigits", value.ToString(), MinDigits, GrapeCity.Win.Text.NumberSegments.DecimalMaxLength));
                }
                _maxDigits = value;
            }
        }
        internal bool ShouldSerializeMaxDigits()
        {
            return _maxDigits != null;
        }
        internal void ResetMaxDigits()
        {
            _maxDigits = null;
        }

        [SRDescription("ISpinable.SpinIncrement")]
        public int? SpinIncrement
        {
            get { return _spinIncrement; }
            set
            {
                // Null is allowed; any other value must fit an Int16, from -32768 to 32767.
                if ((value != null) && ((value < Int16.MinValue) || value > Int16.MaxValue))
                {
                    throw new ArgumentOutOfRangeException("SpinIncrement", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "SpinIncrement", value.ToString(), Int16.MinValue, Int16.MaxValue));
                }
                _spinIncrement = value;
            }
        }
        internal virtual bool ShouldSerializeSpinIncrement()
        {
            return _spinIncrement != null;
        }
        internal virtual void ResetSpinIncrement()
        {
            _spinIncrement = null;
        }
        /// <summary>
        /// Copies this info onto the field used for editing. The argument must be a
        /// NumberIntegerPartField; any other type gives null from the as-cast, and the first
        /// assignment below throws NullReferenceException.
        /// </summary>
        internal override void InitializeEditingControl(object numberIntegerPartFieldValue)
        {
            base.InitializeEditingControl(numberIntegerPartFieldValue);

            NumberIntegerPartField numberIntegerPartField = numberIntegerPartFieldValue as NumberIntegerPartField;
 
            // Only an explicitly set separator is copied; otherwise the target is reset so it
            // falls back to its own default.
            if (ShouldSerializeGroupSeparator())
            {
                numberIntegerPartField.GroupSeparator = GroupSeparator;
            }
            else
            {
                numberIntegerPartField.ResetGroupSeparator();
            }
            if (ShouldSerializeGroupSizes())
            {
                numberIntegerPartField.GroupSizes = GroupSizes;
            }
            else
            {
                numberIntegerPartField.ResetGroupSizes();
            }
            // The target is first widened to 0..DecimalMaxLength so the copied MaxDigits is not
            // tested against the target's old MinDigits, if the field checks bounds as this class
            // does. For example, a target at 5..8 receiving 2..3 would otherwise reject MaxDigits
            // 3.
            numberIntegerPartField.MinDigits = 0;
            numberIntegerPartField.MaxDigits = GrapeCity.Win.Text.NumberSegments.DecimalMaxLength;
            if (ShouldSerializeMaxDigits())
            {
                numberIntegerPartField.MaxDigits = MaxDigits;
            }
            else
            {
                numberIntegerPartField.ResetMaxDigits();
            }
            // MinDigits is copied after MaxDigits so that it is checked against the new maximum.
            numberIntegerPartField.MinDigits = MinDigits;
            // Unlike the other properties, this tests SpinIncrement directly rather than through a
            // ShouldSerialize method; a null increment resets the target.
            if (SpinIncrement != null)
            {
                numberIntegerPartField.SpinIncrement = (int)SpinIncrement;
            }
            else
            {
                numberIntegerPartField.ResetSpinIncrement();
            }
        }
        /// <summary>
        /// Makes the same copy as InitializeEditingControl, with the same widen-then-narrow digit
        /// order, onto the field used for painting; forText and isGrayScale are passed only to the
        /// base.
        /// </summary>
        internal override void InitializePaintHelper(object numberIntegerPartFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberIntegerPartFieldValue, forText, isGrayScale);

            NumberIntegerPartField numberIntegerPartField = numberIntegerPartFieldValue as NumberIntegerPartField;

            if (ShouldSerializeGroupSeparator())
            {
                numberIntegerPartField.GroupSeparator = GroupSeparator;
            }
            else
            {
                numberIntegerPartField.ResetGroupSeparator();
            }
            if (ShouldSerializeGroupSizes())
            {
                numberIntegerPartField.GroupSizes = GroupSizes;
            }
            else
            {
                numberIntegerPartField.ResetGroupSizes();
            }
            numberIntegerPartField.MinDigits = 0;
            numberIntegerPartField.MaxDigits = GrapeCity.Win.Text.NumberSegments.DecimalMaxLength;
            if (ShouldSerializeMaxDigits())
            {
                numberIntegerPartField.MaxDigits = MaxDigits;
            }
            else
            {
                numberIntegerPartField.ResetMaxDigits();
            }
            numberIntegerPartField.MinDigits = MinDigits;
            if (SpinIncrement != null)
            {
                numberIntegerPartField.SpinIncrement = (int)SpinIncrement;
            }
            else
            {
                numberIntegerPartField.ResetSpinIncrement();
            }
        }
        /// <summary>
        /// Always throws, so any NumberIntegerPartField must be created elsewhere and passed to the
        /// Initialize methods.
        /// </summary>
        internal override Field CreateEditingControlObject()
        {
            throw new NotSupportedException();
        }
    }
}
