/*
 * Supplies check-box layout metrics for associated controls, converting fixed inch values to
 * pixels through the rendering on every property read.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal sealed class CheckBoxAssociatedControlsInfo : AssociatedControlsInfo
	{
		private const float _controlIndent = .16667f;
		private const float _controlSpacing = 0f;

		public CheckBoxAssociatedControlsInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering) { }

		/// <summary>
		/// Indent is horizontal, so it uses the X conversion, while spacing below is vertical and
		/// uses the Y conversion.
		/// </summary>
		public override int ControlIndent { get { return ControlRendering.InchesToPixelsX(_controlIndent); } }

		public override int ControlSpacing { get { return ControlRendering.InchesToPixelsY(_controlSpacing); } }
	}
}
