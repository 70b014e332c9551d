/*
 * Hands out in-memory streams for rendering output. Each Create call builds a MemoryStreamInfo
 * with a relative URI from GetStreamUri; the provider keeps the latest primary stream and every
 * secondary one, and the Get methods return them. A stream info creates its buffer lazily on the
 * first OpenStream and returns the same object on later calls. Once the caller has closed it, the
 * next OpenStream hands back a new stream over a copy of the bytes written so far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Rendering.IO
{
	/// <summary>
	/// Provides streams that reside in-memory.
	/// </summary>
	public class MemoryStreamProvider : StreamProvider
	{
		private MemoryStreamInfo _primaryStream;
		private int _streamCounter;
		private readonly List<MemoryStreamInfo> _secondaryStreams = new List<MemoryStreamInfo>();

		/// <summary>
		/// Defines common functions and properties for stream info construction.
		/// </summary>
		private sealed class MemoryStreamInfo : StreamInfo
		{
			private CallBackMemoryStream _stream;

			public MemoryStreamInfo(Uri uri, string mimeType)
				: base(uri, mimeType)
			{
			}

			/// <inheritdoc />
			public override Stream OpenStream()
			{
				if (_stream == null)
					_stream = new CallBackMemoryStream();

				// A closed MemoryStream can no longer be read or written, but ToArray still
				// returns its contents, so reopening copies them into a new writable stream
				// positioned at 0.
				if (_stream.IsClosed)
				{
					var memory = _stream.ToArray();
					_stream = new CallBackMemoryStream(memory, 0, memory.Length, true, true);
				}

				return _stream;
			}
		}

		#region StreamProvider Members

		/// <inheritdoc />
		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			// Calling this again replaces the earlier primary stream instead of throwing.
			_primaryStream = new MemoryStreamInfo(GetStreamUri(suggestedFileExtension), mimeType);
			return _primaryStream;
		}

		/// <inheritdoc />
		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
			var stream = new MemoryStreamInfo(GetStreamUri(suggestedFileExtension), mimeType);
			_secondaryStreams.Add(stream);
			return stream;
		}

		/// <inheritdoc />
		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		/// <inheritdoc />
		public override StreamInfo[] GetSecondaryStreams()
		{
			var streams = _secondaryStreams.ToArray();
			return streams;
		}

		#endregion

		/// <summary>
		/// custom stream that reports whether it has been closed.
		/// </summary>
		private sealed class CallBackMemoryStream : MemoryStream
		{
			public CallBackMemoryStream()
			{
			}

			public CallBackMemoryStream(byte[] buffer, int index, int count, bool writeable, bool publiclyVisible)
				: base(buffer, index, count, writeable, publiclyVisible)
			{
			}

			/// <inheritdoc />
			public override void Close()
			{
				base.Close();
				IsClosed = true;
			}

			public bool IsClosed { get; private set; }
		}

		/// <summary>
		/// To override the StreamBaseName
		/// </summary>
		/// <since>10.0</since>
		protected virtual string StreamBaseName
		{
			get { return @"Memory"; }
		}

		/// <summary>
		/// Gets the URI of a new stream.
		/// </summary>
		/// <since>10.0</since>
		protected virtual Uri GetStreamUri(string extension)
		{
			// The provider's hash code plus a counter that rises on every call keeps names
			// distinct within one provider; e.g. hash 1234, counter 0 and extension "png" give the
			// relative URI "Memory1234_0.png".
			var name = GetHashCode() + @"_" + _streamCounter++;
			var fn = name + (extension.StartsWith(@".") ? extension : @"." + extension);
			return new Uri(StreamBaseName + fn, UriKind.Relative);
		}
	}
}
