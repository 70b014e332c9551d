/*
 * Draws a chart report item onto an RDF page. It fills the background and asks the context's
 * renderer factory for an image of the chart. The image is drawn across the item's bounds,
 * followed by the border.
 */
using System;
using System.Security;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	/// <summary>
	/// Chart control converter.
	/// </summary>
	internal class ChartRenderer : ReportItemRenderer
	{
		/// <summary>
		/// Holds the trust check's result only after a SecurityException, when it becomes false.
		/// </summary>
		private static bool? __isFullTrust;

		public override ControlType GetControlType()
		{
			return ControlType.Chart;
		}

		private static bool IsFullTrust
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (__isFullTrust.HasValue)
					return __isFullTrust.Value;

				// If demanding unrestricted permission throws, false is stored and returned on
				// later reads. If the demand succeeds, the domain's full-trust flag is returned
				// but not stored, so the demand runs again on the next read.
				try
				{
					new PermissionSet(PermissionState.Unrestricted).Demand();
					return AppDomain.CurrentDomain.IsFullyTrusted;
				}
				catch (SecurityException)
				{
					__isFullTrust = false;
				}

				return __isFullTrust.Value;
			}
		}

		public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
		{
			IReportItem item = area.ReportItem;

			var style = area.GetStyle();
			System.Drawing.Color backColor = Utils.GetColor(style.BackgroundColor);
			if (context.BackColor != backColor)
			{
				context.BackColor = backColor;
				page.BackColor = backColor;
			}
			if (backColor != System.Drawing.Color.Transparent && backColor != System.Drawing.Color.Empty && bounds.Height != 0.0)
				page.FillRect(bounds);

			//render image for the chart
			Stream imageStream = null;

			// EMF is requested only under full trust, and PNG otherwise. SizeF.Empty is passed as
			// the size.
			var imageInfo = context.RenderersFactory.GetRenderer<IImageRenderer>(item)
				.Render(area, IsFullTrust ? "image/emf" : "image/png", SizeF.Empty);
			if (imageInfo.Stream != null)
				imageStream = imageInfo.Stream;
			// A using block on a null stream is allowed, so the stream is disposed after drawing
			// when present and nothing happens when the renderer returned none.
			using (imageStream)
			{
				if (imageStream != null)
				{
					System.Drawing.Image pngImage = System.Drawing.Image.FromStream(imageStream);
					page.DrawImage(pngImage, bounds);
				}
			}

			RenderBorder(context, area, page, bounds);
		}
	}
}
