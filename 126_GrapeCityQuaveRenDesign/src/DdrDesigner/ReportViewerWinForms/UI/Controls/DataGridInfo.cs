/*
 * Describes a data grid control whose height is a fixed 1.14583 inches, converted to pixels by the
 * control's rendering helper.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal sealed class DataGridInfo : ControlInfo
	{
		private const float _height = 1.14583f;

		public override int Height
		{
			get
			{
				return ControlRendering.InchesToPixelsX(_height);
			}
		}

		public DataGridInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}
	}
}
