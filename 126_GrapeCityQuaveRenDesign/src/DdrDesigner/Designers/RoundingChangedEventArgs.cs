using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Encapsulates arguments of event of rounding of a rectangle control
	/// </summary>
	internal sealed class RoundingChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields are readonly and set only in the constructors, so every handler receiving
		/// the same instance sees the same corner and roundings.
		/// </summary>
		private readonly RectangleRoundings _rectangleRoundings;
		private readonly CornerType _cornerType;

		/// <summary>
		/// Initializes a new instance of the <see cref="RoundingChangedEventArgs"/> class.
		/// </summary>
		/// <param name="cornerType">Type of corner whose rounding value was changed</param>
		/// <param name="rectangleRoundings">Used rounding values for control's corners</param>
		public RoundingChangedEventArgs(CornerType cornerType, RectangleRoundings rectangleRoundings)
		{
			// Stored as passed, with no null check or range check on the rounding values.
			_rectangleRoundings = rectangleRoundings;
			// CornerType.All here means the values apply to every corner, not just one.
			_cornerType = cornerType;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RoundingChangedEventArgs"/> class,
		/// considering that rounding values were changed for all corners
		/// </summary>
		/// <param name="rectangleRoundings">Used rounding values for control's corners</param>
		public RoundingChangedEventArgs(RectangleRoundings rectangleRoundings) :
			this(CornerType.All, rectangleRoundings)
		{
			_rectangleRoundings = rectangleRoundings;
		}

		/// <summary>
		/// Gets used rounding values for control's corners 
		/// </summary>
		public RectangleRoundings RectangleRoundings => _rectangleRoundings;

		/// <summary>
		/// Gets type of corner whose rounding value was changed
		/// </summary>
		public CornerType CornerType => _cornerType;
	}
}
