using System.Drawing;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using System.Numerics;
using LineJoin = GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// Device-independent graphics surface.
	/// </summary>
	/// <remarks>
	/// <para>This is the basic class that implements graphics surface and provides methods for
	/// basic 2D graphics operations such as drawing and filling point sets and more complex
	/// primitives, which user specifies by data. Methods may accept different parameters for
	/// graphics primitives drawing in addition to graphics primitive data. Inheritors of this
	/// class must provide particular implementation of methods for a certain device and/or
	/// graphics library.</para>
	/// <para>As the canvas is intended for the developer's use in particular cases only it is
	/// marked as never browsed in designer.</para>
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Canvas
	{
		/// <summary>
		/// Defines the clip region; inheritors must override this method.
		/// </summary>
		/// <param name="rect">Clip region rectangle, specified in surface coordinates.</param>
		public abstract void SetClip(RectangleF rect);

		/// <summary>
		/// Resets the clip region specified earlier to the entire surface.
		/// </summary>
		public abstract void ResetClip();

		/// <summary>
		/// Draws the polyline; inheritors must override this method.
		/// </summary>
		/// <param name="polyline">Points and control points that define the polyline.</param>
		/// <param name="color">Color that is used for the line drawing.</param>
		/// <param name="width">Width of the line.</param>
		/// <param name="style">Style of the line.</param>
		/// <param name="isClosed">Whether the polyline must be closed or not.</param>
		/// <param name="isCentered">Whether to center the line or not.</param>
		/// <param name="lineJoin">Line join style where line-end points are connected.</param>
		public abstract void DrawPolyline(PointF[] polyline, Color color, int width, LineStyle style, bool isClosed, bool isCentered, LineJoin lineJoin);

		/// <summary>
		/// Draws a single segment; inheritors must override this method.
		/// </summary>
		/// <param name="p1">The start point of the line.</param>
		/// <param name="p2">The end point of the line.</param>
		/// <param name="color">The line color.</param>
		public abstract void DrawLine(PointF p1, PointF p2, Color color);

		/// <summary>
		/// Draws a path; inheritors must override this method.
		/// </summary>
		/// <param name="path">The path to draw.</param>
		/// <param name="color">The line color.</param>
		/// <param name="width">The line width.</param>
		/// <param name="style">The line style.</param>
		public abstract void DrawPath(GraphicsPath path, Color color, int width, LineStyle style);

		/// <summary>
		/// Fills the path using a gradient defined by user; inheritors must override this method.
		/// </summary>
		/// <param name="path">The path to fill.</param>
		/// <param name="surroundPath">Defines path which will be filled with the end gradient color (optional).</param>
		/// <param name="centerPoint">Defines location of gradient's colors (optional).</param>
		/// <param name="centerColor">Color of the center point (optional)</param>
		/// <param name="colors">The list of color that define the gradient</param>
		/// <param name="brushTransform">Transformation of a brush.</param>
		public abstract void FillPath(GraphicsPath path, GraphicsPath surroundPath, PointF? centerPoint, Color centerColor, Color[] colors, Matrix3x2 brushTransform);

		/// <summary>
		/// Fills the path using a predefined gradient settings; inheritors must override this method.
		/// </summary>
		/// <param name="path">The path to fill.</param>
		/// <param name="bounds">The outline rectangle that is used for gradient preparation.</param>
		/// <param name="colors">The list of color that define the gradient</param>
		/// <param name="projections">The list of values that define positions of the gradient colors that specified start and end point positions for gradient drawing.</param>
		/// <param name="angle">Angle of rotation of start and end gradient points.</param>
		/// <param name="brushTransform">Transformation of a brush.</param>
		public abstract void FillPath(GraphicsPath path, RectangleF bounds, Color[] colors, float[] projections, float angle, Matrix3x2 brushTransform);

		/// <summary>
		/// Fills the path with the specified color; inheritors must override this method.
		/// </summary>
		/// <param name="path">The path to fill.</param>
		/// <param name="color">Fill color.</param>
		public abstract void FillPath(GraphicsPath path, Color color);

		/// <summary>
		/// Fills the path with the hatch style; inheritors must override this method.
		/// </summary>
		/// <param name="path">The path to fill.</param>
		/// <param name="hatchStyle">Fill pattern used to fill the specified path.</param>
		/// <param name="foreColor">The color of hatch lines.</param>
		/// <param name="backColor">The color of space between hatch lines.</param>
		public abstract void FillPath(GraphicsPath path, HatchStyle hatchStyle, Color foreColor, Color backColor);

		/// <summary>
		/// Fills the path with the specified image; inheritors must override this method.
		/// </summary>
		/// <param name="path">The path to fill.</param>
		/// <param name="image">The image used as the brush of the fill.</param>
		/// <param name="repeat">Whether to repeat the specified image during the fill or not.</param>
		/// <param name="opacity">The opacity of brush.</param>
		/// <param name="brushTransform">Transformation of a brush.</param>
		public abstract void FillPath(GraphicsPath path, Drawing.Image image, bool repeat, float opacity, Matrix3x2 brushTransform);

		/// <summary>
		/// Pushes the context of the antialiasing mode onto a stack; inheritors must override this
		/// method.
		/// </summary>
		/// <param name="mode">The new antialiasing mode.</param>
		/// <remarks>
		/// To reset the mode, used <see cref="PopAAMode"/>.
		/// </remarks>
		public abstract void PushAAMode(AntiAliasMode mode);

		/// <summary>
		/// Resets the antialiasing mode to the previous. Inheritors must override this method.
		/// </summary>
		/// <see cref="PushAAMode"/>
		public abstract void PopAAMode();

		/// <summary>
		/// Measures the specified string using the specified text styles. Inheritors must override
		/// this method.
		/// </summary>
		/// <param name="text">The string to measure.</param>
		/// <param name="textStyle">Text styles to apply.</param>
		/// <returns>Text sizes.</returns>
		/// <remarks>
		/// If <i>text</i> is empty or null it measures height of the line.
		/// </remarks>
		public abstract SizeF MeasureText(string text, TextStyle textStyle);

		/// <summary>
		/// Draws a string in a rectangle with the specified text style; inheritors must override
		/// this method.
		/// </summary>
		/// <param name="text">The string to draw.</param>
		/// <param name="textStyle">The text style to reflect.</param>
		/// <param name="bounds">The text-draw rectangle.</param>
		/// <param name="rotationAnchor">The origin of <paramref name="bounds"/> rotation.</param>
		public abstract void DrawText(string text, TextStyle textStyle, RectangleF bounds, PointF rotationAnchor);

		/// <summary>
		/// Pushes the context to the stack in preparation for the shape-region calculation; inheritors
		/// must override this method.
		/// </summary>
		public abstract void RegisteredDrawStart();

		/// <summary>
		/// Pops the context from the stack and calculates the region obtained by drawing all
		/// polygons since the <see cref="RegisteredDrawStart"/> method; inheritors must override
		/// this method.
		/// </summary>
		/// <param name="region">The region where all polygons are drawn.</param>
		/// <param name="bounds">The bounds of the region.</param>
		public abstract void RegisteredDrawEnd(out Drawing.Region region, out RectangleF bounds);
	}
}
