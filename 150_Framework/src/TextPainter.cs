/*
 * Base for text painters: subclasses draw and measure strings, and report setting changes through
 * PropertyChanged by calling RaisePropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading;


/// <summary>
/// 文本绘制的基类
/// </summary>
[TypeConverter(typeof(TextPainterConverter))]
abstract class TextPainter : INotifyPropertyChanged
{
	#region Event
	/// <summary>
	/// Single backing delegate for PropertyChanged; the accessors below replace it atomically
	/// instead of taking a lock.
	/// </summary>
	PropertyChangedEventHandler propertyChanged;
	#endregion


	/// <summary>
	/// 在指定区域绘制文本
	/// </summary>
	public abstract void DrawText(Graphics g, string text, Font font, Rectangle rect, StringFormat format);
	/// <summary>
	/// 测量文本大小
	/// </summary>
	public abstract SizeF MeasureText(string text, Font font);

	/// <summary>
	/// 属性更改事件
	/// </summary>
	public event PropertyChangedEventHandler PropertyChanged
	{
		add
		{
			PropertyChangedEventHandler previous;
			PropertyChangedEventHandler current = this.propertyChanged;

			// Builds the combined delegate from a snapshot and stores it only if the field still
			// holds that snapshot; if another thread changed the field first, CompareExchange
			// returns the newer value and the loop retries with it.
			do
			{
				previous = current;
				PropertyChangedEventHandler propertyChangedEventHandler = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, propertyChangedEventHandler, previous);
			}
			while ((object)current != (object)previous);
		}
		remove
		{
			PropertyChangedEventHandler previous;
			PropertyChangedEventHandler current = this.propertyChanged;

			// Same retry loop, with Delegate.Remove taking out one subscription.
			do
			{
				previous = current;
				PropertyChangedEventHandler propertyChangedEventHandler = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref this.propertyChanged, propertyChangedEventHandler, previous);
			}
			while ((object)current != (object)previous);
		}
	}

	/// <summary>
	/// 引发 PropertyChanged 事件
	/// </summary>
	protected void RaisePropertyChanged(string info)
	{
		// With no subscribers nothing is raised; info is passed on as the changed property's name.
		if (this.propertyChanged != null)
			this.propertyChanged(this, new PropertyChangedEventArgs(info));
	}

	/// <summary>
	/// 返回类型名称
	/// </summary>
	public override string ToString()
	{
		base.ToString();

		return this.GetType().Name;
	}
}
