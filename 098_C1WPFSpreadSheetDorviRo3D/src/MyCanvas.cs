/*
 * Canvas that hands its drawing context to the attached View3D; unset, OnRender draws nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	internal class MyCanvas : Canvas
	{
		internal View3D _view3D;

		protected override void OnRender(DrawingContext dc)
		{
			if (_view3D != null)
				_view3D.RenderContext(dc);
		}
	}
}
