namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Fake series object used by discrete axis.
	/// </summary>
    internal abstract class ChartSeriesBase : IValueProvider
	{
		#region Control server code
		#region Fields
		/// <summary>
        /// The source values.
		/// </summary>
        protected readonly IAxisValues series;
        
        /// <summary>
		/// The provider that supplies the labels of the source values.
		/// </summary>
        protected readonly IValueProvider owner;

        /// <summary>
        /// Both views below are created lazily on first access and then reused for the life of the
        /// series.
        /// </summary>
        private IAxisValues values;
        private IAxisValues categories;
        /// <summary>
        /// valueArray and labelMapping are filled together by a single Populate call; a null
        /// valueArray means neither has been computed yet.
        /// </summary>
        private double[] valueArray;
        private int[] labelMapping;
		#endregion

		#region Constructors
		/// <summary>
        /// Initializes a new instance of the <see cref="ChartSeriesBase"/> class.
		/// </summary>
        /// <param name="owner">The provider of the source labels.</param>
        /// <param name="series">The values to use as a wrapped data.</param>
        public ChartSeriesBase(IValueProvider owner, IAxisValues series)
		{
            this.series = series;
            this.owner = owner;
		}
		#endregion

		#region Properties
        /// <summary>
        /// Gets the values for the vertical coordinate of the <see cref="ChartSeriesBase"/> object.
        /// </summary>
        public IAxisValues Values
		{
			get
			{
				// The view is built once; later reads return the same instance.
				return values ?? (values = CreateValues());
			}
		}

        /// <summary>
        /// Gets the categories for the horizontal coordinate of the <see cref="ChartSeriesBase"/> object.
        /// </summary>
        public IAxisValues Categories
		{
			get
			{
				return categories ?? (categories = CreateCategories());
			}
		}

        /// <summary>
        /// Gets the provider of the values.
        /// </summary>
        /// <value>Always returns the current instance.</value>
        public IValueProvider Provider
        {
            get { return this; }
        }

		/// <summary>
		/// Gets the calculated values of the series.
		/// </summary>
		/// <value>Array of <c>double</c> values.</value>
        protected double[] ValueArray
		{
			get
			{
				// Populate runs at most once; its results are cached and never recomputed, so
				// later changes to the source values are not reflected.
				if (valueArray == null)
					Populate(out valueArray, out labelMapping);
				return valueArray;
			}
		}

		/// <summary>
        /// Gets <c>int[]</c> class which maps values to categories.
		/// </summary>
		/// <value>Array of <c>int</c> values.</value>
		/// <remarks>
        /// This is a mapping from the fake series to the original points series, 
		/// used to get the string value matching
		/// a certain point in this series. This was done this way due since you
		/// always need to have one to many relationships to get the string 
		/// label when you are using stacked charts, percent charts etc.
		/// </remarks>
        protected int[] LabelMapping
		{
			get
			{
				// Reading ValueArray forces Populate, which fills labelMapping as a side effect.
				if (labelMapping == null)
				{
					// Calc values to calc label mapping.
                    _ = ValueArray.Length;
				}
				return labelMapping;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Calculates the values and the label mapping of the series.
		/// </summary>
		/// <param name="values">Values destination.</param>
		/// <param name="labelMapping">LabelMapping destination.</param>
        protected abstract void Populate(out double[] values, out int[] labelMapping);

		protected virtual IAxisValues CreateValues()
        {
            return new ValuesView(this);
        }

		protected virtual IAxisValues CreateCategories()
		{
            return new MappingView(this);
        }

		/// <summary>
		/// Gets the string value of a data in a specified index.
		/// </summary>
		/// <param name="index">The index of the data to get.</param>
		/// <returns>The string value equal to the value of the original point series.</returns>
        public virtual object GetValue(int index)
        {
            int[] mapping = LabelMapping;
            // Indexes outside the mapping fall back to the index itself as text, so a lookup by
            // position never throws.
            if (mapping != null && index >= 0 && index < LabelMapping.Length)
                return owner.GetValue(LabelMapping[index]);
            return index.ToString();
        }
		#endregion

		#region Nested classes

		#region ValuesView
		/// <summary>
        /// Wraps the calculated values of the <see cref="ChartSeriesBase"/> class
		/// in order to implement impossible into the implementation values along
		/// with other missed <see cref="IAxisValues"/> members.
		/// </summary>
        private class ValuesView : IAxisValues
		{
			#region Fields
			private readonly ChartSeriesBase parent;
			#endregion

			#region Constructors
			public ValuesView(ChartSeriesBase parent)
			{
				this.parent = parent;
			}
			#endregion

			#region Properties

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
                    return (((parent.ValueArray.Length)));
				}
			}

			/// <summary>
			/// Gets an item at the specified index.
			/// </summary>
			/// <param name="index">An index of the element to retrieve.</param>
			/// <value>A <c>double</c> value retrieved from the <c>Values</c> array.</value>
            public double this[int index]
			{
				get
				{
					return parent.ValueArray[index];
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
            /// Gets a value indicating whether the elements are predefined in ascending order, like timestamp.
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
		}
		#endregion

		#region MappingView
		/// <summary>
        /// Wraps the label mapping of the <see cref="ChartSeriesBase"/> class
		/// in order to implement impossible into the implementation values along
		/// with other missed <see cref="IAxisValues"/> members.
		/// </summary>
        private class MappingView : IAxisValues
		{
			#region Fields
			private readonly ChartSeriesBase parent;
			#endregion

			#region Constructors
			public MappingView(ChartSeriesBase parent)
			{
				this.parent = parent;
			}
			#endregion

			#region Properties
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
                    return (((parent.ValueArray.Length)));
				}
			}

			/// <summary>
			/// Gets an index value for the strings displayed.
			/// </summary>
			/// <param name="index">An index of the element to retrieve.</param>
			/// <value>A <c>int</c> value.</value>
            public double this[int index]
			{
                get
                {
                    // Returns the source index a calculated point came from, used as the category
                    // position.
                    return (((((parent.LabelMapping[index])))));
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
		}
		#endregion
		#endregion
		#endregion
	}
}
