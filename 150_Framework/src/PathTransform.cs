/*
 * Base for transforms that reshape a GraphicsPath; AlignPath runs one and moves the result back
 * onto the input's bounds according to a StringFormat's two alignments.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

/// <summary>
/// 路径变换的基类
/// </summary>
[TypeConverter(typeof(PathTransformConverter))]
abstract class PathTransform
{
	/// <summary>
	/// 把某个符号调整到指定位置
	/// </summary>
	public abstract GraphicsPath Transform(GraphicsPath path);

	/// <summary>
	/// 返回类型名称
	/// </summary>
	public override string ToString()
	{
		base.ToString();

		return this.GetType().Name;
	}

	/// <summary>
	/// 变换路径，并按指定格式对齐到原路径的位置
	/// </summary>
	internal static GraphicsPath AlignPath(GraphicsPath path, PathTransform symbol, StringFormat format)
	{
		// The bounds are read before Transform so the original placement is known, whatever path
		// comes back.
		RectangleF rect = path.GetBounds();
		path = symbol.Transform(path);
		RectangleF symbolBounds = path.GetBounds();

		Matrix matrix = new Matrix();
		float dx = rect.X - symbolBounds.X;
		float dy = rect.Y - symbolBounds.Y;

		// Near keeps the left edges level; with bounds 100 wide and a 40-wide symbol, Center adds
		// 30 to dx and Far adds 60.
		if (format.Alignment == StringAlignment.Center)
		{
			dx += (rect.Width - symbolBounds.Width) / 2;
		}
		else if (format.Alignment == StringAlignment.Far)
		{
			dx += (rect.Width - symbolBounds.Width);
		}

		if (format.LineAlignment == StringAlignment.Center)
		{
			dy += (rect.Height - symbolBounds.Height) / 2;
		}
		else if (format.LineAlignment == StringAlignment.Far)
		{
			dy += (rect.Height - symbolBounds.Height);
		}

		matrix.Translate(dx, dy);
		path.Transform(matrix);

		return path;
	}
}
