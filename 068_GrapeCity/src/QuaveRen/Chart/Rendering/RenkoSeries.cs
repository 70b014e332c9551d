using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Fake series object used by discrete axis.
	/// </summary>
    /// <exclude />
	internal sealed class RenkoSeries : ChartSeriesBase
	{
		#region Control server code
		#region Fields
		private readonly WallStyle style;
		#endregion

		#region Constructors
		/// <summary>
        /// Initializes a new instance of the <see cref="RenkoSeries"></see> class.
		/// </summary>
		/// <param name="style">The style that supplies the step value.</param>
		/// <param name="owner">The provider of the source labels.</param>
        /// <param name="series">The values to use as a wrapped data.</param>
        public RenkoSeries(WallStyle style, IValueProvider owner, IAxisValues series) : base(owner, series)
		{
			this.style = style;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Builds the arrays of step values using the
		/// threshold step value.
		/// </summary>
		/// <param name="a">Values destination.</param>
		/// <param name="b">LabelMapping destination.</param>
		protected override void Populate(out double[] a, out int[] b)
		{
			// Make up the source values.
            IAxisValues test = (((series)));
			if (test.LastIndex < 2)
			{
				a = new double[0];
				b = new int[0];
				return;
			}

			// The style's thickness is used as the brick size; a zero thickness would make the
			// division below invalid.
			float threshold = style.Thickness;

			// Make up an <see cref="ArrayList"/> of values based on the source values.
			ArrayList list1 = new ArrayList();
            ArrayList list2 = new ArrayList();

            // Assign to identify the pointed value.
            double basevalue = test[0];

			// Setup initializing conditions.
			list1.Add( basevalue );
			list2.Add( 0 );

			double endvalue = basevalue;
            double startvalue = basevalue;

            for (int i = 1; i < test.LastIndex; i++)
			{
				double val = test[i];
				// Retrieve difference.
                double diff = val - startvalue;
                if (diff >= threshold)
				{
					// A rise of 25 with a threshold of 10 adds two bricks, at +10 and +20.
					int distance = Convert.ToInt32(Math.Floor(diff / threshold));
                    // Recalculate border.
                    for (int j = +1; j <= distance; j++)
                    {
                        startvalue += threshold;
                        list1.Add(startvalue);
						list2.Add( i );
					}
                    // After upward bricks the lower border is one brick below the new top, so a
                    // drop must clear a full brick to reverse.
                    endvalue = startvalue - threshold;
				}
				else
				{
                    diff = endvalue - val;
					if (diff >= threshold)
					{
						int distance = Convert.ToInt32(Math.Floor(diff / threshold));
                        // Recalculate border.
                        for (int j = +1; j <= distance; j++)
                        {
                            endvalue -= threshold;
                            list1.Add(endvalue);
							list2.Add( i );
						}
                        // Recalculate start
                        startvalue = endvalue + threshold;
					}
				}
			}

			// Add current int for omitting label.
			list2.Add( 0 );
			
			// Issue the values and labels.
			a = (double[])list1.ToArray(typeof(double));
			b = (int[])list2.ToArray(typeof(int));
		}

        public override object GetValue(int index)
        {
            if (LabelMapping == null || index < 0 || index >= LabelMapping.Length)
                return string.Empty;
            // Consecutive bricks from the same source index get the shared string instead of
            // repeating the label.
            if (index > 0 && index < LabelMapping.Length - 1 && LabelMapping[index] == LabelMapping[index + 1])
                return StringTable.GetString( 50108 );
            return (((owner.GetValue(LabelMapping[index]))));
        }

		#endregion
		#endregion
	}
}
