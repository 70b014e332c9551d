namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// The series values of a series adapter without a data provider: no points (written from its
	/// caller, SeriesDataAdapter, which stands it in for a missing provider).
	/// </summary>
	internal sealed class EmptyDataSeries : SeriesValues
	{
		public static readonly EmptyDataSeries Instance = new EmptyDataSeries();

		private EmptyDataSeries()
		{
		}

		public int DataGeneration => 0;

		public int Count => 0;

		public double this[int index] => throw new System.ArgumentOutOfRangeException(nameof(index));

		public bool IsEmpty(int index) => true;

		public bool IsDateTime => false;
	}
}
