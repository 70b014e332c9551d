/*
 * Exposes a numeric field under a bin transform alias and turns its range into bin boundaries.
 * Range, extraction, comparison and numeric conversion go to the wrapped _NumberFieldInfo, so
 * setting a bound here also sets it on the source. _toSteps reads the option's bin setting. It
 * then builds either explicit boundaries from _BinOption.steps or about four automatic ticks from
 * _NumberTicksGenerator over the source range.
 */
using DataVisualization.core;
using DataVisualization.options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _BinNumberFieldInfo: _FieldInfo
	{
        private _NumberFieldInfo ___field;

		private IBinTransformOption ___option;

        private static DoubleComparer _DoubleComparer = new DoubleComparer();

        /// <summary>
        /// Orders doubles ascending; NaN is neither greater nor less than any value, so it compares
        /// equal to every value.
        /// </summary>
        private class DoubleComparer : IComparer<double>
		{
			public int Compare(double a, double b)
			{
				if (a > b)
				{
					return 1;
				}
				else if (a < b)
				{
					return -1;
				}
				return 0;
			}
		}

		public _BinNumberFieldInfo(IBinTransformOption option, _NumberFieldInfo field) 
			: base(option.asas, field._type) 
		{

			___option = option;

			___field = field;
		}

        public override List<MultiType> _values
		{

			get{

				return ___field._values.Select( p => new MultiType(p)).ToList();
			}

		}

		public static _BinNumberFieldInfo _parse(IBinTransformOption option, Dictionary<string,_FieldInfo> fields)
		{
			if (option.field == null)
			{
				return null;
			}

			// Only the alias and field name are checked here; unlike the date bin, no bin setting
			// is required.
			if (option.asas != null && option.asas.Length > 0 &&
				option.field != null && option.field.Length > 0)
			{
				// The name must be a key of fields, since the dictionary indexer throws for a
				// missing key.
				_FieldInfo field = fields[option.field];
				if (field != null && field is _NumberFieldInfo)
				{

					return new _BinNumberFieldInfo(option, field as _NumberFieldInfo);
				}
			}

			return null;
		}

        public override double _minimum(params double[] value)
		{
			// With no argument, this reads the source field's stored minimum, which is NaN until
			// set; with an argument, it stores the first value on the source field and returns it.
			if (value.Length == 0) 
			{
				return _originalField()._minimum();
			}
 
            _originalField()._minimum(value.FirstOrDefault());

			return value.FirstOrDefault();
		}

        public override double _maximum(params double[] value)
		{
			if (value.Length == 0) 
			{
				return _originalField()._maximum();
			}
 
            _originalField()._maximum(value.FirstOrDefault());

			return value.FirstOrDefault();
		}

		public IBinTransformOption _option()
		{
			return ___option;
		}

		public _NumberFieldInfo _originalField()
		{
			return ___field;
		}

        public override MultiType _toItem(List<object> items)
		{
			return new MultiType(___field._toItem( items ) );
		}

        public override double _compare(object a, object b)
		{
			return ___field._compare(a, b);
		}

        public override double? _toValue(List<object> items)
		{
			return ___field._toValue(items);
		}

        public List<double> _toSteps(double minimum,double maximum)
		{
			MultiType step = _option().bin;

            // A bool bin, or a non-object bin that converts to true, asks for about four automatic ticks.
            if (step.IsType<bool>() || (!step.IsType<_BinOption>() && Convert.ToBoolean(step)))
            {
                return _createStepsAutomatically( _minimum(), _maximum(), 4 );
            }
            else if ( step.IsType<_BinOption>() )
            {
                List<double> steps = step.GetValue<_BinOption>().steps;

                if ( steps != null && steps.Count() > 0 )
                {
                    return _createStepsByStepsOption( _minimum(), _maximum(), steps );
                }
                else
                {
                    return _createStepsAutomatically( _minimum(), _maximum(), 4 );
                }
            }

			return new List<double>();
		}

		public override bool _equals(_FieldInfo obj)
		{
            if (obj is _BinNumberFieldInfo info)
			{
				if (___field._equals(info.___field) && _name == info._name)
				{
					return true;
				}
			}

			return false;
		}

        private List<double> _createStepsByStepsOption(double minimum,double maximum,List<double> steps)
        {
            List<double> array = new List<double>();

            // A union with an empty list removes duplicate steps before sorting.
            List<double> array2 = new List<double>().Union( steps ).ToList();

            array2.Sort(_DoubleComparer);

            // Boundaries start at the minimum and keep only steps strictly above the last kept
            // one, so steps at or below the minimum are dropped and the list only increases.
            // Example: minimum 0, maximum 100 and steps [50, 20, 20, -5] give [0, 20, 50], and
            // then 100 is appended.
            double minValue = minimum;

            array.Add(minimum);

            foreach (double num in array2)
            {
                if (num > minValue)
                {
                    array.Add(num);
                    minValue = num;
                }
            }

            // The maximum closes the list only when the last boundary lies below it. Steps [20,
            // 150] with maximum 100 give [0, 20, 150], with no 100.
            if (minValue < maximum)
            {
                array.Add(maximum);
            }

            return array;
        }

        private List<double> _createStepsAutomatically(double minimum, double maximum, double count = 4)
        {
            _NumberTicksGenerator niceNumber = new _NumberTicksGenerator(minimum, maximum, true, count);

            return niceNumber._ticks();
        }
    }
}
