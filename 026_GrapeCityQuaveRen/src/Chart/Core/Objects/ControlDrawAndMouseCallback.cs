#region Using directives
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Graphics.Extensions;
using GrapeCity.QuaveRen.Chart.Graphics.Style;
using System.Drawing.Drawing2D;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Reprezent drawing object with a control mouse handler</summary>
	internal abstract class ControlDrawAndMouseCallback : ControlDrawCallback
	{
		/// <summary>
		/// A holder for an optional mouse handler. It can be null.
		/// </summary>
		private IMouseHandler controlMouseHandler;
		/// <summary>Gets or sets control mouse events handler</summary>
		public IMouseHandler ControlMouseHandler
		{
			get
			{
				return controlMouseHandler;
			}
			set
			{
				controlMouseHandler = value;
			}
		}
	}
}
