using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// Created as the 'template' constant object of the empty values.
    /// Used to avoid unnecessary object creation. No nested classes.
    /// </summary>
    /// <exclude />
	internal sealed class NullSeries : IAxisValues
	{
		#region Runtime Service
		#region Methods
		#region Constructors
		/// <summary>
		/// The private constructor makes Instance the only object of this type.
		/// </summary>
		private NullSeries()
		{
		}
		#endregion
		#endregion
		#endregion

		#region Control server code
		#region Fields
		/// <summary>
		/// Object instance of the <see cref="NullSeries"/> class. This class uses the 
		/// template constant pattern.
		/// </summary>
        public static readonly IAxisValues Instance = new NullSeries();
		#endregion

		#region Public methods
		#region Public Properties
		/// <summary>
		/// Gets the length of the values.
		/// </summary>
        public int LastIndex
		{
			// Zero length makes every series built on this one produce empty output.
			get
			{
				return 0;
			}
		}
						
		/// <summary>
		/// Gets the values of the <see cref="NullSeries"/>.
		/// </summary>
		/// <param name="index">An index of the element to retrieve.</param>
		/// <value>A <c>double</c> value.</value>
		/// <remarks>
		/// Always gets 0.
		/// </remarks>
        public double this[int index]
		{
			get
			{
				return 0;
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
        /// <returns>Always <c>true</c>.</returns>
        public bool IsVisible(int index)
        {
            // Unlike the calculated views, this returns true for every index.
            return true;
        }

        /// <summary>
        /// Determines whether the value at the index is missing.
        /// </summary>
        /// <param name="index">An index of the element to retrieve.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool IsSelected(int index)
        {
            return true;
        }

        /// <summary>
        /// Gets a value indicating that the elements are predefined in ascending order, like timestamp.
        /// </summary>
        public bool IsSorted
		{
			get
			{
				return false;
			}
		}
		#endregion
		#endregion
		#endregion
	}
}
