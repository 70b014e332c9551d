/*
 * Validates a control's text by comparing it with a fixed string using one of several operators.
 * ComparedOperator picks the test and ComparisonType sets the culture and case rules, and both
 * setters reject values outside their enums. Validate reads the target's text on each call. Empty
 * or null text always passes, so this item on its own never rejects a blank entry.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// 文字列を比較するバリデータです。
    /// </summary>
    internal class CompareString : Validator<Control>.ValidateItem
    {
        public CompareString()
        {
            // Starts as an empty string rather than null, so a fresh validator compares against
            // "".
            this.ComparedString = "";
        }

        private CompareStringOperator _comparedOperator;

        /// <summary>
        /// 比較に使用する演算子です。
        /// </summary>
        [DefaultValue(CompareStringOperator.Equals)]
        [SRDescription("Validator.ValidateItem.CompareString.ComparedOperator")]
        public CompareStringOperator ComparedOperator
        {
            get
            {
                return this._comparedOperator;
            }
            set
            {
                if (!Enum.IsDefined(typeof(CompareStringOperator), value))
                {
                    throw new InvalidEnumArgumentException("ComparedOperator", (int)value, typeof(CompareStringOperator));
                }
                this._comparedOperator = value;
            }
        }

        /// <summary>
        /// 入力する文字列を返します。 既定値は空文字列です。
        /// </summary>
        [DefaultValue("")]
        [SRDescription("Validator.ValidateItem.CompareString.ComparedString")]
        public string ComparedString { get; set; }

        /// <summary>
        /// The field's zero value is StringComparison.CurrentCulture, which matches the declared
        /// default.
        /// </summary>
        private StringComparison _comparisonType;

        /// <summary>
        /// 比較に使用する文字比較の規則です。
        /// </summary>
        [DefaultValue(StringComparison.CurrentCulture)]
        [SRDescription("Validator.ValidateItem.CompareString.ComparisonType")]
        public StringComparison ComparisonType
        {
            get
            {
                return this._comparisonType;
            }
            set
            {
                if (!Enum.IsDefined(typeof(StringComparison), value))
                {
                    throw new InvalidEnumArgumentException("ComparisonType", (int)value, typeof(StringComparison));
                }
                this._comparisonType = value;
            }
        }

        protected override bool Validate()
        {
            this.CheckTarget();

            // Blank text skips the switch and reaches the final return true.
            if (!string.IsNullOrEmpty(this.Target.Text))
            {
                switch (this.ComparedOperator)
                {
                    case CompareStringOperator.Equals:
                        // Example: with OrdinalIgnoreCase, "ABC" equals "abc" and passes; with
                        // CurrentCulture the case differs and it fails.
                        return this.Target.Text.Equals(this.ComparedString, this.ComparisonType);
                    case CompareStringOperator.NotEquals:
                        return !this.Target.Text.Equals(this.ComparedString, this.ComparisonType);
                    case CompareStringOperator.Contains:
                        // Uses the one-argument overload, which compares ordinally and
                        // case-sensitively, so ComparisonType has no effect on Contains.
                        return this.Target.Text.Contains(this.ComparedString);
                    case CompareStringOperator.StartsWith:
                        // Example: StartsWith with OrdinalIgnoreCase passes "Abcdef" against "aB".
                        return this.Target.Text.StartsWith(this.ComparedString, this.ComparisonType);
                    case CompareStringOperator.EndsWith:
                        return this.Target.Text.EndsWith(this.ComparedString, this.ComparisonType);
                }
            }
            // Reached for blank text and for any operator value that the switch does not list.
            return true;
        }

        internal override String GetDefaultInvalidMessage()
        {
            return SR.GetString("CompareString.DefaultInvalidMessage");
        }
    }
}
