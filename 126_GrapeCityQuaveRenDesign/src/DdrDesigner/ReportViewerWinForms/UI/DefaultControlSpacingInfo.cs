/*
 * Concrete spacing info that overrides nothing, so every spacing value is the base class's inch
 * default converted to pixels.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	internal sealed class DefaultControlSpacingInfo : ControlSpacingInfo
	{
		/// <summary>
		/// A null controlRendering makes the base constructor throw ArgumentNullException.
		/// </summary>
		public DefaultControlSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}
	}
}
