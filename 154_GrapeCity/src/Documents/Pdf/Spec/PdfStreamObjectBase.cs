/*
 * Base for PDF stream objects, which pair a dictionary with a body that subclasses read and write.
 * An encryption stream type selects how GetStreamInfo and OpenDecodedStream open the body. That
 * type is either set in StreamType or detected from the dictionary. GetDataBytes and DetachStream2
 * both build on GetStreamInfo, and these objects are written only as indirect objects.
 */
using GrapeCity.Documents.Pdf.Security;
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Graphics;
using System.IO;
using System.Security.Cryptography;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Spec
{
	abstract class PdfStreamObjectBase : PdfDictObject
	{
		public PdfStreamObjectBase(PdfDict value) : base(value)
		{
		}

		/// <summary>
		/// While null, GetStreamType runs DetectStreamType on every call, so detection follows the
		/// dictionary's current entries.
		/// </summary>
		internal EncryptionStreamType? StreamType = null; //set in the object

		internal abstract PdfStreamInfo GetStreamInfoFor(EncryptionStreamType encstrmType);

		internal abstract Stream OpenStream(EncryptionStreamType encstrmType, bool errors);

		internal abstract void WriteStreamBody(PdfDocStreamWriter w, Func<PdfName, IPdfObject, bool> writeEntry);

		internal PdfDictObject ToPlainDict()
		{
			var ret = new PdfDictObject(this.Content);
			ret.objectId = this.objectId;
			this.Content.RemoveStreamEntries();
			return ret;
		}

		/// <summary>
		/// A /Type of Metadata, EmbeddedFile or XRef picks the matching type. A dictionary with no
		/// /Type whose /Params holds /CheckSum is also treated as an embedded file. Anything else
		/// is Default.
		/// </summary>
		internal EncryptionStreamType DetectStreamType()
		{
			var type = ((IPdfDict)this).Get<IPdfName>(PdfName.Std.Type, true)?.Name;
			if (type == PdfName.Std.Metadata)
				return EncryptionStreamType.Metadata;
			if (type == PdfName.Std.EmbeddedFile)
				return EncryptionStreamType.EmbeddedFile;
			if (type == PdfName.Std.XRef)
				return EncryptionStreamType.CrossReferenceStream;
			if (type == null 
				&& this.Content.TryGet<IPdfDict>(PdfName.Std.Params, out var pdict, true) 
				&& pdict.ContainsKey(PdfName.Std.CheckSum))
				return EncryptionStreamType.EmbeddedFile;
			return EncryptionStreamType.Default;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal EncryptionStreamType GetStreamType() => StreamType ?? DetectStreamType();

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal Stream OpenDecodedStream(bool errors) => OpenStream(GetStreamType(), errors);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal PdfStreamInfo GetStreamInfo() => GetStreamInfoFor(GetStreamType());

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal byte[] GetDataBytes()
		{
			// The info is disposed on return, so the bytes are copied out first. A MemoryStream is
			// copied directly, a seekable stream is read for its full length from the start, and
			// any other stream is copied into a new MemoryStream. A null info or a null stream
			// gives null.
			using (var sti = GetStreamInfo())
			{
				if (sti == null)
				{
					return null;
				}
				var s = sti.Stream;
				if (s == null)
				{
					return null;
				}
				if (s is MemoryStream masrc)
				{
					return masrc.ToArray();
				}
				if (s.CanSeek)
				{
					var ret = new byte[s.Length];
					s.Seek(0, SeekOrigin.Begin);
					s.Read(ret, 0, ret.Length);
					return ret;
				}
				using (var ms = new MemoryStream())
				{
					BitFlags.bm(s, ms, false);
					return ms.ToArray();
				}
			}
		}

		internal Stream DetachStream2()
		{
			using (var sti = GetStreamInfo())
			{
				return sti?.DetachStream();
			}
		}

		internal override void Write(PdfStreamWriterBase w)
		{
			// Streams cannot be written as direct values; WriteIndirectObject is their output
			// path.
			throw new InvalidOperationException();
		}

		internal override void WriteIndirectObject(PdfDocStreamWriter w)
		{
			w.BeginObj(this.objectId, false);
			w.BeginDict();
			WriteStreamBody(w, null);
			w.EndObj();
		}

		public override string ToString()
		{
			return "PDF Stream of " + this.Content.Count + " element(s)" + " (ID " + this.objectId + ")";
		}
	}
}
