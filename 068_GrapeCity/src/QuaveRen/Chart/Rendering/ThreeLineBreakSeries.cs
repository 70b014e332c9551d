using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Fake series object used by discrete axis.
	/// </summary>
    /// <exclude />
	internal sealed class ThreeLineBreakSeries : ChartSeriesBase
	{
		#region Local Variables
		// The number of lines in the break window.
		private readonly int lineCount;
		#endregion

		#region Control server code
		#region Constructors
		/// <summary>
        /// Initializes a new instance of the <see cref="ThreeLineBreakSeries"></see> class.
		/// </summary>
		/// <param name="lineCount">The number of lines in the break window.</param>
		/// <param name="owner">The provider of the source labels.</param>
        /// <param name="series">The values to use as a wrapped data.</param>
        public ThreeLineBreakSeries(int lineCount, IValueProvider owner, IAxisValues series) : base(owner, series)
		{
			this.lineCount = lineCount;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Each output point is a new high above the top of the last lineCount lines or a new low
		/// below their bottom; points in between are dropped.
		/// </summary>
		protected override void Populate(out double[] values, out int[] labelMapping )
		{
			// Make up the source values.
            IAxisValues test = (((series)));

			// Setup initializing conditions.
			if (test.LastIndex >= 2)
			{
        		// Make up an <see cref="ArrayList"/> of values based on the source values.
        		ArrayList list1 = new ArrayList(test.LastIndex);
                ArrayList list2 = new ArrayList(test.LastIndex);
				
                // Assign to identify the int pointed value.
				double point = test[0];
        
        		// Add the marking events.
        		list1.Add(point);

                // Setup intial int point value.
                list2.Add(0);

				// Initial direction.
				bool increasing = Math.Sign(test[1] - point) >= 0;

    			// Both windows start filled with the first value, so until they are full the
    			// comparison uses only the most recent line end.
    			WindowHelper startWindow = new WindowHelper(lineCount, point), endWindow = new WindowHelper(lineCount, point);
        		// Make up the window.
                for (int i = 1; i < test.LastIndex; i++)
        		{
        			double currentPoint = test[i];
					// Once full, the break level is the extreme over all lineCount lines; before
					// that it is the latest value only.
					double currentEnd = endWindow.IsFull ? endWindow.Start : endWindow.Pt;
					double currentStart = startWindow.IsFull ? startWindow.End : startWindow.Pt;
        
        			// Now we have all at our sites to check this data point against our current watermark values.
        			if (currentPoint > currentEnd)
        			{
        				// We know that this point is > both watermark values so we update our current
        				// watermark objects.
        				startWindow.Add(endWindow.Pt);
        				// A new high shifts the previous top into the start window, so the two
        				// windows hold the opposite ends of each line.
        				endWindow.Add(currentPoint);

						// Track the direction.
						if (!increasing)
							increasing = true;

						// Add the current int pointed value
                        list1.Add(currentPoint);
                        // Each kept value records the source index it came from so a label can be
                        // mapped back.
                        list2.Add(i);
        			}
        			else if (currentPoint < currentStart)
        			{
        				// We know that this point is < both watermark values so we update our current watermark
        				// objects.
        				endWindow.Add(startWindow.Pt);
        				startWindow.Add(currentPoint);
        
						// Track the direction.
						if (increasing)
							increasing = false;

        				// Add the current int pointed value
                        list1.Add(currentPoint);
                        list2.Add(i);
        			}
        		}

                // Add current int for omitting label.
                list2.Add(0);

    			// Assign to keep the marking events.
				values = (double[])list1.ToArray(typeof(double));
        		// Assign to keep the bounding int pointed objects.
                labelMapping = (int[])list2.ToArray(typeof(int));
			}
			else
			{
				values = new double[ 0 ];
				labelMapping = new int[ 0 ];
				return;
			}
		}
		#endregion

        /// <summary>
        /// A fixed-size sliding window of the last n line ends; Add drops the oldest entry.
        /// </summary>
        struct WindowHelper
        {
            private int n;
            private double[] buff;

            public WindowHelper(int n, double item)
            {
                this.n = 0;
                this.buff = new double[n];
                for (int i = 0; i < this.buff.Length; i++)
                    this.buff[i] = item;
            }

            /// <summary>
            /// Example with n = 3 holding [1,2,3]: Add(4) gives [2,3,4], and the count stops at 3.
            /// </summary>
            public void Add(double item)
            {
                int i, count = this.buff.Length;
                if (this.n < count)
                    this.n++;
                for (i = 0; i < this.buff.Length - 1; i++)
                    this.buff[i] = this.buff[i + 1];
                this.buff[this.buff.Length - 1] = item;
            }

            /// <summary>
            /// Despite the name Start, this returns the largest value in the window.
            /// </summary>
            public double Start
            {
                get
                {
                    double minValue = this.buff[0];
                    for (int i = 1; i < this.buff.Length; i++)
                        minValue = Math.Max(minValue, this.buff[i]);
                    return minValue;
				}
            }

            /// <summary>
            /// Despite the name End, this returns the smallest value in the window.
            /// </summary>
            public double End
            {
                get
                {
                    double maxValue = this.buff[0];
                    for (int i = 1; i < this.buff.Length; i++)
                        maxValue = Math.Min(maxValue, this.buff[i]);
                    return maxValue;
				}
            }

            public double Pt
            {
                get { return this.buff[this.buff.Length - 1]; }
            }

            public bool IsFull
            {
                // True after n calls to Add; the constructor's seeding does not count.
                get { return this.n == this.buff.Length; }
            }
        }
		#endregion
	}
}
