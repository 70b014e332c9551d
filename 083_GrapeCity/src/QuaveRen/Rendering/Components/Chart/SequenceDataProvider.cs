using System;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Provider which sequence data.
	/// </summary>
	sealed internal class SequenceDataProvider : ISeriesDataProvider
	{
		/// <summary>
		/// Minimal value.
		/// </summary>
		private double minValue;
		/// <summary>
		/// Maximal value.
		/// </summary>
		private double maxValue;
		/// <summary>
		/// Delta between values.
		/// </summary>
		private double delta;

		/// <summary>
		/// Make sequence data.
		/// </summary>
		/// <param name="delta">Delta between values.</param>
        /// <exception cref="ArgumentException">Throws when Delta = 0.</exception>
		public SequenceDataProvider(double minValue, double maxValue, double delta)
		{
			// A zero delta would divide by zero in Count and make every item equal.
			if( delta == 0 )
                throw new ArgumentException("delta shouldn't be equal to 0", "delta");
			this.minValue	= minValue;
			this.maxValue	= maxValue;
			this.delta		= delta;
		}

        /// <summary>
        /// Make sequence data.
        /// </summary>
        public SequenceDataProvider(double minValue, double maxValue)
            : this(minValue, maxValue, 1)
        {
        }
		#region ISeriesDataProvider implemetation
		/// <summary>
		/// Gets count of data.
		/// </summary>
		public int Count 
		{
			get 
			{
				// Truncates, so the last item never passes maxValue: min 0, max 10, delta 3 gives
				// 1 + 3 = 4 items, 0, 3, 6, 9. With max below min and a positive delta the count
				// can be zero or negative.
				return  1 + (int)((maxValue - minValue)/delta);
			}
		}

		/// <summary>
		/// Gets data by index.
		/// </summary>
		/// <param name="index">Item index.</param>
		/// <returns>Data at index location.</returns>
		public double this[int index] 
		{
			get 
			{
				// Computed on demand; the index is not range-checked, so items past Count are
				// simply extrapolated.
				return minValue + delta * index;
			}			
		}

		/// <summary>
		/// Stab for optimization
		/// </summary>
		public int DataGeneration
		{
			get
			{
				return 0;
			}
		}
        
        /// <summary>
        /// Always returns false
        /// </summary>
        public bool IsEmpty(int index)
        {
            // Generated values are never empty, at any index.
            return false;
        }

        public bool IsDateTime { get { return false; } }
		#endregion
	}
}
