using System;
using System.Collections.Specialized;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Export;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// A rendering extension that can be cancelled and reports its progress page by page; written
	/// from the extensions that implement it.
	/// </summary>
	public interface ITrackableRenderingExtension : IRenderingExtension
	{
		void Render(IReport report, StreamProvider streams, NameValueCollection settings, CancellationToken cancel, IProgress<ProgressInfo> progress);
	}
}
