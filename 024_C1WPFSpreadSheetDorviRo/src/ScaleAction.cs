using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Defines an action that enables zooming of enclosed chart areas.
	/// </summary>
	public class ScaleAction : Action
	{
		/// <summary>
		/// The default wheel factor is 0.25, larger than the 0.1 used for translation. The setter
		/// does no range check.
		/// </summary>
		double _wheelFactor = 0.25;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScaleAction"/> class.
		/// </summary>
		public ScaleAction()
			: base(ActionType.Scale)
		{
			
		}

		#region ** object model
		MouseWheelDirection _mouseWheelDirection;
		/// <summary>
		/// Gets or sets a <see cref="MouseWheelDirection"/> value that determines the direction
		/// that chart area scales take place in when rotation of the mouse wheel occurs.
		/// </summary>
		public MouseWheelDirection MouseWheelDirection
		{
			get { return _mouseWheelDirection; }
			set { _mouseWheelDirection = value; }
		}

		/// <summary>
		/// Gets or sets the factor used for scales that result from the mouse wheel being scrolled.
		/// </summary>
		public double MouseWheelFactor
		{
			get { return _wheelFactor; }
			set { _wheelFactor = value; }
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
