/*
 * Numeric up-down that can show its value with a trailing percent sign and keeps lastValue as the
 * last in-range number entered. Assigned text, typing and validation all go through ValidateInput,
 * which strips the sign, parses a decimal, accepts it only within Minimum and Maximum, then pushes
 * lastValue into Value. The displayed text is always rebuilt from lastValue.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    internal class FpNumericUpDown : NumericUpDown
    {
        #region Percentage Capabilities

        #region Variables

        private decimal lastValue = -10;
        private bool usePercentage = false;

        #endregion

        #region Properties

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Any assigned text is validated first and then replaced by the formatted
                // lastValue, so "500" with Maximum 100 leaves the previous value displayed.
                ValidateInput(value);
                base.Text = DisplayText;
            }
        }

        private string DisplayText
        {
            get
            {
                if (usePercentage)
                {
                    return lastValue.ToString() + "%";
                }
                else
                {
                    return lastValue.ToString();
                }
            }
        }

        public bool UsePercentage
        {
            get
            {
                return usePercentage;
            }
            set
            {
                if (value != usePercentage)
                {
                    usePercentage = value;
                    // Outside design mode the new format appears only when Text is next rebuilt.
                    if (this.DesignMode)
                    {
                        this.Text = DisplayText;
                        this.Invalidate();
                    }
                }
            }
        }

        #endregion

        #region Methods

        private string ParseText(string value)
        {
            // With percentage on, "50 %" becomes "50"; with it off the sign stays and the later
            // decimal parse fails.
            if (usePercentage && value.Contains("%"))
            {
                value = value.Replace("%", string.Empty).Trim();
            }
            return value;
        }

        #endregion

        #region Events Override

        protected override void OnValidating(CancelEventArgs e)
        {
            string text = ParseText(this.Text);
            if (!ValidateInput(text))
            {
                this.Text = DisplayText;
            }
            this.Value = lastValue;
            base.OnValidating(e);
        }

        protected override void OnTextBoxTextChanged(object source, EventArgs e)
        {
            // Each edit re-parses the box, so an in-range entry updates lastValue and Value
            // immediately.
            ValidateInput(this.Text);
        }

        #endregion

        #region Methods

        protected bool ValidateInput(string input)
        {
            bool isValid = false;
            string stringValue = ParseText(input);
            decimal newValue;
            if (decimal.TryParse(stringValue, out newValue))
            {
                // Both limits are inclusive: with Minimum 0 and Maximum 100, both 0 and 100 are
                // accepted.
                if ((newValue >= this.Minimum) && (newValue <= this.Maximum))
                {
                    //value is correct
                    lastValue = newValue;
                    isValid = true;
                }
            }
            this.Value = lastValue;
            return isValid;
        }

        /// <summary>
        /// Clamps into the range: with Minimum 0 and Maximum 100, 120 gives 100 and -5 gives 0.
        /// </summary>
        private decimal Constrain(decimal value)
        {
            if (value < this.Minimum)
            {
                value = this.Minimum;
            }
            if (value > this.Maximum)
            {
                value = this.Maximum;
            }
            return value;
        }

        #endregion

        #endregion
    }
}
