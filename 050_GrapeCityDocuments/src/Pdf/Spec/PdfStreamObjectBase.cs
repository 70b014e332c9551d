/*
 * Base for PDF stream objects, whose subclasses supply their data as a PdfStreamInfo or as a plain
 * stream and write themselves into a document. The encryption type handed to them comes from
 * EncryptionOverride when it is set. Otherwise it comes from the dictionary's /Type, or from a
 * /Params entry that has /CheckSum. Writing as an indirect object wraps WriteStreamObject between
 * the object header and the opened dictionary, and plain Write throws.
 */
using System;
using System.IO;
using System.IO.Compression;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Writer;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// Base class of PDF streams.
	/// </summary>
	public abstract class PdfStreamObjectBase : PdfDictObject
	{
		/// <summary>
		/// Null means the type is detected again from the dictionary on every call.
		/// </summary>
		internal System.Nullable<EncryptionStreamType> EncryptionOverride;

		internal abstract PdfStreamInfo CreateStreamInfo(EncryptionStreamType type);
		internal abstract Stream CreateStream(EncryptionStreamType type, bool decrypt);
		internal abstract void WriteStreamObject(PdfDocStreamWriter writer, Func<PdfName, IPdfObject, bool> excludeProps);

		/// <summary>Initializes a new instance of the <see cref="PdfStreamObjectBase"/> class.</summary>
		/// <param name="value">The value.</param>
		public PdfStreamObjectBase( PdfDict value ) : base(value)
		{
		}

		internal PdfDictObject ToDictObject()
		{
			var copy = new PdfDictObject(m_value);
			copy.ObjID = ObjID;
			copy.m_value.RemoveStreamEntries();
			return copy;
		}

		internal EncryptionStreamType DetectEncryptionStreamType()
		{
			// get stream type from Type key
			var type = this.Get<IPdfName>(PdfName.Std.Type, true)?.Name;

			if (type == PdfName.Std.Metadata)
				return EncryptionStreamType.Metadata;
			if (type == PdfName.Std.EmbeddedFile)
				return EncryptionStreamType.EmbeddedFile;
			if (type == PdfName.Std.XRef)
				return EncryptionStreamType.CrossReferenceStream;

			// if no Type key, a Params dictionary with a CheckSum marks an embedded file
			if (type == null && m_value.TryGet(PdfName.Std.Params, out IPdfDict parms, true) && parms.ContainsKey(PdfName.Std.CheckSum))
				return EncryptionStreamType.EmbeddedFile;

			return EncryptionStreamType.Default;
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		internal EncryptionStreamType GetEncryptionStreamType()
		{
			return EncryptionOverride ?? DetectEncryptionStreamType();
		}

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		internal Stream OpenStream( bool decrypted )
		{
            return CreateStream(GetEncryptionStreamType(), decrypted);
        }

        [MethodImpl( MethodImplOptions.AggressiveInlining )]
		internal PdfStreamInfo GetStreamInfo()
		{
			return CreateStreamInfo(GetEncryptionStreamType());
        }

		[MethodImpl( MethodImplOptions.AggressiveInlining )]
		internal byte[] GetStreamBytes()
		{
			using (var info = GetStreamInfo())
			{
				if (info == null)
					return null;

				var stream = info.Stream;
                if (stream == null)
					return null;

				// A MemoryStream is copied out whole; a seekable stream is read from its start
				// into an array of its length; any other stream is copied through a temporary
				// buffer.
				if( stream is MemoryStream ms )
					return ms.ToArray();

				if (stream.CanSeek)
				{
					var buf = new byte[stream.Length];
					stream.Seek(0, SeekOrigin.Begin);
					stream.Read(buf, 0, buf.Length);
					return buf;
				}

				using ( var temp = new MemoryStream() )
				{
					BitFlags.CopyStream(stream, temp, false);
					return temp.ToArray();
				}
			}
		}

		internal Stream DetachStream2()
		{
			// The stream is detached before the using block disposes the info.
			using (var info = GetStreamInfo())
			{
				return info?.DetachStream();
			}
		}

		internal override void Write(PdfStreamWriterBase writer)
		{
			throw new InvalidOperationException();
		}

		internal override void WriteIndirectObject(PdfDocStreamWriter writer)
		{
			// The dictionary is opened here but closed inside WriteStreamObject, which also writes
			// /Length and the stream body.
			writer.BeginObj(ObjID);
			writer.BeginDict();
			WriteStreamObject(writer, null);
			writer.EndObj();
		}

		/// <summary>PDF Stream of %count% element(s) (ID %id%).</summary>
		public override string ToString()
		{
			return $"PDF Stream of {m_value.Count} element(s) (ID {ObjID})";
		}
	}
}
