/*
 * Renders the toolbar background, its buttons and separators, and gives the spacing between items;
 * the layout direction enum has only Vertical.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal interface IToolbarExRenderer
	{
		void RenderToolbarBackground(ToolbarExRenderArgs e);
		void RenderToolbarButton(ToolbarExItemRenderArgs e);
		void RenderSeparator(ToolbarExItemRenderArgs e);

		int ItemSpacing { get; }
	}

	internal enum StackLayoutDirection
	{
		Vertical,
	}
}
