/*
 * Two path effects: a drop shadow that fills an offset copy of the path outside the shape, and an
 * outline drawn as stacked strokes that narrow and grow more opaque, optionally clipped to the
 * path's inside or outside.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;

/// <summary>
/// 投影效果
/// </summary>
class DropShadowEffect : PathEffect
{
	public DropShadowEffect()
	{

	}

	private float distance = 5f;

	/// <summary>
	/// 获取或设置阴影的偏移距离（以像素为单位）
	/// </summary>
	public float Distance
	{
		get { return distance; }
		set { distance = value; }
	}

	private Color shadowColor = SystemColors.GrayText;

	/// <summary>
	/// 获取或设置呈现阴影的颜色
	/// </summary>
	public Color ShadowColor
	{
		get { return shadowColor; }
		set { shadowColor = value; }
	}

	public override void ApplyEffect(Graphics graphics, GraphicsPath graphicsPath)
	{
		using (Brush brush = new SolidBrush(this.ShadowColor))
		{
			// Graphics.Clip returns a copy, so the saved region restores the old clip; excluding
			// the path keeps the shadow from covering the shape.
			Region region = graphics.Clip;

			graphics.ExcludeClip(new Region(graphicsPath));

			// Offsets the shadow right and down by Distance, then undoes the offset so later
			// drawing is unshifted.
			graphics.TranslateTransform(this.Distance, this.Distance);
			graphics.FillPath(brush, graphicsPath);
			graphics.TranslateTransform(-this.Distance, -this.Distance);

			graphics.Clip = region;
		}
	}
}

/// <summary>
/// 轮廓效果
/// </summary>
class OutlineEffect : PathEffect
{
	Color outlineColor = Color.Gray;
	int width = 10;
	OutlineMode mode;

	/// <summary>
	/// 获取或设置轮廓的颜色
	/// </summary>
	public Color OutlineColor
	{
		get { return outlineColor; }
		set { outlineColor = value; }
	}

	/// <summary>
	/// 获取或设置轮廓的宽度
	/// </summary>
	public int Width
	{
		get { return width; }
		set { width = value; }
	}

	/// <summary>
	/// 获取或设置轮廓的绘制模式
	/// </summary>
	public OutlineMode Mode
	{
		get { return mode; }
		set { mode = value; }
	}

	public override void ApplyEffect(Graphics graphics, GraphicsPath graphicsPath)
	{
		Region region = null;

		// 检测画刷模式
		if (this.Mode == OutlineMode.Outside)
		{
			#region 如果是带有嵌套效果
			region = graphics.Clip;

			graphics.ExcludeClip(new Region(graphicsPath));
			#endregion
		}
		else if (this.Mode == OutlineMode.Inside)
		{
			#region 如果是带有全部效果
			region = graphics.Clip;
			graphics.Clip = new Region(graphicsPath);
			#endregion
		}

		// 计算渐变色
		for (int i = 0; i < this.Width; i++)
		{
			// Pass i strokes at width Width-i with alpha 255/(Width-i): for Width 10, pass 0 is 10
			// wide at alpha 25 and the last pass is 1 wide at 255, so the line is darkest on the
			// path and fades outward.
			using (Pen pen = new Pen(Color.FromArgb(255 / (this.Width - i), this.OutlineColor), this.Width - i))
			{
				#region 边角的处理
				pen.LineJoin = LineJoin.Round;
				graphics.DrawPath(pen, graphicsPath);
				#endregion
			}
		}

		// 恢复区域
		if (this.Mode != OutlineMode.Both)
		{
			graphics.Clip = region;
		}
	}
}
