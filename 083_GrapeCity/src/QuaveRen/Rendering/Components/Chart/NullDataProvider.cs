namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Class which works with null data provider.
	/// </summary>
	sealed internal class NullDataProvider : ISeriesDataProvider
	{
		/// <summary>
		/// Null data provider.
		/// </summary>
		public static readonly ISeriesDataProvider Instance = new NullDataProvider();

		/// <summary>
		/// Prevents creation outside of this class.
		/// </summary>
		NullDataProvider(){}

		#region ISeriesDataProvider members
		/// <summary>
		/// Stabs for counting.
		/// </summary>
		public int Count
		{
			// Always empty, so loops over this provider run zero times.
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Stabs for indexing.
		/// </summary>
		public double this[int index]
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Indicates is indexed item null.
		/// </summary>
		public bool IsEmpty(int index)
		{
			// Every index counts as empty, matching the zero count.
			return true;
		}

		/// <summary>
		/// Stabs for some optimization purposes.
		/// </summary>
		public int DataGeneration
		{
			get
			{
				// Never changes, so there is never new data to reprocess.
				return 0;
			}
		}

        public bool IsDateTime { get { return false; } }

		#endregion
	}
}
