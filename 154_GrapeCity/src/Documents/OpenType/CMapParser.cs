using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Reads the text form of a CMap (the one <see cref="EmbeddedCMap"/> writes): its name, type,
    /// writing mode, CIDSystemInfo (as a &lt;&lt; &gt;&gt; dictionary or in dict/begin/end form),
    /// the base map named by usecmap, and the cid, bf and notdef char and range sections, which
    /// go into one table per code length (1 to 4 bytes).
    /// </summary>
    internal class CMapParser
    {
        private readonly ContentStreamParser2 lexer;

        public CMapParser(Stream stream)
        {
            lexer = new ContentStreamParser2(null, stream, false, null);
        }

        public DictSyntaxType SyntaxType { get; private set; } = DictSyntaxType.Pdf;
        public IPdfObject CMapName { get; private set; }
        public PdfDict CIDSystemInfo { get; private set; }
        public IPdfObject CMapType { get; private set; }
        public IPdfObject WMode { get; private set; }
        public IPdfObject UseCMap { get; private set; }
        public CMapTable.CMapBuilder[] Tables { get; } = new CMapTable.CMapBuilder[4];

        public void Parse()
        {
            PdfDict beginEndInfo = null;
            bool pendingInfo = false;
            while (lexer.ReadOperation())
            {
                var ops = lexer.Operands;
                switch (((ContentStreamParser)lexer).CurrentOperator)
                {
                    case "dict":
                        // "/CIDSystemInfo n dict dup begin ... end def"
                        pendingInfo = ops.Count >= 2 && ops[ops.Count - 2] is PdfName n && n == PdfName.Std.CIDSystemInfo;
                        break;
                    case "begin":
                        if (pendingInfo)
                        {
                            beginEndInfo = new PdfDict();
                            pendingInfo = false;
                        }
                        break;
                    case "end":
                        if (beginEndInfo != null)
                        {
                            CIDSystemInfo = beginEndInfo;
                            SyntaxType = DictSyntaxType.BeginEnd;
                            beginEndInfo = null;
                        }
                        break;
                    case "def":
                        if (ops.Count >= 2 && ops[ops.Count - 2] is PdfName key)
                            Define(key, ops[ops.Count - 1], beginEndInfo);
                        break;
                    case "usecmap":
                        if (ops.Count >= 1)
                            UseCMap = ops[ops.Count - 1];
                        break;
                    case "endcidrange":
                        for (int i = 0; i + 2 < ops.Count; i += 3)
                            AddRange(ops[i], ops[i + 1], ops[i + 2], cid: true);
                        break;
                    case "endcidchar":
                        for (int i = 0; i + 1 < ops.Count; i += 2)
                            if (ops[i] is IPdfString code && ops[i + 1] is IPdfNumber cid)
                                Table(code).CodeToCid[Code(code)] = (uint)cid.AsInt();
                        break;
                    case "endnotdefrange":
                        for (int i = 0; i + 2 < ops.Count; i += 3)
                            if (ops[i] is IPdfString lo && ops[i + 1] is IPdfString hi && ops[i + 2] is IPdfNumber cid)
                                for (uint c = Code(lo), last = Code(hi); c <= last && c >= Code(lo); c++)
                                    Table(lo).CidMap[c] = (uint)cid.AsInt();
                        break;
                    case "endnotdefchar":
                        for (int i = 0; i + 1 < ops.Count; i += 2)
                            if (ops[i] is IPdfString code && ops[i + 1] is IPdfNumber cid)
                                Table(code).CidMap[Code(code)] = (uint)cid.AsInt();
                        break;
                    case "endbfchar":
                        for (int i = 0; i + 1 < ops.Count; i += 2)
                            if (ops[i] is IPdfString code)
                            {
                                string text = Text(ops[i + 1]);
                                if (text != null)
                                    Table(code).CodeToUnicode[Code(code)] = text;
                            }
                        break;
                    case "endbfrange":
                        for (int i = 0; i + 2 < ops.Count; i += 3)
                            AddRange(ops[i], ops[i + 1], ops[i + 2], cid: false);
                        break;
                }
            }
        }

        private void Define(PdfName key, IPdfObject value, PdfDict beginEndInfo)
        {
            if (beginEndInfo != null)
                beginEndInfo[key] = value;
            else if (key == PdfName.Std.CMapName)
                CMapName = value;
            else if (key == PdfName.Std.CMapType)
                CMapType = value;
            else if (key == PdfName.Std.WMode)
                WMode = value;
            else if (key == PdfName.Std.CIDSystemInfo && value is PdfDict dict)
            {
                CIDSystemInfo = dict;
                SyntaxType = DictSyntaxType.Pdf;
            }
        }

        /// <summary>
        /// One range: codes lo to hi get consecutive CIDs from the start value, or consecutive
        /// text (the last character of the start text counting up), or the texts of an array.
        /// </summary>
        private void AddRange(IPdfObject low, IPdfObject high, IPdfObject value, bool cid)
        {
            if (!(low is IPdfString lo) || !(high is IPdfString hi))
                return;
            uint first = Code(lo), last = Code(hi);
            var table = Table(lo);
            for (uint c = first, k = 0; c <= last && c >= first; c++, k++)
            {
                if (cid)
                {
                    if (value is IPdfNumber start)
                        table.CodeToCid[c] = (uint)start.AsInt() + k;
                }
                else if (value is IPdfArray texts)
                {
                    if (k < (uint)texts.Count() && Text(texts.GetItem((int)k)) is string t)
                        table.CodeToUnicode[c] = t;
                }
                else if (Text(value) is string t && t.Length > 0)
                {
                    table.CodeToUnicode[c] = t.Substring(0, t.Length - 1) + (char)(t[t.Length - 1] + k);
                }
            }
        }

        private CMapTable.CMapBuilder Table(IPdfString code)
        {
            int n = System.Math.Max(1, System.Math.Min(4, code.String.Count));
            return Tables[n - 1] ?? (Tables[n - 1] = new CMapTable.CMapBuilder());
        }

        private static uint Code(IPdfString code)
        {
            uint value = 0;
            var bytes = code.String;
            for (int i = 0; i < bytes.Count && i < 4; i++)
                value = (value << 8) | bytes[i];
            return value;
        }

        /// <summary>A bf destination: a UTF-16BE string, or a glyph name.</summary>
        private static string Text(IPdfObject value)
        {
            if (value is IPdfString s)
            {
                var bytes = s.String;
                var b = new byte[bytes.Count];
                for (int i = 0; i < b.Length; i++)
                    b[i] = bytes[i];
                return Encoding.BigEndianUnicode.GetString(b);
            }
            if (value is PdfName name)
                return name.ToString().TrimStart('/');
            return null;
        }
    }
}
