/*
 * Base for scales that map domain values to numeric positions within a range; subclasses supply
 * the mapping, and this class holds a shared reversed flag.
 */
using System.Collections.Generic;
using System.Linq;
namespace DataVisualization.models
{
	internal abstract class _Scale
	{
		public abstract _Scale _domain(List<MultiType> domains);

		public abstract _Scale _range(double start, double end);

		public abstract double _value(object value);

		private bool ___reversed = false;
		public bool _reversed(params bool[] value)
        {
            if (value.Length == 0) { return ___reversed; }
            if (___reversed != value.FirstOrDefault())
            {
				___reversed = value.FirstOrDefault();
            }
			return value.FirstOrDefault();
		}
    }
}
