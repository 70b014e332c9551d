/*
 * Abstract painter for framework parts: a subclass draws a part into a rectangle and reports its
 * padding, preferred size and whether it is supported, and each call receives a PartState that
 * describes what to draw.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

/// <summary>
/// 绘制部件的抽象渲染器
/// </summary>
abstract class ItemRenderer
{
	#region static属性和方法

	/// <summary>
	/// 根据组合的枚举值，返回具体的枚举值
	/// </summary>
	public static ContentModel ResolveState(ContentModel back)
	{
		// Flags are tested in this fixed order, and the first one whose bits are all set in back
		// wins, so a back holding both White and Transparent resolves to White.
		if ((back & ContentModel.White) == ContentModel.White)
		{
			return ContentModel.White;
		}
		if ((back & ContentModel.TransparentWhite) == ContentModel.TransparentWhite)
		{
			return ContentModel.TransparentWhite;
		}
		if ((back & ContentModel.Transparent) == ContentModel.Transparent)
		{
			return ContentModel.Transparent;
		}
		if ((back & ContentModel.Default) == ContentModel.Default)
		{
			return ContentModel.Default;
		}

		if ((back & ContentModel.Color) == ContentModel.Color)
		{
			return ContentModel.Color;
		}

		return ContentModel.None;
	}
	/// <summary>
	/// 获取默认绘制对象的实例
	/// </summary>
	public static ItemRenderer Default
	{
		get
		{
			// Each read creates a new DefaultPainter, and nothing is cached.
			return new DefaultPainter();
		}
	}
	#endregion

	/// <summary>
	/// 执行绘制对象
	/// </summary>
	public abstract void DrawPart(Graphics g, PartState part, Rectangle rect);
	/// <summary>
	/// 获取此一对象的边距
	/// </summary>
	public abstract Padding GetPadding(PartState part, Rectangle rect);
	/// <summary>
	/// 获取输入框和符号区域 大小
	/// </summary>
	public abstract System.Drawing.Size GetPreferredSize(PartState part, System.Drawing.Size defaultSize);
	/// <summary>
	/// 是否支持
	/// </summary>
	public abstract bool IsSupported { get; }
}
