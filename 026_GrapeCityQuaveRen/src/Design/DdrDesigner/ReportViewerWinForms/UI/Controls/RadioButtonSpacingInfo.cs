/*
 * Reports the vertical gaps a radio button keeps before standard controls and header labels,
 * converting inch constants to pixels on each read.
 */
#region Using directives

using System;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Information about the radio button spacing.
	/// </summary>
	internal sealed class RadioButtonSpacingInfo : ControlSpacingInfo
	{
		#region Constants (2) 

		/// <summary>
		/// Both distances are zero inches and go through the vertical conversion like other spacing
		/// values.
		/// </summary>
		private const float _betweenStandardControls = 0.0f;
		private const float _betweenHeader = 0.0f;

		#endregion Constants 

		#region Constructors (1) 

		public RadioButtonSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}

		#endregion Constructors 

		#region Properties (2) 

		public override int BetweenStandardControls
		{
			get
			{
				return ControlRendering.InchesToPixelsY(_betweenStandardControls);
			}
		}

		public override int BetweenHeaderLabel
		{
			get
			{
				return ControlRendering.InchesToPixelsY(_betweenHeader);
			}
		}

		#endregion Properties 
	}
}
