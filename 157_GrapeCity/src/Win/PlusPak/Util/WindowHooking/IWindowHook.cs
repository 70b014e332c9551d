/*
 * Abstracts a hookable window: exposes its handle, its outline as a graphics path, and adding or
 * removing message filters.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Win.Core;

namespace GrapeCity.Win.PlusPak.Util.WindowHooking
{
	internal interface IWindowHook
	{
		IntPtr GetWindowHandle();
		System.Drawing.Drawing2D.GraphicsPath GetWindowShape();
		void AddMessageFilter(IMessageFilter value);
		void RemoveMessageFilter(IMessageFilter value);
	}
}
