/*
 * Keeps render output in memory. Each created stream gets a relative URI built from the provider's
 * hash code and a running counter, and hands out a memory stream that remembers being closed.
 * Reopening a closed stream yields a fresh readable, writable copy of its bytes, so results can be
 * read back after the renderer has closed them.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.QuaveRen.Rendering.IO
{
	/// <summary>
	/// Provider used to support stream arrays.
	/// </summary>
	public class MemoryStreamProvider : StreamProvider
	{
		private MemoryStreamInfo _primaryStream;
		private readonly List<MemoryStreamInfo> _secondaryStreams = new List<MemoryStreamInfo>();
		private int _streamCounter;

		/// <summary>
		/// Base name of streams.
		/// </summary>
		protected virtual string StreamBaseName
		{
			get { return "Memory"; }
		}

		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			// Each call replaces the previous primary stream; the old one is not kept among the
			// secondary streams.
			_primaryStream = new MemoryStreamInfo(GetStreamUri(suggestedFileExtension), mimeType);
			return _primaryStream;
		}

		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
			// The URI depends only on the counter and extension, not on relativeName.
			var result = new MemoryStreamInfo(GetStreamUri(suggestedFileExtension), mimeType);
			_secondaryStreams.Add(result);
			return result;
		}

		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;  //Existing SVG rendering support code may require this value to not be null.
		}

		public override StreamInfo[] GetSecondaryStreams()
		{
			var result = _secondaryStreams.ToArray();
			return result;
		}

		/// <summary>
		/// Generates a stream's uri.
		/// </summary>
		/// <param name="extension">File extension</param>
		/// <returns></returns>
		protected virtual Uri GetStreamUri(string extension)
		{
			// For example, hash code 42, counter 3 and extension "png" give "Memory42_3.png"; the
			// counter rises after each use, so names within one provider differ.
			var fileName = GetHashCode() + "_" + _streamCounter++;
			if (!extension.StartsWith("."))
				extension = "." + extension;
			fileName += extension;

			return new Uri(StreamBaseName + fileName, UriKind.Relative);
		}

		private sealed class MemoryStreamInfo : StreamInfo
		{
			private CallBackMemoryStream _stream;

			public MemoryStreamInfo(Uri uri, string mimeType) : base(uri, mimeType) { }

			public override Stream OpenStream()
			{
				if (_stream == null)
				{
					_stream = new CallBackMemoryStream();
				}

				// A closed MemoryStream cannot be read, but ToArray still returns its contents;
				// the copy wraps them starting at position 0.
				if (_stream.IsClosed)
				{
					//Create an accessible copy of the stream. 
					var old = _stream.ToArray();
					_stream = new CallBackMemoryStream(old, 0, old.Length, true, true);
				}
				return _stream;
			}

		}

		private sealed class CallBackMemoryStream : MemoryStream
		{
			private bool _isClosed;

			public CallBackMemoryStream() { }

			public CallBackMemoryStream(byte[] buffer, int index, int count, bool writeable, bool publiclyVisible)
				: base(buffer, index, count, writeable, publiclyVisible)
			{
			}

			public override void Close()
			{
				base.Close();
				_isClosed = true;
			}

			public bool IsClosed
			{
				get { return _isClosed; }
			}
		}
	}
}
