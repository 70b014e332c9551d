/*
 * Declares a low-level drawing backend. It pairs BeginRender with EndRender and StartGroup with
 * EndGroup, sets a viewport size and clip rectangles, and draws ellipses, rectangles, lines,
 * splines, polygons, pie and donut segments, strings and images. Coordinates are floats or PointF
 * arrays, and MeasureString supports layout.
 */
using System.Drawing;

namespace DataVisualization.RenderEngine
{
	public interface IRenderEngine
	{
		RenderContext Context { get; }
		void BeginRender();
		void EndRender();
		void SetViewportSize(float width, float height);
		void AddClipRect(RectangleF clipRect, string clipPath);
		void StartGroup(string className, string clipPath);
		void EndGroup();
		void DrawEllipse(float cx, float cy, float rx, float ry);
		void DrawRect(float x, float y, float w, float h);
		void DrawLine(float x1, float y1, float x2, float y2);
		void DrawLines(PointF[] points);
		void DrawSplines(PointF[] points);
		void DrawPolygon(PointF[] points);
		void DrawPieSegment(float cx, float cy, float radius, float startAngle, float sweepAngle);
		void DrawDonutSegment(float cx, float cy, float radius, float innerRadius, float startAngle, float sweepAngle);
		/// <summary>
		/// DrawString takes an integer Point, while DrawStringRotated takes PointF positions.
		/// </summary>
		void DrawString(string text, Point pt);
		void DrawStringRotated(string text, PointF pt, PointF center, float angle);
		void DrawImage(string imageHref, float x, float y, float w, float h);
		SizeF MeasureString(string text);
	}
}
