/*
 * Supplies the arithmetic sequence start, start + step, and so on, with a count set by end; a zero
 * step is rejected.
 */
using System;

namespace GrapeCity.QuaveRen.Chart
{
	internal sealed class SequenceDataProvider : DataProvider
	{
		private double _start;
		private double _end;
		private double _step;

		private SequenceDataProvider()
			: base()
		{
			// nobody needs it
		}

		public SequenceDataProvider(double start, double end, double step)
			: base()
		{
			if (step == 0)
			{
				throw new ArgumentException("value shouldn't be equal to 0", "step");
			}
			_start = start;
			_end = end;
			_step = step;
		}

		public int Count
		{
			get
			{
				// For 0 to 10 by 3, 3.33 truncates to 3, giving 4 values. A ratio within 1e-9 of
				// an integer is snapped first, so floating-point error cannot drop the last value.
				double steps = (_end - _start) / _step;
				double nearest = Math.Round(steps);
				if (Math.Abs(steps - nearest) < 1e-9)
				{
					steps = nearest;
				}
				return 1 + (int)steps;
			}
		}

		public object this[int index]
		{
			get { return _start + _step * index; }
		}
	}
}
