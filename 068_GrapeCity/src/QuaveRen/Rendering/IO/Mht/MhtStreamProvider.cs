/*
 * Collects the streams a renderer writes and packs them into one MIME multipart (MHT) document.
 * Each stream gets an in-memory part when it is opened. When WriteTo runs, the primary part goes
 * first and the secondary parts follow in creation order. Finish creates the primary stream of
 * another provider and writes the whole document into it. So the primary stream here must be
 * created and opened before Finish or WriteTo is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.Rendering.IO.Mht
{
	public sealed class MhtStreamProvider : StreamProvider
	{
		private readonly MimeMultipart _mimeMultipartDocument;
		private readonly HashSet<string> _secondaryStreamsCache;
		private readonly List<StreamInfo> _secondaryStreams;
		private StreamInfo _primaryStream;
		private readonly Uri _primaryUri;

		private sealed class MhtStreamInfo : StreamInfo
		{
			private Stream _content;


			private readonly string _contentType = string.Empty;
			private readonly string _transferEncoding = string.Empty;
			private readonly string _contentID = string.Empty;
			private MimePart _part;
			/// <summary>
			/// The transfer encoding follows the MIME type: base64 for images, quoted-printable
			/// otherwise. For images a leading "cid:" is stripped, so the Content-ID holds the bare
			/// name; for example "cid:logo.png" becomes "logo.png".
			/// </summary>
			public MhtStreamInfo(
				string cidName,
				Uri uri,
				string mimeType)
				: base(uri, mimeType)
			{
				_contentType = mimeType;
				if (mimeType.StartsWith("text/"))
				{
					_transferEncoding = "quoted-printable";
				}
				else if (mimeType.StartsWith("image"))
				{
					_transferEncoding = "base64";
					if (cidName.StartsWith("cid:"))
					{
						cidName = cidName.Substring(4);
					}
				}
				else
				{
					_transferEncoding = "quoted-printable";
				}
				_contentID = cidName;
			}

			public override Stream OpenStream()
			{
				// Each call starts a new buffer and a new part, and Part stays null until this
				// runs.
				_content = new MemoryStream();
				_part = new MimePart(
						_contentType,
						_transferEncoding,
						_contentID,
						_content);
				return _content;
			}
			public MimePart Part => _part;
		}

		public MhtStreamProvider(string outputFileNamePrefix)
		{
			// With no prefix, the primary URI falls back to a fixed absolute URI and the document
			// subject becomes an empty string.
			_primaryUri = new Uri(outputFileNamePrefix ?? "http://tempuri.org", UriKind.RelativeOrAbsolute);
			if (outputFileNamePrefix == null)
			{
				outputFileNamePrefix = string.Empty;
			}
			_mimeMultipartDocument = new MimeMultipart(outputFileNamePrefix, CommonResources.CreatedBy);
			_secondaryStreams = new List<StreamInfo>();
			_secondaryStreamsCache = new HashSet<string>();
		}

		public override StreamInfo CreatePrimaryStream(string mimeType, string suggestedFileExtension)
		{
			// Each provider allows only one primary stream, and a second call throws.
			if (_primaryStream != null)
			{
				throw new InvalidOperationException("primary stream already created.");
			}
			MhtStreamInfo stream = new MhtStreamInfo(GetFileInfo(null, mimeType, suggestedFileExtension), _primaryUri, mimeType);
			_primaryStream = stream;
			return stream;
		}

		public override StreamInfo CreateSecondaryStream(string relativeName, string mimeType, string suggestedFileExtension)
		{
			string cidName = GetFileInfo(relativeName, mimeType, suggestedFileExtension);
			int count = 0;
			// A name that is already used gets a numbered suffix on its extensionless name until
			// it is unique, and the extension is not added back. For example, a second image
			// "logo.png" becomes "cid:logo_0" and a third becomes "cid:logo_1".
			while (_secondaryStreamsCache.Contains(cidName))
			{
				var relativeNameWithoutExtension = Path.GetFileNameWithoutExtension(relativeName);
				cidName = GetFileInfo(relativeNameWithoutExtension + "_" + count++, mimeType, suggestedFileExtension);
			}
			_secondaryStreamsCache.Add(cidName);
			var uri = new Uri(cidName, UriKind.RelativeOrAbsolute);
			var stream = new MhtStreamInfo(cidName, uri, mimeType);
			_secondaryStreams.Add(stream);
			return stream;
		}

		/// <summary>
		/// This method is called to finish all work, close file,
		/// </summary>
		public void Finish(StreamProvider streamProvider, string mimeType = "message/rfc822", string fileExtension = "mht")
		{
			// The primary stream is created on the target provider, not on this one. On failure
			// the target cleans up and the exception is rethrown. On success the writer is flushed
			// and closed, which also closes the target stream.
			streamProvider.CreatePrimaryStream(mimeType, fileExtension);
			StreamWriter writer = null;
			try
			{
				Stream stream = streamProvider.GetPrimaryStream().OpenStream();
				writer = WriteTo(stream);
			}
			catch
			{
				streamProvider.CleanUpOnError();
				writer = null;
				throw;
			}
			finally
			{
				if (writer != null)
				{
					writer.Flush();
					writer.Close();
				}
			}
		}

		public StreamWriter WriteTo(Stream stream)
		{
			var writer = new StreamWriter(stream);
			// The casts assume the streams were made by this provider. Each call adds the parts to
			// the shared document again.
			_mimeMultipartDocument.Parts.Insert(0, ((MhtStreamInfo)_primaryStream).Part);
			foreach (var secondaryStream in _secondaryStreams)
			{
				if (secondaryStream != null)
				{
					_mimeMultipartDocument.Parts.Add(((MhtStreamInfo)secondaryStream).Part);
				}
			}
			_mimeMultipartDocument.WriteTo(writer);
			return writer;
		}

		private static string GenContentID(string postFix)
		{
			// The ID is a 32-hex-digit GUID plus the extension, with a dot added only when it is
			// missing; "png" and ".png" both give "<guid>.png".
			string id = Guid.NewGuid().ToString("N", System.Globalization.CultureInfo.InvariantCulture);
			if (!postFix.StartsWith("."))
			{
				id = id + "." + postFix;
			}
			else
			{
				id = id + postFix;
			}
			return id;
		}

		private static string GetFileInfo(string relativeName, string mimeType, string suggestedFileExtension)
		{
			string cidName = string.Empty;

			// only process cid for image
			if (mimeType.StartsWith("image"))
			{
				cidName = "cid:";
			}

			// Images get the "cid:" prefix before either the given name or, when that name is null
			// or empty, a generated GUID name.
			cidName += string.IsNullOrEmpty(relativeName)
				? GenContentID(suggestedFileExtension)
				: relativeName;

			return cidName;
		}

		public override StreamInfo GetPrimaryStream()
		{
			return _primaryStream;
		}

		public override StreamInfo[] GetSecondaryStreams()
		{
			return _secondaryStreams.ToArray();
		}
	}
}
