/*
 * Adorner handles: Rotate and Move, then eight edge and corner positions numbered 3 to 10, then
 * two buttons.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
	public enum AdornerHandleType
	{
		None = 0,
		Rotate = 1,
		Move = 2,
		TopLeft = 3,
		TopCenter = 4,
		TopRight = 5,
		MiddleLeft = 6,
		MiddleRight = 7,
		BottomLeft = 8,
		BottomCenter = 9,
		BottomRight = 10,
		PropertiesButton = 11,
		RemoveButton = 12
	}
}
