/*
 * Collects a report's primary and secondary outputs as MIME parts and assembles them into one
 * multipart MHT message. Each Create call records an MhtStreamInfo whose content ID and transfer
 * encoding come from the MIME type; opening it gives a new MemoryStream wrapped in a MimePart.
 * Finish, or WriteTo directly, needs the primary stream to have been created and opened first. It
 * puts the primary part first, appends the secondary parts in creation order and writes the whole
 * message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Properties;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
	/// <summary>
	/// Implements the mht IO
	/// </summary>
	public sealed class MhtStreamProvider : StreamProvider
	{
		/// <summary>
		/// Implements custom stream.
		/// </summary>
		private sealed class MhtStreamInfo : StreamInfo
		{
			#region fields
			private Stream _content;
			private MimePart _part;
			private readonly string _contentType = string.Empty;
			private readonly string _transferEncoding = string.Empty;
			private readonly string _contentID = string.Empty;
			#endregion

			public MhtStreamInfo(string cidName, Uri uri, string mimeType)
				: base(uri, mimeType)
			{
				_contentType = mimeType;
				// Text and unknown types use quoted-printable and image types use base64; for
				// images the "cid:" prefix added by GetFileInfo is stripped, so "cid:logo.png"
				// becomes the content ID "logo.png".
				if (mimeType.StartsWith(@"text/"))
				{
					_transferEncoding = @"quoted-printable";
				}
				else if (mimeType.StartsWith(@"image"))
				{
					_transferEncoding = @"base64";
					if (cidName.StartsWith(@"cid:"))
						cidName = cidName.Substring(4);					
				}
				else
				{
					_transferEncoding = @"quoted-printable";
				}
				_contentID = cidName;
			}

			#region StreamInfo Members

			/// <inheritdoc/>
			public override Stream OpenStream()
			{
				// Each call replaces the earlier buffer and part, so only what is written after
				// the last OpenStream reaches the message; Part stays null until this runs.
				_content = new MemoryStream();
				_part = new MimePart(_contentType, _transferEncoding, _contentID, _content);
				return _content;
			}

			/// <summary>
			/// Gets the part info for the custom stream.
			/// </summary>
			/// <value>The MIME part.</value>
			internal MimePart Part { get { return _part; } }
			#endregion
		}

		#region fields
		private readonly Uri _primaryUri;
		private readonly MimeMessage _mimeMultipartDocument;
		/// <summary>
		/// Names already given to secondary streams, checked so each new one is distinct.
		/// </summary>
		private readonly HashSet<string> _secondaryStreamsCache;
		private readonly List<StreamInfo> _secondaryStreams;
		private StreamInfo _primaryStream;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="MhtStreamProvider"/> class.
		/// </summary>
		/// <param name="outputFileNamePrefix">The output file name prefix.</param>
		public MhtStreamProvider(string outputFileNamePrefix)
		{
			// Without a prefix the primary URI is a fixed absolute placeholder, while the message
			// gets an empty prefix.
			_primaryUri = new Uri(outputFileNamePrefix ?? @"http://tempuri.org", UriKind.RelativeOrAbsolute);

			if (outputFileNamePrefix == null)
				outputFileNamePrefix = String.Empty;
			_mimeMultipartDocument = new MimeMessage(outputFileNamePrefix, Properties.Resources.CreatedBy);
			_secondaryStreams = new List<StreamInfo>();
			_secondaryStreamsCache = new HashSet<string>();
		}

		#region StreamProvider Members

		/// <inheritdoc />
		/// <exception cref="InvalidOperationException"><c>_primaryStream</c> is not null</exception>
		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			if (_primaryStream != null)
				throw new InvalidOperationException(@"primary stream already created.");

			var s = new MhtStreamInfo(GetFileInfo(null, mimeType, suggestedFileExtension), _primaryUri, mimeType);
			_primaryStream = s;
			return s;
		}

		/// <inheritdoc />
		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
			var name = GetFileInfo(relativeName, mimeType, suggestedFileExtension);
			// On a clash, suffixes _0, _1 and so on are tried on the relative name without its
			// extension until one is unused; e.g. a second image/png named "chart.png" becomes
			// "cid:chart_0" if that is free.
			if (_secondaryStreamsCache.Contains(name))
			{
				int i = 0;
				do
				{
					var fn = Path.GetFileNameWithoutExtension(relativeName);
					name = GetFileInfo(fn + @"_" + (i++), mimeType, suggestedFileExtension);
				} while (_secondaryStreamsCache.Contains(name));
			}
			_secondaryStreamsCache.Add(name);
			var uri = new Uri(name, UriKind.RelativeOrAbsolute);
			var stream = new MhtStreamInfo(name, uri, mimeType);
			_secondaryStreams.Add(stream);
			return stream;
		}

		#endregion

		/// <summary>
		/// Finish the processing, closing any open streams.
		/// </summary>
		public void Finish(StreamProvider streamProvider, string mimeType = @"message/rfc822", string fileExtension = @"mht")
		{
			// Writes the message into the target provider's primary stream, then flushes and
			// closes the writer; on any failure that provider's CleanUpOnError runs and the
			// exception is rethrown.
			streamProvider.CreatePrimaryStream(mimeType, fileExtension);
			StreamWriter stream = null;
			try
			{
				var s = streamProvider.GetPrimaryStream().OpenStream();
				stream = WriteTo(s);
			}
			catch
			{
				streamProvider.CleanUpOnError();
				stream = null;
				throw;
			}
			finally
			{
				if (stream != null)
				{
					stream.Flush();
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Writes to mimeMultipartDocument to the given stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		public StreamWriter WriteTo(Stream stream)
		{
			var writer = new StreamWriter(stream);
			var parts = _mimeMultipartDocument.Parts;
			var j = 0;

			// Inserting at index 0 makes the primary part lead the message; the returned writer is
			// not flushed, so the caller must flush and close it, as Finish does.
			var ps = ((MhtStreamInfo) _primaryStream).Part;
			parts.Insert(j, ps);

			foreach (var secondStream in _secondaryStreams)
			{
				if (secondStream == null)
					continue;

				_mimeMultipartDocument.Parts.Add(((MhtStreamInfo) secondStream).Part);
			}

			_mimeMultipartDocument.WriteTo(writer);
			return writer;
		}

		/// <summary>
		/// Gener the content ID.
		/// </summary>
		/// <param name="postFix">The postFix.</param>
		private static string GenContentID(string postFix)
		{
			Guid id = Guid.NewGuid();
			string sz = id.ToString("N", CultureInfo.InvariantCulture);
			// "N" format gives 32 hex digits without dashes; "png" and ".png" both yield
			// "<guid>.png".
			return postFix.StartsWith(@".") ? sz + postFix : sz + @"."+ postFix;
		}
		
		/// <summary>
		/// Gets the name of the stream provided.
		/// </summary>
		/// <param name="relativeName">relative Name of the stream.</param>
		/// <param name="mimeType">The MIME type of the stream provided.</param>
		/// <param name="suggestedFileExtension">The suggested file extension.</param>
		private static string GetFileInfo(string relativeName, string mimeType, string suggestedFileExtension)
		{
			string fileName = string.Empty;
			// Image names get a "cid:" prefix, and a missing relative name is replaced by a new
			// GUID-based name.
			if (mimeType.StartsWith(@"image"))
				fileName = @"cid:";
			fileName += string.IsNullOrEmpty(relativeName) ? GenContentID(suggestedFileExtension) : relativeName;
			return fileName;
		}

		/// <inheritdoc />
		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		/// <inheritdoc />
		public override StreamInfo[] GetSecondaryStreams()
		{
			return _secondaryStreams.ToArray();
		}
	}
}
