/*
 * Writes a PDF stream object's dictionary and data, choosing between recompressing, re-encrypting
 * or copying the bytes through. WriteStreamObject first decides whether decryption and encryption
 * apply to the stream's encryption type, and turns both off when document decryption failed. When
 * PageState is not None it gets a PdfStreamInfo from the subclass and hands it to
 * WriteRecompressed, unless IfSmaller mode finds the new data larger than the stored data.
 * Otherwise it writes the data from CreateStream, recomputing /Length when encrypting, decrypting
 * or writing direct lengths, or when the stored length is known to be wrong.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// PDF stream that can be recompressed, decrypted and encrypted on write.
	/// </summary>
	internal abstract class FilteredStreamObject : PdfStreamObjectBase
	{
		public FilteredStreamObject(PdfDict value) : base(value)
		{
		}

		internal override void WriteStreamObject(PdfDocStreamWriter writer, Func<PdfName, IPdfObject, bool> excludeProps)
		{
			EldeRaDocument doc = writer.Doc;
			CompressionLevel compression = doc.CompressionLevel;
			DecryptionStatus status = doc.Security.DecryptStatus;
			EncryptionStreamType type = GetEncryptionStreamType();
			SecurityHandlerBase decryptHandler = doc.Security.DecryptHandler;
			SecurityHandlerBase encryptHandler = doc.Security.EncryptHandler;
			PdfObjID id = ObjID;
			bool decrypt, encrypt;
			// After a failed decryption the bytes are passed through exactly as stored, neither
			// decrypted nor encrypted.
			if (status == DecryptionStatus.Failed)
			{
				decrypt = false;
				encrypt = false;
			}
			else
			{
				decrypt = decryptHandler != null && decryptHandler.AppliesTo(type);
				encrypt = encryptHandler != null && encryptHandler.AppliesTo(type);
			}

			if (doc.PageState != PageState.None && status != DecryptionStatus.Failed)
			{
				using (PdfStreamInfo info = CreateStreamInfo(type))
				{
					if (info != null)
					{
						byte[] data = null;
						bool recompress = true;
						// IfSmaller compresses up front so the sizes can be compared; for example,
						// 900 new bytes against a stored length of 1000 recompresses, while 1100
						// falls back to the original data.
						if (doc.PageState == PageState.IfSmaller)
						{
							data = BitFlags.CompressToArray(info.Stream, compression, doc.UseSingleWriteOperationWithStreams);
							if (encrypt)
								data = encryptHandler.EncryptBytes(data, data.Length, type, id.ID, id.Gen);
							// keep the original data when recompressing does not make it smaller
							recompress = data.Length <= info.Length;
						}
						else if (writer.UseDirectLength)
						{
							// With direct lengths the compressed bytes must be in memory so that
							// /Length can be written before the data.
							data = BitFlags.CompressToArray(info.Stream, compression, doc.UseSingleWriteOperationWithStreams);
							if (encrypt)
								data = encryptHandler.EncryptBytes(data, data.Length, type, id.ID, id.Gen);
						}
						// When data is still null here, WriteRecompressed copies from info.Stream
						// instead.
						if (recompress)
						{
							WriteRecompressed(writer, excludeProps, doc, info, data, compression);
							return;
						}
					}
				}
			}

			// Decrypting or encrypting changes the byte count, so /Length is measured again rather
			// than copied from the dictionary.
			if (decrypt | encrypt)
			{
				using (Stream stream = CreateStream(type, decrypt))
				{
					if (stream != null)
					{
						long length;
						byte[] encrypted = null;
						if (encrypt)
						{
							// Encryption turns the whole stream into an array, so its length is
							// known before the dictionary is closed.
							encrypted = encryptHandler.EncryptStream(stream, type, id.ID, id.Gen);
							length = encrypted.Length;
						}
						else
							length = DocumentUtils.GetStreamLength(stream);
						writer.AddDictEntriesSkipLength(this, excludeProps);
						writer.AddDictEntry(PdfName.Std.Length, length);
						writer.EndDict();
						writer.WriteCRLF();
						writer.Write(PdfTokens.Stream);
						writer.WriteCRLF();
						if (encrypted != null)
							writer.Write(encrypted);
						else
							writer.Write(stream);
						writer.WriteCRLF();
						writer.Write(PdfTokens.EndStream);
						return;
					}
					// With no data available, the original dictionary entries are written and no
					// stream body follows.
					writer.AddDictEntries(this, excludeProps);
					writer.EndDict();
				}
			}
			else if (writer.UseDirectLength)
			{
				writer.AddDictEntriesSkipLength(this, excludeProps);
				using (Stream stream = CreateStream(type, decrypt))
				{
					if (stream != null)
					{
						long length = DocumentUtils.GetStreamLength(stream);
						writer.AddDictEntry(PdfName.Std.Length, length);
						writer.EndDict();
						writer.WriteCRLF();
						writer.Write(PdfTokens.Stream);
						writer.WriteCRLF();
						writer.Write(stream);
						writer.WriteCRLF();
						writer.Write(PdfTokens.EndStream);
						return;
					}
					writer.EndDict();
				}
			}
			else
			{
				// A value of -1 keeps the stored /Length; it is replaced only when the incremental
				// source reports that the stored and actual lengths differ.
				long length = -1;
				if (this is DocumentStreamObject docStream
					&& docStream.Document?.IncrementalSource != null
					&& docStream.Document.IncrementalSource.TryGetStreamLength(docStream, out long storedLength, out long actualLength)
					&& storedLength != actualLength)
				{
					length = actualLength;
				}
				if (length >= 0)
				{
					writer.AddDictEntriesSkipLength(this, excludeProps);
					writer.AddDictEntry(PdfName.Std.Length, length);
				}
				else
					writer.AddDictEntries(this, excludeProps);
				writer.EndDict();
				// The dictionary is already closed here, so a null stream leaves a plain
				// dictionary with no stream section.
				using (Stream stream = CreateStream(type, decrypt))
				{
					if (stream != null)
					{
						writer.WriteCRLF();
						writer.Write(PdfTokens.Stream);
						writer.WriteCRLF();
						writer.Write(stream);
						writer.WriteCRLF();
						writer.Write(PdfTokens.EndStream);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds /Filter and /DecodeParms in decode order: Crypt first if a crypt filter was
		/// attached, then FlateDecode unless compression is off, then any image filter still on the
		/// data. For example, Crypt plus Flate gives a two-element /Filter array.
		/// </summary>
		private void WriteRecompressed(PdfDocStreamWriter writer, Func<PdfName, IPdfObject, bool> excludeProps, EldeRaDocument doc, PdfStreamInfo info, byte[] data, CompressionLevel compression)
		{
			writer.AddDictEntriesSkipStreamProps(this, excludeProps);
			var filters = new PdfArray(3);
			var parms = new PdfArray(3);
			if (info.CryptFilterAttached)
			{
				filters.Add(PdfName.Std.Crypt);
				parms.Add(info.CryptFilterParams);
			}
			if (compression != CompressionLevel.NoCompression)
			{
				filters.Add(PdfName.Std.FlateDecode);
				parms.Add(PdfNull.Instance);
			}
			if (info.ImageFilterName != null)
			{
				filters.Add(info.ImageFilterName);
				parms.Add(info.ImageFilterDecodeParams);
			}
			// One filter is written as a single name and several as an array; with none, /Filter
			// is left out.
			if (filters.Count == 1)
				writer.AddDictEntry(PdfName.Std.Filter, filters[0]);
			else if (filters.Count > 1)
				writer.AddDictEntry(PdfName.Std.Filter, filters);

			if (parms.Count == 1)
			{
				// A single parameter is written only when it is a dictionary, so Flate's lone null
				// parameter produces no /DecodeParms.
				if (parms[0] is IPdfDict dict)
				{
					writer.BeginDictEntry(PdfName.Std.DecodeParms);
					writer.AddDictEntries(dict, Array.Empty<PdfName>());
					writer.EndDictEntry();
				}
			}
			else if (parms.Count > 1)
			{
				// The parameter array is written only if at least one entry is a real parameter
				// and not null.
				if (parms.FirstOrDefault(p => !ReferenceEquals(p, PdfNull.Instance) && p != null) != null)
					writer.AddDictEntry(PdfName.Std.DecodeParms, parms);
			}

			if (data != null)
			{
				writer.AddDictEntry(PdfName.Std.Length, data.Length);
				writer.EndDict();
				writer.Write(PdfTokens.NewLine);
				writer.Write(PdfTokens.Stream);
				writer.Write(PdfTokens.NewLine);
				writer.Write(data);
				writer.Write(PdfTokens.NewLine);
				writer.Write(PdfTokens.EndStream);
				return;
			}

			long length = DocumentUtils.GetStreamLength(info.Stream);
			// With an unknown length, or with compression applied while writing, the size is known
			// only afterwards. /Length therefore points to a reserved indirect object, which is
			// filled with the byte count measured from the writer position.
			if (length < 0 || compression != CompressionLevel.NoCompression)
			{
				int lengthObj = doc.CrossReferenceTable.ReserveObjectNumber();
				writer.AddDictEntryObjRef(PdfName.Std.Length, lengthObj);
				writer.EndDict();
				writer.Write(PdfTokens.NewLine);
				writer.Write(PdfTokens.Stream);
				writer.Write(PdfTokens.NewLine);
				long start = writer.GetPosition();
				if (compression != CompressionLevel.NoCompression)
				{
					using (CompressedStream compressed = writer.CreateCompressionStream())
					{
						if (BitFlags.CopyStream(info.Stream, compressed, doc.UseSingleWriteOperationWithStreams) <= 0)
							compressed.Write(BitFlags.EmptyBytes, 0, 0);
					}
				}
				else
					BitFlags.CopyStream(info.Stream, writer.Stream, false);
				long written = writer.GetPosition() - start;
				writer.Write(PdfTokens.NewLine);
				writer.Write(PdfTokens.EndStream);
				writer.SetStreamLength(lengthObj, written);
				return;
			}

			// For uncompressed data of known length, /Length is written directly and the bytes are
			// copied as they are.
			writer.AddDictEntry(PdfName.Std.Length, length);
			writer.EndDict();
			writer.Write(PdfTokens.NewLine);
			writer.Write(PdfTokens.Stream);
			writer.Write(PdfTokens.NewLine);
			BitFlags.CopyStream(info.Stream, writer.Stream, false);
			writer.Write(PdfTokens.NewLine);
			writer.Write(PdfTokens.EndStream);
		}
	}
}
