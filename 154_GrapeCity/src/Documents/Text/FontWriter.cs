/*
 * Builds font binaries, either whole or subset, in a growable buffer of fixed-size chunks and
 * hands the bytes to a stream, a managed array or unmanaged memory. Each subsetting method resets
 * the write position and length to zero. A FontTables instance (or a CffTable) then writes its
 * tables back through the internal Write methods, and the first Length bytes are copied out chunk
 * by chunk. When a font cannot be subset, or no subset flag is set, the whole font is copied
 * straight from its in-memory data or from a memory-mapped view of its file. CompactFonts groups
 * matching fonts and writes each group as one collection through the same buffer. Multi-byte
 * values are written most significant byte first, and the chunk array, length and position are
 * instance state shared by every call, so one writer serves one operation at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Instance state is reused across calls: chunks allocated by an earlier call are kept and
    /// never cleared, and each top-level writing method sets length and position back to zero
    /// before writing.
    /// </summary>
    public class FontWriter
    {
        /// <summary>
        /// Chunk size is 2^14 = 16384 bytes. Throughout the class, "x &gt;&gt; 14" is the chunk
        /// index of byte x and "x &amp; (ChunkSize - 1)" is its offset inside that chunk, so
        /// changing this constant also means changing every shift by 14.
        /// </summary>
        private const int ChunkSize = 1 << 14;

        // Initial capacity: 128 chunks = 2 MB
        private const int DefaultChunkCapacity = 128;

        /// <summary>
        /// Table of chunks; slots from _bufCount up to _capacity stay null until AddByteBuffer
        /// fills them.
        /// </summary>
        private byte[][] _buf;
        /// <summary>
        /// Number of slots in _buf, not the number of allocated chunks.
        /// </summary>
        private int _capacity;
        /// <summary>
        /// Number of chunks actually allocated. Chunks 0 to _bufCount - 1 always exist, which lets
        /// a writer that checked only its last chunk index safely use any lower chunk.
        /// </summary>
        private int _bufCount;
        /// <summary>
        /// Logical length of the output: the highest position written so far, or whatever Length,
        /// Position or MoveData last set it to.
        /// </summary>
        private int _count;
        /// <summary>
        /// Current write position. It may sit below _count after Position is moved back to patch
        /// earlier bytes; writes there overwrite in place and leave _count unchanged.
        /// </summary>
        private int _pos;

        public FontWriter() : this(DefaultChunkCapacity)
        {
        }

        /// <summary>
        /// Only the slot array is created here and no chunk exists until the first write. A
        /// capacity of zero still works, because AddByteBuffer grows the slot array to at least the
        /// needed index plus one.
        /// </summary>
        internal FontWriter(int capacity)
        {
            _buf = new byte[capacity][];
            _capacity = capacity;
        }

        // STREAM WRITERS BEGIN

        public int WholeFontToStream(Stream stream, Font font)
        {
            // Font data already held in memory is written unchanged and its length returned.
            if (font.FontData != null)
            {
                int fl1 = font.FontData.Length;
                stream.Write(font.FontData, 0, fl1);
                return fl1;
            }
            // Otherwise the file at FontPath is mapped read-only. A view size of 0 maps the whole
            // file, and all of it is read into a new array before being written.
            using (var fs = new FileStream(font.FontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            using (var mapHandle = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(fs, null, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read, System.IO.HandleInheritability.None, true))
            using (var mapStream = mapHandle.CreateViewStream(0, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read))
            {
                // The file length is cast to int, so the returned count is the file size in bytes.
                int len = (int)fs.Length;
                byte[] data = BitFlags.ReadToBytes(mapStream, len);
                stream.Write(data, 0, len);
                return len;
            }
        }

        /// <summary>
        /// Compact a fonts into smaller number of fonts by removing redundant tables.
        /// </summary>
        /// <param name="fonts">A list of fonts.</param>
        /// <param name="indices">Indices into the merged fonts array.</param>
        /// <param name="mergedFonts">Merged fonts, that is, a list of larger sfnt files</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        public bool CompactFonts(List<Font> fonts, out int[] indices, out byte[][] mergedFonts, FontSubsetFlags subsetFlags)
        {
            if (fonts == null)
            {
                throw new ArgumentNullException(nameof(fonts));
            }


            // indices has one entry per input font. An entry left at 0 means the font was not
            // merged, because merged entries are numbered from 1.
            var count = fonts.Count;
            indices = new int[count];
            var list0 = new List<int>();

            // First pass: only fonts whose flags include RequiredTables and exclude PostScript are
            // candidates; list0 holds their positions in fonts, in ascending order.
            FontFlags compactFlags = FontFlags.PostScript | FontFlags.RequiredTables;
            for (int i = 0; i < count; i++)
            {
                Font font = fonts[i];
                if ((font.Flags & compactFlags) == FontFlags.RequiredTables)
                {
                    list0.Add(i);
                }
            }

            List<Font> list;
            List<int> indexList;
            List<byte[]> results;
            int cindex;

            list = new List<Font>();
            indexList = new List<int>();
            results = new List<byte[]>();
            // cindex starts at the last candidate, and each outer pass takes the candidate there
            // as the seed of a new group.
            cindex = list0.Count - 1;
            // From here on, fonts must also agree on these style, pitch and fallback flags to
            // share a group, in addition to the two flags tested above.
            compactFlags |= FontFlags.FixedPitch
                          | FontFlags.Vertical
                          | FontFlags.Italic
                          | FontFlags.Bold
                          | FontFlags.Oblique
                          | FontFlags.Underscore
                          | FontFlags.Strikeout
                          | FontFlags.Negative
                          | FontFlags.Hollow
                          | FontFlags.LastResort;
            while (cindex >= 0)
            {
                // The seed is taken out of the candidate list at once, so it can never be matched
                // against itself.
                int fi = list0[cindex];
                list0.RemoveAt(cindex);
                indexList.Add(fi);

                Font font = fonts[fi];
                string fullFontName = font.FullFontName;
                string version = font.Version;
                byte[] panose = font.Panose;
                int fontRevision = font.FontRevision;
                int numGlyphs = font.NumGlyphs;
                FontFlags flags = font.Flags & compactFlags;
                cindex--;

                // Scanning backward lets RemoveAt(cindex) drop a match without shifting the
                // candidates still to be visited, since all of them sit at lower indices.
                for (; cindex >= 0; cindex--)
                {
                    fi = list0[cindex];
                    Font font1 = fonts[fi];
                    // A font joins the seed's group only when masked flags, glyph count, revision,
                    // full name, version and all ten Panose bytes are equal; string comparison
                    // here is by value.
                    if ((font1.Flags & compactFlags) != flags
                        || font1.NumGlyphs != numGlyphs
                        || font1.FontRevision != fontRevision
                        || font1.FullFontName != fullFontName
                        || font1.Version != version
                        || !EqualPanose(font1.Panose, panose)) continue;
                    list.Add(font1);
                    indexList.Add(fi);
                    list0.RemoveAt(cindex);
                }

                // Only groups with at least one match besides the seed are written; a lone seed
                // keeps index 0 and produces no merged output.
                if (list.Count > 0)
                {
                    // The seed is added last because FontToBytes builds its FontTables from the
                    // last font in the list.
                    list.Add(font);

                    // If FontToBytes throws, nothing is added to results and the group's indices
                    // stay 0, so its fonts are reported as not merged.
                    try
                    {
                        results.Add(FontToBytes(list, subsetFlags));
                        // fi becomes the 1-based position of the new result, which matches its
                        // slot in mergedFonts. Example: candidates A(0), B(1), C(2) where only A
                        // matches C. Seed C finds A, list becomes [A, C], and indices[0] and
                        // indices[2] get 1. Seed B then finds nothing, so indices[1] stays 0.
                        fi = results.Count;
                        count = indexList.Count;
                        for (int i = 0; i < count; i++)
                        {
                            indices[indexList[i]] = fi;
                        }
                    }
                    catch (Exception)
                    {
                        // Ignore this sfnt
                    }

                    // Emptied here so the next group starts from an empty list.
                    list.Clear();
                }

                indexList.Clear();
                // Recomputed because matches were removed during the scan. The loop ends once
                // every candidate has served as a seed or been matched.
                cindex = list0.Count - 1;
            }

            count = results.Count;
            // Slot 0 is left null so that the 1-based values in indices address mergedFonts
            // directly.
            mergedFonts = new byte[count + 1][];
            for (int i = 0; i < count; i++)
            {
                mergedFonts[i + 1] = results[i];
            }

            // True only if at least one group was written successfully.
            return count > 0;
        }

        /// <summary>
        /// Each XOR is between 0 and 255 and never negative, so the sum is zero only when all ten
        /// byte pairs are equal. Both arrays need at least ten bytes, or the indexing throws
        /// IndexOutOfRangeException.
        /// </summary>
        private static bool EqualPanose(byte[] panose1, byte[] panose2)
        {
            int result = panose1[0] ^ panose2[0];
            result += panose1[1] ^ panose2[1];
            result += panose1[2] ^ panose2[2];
            result += panose1[3] ^ panose2[3];
            result += panose1[4] ^ panose2[4];
            result += panose1[5] ^ panose2[5];
            result += panose1[6] ^ panose2[6];
            result += panose1[7] ^ panose2[7];
            result += panose1[8] ^ panose2[8];
            result += panose1[9] ^ panose2[9];
            return result == 0;
        }

        private unsafe byte[] FontToBytes(List<Font> fonts, FontSubsetFlags subsetFlags)
        {
            // Resetting length and position makes the collection start at offset 0; older bytes
            // beyond the new length are ignored.
            _count = 0;
            _pos = 0;
            int i = fonts.Count - 1;
            Font font = fonts[i];
            FontTables tableset = new FontTables(font);
            // WriteCollection receives the whole group and the seed's index; the number of bytes
            // it wrote is read back from _count.
            tableset.WriteCollection(this, fonts, i, subsetFlags);
            int len = _count;
            byte[] result = new byte[len];

            fixed (byte* b = result)
            {
                byte* p = b;
                // Example: 40000 bytes give 40000 >> 14 = 2 full chunks (32768 bytes), plus 40000
                // & 16383 = 7232 bytes from chunk 2. A length that is an exact multiple of 16384
                // leaves len at zero and skips the partial copy.
                int count = len >> 14;
                len &= (ChunkSize - 1);
                for (int j = 0; j < count; j++)
                {
                    Marshal.Copy(_buf[j], 0, (IntPtr)p, ChunkSize);
                    p += ChunkSize;
                }

                if (len != 0)
                {
                    Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                }
            }

            return result;
        }

        /// <summary>
        /// Copy necessary glyphs to a stream. 
        /// </summary>
        /// <param name="stream">The output stream.</param>
        /// <param name="font">The font need to copy</param>
        /// <param name="glyphIDs">The glyph IDs to copy.</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        /// <returns>Font stream length</returns>
        public int GlyphsToStream(Stream stream, Font font, HashSet<ushort> glyphIDs, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfRenderer)
        {
            // The whole font is written when it cannot be subset or when subsetFlags has none of
            // the AllFlags bits. Otherwise the return value is _count, the size of the subset.
            if (!font.CanSubset || (subsetFlags & FontSubsetFlags.AllFlags) == 0)
            {
                return WholeFontToStream(stream, font);
            }
            else
            {
                // The subset always starts at offset 0 of the shared buffer, replacing any earlier
                // output of this writer.
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                tableset.WriteGlyphSubset(this, glyphIDs, subsetFlags);
                int len = _count;
                // Same split as in FontToBytes: full chunks are written first, then the used part
                // of the last chunk.
                int size = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < size; i++)
                {
                    stream.Write(_buf[i], 0, ChunkSize);
                }

                if (len != 0)
                {
                    stream.Write(_buf[size], 0, len);
                }

                return _count;
            }
        }

        public int CharsToStream(Stream stream, Font font, Utf32CodeSet utf32CodeSet, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // The code-point set is turned into a HashSet<int> and passed on unchanged.
            return CharsToStream(stream, font, utf32CodeSet.ToHashSet(), subsetFlags);
        }

        /// <summary>
        /// Copy necessary chars to a stream. 
        /// </summary>
        /// <param name="stream">The output stream.</param>
        /// <param name="font">The font need to copy</param>
        /// <param name="utf32Chars">Calculate the glyphs by referencing the chars in this set.</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        /// <returns>Font stream length</returns>
        public int CharsToStream(Stream stream, Font font, HashSet<int> utf32Chars, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // Same gate as in GlyphsToStream: either no subsetting is possible or no flag asks for
            // it.
            if (!font.CanSubset || (subsetFlags & FontSubsetFlags.AllFlags) == 0)
            {
                return WholeFontToStream(stream, font);
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                // The glyphs to keep are worked out inside FontTables from the given code points.
                tableset.WriteUnicodeSubset(this, utf32Chars, subsetFlags);
                int len = _count;
                int size = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < size; i++)
                {
                    stream.Write(_buf[i], 0, ChunkSize);
                }

                if (len != 0)
                {
                    stream.Write(_buf[size], 0, len);
                }

                return _count;
            }
        }

        public int GlyphsAndCharsToStream(Stream stream, Font font, HashSet<ushort> glyphIDs, Utf32CodeSet utf32CodeSet, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // The code-point set is turned into a HashSet<int>; the glyph set is passed through as
            // is.
            return GlyphsAndCharsToStream(stream, font, glyphIDs, utf32CodeSet.ToHashSet(), subsetFlags);
        }

        /// <summary>
        /// Copy necessary glyphs(specified by either <paramref name="glyphIDs"/> or <paramref name="utf32Chars"/>) to a stream. 
        /// </summary>
        /// <param name="stream">The output stream.</param>
        /// <param name="font">The font need to copy</param>
        /// <param name="glyphIDs">The glyph IDs to copy. If <c>null</c>, the glyphs is calculated upon the <paramref name="utf32Chars"/> parameter</param>
        /// <param name="utf32Chars">Calculate the glyphs by referencing the chars in this set.</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        /// <returns>Font stream length</returns>
        public int GlyphsAndCharsToStream(Stream stream, Font font, HashSet<ushort> glyphIDs, HashSet<int> utf32Chars, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // The order of the tests matters. The no-subset test wins first, then a null char set
            // selects the glyph-only path and a null glyph set the char-only path. With both sets
            // null, GlyphsToStream is reached with a null glyphIDs.
            if (!font.CanSubset || (subsetFlags & FontSubsetFlags.AllFlags) == 0)
            {
                return WholeFontToStream(stream, font);
            }
            else if (utf32Chars == null)
            {
                return GlyphsToStream(stream, font, glyphIDs, subsetFlags);
            }
            else if (glyphIDs == null)
            {
                return CharsToStream(stream, font, utf32Chars, subsetFlags);
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                // Only when both sets are non-null does FontTables receive them together.
                tableset.WriteMixedSubset(this, glyphIDs, utf32Chars, subsetFlags);
                int len = _count;
                int size = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < size; i++)
                {
                    stream.Write(_buf[i], 0, ChunkSize);
                }

                if (len != 0)
                {
                    stream.Write(_buf[size], 0, len);
                }

                return _count;
            }
        }

        // STREAM WRITERS END

        // BYTE ARRAY WRITERS BEGIN

        public byte[] WholeFontToArray(Font font)
        {
            // This returns the font's own FontData array, not a copy, so changing the result
            // changes the font's data.
            if (font.FontData != null)
            {
                return font.FontData;
            }
            // Without in-memory data, the file is mapped and read whole into a new array.
            using (FileStream fs = new FileStream(font.FontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
            using (var mapHandle = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(fs, null, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read, System.IO.HandleInheritability.None, true))
            using (var mapStream = mapHandle.CreateViewStream(0, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read))
            {
                int len = (int)fs.Length;
                return BitFlags.ReadToBytes(mapStream, len);
            }
        }

        /// <summary>
        /// Output necessary glyphs to an array.
        /// </summary>
        /// <param name="font">The font need to copy</param>
        /// <param name="glyphIDs">The glyph IDs to copy.</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        /// <returns>Font data</returns>
        public unsafe byte[] GlyphsToArray(Font font, HashSet<ushort> glyphIDs, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfRenderer)
        {
            // Same gate as in GlyphsToStream, but the whole font is returned as an array.
            if (!font.CanSubset || (subsetFlags & FontSubsetFlags.AllFlags) == 0)
            {
                return WholeFontToArray(font);
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                tableset.WriteGlyphSubset(this, glyphIDs, subsetFlags);
                int len = _count;
                // The result is sized exactly to _count and filled with the same
                // full-chunk-then-remainder copy.
                byte[] result = new byte[len];

                fixed (byte* b = result)
                {
                    byte* p = b;
                    int count = len >> 14;
                    len &= (ChunkSize - 1);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                        p += ChunkSize;
                    }

                    if (len != 0)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Output the font data to unmanaged memory allocated with <see cref="Marshal.AllocHGlobal(int)"/>.
        /// </summary>
        /// <param name="font">The font need to copy</param>
        /// <param name="alength">An int to specify the font length.</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        /// <returns>Font data</returns>
        internal unsafe byte* SubsetToUnmanaged(Font font, out int alength, FontSubsetFlags subsetFlags)
        {
            // The caller owns the returned block and must release it with Marshal.FreeHGlobal;
            // alength reports its size in both branches.
            if (!font.CanSubset || (subsetFlags & FontSubsetFlags.AllFlags) == 0)
            {
                // Whole-font path: the bytes are copied into a fresh unmanaged block of the same
                // length.
                byte[] result = WholeFontToArray(font);
                alength = result.Length;
                byte* s = (byte*)(void*)Marshal.AllocHGlobal(alength);
                Marshal.Copy(result, 0, (IntPtr)s, alength);
                return s;
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                // A null glyph set is passed, so what the subset keeps is left to WriteGlyphSubset
                // and subsetFlags.
                tableset.WriteGlyphSubset(this, null, subsetFlags);
                int len = _count;
                alength = len;
                byte* s = (byte*)(void*)Marshal.AllocHGlobal(len);
                byte* p = s;
                // The copy into unmanaged memory uses the same chunk split as the array writers.
                int count = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < count; ++i)
                {
                    Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                    p += ChunkSize;
                }

                if (len != 0)
                {
                    Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                }

                return s;
            }
        }

        public byte[] CharsToArray(Font font, Utf32CodeSet utf32CodeSet, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // The code-point set is turned into a HashSet<int> and forwarded.
            return CharsToArray(font, utf32CodeSet.ToHashSet(), subsetFlags);
        }

        /// <summary>
        /// Output necessary chars to an array.
        /// </summary>
        /// <param name="font">The font need to copy</param>
        /// <param name="utf32Chars">Calculate the glyphs by referencing the chars in this set.</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        /// <returns>Font data</returns>
        public unsafe byte[] CharsToArray(Font font, HashSet<int> utf32Chars, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // Same gate as the stream version; the whole font array may be the font's own
            // FontData.
            if (!font.CanSubset || (subsetFlags & FontSubsetFlags.AllFlags) == 0)
            {
                return WholeFontToArray(font);
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                tableset.WriteUnicodeSubset(this, utf32Chars, subsetFlags);
                int len = _count;
                byte[] result = new byte[len];
                fixed (byte* b = result)
                {
                    byte* p = b;
                    int count = len >> 14;
                    len &= (ChunkSize - 1);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                        p += ChunkSize;
                    }

                    if (len != 0)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                    }
                }

                return result;
            }
        }

        public byte[] GlyphsAndCharsToArray(Font font, HashSet<ushort> glyphIDs, Utf32CodeSet utf32CodeSet, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // The code-point set is turned into a HashSet<int>; the glyph set is passed through
            // unchanged.
            return GlyphsAndCharsToArray(font, glyphIDs, utf32CodeSet.ToHashSet(), subsetFlags);
        }

        /// <summary>
        /// Output necessary glyphs(specified by either <paramref name="glyphIDs"/> or <paramref name="utf32Chars"/>) to an array. 
        /// </summary>
        /// <param name="font">The font need to copy</param>
        /// <param name="glyphIDs">The glyph IDs to copy. If <c>null</c>, the glyphs is calculated upon the <paramref name="utf32Chars"/> parameter</param>
        /// <param name="utf32Chars">Calculate the glyphs by referencing the chars in this set.</param>
        /// <param name="subsetFlags">A bitwise-combined value of the <see cref="FontSubsetFlags"/> enumeration that specify details of subsetting</param>
        public unsafe byte[] GlyphsAndCharsToArray(Font font, HashSet<ushort> glyphIDs, HashSet<int> utf32Chars, FontSubsetFlags subsetFlags = FontSubsetFlags.PdfTextField)
        {
            // Same dispatch order as GlyphsAndCharsToStream, with array results.
            if (!font.CanSubset || (subsetFlags & FontSubsetFlags.AllFlags) == 0)
            {
                return WholeFontToArray(font);
            }
            else if (utf32Chars == null)
            {
                return GlyphsToArray(font, glyphIDs, subsetFlags);
            }
            else if (glyphIDs == null)
            {
                return CharsToArray(font, utf32Chars, subsetFlags);
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                tableset.WriteMixedSubset(this, glyphIDs, utf32Chars, subsetFlags);
                int len = _count;
                byte[] result = new byte[len];
                fixed (byte* b = result)
                {
                    byte* p = b;
                    int count = len >> 14;
                    len &= (ChunkSize - 1);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                        p += ChunkSize;
                    }

                    if (len != 0)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                    }
                }

                return result;
            }
        }

        public unsafe int WholeCffToStream(Stream stream, Font font)
        {
            // TableIndexMap values are one higher than the TableEntries index, so a map value of
            // zero gives -1 and leads to ThrowError14. Only the bytes of that one table entry are
            // written, not the whole font.
            int fontIndex = font.TableIndexMap[4] - 1;
            if (fontIndex < 0)
            {
                ErrorThrower.ThrowError14();
            }

            StructList<Font.CompressedTableRecord> sfnts;
            // The lock on the font serializes access to CompressedTableEntries and to the weakly
            // cached table data.
            lock (font)
            {
                sfnts = font.CompressedTableEntries;
                // Without compressed entries, the table is stored plainly: Offset and Length
                // locate its bytes inside FontData or the file, and they are copied as they are.
                if (sfnts == null)
                {
                    Font.TableRecord kentry = font.TableEntries[fontIndex];
                    if (font.FontData != null)
                    {
                        stream.Write(font.FontData, kentry.Offset, kentry.Length);
                        return kentry.Length;
                    }

                    using (var fs = new FileStream(font.FontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
                    using (var mapHandle = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(fs, null, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read, System.IO.HandleInheritability.None, true))
                    using (var mapStream = mapHandle.CreateViewStream(kentry.Offset, kentry.Length, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read))
                    {
                        mapStream.CopyTo(stream);
                        return kentry.Length;
                    }
                }
                else
                {
                    // With compressed entries, the bytes come from the weak-reference cache when
                    // its target is still alive; otherwise ReadTableData is called.
                    Font.CompressedTableRecord sfnt = sfnts[fontIndex];
                    byte[] array;
                    if (sfnt.Data == null ||
                        !sfnt.Data.TryGetTarget(out array))
                    {
                        Font.TableRecord kentry = font.TableEntries[fontIndex];
                        if (font.FontData != null)
                        {
                            fixed (byte* p = font.FontData)
                            {
                                // ReadTableData receives a pointer to the stored bytes, their
                                // stored length and UncompressedLength, and returns the array that
                                // is written below.
                                array = font.ReadTableData(p + kentry.Offset, kentry.Length, sfnt.UncompressedLength);
                            }
                        }
                        else
                        {
                            using (var fs = new FileStream(font.FontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
                            using (var mapHandle = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(fs, null, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read, System.IO.HandleInheritability.None, true))
                            using (var accessor = mapHandle.CreateViewAccessor(kentry.Offset, kentry.Length, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read))
                            {
                                // p starts as null so the finally block releases the pointer only
                                // when AcquirePointer actually set it.
                                byte* p = null;
                                var handle = accessor.SafeMemoryMappedViewHandle;
                                try
                                {
                                    handle.AcquirePointer(ref p);
                                    array = font.ReadTableData(p, kentry.Length, sfnt.UncompressedLength);
                                }
                                finally
                                {
                                    if (p != null)
                                    {
                                        handle.ReleasePointer();
                                    }
                                }
                            }
                        }

                        // Holding the array only through a weak reference lets the garbage
                        // collector reclaim it between calls; a later miss rebuilds it.
                        sfnt.Data = new WeakReference<byte[]>(array);
                    }

                    // The written and returned length is UncompressedLength, not the stored Length
                    // of the table entry.
                    stream.Write(array, 0, sfnt.UncompressedLength);
                    return sfnt.UncompressedLength;
                }
            }
        }

        public int CffGlyphsToStream(Stream stream, Font font, HashSet<ushort> glyphIDs)
        {
            // Only CanSubset decides between copying the whole table and subsetting; these methods
            // take no subset flags.
            if (!font.CanSubset)
            {
                return WholeCffToStream(stream, font);
            }
            else
            {
                // Fonts where HasCffTable is false lead to ThrowError14 before the buffer is
                // reset.
                if (!font.HasCffTable)
                {
                    ErrorThrower.ThrowError14();
                }

                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                // WriteCffGlyphSubset writes into this writer, and the result is streamed out with
                // the usual chunk split.
                tableset.WriteCffGlyphSubset(this, glyphIDs);
                int len = _count;
                int size = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < size; i++)
                {
                    stream.Write(_buf[i], 0, ChunkSize);
                }

                if (len != 0)
                {
                    stream.Write(_buf[size], 0, len);
                }

                return _count;
            }
        }

        public int CffCharsToStream(Stream stream, Font font, Utf32CodeSet utf32CodeSet)
        {
            // The code-point set is turned into a HashSet<int> and forwarded.
            return CffCharsToStream(stream, font, utf32CodeSet.ToHashSet());
        }

        public int CffCharsToStream(Stream stream, Font font, HashSet<int> utf32Chars)
        {
            if (!font.CanSubset)
            {
                return WholeCffToStream(stream, font);
            }
            else
            {
                // Same table check as in CffGlyphsToStream, done before the shared state is
                // touched.
                if (!font.HasCffTable)
                {
                    ErrorThrower.ThrowError14();
                }

                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                // The glyphs to keep are worked out inside FontTables from the code points.
                tableset.WriteCffUnicodeSubset(this, utf32Chars);
                int len = _count;
                int size = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < size; i++)
                {
                    stream.Write(_buf[i], 0, ChunkSize);
                }

                if (len != 0)
                {
                    stream.Write(_buf[size], 0, len);
                }

                return _count;
            }
        }

        public int CffGlyphsAndCharsToStream(Stream stream, Font font, HashSet<ushort> glyphIDs, Utf32CodeSet utf32CodeSet)
        {
            // The code-point set is turned into a HashSet<int>; the glyph set is passed through
            // unchanged.
            return CffGlyphsAndCharsToStream(stream, font, glyphIDs, utf32CodeSet.ToHashSet());
        }

        public int CffGlyphsAndCharsToStream(Stream stream, Font font, HashSet<ushort> glyphIDs, HashSet<int> utf32Chars)
        {
            // Same dispatch order as GlyphsAndCharsToStream. The table check here happens only on
            // the mixed path, because the other paths check for themselves or copy the table
            // whole.
            if (!font.CanSubset)
            {
                return WholeCffToStream(stream, font);
            }
            else if (utf32Chars == null)
            {
                return CffGlyphsToStream(stream, font, glyphIDs);
            }
            else if (glyphIDs == null)
            {
                return CffCharsToStream(stream, font, utf32Chars);
            }
            else
            {
                if (!font.HasCffTable)
                {
                    ErrorThrower.ThrowError14();
                }

                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                tableset.WriteCffMixedSubset(this, glyphIDs, utf32Chars);
                int len = _count;
                int size = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < size; i++)
                {
                    stream.Write(_buf[i], 0, ChunkSize);
                }

                if (len != 0)
                {
                    stream.Write(_buf[size], 0, len);
                }

                return _count;
            }
        }

        /// <summary>
        /// The given table object serializes itself into this writer through ToFontWriter, with
        /// null as the second argument. The bytes are then copied into a new array of exactly
        /// _count bytes.
        /// </summary>
        public unsafe byte[] WholeCffToArray(CffTable cff)
        {
            _count = 0;
            _pos = 0;
            cff.ToFontWriter(this, null);
            int len = _count;
            byte[] result = new byte[len];
            fixed (byte* b = result)
            {
                byte* p = b;
                int size = len >> 14;
                len &= (ChunkSize - 1);
                for (int i = 0; i < size; i++)
                {
                    Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                    p += ChunkSize;
                }

                if (len != 0)
                {
                    Marshal.Copy(_buf[size], 0, (IntPtr)p, len);
                }
            }

            return result;
        }

        /// <summary>
        /// Array counterpart of WholeCffToStream, using the same index lookup, locking and weak
        /// caching.
        /// </summary>
        public unsafe byte[] WholeCffToArray(Font font)
        {
            int fontIndex = font.TableIndexMap[4] - 1;
            if (fontIndex < 0)
            {
                ErrorThrower.ThrowError14();
            }

            byte[] array = null;
            lock (font)
            {
                StructList<Font.CompressedTableRecord> sfnts = font.CompressedTableEntries;
                if (sfnts == null)
                {
                    Font.TableRecord kentry = font.TableEntries[fontIndex];
                    if (font.FontData != null)
                    {
                        // Plain case: Length bytes starting at Offset are copied from FontData
                        // into a fresh array.
                        array = new byte[kentry.Length];
                        CoreUtilities.CopyArrayToArray(font.FontData, array, kentry.Offset, kentry.Length);
                        return array;
                    }

                    using (var fs = new FileStream(font.FontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
                    using (var mapHandle = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(fs, null, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read, System.IO.HandleInheritability.None, true))
                    using (var mapStream = mapHandle.CreateViewStream(kentry.Offset, kentry.Length, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read))
                    {
                        array = BitFlags.ReadToBytes(mapStream, kentry.Length);
                        return array;
                    }
                }
                else
                {
                    Font.CompressedTableRecord sfnt = sfnts[fontIndex];
                    // On a cache hit, array is the cached array itself, so later hits return the
                    // same instance.
                    if (sfnt.Data == null ||
                        !sfnt.Data.TryGetTarget(out array))
                    {
                        Font.TableRecord kentry = font.TableEntries[fontIndex];
                        if (font.FontData != null)
                        {
                            fixed (byte* p = font.FontData)
                            {
                                array = font.ReadTableData(p + kentry.Offset, kentry.Length, sfnt.UncompressedLength);
                            }
                        }
                        else
                        {
                            using (var fs = new FileStream(font.FontPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.RandomAccess))
                            using (var mapHandle = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateFromFile(fs, null, 0, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read, System.IO.HandleInheritability.None, true))
                            using (var accessor = mapHandle.CreateViewAccessor(kentry.Offset, kentry.Length, System.IO.MemoryMappedFiles.MemoryMappedFileAccess.Read))
                            {
                                byte* p = null;
                                var handle = accessor.SafeMemoryMappedViewHandle;
                                try
                                {
                                    handle.AcquirePointer(ref p);
                                    array = font.ReadTableData(p, kentry.Length, sfnt.UncompressedLength);
                                }
                                finally
                                {
                                    if (p != null)
                                    {
                                        handle.ReleasePointer();
                                    }
                                }
                            }
                        }

                        sfnt.Data = new WeakReference<byte[]>(array);
                    }
                }
            }

            // Every path that does not return earlier ends here with the cached or freshly read
            // array.
            return array;
        }

        public unsafe byte[] CffGlyphsToArray(Font font, HashSet<ushort> glyphIDs)
        {
            // Without subsetting, the table is returned whole through WholeCffToArray.
            if (!font.CanSubset)
            {
                return WholeCffToArray(font);
            }
            else
            {
                if (!font.HasCffTable)
                {
                    ErrorThrower.ThrowError14();
                }

                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                // The subset is written into the shared buffer and then copied into a new array
                // sized to _count.
                tableset.WriteCffGlyphSubset(this, glyphIDs);
                int len = _count;
                byte[] result = new byte[len];

                fixed (byte* b = result)
                {
                    byte* p = b;
                    int count = len >> 14;
                    len &= (ChunkSize - 1);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                        p += ChunkSize;
                    }

                    if (len != 0)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                    }
                }

                return result;
            }
        }

        public byte[] CffCharsToArray(Font font, Utf32CodeSet utf32CodeSet)
        {
            // The code-point set is turned into a HashSet<int> and forwarded.
            return CffCharsToArray(font, utf32CodeSet.ToHashSet());
        }

        public unsafe byte[] CffCharsToArray(Font font, HashSet<int> utf32Chars)
        {
            if (!font.CanSubset)
            {
                return WholeCffToArray(font);
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                // The glyphs to keep are worked out inside FontTables from the code points.
                tableset.WriteCffUnicodeSubset(this, utf32Chars);
                int len = _count;
                byte[] result = new byte[len];

                fixed (byte* b = result)
                {
                    byte* p = b;
                    int count = len >> 14;
                    len &= (ChunkSize - 1);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                        p += ChunkSize;
                    }

                    if (len != 0)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                    }
                }

                return result;
            }
        }

        public byte[] CffGlyphsAndCharsToArray(Font font, HashSet<ushort> glyphIDs, Utf32CodeSet utf32CodeSet)
        {
            // The code-point set is turned into a HashSet<int>; the glyph set is passed through
            // unchanged.
            return CffGlyphsAndCharsToArray(font, glyphIDs, utf32CodeSet.ToHashSet());
        }

        public unsafe byte[] CffGlyphsAndCharsToArray(Font font, HashSet<ushort> glyphIDs, HashSet<int> utf32Chars)
        {
            // Same dispatch order as the stream version: no subsetting first, then a null char
            // set, then a null glyph set.
            if (!font.CanSubset)
            {
                return WholeCffToArray(font);
            }
            else if (utf32Chars == null)
            {
                return CffGlyphsToArray(font, glyphIDs);
            }
            else if (glyphIDs == null)
            {
                return CffCharsToArray(font, utf32Chars);
            }
            else
            {
                _count = 0;
                _pos = 0;
                FontTables tableset = new FontTables(font);
                tableset.WriteCffMixedSubset(this, glyphIDs, utf32Chars);
                int len = _count;
                byte[] result = new byte[len];
                fixed (byte* b = result)
                {
                    byte* p = b;
                    int count = len >> 14;
                    len &= (ChunkSize - 1);
                    for (int i = 0; i < count; i++)
                    {
                        Marshal.Copy(_buf[i], 0, (IntPtr)p, ChunkSize);
                        p += ChunkSize;
                    }

                    if (len != 0)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, len);
                    }
                }

                return result;
            }
        }

        // BYTE ARRAY WRITERS END

        internal unsafe byte[] ReadBytes(int offset, int length)
        {
            // Reads back length bytes already in the buffer, starting at offset, across chunk
            // boundaries; offset plus length must stay inside allocated chunks.
            byte[] result = new byte[length];
            int count = offset >> 14;
            offset &= (ChunkSize - 1);
            fixed (byte* b = result)
            {
                byte* p = b;
                // Example: offset 16380 and length 10. Chunk 0 has 4 bytes left, so 4 bytes come
                // from chunk 0 and the remaining 6 from the start of chunk 1.
                int left = ChunkSize - offset;
                if (left >= length)
                {
                    Marshal.Copy(_buf[count], offset, (IntPtr)p, length);
                }
                else
                {
                    Marshal.Copy(_buf[count], offset, (IntPtr)p, left);
                    p += left;
                    length -= left;
                    ++count;
                    // Whole chunks in the middle are copied in one step each; the last partial
                    // piece is copied afterwards.
                    while (length >= ChunkSize)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, ChunkSize);
                        p += ChunkSize;
                        length -= ChunkSize;
                        ++count;
                    }

                    if (length > 0)
                    {
                        Marshal.Copy(_buf[count], 0, (IntPtr)p, length);
                    }
                }
            }

            return result;
        }

        internal int AllocatedChunks
        {
            get
            {
                // Reports allocated chunks, which can exceed what the current length needs because
                // chunks from earlier calls are kept.
                return _bufCount;
            }
        }

        internal int Length
        {
            get
            {
                return _count;
            }
            // Setting Length moves the logical end without allocating or clearing anything; a
            // smaller value cuts off what the copy-out steps will see.
            set
            {
                _count = value;
            }
        }

        internal int Position
        {
            get
            {
                return _pos;
            }
            // Moving past the end allocates the chunk that holds byte value - 1 and extends
            // _count. The skipped bytes then become part of the output: new chunks hold zeros,
            // reused chunks hold earlier bytes. Moving back leaves _count unchanged so earlier
            // bytes can be overwritten in place.
            set
            {
                if (value > _count)
                {
                    // Example: value 16385 gives 16384 >> 14 = 1, so chunk 1 must exist.
                    int i = (value - 1) >> 14;
                    if (i >= _bufCount)
                    {
                        AddByteBuffer(i);
                    }

                    _count = value;
                }

                _pos = value;
            }
        }

        /// <summary>
        /// Makes sure bytes 0 to length - 1 have chunks, without changing length or position. A
        /// length of zero gives index -1 and allocates nothing.
        /// </summary>
        internal void EnsureCapacity(int length)
        {
            int i = (length - 1) >> 14;
            if (i >= _bufCount)
            {
                AddByteBuffer(i);
            }
        }

        /// <summary>
        /// Same as EnsureCapacity, but counted from the current position.
        /// </summary>
        internal void EnsureCapacityAhead(int length)
        {
            int i = (_pos + length - 1) >> 14;
            if (i >= _bufCount)
            {
                AddByteBuffer(i);
            }
        }

        /// <summary>
        /// Pads with zero bytes up to the next multiple of 4. Example: _pos 13 gives 13 &amp; 3 =
        /// 1, so three zero bytes bring it to 16; a position that is already a multiple of 4 writes
        /// nothing.
        /// </summary>
        internal void PadToFourBytes()
        {
            switch (_pos & 3)
            {
                case 1:
                    WriteUInt24(0);
                    break;
                case 2:
                    WriteUInt16(0);
                    break;
                case 3:
                    WriteByte(0);
                    break;
            }
        }

        /// <summary>
        /// Only references are copied, so both writers then write into the same chunk objects. Each
        /// writer keeps its own length and position, and a later AddByteBuffer in one replaces only
        /// that writer's slot array.
        /// </summary>
        internal void CopyStateFrom(FontWriter obj)
        {
            _buf = obj._buf;
            _capacity = obj._capacity;
            _bufCount = obj._bufCount;
            _count = obj._count;
            _pos = obj._pos;
        }

        /// <summary>
        /// Copies every byte from src up to the current length to dest onward, one byte at a time
        /// from low to high addresses, then sets the length to where the copy ended. With dest
        /// below src, this closes the gap between them. Example: length 100 and MoveData(10, 30)
        /// copy bytes 30 to 99 into 10 to 79 and leave length 80. Position is not changed.
        /// </summary>
        internal void MoveData(int dest, int src)
        {
            int e = _count;
            byte[][] buf = _buf;
            while (src < e)
            {
                buf[dest >> 14][dest & (ChunkSize - 1)] = buf[src >> 14][src & (ChunkSize - 1)];
                src++;
                dest++;
            }

            _count = dest;
        }

        /// <summary>
        /// The single-byte writers share one pattern: allocate the chunk for _pos if missing, store
        /// the byte, advance, and raise _count only when the write passes it.
        /// </summary>
        internal void WriteByte(byte value)
        {
            int pos = _pos;
            int n = pos >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            _buf[n][pos & (ChunkSize - 1)] = value;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Only the low 8 bits of value are kept.
        /// </summary>
        internal void WriteUInt8(int value)
        {
            int pos = _pos;
            int n = pos >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            _buf[n][pos & (ChunkSize - 1)] = (byte)value;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// The sbyte is stored as its two's-complement bit pattern, so -1 becomes 0xFF.
        /// </summary>
        internal void WriteSByte(sbyte value)
        {
            int pos = _pos;
            int n = pos >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            _buf[n][pos & (ChunkSize - 1)] = (byte)value;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// n is the chunk of the second byte. Chunks are allocated contiguously, so the first
        /// byte's chunk (pos &gt;&gt; 14, never above n) exists too. Example: pos 16383 puts the
        /// high byte at chunk 0 offset 16383 and the low byte at chunk 1 offset 0.
        /// </summary>
        internal void WriteUInt16(ushort value)
        {
            int pos = _pos;
            int n = (pos + 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            _buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(value >> 8);
            pos++;
            _buf[n][pos & (ChunkSize - 1)] = (byte)value;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Writes the low 16 bits of value, high byte first; any higher bits are dropped.
        /// </summary>
        internal void WriteInt16(int value)
        {
            int pos = _pos;
            int n = (pos + 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            _buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(value >> 8);
            pos++;
            _buf[n][pos & (ChunkSize - 1)] = (byte)value;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Writes the two's-complement bits high byte first; -2 becomes FE FF...
        /// </summary>
        internal void WriteShort(short value)
        {
            int pos = _pos;
            int n = (pos + 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            _buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(((ushort)value) >> 8);
            pos++;
            _buf[n][pos & (ChunkSize - 1)] = (byte)value;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Going through uint writes the same low 16 bits as WriteInt16, high byte first.
        /// </summary>
        internal void WriteWord(int value)
        {
            var dvalue = (uint)value;
            int pos = _pos;
            int n = (pos + 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            _buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dvalue >> 8);
            pos++;
            _buf[n][pos & (ChunkSize - 1)] = (byte)dvalue;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Writes the low 24 bits of value as three bytes, most significant first.
        /// </summary>
        internal void WriteUInt24(int value)
        {
            int pos = _pos;
            int n = (pos + 2) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            // Fast path for when all three bytes fall in one chunk; otherwise each byte works out
            // its own chunk. Example: pos 16382 puts two bytes at the end of chunk 0 and one at
            // offset 0 of chunk 1.
            if (n == (pos >> 14))
            {
                byte[] buf = _buf[n];
                n = pos & (ChunkSize - 1);
                pos += 3;
                buf[n] = (byte)(value >> 16);
                buf[n + 1] = (byte)(value >> 8);
                buf[n + 2] = (byte)value;
            }
            else
            {
                byte[][] buf = _buf;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(value >> 16);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(value >> 8);
                pos++;
                buf[n][pos & (ChunkSize - 1)] = (byte)value;
                pos++;
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        internal void WriteUInt32(uint value)
        {
            int pos = _pos;
            // n is the chunk of the last of the four bytes; the same fast and split paths as in
            // WriteUInt24 follow.
            int n = (pos + 3) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            if (n == (pos >> 14))
            {
                byte[] buf = _buf[n];
                n = pos & (ChunkSize - 1);
                pos += 4;
                buf[n] = (byte)(value >> 24);
                buf[n + 1] = (byte)(value >> 16);
                buf[n + 2] = (byte)(value >> 8);
                buf[n + 3] = (byte)value;
            }
            else
            {
                byte[][] buf = _buf;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(value >> 24);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(value >> 16);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(value >> 8);
                pos++;
                buf[n][pos & (ChunkSize - 1)] = (byte)value;
                pos++;
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        internal void WriteInt32(int value)
        {
            int pos = _pos;
            int n = (pos + 3) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            // Converting to uint keeps the two's-complement bits, so -1 is written as FF FF FF FF.
            var dvalue = (uint)value;
            if (n == (pos >> 14))
            {
                byte[] buf = _buf[n];
                n = pos & (ChunkSize - 1);
                pos += 4;
                buf[n] = (byte)(dvalue >> 24);
                buf[n + 1] = (byte)(dvalue >> 16);
                buf[n + 2] = (byte)(dvalue >> 8);
                buf[n + 3] = (byte)dvalue;
            }
            else
            {
                byte[][] buf = _buf;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dvalue >> 24);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dvalue >> 16);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dvalue >> 8);
                pos++;
                buf[n][pos & (ChunkSize - 1)] = (byte)dvalue;
                pos++;
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// A null array throws NullReferenceException when Length is read. An empty array writes
        /// nothing and allocates no new chunk.
        /// </summary>
        internal unsafe void WriteBytes(byte[] value)
        {
            int pos = _pos;
            int len = value.Length;
            int n = (pos + len - 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            fixed (byte* u = value)
            {
                byte* v = u;
                // Bytes are copied in chunk-sized steps: the first step fills only what is left of
                // the current chunk, later steps up to a whole chunk. Example: pos 16000 with 1000
                // bytes puts 384 bytes in chunk 0 and 616 in chunk 1.
                int left = ChunkSize - (pos & (ChunkSize - 1));
                while (len > 0)
                {
                    int step = len < left ? len : left;
                    Marshal.Copy((IntPtr)v, _buf[pos >> 14], pos & (ChunkSize - 1), step);
                    len -= step;
                    v += step;
                    pos += step;
                    left = ChunkSize;
                }
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Swaps the two bytes of every element while copying, two elements per pass and a last odd
        /// element afterwards, so on a little-endian host each short comes out big-endian. Example:
        /// 0x1234, held in memory as 34 12, is written as 12 34.
        /// </summary>
        internal unsafe void WriteInt16Array(short[] value)
        {
            int pos = _pos;
            int len = value.Length << 1;
            int n = (pos + len - 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            fixed (short* u = value)
            {
                byte* v = (byte*)u;
                byte[][] z = _buf;
                while (len >= 4)
                {
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[1];
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = *v;
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[3];
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[2];
                    pos++;
                    v += 4;
                    len -= 4;
                }

                if (len == 2)
                {
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[1];
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = *v;
                    pos++;
                }
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Same byte swapping as WriteInt16Array, applied to unsigned elements.
        /// </summary>
        internal unsafe void WriteUInt16Array(ushort[] value)
        {
            int pos = _pos;
            int len = value.Length << 1;
            int n = (pos + len - 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            fixed (ushort* u = value)
            {
                byte* v = (byte*)u;
                byte[][] z = _buf;
                while (len >= 4)
                {
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[1];
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = *v;
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[3];
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[2];
                    pos++;
                    v += 4;
                    len -= 4;
                }

                if (len == 2)
                {
                    z[pos >> 14][pos & (ChunkSize - 1)] = v[1];
                    pos++;
                    z[pos >> 14][pos & (ChunkSize - 1)] = *v;
                    pos++;
                }
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Appends the first obj.Length bytes of another writer at this writer's position, byte by
        /// byte, and advances the position; obj's own state is not changed.
        /// </summary>
        internal void AppendWriter(FontWriter obj)
        {
            int pos = _pos;
            int len = obj._count;
            int n = (pos + len - 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            n = 0;
            byte[][] frbuf = obj._buf;
            byte[][] tobuf = _buf;
            while (n < len)
            {
                tobuf[pos >> 14][pos & (ChunkSize - 1)] = frbuf[n >> 14][n & (ChunkSize - 1)];
                n++;
                pos++;
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Writes a 16.16 fixed-point value: value times 65536, rounded half away from zero, in
        /// four big-endian bytes. Example: 1.5 gives 98304 = 0x00018000, written as 00 01 80 00;
        /// -1.0 gives -65536, written as FF FF 00 00.
        /// </summary>
        internal void WriteFixed(double value)
        {
            int pos = _pos;
            int n = (pos + 3) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            value *= (1 << 16);
            int dv = (int)((value >= 0 ? value + 0.5 : value - 0.5));
            var uv = (uint)dv;
            if (n == (pos >> 14))
            {
                byte[] buf = _buf[n];
                n = pos & (ChunkSize - 1);
                pos += 4;
                buf[n] = (byte)(uv >> 24);
                buf[n + 1] = (byte)(uv >> 16);
                buf[n + 2] = (byte)(uv >> 8);
                buf[n + 3] = (byte)uv;
            }
            else
            {
                byte[][] buf = _buf;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(uv >> 24);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(uv >> 16);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(uv >> 8);
                pos++;
                buf[n][pos & (ChunkSize - 1)] = (byte)uv;
                pos++;
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Writes a 2.14 value: value times 16384, rounded half away from zero, in two bytes.
        /// Example: -0.5 gives -8192, whose uint form 0xFFFFE000 leaves the bytes E0 00.
        /// </summary>
        internal void WriteFloat2Dot14(float value)
        {
            int pos = _pos;
            int n = (pos + 1) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            int dv = value >= 0 ? (int)((value * 16384d) + 0.5) : (int)((value * 16384d) - 0.5);
            var uv = (uint)dv;
            byte[][] buf = _buf;
            buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(uv >> 8);
            pos++;
            buf[n][pos & (ChunkSize - 1)] = (byte)uv;
            pos++;
            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// Counts whole seconds between value and UnicodeData.Epoch1904 and writes them as eight
        /// big-endian bytes. Ticks are 100 ns, so dividing by 10,000,000 gives seconds, truncated
        /// toward zero.
        /// </summary>
        internal void WriteDateTime(DateTime value)
        {
            int pos = _pos;
            int n = (pos + 7) >> 14;
            if (n >= _bufCount)
            {
                AddByteBuffer(n);
            }

            var dv = (ulong)(value.Subtract(UnicodeData.Epoch1904).Ticks / 10000000);
            if (n == (pos >> 14))
            {
                byte[] buf = _buf[n];
                n = pos & (ChunkSize - 1);
                pos += 8;
                buf[n] = (byte)(dv >> 56);
                buf[n + 1] = (byte)(dv >> 48);
                buf[n + 2] = (byte)(dv >> 40);
                buf[n + 3] = (byte)(dv >> 32);
                buf[n + 4] = (byte)(dv >> 24);
                buf[n + 5] = (byte)(dv >> 16);
                buf[n + 6] = (byte)(dv >> 8);
                buf[n + 7] = (byte)dv;
            }
            else
            {
                byte[][] buf = _buf;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dv >> 56);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dv >> 48);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dv >> 40);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dv >> 32);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dv >> 24);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dv >> 16);
                pos++;
                buf[pos >> 14][pos & (ChunkSize - 1)] = (byte)(dv >> 8);
                pos++;
                buf[n][pos & (ChunkSize - 1)] = (byte)dv;
                pos++;
            }

            if (_count < pos)
            {
                _count = pos;
            }

            _pos = pos;
        }

        /// <summary>
        /// value is the highest chunk index needed, and every missing chunk up to it is allocated
        /// as a zero-filled array. The slot array grows to twice its size, or to value + 1 when
        /// doubling is not enough. Example: capacity 128 and value 130 give 256 slots; capacity 1
        /// and value 5 give 6 slots. Only the first _bufCount chunk references are copied into the
        /// new slot array.
        /// </summary>
        private void AddByteBuffer(int value)
        {
            int i = _bufCount;
            if (value >= _capacity)
            {
                int c = _capacity << 1;
                if (c <= value)
                {
                    c = value + 1;
                }

                var newBuf = new byte[c][];
                Array.Copy(_buf, 0, newBuf, 0, i);
                _capacity = c;
                _buf = newBuf;
            }

            while (value >= i)
            {
                _buf[i] = new byte[ChunkSize];
                i++;
            }

            _bufCount = i;
        }

        /// <summary>
        /// Adds bytes into four lanes by their position modulo 4, counted from offset, then
        /// combines them as b0&lt;&lt;24 + b1&lt;&lt;16 + b2&lt;&lt;8 + b3. The result equals the
        /// sum of the big-endian 32-bit words, with a short tail padded by zero bytes. Example:
        /// bytes 01 02 03 04 05 give b0 = 6, b1 = 2, b2 = 3, b3 = 4, so the result is 0x06020304 =
        /// 0x01020304 + 0x05000000.
        /// </summary>
        internal unsafe uint ComputeChecksum(int offset, int length)
        {
            uint b0 = 0;
            uint b1 = 0;
            uint b2 = 0;
            uint b3 = 0;
            byte[][] buf = _buf;
            // The main loop takes 12 bytes (three words) per pass. When all 12 lie in one chunk, a
            // pinned pointer reads them directly; otherwise each byte works out its own chunk.
            while (length >= 12)
            {
                length -= 12;
                int n = (offset + 11) >> 14;
                if (n == (offset >> 14))
                {
                    fixed (byte* p = buf[n])
                    {
                        byte* u = p + (offset & (ChunkSize - 1));
                        b0 += *u;
                        b1 += u[1];
                        b2 += u[2];
                        b3 += u[3];
                        b0 += u[4];
                        b1 += u[5];
                        b2 += u[6];
                        b3 += u[7];
                        b0 += u[8];
                        b1 += u[9];
                        b2 += u[10];
                        b3 += u[11];
                    }

                    offset += 12;
                }
                else
                {
                    b0 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b1 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b2 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b3 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b0 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b1 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b2 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b3 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b0 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b1 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    b2 += buf[offset >> 14][offset & (ChunkSize - 1)];
                    offset++;
                    // n was computed for the twelfth byte before this pass, so it addresses the
                    // last byte's chunk correctly even across a boundary.
                    b3 += buf[n][offset & (ChunkSize - 1)];
                    offset++;
                }
            }

            // Remaining whole words are summed one at a time, leaving fewer than 4 bytes.
            while (length >= 4)
            {
                length -= 4;
                b0 += buf[offset >> 14][offset & (ChunkSize - 1)];
                offset++;
                b1 += buf[offset >> 14][offset & (ChunkSize - 1)];
                offset++;
                b2 += buf[offset >> 14][offset & (ChunkSize - 1)];
                offset++;
                b3 += buf[offset >> 14][offset & (ChunkSize - 1)];
                offset++;
            }

            // A tail of 1 to 3 bytes fills lanes b0, b1 and b2 in order, exactly as if the word
            // were padded with zeros.
            if (length >= 1)
            {
                b0 += buf[offset >> 14][offset & (ChunkSize - 1)];
                offset++;
            }

            if (length >= 2)
            {
                b1 += buf[offset >> 14][offset & (ChunkSize - 1)];
                offset++;
            }

            if (length == 3)
            {
                b2 += buf[offset >> 14][offset & (ChunkSize - 1)];
            }

            // Each lane sum can be wider than 8 bits; shifting and adding places the lanes by
            // weight, so carries move into the higher byte positions just as in a word-by-word
            // sum.
            b3 += ((((b0 << 8) + b1) << 8) + b2) << 8;
            return b3;
        }
    }
}
