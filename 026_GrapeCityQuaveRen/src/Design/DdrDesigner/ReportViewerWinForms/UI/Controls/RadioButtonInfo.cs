/*
 * Supplies radio button measurements to the layout code. Padding and circle size are fixed in
 * inches and converted to pixels by the ControlRendering on each read. The spacing and
 * associated-control objects are created once in the constructor and returned by the overriding
 * properties. RadioButtonAssociatedControlsInfo gives the indent and gap used for associated
 * controls.
 */
#region Using directives

using System;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Information about the RadioButton.
	/// </summary>
	internal sealed class RadioButtonInfo : ControlInfo
	{
		#region Constants (2) 

		/// <summary>
		/// Both values are one sixteenth of an inch; RadioButtonEx subtracts 2 pixels from the
		/// padding and uses twice CircleRadius as the circle's width.
		/// </summary>
		private const float _textPaddingLeft = .0625f;
		private const float _circleRadious = .0625f; //radio button space

		#endregion Constants 

		#region Fields (2) 

		private readonly RadioButtonSpacingInfo _radioButtonSpacingInfo;
		private readonly RadioButtonAssociatedControlsInfo _radioButtonAssociatedControlInfo;

		#endregion Fields 

		#region Constructors (1) 

		public RadioButtonInfo(IServiceProvider serviceProvider, IControlRendering controlRendering)
			: base(serviceProvider, controlRendering)
		{
			// Built once here, so every read of the overriding properties returns the same
			// instance.
			_radioButtonSpacingInfo = new RadioButtonSpacingInfo(serviceProvider, controlRendering);
			_radioButtonAssociatedControlInfo = new RadioButtonAssociatedControlsInfo(serviceProvider, controlRendering);
		}

		#endregion Constructors 

		#region Properties (4) 

		public override ControlSpacingInfo ControlSpacingInfo
		{
			get
			{
				return _radioButtonSpacingInfo;
			}
		}

		public override AssociatedControlsInfo AssociatedControlsInfo
		{
			get
			{
				return _radioButtonAssociatedControlInfo;
			}
		}

		public override int TextPadingLeft
		{
			get { return ControlRendering.InchesToPixelsX(_textPaddingLeft); }
		}

		public int CircleRadius
		{
			get
			{
				return ControlRendering.InchesToPixelsX(_circleRadious);
			}
		}

		#endregion Properties 
	}

	#region RadioButtonAssociatedControlsInfo 

	/// <summary>
	/// Information about the associated controls spacing and sizing.
	/// </summary>
	internal sealed class RadioButtonAssociatedControlsInfo : AssociatedControlsInfo
	{
		#region Constants (2) 

		/// <summary>
		/// The indent is about one sixth of an inch, converted horizontally; the spacing is about
		/// 1/96 inch, converted vertically.
		/// </summary>
		private const float _controlIndent = 0.16667f;
		private const float _controlSpacing = 0.010417f;

		#endregion Constants 

		#region Constructors (1) 

		public RadioButtonAssociatedControlsInfo(IServiceProvider serviceProvider, IControlRendering controlRendering) : base( serviceProvider, controlRendering )
		{}

		#endregion Constructors 

		#region Properties (2) 

		public override int ControlIndent
		{
			get { return ControlRendering.InchesToPixelsX( _controlIndent ); }
		}

		public override int ControlSpacing
		{
			get { return ControlRendering.InchesToPixelsY( _controlSpacing ); }
		}

		#endregion Properties 
	}

	#endregion
}
