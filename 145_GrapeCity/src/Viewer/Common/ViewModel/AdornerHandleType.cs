/*
 * Adorner handle kinds: rotate, move, eight edge and corner positions, and two buttons; None means
 * no handle.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
	public enum AdornerHandleType
	{
		None,
		Rotate,
		Move,
		TopLeft,
		TopCenter,
		TopRight,
		MiddleLeft,
		MiddleRight,
		BottomLeft,
		BottomCenter,
		BottomRight,
		PropertiesButton,
		RemoveButton
	}
}
