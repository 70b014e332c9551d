/*
 * Abstract base for chart annotations, holding an optional backdrop and border line. DrawAll runs
 * the pre-draw hook, the subclass Draw and then the post-draw hook. Subclasses map their
 * coordinates to world space in recalcOnRedraw before drawing.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{
	/// <summary>
	/// Summary description for Annotation.
	/// </summary>
	internal abstract class Annotation : ControlDrawAndMouseCallback
	{
		Backdrop backdrop = null;
		Graphics.Line borderLine = null;

		public abstract void Draw(Device d);
		internal abstract void recalcOnRedraw(Axis axisX, Axis axisY);

		public virtual Backdrop Backdrop
		{
			get
			{
				return backdrop;
			}
			set
			{
				backdrop = value;
			}
		}

		public virtual Graphics.Line BorderLine
		{
			get
			{
				return borderLine;
			}
			set
			{
				borderLine = value;
			}
		}

		public void DrawAll(Device device)
		{
			OnPreDraw(device);
			Draw(device);
			OnPostDraw(device);
		}
	}
}
