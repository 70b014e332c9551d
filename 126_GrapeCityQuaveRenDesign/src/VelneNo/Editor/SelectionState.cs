/*
 * States of a selection gesture in progress, from none through dragging to word or line selection.
 */
namespace VelneNo.Editor
{
	internal enum SelectionState
	{
		None,
		Drag,
		Select,
		SelectWord,
		SelectLine
	};
}
