namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using Rendering;
	using Document.Section;
	using GrapeCity.Viewer.Common;
	using GrapeCity.Viewer.Common.Model.PageSetup;
	using GrapeCity.QuaveRen.Drawing.Gdi;

	/// <summary>
	/// Page view over a stored report page; the draw options fixed at creation decide whether page
	/// items or annotations are drawn.
	/// </summary>
	internal sealed class RdfPageView : GraphicsPageView, IOrientedPageView
	{
		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "No need.")]
		public static GraphicsPageView Create(Page page)
		{
			// Draws the page's items; use CreateAnno for the annotation layer only.
			return new RdfPageView(page, Page.DrawOptions.DrawPageItems);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "No need.")]
		public static GraphicsPageView CreateAnno(Page page)
		{
			return new RdfPageView(page, Page.DrawOptions.DrawAnno);
		}

		private readonly Page _page;
		private readonly Page.DrawOptions _options;

		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "No need.")]
		private RdfPageView(Page page, Page.DrawOptions options)
			: base(DeviceKind.Screen)
		{
			// Both factories pass the page straight through, so a null page fails here rather than
			// at the first Size or Render call.
			if (page == null)
				throw new System.ArgumentNullException("page");

			_page = page;
			_options = options;
		}

		public override GrapeCity.Viewer.Common.Size Size { get { return new GrapeCity.Viewer.Common.Size(_page.Size.Width, _page.Size.Height); } }

		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "No need.")]
		public override void Render(Graphics graphics)
		{
			// Draws into a rectangle the size of the page from the origin with scale 1 on both
			// axes, so any zoom must already be set on the graphics transform.
			// Off Windows a printer's hundredths of an inch (Display) are drawn as points scaled by
			// 0.72: there the printer's graphics (libgdiplus on a PostScript surface) scale clips in
			// Display units by 0.72 a second time, which cuts away every line of text.
			var unit = graphics.PageUnit;
			var transform = graphics.Transform;
			if (unit == GraphicsUnit.Display && !GraphicsCanvasFactory.IsWindows && graphics.IsPrinter())
			{
				var points = transform.Clone();
				points.Scale(0.72f, 0.72f, MatrixOrder.Append);
				graphics.PageUnit = GraphicsUnit.Point;
				graphics.Transform = points;
			}
			_page.Draw(graphics, new RectangleF(PointF.Empty, _page.Size), TextRenderingHint.SystemDefault, 1, 1, _options);
			graphics.PageUnit = unit;
			graphics.Transform = transform;
		}

		public Orientation? Orientation
		{
			// A Default page orientation maps to null; any orientation other than Landscape is
			// reported as Portrait.
			get { return _page.Orientation == PageOrientation.Default ? null : (Orientation?)(_page.Orientation == PageOrientation.Landscape ? GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape : GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait); }
		}
	}
}
