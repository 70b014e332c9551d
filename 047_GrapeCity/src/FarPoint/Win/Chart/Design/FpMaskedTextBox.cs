/*
 * A masked text box that accepts a number of one chosen type (double by default, or float or int)
 * and, when focus validation runs, either accepts the text or puts back the last accepted value.
 * The SetMaximum, SetMinimum and SetBoundary overloads store a bound, turn on its check and pick
 * the accepted type. OnValidating then dispatches to the matching Validate method, which parses
 * the text, tests the enabled bounds and records the accepted value as LastValid. LastValid is the
 * shared state: changing it raises ValueChanged, and Value reads and writes through it.
 */
using System;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    internal class FpMaskedTextBox : MaskedTextBox
    {
        /// <summary>
        /// Text of the most recently accepted number, in the form produced by ToString of the
        /// parsed value; OnValidating copies it back into Text.
        /// </summary>
        private string lastValid;
        /// <summary>
        /// Bounds are kept separately per numeric type; each Validate method reaches only the set
        /// matching its parsed type, through overload resolution of ValidateMinBound and
        /// ValidateMaxBound.
        /// </summary>
        private double fmaximum;
        private double fminimum;
        private double dmaximum;
        private double dminimum;
        private int imaximum;
        private int iminimum;
        /// <summary>
        /// Shared by all three types: true makes a bound inclusive, false exclusive, and the latest
        /// setter call decides it for every type.
        /// </summary>
        private bool includeMax;
        private bool includeMin;
        /// <summary>
        /// Bound checks stay off until a setter enables them, so a new box accepts any number that
        /// parses.
        /// </summary>
        private bool checkMax;
        private bool checkMin;
        private Type acceptType;
        private Type AcceptType
        {
            get { return this.acceptType; }
            set { this.acceptType = value; }
        }
        public FpMaskedTextBox() 
        {
            this.ValidatingType = typeof(double);
            this.acceptType = typeof(double);

            this.checkMax = false;
            this.checkMin = false;
        }

        /// <summary>
        /// Runs the type-specific check, then forces Text to equal LastValid. Valid input is
        /// thereby normalised, e.g. "1.50" for a double becomes "1.5", while unparsable or
        /// out-of-range input reverts to the previously accepted text.
        /// </summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            if (this.acceptType == typeof(double))
            {
                this.ValidateDoubleType();
            }
            else if (this.acceptType == typeof(float))
            {
                this.ValidateFloatType();
            }
            else if (this.acceptType == typeof(int))
            {
                this.ValidateIntType();
            }
            else
            {
                // Only double, float and int are handled; SetBoundary can store any Type, and any
                // other type ends up here.
                throw new ArgumentException("type");
            }

          if (this.Text != this.LastValid)
            {
                this.Text = this.LastValid;
            }

            base.OnValidating(e);
        }

        private bool ValidateFloatType()
        {
            bool result = false;
            float val = 0;
            // float.Equals treats NaN as equal to NaN, so a parsed NaN is rejected here, which an
            // == comparison would not catch.
            if((!float.TryParse(this.Text, out val)) || val.Equals(float.NaN))
            {
                // A parse failure throws only when no value has ever been accepted; otherwise the
                // method returns false and OnValidating restores LastValid.
                if(string.IsNullOrEmpty(this.LastValid))
                {
                    throw new ArgumentException("value");
                }
            }
            else if(checkMax && !ValidateMaxBound(val))
            {
                
            }
            else if(checkMin && !ValidateMinBound(val))
            {
                
            }
            else
            {
                // Reached only when the value parses and passes each enabled bound; out-of-range
                // values return false without throwing, unlike unparsable text with no prior
                // value.
                result = true;
            }

            if (result == true)
            {
                // Stores the parsed value's own string form, which raises ValueChanged when it
                // differs from the previous text.
                this.LastValid = val.ToString();
            }

            return result;
        }

        private bool ValidateDoubleType()
        {
            bool result = false;
            double val = 0;
            // Same flow as ValidateFloatType, but the double overloads of the bound checks compare
            // against dminimum and dmaximum.
            if ((!double.TryParse(this.Text, out val)) || val.Equals(double.NaN))
            {
                if (string.IsNullOrEmpty(this.LastValid))
                {
                    throw new ArgumentException("value");
                }
            }
            else if (checkMax && !ValidateMaxBound(val))
            {

            }
            else if (checkMin && !ValidateMinBound(val))
            {

            }
            else
            {
                result = true;
            }

            if (result == true)
            {
                this.LastValid = val.ToString();
            }

            return result;
        }

        private bool ValidateIntType()
        {
            bool result = false;
            int val = 0;
            // Int parsing has no NaN case, and the int bound overloads compare against iminimum
            // and imaximum.
            if (!int.TryParse(this.Text, out val))
            {
                if (string.IsNullOrEmpty(this.LastValid))
                {
                    throw new ArgumentException("value");
                }
            }
            else if (checkMax && !ValidateMaxBound(val))
            {

            }
            else if (checkMin && !ValidateMinBound(val))
            {

            }
            else
            {
                result = true;
            }

            if (result == true)
            {
                this.LastValid = val.ToString();
            }

            return result;
        }

        public string LastValid 
        { 
            get 
            { 
                return this.lastValid; 
            } 
            set 
            {
            // Assigning an equal string raises nothing, so revalidating unchanged text fires no
            // ValueChanged.
            if (this.lastValid != value)
                {
                    this.lastValid = value;
                    this.OnChanged(EventArgs.Empty);
                } 
            } 
        }

        public event EventHandler ValueChanged;
        void OnChanged(EventArgs eventArgs) 
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, eventArgs);
            }
        }
        #region Process Closed Interval
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
        }

      

        /// <summary>
        /// Lower bound test: includeMin true accepts value &gt;= min, false requires value &gt;
        /// min. With an exclusive min of 0, 0 fails and 0.1 passes.
        /// </summary>
        private bool ValidateMinBound(double value)
        {
            if (this.includeMin)
            {
                if (value < this.dminimum)
                {
                    return false;
                }
            }
            else
            {
                if (value <= this.dminimum)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Upper bound test mirroring the lower one: with max 10, includeMax true accepts 10 and
        /// false rejects it.
        /// </summary>
        private bool ValidateMaxBound(double value)
        {
            if (this.includeMax)
            {
                if (value > this.dmaximum)
                {
                    return false;
                }
            }
            else
            {
                if (value >= this.dmaximum)
                {
                    return false;
                }
            }
            return true;
        }

        private bool ValidateMinBound(float value)
        {
            if (this.includeMin)
            {
                if (value < this.fminimum)
                {
                    return false;
                }
            }
            else
            {
                if (value <= this.fminimum)
                {
                    return false;
                }
            }
            return true;
        }
        private bool ValidateMaxBound(float value)
        {
            if (this.includeMax)
            {
                if (value > this.fmaximum)
                {
                    return false;
                }
            }
            else
            {
                if (value >= this.fmaximum)
                {
                    return false;
                }
            }
            return true;
        }

        private bool ValidateMinBound(int value)
        {
            if (this.includeMin)
            {
                if (value < this.iminimum)
                {
                    return false;
                }
            }
            else
            {
                if (value <= this.iminimum)
                {
                    return false;
                }
            }
            return true;
        }
        private bool ValidateMaxBound(int value)
        {
            if (this.includeMax)
            {
                if (value > this.imaximum)
                {
                    return false;
                }
            }
            else
            {
                if (value >= this.imaximum)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Sure

        /// <summary>
        /// Reads LastValid back as a double whatever the accepted type, so int text "5" yields 5.0.
        /// The setter writes value.ToString() straight into LastValid and Text, with no parsing or
        /// bound check.
        /// </summary>
        internal object Value
        {
            get 
            {
                return Convert.ToDouble(this.LastValid);
            }
            set 
            {
                this.LastValid = value.ToString();
                this.Text = this.LastValid;
            }
        }

        /// <summary>
        /// Each typed setter stores the bound in that type's fields, enables its check and switches
        /// the accepted type, so SetMaximum(int) followed by SetMinimum(double) leaves the box
        /// accepting double.
        /// </summary>
        internal void SetMaximum(double max, bool includeMax)
        {
            InternalSetMaximum(max, includeMax);
            AcceptType = typeof(double);
        }

        internal void SetMinimum(double min, bool includeMin)
        {
            InternalSetMinimum(min, includeMin);
            AcceptType = typeof(double);
        }

        /// <summary>
        /// Sets both bounds in one call; here the accepted type comes from the argument rather than
        /// from the overload chosen.
        /// </summary>
        internal void SetBoundary(Type type, double max, bool includeMax, double min, bool includeMin)
        {
            InternalSetMaximum(max, includeMax);
            InternalSetMinimum(min, includeMin);
            AcceptType = type;
        }

        /// <summary>
        /// Enables the minimum check; nothing in this class turns it off again.
        /// </summary>
        private void InternalSetMinimum(double min, bool includeMin)
        {
            dminimum = min;
            this.includeMin = includeMin;
            this.checkMin = true; 
        }

        private void InternalSetMaximum(double max, bool includeMax)
        {
            dmaximum = max;
            this.includeMax = includeMax;
            this.checkMax = true;
        }

        internal void SetMaximum(float max, bool includeMax)
        {
            InternalSetMaximum(max, includeMax);
            AcceptType = typeof(float);
        }

        internal void SetMinimum(float min, bool includeMin)
        {
            InternalSetMinimum(min, includeMin);
            AcceptType = typeof(float);
        }

        internal void SetBoundary(Type type, float max, bool includeMax, float min, bool includeMin)
        {
            InternalSetMaximum(max, includeMax);
            InternalSetMinimum(min, includeMin);
            AcceptType = type;
        }

        private void InternalSetMinimum(float min, bool includeMin)
        {
            fminimum = min;
            this.includeMin = includeMin;
            this.checkMin = true; 
        }

        private void InternalSetMaximum(float max, bool includeMax)
        {
            fmaximum = max;
            this.includeMax = includeMax;
            this.checkMax = true;
        }


        internal void SetMaximum(int max, bool includeMax)
        {
            InternalSetMaximum(max, includeMax);
            AcceptType = typeof(int);
        }

        internal void SetMinimum(int min, bool includeMin)
        {
            InternalSetMinimum(min, includeMin);
            AcceptType = typeof(int);
        }

        internal void SetBoundary(Type type, int max, bool includeMax, int min, bool includeMin)
        {
            InternalSetMaximum(max, includeMax);
            InternalSetMinimum(min, includeMin);
            AcceptType = type;
        }

        private void InternalSetMinimum(int min, bool includeMin)
        {
            iminimum = min;
            this.includeMin = includeMin;
            this.checkMin = true;
        }

        private void InternalSetMaximum(int max, bool includeMax)
        {
            imaximum = max;
            this.includeMax = includeMax;
            this.checkMax = true;
        }
        #endregion

    }
}
