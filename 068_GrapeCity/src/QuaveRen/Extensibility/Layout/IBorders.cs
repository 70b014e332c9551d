using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents the borders of an area.
	/// </summary>
	public interface IBorders
	{
		/// <summary>
		/// Gets the width of the left border.
		/// </summary>
		Length LeftBorderWidth { get; }

		/// <summary>
		/// Gets the width of the top border.
		/// </summary>
		Length TopBorderWidth { get; }

		/// <summary>
		/// Gets the width of the right border.
		/// </summary>
		Length RightBorderWidth { get; }

		/// <summary>
		/// Gets the width of the bottom border.
		/// </summary>
		Length BottomBorderWidth { get; }

		/// <summary>
		/// Gets the style of the left border.
		/// </summary>
		string LeftBorderStyle { get; }

		/// <summary>
		/// Gets the style of the top border.
		/// </summary>
		string TopBorderStyle { get; }

		/// <summary>
		/// Gets the style of the right border.
		/// </summary>
		string RightBorderStyle { get; }

		/// <summary>
		/// Gets the style of the bottom border.
		/// </summary>
		string BottomBorderStyle { get; }

		/// <summary>
		/// Gets the color of the left border.
		/// </summary>
		string LeftBorderColor { get; }

		/// <summary>
		/// Gets the color of the top border.
		/// </summary>
		string TopBorderColor { get; }

		/// <summary>
		/// Gets the color of the right border.
		/// </summary>
		string RightBorderColor { get; }

		/// <summary>
		/// Gets the color of the bottom border.
		/// </summary>
		string BottomBorderColor { get; }
	}
}
