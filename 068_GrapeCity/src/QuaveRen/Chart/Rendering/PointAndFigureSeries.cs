using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Fake series object used by timestamp axis.
	/// </summary>
    /// <exclude />
	internal sealed class PointAndFigureSeries : ChartSeriesBase
	{
		#region Control server code
		#region Fields
		private readonly float interval;
		private readonly int divisions;
		private readonly IAxisValues coAxis;

        private IAxisValues maxValuesView;
        private double[] maxValues;
		#endregion

		#region Constructors
		/// <summary>
		/// Initialize a new instance of the <see cref="PointAndFigureSeries"/> class.
		/// </summary>
        /// <param name="style">The <see cref="GridLineStyle"/> object that supplies the interval and divisions.</param>
        /// <param name="owner">The provider of the source labels.</param>
        /// <param name="series">The <see cref="IAxisValues"/> object that represents axis data.</param>
        /// <param name="coAxis">The <see cref="IAxisValues"/> object that represents coaxial axis data.</param>
        public PointAndFigureSeries(GridLineStyle style, IValueProvider owner, IAxisValues series, IAxisValues coAxis) : base(owner, series)
		{
			this.coAxis = coAxis;
			interval = style.Interval;
			divisions = style.Divisions;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Output a holds each column's start, maxValues holds its end plus one interval, and b
		/// holds the source index where the column began.
		/// </summary>
		protected override void Populate(out double[] a, out int[] b)
        {
			// Make up the coaxial values.
            IAxisValues test = (((coAxis)));
            // Both the coaxial and main series need at least two values; otherwise all outputs,
            // including maxValues, are empty.
            if (test.LastIndex < 2 || series.LastIndex < 2)
			{
				a = new double[0];
				b = new int[0];
                maxValues = new double[0];
                return;
			}

			ArrayList arrOutputValues = new ArrayList();
			ArrayList arrOutputValuesMax = new ArrayList();
			ArrayList arrMapping = new ArrayList();

			// ePoint is the reversal distance; an interval of 2 with 3 divisions needs a move of 6
			// to start a new column.
			double ePoint = interval * divisions;
			// The first column direction comes from whether the second coaxial value rises by at
			// least one interval.
			bool startFirstIsLess = test[1] - test[0] >= interval;
			bool startFirstIsLess2 = startFirstIsLess;
			double end, start;
			int limit = 0;

			if (!startFirstIsLess)
			{
				end = test[0];
				// The start is moved down by whole intervals only; for example an interval of 2
				// and a gap of 5 moves it by 4.
				start = end - Math.Floor( (test[0] - series[0]) / interval) * interval;
			}
			else
			{
				start = series[0];
				end = start + Math.Floor( (test[1] - test[0]) / interval) * interval;
			}

			for (int i = 1; i < test.LastIndex; i++)
			{
				double cEnd = test[i];
				double cStart = series[i];

				if (!startFirstIsLess)
				{
					// make the window right
					double d = start - cStart;
					// The column extends only in whole intervals; moves smaller than one interval
					// are ignored.
					if (d >= interval)
						start -= interval * Math.Floor(d / interval);
					else
					{
						if (cEnd >= start + ePoint)
						{
							// this is a 'spike' in the start at the right region
							// so mark this as the end of our sector
							arrOutputValues.Add(start);
							arrOutputValuesMax.Add(end + interval);
							arrMapping.Add(limit);

							end = cEnd;
							start = start + interval;
							limit = i;
							startFirstIsLess = true;
						}
					}
				}
				else
				{
					// make the window left
					double d = cEnd - end;
					if (d >= interval)
						end += interval * Math.Floor(d / interval);
					else
					{
						if (cStart <= end - ePoint)
						{
							// this is a 'spike' in the start at the left region
							// so mark this as the end of our sector
							arrOutputValues.Add(start);
							arrOutputValuesMax.Add(end + interval);
							arrMapping.Add(limit);

							// The new column begins one interval past the previous end.
							end = end - interval;

							start = cStart;
							limit = i;
							startFirstIsLess = false;
						}
					}
				}
			}

			// Add the last section
			arrOutputValues.Add(start);
			arrOutputValuesMax.Add(end + interval);
			arrMapping.Add(limit);
			// A trailing zero makes the mapping one longer than the values, as in the other
			// series.
			arrMapping.Add(0);

			// When the first column ran the other way, its bounds are swapped so the first column
			// is stored in the opposite order.
			if (!startFirstIsLess2)
			{
				// We need to shift our values list
				// since on positive start values we start drawing :
				// <----Excess----Valid->

				// While here we have our stuff in this order
				// <--Valid---Excess--->

				double start2 = (double)arrOutputValues[0];
				arrOutputValues[0] = arrOutputValuesMax[0];
				arrOutputValuesMax[0] = start2;
			}

			a = (double[])arrOutputValues.ToArray(typeof(double));
			b = (int[])arrMapping.ToArray(typeof(int));

            maxValues = (((double[])arrOutputValuesMax.ToArray(typeof(double)))); 
        }

        public IAxisValues MaxValues
        {
            get
            {
                if (maxValuesView == null)
                    maxValuesView = new MaxValuesView(this);
                return (((maxValuesView)));
            }
        }

        private double[] MaxValueArray
        {
            get
            {
                if (maxValues == null)
                {
                    // Reading ValueArray runs Populate, which fills maxValues.
                    _ = ValueArray.Length;
                }
                return maxValues;
            }
        }
        #endregion

		#region Nested classes

		#region MaxValuesView
		/// <summary>
		/// Wraps the upper bounds of the <see cref="PointAndFigureSeries"/> class
		/// in order to implement impossible into the implementation values along
		/// with other missed <see cref="IAxisValues"/> members.
		/// </summary>
        private class MaxValuesView : IAxisValues
		{
			#region Fields
			private readonly PointAndFigureSeries parent;
			#endregion

			#region Methods
			#region IAxisValues Implementation
			#region Public Properties
			/// <summary>
			/// Gets the length of the values.
			/// </summary>
            public int LastIndex
			{
				get
				{
					// Assign the influent value.
                    return (((parent.MaxValueArray.Length)));
				}
			}

			/// <summary>
			/// Gets the upper bound at the specified index.
			/// </summary>
			/// <param name="index">An index of the element to retrieve.</param>
			/// <value>A <c>double</c> value.</value>
            public double this[int index]
			{
				get
				{
                    return parent.MaxValueArray[index];
                }
			}

			/// <summary>
			/// Gets the index position of an object that is the first position of information.
			/// </summary>
			/// <value>A <c>int</c> value.</value>
            public int FirstIndex
			{
				get
				{
					return 0;
				}
			}

			/// <summary>
			/// Determines whether the value at the index is missing.
			/// </summary>
			/// <param name="index">An index of the element to retrieve.</param>
			/// <returns>Always <c>false</c>.</returns>
            public bool IsVisible(int index)
			{
				return (((((false)))));
			}

            /// <summary>
            /// Determines whether the value at the index is missing.
            /// </summary>
            /// <param name="index">An index of the element to retrieve.</param>
            /// <returns>Always <c>false</c>.</returns>
            public bool IsSelected(int index)
            {
                return (((((false)))));
            }
			#endregion

			#region Per User Interface Implementation
			/// <summary>
			/// Gets a value indicating that the elements are predefined in ascending order, like timestamp.
			/// </summary>
            public bool IsSorted
			{
				get
				{
					return (((((false)))));
				}
			}
			#endregion
			#endregion
			#endregion

			#region Control server code
			#region Constructor
			/// <summary>
			/// Initialize a new instance of the <see cref="MaxValuesView"/> class.
			/// </summary>
			/// <param name="parent">The <see cref="PointAndFigureSeries"/> object that represents source data.</param>
            public MaxValuesView(PointAndFigureSeries parent) 
			{
                this.parent = parent;
			}
			#endregion
			#endregion
		}
		#endregion
		#endregion
		#endregion
	}
}
