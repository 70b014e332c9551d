namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Generated series values from a start to an end value in steps of one, never empty (written
	/// from its callers, the X values of category-based series: 0.5, 1.5, ... up to count - 0.5).
	/// </summary>
	internal sealed class LinearRange : SeriesValues
	{
		private readonly double _start;
		private readonly double _end;

		public LinearRange(double start, double end)
		{
			_start = start;
			_end = end;
		}

		public int DataGeneration => 0;

		/// <summary>The values that do not pass the end value; none when the end is below the start.</summary>
		public int Count => _end < _start ? 0 : 1 + (int)(_end - _start);

		public double this[int index] => _start + index;

		public bool IsEmpty(int index) => false;

		public bool IsDateTime => false;
	}
}
