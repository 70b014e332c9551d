using System.Drawing;

namespace DataDynamics.GDI
{
	/// <summary>
	/// The metafile playback state of the PDF device: device units become page units (the
	/// metafile's source dpi, the number of device units per page unit) placed at the
	/// picture's location on the page.
	/// </summary>
	internal sealed class PdfRenderContext : DefaultRenderContext
	{
		public PdfRenderContext()
		{
			SourceDpiX = SourceDpiY = 96f;
		}

		public float SourceDpiX { get; set; }

		public float SourceDpiY { get; set; }

		/// <summary>Where the picture's top-left corner lies on the page, in page units.</summary>
		public PointF LocationOffset { get; set; }

		public override void TransformPoint(ref PointF point)
		{
			point = ToPage(LogicalToDevice(point));
		}

		/// <summary>Device units to page units.</summary>
		public void TransformPointsToInches(PointF[] points)
		{
			for (int i = 0; i < points.Length; i++)
				points[i] = ToPage(points[i]);
		}

		private PointF ToPage(PointF device)
		{
			return new PointF(device.X / SourceDpiX + LocationOffset.X, device.Y / SourceDpiY + LocationOffset.Y);
		}

		public override float TransformedPenWidth
		{
			get { return base.TransformedPenWidth / SourceDpiX; }
		}

		/// <summary>The colour a fill takes: a solid brush's colour, else transparent.</summary>
		public Color FillColorFromBrush
		{
			get
			{
				var solid = Brush as SolidBrush;
				return solid != null ? solid.Color : Color.Transparent;
			}
		}
	}
}
