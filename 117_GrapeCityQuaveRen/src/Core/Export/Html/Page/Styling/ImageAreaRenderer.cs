/*
 * Renders an image-producing layout area as HTML. An image renderer for the report item comes from
 * a factory, subclasses write the wrapper through ApplyAreaAttributes, and the image follows as an
 * img, a span holding raw SVG, or an img with an image map, closed through CloseArea. A chart on
 * an HtmlPage whose chart output is Stream gets only the wrapper, links and bookmark, without
 * rendering an image. Other images go to a separate stream referenced by URI, or by cid: in mail
 * mode, unless embedding applies, in which case they become data URIs or inline SVG.
 */
#pragma warning disable CA1303
#pragma warning disable CA1307
#pragma warning disable CA1062
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Renderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

using Unit = GrapeCity.QuaveRen.PageReportModel.Length.Unit;
using IChart = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	#region Class ImageAreaRenderer
	
	///<summary>
	///HTML content render.
	///</summary>
	internal abstract class ImageAreaRenderer : AreaRendererBase
	{
		
		///<summary>
		///Initializes a new instance of the <see cref="ImageAreaRenderer"/> class.
		///</summary>
		///<param name="renderersFactory">The factory that provides the image renderers.</param>
		public ImageAreaRenderer(IRenderersFactory renderersFactory)
		{
			_renderersFactory = renderersFactory;
		}
		#region Fields
		/// <summary>
		/// Supplies the IImageRenderer for each report item; when none exists, the area writes
		/// nothing.
		/// </summary>
		private readonly IRenderersFactory _renderersFactory;
		#endregion

		#region Methods

		#region Public

		internal override void RenderArea(IPageContext context, ILayoutArea area, RenderInfo info) 
		{
			if(area.ContentRange != null)
			{
				var isChartStream = area.ReportItem is IChart && context is HtmlPage && context.MainContext.HtmlSettings?.OutputChart == DataOutputType.Stream;
            	// The image name, taken from the content owner's name, also names the image stream
            	// and the image map.
            	var imageName = context.MainContext.GetImageName(area.ContentRange.Owner.Name, context);
				var renderer = _renderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);
				var attributes = new NameValueCollection();
				
				// Without a renderer, not even the wrapper element is written.
				if (renderer == null)
					return;
				// Streamed charts get a wrapper with links and a bookmark but no img;
				// PrepareImageAttributes may add to the wrapper's attributes.
				if (isChartStream)
				{
	                PrepareImageAttributes(context, area, imageName, attributes);
					ApplyAreaAttributes(area, context, info.AddFlags(RenderOptions.NoPadding), attributes);
					WriteDocumentMapLinks(context, area);
					WriteBookmark(context, area);
					WriteTocLink(context, area);
					CloseArea(context);
				}
				else
				{
				// A null image or a null image stream stops rendering before anything is written.
				var image = renderer.Render(area, HtmlStyleHelper.GetContentMimeType(context), new SizeF(96, 96));
	            
				if (image == null || image.Stream == null)
					return;
				
					// The wrapper is marked NoBackground when the area has no background colour
					// and the HasCustomBackground hook returns false.
					if (image != null && string.IsNullOrEmpty(HtmlStyleHelper.GetAreaBackgroundColor(area)) && !HasCustomBackground(context, area))
					info = info.AddFlags(RenderOptions.NoBackground);
									
					// Delayed-hidden items and items with visibility interactivity are registered
					// as deferred content, and the returned key becomes the wrapper id.
					if (context is HtmlPage && context.MainContext.DeferredContents != null && (area.ReportItem.IsDelayedHidded() || area.InteractivityAreas != null && area.InteractivityAreas.Any(item => item.EventType == GrapeCity.QuaveRen.Rendering.Components.InteractiveEventTypes.Visibility)))
					attributes.Add("id", context.MainContext.DeferredContents.Add(area, info, context.PageNumber));
					
					PrepareImageAttributes(context, area, imageName, attributes);
					
					ApplyAreaAttributes(area, context, info.AddFlags(RenderOptions.NoPadding), attributes);
	                
					WriteDocumentMapLinks(context, area);
					WriteBookmark(context, area);
					WriteTocLink(context, area);
	
					var hasImageMap = area.InteractivityAreas != null && area.InteractivityAreas.Count > 0;
					// When settings are null, images are embedded; otherwise embedding needs
					// EmbedImages without MHT output, and mail mode always writes a separate
					// stream.
					var embedImages = context.MainContext.HtmlSettings == null || context.MainContext.HtmlSettings.EmbedImages && !context.MainContext.HtmlSettings.MhtOutput;
					if (!embedImages || context.MainContext.IsMailMessageMode)
					{
						// The image bytes are copied into the named stream, which is disposed when
						// the copy ends.
						var imageStream = context.MainContext.GetImageStream(imageName, image.MimeType);
						using (var target = imageStream.Stream)
							image.Stream.CopyTo(target);
						
						var source = HtmlStyleHelper.GetSrcUri(imageStream.Uri, context);
						if (context.MainContext.IsMailMessageMode)
							source = $"cid:{source}";
						
						context.BodyWriter.StartElement("img");
						context.BodyWriter.AddAttribute("src", source);
						context.BodyWriter.AddAttribute("alt", GetAlternateText(area.ReportItem));
					}
					else
						if (image.MimeType == "image/svg+xml" && !hasImageMap)
							context.BodyWriter.StartElement("span");
						else
						{
							context.BodyWriter.StartElement("img");
							context.BodyWriter.AddAttribute("src", HtmlImageHandler.ToDataUri(image.Stream, image.MimeType));
							context.BodyWriter.AddAttribute("alt", GetAlternateText(area.ReportItem));
						}

		            var toolTip = area.ContentRange.Owner.ToolTip;
		            if (!string.IsNullOrEmpty(toolTip))
		             	context.BodyWriter.AddAttribute("title", toolTip);

					var renderMap = false;
					var mapName = string.Empty;
					if (hasImageMap)
					{
						// For example, image name img1 gives the map name reportItemImageMap_img1
						// and usemap "#reportItemImageMap_img1"; the map itself is rendered only
						// when settings exist and output is not MHT.
						mapName=$"reportItemImageMap_{imageName}";
						context.BodyWriter.AddAttribute("usemap", $"#{mapName}");
						context.BodyWriter.AddAttribute("style", "border : none");
						renderMap = context.MainContext.HtmlSettings != null && !context.MainContext.HtmlSettings.MhtOutput;
					}
	
					var units = context.MainContext.Units;
					// The image takes the area's size, with negative margins from the border
					// widths.
					var width = HtmlStyleHelper.GetTranslatedLength(area.Width, units);
					var height = HtmlStyleHelper.GetTranslatedLength(area.Height, units);
					var style = new StringBuilder();
					style.Append(GetSizeStyle(width, height));
					style.Append(GetAreaMarginStyle(area, units));
					context.BodyWriter.AddAttribute("style", style.ToString());
				
				// Raw SVG is written only in the embedding branch, matching the span opened above.
				if (embedImages && image.MimeType == "image/svg+xml" && !hasImageMap) 
					context.BodyWriter.WriteRawContent(new StreamReader(image.Stream).ReadToEnd());
				
				context.BodyWriter.EndElement();
				
				if (renderMap)
					RenderImageMap(context, area, mapName);
					
				CloseArea(context);
				}
			}
		}

		#endregion

		#region Protected

		protected abstract void ApplyAreaAttributes(ILayoutArea area, IPageContext context, RenderInfo info, NameValueCollection attributes);

		protected abstract void CloseArea(IPageContext context);

		/// <summary>
		/// Each non-zero border width becomes a negative margin on that side; string.Format without
		/// a provider formats the length using the current culture.
		/// </summary>
		protected static string GetAreaMarginStyle(ILayoutArea area, Unit units)
		{
			var borders = HtmlStyleHelper.GetAreaBorderWidths(area, units, true);
			var top = borders.Top;
			var left = borders.Left;
			var right = borders.Right;
			var bottom = borders.Bottom;
			

			var margins = string.Empty;
			margins += top.IsZero 
												? string.Empty 
												: string.Format ("margin-top:{0};", - top);
			margins += left.IsZero 
												? string.Empty 
												: string.Format ("margin-left:{0};", - left);
			margins += right.IsZero 
												? string.Empty 
												: string.Format ("margin-right:{0};", - right);
			margins += bottom.IsZero 
												? string.Empty 
												: string.Format ("margin-bottom:{0};", - bottom);
			
			return margins;
		}

		/// <summary>
		/// Returns false by default; subclasses can override it to keep the wrapper background for
		/// images.
		/// </summary>
		protected virtual bool HasCustomBackground(IPageContext context, ILayoutArea area) 
		{
			return false;
		}

		/// <summary>
		/// Hook for subclasses to add wrapper attributes; by default it does nothing.
		/// </summary>
		protected virtual void PrepareImageAttributes(IPageContext context, ILayoutArea area, string imageName, NameValueCollection attributes) 
		{
		}

		/// <summary>
		/// For every interactive area, writes one map area per region entity, with its action
		/// rendered as a link.
		/// </summary>
		protected virtual void RenderImageMap(IPageContext context, ILayoutArea area, string mapName) 
		{
			context.BodyWriter.StartElement("map");
			context.BodyWriter.AddAttribute("name", mapName);
				
			foreach (var interactiveArea in area.InteractivityAreas)
				foreach (var mapArea in GetImageMapAreas(interactiveArea.Region, - area.Left, - area.Top))
					LinkRenderer.RenderLink (context, null, interactiveArea.Action, null, null, mapArea);
					
			context.BodyWriter.EndElement ();	
		}
		
		/// <summary>
		/// Lazily shifts compiled region entities by the given offsets; for example, a rect at
		/// (1500, 800) with offsets -1000 and -500 lands at (500, 300), relative to the image.
		/// </summary>
		protected static IEnumerable<ImageMapArea> GetImageMapAreas(RegionEx region, float offsetLeft, float offsetTop)
		{
			var offsetX = offsetLeft;
			var offsetY = offsetTop;

			Func<PointF, PointF> offsetAndConvert = (point) => new PointF(point.X + offsetX, point.Y + offsetY);

			foreach (var entity in CompiledRegionExtensions.Compile(region).Entities)
			{
				if (entity.IsRect)
				{
					var rect = entity.Rectangle;
					rect.Offset(offsetX, offsetY);
					yield return ImageMapArea.Rect(rect);
				}
				else
				{
					yield return ImageMapArea.Polygon(entity.Points.Select(offsetAndConvert).ToList());
				}
			}
		}

		/// <summary>
		/// Uses the accessible description when it is non-empty, and otherwise falls back to the
		/// item's name.
		/// </summary>
		protected virtual string GetAlternateText(IReportItem item)
		{
			var accessible = item as IAccessibleItem;

			if (!string.IsNullOrEmpty(accessible?.AccessibleDescription))
				return accessible?.AccessibleDescription;
				
			return item.Name;
		}

		#endregion

		#endregion
	}

	#endregion

}
