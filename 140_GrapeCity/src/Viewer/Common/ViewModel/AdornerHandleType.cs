namespace GrapeCity.Viewer.Common.ViewModel
{
	/// <summary>
	/// Defines types of element adorner handles.
	/// </summary>
	public enum AdornerHandleType
	{
		/// <summary>
		/// No handle
		/// </summary>
		None,
		/// <summary>
		/// Handle for rotating/resizing an element
		/// </summary>
		Rotate,
		/// <summary>
		/// Handle for moving an element
		/// </summary>
		Move,
		/// <summary>
		/// Topleft drag resizing point for rectangle shape type
		/// </summary>
		TopLeft,
		/// <summary>
		/// Topcenter drag resizing point for rectangle shape type
		/// </summary>
		TopCenter,
		/// <summary>
		/// Topright drag resizing point for rectangle shape type
		/// </summary>
		TopRight,
		/// <summary>
		/// Middleleft drag resizing point for rectangle shape type
		/// </summary>
		MiddleLeft,
		/// <summary>
		/// Middleright drag resizing point for rectangle shape type
		/// </summary>
		MiddleRight,
		/// <summary>
		/// Bottomleft drag resizing point for rectangle shape type
		/// </summary>
		BottomLeft,
		/// <summary>
		/// Bottomcenter drag resizing point for rectangle shape type
		/// </summary>
		BottomCenter,
		/// <summary>
		/// Bottomright drag resizing point for rectangle shape type
		/// </summary>
		BottomRight,
		/// <summary>
		/// Properties button for hotspot element type
		/// </summary>
		PropertiesButton,
		/// <summary>
		/// Remove button for hotspot element type
		/// </summary>
		RemoveButton

	}
}
