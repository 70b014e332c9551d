/*
 * One axis of a parallel plot: the field it shows, plus a value range that starts as NaN at both
 * ends and is widened by number points as they are built.
 */
using System.Linq;

namespace DataVisualization.models
{
    internal class _ParallelDimension
    {
        private _FieldDefinition __fieldDefinition;
        private double  __minimum = double.NaN;
        private double  __maximum = double.NaN;

        public _ParallelDimension(_FieldDefinition field)
        {
            this.__fieldDefinition = field;
        }
        
        public _FieldDefinition _fieldDefinition() {return this.__fieldDefinition; }

        /// <summary>
        /// With no argument, returns the current minimum. With an argument, stores the first one
        /// and returns it when it differs from the stored value; otherwise returns NaN. Extra
        /// arguments are ignored.
        /// </summary>
        public double _minimum(params double[] value)
        {
            if (value.Length == 0)
            {
                return this.__minimum;
            }
            if (this.__minimum != value.FirstOrDefault())
            {
                this.__minimum = value.FirstOrDefault();
                return value.FirstOrDefault();
            }               
            return double.NaN;
        }
        /// <summary>
        /// Same get and set behaviour as _minimum, applied to the upper end.
        /// </summary>
        public double  _maximum(params double[] value)
        {
            if (value.Length == 0)
            {
                return this.__maximum;
            }
            if (this.__maximum != value.FirstOrDefault())
            {
                this.__maximum = value.FirstOrDefault();
                return value.FirstOrDefault();
            }
            return double.NaN;
        }
        
    }
}
