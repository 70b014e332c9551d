using System;
using System.IO;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.IO
{
	/// <summary>
	/// Describes a <see cref="T:GrapeCity.QuaveRen.Extensibility.Rendering.IO.StreamProvider" />.
	/// </summary>
	public abstract class StreamInfo
	{
		private readonly Uri _uri;
		private readonly string _mimeType;

		/// <summary>
		/// Initializes a new instance of <see cref="StreamInfo" /> with the given <paramref name="uri" /> and
		/// <paramref name="mimeType" />.
		/// </summary>
		public StreamInfo(Uri uri, string mimeType)
		{
			// Uri is required, so Uri is never null; the mime type may be null.
			if (uri == null)
			{
				throw new ArgumentNullException("uri");
			}

			_uri = uri;
			_mimeType = mimeType;
		}

		/// <summary>
		/// Generates the stream for the output.
		/// </summary>
		public abstract Stream OpenStream();

		/// <summary>
		/// Gets a relative path that uniquely identifies the output stream.
		/// </summary>
		/// <remarks>For the primary stream the output should not have a name and the consumer is expected to reference
		/// the main stream through the null relative uri. The main output path is returned by
		/// <see cref="StreamProvider.GetPrimaryStream" />.
		/// For secondary outputs the uri can contain an arbitrary string that conforms to the URI spec.
		/// Renderers should use uri's that are relative, renderers that don't support relative uri's should strip the
		/// relative path off and render out to their secondary outputs.</remarks>
		public Uri Uri => _uri;

		/// <summary>
		/// Mime-type of this output.
		/// </summary>
		public string MimeType => _mimeType;
	}

	/// <summary>
	/// Used to provide file outputs for a renderer.
	/// </summary>
	public abstract class StreamProvider
	{
		/// <summary>
		/// Request to create the primary output stream for a report.
		/// </summary>
		public abstract StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension);

		/// <summary>
		/// Request to create a secondary output stream.
		/// </summary>
		public abstract StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension);

		/// <summary>
		/// Request to retrieve the primary output stream, may be a new stream or an existing stream created during the same run of the report.
		/// </summary>
		public abstract StreamInfo GetPrimaryStream();

		/// <summary>
		/// Request to retrieve the list of secondary output streams, may be a new stream or an existing stream created during the same run of the report.
		/// </summary>
		public abstract StreamInfo[] GetSecondaryStreams();

		/// <summary>
		/// Cleans up the provider on error, do not call in export providers, ExportEngine handles that.
		/// </summary>
		public virtual void CleanUpOnError()
		{
			// default: no-op
		}
	}
}
