/*
 * Writes CMap program text to a stream. WriteHeader emits the opening token and the name,
 * CIDSystemInfo, CMapType and WMode entries. Callers then add counted sections through
 * WriteSectionHeader, the per-line mapping writers and WriteSectionEnd, and WriteFooter closes the
 * program. Values pass through the Write and AddDictEntry overrides, which refuse indirect
 * objects, so every value is written inline in the text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Writer;

using GrapeCity.Documents.OpenType;
namespace GrapeCity.Documents.Core
{
    internal class CMapStreamWriter : PdfStreamWriterBase
    {
        public CMapStreamWriter(Stream stream) : base(null, stream)
        {

        }

        /// <summary>
        /// The writer supplies no security handler.
        /// </summary>
        private protected override SecurityHandlerBase SecurityHandler => null;

        public void WriteHeader(IPdfObject cmapName, PdfDict cidSystemInfo, DictSyntaxType syntaxType, IPdfObject cmapType, IPdfObject wMode)
        {
            Write(PdfTokens.aa);

            WriteNamedEntry(PdfName.Std.CMapName, cmapName);

            // The do/while(false) block lets a null cidSystemInfo break out and skip only this
            // entry, so CMapType and WMode are still written after it.
            do
            {
                if (cidSystemInfo == null)
                    break;
                switch (syntaxType)
                {
                    // Begin/end form: the key, the entry count, a begin token, one named entry per
                    // line, then an end token.
                    case DictSyntaxType.BeginEnd:
                        #region CIDSystemInfo beg...end syntax
                        Write(PdfName.Std.CIDSystemInfo);
                        WriteInt(cidSystemInfo.Count);
                        Write(PdfTokens.ab);
                        WriteCRLF();
                        foreach (var kv in cidSystemInfo)
                            WriteNamedEntry(kv.Key, kv.Value);
                        Write(PdfTokens.aq);
                        WriteCRLF();
                        #endregion
                        break;
                    // PDF dictionary form: entries go through AddDictEntry between the two
                    // dictionary tokens, one entry per line.
                    case DictSyntaxType.Pdf:
                        #region CIDSystemInfo pdf dict syntax
                        Write(PdfTokens.ac);
                        WriteCRLF();
                        foreach (var kv in cidSystemInfo)
                        {
                            AddDictEntry(kv.Key, kv.Value);
                            WriteCRLF();
                        }
                        Write(PdfTokens.ad);
                        WriteCRLF();
                        #endregion
                        break;
                }
            } while (false);

            WriteNamedEntry(PdfName.Std.CMapType, cmapType);
            WriteNamedEntry(PdfName.Std.WMode, wMode);
        }

        public void WriteFooter()
        {
            Write(PdfTokens.ae);
        }

        /// <summary>
        /// Writes one code-to-text pair. The code is padded by format (for example "X4" for
        /// two-byte codes) and each UTF-16 unit of text becomes four hex digits, so code 0x41 with
        /// format "X2" and text "A" gives &lt;41&gt; &lt;0041&gt;. The caller's StringBuilder is
        /// cleared and reused for each line.
        /// </summary>
        public void WriteCharMapping(uint code, string format, string text, StringBuilder sb)
        {
            sb.Clear();
            sb.Append('<');
            sb.Append(code.ToString(format));
            sb.Append("> <");
            for (int i = 0; i < text.Length; ++i)
                sb.Append(((int)text[i]).ToString("X4"));
            sb.Append('>');
            WriteLine(sb.ToString());
        }

        /// <summary>
        /// count is written into the section header as given, so it must equal the number of
        /// records across all lists. List i holds codes of i+1 bytes and is printed with (i+1)*2
        /// hex digits, for example X4 for i = 1; null lists are skipped.
        /// </summary>
        public void WriteRangeMappings(List<CMapTable.ss>[] ranges, int count)
        {
            WriteSectionHeader(PdfTokens.af, count);
            for (int i = 0; i < ranges.Length; ++i)
            {
                var list = ranges[i];
                if (list != null)
                {
                    var format = string.Format("X{0}", (i + 1) * 2);
                    foreach(var rec in ranges[i])
                        WriteLine($"<{rec.asy.ToString(format)}> <{rec.c.ToString(format)}>");
                }
            }

            WriteSectionEnd(PdfTokens.ag);
        }

        /// <summary>
        /// A null value writes nothing at all, not even the name, so optional entries can be passed
        /// without checking them first.
        /// </summary>
        public void WriteNamedEntry(PdfName name, IPdfObject value)
        {
            if (value == null)
                return;
            name.b(this);
            value.Write(this);
            WriteByte(32);
            Write(PdfTokens.ap);
            WriteCRLF();
        }

        public void WriteSectionHeader(byte[] keyword, int count)
        {
            WriteIntValue(count);
            WriteByte(32);
            Write(keyword);
            WriteCRLF();
        }

        public void WriteSectionEnd(byte[] keyword)
        {
            Write(keyword);
            WriteCRLF();
        }

        #region overrides

        /// <summary>
        /// Null becomes a PDF null keyword, while an indirect object throws
        /// InvalidOperationException instead of being written as a reference.
        /// </summary>
        public override void Write(IPdfObject obj)
        {
            if (obj == null)
            {
                WriteNull();
                return;
            }

            if (obj.Indirect)
                throw new InvalidOperationException();
            obj.Write(this);
        }

        /// <summary>
        /// As with WriteNamedEntry, a null value leaves out the whole entry, and an indirect value
        /// throws.
        /// </summary>
        public override void AddDictEntry(PdfName key, IPdfObject value)
        {
            if (value == null)
                return;

            if (value.Indirect)
                throw new InvalidOperationException();

            BeginEntry(key);
            value.Write(this);
            EndEntry();
        }

        #endregion
    }
}
