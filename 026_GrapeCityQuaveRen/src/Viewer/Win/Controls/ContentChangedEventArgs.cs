/*
 * Event data holding one value of type T, fixed at construction.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal sealed class ContentChangedEventArgs<T> : EventArgs
	{
		public ContentChangedEventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}
}
