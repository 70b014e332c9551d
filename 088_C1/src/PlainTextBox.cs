/*
 * TaggedTextEditor that adds no behavior of its own.
 */
using C1.Win;

internal class PlainTextBox : TaggedTextEditor
{
	// Constructors
	public PlainTextBox()
	{
	}
}
