/*
 * Defines the abstract base for CMap tables, which map character codes in PDF strings to CIDs and
 * Unicode text. GetCached resolves a CMap name once per process. It uses the Identity-H and
 * Identity-V singletons first, then the user's CMapProvider, then a resource embedded in the
 * assembly. It stores the result, even a null one, in a static dictionary under a lock. The public
 * Load overloads parse the text CMap format, optionally through Deflate decompression. CMapBuilder
 * gathers code-to-Unicode and code-to-CID maps, and BuildRanges turns their codes into runs of
 * consecutive values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Text.CMap
{
    /// <summary>
    /// Defines CMap tables.
    /// </summary>
    public abstract class CMapTable
    {
        internal const int CodeByteLength = 4;

        internal PdfName CMapName;

        internal abstract DictSyntaxType SyntaxType { get; }

        internal abstract PdfDict CMapDict { get; }

        internal abstract string UseName { get; }

        internal abstract string Ordering { get; }

        internal abstract void FillRanges(int bpc, CMapBuilder map);

        internal abstract bool TryDecodeString(PdfString s, ref int idx, out uint code);

        internal abstract bool TryGetCode(string s, out uint code, out int charCount);

        internal abstract bool TryGetUnicode(uint code, out string s);

        internal abstract bool TryGetCid(uint code, out uint codePoint);

        internal abstract bool TryGetCidRange(uint code, out uint codePoint, out int charCount);

        public abstract bool IsPredefined { get; }

        public abstract bool Vertical { get; }

        public string Name => CMapName?.AsString();

        private protected CMapTable()
        {
        }

        /// <summary>
        /// The cache is shared by all documents, and every access happens under a lock on it. Null
        /// results are stored too, so a name that can't be found is not searched for again.
        /// </summary>
        private static readonly Dictionary<PdfName, CMapTable> Cache = new Dictionary<PdfName, CMapTable>();

        internal static CMapTable GetCached(PdfName name)
        {
            lock (Cache)
            {
                // A hit returns the stored value even when that value is null.
                if (Cache.TryGetValue(name, out var cmap))
                    return cmap;

                if (name == PdfName.Std.IdentityH)
                    cmap = IdentityHCMap.HorizontalInstance;
                else if (name == PdfName.Std.IdentityV)
                    cmap = IdentityVCMap.VerticalInstance;
                else
                {
                    var cmapName = name.AsString();

                    // check if there is a CMapProvider
                    if (EldeRaDocument.CMapProvider != null)
                    {
                        // The provider is asked first, and the built-in resources are tried only
                        // if it returns null.
                        cmap = EldeRaDocument.CMapProvider.GetCMap(cmapName);
                    }

                    // try built-in CMaps provider
                    if (cmap == null)
                    {
                        var assembly = typeof(CMapWrapper).GetTypeInfo().Assembly;
                        // The resource name is a fixed prefix followed by the CMap name. A missing
                        // resource gives a null stream, and cmap stays null.
                        using (var s = assembly.GetManifestResourceStream("GrapeCity.Documents.Pdf.Resources.StandardCMaps." + cmapName))
                            if (s != null)
                                cmap = EmbeddedCMap.LoadBinary(s, true);
                    }
                }

                // The lookup and the Add happen inside one lock, so two threads can't add the same
                // key. This also means a slow provider blocks every other lookup.
                Cache.Add(name, cmap);
                return cmap;
            }
        }

        /// <summary>
        /// Load CMap table from the file.
        /// </summary>
        /// <param name="stream">
        /// Stream containing the file.
        /// </param>
        /// <returns>
        /// CMap table.
        /// </returns>
        public static CMapTable Load(Stream stream)
        {
            // The stream holds the text form of a CMap.
            return EmbeddedCMap.ParseText(stream);
        }

        /// <summary>
        /// Load zipped CMap table from the file.
        /// </summary>
        /// <param name="stream">
        /// Stream containing the file.
        /// </param>
        /// <returns>
        /// CMap table.
        /// </returns>
        public static CMapTable LoadCompressed(Stream stream)
        {
            // DeflateStream reads raw Deflate data without zlib or gzip headers. The true argument
            // leaves the caller's stream open after ds is disposed.
            using (var ds = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress, true))
            {
                return Load(ds);
            }
        }

        /// <summary>
        /// Load CMap table from the file.
        /// </summary>
        /// <param name="fileName">
        /// Name of the file.
        /// </param>
        /// <param name="compressed">
        /// A flag indicating if the file is zipped.
        /// </param>
        /// <returns>
        /// CMap table.
        /// </returns>
        public static CMapTable Load(string fileName, bool compressed = false)
        {
            // The file is opened read-only with FileShare.Read and closed when Load returns, so
            // the table must be fully read during the call.
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                if (compressed)
                    return LoadCompressed(fs);
                else
                    return Load(fs);
            }
        }

        /// <summary>
        /// Write the found entries into a file.
        /// </summary>
        /// <param name="stream">
        /// Stream where to write.
        /// </param>
        public abstract void Save(Stream stream);

        /// <summary>
        /// A single dictionary with Registry Adobe, Ordering Identity and Supplement 0, shared by
        /// every caller.
        /// </summary>
        internal static PdfDict DefaultRegistryDict = new PdfDict(
            PdfName.Std.Registry, (IPdfObject)PdfString.Adobe,
            PdfName.Std.Ordering, (IPdfObject)PdfString.Identity,
            PdfName.Std.Supplement, (IPdfObject)PdfNumber.Std.V0);

        /// <summary>
        /// A run of consecutive codes. For example, StartCode 0x20 with Length 3 gives EndCode
        /// 0x22.
        /// </summary>
        internal struct CodeRange
        {
            /// <summary>
            /// First code.
            /// </summary>
            public int StartCode;

            /// <summary>
            /// Count of codes.
            /// </summary>
            public int Length;

            /// <summary>
            /// Last code.
            /// </summary>
            public int EndCode => StartCode + Length - 1;

            /// <summary>
            /// The input must be non-empty and sorted ascending without duplicates; BuildRanges
            /// ensures this. For example, [1,2,3,7,8] gives (1,3) and (7,2): the break at 7 closes
            /// the first run, and the final Add closes the last one. Duplicates such as [1,1] would
            /// give two one-code ranges.
            /// </summary>
            public static List<CodeRange> GroupRanges(List<uint> a)
            {
                int start = 0;
                var r = new List<CodeRange>();
                for (int i = 1; i < a.Count; i++)
                {
                    if (a[i] != a[i - 1] + 1)
                    {
                        r.Add(new CodeRange() { StartCode = (int)a[start], Length = i - start });
                        start = i;
                    }
                }

                r.Add(new CodeRange() { StartCode = (int)a[start], Length = a.Count - start });

                return r;
            }
        }

        internal class CMapBuilder
        {
            public readonly Dictionary<uint, string> CodeToUnicode = new Dictionary<uint, string>();

            public readonly Dictionary<uint, uint> CodeToCid = new Dictionary<uint, uint>();

            public readonly Dictionary<uint, uint> CidMap = new Dictionary<uint, uint>();

            /// <summary>
            /// Each map is cleared before merging, so entries already held here don't survive
            /// alongside those from other.
            /// </summary>
            public void CopyFrom(CMapBuilder other)
            {
                CodeToUnicode.Clear();
                GrapeCity.Documents.OpenType.CollectionExtensions.MergeDictionary(CodeToUnicode, other.CodeToUnicode);

                CodeToCid.Clear();
                GrapeCity.Documents.OpenType.CollectionExtensions.MergeDictionary(CodeToCid, other.CodeToCid);

                CidMap.Clear();
                GrapeCity.Documents.OpenType.CollectionExtensions.MergeDictionary(CidMap, other.CidMap);
            }

            public List<CodeRange> BuildRanges()
            {
                // The keys of the Unicode and CID maps are combined without duplicates and sorted
                // ascending, as GroupRanges requires. CidMap keys are not included.
                var codes = CodeToUnicode.Select(a => a.Key).Union(CodeToCid.Select(a => a.Key)).OrderBy(a => a);

                var codeList = codes.ToList();
                // With no codes the result is null rather than an empty list, so callers must
                // handle null.
                if (codeList.Count <= 0)
                    return null;

                // For example, Unicode keys {0x41,0x42} and CID keys {0x43,0x50} give ranges
                // (0x41,3) and (0x50,1).
                return CodeRange.GroupRanges(codeList);
            }
        }
    }
}
