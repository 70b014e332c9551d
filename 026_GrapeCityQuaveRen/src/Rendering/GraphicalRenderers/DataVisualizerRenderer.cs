/*
 * Draws report-item decorations onto an IDrawingCanvas. DataVisualizerRenderer sends a
 * DataVisualizerInfo to the renderer for its type and tests whether an image, style or layout area
 * carries one from the database. DrawingCanvasExtension fills backgrounds, strokes single or
 * double borders and offsets shadows. It builds pens and brushes from a style's colour and border
 * fields, parsing border style strings case-insensitively. WithClip applies a clip only for the
 * span of a drawing callback.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using Action = System.Action;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
	public static class DataVisualizerRenderer
	{
		/// <summary>
		/// Both range-bar types go to DataBarRenderer2, and the flag marks the progress variant.
		/// Only the icon set uses repeatOption and the resource locator; any other type throws
		/// NotImplementedException naming it.
		/// </summary>
		public static void Render(this DataVisualizerInfo dataVisualizerInfo, IDrawingCanvas canvas, RectangleF area, BackgroundRepeatOption? repeatOption = null)
		{
			switch (dataVisualizerInfo.DataVisualizerType)
			{
			case DataVisualizerType.DataBar:
				DataBarRenderer.DrawDataBar(area, canvas, dataVisualizerInfo.DataVisualizerArgs);
				break;
			case DataVisualizerType.RangeBar:
			case DataVisualizerType.RangeBarProgress:
				DataBarRenderer2.DrawDataBar(area, canvas, dataVisualizerInfo.DataVisualizerType == DataVisualizerType.RangeBarProgress, dataVisualizerInfo.DataVisualizerArgs);
				break;
			case DataVisualizerType.IconSet:
				IconSetRenderer.DrawIconSet(area, canvas, dataVisualizerInfo.DataVisualizerArgs, repeatOption, dataVisualizerInfo.ResourceLocator);
				break;
			case DataVisualizerType.Hatch:
				HatchRenderer.FillHatchRectangle(area, canvas, dataVisualizerInfo.DataVisualizerArgs);
				break;
			case DataVisualizerType.Gradient:
				GradientRenderer.DrawGradientFill(area, canvas, dataVisualizerInfo.DataVisualizerArgs);
				break;
			default:
				throw new NotImplementedException(dataVisualizerInfo.DataVisualizerType.ToString());
			}
		}

		public static bool IsDataVisualizer(this IImage image)
		{
			// True only for a visualizer value whose source is Database; a null image gives false.
			if (image?.Value is DataVisualizerInfo)
			{
				return image.Source == ImageSource.Database;
			}
			return false;
		}

		public static bool IsDataVisualizer(this IStyle style)
		{
			if (style?.BackgroundImageValue is DataVisualizerInfo)
			{
				return style.BackgroundImageSource == ImageSource.Database;
			}
			return false;
		}

		/// <summary>
		/// Same test as the IStyle overload, applied to the area's style; a null area or style
		/// gives false.
		/// </summary>
		public static bool IsDataVisualizer(this ILayoutArea area)
		{
			IStyle style = area?.GetStyle();
			if (style != null && style.BackgroundImageValue is DataVisualizerInfo)
			{
				return style.BackgroundImageSource == ImageSource.Database;
			}
			return false;
		}
	}
	public static class DrawingCanvasExtension
	{
		/// <summary>
		/// None means RenderBorder draws nothing, while Convert still maps it to a solid pen.
		/// </summary>
		private enum PenStyle
		{
			None,
			Solid,
			Dotted,
			Dashed,
			DashDot,
			DashDotDot
		}

		internal static void RenderBackdrop(this IDrawingCanvas canvas, IStyle style, RectangleF bounds)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException("canvas");
			}
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			// A transparent background skips creating a brush, and the brush is disposed after the
			// fill.
			if (!ColorExtension.ToColor(style.BackgroundColor).IsTransparent())
			{
				using BrushEx brush = canvas.CreateBrush(style, bounds);
				canvas.FillRectangle(brush, bounds);
			}
		}

		internal static void RenderBorder(this IDrawingCanvas canvas, IStyle style, RectangleF bounds)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException("canvas");
			}
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			// A border is drawn only when its style is not None and its colour is visible.
			if (GetDefaultBorderStyle(style) == PenStyle.None || ColorExtension.ToColor(style.DefaultBorderColor).IsTransparent())
			{
				return;
			}
			using PenEx penEx = canvas.CreateBorderPen(style);
			// For a double border the pen is a third of the border width, and two outlines are
			// stroked, one inset and one outset by the pen width. A 30-twip border gives a 10-twip
			// pen, so bounds (0,0,100,50) give rectangles (10,10,80,30) and (-10,-10,120,70).
			if (IsBorderDouble(style))
			{
				PathEx pathEx = new PathEx();
				PathEx pathEx2 = new PathEx();
				RectangleF bounds2 = new RectangleF(bounds.X + penEx.Width, bounds.Y + penEx.Width, bounds.Width - 2f * penEx.Width, bounds.Height - 2f * penEx.Width);
				RectangleF bounds3 = new RectangleF(bounds.X - penEx.Width, bounds.Y - penEx.Width, bounds.Width + 2f * penEx.Width, bounds.Height + 2f * penEx.Width);
				pathEx.AddRectangle(bounds2);
				canvas.DrawAndFillPath(penEx, null, pathEx);
				pathEx2.AddRectangle(bounds3);
				canvas.DrawAndFillPath(penEx, null, pathEx2);
			}
			else
			{
				PathEx pathEx3 = new PathEx();
				pathEx3.AddRectangle(bounds);
				canvas.DrawAndFillPath(penEx, null, pathEx3);
			}
		}

		internal static void RenderShadow(this IDrawingCanvas canvas, IStyle style, RectangleF bounds, double shadowIntensity)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException("canvas");
			}
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			float num = style.ShadowOffset.ToTwips();
			// A zero or negative offset draws no shadow.
			if (!(num <= 0f))
			{
				// shadowIntensity is a percentage turned into alpha: 50 gives 127.5, which the
				// byte cast truncates to 127.
				Color color = Color.FromArgb((byte)(shadowIntensity * 255.0 / 100.0), 0, 0, 0);
				using BrushEx canvasBrush = canvas.CreateSolidBrush(color);
				// Same size as bounds, moved right and down by the offset; only the shadow itself
				// is filled here.
				RectangleF bounds2 = new RectangleF(bounds.X + num, bounds.Y + num, bounds.Width, bounds.Height);
				canvas.FillRectangle(canvasBrush, bounds2);
			}
		}

		internal static PenEx CreateBorderPen(this IDrawingCanvas canvas, IStyle penStyle)
		{
			return canvas.CreateBorderPen(penStyle, 0.0);
		}

		/// <summary>
		/// transparency is applied to the border colour. Double borders get a pen a third as wide
		/// with no dash set; others get the dash from the border style.
		/// </summary>
		internal static PenEx CreateBorderPen(this IDrawingCanvas canvas, IStyle penStyle, double transparency)
		{
			Color color = ColorExtension.ToColor(penStyle.DefaultBorderColor);
			float width = penStyle.DefaultBorderWidth.ToTwips();
			PenEx penEx = canvas.CreatePen(ColorExtension.ApplyTransparency(color, transparency), width);
			if (IsBorderDouble(penStyle))
			{
				penEx.Width /= 3f;
			}
			else
			{
				penEx.DashStyle = Convert(GetDefaultBorderStyle(penStyle));
			}
			return penEx;
		}

		/// <summary>
		/// An empty or null style is not double; any other name is parsed against
		/// BorderDrawingStyle2008, and Enum.Parse throws for a name that enum lacks.
		/// </summary>
		private static bool IsBorderDouble(IStyle penStyle)
		{
			if (!string.IsNullOrEmpty(penStyle.DefaultBorderStyle))
			{
				return (BorderDrawingStyle2008)Enum.Parse(typeof(BorderDrawingStyle2008), penStyle.DefaultBorderStyle, ignoreCase: true) == BorderDrawingStyle2008.Double;
			}
			return false;
		}

		internal static BrushEx CreateBrush(this IDrawingCanvas canvas, Color color, double transparency)
		{
			return canvas.CreateSolidBrush(ColorExtension.ApplyTransparency(color, transparency));
		}

		public static BrushEx CreateBrush(this IDrawingCanvas canvas, IStyle style, RectangleF boundRectEx)
		{
			return canvas.CreateBrush(style, boundRectEx, 0.0);
		}

		internal static BrushEx CreateBrush(this IDrawingCanvas canvas, IStyle style, RectangleF boundRectEx, double transparency)
		{
			return FrameRenderer.CreateBrush(canvas, style, boundRectEx, transparency);
		}

		/// <summary>
		/// None maps to Solid, so callers check for None themselves, as RenderBorder does; values
		/// outside the enum throw.
		/// </summary>
		private static PenStyleEx Convert(PenStyle style)
		{
			return style switch
			{
				PenStyle.None => PenStyleEx.Solid,
				PenStyle.Solid => PenStyleEx.Solid,
				PenStyle.Dashed => PenStyleEx.Dash,
				PenStyle.Dotted => PenStyleEx.Dot,
				PenStyle.DashDot => PenStyleEx.DashDot,
				PenStyle.DashDotDot => PenStyleEx.DashDotDot,
				_ => throw new ArgumentOutOfRangeException("style"),
			};
		}

		/// <summary>
		/// An empty string means no border; otherwise the name is parsed into BorderDrawingStyle.
		/// </summary>
		private static PenStyle GetDefaultBorderStyle(IStyle style)
		{
			if (string.IsNullOrEmpty(style.DefaultBorderStyle))
			{
				return PenStyle.None;
			}
			return GetPenStyle((BorderDrawingStyle)Enum.Parse(typeof(BorderDrawingStyle), style.DefaultBorderStyle, ignoreCase: true));
		}

		/// <summary>
		/// Double, Groove, Inset, Outset, Ridge and WindowInset all map to Solid; None and unlisted
		/// values map to None.
		/// </summary>
		private static PenStyle GetPenStyle(BorderDrawingStyle borderStyle)
		{
			return borderStyle switch
			{
				BorderDrawingStyle.Solid => PenStyle.Solid,
				BorderDrawingStyle.DashDot => PenStyle.DashDot,
				BorderDrawingStyle.DashDotDot => PenStyle.DashDotDot,
				BorderDrawingStyle.Dashed => PenStyle.Dashed,
				BorderDrawingStyle.Dotted => PenStyle.Dotted,
				BorderDrawingStyle.Double => PenStyle.Solid,
				BorderDrawingStyle.Groove => PenStyle.Solid,
				BorderDrawingStyle.Inset => PenStyle.Solid,
				BorderDrawingStyle.None => PenStyle.None,
				BorderDrawingStyle.Outset => PenStyle.Solid,
				BorderDrawingStyle.Ridge => PenStyle.Solid,
				BorderDrawingStyle.WindowInset => PenStyle.Solid,
				_ => PenStyle.None,
			};
		}

		/// <summary>
		/// Unlike GetDefaultBorderStyle, this parses the string straight into the private PenStyle
		/// names. Only None, Solid, Dotted, Dashed, DashDot and DashDotDot parse, and an empty
		/// style gives Solid.
		/// </summary>
		internal static PenStyleEx GetDefaultPenStyle(this IStyle style)
		{
			if (!string.IsNullOrEmpty(style.DefaultBorderStyle))
			{
				return Convert((PenStyle)Enum.Parse(typeof(PenStyle), style.DefaultBorderStyle, ignoreCase: true));
			}
			return PenStyleEx.Solid;
		}

		/// <summary>
		/// With no clip path, the callback runs without touching canvas state. Otherwise the clip
		/// is intersected after PushState, and PopState in finally restores it even if drawContent
		/// throws.
		/// </summary>
		internal static void WithClip(this IDrawingCanvas canvas, PathEx clipPath, Action drawContent)
		{
			if (canvas == null)
			{
				throw new ArgumentNullException("canvas");
			}
			if (clipPath == null)
			{
				drawContent();
				return;
			}
			canvas.PushState();
			try
			{
				canvas.IntersectClip(clipPath);
				drawContent();
			}
			finally
			{
				canvas.PopState();
			}
		}
	}
}
