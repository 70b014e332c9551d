/*
 * Drawing surface for the report renderers, with GDI-like calls: strokes take an IPen, fills take
 * an SvgBrush, text takes an IFont, and images arrive as bytes with a cache id. Besides painting,
 * it records interactive areas, bookmarks and views by their bounds. BeginContainer and
 * BeginAnchorContainer share the single EndContainer, and clipping from SetClip is cleared by
 * ResetClip.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;

internal interface IReportCanvas
{
	void AddInteractiveArea(RectangleF bounds, NameValueCollection customAttributes);
	void AddBookmark(string bookmark, RectangleF bounds);
	void AddView(string name, RectangleF bounds);

	void DrawLine(IPen pen, PointF pt1, PointF pt2);
	void DrawLines(IPen pen, PointF[] points);
	void DrawRectangle(IPen pen, RectangleF rect);
	void DrawEllipse(IPen pen, RectangleF rect);
	void DrawPolygon(IPen pen, PointF[] points);

	void Clear(Color color);

	void FillRectangle(SvgBrush brush, RectangleF rect);
	void FillPolygon(SvgBrush brush, PointF[] points);
	/// <summary>
	/// Lets the caller choose alternate or winding filling, which matters for self-intersecting
	/// polygons.
	/// </summary>
	void FillPolygon(SvgBrush brush, PointF[] points, System.Drawing.Drawing2D.FillMode fillMode);
	void FillEllipse(SvgBrush brush, RectangleF rect);

	void DrawString(string s, IFont font, SvgBrush brush, PointF point);
	void DrawString(string s, IFont font, SvgBrush brush, PointF point, StringFormatEx format);
	void DrawString(string s, IFont font, SvgBrush brush, RectangleF layoutRectangle);
	void DrawString(string s, IFont font, SvgBrush brush, RectangleF layoutRectangle, StringFormatEx format);
	void DrawString(string s, IFont font, SvgBrush brush, RectangleF layoutRectangle, StringFormatEx format, float charSpacing,
					float wordSpacing, float textLength);

	/// <summary>
	/// imageRect is a Size, not a rectangle, while targetRect gives where the image is drawn.
	/// </summary>
	void DrawImage(byte[] image, string cacheId, Size imageRect, RectangleF targetRect, float opacity);

	/// <summary>
	/// Fills and strokes one path in a single call.
	/// </summary>
	void FillAndDrawPath(SvgBrush brush, IPen pen, PathEx path);
	
	void SetClip(RectangleF rect);
	void SetClip(PathEx path);
	void ResetClip();

	
	void BeginContainer();

	void BeginAnchorContainer(string href, string target);

	void EndContainer();
	/// <summary>
	/// Takes a System.Numerics Matrix3x2 rather than a GDI+ Matrix.
	/// </summary>
	void SetTransform(Matrix3x2 tr);
}
