/*
 * Base for UI metric classes: it holds the required IControlRendering, rejects null in the
 * constructor, and exposes it to subclasses.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public abstract class UIInfoBase
	{
		private readonly IControlRendering _controlRendering;

		protected UIInfoBase(IControlRendering controlRendering)
		{
			if (controlRendering == null)
				throw new ArgumentNullException(nameof(controlRendering));

			_controlRendering = controlRendering;
		}

		protected IControlRendering ControlRendering => _controlRendering;
	}
}
