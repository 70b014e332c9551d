using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.IO
{
	/// <summary>
	/// StreamProvider base defines the flows necessary to allow
	/// a renderer to create streams for rendering.
	/// The renderer is responsible for creating all streams so that things
	/// like file names are unique, memory allocation per stream is 
	/// determined, etc.
	/// </summary>
	/// 
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
	public abstract class StreamProvider
	{
		/// <summary>
		/// Constructs a new stream and associated URL and adds it to the 
		/// rendering engine's primary stream list.
		/// </summary>
		/// <param name="mimeType">The MIME type format of the content in the stream.</param>
		/// <returns> A stream to be used for rendering data.</returns>
		public abstract StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension);

		/// <summary>
		/// Constructs a secondary stream and associated URL.
		/// </summary>
		/// <param name="relativeName">The name used by output data to reference the content in this stream.</param>
		/// <param name="mimeType">The MIME type format of the content in the stream.</param>
		/// <returns> A stream to be used for rendering data.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Type", Justification = "audited")]
		public abstract StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension);

		/// <summary>
		/// Returns the primary stream associated with a renderer (learned 
		/// via a call to CreatePrimaryStream);
		/// </summary>
		/// <returns>A stream object from which to read content.</returns>
		public abstract StreamInfo GetPrimaryStream();

		/// <summary>
		/// Returns an array of any secondary streams for the renderer.
		/// </summary>
		/// <returns>An array of stream objects for this renderer.</returns>
		public abstract StreamInfo[] GetSecondaryStreams();

		/// <summary>
		/// Called by the renderer when a rendering error occurs allowing this
		/// <see cref="StreamProvider"/> to clean up temporary resources.
		/// </summary>
		public virtual void CleanUpOnError() { }
	}
}
