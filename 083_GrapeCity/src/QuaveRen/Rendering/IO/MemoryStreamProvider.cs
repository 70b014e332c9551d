using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;

namespace GrapeCity.QuaveRen.Rendering.IO
{
	/// <summary>
	/// Provides <see cref="Stream"/>s to a rendering extension.
	/// </summary>
	/// <include file='SelfDocumentedUITypeEditor.doc.xml' path='doc/example[2]/*'/> 
	public class MemoryStreamProvider : StreamProvider
	{
		/// <summary>
		/// Holds a reference to the primary output stream.
		/// </summary>
		private MemoryStreamInfo _primaryStream;

		/// <summary>
		/// Holds a list of secondary output streams.
		/// </summary>
		private readonly List<MemoryStreamInfo> _secondaryStreams = new List<MemoryStreamInfo>();

		/// <summary>
		/// Holds the stream counter.
		/// </summary>
		private int _streamCounter;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryStreamProvider"/> class.
		/// </summary>
		public MemoryStreamProvider()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the stream base name.
		/// </summary>
		protected virtual string StreamBaseName { get { return "Memory"; } }

		#endregion

		#region StreamProvider Members

		/// <summary>
		/// When overridden in a derived class, returns the stream information for 
		/// the primary output stream.
		/// </summary>
		/// <returns>The primary output stream.</returns>
		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			// Unlike the file provider, a second call replaces the primary stream instead of
			// throwing.
			_primaryStream = new MemoryStreamInfo(GetStreamUri(suggestedFileExtension), mimeType);
			return _primaryStream;
		}

		/// <summary>
		/// When overridden in a derived class, returns the stream information for 
		/// the specified secondary output stream. 
		/// </summary>
		/// <param name="relativeName">The relative name of the output stream.</param>
		/// <param name="mimeType">Type of the MIME.</param>
		/// <returns>The secondary stream information for the specified stream ID.</returns>
		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
			// The relative name is not used. Secondary streams are told apart only by the counter
			// in their URI.
			var newStream = new MemoryStreamInfo(GetStreamUri(suggestedFileExtension), mimeType);
			_secondaryStreams.Add(newStream);
			return newStream;
		}


		/// <summary>
		/// When overridden in a derived class, returns the primary output stream.
		/// </summary>
		/// <returns>The primary output stream.</returns>
		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		/// <summary>
		/// When overridden in a derived class, returns the secondary output streams.
		/// </summary>
		/// <returns>The secondary output streams.</returns>
		public override StreamInfo[] GetSecondaryStreams()
		{
			return _secondaryStreams.ToArray();
		}

		#endregion

		#region Overridable

		/// <summary>
		/// Gets the stream URI.
		/// </summary>
		/// <returns>The <see cref="Uri"/>.</returns>
		protected virtual Uri GetStreamUri(string extension)
		{
			// The provider's hash code and a running counter make the name, e.g. hash 1234 and
			// counter 0 with "png" give the relative URI "Memory1234_0.png". The counter increases
			// on every call, so names from one provider do not repeat.
			string add = GetHashCode().ToString() + "_";
			add += _streamCounter++;

			if (!extension.StartsWith("."))
				extension = "." + extension;
				
			string relative = add + extension;
			return new Uri(StreamBaseName + relative, UriKind.Relative);
		}

		#endregion

		/// <summary>
		/// Holds information for a memory stream reference.  
		/// </summary>
		private sealed class MemoryStreamInfo : StreamInfo
		{
			/// <summary>
			/// Holds a reference to the stream.
			/// </summary>
			private CallBackMemoryStream _stream;

			/// <summary>
			/// Initializes a new instance of the <see cref="MemoryStreamInfo"/> class.
			/// </summary>
			/// <param name="uri">The URI.</param>
			/// <param name="mimeType">Type of the MIME.</param>
			public MemoryStreamInfo(Uri uri, string mimeType)
				: base(uri, mimeType)
			{
			}

			/// <summary>
			/// Creates the stream.
			/// </summary>
			/// <returns>The <see cref="Stream"/>.</returns>
			public override Stream OpenStream()
			{
				if (_stream == null)
					_stream = new CallBackMemoryStream();

				// MemoryStream.ToArray still works after Close. Its bytes are copied into a new
				// writable stream positioned at 0, so an output can be read again after the
				// renderer closed it.
				if (_stream.IsClosed)
				{
					var data = _stream.ToArray();
					// publiclyVisible is true so that GetBuffer works on the reopened stream.
					_stream = new CallBackMemoryStream(data, 0, data.Length, true, true);
				}

				return _stream;
			}
		}

		/// <summary>
		/// MemoryStream that tracks whether it has been closed.
		/// </summary>
		private sealed class CallBackMemoryStream : MemoryStream
		{
			private bool _isClosed;

			public CallBackMemoryStream()
			{
			}

			public CallBackMemoryStream(Byte[] buffer, Int32 index, Int32 count, Boolean writable, Boolean publiclyVisible)
				: base(buffer, index, count, writable, publiclyVisible)
			{
			}

			public override void Close()
			{
				base.Close();
				// The flag is set only after the base Close returns, and OpenStream relies on it
				// to detect a closed stream.
				_isClosed = true;
			}

			public bool IsClosed
			{
				get { return _isClosed; }
			}
		}

	}
}
