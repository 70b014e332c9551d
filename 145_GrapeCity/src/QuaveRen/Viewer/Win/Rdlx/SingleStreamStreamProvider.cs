/*
 * Stream provider that directs the rendering into one stream supplied by the caller, used as the
 * only primary output. Secondary streams are not supported. CreatePrimaryStream records a
 * StreamInfo named by a relative URI made from this provider's hash code and the suggested
 * extension. Opening that info returns the caller's stream itself.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	/// <summary>
	/// This stream provider expects to be given a stream already. It saves the rendering into
	/// that stream and it does not seal the stream.
	/// </summary>
	internal sealed class SingleStreamStreamProvider : StreamProvider
	{
		private readonly Stream _stream;
		private StreamInfo _primaryStream;

		public SingleStreamStreamProvider( Stream stream ) : base()
		{
			_stream=stream;
		}

		public override StreamInfo CreatePrimaryStream( string mimeType, string suggestedFileExtension )
		{
			// Each call replaces the remembered primary stream. GetPrimaryStream returns null
			// until this has been called.
			return _primaryStream=new SingleStreamInfo( GetStreamUri( suggestedFileExtension ), mimeType, this );
		}

		public override StreamInfo CreateSecondaryStream( string relativeName, string mimeType, string suggestedFileExtension )
		{
			throw new NotSupportedException();
		}

		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		public override StreamInfo[] GetSecondaryStreams()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Adds a dot when the extension lacks one. For example, hash 1234 with "pdf" gives the
		/// relative URI "1234_.pdf", and ".pdf" gives the same result.
		/// </summary>
		private Uri GetStreamUri( string @extension )
		{
			string fakeName=this.GetHashCode() +"_";

			if (!@extension.StartsWith( "." ))
				@extension = "." + @extension;

			string uriString=fakeName + @extension;
			return new Uri( uriString, UriKind.Relative );
		}

		private sealed class SingleStreamInfo : StreamInfo
		{
			public SingleStreamInfo( Uri uri, string mimeType, SingleStreamStreamProvider owner ) : base( uri, mimeType )
			{
				Owner=owner;
			}

			private SingleStreamStreamProvider Owner { get; set; }

			/// <summary>
			/// Returns the same stream object on every call instead of opening a new one.
			/// </summary>
			public override Stream OpenStream()
			{
				return Owner._stream;
			}
		}
	}
}
