using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// <para>This class represents a range of evenly spaced values.</para>
	/// </summary>
    /// <exclude />
    internal sealed class ValueRange : IAxisValues
	{
		#region Runtime Service
		#region Methods
		#region Constructors
		/// <summary>
		/// Initialize a new instance of the <see cref="ValueRange"/> class.
		/// </summary>
		/// <param name="from">The initial value.</param>
		/// <param name="through">The final value.</param>
		/// <param name="step">The step distance.</param>
		/// <exception cref="ArgumentException">
		/// Step distance is zero.
		/// </exception>
		public ValueRange(double from, double through, double step)
		{
			// A zero step would divide by zero in the length calculation.
			if (step == 0)
                throw new ArgumentException( StringTable.GetString( 50005 ), StringTable.GetString( 50039 ) );
			this.from = from;
			this.through = through;
			this.step = step;
			// Partial steps are truncated; a range from 0 through 10 in steps of 3 gives 4 values:
			// 0, 3, 6 and 9.
			this.length = 1 + (int)((this.through - this.from) / this.step);
		}

		/// <summary>
		/// Initialize a new instance of the <see cref="ValueRange"/> class.
		/// </summary>
		/// <param name="from">The initial value.</param>
		/// <param name="through">The final value.</param>
		public ValueRange(double from, double through) : this(from, through, 1.0)
		{
		}
		#endregion

		#region Private variables
		/// <summary>
		/// The initial value.
		/// </summary>
        private readonly double from;

		/// <summary>
		/// The final value.
		/// </summary>
        private readonly double through;

		/// <summary>
		/// The step distance.
		/// </summary>
        private readonly double step;

		/// <summary>
		/// The length of the collection.
		/// </summary>
        private readonly int length;
		#endregion
		#endregion
		#endregion

		#region Control server code
		#region Public methods
		#region Public Properties

		/// <summary>
		/// Gets the length of the values.
		/// </summary>
        public int LastIndex
		{
			get
			{
				return this.length;
			}
		}
						
		/// <summary>
		/// Gets the values of the <see cref="ValueRange"/>.
		/// </summary>
		/// <param name="index">An index of the element to retrieve.</param>
		/// <value>A <c>double</c> value.</value>
        public double this[int index]
		{
			get
			{
				// The value is computed and not range checked, so indexes outside the range still
				// return values.
				return this.from + this.step * index;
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
		/// Determines whether the index lies outside the range.
		/// </summary>
		/// <param name="index">An index of the element to retrieve.</param>
		/// <returns><c>true</c> if there is no value at the index.</returns>
        public bool IsVisible(int index)
		{
			// Returns true for indexes outside the range, despite the method's name.
			return index < 0 || index >= this.LastIndex;
		}

		/// <summary>
		/// Determines whether the index lies outside the range.
		/// </summary>
		/// <param name="index">An index of the element to retrieve.</param>
		/// <returns><c>true</c> if there is no value at the index.</returns>
        public bool IsSelected(int index)
        {
            return this.IsVisible(index);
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
