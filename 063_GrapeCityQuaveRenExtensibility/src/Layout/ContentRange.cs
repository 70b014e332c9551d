/*
 * Serializable abstract base for content ranges; each subclass reports the report item that owns
 * its content.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	[Serializable]
	public abstract class ContentRange : IContentRange
	{
		public abstract IReportItem Owner { get; }
	}
}
