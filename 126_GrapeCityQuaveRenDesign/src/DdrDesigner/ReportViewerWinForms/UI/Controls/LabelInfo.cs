/*
 * Adds only a fixed bottom-left text alignment to the base label control description.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal sealed class LabelInfo : ControlInfo
	{
		public ContentAlignment TextAlign => ContentAlignment.BottomLeft;

		public LabelInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}
	}
}
