/*
 * Holds a numeric axis minimum and maximum, defaulting to 0 and 1, with value equality.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class AxisScaleRange
    {
        public AxisScaleRange()
        {
            this.Minimum = 0;
            this.Maximum = 1;
        }
        public double Minimum {
			get;
            set;
		}
		public double Maximum {
			get;
            set;
		}
        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }
            if(obj is AxisScaleRange)
            {
                AxisScaleRange range = (AxisScaleRange)obj;
                // Compares with exact double equality, so 0.1+0.2 and 0.3 count as different.
                return range.Maximum == this.Maximum && range.Minimum == this.Minimum;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Equal ranges give equal hashes; the product is unchecked, so overflow cannot throw
            // here.
            return Minimum.GetHashCode() * Maximum.GetHashCode();
        }
    }
}
