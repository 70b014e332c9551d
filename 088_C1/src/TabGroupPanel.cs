/*
 * Row panel whose children CaptionElement treats as contextual tab groups.
 */
using C1.Framework;

internal class TabGroupPanel : RowPanel
{
	internal TabGroupPanel()
	{
	}
}
