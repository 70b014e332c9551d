/*
 * View-model enums naming which adorner handle or button is hit, the outcome of a find step, and
 * how a parameter input is shown.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
	#region AdornerHandleType
	/// <summary>
	/// Values 3 through 10 name the eight corner and edge-midpoint positions around the adorned
	/// box.
	/// </summary>
	public enum AdornerHandleType
	{
		None				= 0,
		Rotate				= 1,
		Move				= 2,
		TopLeft				= 3,
		TopCenter			= 4,
		TopRight			= 5,
		MiddleLeft			= 6,
		MiddleRight			= 7,
		BottomLeft			= 8,
		BottomCenter		= 9,
		BottomRight			= 10,
		PropertiesButton	= 11,
		RemoveButton		= 12,
	}
	#endregion
	#region FindStatus
	public enum FindStatus
	{
		None				= 0,
		EndOfPages			= 1,
		BeginningOfPages	= 2,
		NotFound			= 3,
	}
	#endregion
	#region VisualRepresentation
	public enum VisualRepresentation
	{
		SelectOneFromMany	= 0,
		MultiValue			= 1,
		MultiLine			= 2,
		SingleValue			= 3,
	}
	#endregion
}
