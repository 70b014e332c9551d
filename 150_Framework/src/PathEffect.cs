/*
 * Base for effects drawn around a GraphicsPath on a Graphics; subclasses implement ApplyEffect,
 * and ToString returns the concrete type's short name.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;

/// <summary>
/// 路径效果的基类
/// </summary>
[TypeConverter(typeof(PathEffectConverter))]
abstract class PathEffect
{
	/// <summary>
	/// 对路径应用效果
	/// </summary>
	public abstract void ApplyEffect(Graphics g, GraphicsPath path);

	/// <summary>
	/// 返回类型名称
	/// </summary>
	public override string ToString()
	{
		base.ToString();

		return this.GetType().Name;
	}
}
