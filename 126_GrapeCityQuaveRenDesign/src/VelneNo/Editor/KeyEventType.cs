/*
 * The kind of parameter a key event carries: none, int, char or selection.
 */
namespace VelneNo.Editor
{
	internal enum KeyEventType
	{
		None,
		IntParam,
		CharParam,
		SelectionParam
	}
}
