/*
 * Maps ordinal values to evenly spaced positions across a numeric range, in the order the values
 * were first added.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.core;
namespace DataVisualization.models
{
    internal class _OrdinalScale : _Scale
    {
        public List<MultiType> _domains()
        {
            return ___domains;
        }

		private List<MultiType> ___domains = new List<MultiType>();
		/// <summary>
		/// Appends only values not yet present, matched the way _indexOfDomains matches them, so
		/// repeated calls keep first-seen order.
		/// </summary>
		public override _Scale _domain(List<MultiType> domains)
		{
			List<MultiType> _tmp1 = new List<MultiType>();
			foreach (MultiType domain in domains)
			{
				if (_indexOfDomains(domain) == -1)
				{
					_tmp1.Add(domain);
				}
			}
			___domains = _domains().Union(_tmp1).ToList();
			return this;
		}
		private NumberRange ___range = new NumberRange() { lower = 0, upper = 0};

		public override _Scale _range(double start, double end)
		{
			___range.lower = start;
			___range.upper = end;
			return this;
		}
		public override double _value(object obj)
		{
			if (!(obj is MultiType)) { return double.NaN; }
			MultiType domain = obj as MultiType;
			var index = _indexOfDomains(domain);
			if (domain == null || index == -1 || ___range.lower == ___range.upper) { return double.NaN; }
			double percent = 0;
			// With three values and the range 0 to 100, index 1 gives percent 0.5 and position 50,
			// and a single value sits at the middle. Unknown values and an empty range give NaN.
			if (_domains().Count == 1) { percent = 0.5; } else { percent = (index / (_domains().Count - 1)); }
			if (_reversed()) { return (___range.lower - ___range.upper) * percent + ___range.upper; }
			return (___range.upper - ___range.lower) * percent + ___range.lower;
		}

		/// <summary>
		/// Matches with == or, when both hold DateTime, by equal valueOf, so separate DateTime
		/// objects for the same instant match.
		/// </summary>
		private double _indexOfDomains(MultiType domain)
		{
			int result = -1;
			_domains().Select((o , i) => new { Value = o, Index = i }).Any(
				(obj) =>{
					if (domain == obj.Value) { result = obj.Index; return true; }
					if (obj.Value.IsType<DateTime>() && domain.IsType<DateTime>() && obj.Value.GetValue<DateTime>().valueOf() == domain.GetValue<DateTime>().valueOf()) { result = obj.Index; return true; }
					return false; 
				});
			return result;
		}
	}
}
