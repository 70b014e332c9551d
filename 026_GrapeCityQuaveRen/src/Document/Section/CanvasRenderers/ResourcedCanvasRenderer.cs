/*
 * Draws a page resource image into the item's canvas rectangle and disposes the fetched resource
 * afterwards. An empty resource reference throws a plain Exception, which this catch does not
 * handle. An ExternalException from fetching or drawing is swallowed, so the item is simply not
 * drawn.
 */
using System;
using System.Security;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document.Section.CanvasRenderers
{
	/// <summary>
	/// Summary description for ResourcedCanvasRenderer.
	/// </summary>
	internal sealed class ResourcedCanvasRenderer : CanvasRenderer<ResourcedCanvasItem>
	{
		protected override void RenderImpl(RenderContext context, ResourcedCanvasItem rci)
		{
			try
			{
				if (rci.Resource.IsEmpty) throw new Exception("resource cannot be null");
				using (var si = rci.Page.Resources.Get(rci.Resource))
				{
					var rect = ToCanvas(context, rci);
					context.Graphics.DrawImage(si.Image, rect);
				}
			}
			catch (ExternalException)
			{
			}
		}
	}
}
