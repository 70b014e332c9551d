using System;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Rectangle
{
	/// <summary>
	/// Immutable payload: both fields are set once in the constructor, so handlers see the corner
	/// and roundings exactly as raised.
	/// </summary>
	internal sealed class RoundingChangedEventArgs : EventArgs
	{
		private readonly RectangleRoundings _rectangleRoundings;
		private readonly CornerType _cornerType;

		/// <summary>
		/// Creates a new instance of class RoundingChangedEventArgs
		/// </summary>
		public RoundingChangedEventArgs(
			CornerType cornerType,
			RectangleRoundings rectangleRoundings)
		{
			_rectangleRoundings = rectangleRoundings;
			// The corner is stored as given; CornerType.All means the change is not tied to one
			// corner.
			_cornerType = cornerType;
		}

		/// <summary>
		/// Creates a new instance of class RoundingChangedEventArgs
		/// </summary>
		public RoundingChangedEventArgs(RectangleRoundings rectangleRoundings)
			: this(CornerType.All, rectangleRoundings)
		{
			// Repeats the assignment already made by the chained constructor; CornerType stays
			// CornerType.All here.
			_rectangleRoundings = rectangleRoundings;
		}

		#region Public Properties

		/// <summary>
		/// Rectangle Roundings
		/// </summary>
		public RectangleRoundings RectangleRoundings { get { return _rectangleRoundings; } }

		/// <summary>
		/// Corner Type of Rectangle, which Roundings were change,
		/// if there is no - <see cref="CornerType.All"/>
		/// </summary>
		public CornerType CornerType { get { return _cornerType; } }

		#endregion
	}
}
