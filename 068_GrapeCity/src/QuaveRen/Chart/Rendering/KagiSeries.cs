/*
 * Reduces a source series to the turning points of a reversal chart. A point is recorded only when
 * the values move against the current direction by at least the ReversalStyle amount, which is
 * either fixed or a percentage. Populate requires two values, CheckValues then picks the starting
 * direction, and BuildValueArraysThreshold walks the series.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Represents the fake series used to calculate axis steps/labels.
	/// </summary>
    /// <exclude />
	internal sealed class KagiSeries : ChartSeriesBase
	{
		private readonly ReversalStyle source;

		/// <summary>
		/// Creates an instance of <see cref="KagiSeries"/>
		/// given a <see cref="ReversalStyle"/> and the source values.
		/// </summary>
		/// <param name="t">ReversalStyle to use.</param>
		/// <param name="owner">The provider of the source labels.</param>
		/// <param name="series">The source values to use.</param>
        public KagiSeries(ReversalStyle t, IValueProvider owner, IAxisValues series) : base(owner, series)
		{
			source = t;
		}

		protected override void Populate( out double[] values, out int[] labelMapping )
		{
            IAxisValues test = (((this.series)));
			// Fewer than two source values give empty values and an empty mapping.
			if ( test.LastIndex < 2 )
			{
				values = new double[0];
				labelMapping = new int[0];
				return;
			}

			bool thresholdByValues;
			// If no value ever moves the threshold away from the first one, there is no starting
			// direction and the output is empty too.
			if ( !CheckValues( out thresholdByValues ) )
			{
				values = new double[0];
				labelMapping = new int[0];
				return;
			}

			// Add the values in and add them with labelmappings.
			BuildValueArraysThreshold( thresholdByValues, out values, out labelMapping );
		}

		/// <summary>
		/// Finds the first value at least the threshold away from test[0]: a drop returns falling
		/// (false) and a rise returns rising (true). With Percentage the threshold is that share of
		/// the first value. For example, a first value of 200 and Amount 5 give 10, so 189 means
		/// falling and 211 means rising.
		/// </summary>
		private bool CheckValues( out bool thresholdByValues )
		{
			thresholdByValues = false;
            IAxisValues test = (((this.series)));
			if ( test.LastIndex < 2 )
			{
                return false;
			}
			double bv = test[0];

			double t = this.source.Amount;
			
			if ( this.source.AmountType == ReversalStyle.ReversalAmountType.Percentage )
			{
				t = bv * this.source.Amount / 100;
			}

			for ( int i = 0; i < test.LastIndex; i++ )
			{
				double val = test[i];
				if ( val <= bv - t )
				{
					thresholdByValues = false;
                    return true;
				}
				else if ( val >= bv + t )
				{
					thresholdByValues = true;
                    return true;
				}
			}
            return false;
		}

		/// <summary>
		/// A true flag means rising. With a fixed amount of 10 and values 100, 115, 110, 98, 120:
		/// 115 extends the rise, 110 is within 10 and skipped, and 98 records 115 and flips to
		/// falling. Then 120 records 98, and the leftover 120 is appended. Values become 100, 115,
		/// 98, 120 and the mapping 0, 1, 3, 4, 0.
		/// </summary>
		private void BuildValueArraysThreshold( 
            bool thresholdByValues, 
            out double[] values, 
            out int[] labelMapping )
		{
            IAxisValues test = (((this.series)));
			double global = this.source.Amount;
			ArrayList list1 = new ArrayList();
            ArrayList list2 = new ArrayList();
			double basevalue = test[0]; // base value
			list1.Add( basevalue );
			list2.Add( 0 );

			double endvalue = basevalue;
			int labelvalue = 0;

			for ( int i = 1; i < test.LastIndex; i++ )
			{
				double val = test[i];
				double seriesThreshold = global;

				// With Percentage the threshold follows the current run's extreme rather than the
				// first value.
				if ( this.source.AmountType == ReversalStyle.ReversalAmountType.Percentage )
				{
					seriesThreshold = global = endvalue * this.source.Amount / 100;
				}

				if ( thresholdByValues )
				{
					// A pullback of exactly the threshold is still ignored. Only a move strictly
					// beyond it records the previous extreme and flips direction; any other value
					// extends the run.
					if ( endvalue - seriesThreshold <= val && val <= endvalue )
					{
						continue;
					}
					
					if ( val <= endvalue - seriesThreshold )
					{
						list1.Add( endvalue );
						list2.Add( labelvalue );
						thresholdByValues = false;
					}
				}
				else
				{
					if ( endvalue < val && val <= endvalue + seriesThreshold )
					{
						continue;
					}
					
					if ( val >= endvalue + seriesThreshold )
					{
						list1.Add( endvalue );
						list2.Add( labelvalue );
						thresholdByValues = true;
					}
				}

				// endvalue and labelvalue track the latest extreme of the current run and its
				// source index.
				endvalue = val;
				labelvalue = i;
			}

			// Appends the final run's extreme unless it equals the last recorded value.
			if ( (double)list1[ list1.Count - 1 ] != endvalue )
			{
				// We have stuff left over.
				// Add it to the end dude.
				list1.Add( endvalue );
				list2.Add( labelvalue );
			}

            // This trailing 0 makes the mapping one entry longer than the values.
            list2.Add( 0 );

			values = (double[])list1.ToArray( typeof(double) );
			labelMapping = (int[])list2.ToArray( typeof(int) );
		}
	}
}
