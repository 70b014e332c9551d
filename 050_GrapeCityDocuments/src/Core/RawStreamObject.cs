/*
 * Writes a stream's dictionary without its stream entries, then passes the data and any image
 * filter with its parameters to the writer's EndStream. When CreateStreamInfo returns null, nulls
 * are passed on. Metadata streams get a different flag from every other encryption type in that
 * call.
 */
using System;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// PDF stream that is written as is, with its own filters.
	/// </summary>
	internal abstract class RawStreamObject : PdfStreamObjectBase
	{
		public RawStreamObject(PdfDict value) : base(value)
		{
		}

		internal override void WriteStreamObject(PdfDocStreamWriter writer, Func<PdfName, IPdfObject, bool> excludeProps)
		{
			var type = GetEncryptionStreamType();
			using (var info = CreateStreamInfo(type))
			{
				writer.AddDictEntriesSkipStreamProps(this, excludeProps);
				writer.EndStream(info?.Stream, info?.ImageFilterName, info?.ImageFilterDecodeParams, type != EncryptionStreamType.Metadata, type, false);
			}
		}
	}
}
