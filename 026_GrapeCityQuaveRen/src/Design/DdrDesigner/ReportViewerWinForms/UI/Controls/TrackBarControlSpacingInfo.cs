/*
 * Holds track bar spacing in inches and converts each value to pixels when read. The value label
 * gutter is converted vertically; the caption gap and standard-control gap are converted
 * horizontally.
 */
#region Using directives

using System;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Information about the track bar spacing.
	/// </summary>
	public sealed class TrackBarControlSpacingInfo : ControlSpacingInfo
	{
		#region Constants (3) 

		/// <summary>
		/// The caption gap is about 1/96 inch, the gutter about 1/48 inch, and the gap to standard
		/// controls is zero.
		/// </summary>
		private const float _betweenCaption = 0.010417f;
		private const float _valueLabelGutter = 0.020833f;
		private const float _betweenStandardControls = 0.0f;

		#endregion Constants 

		#region Constructors (1) 

		public TrackBarControlSpacingInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
		}

		#endregion Constructors 

		#region Properties (3) 

		public int ValueLabelGutter
		{
			get
			{
				return ControlRendering.InchesToPixelsY( _valueLabelGutter );	
			}
		}

		public int BetweenCaption
		{
			get
			{
				return ControlRendering.InchesToPixelsX( _betweenCaption );	
			}
		}

		public override int BetweenStandardControls
		{
			get
			{
				return ControlRendering.InchesToPixelsX(_betweenStandardControls);
			}
		}

		#endregion Properties 
	}
}
