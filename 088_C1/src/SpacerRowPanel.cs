/*
 * A row panel subtype adding only an internal parameterless constructor.
 */
using C1.Framework;

internal class SpacerRowPanel : RowPanel
{
	internal SpacerRowPanel()
	{
	}
}
