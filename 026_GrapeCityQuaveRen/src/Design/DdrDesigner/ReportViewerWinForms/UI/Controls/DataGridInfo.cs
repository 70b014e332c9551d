/*
 * Gives the data grid a fixed height of 1.14583 inches, converted to pixels by the control
 * rendering's X-axis inch-to-pixel conversion.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal sealed class DataGridInfo : ControlInfo
	{
		private const float _height = 1.14583f; // inch

		public DataGridInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
		{
		}

		public override int Height => ControlRendering.InchesToPixelsX(_height);
	}
}
