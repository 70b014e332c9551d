/*
 * Gives check-box layouts their vertical gaps by converting inch constants to pixels with the Y
 * conversion each time a property is read, so results follow the current rendering scale.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	internal sealed class CheckBoxControlSpacingInfo : ControlSpacingInfo
	{
		private const float _betweenHeaderLabel = 0.083333f;
		private const float _betweenStandardControls = 0f;
		/// <summary>
		/// Backs BetweenAssociatedControlGroups, despite the shorter name.
		/// </summary>
		private const float _betweenAssociatedControls = 0.0625f;

		public CheckBoxControlSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering) { }

		public override int BetweenHeaderLabel { get { return ControlRendering.InchesToPixelsY(_betweenHeaderLabel); } }

		public override int BetweenAssociatedControlGroups { get { return ControlRendering.InchesToPixelsY(_betweenAssociatedControls); } }

		public override int BetweenStandardControls { get { return ControlRendering.InchesToPixelsY(_betweenStandardControls); } }
	}
}
