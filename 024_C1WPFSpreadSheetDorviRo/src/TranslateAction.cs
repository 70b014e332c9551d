using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Defines an action that enables translation of the chart.
	/// </summary>
	public class TranslateAction : Action
	{
		/// <summary>
		/// The default wheel factor is 0.1. The setter accepts any value without a range check,
		/// including zero or negative.
		/// </summary>
		double _wheelFactor = 0.1;

		/// <summary>
		/// Initializes a new instance of the <see cref="TranslateAction"/> class.
		/// </summary>
		public TranslateAction()
			: base(ActionType.Translate)
		{
			
		}

		/// <summary>
		/// Gets or sets the factor used for translations that result from the mouse wheel being scrolled.
		/// </summary>
		public double MouseWheelFactor
		{
			get { return _wheelFactor; }
			set { _wheelFactor = value; }
		}

		#region ** object model
		MouseWheelDirection _mouseWheelDirection;
		/// <summary>
		/// Gets or sets a <see cref="MouseWheelDirection"/> value that determines the direction
		/// that translations take place in as the mouse wheel is turned.
		/// </summary>
		public MouseWheelDirection MouseWheelDirection
		{
			get { return _mouseWheelDirection; }
			set { _mouseWheelDirection = value; }
		}
		#endregion ** object model

		#region ** internal stuff

		internal override bool SupportMouseWheel
		{
			get
			{
				// Wheel input is handled only when a direction other than None is chosen. Setting
				// the wheel factor alone does not enable it.
				return this.MouseWheelDirection != MouseWheelDirection.None;
			}
		}
		#endregion
	}

	
}
