/*
 * Extends RenderContext with a public PieInfo field; only internal code can construct it.
 */
using System.Windows.Media.Media3D;
using System.Windows;


namespace C1.WPF.SpreadSheet.DorviRo
{
	public class PieRenderContext : RenderContext
	{
		public PieInfo PieInfo;

		internal PieRenderContext() : base() { }
	}
}
