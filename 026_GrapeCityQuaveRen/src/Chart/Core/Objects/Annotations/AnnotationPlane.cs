/*
 * Draws annotations in two passes. Every annotation recalculates first, so points moved by figures
 * are current before any line using them is drawn, whatever the collection order.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core;

namespace GrapeCity.QuaveRen.Chart.Core.Objects.Annotations
{
	/// <summary>
	/// Summary description for AnnotationPlane.
	/// </summary>
	internal class AnnotationPlane
	{
		private AnnotationsCollection annotations = new AnnotationsCollection();

		public AnnotationPlane()
		{
		}

		public AnnotationsCollection Annotations
		{
			get
			{
				return annotations;
			}
		}

		public void Draw(Device d, Axis axisX, Axis axisY)
		{
			foreach (Annotation annot in this.Annotations)
				annot.recalcOnRedraw(axisX, axisY);

			foreach (Annotation annot in this.Annotations)
				annot.DrawAll(d);
		}
	}
}
