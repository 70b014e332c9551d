/*
 * Wraps a PDF CIDFont dictionary and gives lazy, editable access to its glyph metrics. GetMetrics
 * parses CIDSystemInfo, DW, W, DW2 and W2 once into a CIDFontMetrics, whose two sorted lists map
 * CIDs to horizontal widths and to vertical metrics. Edits are flagged through IsMetricsChanged, a
 * bit in the m_PdfFlags field shared with the base class. On Write or WriteIndirectObject the
 * metrics are saved back into the dictionary first, and RangeListBase.WriteTo packs consecutive
 * CIDs into the compact array forms. Create picks the subclass from the Subtype entry, and merges
 * clone the metrics along with the dictionary.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Wrappers;
using OpenType = GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Text
{
    [EditorBrowsable]
    internal abstract class CIDFont : PdfDictWrapper
    {
        /// <summary>
        /// Default vertical metrics as read from DW2: Vx holds the array's first element and Vy its
        /// second, and Save writes them back in that same order.
        /// </summary>
        internal struct VerticalMetrics
        {
            public float Vy;
            public float Vx;

            /// <summary>
            /// The first argument goes to Vy and the second to Vx; Load passes DW2[1] then DW2[0],
            /// so [880 -1000] gives Vx 880 and Vy -1000, which equals the defaults.
            /// </summary>
            public VerticalMetrics(float w, float y)
            {
                this.Vy = w;
                this.Vx = y;
            }
        }

        /// <summary>
        /// One per-CID entry of W2, kept in the order the array stores it: w1y, vx, vy.
        /// </summary>
        internal struct WidthVector
        {
            public float W1y; //vertical displacement of the characters, in 1/1000 units
            public float Vx; //x component of the position vector for the vertical writing mode, in 1/1000 units
            public float Vy; //y component of the position vector for the vertical writing mode, in 1/1000 units

            public WidthVector(float w, float x, float y)
            {
                W1y = w;
                this.Vx = x;
                this.Vy = y;
            }
        }

        /// <summary>
        /// Base for metric lists keyed by CID; as a SortedList its keys stay ascending, which
        /// WriteTo relies on to find runs of consecutive CIDs, while subclasses decide how a lone
        /// CID and a run are written.
        /// </summary>
        internal abstract class RangeListBase<T> : System.Collections.Generic.SortedList<uint, T>
        {
            protected abstract void WriteSingle(IPdfArray a, int i);
            protected abstract void WriteRange(IPdfArray a, int i, int c);

            /// <summary>
            /// Rewrites array entry n of d from the list, splitting the keys into maximal runs of
            /// consecutive CIDs: keys 5, 6, 7, 10 give WriteRange(arr, 0, 3) and then
            /// WriteSingle(arr, 3).
            /// </summary>
            public void WriteTo(IPdfDict d, PdfName n)
            {
                int count = this.Count;
                // An empty list removes the entry instead of leaving an empty array.
                if (count <= 0)
                {
                    d.Remove(n);
                    return;
                }
                if (!IPdfDictExt.TryGet(d, n, out IPdfArray arr, true))
                {
                    arr = new PdfArray();
                    d.Set(n, arr);
                }
                // An existing array is reused but cleared, so entries loaded from the file do not
                // survive next to the rewritten ones.
                arr.Clear();

                int idx0 = 0;
                for (int i = 1; i < count; i++)
                {
                    // A gap ends the current run, which starts at idx0 and has i - idx0 members.
                    if (Keys[i] != Keys[i - 1] + 1)
                    {
                        if (i - idx0 == 1) WriteSingle(arr, idx0);
                        else WriteRange(arr, idx0, i - idx0);
                        idx0 = i;
                    }
                }
                // Flushes the last run, which the loop never closes.
                if (count - idx0 == 1) WriteSingle(arr, idx0);
                else WriteRange(arr, idx0, count - idx0);
            }
        }

        internal class WidthList : RangeListBase<float> //per-CID horizontal widths
        {
            /// <summary>
            /// A lone CID is written in the c_first c_last w form with both bounds equal, e.g. 42
            /// 42 500.
            /// </summary>
            protected override void WriteSingle(IPdfArray a, int i)
            {
                var ui = new PdfNumber(Keys[i]);
                a.Add(ui);
                a.Add(ui);
                a.Add(new PdfNumber(Values[i]));
            }

            protected override void WriteRange(IPdfArray a, int i, int cnt)
            {
                // Runs of three or more sharing one width collapse to c_first c_last w, so CIDs 10
                // to 12 all at 500 give 10 12 500; runs of two, or runs with differing widths, use
                // c_first [w1 w2 ...].
                if (cnt > 2)
                {
                    var lastC = Values[i];
                    int k = 1;
                    while (k < cnt && Values[i + k] == lastC) k++;
                    if (k >= cnt)
                    {
                        //optimized version for compressing: ui uj c
                        uint uz = Keys[i];
                        a.Add(new PdfNumber(uz));
                        a.Add(new PdfNumber((uint)(uz + cnt - 1)));
                        a.Add(new PdfNumber(lastC));
                        return;
                    }
                }
                a.Add(new PdfNumber(Keys[i]));
                var arr = new PdfArray();
                a.Add(arr);
                for (int k = 0; k < cnt; k++) arr.Add(new PdfNumber(Values[i + k]));
            }

            /// <summary>
            /// Parses a W array into the list; each pass of the loop consumes one group, and the
            /// loop's own k++ steps past that group's last element. Returns false at the first
            /// malformed group but keeps entries already added, and later groups overwrite earlier
            /// ones for the same CID.
            /// </summary>
            public bool ReadWidths(IPdfArray arr)
            {
                int cnt = arr.Count();
                for (int k = 0; k < cnt; k++)
                {
                    if (!arr.TryGetInt(k, out var ui, true)) return false;
                    k++;
                    // A number after c_first selects the range form; otherwise the next element
                    // must be an array of widths.
                    if (!arr.TryGetInt(k, out var uj, false))
                    {
                        //if [c_first] [w1 w2 ...]
                        if (!arr.TryGetFloatArray(k, out var warr, false)) return false;
                        // Widths go to consecutive CIDs starting at ui, and the ushort cast keeps
                        // every key within 0..65535.
                        foreach (var v in warr) this[(ushort)ui++] = v;
                    }
                    else
                    {
                        //if [c_first] [c_last] w
                        k++;
                        if (!arr.TryGetFloat(k, out float w, true)) return false;
                        // Caps the range at 65536 CIDs from ui; 1 3 600 fills CIDs 1, 2 and 3 with
                        // 600, and a c_last below c_first fills nothing.
                        long zEnd = Math.Min((long)uj, (long)ui + ushort.MaxValue);
                        for (long z = ui; z <= zEnd; z++) this[(ushort)z] = w;
                    }
                }
                return true;
            }
        }

        internal class VerticalWidthList : RangeListBase<WidthVector> //per-CID metrics for vertical writing
        {
            /// <summary>
            /// A lone CID is written as c c w1y vx vy.
            /// </summary>
            protected override void WriteSingle(IPdfArray a, int i)
            {
                var ui = new PdfNumber(Keys[i]);
                a.Add(ui);
                a.Add(ui);
                var v = Values[i];
                a.Add(new PdfNumber(v.W1y));
                a.Add(new PdfNumber(v.Vx));
                a.Add(new PdfNumber(v.Vy));
            }

            /// <summary>
            /// Unlike WidthList, a run always uses the c_first [w1y vx vy ...] form, three numbers
            /// per CID, even when all entries are equal.
            /// </summary>
            protected override void WriteRange(IPdfArray a, int i, int cnt)
            {
                a.Add(new PdfNumber(Keys[i]));
                var lst = new PdfArray();
                a.Add(lst);
                for (int k = 0; k < cnt; k++)
                {
                    var v = Values[i + k];
                    lst.Add(new PdfNumber(v.W1y));
                    lst.Add(new PdfNumber(v.Vx));
                    lst.Add(new PdfNumber(v.Vy));
                }
            }

            /// <summary>
            /// Same walk as ReadWidths, but each CID takes a triple; in the array form the length
            /// must divide by 3, so 5 [-1000 500 880 -1000 500 880] sets CIDs 5 and 6.
            /// </summary>
            public bool ReadVerticalWidths(IPdfArray arr)
            {
                int cnt = arr.Count();
                for (int k = 0; k < cnt; k++)
                {
                    if (!arr.TryGetInt(k, out var ui, true)) return false;
                    k++;
                    if (!arr.TryGetInt(k, out var uj, false))
                    {
                        //if [c_first] [w1y vx vy ...]
                        if (!arr.TryGetFloatArray(k, out var warr, false) || warr.Length % 3 != 0) return false;
                        for (int z = 0; z < warr.Length; z += 3)
                        {
                            this[(ushort)(ui++)] = new WidthVector(warr[z], warr[z + 1], warr[z + 2]);
                        }
                    }
                    else
                    {
                        //if [c_first] [c_last] w1y vx vy
                        k++;
                        // The range form needs three numbers after c_last, and a missing one fails
                        // the whole read.
                        if (!arr.TryGetFloat(k, out float w, true)) return false;
                        k++;
                        if (!arr.TryGetFloat(k, out float vox, true)) return false;
                        k++;
                        if (!arr.TryGetFloat(k, out float voy, true)) return false;
                        var v = new WidthVector(w, vox, voy);
                        // Same 65536-CID cap as in ReadWidths; every CID in the range gets the
                        // same WidthVector value.
                        long zEnd = Math.Min((long)uj, (long)ui + ushort.MaxValue);
                        for (long z = ui; z <= zEnd; z++) this[(ushort)z] = v;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Parsed metrics of one CID font, bound to the font whose dictionary Load reads and Save
        /// writes.
        /// </summary>
        internal class CIDFontMetrics
        {
            public OpenType.CidSystemInfo systemInfo;
            public float defaultWidth;
            public VerticalMetrics defaultVerticalMetrics;
            public readonly WidthList widths = new WidthList();
            public readonly VerticalWidthList verticalWidths = new VerticalWidthList();
            // The names the font writers use for the two lists.
            public WidthList d => widths;
            public VerticalWidthList ecr => verticalWidths;
            /// <summary>
            /// Save checks and clears this font's IsMetricsChanged flag and writes into its
            /// PdfDict.
            /// </summary>
            public readonly CIDFont owner;

            /// <summary>
            /// Private, so instances come only from Load or CloneFor.
            /// </summary>
            private CIDFontMetrics(CIDFont d)
            {
                owner = d;
            }


            /// <summary>
            /// Reads each metric entry with its fallback: DW defaults to 1000, and DW2 defaults to
            /// -1000 and 880 unless it is an array of exactly two numbers. A missing CIDSystemInfo
            /// leaves systemInfo at its default value.
            /// </summary>
            public static CIDFontMetrics Load(CIDFont f)
            {
                var cf = new CIDFontMetrics(f);
                var d = f.PdfDict;
                if (d.TryGet(PdfName.Std.CIDSystemInfo, out IPdfDict p, true))
                {
                    cf.systemInfo = OpenType.CidSystemInfo.FromPdfDict(p);
                }
                cf.defaultWidth = d.GetFloat(PdfName.Std.DW, DefaultWidth);
                if (d.TryGet(PdfName.Std.W, out IPdfArray wls, true))
                {
                    // A malformed W only logs a warning, and only when ParserLog is set; widths
                    // parsed before the error are kept.
                    if (!cf.widths.ReadWidths(wls))
                    {
                        EldeRaDocument.ParserLog?.AddItem(new Pdf.Log.LogEntry(Pdf.Log.LogEntrySeverity.Warning, "Invalid [W] entry of CID font."));
                    }
                }
                if (d.TryGetFloatArray(PdfName.Std.DW2, out var defDW2Pair, false) && defDW2Pair.Length == 2)
                {
                    cf.defaultVerticalMetrics = new VerticalMetrics(defDW2Pair[1], defDW2Pair[0]);
                }
                else
                {
                    cf.defaultVerticalMetrics = new VerticalMetrics(DefaultVerticalWidth, DefaultVerticalOrigin);
                }
                if (d.TryGet(PdfName.Std.W2, out wls, true))
                {
                    // Same handling as for W: a warning, with partly read entries kept.
                    if (!cf.verticalWidths.ReadVerticalWidths(wls))
                    {
                        EldeRaDocument.ParserLog?.AddItem(new Pdf.Log.LogEntry(Pdf.Log.LogEntrySeverity.Warning, "Invalid [W2] entry of CID font."));
                    }
                }
                return cf;
            }

            /// <summary>
            /// Builds metrics for another font, used by CIDFont.CopyFromForMerge. The scalar fields
            /// are copied, and the clone has its own list instances, which are merged with these
            /// lists through MergeSortedList.
            /// </summary>
            public CIDFontMetrics CloneFor(CIDFont f)
            {
                var cf = new CIDFontMetrics(f)
                {
                    systemInfo = this.systemInfo,
                    defaultWidth = this.defaultWidth,
                    defaultVerticalMetrics = this.defaultVerticalMetrics,
                };
                OpenType.CollectionExtensions.MergeSortedList<uint, float>(cf.widths, this.widths);
                OpenType.CollectionExtensions.MergeSortedList<uint, WidthVector>(cf.verticalWidths, this.verticalWidths);
                return cf;
            }

            /// <summary>
            /// Writes back only when the owner's IsMetricsChanged is set, and clears the flag
            /// first, so later writes skip this until the metrics are flagged again.
            /// </summary>
            public void Save()
            {
                if (!owner.IsMetricsChanged) return;
                owner.IsMetricsChanged = false;
                var d = owner.PdfDict;
                OpenType.CidSystemInfo.WriteToPdfDict(systemInfo, d, PdfName.Std.CIDSystemInfo);
                // DefaultWidth is passed as the default value for DW.
                d.SetFloat(PdfName.Std.DW, new float?(defaultWidth), new float?(DefaultWidth));
                widths.WriteTo(d, PdfName.Std.W);
                // DW2 is written only when it differs from -1000 and 880; otherwise the entry is
                // removed, so a default DW2 is not written.
                if (defaultVerticalMetrics.Vy != DefaultVerticalWidth || defaultVerticalMetrics.Vx != DefaultVerticalOrigin)
                {
                    if (!d.TryGet(PdfName.Std.DW2, out IPdfArray pa, true))
                    {
                        pa = new PdfArray();
                        d.Set(PdfName.Std.DW2, pa);
                    }
                    pa.Clear();
                    // Vx first, then Vy, mirroring how Load reads the two elements.
                    pa.Add(new PdfNumber(defaultVerticalMetrics.Vx));
                    pa.Add(new PdfNumber(defaultVerticalMetrics.Vy));
                }
                else
                {
                    d.Remove(PdfName.Std.DW2);
                }
                verticalWidths.WriteTo(d, PdfName.Std.W2);
            }
        }

        internal CIDFont(IPdfDict d) : base(d) { }

        /// <summary>
        /// A new font starts from a fresh dictionary with Type set to Font; subclasses add the
        /// Subtype.
        /// </summary>
        internal CIDFont() : this(new PdfDictObject())
        {
            m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Font);
        }

        /// <summary>
        /// Chooses the wrapper class from Subtype: CIDFontType0, CIDFontType2, or CIDFontUnknown
        /// for any other or missing value; doc is not used here.
        /// </summary>
        internal static CIDFont Create(EldeRaDocument doc, IPdfDict d)
        {
            var subtype = d.Get<PdfName>(PdfName.Std.Subtype, true);

            if (subtype == PdfName.Std.CIDFontType0)
            {
                return new CIDFontType0(d);
            }

            if (subtype == PdfName.Std.CIDFontType2)
            {
                return new CIDFontType2(d);
            }
            return new CIDFontUnknown(d);
        }

        /// <summary>
        /// Saves loaded metrics into the dictionary before it is written; if GetMetrics was never
        /// called, m_cidWidths is null and the dictionary is written as it is.
        /// </summary>
        internal override void Write(PdfStreamWriterBase wr)
        {
            m_cidWidths?.Save();
            base.Write(wr);
        }

        /// <summary>
        /// Same save step for the indirect path, because base.WriteIndirectObject writes PdfObject
        /// directly and edited metrics would otherwise not reach the output.
        /// </summary>
        internal override void WriteIndirectObject(PdfDocStreamWriter wr)
        {
            m_cidWidths?.Save();
            base.WriteIndirectObject(wr);
        }

        /// <summary>
        /// Pending metric edits count as a content change even when the dictionary itself is
        /// unchanged.
        /// </summary>
        internal override bool IsContentChanged(EldeRaDocument doc)
        {
            return IsMetricsChanged || base.IsContentChanged(doc);
        }

        /// <summary>
        /// base clones the dictionary first; then the metrics are cloned for this font and the
        /// changed flag is carried over, so edits the source has not yet saved reach the copy's
        /// dictionary on its next write.
        /// </summary>
        private protected override void CopyFromForMerge(PdfWrapperBase copy, MergeDocumentsData data)
        {
            base.CopyFromForMerge(copy, data);
            var f = (CIDFont)copy;
            var cw = f.m_cidWidths;
            m_cidWidths = cw?.CloneFor(this);
            IsMetricsChanged = f.IsMetricsChanged;
        }

        /// <summary>
        /// Defaults for DW and for the two DW2 values, in 1/1000 units.
        /// </summary>
        internal const float DefaultWidth = 1000;
        internal const float DefaultVerticalWidth = -1000;
        internal const float DefaultVerticalOrigin = 880;

        /// <summary>
        /// Uses bit 2 of m_PdfFlags; bit 1 is the base class's c_flgParsed.
        /// </summary>
        private protected const int c_flgParserChanged = 2;
        private protected const int c_flgMax = 2;//persist in derived classes

        /// <summary>
        /// Null until GetMetrics loads it.
        /// </summary>
        private CIDFontMetrics m_cidWidths;

        internal bool IsMetricsChanged
        {
            get { return ((m_PdfFlags & c_flgParserChanged) != 0); }
            set { if (value) m_PdfFlags |= c_flgParserChanged; else m_PdfFlags &= ~c_flgParserChanged; }
        }

        /// <summary>
        /// Stored as the descriptor's FontFileStream. Setting a non-null program without a
        /// descriptor throws InvalidOperationException, while clearing it without a descriptor does
        /// nothing.
        /// </summary>
        internal OpenType.EmbeddedFont EmbeddedFontProgram
        {
            get { return Descriptor?.FontFileStream; }
            set
            {
                var descr = Descriptor;
                if (value != null)
                {
                    if (descr == null)
                    {
                        throw new InvalidOperationException();
                    }
                    else
                    {
                        descr.FontFileStream = value;
                    }
                }
                else
                {
                    if (descr != null)
                    {
                        descr.FontFileStream = null;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the metrics on the first call and returns the same instance afterwards, so edits
        /// made to it are what Save writes later.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal CIDFontMetrics GetMetrics()
        {
            if (m_cidWidths == null)
            {
                m_cidWidths = CIDFontMetrics.Load(this);
            }
            return m_cidWidths;
        }

        /// <summary>
        /// Names the font after its resolved native font and then drops the embedded program.
        /// BaseFont becomes the family name without spaces plus a style suffix, so "My Font" gives
        /// "MyFont" followed by GetStyleSuffix's text. The program is dropped even when no native
        /// font resolves.
        /// </summary>
        internal void AssignFromNativeFont(EldeRaDocument doc, FontType0 font)
        {
            // Fonts without an embedded program are left unchanged.
            if (EmbeddedFontProgram == null) return;
            var nativeFont = font.ResolveFont(doc, true);
            if (nativeFont != null)
            {
                string name = nativeFont.FontFamilyName;
                if (string.IsNullOrEmpty(name))
                {
                    name = "Unknown";
                }
                else
                {
                    name = name.Replace(" ", "");
                }
                name += Font.GetStyleSuffix(nativeFont.FontBold, nativeFont.FontItalic);
                BaseFont = name;
                var descr = Descriptor;
                if (descr != null)
                {
                    // The descriptor's FontFamily keeps the family name with its spaces.
                    descr.FontFamily = nativeFont.FontFamilyName;
                    descr.FontName = name;
                }
            }
            EmbeddedFontProgram = null;
        }

        public string BaseFont
        {
            get { return m_PdfObject.GetName(PdfName.Std.BaseFont, null); }
            internal set
            {
                // Assigning the current value is skipped, so the dictionary is not touched.
                if (BaseFont == value) return;
                m_PdfObject.SetName(PdfName.Std.BaseFont, value, null);
            }
        }

        public FontDescriptor Descriptor
        {
            get
            {
                // Wraps the FontDescriptor entry of the dictionary through FontDescriptor.Wrap.
                return OpenType.PdfResolveHelpers.GetDictWrapperInline<FontDescriptor, IPdfDict>(m_PdfObject, PdfName.Std.FontDescriptor, null,
                    new Func<EldeRaDocument, IPdfDict, FontDescriptor>(FontDescriptor.Wrap));
            }
            internal set
            {
                m_PdfObject.Set(PdfName.Std.FontDescriptor, (IPdfObject)value);
            }
        }

        public bool IsEmbedded
        {
            get { return EmbeddedFontProgram != null; }
        }

        /// <summary>
        /// Null when the font has no embedded program.
        /// </summary>
        public GrapeCity.Documents.Text.Font GetNativeFont()
        {
            return EmbeddedFontProgram?.GetFont();
        }
    }
}
