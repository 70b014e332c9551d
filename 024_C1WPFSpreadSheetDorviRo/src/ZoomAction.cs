using System;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Defines an action that enables zooming in and out of the chart.
	/// </summary>
	public class ZoomAction : Action
	{
		/// <summary>
		/// When null, the chart's own stroke is used for the rubberband.
		/// </summary>
		Brush _stroke = null;
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> that is used to draw a rubberband
		/// that is displayed when this action is active.
		/// 
		/// Setting this value to null specifies that it will use the Stroke from the chart itself.
		/// </summary>
		public Brush Stroke
		{
			get { return _stroke; }
			set { _stroke = value; }
		}

		/// <summary>
		/// When null, the rubberband has no fill.
		/// </summary>
		Brush _fill = null;
		/// <summary>
		/// Gets or sets the <see cref="Brush"/> that is used to fill a rubberband
		/// that is displayed when this action is active.
		/// 
		/// Setting this value to null specifies that no fill applies.
		/// </summary>
		public Brush Fill
		{
			get { return _fill; }
			set { _fill = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ZoomAction"/> class.
		/// </summary>
		public ZoomAction()
			: base(ActionType.Zoom)
		{
		}
	}
}
