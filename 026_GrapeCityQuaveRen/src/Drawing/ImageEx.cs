/*
 * Abstract image base that exposes a size and cloning, with disposal that does nothing unless
 * overridden.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Drawing
{
	public abstract class ImageEx : ICloneable, IDisposable
	{
		public abstract object Clone();

		public abstract SizeF Size { get; }

		public virtual void Dispose()
		{
		}
	}
}
