namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Definition.Components;

	/// <summary>
	/// Represents border line information.
	/// </summary>
	public interface IBorders
	{
		/// <summary>
		/// Gets the bottom border width.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length BottomBorderWidth { get; }
		/// <summary>
		/// Gets the left border width.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length LeftBorderWidth { get; }
		/// <summary>
		/// Gets the right border width.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length RightBorderWidth { get; }
		/// <summary>
		/// Gets the top border width.
		/// </summary>
		GrapeCity.QuaveRen.PageReportModel.Length TopBorderWidth { get; }
		/// <summary>
		/// Gets the style of the bottom border line.
		/// </summary>
		string BottomBorderStyle { get; }
		/// <summary>
		/// Gets the style of the left border line.
		/// </summary>
		string LeftBorderStyle { get; }
		/// <summary>
		/// Gets the style of the right border line.
		/// </summary>
		string RightBorderStyle { get; }
		/// <summary>
		/// Gets the style of the top border line.
		/// </summary>
		string TopBorderStyle { get; }
		/// <summary>
		/// Gets the color of the bottom border line.
		/// </summary>
		string BottomBorderColor { get; }
		/// <summary>
		/// Gets the color of the left border line.
		/// </summary>
		string LeftBorderColor { get; }
		/// <summary>
		/// Gets the color of the right border line.
		/// </summary>
		string RightBorderColor { get; }
		/// <summary>
		/// Gets the color of the top border line.
		/// </summary>
		string TopBorderColor { get; }
	}
}
