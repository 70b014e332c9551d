/*
 * Supplies layout spacing in pixels from fixed inch constants, converting on each read through the
 * renderer so the values follow its DPI. Vertical gaps use the Y DPI and horizontal ones the X
 * DPI. Subclasses may override any value.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	public abstract class ControlSpacingInfo : UIInfoBase
	{
		/// <summary>
		/// At 96 DPI, 0.10417 in rounds to 10 px and the 0.125 in gutter to 12 px; at 144 DPI they
		/// become 15 px and 18 px.
		/// </summary>
		private const float _defaultBetweenHeaderLabel = 0.10417f;
		private const float _defaultBetweenStandardControls = 0.10417f;
		private const float _defaultBetweenAssociatedControlGroups = 0.0f;
		private const float _defaultGutter = 0.125f;
		private const float _defaultIndention = 0.16667f;

		protected ControlSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(controlRendering)
		{
		}

		public virtual int BetweenHeaderLabel => ControlRendering.InchesToPixelsY(_defaultBetweenHeaderLabel);

		public virtual int BetweenStandardControls => ControlRendering.InchesToPixelsY(_defaultBetweenStandardControls);

		public virtual int BetweenAssociatedControlGroups => ControlRendering.InchesToPixelsY(_defaultBetweenAssociatedControlGroups);

		public virtual int Gutter => ControlRendering.InchesToPixelsX(_defaultGutter);

		public virtual int Indention => ControlRendering.InchesToPixelsX(_defaultIndention);
	}

	internal sealed class DefaultControlSpacingInfo : ControlSpacingInfo
	{
		public DefaultControlSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base(serviceProvider, controlRendering)
		{
		}
	}
}
