/*
 * Writes a CMap as text. WriteHeader emits the header token, the CMapName, an optional
 * CIDSystemInfo dictionary in one of two syntaxes, and then CMapType and WMode. Callers then write
 * each section as WriteSectionStart, one line per mapping and WriteSectionEnd, and close with
 * WriteFooter. Every value is written inline: the Write and AddDictEntry overrides reject indirect
 * objects, and null entries are skipped.
 */
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.Documents.Pdf.Text.CMap;
using System.Linq;

namespace GrapeCity.Documents.OpenType
{
    internal class CMapWriter : PdfStreamWriterBase
    {
        public CMapWriter(Stream s)
            : base(null, s)
        {
        }

        private protected override SecurityHandlerBase EncryptionHandler
        {
            get { return null; }
        }

        /// <summary>
        /// If cidSysInfo is null, or syntaxType is neither of the two handled cases, no
        /// CIDSystemInfo is written. The value passed as supplement is written under the CMapType
        /// key, and Save passes the map's cmapType here.
        /// </summary>
        public void WriteHeader(IPdfObject cmapName, PdfDict cidSysInfo, DictSyntaxType syntaxType, IPdfObject supplement, IPdfObject wMode)
        {
            Write(PdfTokens.CMapHeader);
            WriteEntry(PdfName.Std.CMapName, cmapName);
            if (cidSysInfo != null)
            {
                switch (syntaxType)
                {
                    // Key-by-key form: the CIDSystemInfo name, the entry count and the dictionary
                    // begin token come first. Then each entry goes through WriteEntry as key,
                    // value and the def keyword, and EndDef closes the dictionary.
                    case DictSyntaxType.BeginEnd:
                        {
                            Write(PdfName.Std.CIDSystemInfo);
                            WriteInt(cidSysInfo.Count);
                            Write(PdfTokens.DictBegin);
                            WriteCRLF();
                            foreach (var kvp in cidSysInfo)
                                WriteEntry(kvp.Key, kvp.Value);
                            Write(PdfTokens.EndDef);
                            WriteCRLF();
                        }
                        break;
                    // PDF dictionary form: each entry goes through AddDictEntry, which drops null
                    // values, and DictEndDef closes the dictionary.
                    case DictSyntaxType.Pdf:
                        {
                            Write(PdfTokens.CIDSystemInfo);
                            WriteCRLF();
                            foreach (var kvp in cidSysInfo)
                            {
                                AddDictEntry(kvp.Key, kvp.Value);
                                WriteCRLF();
                            }
                            Write(PdfTokens.DictEndDef);
                            WriteCRLF();
                        }
                        break;
                }
            }
            WriteEntry(PdfName.Std.CMapType, supplement);
            WriteEntry(PdfName.Std.WMode, wMode);
        }

        public void WriteFooter()
        {
            Write(PdfTokens.CMapFooter);
        }

        /// <summary>
        /// Writes one line "&lt;code&gt; &lt;units&gt;". The code uses the caller's hex format and
        /// each UTF-16 unit of unicode becomes four hex digits, so a surrogate pair becomes eight.
        /// Example: cid 0x41, format "X2" and unicode "AB" give "&lt;41&gt; &lt;00410042&gt;".
        /// builder is scratch space and is cleared first.
        /// </summary>
        public void WriteCharMapping(uint cid, string sFormat, string unicode, StringBuilder builder)
        {
            builder.Clear();
            builder.Append('<');
            builder.Append(cid.ToString(sFormat));
            builder.Append("> <");
            for (int i = 0; i < unicode.Length; i++)
                builder.Append(((int)unicode[i]).ToString("X4"));
            builder.Append('>');
            WriteLine(builder.ToString());
        }

        /// <summary>
        /// Writes the code in hex and the CID in decimal. Example: code 0x8140, format "X4" and cid
        /// 633 give "&lt;8140&gt; 633".
        /// </summary>
        public void WriteCidMapping(uint code, string codeFormat, ushort cid, StringBuilder builder)
        {
            builder.Clear();
            builder.Append('<');
            builder.Append(code.ToString(codeFormat));
            builder.Append("> ");
            builder.Append(cid.ToString());
            WriteLine(builder.ToString());
        }

        /// <summary>
        /// Writes a one-code range, with the same hex code as both ends followed by the decimal
        /// CID, e.g. "&lt;0041&gt; &lt;0041&gt; 5".
        /// </summary>
        public void WriteCidRangeMapping(uint cidFrom, string cidFormat, ushort cid, StringBuilder builder)
        {
            string s = cidFrom.ToString(cidFormat);
            builder.Clear();
            builder.Append('<');
            builder.Append(s);
            builder.Append("> <");
            builder.Append(s);
            builder.Append("> ");
            builder.Append(cid.ToString());
            WriteLine(builder.ToString());
        }

        /// <summary>
        /// bfRange[i] holds ranges for codes of i+1 bytes, written with 2*(i+1) hex digits, and
        /// null slots are skipped. nn is written as the section count, so it must equal the total
        /// number of records. Example: slot 1 with range 0x8140..0x9FFC gives "&lt;8140&gt;
        /// &lt;9FFC&gt;".
        /// </summary>
        public void WriteCodespaceRanges(List<CMapTable.CodeRange>[] bfRange, int nn)
        {
            WriteSectionStart(PdfTokens.BeginCodeSpaceRange, nn);
            for (int i = 0; i < bfRange.Length; i++)
            {
                var list = bfRange[i];
                if (list == null)
                    continue;
                string format = string.Format("X{0}", (i + 1) * 2);
                foreach (var rec in list)
                    WriteLine(string.Format("<{0}> <{1}>", rec.StartCode.ToString(format), rec.EndCode.ToString(format)));
            }
            WriteSectionEnd(PdfTokens.EndCodeSpaceRange);
        }

        /// <summary>
        /// A null obj writes nothing, which is how optional header values are left out.
        /// </summary>
        public void WriteEntry(PdfName name, IPdfObject obj)
        {
            if (obj == null)
                return;
            name.WriteTo(this);
            obj.Write(this);
            WriteByte((byte)' ');
            Write(PdfTokens.DefKeyword);
            WriteCRLF();
        }

        /// <summary>
        /// Writes the count, a space, the given token and CRLF. Despite the parameter name, callers
        /// pass the section's begin token here.
        /// </summary>
        public void WriteSectionStart(byte[] endOp, int count)
        {
            WriteIntValue(count);
            WriteByte((byte)' ');
            Write(endOp);
            WriteCRLF();
        }

        public void WriteSectionEnd(byte[] endOp)
        {
            Write(endOp);
            WriteCRLF();
        }

        /// <summary>
        /// Null is written through WriteNull. Indirect objects throw InvalidOperationException, so
        /// only direct values reach the output.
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

        public override void AddDictEntry(PdfName key, IPdfObject val)
        {
            if (val == null)
                return;
            if (val.Indirect)
                throw new InvalidOperationException();
            BeginEntry(key);
            val.Write(this);
            EndEntry();
        }
    }
}
