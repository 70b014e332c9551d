using System;

namespace GrapeCity.QuaveRen.Extensibility.Drawing
{
	/// <summary>
	/// Defines a blend pattern for a <see cref="LinearGradientBrushEx"/> object.
	/// </summary>
	public sealed class BlendEx
	{
		/// <summary>
		/// Gets or sets the blend factors.
		/// </summary>
		/// <returns>Array of values indicating the blend factor.</returns>
		public float[] Factors
		{
			get
			{
				return _factors;
			}
			set
			{
				// The setter copies the array, so later edits to the caller's array do not affect
				// the blend. A null value throws. The getter returns the stored array itself.
				_factors = new float[value.Length];
				value.CopyTo(_factors, 0);
			}
		}

		/// <summary>
		/// Gets or sets the positions along a gradient line.
		/// </summary>
		/// <returns>Array of values indicating the blend position in the interval [0, 1].</returns>
		public float[] Positions
		{
			get
			{
				return _positions;
			}
			set
			{
				// This also copies. Nothing keeps Factors and Positions the same length after a
				// set.
				_positions = new float[value.Length];
				value.CopyTo(_positions, 0);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BlendEx"/>
		/// class with the specified number of factors and positions.
		/// </summary>
		/// <param name="count">Number of elements in the factors array and the positions array.</param>
		public BlendEx(int count)
		{
			// Both arrays start with count elements. A negative count throws OverflowException.
			_factors = new float[count];
			_positions = new float[count];
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="BlendEx"/> class.
		/// </summary>
		public BlendEx() : this(0)
		{
		}

		private float[] _factors;
		private float[] _positions;
	}
}
