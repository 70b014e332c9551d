/*
 * Abstract base for cloneable, disposable brushes; Dispose does nothing unless a subclass
 * overrides it.
 */
using System;

namespace GrapeCity.QuaveRen.Drawing
{
	public abstract class BrushEx : ICloneable, IDisposable
	{
		public abstract object Clone();

		public virtual void Dispose()
		{
		}
	}
}
