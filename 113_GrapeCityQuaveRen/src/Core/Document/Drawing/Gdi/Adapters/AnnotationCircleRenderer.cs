/*
 * Fills an ellipse over the annotation's bounds, shifted by the render location and converted from
 * inches to device units, then defers to the base class's Render. No ellipse is filled when the
 * colour is Color.Empty.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section.Annotations;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Adapters
{
	internal sealed class AnnotationCircleRenderer : AnnotationRendererBase<AnnotationCircle>
	{
		public AnnotationCircleRenderer(AnnotationCircle annotation) : base(annotation)
		{
		}

		/// <summary>
		/// Renders the annotation
		/// </summary>
		public override void Render(Graphics graphics, PointF location, bool printing, bool evaluation)
		{
			Color color = Annotation.Color;
			if(color != Color.Empty)
			{
				var bounds = Annotation.Bounds;
				bounds.Offset(location);
				bounds = DeviceUnits.InchesToDevice(graphics, bounds, printing);
				using (var brush = new SolidBrush(color))
				{
					// The bounds are rounded to whole device units before filling.
					graphics.FillEllipse(brush, Rectangle.Round(bounds));
				}
			}
			base.Render(graphics, location, printing, evaluation);
		}
	}
}
