/*
 * Compresses a byte stream into a series of blocks, each holding coded LZ symbols or stored bytes.
 * DeflateWriteStream gathers written bytes in an 8192-byte buffer and passes chunks to
 * DeflateEncoder.CompressBlock. The encoder runs LzMatcher, which keeps a 65536-byte SlidingWindow
 * and a HashChain of earlier three-byte positions, to turn each chunk into a SymbolBlock of
 * literals and length/distance pairs. It then counts symbol frequencies, compares the estimated
 * sizes of a stored block, a fixed-code block and a block with its own codes, and writes the
 * cheapest through BitWriter. BitWriter packs bits least significant first. Match history carries
 * across blocks, so blocks must arrive in stream order, and disposal writes the final block.
 */
namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    /// <summary>
    /// Holds only nested types. The state they share is the static header values on DeflateEncoder
    /// and LzSettings.Default, which every LzMatcher built with the no-argument constructor uses.
    /// </summary>
    [System.Obsolete]
    internal sealed class DeflateCodec
    {
        /// <summary>
        ///  A stream that compresses data as it is written to it.
        /// </summary>
        public sealed class DeflateWriteStream : System.IO.Stream, System.IDisposable
        {
            /// <summary>
            /// The underlying stream being compressed.
            /// </summary>
            public System.IO.Stream BaseStream => this.baseStream;

            /// <summary> Constructor. </summary>
            /// <param name="stream"> The underlying Stream to which compressed data is written.
            /// This stream must be writable.</param>
            public DeflateWriteStream(System.IO.Stream stream) : this(stream, false)
            {
            }

            /// <summary> Constructor. </summary>
            /// <param name="stream"> The underlying stream to which compressed data is written.
            /// This stream must be writable.</param>
            /// <param name="leaveOpen"> Setting to true indicates that the underlying stream remain
            /// open after the DeflateWriteStream instance is disposed.</param>
            public DeflateWriteStream(System.IO.Stream stream, bool leaveOpen)
            {
                this.baseStream = stream;
                this.leaveOpen = leaveOpen;
                this.isOpen = true;
                // Writes smaller than 8192 bytes collect here, so many small writes reach the
                // encoder as one larger block.
                this.pending = new byte[8192];
                // The encoder writes to the same stream as BaseStream, so bytes written to
                // BaseStream directly would be mixed into the compressed output.
                this.encoder = new DeflateEncoder(stream);
            }

            /// <summary>Indicates if seeking is supported on the underlying stream.</summary>
            public override bool CanSeek => false;

            /// <summary> Indicates whether the stream can be read. </summary>
            public override bool CanRead => false;

            /// <summary> Indicates whether the stream supports Write(). </summary>
            public override bool CanWrite => true;

            /// <summary> Always 0.</summary>
            public override long Length => 0L;

            /// <summary>  It is not possible to set the position.    Always 0</summary>
            public override long Position
            {
                get => 0L;
                set
                {
                }
            }

            /// <summary> Seeking is not supported; always returns 0.</summary>
            public override long Seek(long offset, System.IO.SeekOrigin origin)
            {
                return 0L;
            }

            /// <summary> This method does nothing.</summary>
            public override void SetLength(long value)
            {
            }

            /// <summary>
            /// Guards Write and Flush. Once IDisposable.Dispose has run, isOpen is false and both
            /// throw InvalidOperationException instead of using the released buffer and encoder.
            /// </summary>
            private void EnsureOpen()
            {
                if (!this.isOpen) throw new System.InvalidOperationException("Stream is closed.");
            }

            /// <summary> This method does nothing since CanRead is false.</summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                return 0;
            }

            /// <summary>
            ///  Write data to the stream.
            /// </summary>
            /// <example>
            /// 
            /// You can write data to the stream by calling Write() just like normal:
            /// 
            /// <code>
            /// using (DeflateWriteStream compressor = new DeflateWriteStream(targetStream))
            /// {
            ///     compressor.Write(buffer, 0, buffer.Length);
            /// }
            /// </code>   
            /// 
            /// </example>
            /// <param name="buffer"> The buffer holding data to write to the stream.</param>
            /// <param name="offset">the offset within that data array to find the first byte to write.</param>
            /// <param name="count">the number of bytes to write.</param>
            public override void Write(byte[] buffer, int offset, int count)
            {
                this.EnsureOpen();
                // Pending bytes are compressed before this write whenever the two together would
                // pass 8192, which keeps output in write order. Example: 5000 pending plus 4000
                // new makes 9000, so the 5000 go out as one block and the 4000 start a fresh
                // buffer.
                if (this.pendingCount + count > 8192)
                {
                    this.FlushPending();
                }

                // The buffer is always empty here: either it was empty already or it was flushed
                // above. Writes of 8192 bytes or more skip the buffer and go to the encoder in
                // slices of at most 32768 bytes, the most LzMatcher can take after shifting its
                // window. Example: 70000 bytes become blocks of 32768, 32768 and 4464.
                if (count >= 8192)
                {
                    int done = 0;
                    while (count - done > 32768)
                    {
                        this.encoder.CompressBlock(buffer, offset + done, 32768, false);
                        done += 32768;
                    }

                    this.encoder.CompressBlock(buffer, offset + done, count - done, false);
                    return;
                }

                System.Array.Copy(buffer, offset, this.pending, this.pendingCount, count);
                this.pendingCount += count;
                // A full buffer is compressed at once, so pendingCount stays below 8192 between
                // calls.
                if (this.pendingCount == 8192)
                {
                    this.FlushPending();
                }
            }

            /// <summary>
            /// Compresses the buffered bytes as one non-final block and empties the buffer. An
            /// empty buffer writes nothing.
            /// </summary>
            private void FlushPending()
            {
                if (this.pendingCount > 0)
                {
                    this.encoder.CompressBlock(this.pending, 0, this.pendingCount, false);
                    this.pendingCount = 0;
                }
            }

            public override void Flush()
            {
                this.EnsureOpen();
                if (this.pendingCount > 0)
                {
                    this.FlushPending();
                }

                // After the pending bytes, a non-final header is written: the StaticBlockType
                // value, byte alignment and a 16-bit zero field. That field ends on a byte
                // boundary, so no bits remain in BitWriter and BaseStream.Flush pushes out
                // everything written so far.
                this.encoder.WriteBlockHeader(true, false);
                this.BaseStream.Flush();
            }

            /// <summary>
            /// Writes the last block with the final bit set. If bytes are still buffered they are
            /// compressed; otherwise an empty final header comes from WriteBlockHeader. Either way
            /// the encoder then pads to a byte, so the trailing bits reach the stream.
            /// </summary>
            private void Finish()
            {
                if (this.pendingCount > 0)
                {
                    this.encoder.CompressBlock(this.pending, 0, this.pendingCount, true);
                }
                else
                {
                    this.encoder.WriteBlockHeader(false, true);
                }
            }

            /// <summary>
            /// Runs when disposal goes through the IDisposable interface, as a using statement
            /// does. The isOpen check makes the final block get written only once across repeated
            /// calls. The base stream is disposed unless leaveOpen was set, and the call ends in
            /// Stream.Dispose.
            /// </summary>
            void System.IDisposable.Dispose()
            {
                if (this.isOpen)
                {
                    this.Finish();
                    this.pending = null;
                    this.encoder = null;
                    if (!this.leaveOpen)
                    {
                        this.baseStream.Dispose();
                        this.baseStream = null;
                    }

                    this.isOpen = false;
                }

                this.Dispose();
            }

            private System.IO.Stream baseStream;
            private bool leaveOpen;
            private bool isOpen;

            private DeflateEncoder encoder;

            /// <summary>
            /// Holds the bytes not yet compressed. pendingCount is how many of the 8192 are valid.
            /// </summary>
            private byte[] pending;
            private int pendingCount;
        }

        /// <summary>
        /// Encodes blocks of bytes onto one output stream. BitWriter keeps up to seven unwritten
        /// bits between calls, and LzMatcher keeps earlier blocks as match history. One instance
        /// must therefore receive its blocks in order, with no other writes to the stream in
        /// between.
        /// </summary>
        public sealed class DeflateEncoder
        {
            public const int BlockSize = 32768;

            private System.IO.Stream outputStream;
            private BitWriter bitWriter;
            private LzMatcher matcher;
            /// <summary>
            /// These are shared by every encoder. A value of -1 makes the property getter return
            /// its built-in value; any other value set through the property replaces it for all
            /// instances until -1 is set again.
            /// </summary>
            private static int endOfBlockCode;
            private static int storedLengthMask;
            private static int staticBlockType;
            private static int dynamicBlockType;
            private static int headerBlockType;

            public System.IO.Stream OutputStream => this.outputStream;

            public static int EndOfBlockCode
            {
                get
                {
                    if (endOfBlockCode == -1)
                    {
                        return 4;
                    }

                    return endOfBlockCode;
                }
                set => endOfBlockCode = value;
            }

            public static int StoredLengthMask
            {
                get
                {
                    if (storedLengthMask == -1)
                    {
                        return 6080;
                    }

                    return storedLengthMask;
                }
                set => storedLengthMask = value;
            }

            public static int StaticBlockType
            {
                get
                {
                    if (staticBlockType == -1)
                    {
                        return 3;
                    }

                    return staticBlockType;
                }
                set => staticBlockType = value;
            }

            public static int DynamicBlockType
            {
                get
                {
                    if (dynamicBlockType == -1)
                    {
                        return 6;
                    }

                    return dynamicBlockType;
                }
                set => dynamicBlockType = value;
            }

            public static int HeaderBlockType
            {
                get
                {
                    if (headerBlockType == -1)
                    {
                        return 5;
                    }

                    return headerBlockType;
                }
                set => headerBlockType = value;
            }

            static DeflateEncoder()
            {
                endOfBlockCode = -1;
                storedLengthMask = -1;
                staticBlockType = -1;
                dynamicBlockType = -1;
                headerBlockType = -1;
            }

            public DeflateEncoder(System.IO.Stream stream)
            {
                this.outputStream = stream;
                // BitWriter and WriteRaw both write to this one stream, which is why raw bytes are
                // only written once the bit buffer is empty.
                this.bitWriter = new BitWriter(stream);
                this.matcher = new LzMatcher();
            }

            /// <summary>
            /// Reads symbols in the layout SymbolBlock writes. A value of 256 or less takes one
            /// entry. A larger value starts a four-entry match (length code, length extra value,
            /// distance code, distance extra value) and owns two entries of extraBits. Counts go
            /// into 286 literal/length slots and 30 distance slots, and extraBitCount sums the
            /// extra-bit widths. Example: literal 97, one match, then 256 moves position through 0,
            /// 1, 5 and 6.
            /// </summary>
            internal void CountFrequencies(SymbolBlock block, out int[] literalCounts, out int[] distanceCounts, out int extraBitCount)
            {
                literalCounts = new int[286];
                distanceCounts = new int[30];
                extraBitCount = 0;
                int position = 0;
                int extraIndex = 0;
                while (position < block.symbols.Count)
                {
                    ushort symbol = (ushort) block.symbols[position];
                    if (symbol > 256)
                    {
                        literalCounts[symbol]++;
                        distanceCounts[(ushort) block.symbols[position + 2]]++;
                        position += 4;
                        extraBitCount += block.extraBits[extraIndex] + block.extraBits[extraIndex + 1];
                        extraIndex += 2;
                    }
                    else
                    {
                        literalCounts[symbol]++;
                        position++;
                    }
                }
            }

            /// <summary>
            /// Writes the final bit, then the block-type value in EndOfBlockCode bits. With flush,
            /// it writes StaticBlockType, aligns, and writes a 16-bit zero length field. Without
            /// flush, it writes DynamicBlockType followed straight away by fixed-table code 256. A
            /// final header is padded to a byte so its last bits leave BitWriter.
            /// </summary>
            public void WriteBlockHeader(bool flush, bool isFinal)
            {
                this.bitWriter.WriteBit(isFinal);
                if (flush)
                {
                    this.bitWriter.WriteBits(StaticBlockType, EndOfBlockCode);
                    this.bitWriter.AlignToByte();
                    this.bitWriter.WriteBits(0, 16);
                }
                else
                {
                    this.bitWriter.WriteBits(DynamicBlockType, EndOfBlockCode);
                    HuffmanSymbol endCode = DeflateTables.FixedLiteralCodes[256];
                    this.bitWriter.WriteBitsReversed(endCode.ajr, endCode.ajs);
                }

                if (isFinal)
                {
                    this.bitWriter.AlignToByte();
                }
            }

            /// <summary>
            /// Uses the same layout as the stored branch of CompressBlock: final bit,
            /// StaticBlockType, alignment, then the count XORed with StoredLengthMask in 16 bits,
            /// then the raw bytes. The raw bytes bypass BitWriter; the alignment plus the 16-bit
            /// field guarantee its buffer is empty first.
            /// </summary>
            public void WriteStoredBlock(byte[] data, int offset, int count, bool isFinal)
            {
                this.bitWriter.WriteBit(isFinal);
                this.bitWriter.WriteBits(StaticBlockType, EndOfBlockCode);
                this.bitWriter.AlignToByte();
                int maskedLength = count ^ StoredLengthMask;
                this.bitWriter.WriteBits((ushort) maskedLength, 16);
                this.WriteRaw(data, offset, count);
            }

            public void CompressBlock(byte[] data, int offset, int count, bool isFinal)
            {
                // Tokenize appends the data to the matcher's window, so each block must be passed
                // exactly once and in stream order.
                SymbolBlock block = this.matcher.Tokenize(data, offset, count);
                // The end marker is added before counting, so its symbol is counted and written
                // together with the block's own symbols.
                block.AddEndOfBlock();
                this.CountFrequencies(block, out int[] literalCounts, out int[] distanceCounts, out int extraBitCount);
                int[] literalLengths = DeflateTables.GetDefaultLengths(literalCounts);
                int[] distanceLengths = DeflateTables.GetDefaultLengths(distanceCounts);
                // Stored size in bits is the count bytes plus 4 header bytes, plus padding that
                // depends on the bits left in the current partial byte. Example: with 3 bits
                // already buffered, FreeBits is 5 and 5 - 3 = 2 bits are added. With the buffer
                // aligned, FreeBits is 0 and 5 + 0 = 5 bits are added.
                int storedCost = (4 + count) * 8;
                if (this.bitWriter.FreeBits < 3)
                {
                    storedCost += 5 + this.bitWriter.FreeBits;
                }
                else
                {
                    storedCost += this.bitWriter.FreeBits - 3;
                }

                // Own-code size is the code lengths weighted by the symbol counts plus the extra
                // bits; the cost of sending the code table is left out here. staticCost comes from
                // CalculateBitCost on the same lengths.
                int dynamicCost = DeflateTables.DotProduct(literalLengths, literalCounts) + DeflateTables.DotProduct(distanceLengths, distanceCounts) + extraBitCount;
                int staticCost = DeflateTables.CalculateBitCost(literalLengths, distanceLengths) + extraBitCount;
                // The table cost is only estimated when the own-code block beats both other
                // choices without it; a true useFixed means fixed or stored output. Example:
                // dynamicCost 600, staticCost 700 and storedCost 837 give false. A table estimate
                // of 150 raises the total to 750, and 700 <= 750 then makes useFixed true.
                bool useFixed = staticCost <= dynamicCost || !(storedCost > dynamicCost);
                if (!useFixed)
                {
                    int dynamicTotal = dynamicCost + this.EstimateTreeCost(literalLengths, distanceLengths);
                    useFixed = staticCost <= dynamicTotal || !(storedCost > dynamicTotal);
                }

                // Stored output wins only when it is strictly smaller than the fixed-code cost. In
                // the example above, 837 is not below 700, so fixed codes are written.
                bool storedIsSmaller = storedCost < staticCost;
                this.bitWriter.WriteBit(isFinal);
                if (storedIsSmaller & useFixed)
                {
                    this.bitWriter.WriteBits(StaticBlockType, EndOfBlockCode);
                    // The raw bytes follow in the stream itself, so BitWriter must be empty before
                    // WriteRaw. The alignment and the 16-bit length field leave it empty.
                    this.bitWriter.AlignToByte();
                    int maskedLength = count ^ StoredLengthMask;
                    this.bitWriter.WriteBits(maskedLength, 16);
                    this.bitWriter.AlignToByte();
                    this.WriteRaw(data, offset, count);
                }
                else
                {
                    HuffmanSymbol[] literalCodes;
                    HuffmanSymbol[] distanceCodes;
                    if (useFixed)
                    {
                        this.bitWriter.WriteBits(DynamicBlockType, EndOfBlockCode);
                        literalCodes = DeflateTables.FixedLiteralCodes;
                        distanceCodes = DeflateTables.FixedDistanceCodes;
                    }
                    else
                    {
                        this.bitWriter.WriteBits(HeaderBlockType, EndOfBlockCode);
                        // The table is written from the same lengths arrays the codes are built
                        // from, so it describes exactly the codes WriteSymbols then uses.
                        this.WriteCodeLengths(literalLengths, distanceLengths);
                        literalCodes = DeflateTables.CreateCodes(literalLengths);
                        distanceCodes = DeflateTables.CreateCodes(distanceLengths);
                    }

                    this.WriteSymbols(block, literalCodes, distanceCodes);
                }

                // A final block is padded to a byte, so its last bits are written to the stream
                // instead of staying in BitWriter.
                if (isFinal)
                {
                    this.bitWriter.AlignToByte();
                }
            }

            /// <summary>
            /// Drops all match history by replacing the matcher. Blocks compressed after this call
            /// find no matches in data written before it.
            /// </summary>
            public void ResetMatcher()
            {
                this.matcher = new LzMatcher();
            }

            /// <summary>
            /// Emits symbols in the layout CountFrequencies reads. Each code goes out through
            /// WriteBitsReversed. A match's length code is followed by its length extra value, and
            /// its distance code by its distance extra value. Each extra value is written as plain
            /// bits, and only when its width in extraBits is nonzero. extraIndex advances once per
            /// half of a match, so it stays at twice the number of matches seen.
            /// </summary>
            private void WriteSymbols(SymbolBlock block, HuffmanSymbol[] literalCodes, HuffmanSymbol[] distanceCodes)
            {
                int position = 0;
                int extraIndex = 0;
                while (position < block.symbols.Count)
                {
                    int symbol = (ushort) block.symbols[position];
                    if (symbol <= 256)
                    {
                        HuffmanSymbol literal = literalCodes[symbol];
                        // ajr is passed as the value and ajs as the number of bits.
                        this.bitWriter.WriteBitsReversed(literal.ajr, literal.ajs);
                        position++;
                        continue;
                    }

                    HuffmanSymbol code = literalCodes[symbol];
                    this.bitWriter.WriteBitsReversed(code.ajr, code.ajs);
                    if (block.extraBits[extraIndex] > 0)
                    {
                        this.bitWriter.WriteBits((ushort) block.symbols[position + 1], block.extraBits[extraIndex]);
                    }

                    position += 2;
                    extraIndex++;
                    code = distanceCodes[(ushort) block.symbols[position]];
                    this.bitWriter.WriteBitsReversed(code.ajr, code.ajs);
                    if (block.extraBits[extraIndex] > 0)
                    {
                        this.bitWriter.WriteBits((ushort) block.symbols[position + 1], block.extraBits[extraIndex]);
                    }

                    position += 2;
                    extraIndex++;
                }
            }

            /// <summary>
            /// Writes straight to the stream and bypasses BitWriter, so callers must have aligned
            /// first.
            /// </summary>
            private void WriteRaw(byte[] data, int offset, int count)
            {
                this.OutputStream.Write(data, offset, count);
            }

            /// <summary>
            /// Writes the table of an own-code block. Trailing zero lengths are trimmed, keeping at
            /// least 257 literal entries and 1 distance entry. The two lists are joined and
            /// run-length encoded; in the result, a value of 16 or more is followed by its repeat
            /// argument. Code-length symbols are then counted and given lengths with a limit of 7.
            /// Output is three counts in 5, 5 and 4 bits, 3 bits per length in CodeLengthOrder,
            /// then the encoded list. Example: 270 literal lengths give a literal field of 13.
            /// </summary>
            private void WriteCodeLengths(int[] literalLengths, int[] distanceLengths)
            {
                int[] lengthCounts = new int[19];
                int literalCount = 286;
                while (literalCount > 257 && literalLengths[literalCount - 1] == 0)
                {
                    literalCount--;
                }

                int distanceCount = 30;
                while (distanceCount > 1 && distanceLengths[distanceCount - 1] == 0)
                {
                    distanceCount--;
                }

                int[] allLengths = new int[literalCount + distanceCount];
                System.Array.Copy(literalLengths, 0, allLengths, 0, literalCount);
                System.Array.Copy(distanceLengths, 0, allLengths, literalCount, distanceCount);
                int[] encoded = DeflateTables.RunLengthEncode(allLengths, 0, allLengths.Length);
                for (int index = 0; index < encoded.Length; index++)
                {
                    // An entry after a value of 16 or more is a repeat argument, not a symbol, so
                    // index skips it and it is not counted.
                    lengthCounts[encoded[index]]++;
                    if (encoded[index] >= 16)
                    {
                        index++;
                    }
                }

                int[] codeLengthLengths = DeflateTables.GetLimitedLengths(lengthCounts, 7);
                int[] order = DeflateTables.CodeLengthOrder;
                int codeLengthCount = 19;
                // At least four code-length entries are always sent; trimming stops there even if
                // more trailing entries are zero.
                while (codeLengthCount > 4 && codeLengthLengths[order[codeLengthCount - 1]] == 0)
                {
                    codeLengthCount--;
                }

                int literalHeader = literalCount - 257;
                int distanceHeader = distanceCount - 1;
                int codeLengthHeader = codeLengthCount - 4;
                HuffmanSymbol[] codeLengthCodes = DeflateTables.CreateCodes(codeLengthLengths);
                this.bitWriter.WriteBits(literalHeader, 5);
                this.bitWriter.WriteBits(distanceHeader, 5);
                this.bitWriter.WriteBits(codeLengthHeader, 4);
                for (int index = 0; index < codeLengthCount; index++)
                {
                    // Each value must fit in 3 bits, that is 0 to 7. WriteBits does not mask, so a
                    // larger value would spill into the following field.
                    this.bitWriter.WriteBits(codeLengthLengths[order[index]], 3);
                }

                for (int index = 0; index < encoded.Length; index++)
                {
                    int value = encoded[index];
                    HuffmanSymbol code = codeLengthCodes[value];
                    this.bitWriter.WriteBitsReversed(code.ajr, code.ajs);
                    if (value >= 16)
                    {
                        index++;
                        // The repeat argument is written as plain bits, using the width
                        // GetRepeatExtraBits gives for that symbol.
                        this.bitWriter.WriteBits(encoded[index], DeflateTables.GetRepeatExtraBits(value));
                    }
                }
            }

            /// <summary>
            /// Estimates the bits WriteCodeLengths spends, using the same trimming and run-length
            /// encoding with two differences. The literal and distance lists are encoded
            /// separately, so runs do not span the boundary, and GetDefaultLengths replaces the
            /// limited lengths; the estimate can therefore differ from the size actually written.
            /// The result is 14 header bits (5 + 5 + 4), 3 bits per sent entry, the coded symbols
            /// and their argument bits. Example: 12 entries, 400 symbol bits and 30 argument bits
            /// give 14 + 36 + 400 + 30 = 480.
            /// </summary>
            private int EstimateTreeCost(int[] literalLengths, int[] distanceLengths)
            {
                int[] lengthCounts = new int[19];
                int extraBits = 0;
                int literalCount = 286;
                while (literalCount > 257 && literalLengths[literalCount - 1] == 0)
                {
                    literalCount--;
                }

                int[] encoded = DeflateTables.RunLengthEncode(literalLengths, 0, literalCount);
                for (int index = 0; index < encoded.Length; index++)
                {
                    lengthCounts[encoded[index]]++;
                    if (encoded[index] >= 16)
                    {
                        extraBits += DeflateTables.GetRepeatExtraBits(encoded[index]);
                        index++;
                    }
                }

                int distanceCount = 30;
                while (distanceCount > 1 && distanceLengths[distanceCount - 1] == 0)
                {
                    distanceCount--;
                }

                encoded = DeflateTables.RunLengthEncode(distanceLengths, 0, distanceCount);
                for (int index = 0; index < encoded.Length; index++)
                {
                    lengthCounts[encoded[index]]++;
                    if (encoded[index] >= 16)
                    {
                        extraBits += DeflateTables.GetRepeatExtraBits(encoded[index]);
                        index++;
                    }
                }

                int[] codeLengthLengths = DeflateTables.GetDefaultLengths(lengthCounts);
                int codeBits = DeflateTables.DotProduct(lengthCounts, codeLengthLengths);
                int[] order = DeflateTables.CodeLengthOrder;
                int codeLengthCount = 19;
                while (codeLengthCount > 4 && codeLengthLengths[order[codeLengthCount - 1]] == 0)
                {
                    codeLengthCount--;
                }

                int codeLengthHeader = codeLengthCount - 4;

                return 14 + (codeLengthHeader + 4) * 3 + codeBits + extraBits;
            }
        }

        /// <summary>
        /// Tuning for LzMatcher. MaxChain caps the chain steps per search. GoodLength ends a search
        /// once reached, and zero or less turns matching off. Reaching NiceLength makes further
        /// probe hits quarter the step cap. LazyLength is the length below which the next position
        /// is also tried.
        /// </summary>
        private sealed class LzSettings
        {
            /// <summary>
            /// The fields are public and mutable, so changing them on Default changes every matcher
            /// built with the no-argument constructor.
            /// </summary>
            public static readonly LzSettings Default;

            public int NiceLength, LazyLength, GoodLength, MaxChain;

            static LzSettings()
            {
                Default = new LzSettings
                {
                    NiceLength = 8,
                    LazyLength = 32,
                    GoodLength = 128,
                    MaxChain = 256
                };
            }

            public LzSettings()
            {
            }
        }

        /// <summary>
        /// Keeps bytes from earlier blocks in a 65536-byte window so matches can reach back into
        /// them. hashedCount is how many window positions, counted from index 0, have been inserted
        /// into the chain. The chain's position counter must stay in step with the window positions
        /// being matched. That is why each window shift, and each skipped byte, is matched by an
        /// Advance or Insert call.
        /// </summary>
        private sealed class LzMatcher
        {
            private SlidingWindow window;
            private HashChain hashChain;
            private LzSettings settings;
            private int hashedCount;

            internal LzSettings Settings => this.settings;

            internal LzMatcher() : this(LzSettings.Default)
            {
            }

            internal LzMatcher(LzSettings settings)
            {
                this.settings = settings;
                this.window = new SlidingWindow(65536);
                this.hashChain = new HashChain(32768);
                this.hashedCount = 0;
            }

            /// <summary>
            /// Adds bytes to the window without tokenizing or hashing them. hashedCount does not
            /// move, so the next Tokenize hashes them through InsertRange and later matches can
            /// refer back into them.
            /// </summary>
            public void AppendInput(byte[] data, int offset, int count)
            {
                if (this.window.Count + count > this.window.Capacity)
                {
                    int shift = this.window.Count - 32768;
                    this.window.Shift(shift);
                    if (this.hashedCount < shift)
                    {
                        this.hashChain.Advance(shift - this.hashedCount);
                        this.hashedCount = 0;
                    }
                    else
                    {
                        this.hashedCount -= shift;
                    }
                }

                this.window.Write2(data, offset, count);
            }

            public SymbolBlock Tokenize(byte[] data, int offset, int count)
            {
                SymbolBlock block;
                // If the new bytes do not fit, everything except the last 32768 bytes is dropped.
                // count must be at most 32768; then an overflowing window holds more than 32768
                // bytes, shift is positive, and the kept part plus the new bytes fit. Example:
                // Count 65000 plus 8192 overflows, shift is 32232, and Count becomes 32768.
                if (this.window.Count + count > this.window.Capacity)
                {
                    int shift = this.window.Count - 32768;
                    this.window.Shift(shift);
                    // Dropped positions that were never hashed are skipped in the chain with
                    // Advance, keeping its counter in step. Already hashed positions only lower
                    // hashedCount. Example: hashedCount 64998 with shift 32232 leaves 32766.
                    if (this.hashedCount < shift)
                    {
                        this.hashChain.Advance(shift - this.hashedCount);
                        this.hashedCount = 0;
                    }
                    else
                    {
                        this.hashedCount -= shift;
                    }
                }

                int start = this.window.Count;
                this.window.Write2(data, offset, count);
                // Positions not yet hashed are inserted now that the bytes after them are in the
                // window. These include the last two of the previous block, which FindMatches
                // leaves because a hash reads three bytes.
                if (this.hashedCount < start)
                {
                    this.hashChain.InsertRange(this.window.Buffer, this.hashedCount, start - this.hashedCount);
                }

                // A GoodLength of zero or less turns matching off.
                if (this.Settings.GoodLength > 0)
                {
                    block = this.FindMatches(this.hashChain, this.window.Buffer, start, count, out this.hashedCount);
                }
                else
                {
                    block = this.EncodeLiterals(this.window.Buffer, start, count);
                }

                return block;
            }

            /// <summary>
            /// Emits count literal symbols and no matches.
            /// </summary>
            private SymbolBlock EncodeLiterals(byte[] data, int start, int count)
            {
                SymbolBlock block = new SymbolBlock();
                for (int index = 0; index < count; index++)
                {
                    block.AddLiteral(data[index]);
                }

                return block;
            }

            /// <summary>
            /// Scans the new bytes at start in the window and emits literals or matches, looking
            /// one position ahead. A match shorter than LazyLength is held back if the next
            /// position has a longer one: a literal goes out and the longer match, kept in
            /// pendingMatch, is used on the next pass. Every scanned position is hashed except a
            /// match's interior bytes. On return, hashedCount is the window index of the first
            /// position not inserted.
            /// </summary>
            private SymbolBlock FindMatches(HashChain chain, byte[] data, int start, int count, out int hashedCount)
            {
                SymbolBlock block = new SymbolBlock();
                object pendingMatch = null;
                int position = 0;
                // A hash reads three bytes, so the last two positions are not looked up here; they
                // go out as literals after the loop.
                while (position < count - 2)
                {
                    HashChain.ChainCursor cursor = chain.Find(data, start + position);
                    if (cursor != null)
                    {
                        object candidate;
                        if (pendingMatch != null)
                        {
                            candidate = pendingMatch;
                            pendingMatch = null;
                        }
                        else
                        {
                            candidate = this.FindLongestMatch(data, start, count, position, cursor, 3);
                        }

                        MatchInfo match = (MatchInfo) candidate;
                        // FindLongestMatch can return length 0 with Distance -1, and any length
                        // under 3 is treated as no match.
                        bool useMatch = match.Length2 >= 3;
                        if (useMatch && position < count - 3 && match.Length2 < this.settings.LazyLength)
                        {
                            HashChain.ChainCursor nextCursor = chain.Find(data, start + position + 1);
                            if (nextCursor != null)
                            {
                                // The next position is searched with a minimum of Length2 + 1, and
                                // its result replaces this match only if strictly longer. Example:
                                // a 4-byte match here and a 6-byte match at position + 1 give a
                                // literal now and the 6-byte match on the next pass.
                                MatchInfo nextMatch = this.FindLongestMatch(data, start, count, position + 1, nextCursor, match.Length2 + 1);
                                if (nextMatch.Length2 > match.Length2)
                                {
                                    pendingMatch = nextMatch;
                                    useMatch = false;
                                }
                            }
                        }

                        if (useMatch)
                        {
                            // match.Distance holds the candidate's position relative to start, so
                            // position minus it is how far back the match begins.
                            block.AddMatch(position - match.Distance, match.Length2);
                            chain.Insert(data, start + position);
                            position += match.Length2;
                            // Only the first byte of the match is hashed. Advance moves the chain
                            // over the other Length2 - 1 bytes without inserting them, so later
                            // searches cannot start a match inside this one.
                            chain.Advance(match.Length2 - 1);
                            continue;
                        }

                        block.AddLiteral(data[start + position]);
                        chain.Insert(data, start + position);
                        position++;
                        continue;
                    }

                    block.AddLiteral(data[start + position]);
                    chain.Insert(data, start + position);
                    position++;
                }

                hashedCount = start + position;
                for (; position < count; position++)
                {
                    block.AddLiteral(data[start + position]);
                }

                return block;
            }

            /// <summary>
            /// Follows the chain from the newest earlier position with the same hash. A candidate
            /// can be negative, reaching into earlier blocks held before start. It is measured only
            /// if its byte at probeLength, the length to beat, equals the current byte. Lengths
            /// stop at 258 and at the block end. Ties go to the later, farther candidate, and
            /// GoodLength ends the search. Once the best reaches NiceLength, each probe hit
            /// quarters the step cap: 256, then 64, then 16. With no probe hit, the result is
            /// length 0 and Distance -1.
            /// </summary>
            private MatchInfo FindLongestMatch(byte[] data, int start, int count, int position, HashChain.ChainCursor cursor, int minLength)
            {
                int maxChain = this.settings.MaxChain;
                int bestLength = 0;
                int bestPosition = -1;
                int steps = 0;
                int probeLength = minLength - 1;
                int current = start + position;
                while (cursor.MoveNext())
                {
                    int candidate = position - cursor.ChainOffset;
                    // The search stops once the probe byte would lie past the end of the block.
                    if (position + probeLength >= count)
                    {
                        break;
                    }

                    int candidateStart = start + candidate;
                    if (data[candidateStart + probeLength] == data[current + probeLength])
                    {
                        int length = 0;
                        while (length < 258 && position + length < count && data[candidateStart + length] == data[current + length])
                        {
                            length++;
                        }

                        if (length >= bestLength)
                        {
                            bestLength = length;
                            probeLength = length;
                            bestPosition = candidate;
                            if (bestLength >= this.settings.GoodLength)
                            {
                                break;
                            }
                        }

                        if (bestLength >= this.settings.NiceLength)
                        {
                            maxChain >>= 2;
                        }
                    }

                    if (++steps >= maxChain)
                    {
                        break;
                    }
                }

                return new MatchInfo { Length2 = bestLength, Distance = bestPosition };
            }

            /// <summary>
            /// Distance holds the candidate position relative to the block start, or -1 when none
            /// was found; it is not a distance back.
            /// </summary>
            internal struct MatchInfo
            {
                public int Distance;
                public int Length2;
            }
        }

        /// <summary>
        /// Indexes earlier positions by a one-byte hash of the three bytes at each. heads holds,
        /// per hash, the counter value of its latest insert, with 65535 meaning empty. previous
        /// holds, in slot position % windowSize, the distance back to the earlier entry with the
        /// same hash, where 0 ends the chain. position counts both inserted and skipped bytes.
        /// </summary>
        private sealed class HashChain
        {
            private int windowSize;
            private ushort[] previous;
            private int[] heads;
            private int position;

            internal HashChain(int size)
            {
                this.windowSize = size;
                this.previous = new ushort[this.windowSize];
                this.heads = new int[256];
                for (int index = 0; index < 256; index++)
                {
                    this.heads[index] = 65535;
                }
            }

            internal void Reset()
            {
                this.position = 0;

                for (int index = 0; index < 256; index++)
                {
                    this.heads[index] = 65535;
                }
            }

            /// <summary>
            /// Returns null when the hash has no entry, or when its latest entry is more than
            /// windowSize behind. Otherwise the cursor's offset is how far back from the current
            /// counter that entry lies.
            /// </summary>
            internal ChainCursor Find(byte[] data, int offset)
            {
                int hash = ComputeHash(data, offset);
                if (this.heads[hash] == 65535)
                {
                    return null;
                }

                if (this.position - this.heads[hash] > this.windowSize)
                {
                    return null;
                }

                return new ChainCursor(this, this.position - this.heads[hash]);
            }

            internal void Insert(byte[] data, int offset)
            {
                int hash = ComputeHash(data, offset);
                int slot = this.position % this.windowSize;
                // An entry links to the previous head only while that head is within the window;
                // an older head's slot may already hold a newer entry.
                if (this.heads[hash] == 65535 || this.position - this.heads[hash] >= this.windowSize)
                {
                    this.previous[slot] = 0;
                }
                else
                {
                    this.previous[slot] = (ushort) (this.position - this.heads[hash]);
                }

                this.heads[hash] = this.position;
                this.position++;
                // Before the counter grows too large, heads and position are lowered by a multiple
                // of windowSize, so each position % windowSize slot stays the same. Example: at
                // 16777216, rebase is 16777216 - 32768 = 16744448, which is 511 × 32768, and
                // position becomes 32768.
                if (this.position >= 16777216)
                {
                    int rebase = this.position - this.windowSize;
                    rebase -= rebase % this.windowSize;
                    for (int index = 0; index < this.heads.Length; index++)
                    {
                        if (this.heads[index] >= rebase)
                        {
                            this.heads[index] -= rebase;
                        }
                        else
                        {
                            this.heads[index] = 0;
                        }
                    }

                    this.position -= rebase;
                }
            }

            internal void InsertRange(byte[] data, int offset, int count)
            {
                for (int index = 0; index < count; index++)
                {
                    this.Insert(data, offset + index);
                }
            }

            internal void Advance(int count)
            {
                this.position += count;
            }

            private static int ComputeHash(byte[] data, int offset)
            {
                // Adds the three bytes and keeps the low 8 bits, giving an index into the 256
                // heads. Example: 200 + 100 + 10 = 310 hashes to 54. offset + 2 must lie inside
                // data.
                return (byte) (data[offset] + data[offset + 1] + data[offset + 2]);
            }

            /// <summary>
            /// Walks one hash chain from newest to oldest. The first MoveNext stands on the head
            /// given by Find, and each later call adds the stored step to offset. A step of 0, or
            /// an offset beyond windowSize, ends the walk for good (state 2). The cursor reads the
            /// chain's live position, so it must be used up before the next Insert or Advance.
            /// </summary>
            internal sealed class ChainCursor
            {
                private HashChain chain;
                private int offset;
                private int state;

                internal int ChainOffset => this.offset;

                internal ChainCursor(HashChain chain, int offset)
                {
                    this.chain = chain;
                    this.offset = offset;
                }

                internal bool MoveNext()
                {
                    if (this.state == 0)
                    {
                        this.state = 1;
                        return true;
                    }

                    if (this.state == 1)
                    {
                        // chain.position - offset is the counter value of the current entry;
                        // modulo windowSize it gives that entry's slot.
                        ushort step = this.chain.previous[(this.chain.position - this.offset) % this.chain.windowSize];
                        if (step != 0)
                        {
                            this.offset += step;
                            if (this.offset <= this.chain.windowSize)
                            {
                                return true;
                            }
                        }

                        this.state = 2;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Append-only byte buffer. Write2 does not check capacity, so callers must shift first
        /// whenever Count plus the new length would pass Capacity.
        /// </summary>
        private sealed class SlidingWindow
        {
            private int capacity;
            private byte[] buffer;
            private int count;

            public byte[] Buffer => this.buffer;

            public int Capacity => this.capacity;

            public int Count => this.count;

            public SlidingWindow(int capacity)
            {
                this.capacity = capacity;
                this.buffer = new byte[capacity];
                this.count = 0;
            }

            public void Write2(byte[] toAppend, int offset, int length)
            {
                System.Array.Copy(toAppend, offset, this.buffer, this.count, length);
                this.count += length;
            }

            public void Shift(int amount)
            {
                // Moves the newest Count - amount bytes to index 0, so the window index of every
                // kept byte drops by amount.
                System.Array.Copy(this.buffer, amount, this.buffer, 0, this.Count - amount);
                this.count -= amount;
            }

            public void Clear()
            {
                this.count = 0;
            }
        }

        /// <summary>
        /// symbols stores a literal as one entry (0 to 255) and the end marker as 256. A match
        /// takes four entries: length code, length extra value, distance code, distance extra
        /// value. extraBits stores the two extra-bit widths of each match. symbolCount counts input
        /// bytes covered: 1 per literal, the length per match, and none for the end marker.
        /// </summary>
        public sealed class SymbolBlock
        {
            internal int symbolCount;
            internal IntBuffer symbols = new IntBuffer();
            internal IntBuffer extraBits = new IntBuffer();

            public SymbolBlock()
            {
            }

            public void AddLiteral(byte value)
            {
                this.symbols.Add(value);
                this.symbolCount++;
            }

            public void AddMatch(int distance, int length)
            {
                // distance is how far back the match begins. DeflateTables splits it and the
                // length each into a code, an extra value and that value's bit width.
                DeflateTables.GetLengthCode(length, out int lengthCode, out int lengthExtra, out int lengthExtraBits);
                DeflateTables.GetDistanceCode(distance, out int distanceCode, out int distanceExtra, out int distanceExtraBits);

                this.symbols.Add((ushort) lengthCode);
                this.symbols.Add((ushort) lengthExtra);
                this.extraBits.Add((byte) lengthExtraBits);
                this.symbols.Add((ushort) distanceCode);
                this.symbols.Add((ushort) distanceExtra);
                this.extraBits.Add((byte) distanceExtraBits);

                this.symbolCount += length;
            }

            internal void AddEndOfBlock()
            {
                this.symbols.Add(256);
            }
        }

        /// <summary>
        /// Packs bits least significant first. bitBuffer holds bits that do not yet make a whole
        /// byte, and bitCount, 0 to 7 between calls, is how many.
        /// </summary>
        private sealed class BitWriter
        {
            private uint bitBuffer;
            private int bitCount;
            private System.IO.Stream stream;

            internal System.IO.Stream Stream => this.stream;

            /// <summary>
            /// This is the number of bits left to fill the current byte, and 0 when aligned.
            /// Example: 3 bits buffered gives (32 - 3) % 8 = 5.
            /// </summary>
            internal int FreeBits => (32 - this.bitCount) % 8;

            internal BitWriter(System.IO.Stream stream)
            {
                this.stream = stream;
            }

            internal void WriteBit(bool x)
            {
                this.WriteBits(x ? 1 : 0, 1);
            }

            internal void WriteBits(int value, int count)
            {
                // checked throws OverflowException for a negative value. With up to 7 bits already
                // buffered, count must stay within 25 so nothing is lost past 32 bits. value must
                // have no bits set above count; otherwise they stay in bitBuffer and are merged
                // into later output. Example: 6 bits buffered plus 5 written make 11, so one byte
                // goes out and 3 bits remain.
                uint bits = this.bitBuffer | (checked((uint) value) << this.bitCount);
                int total = this.bitCount + count;
                for (; total >= 8; total -= 8)
                {
                    this.Stream.WriteByte((byte) bits);
                    bits >>= 8;
                }

                this.bitBuffer = bits;
                this.bitCount = total;
            }

            internal void WriteBitsReversed(int value, int count)
            {
                int reversed = 0;
                // Reverses the low count bits, so the highest bit of value is written first.
                // Example: value 0b110 with count 3 becomes 0b011.
                for (int index = count - 1; index >= 0; index--)
                {
                    reversed <<= 1;
                    reversed |= value & 1;
                    value >>= 1;
                }

                this.WriteBits(reversed, count);
            }

            /// <summary>
            /// Writes the 1 to 7 pending bits as one byte and clears the buffer. With nothing
            /// pending it writes nothing, so two calls in a row add no extra padding.
            /// </summary>
            internal void AlignToByte()
            {
                if (this.bitCount > 0)
                {
                    this.Stream.WriteByte((byte) this.bitBuffer);
                    this.bitBuffer = 0u;
                    this.bitCount = 0;
                }
            }
        }
    }
}
