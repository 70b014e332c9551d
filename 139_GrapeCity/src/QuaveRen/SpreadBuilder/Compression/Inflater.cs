/*
 * Decompresses a bit-packed sequence of blocks into bytes. Inflate pulls chunks from an
 * InflateDecoder and writes each to the target. The decoder's Read reads a block header whenever
 * blockType is -1, then calls DecodeBlock, which either copies raw stored bytes or decodes Huffman
 * symbols into literals and length/distance repeats taken from a SlidingWindow of recent output.
 * BitReader supplies bits least significant first, and whole bytes for stored data. Every decoded
 * byte is also written to the window, and a repeat that does not fit in the caller's buffer is
 * kept in repeatLength and resumed on the next Read.
 */
using System;
using System.Linq;
using System.IO;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    /// <summary>
    /// Static entry point plus the nested decoder, bit reader and history window that it relies on.
    /// </summary>
    internal sealed class Inflater
    {
        /// <summary>
        /// Decompresses the supplied input stream into the output stream.
        /// </summary>
        /// <param name="source">Input stream to read compressed data from</param>
        /// <param name="target">Output stream to write decompressed data to</param>
        public static void Inflate(Stream source, Stream target)
        {
            // The chunk size only bounds each Read; Read fills the whole chunk unless the data
            // ends, so the output does not depend on this size.
            byte[] buffer = new byte[81920];
            InflateDecoder decoder = new InflateDecoder(source);
            int read;
            // Read returns 0 only after the last block is used up, which ends the loop.
            while ((read = decoder.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Pull-style decoder: state for the current block, pending repeat and stored bytes left
        /// lets it stop mid-block whenever the caller's buffer is full and resume on the next call.
        /// </summary>
        public sealed class InflateDecoder
        {
            private BitReader bitReader;
            private HuffmanTables tables;
            /// <summary>
            /// Set from the flag bit of the latest header; once true, ReadBlockHeader declines to
            /// start another block, which is how Read learns the data has ended.
            /// </summary>
            private bool lastBlock;
            /// <summary>
            /// Bytes of the current stored block not yet copied out; when it reaches zero
            /// DecodeBlock yields nothing and a new header is read.
            /// </summary>
            private int storedRemaining;
            private long blockStartPosition;
            private long position;
            private bool finished;
            /// <summary>
            /// Bytes of a length/distance copy still owed because the caller's buffer filled first.
            /// </summary>
            private int repeatLength;
            /// <summary>
            /// True after the end-of-block symbol, and set for stored blocks so that the Huffman
            /// branch never runs for them.
            /// </summary>
            private bool blockEnded;

            /// <summary>
            /// History of the decoded output, used for repeated data.
            /// </summary>
            private SlidingWindow window = new SlidingWindow(32769);

            /// <summary>
            /// Type of the current block; -1 when a new block header must be read.
            /// </summary>
            private int blockType = -1;

            /// <summary>
            /// Distance back into the history of the current repetition.
            /// </summary>
            private int repeatDistance = -1;

            /// <summary>
            /// Constructs the decoder over the given input.
            /// </summary>
            /// <param name="input">Input source</param>
            public InflateDecoder(Stream input)
            {
                bitReader = new BitReader(input);
            }

            /// <summary>
            /// Method to read decoded and decompressed data.
            /// Similar to reading System.IO.Stream you have to check the method return
            /// value before using the data.
            /// If current block has been processed or stored entirely, then new data will fetch first.
            /// </summary>
            /// <param name="buffer">Buffer to store dezipped data</param>
            /// <param name="offset">Write start position</param>
            /// <param name="count">Count of bytes to read</param>
            /// <returns>The number of bytes read; 0 at the end of the data.</returns>
            public int Read(byte[] buffer, int offset, int count)
            {
                // A zero count or a finished decoder returns 0 without touching the input.
                if (count == 0 || finished)
                {
                    return 0;
                }
                int total = 0;
                while (total < count)
                {
                    // Headers are read only between blocks; a false result from ReadBlockHeader
                    // latches finished.
                    while (blockType < 0 && !finished)
                    {
                        finished = !ReadBlockHeader();
                    }
                    if (finished)
                    {
                        break;
                    }
                    int read = DecodeBlock(buffer, offset + total, count - total);
                    // A block that yields nothing is used up, so blockType is reset and the next
                    // pass reads a header; e.g. with count 100, a block giving 40 then ending
                    // returns 0 on the next call, and the following block fills the other 60.
                    if (read <= 0)
                    {
                        blockType = -1;
                    }
                    else
                    {
                        total += read;
                    }
                }
                // Fewer than count bytes come back only when the data has ended.
                return total;
            }

            /// <summary>
            /// Reads one block header and primes the fields DecodeBlock uses; returns false without
            /// reading when the previous block was flagged last.
            /// </summary>
            private bool ReadBlockHeader()
            {
                if (lastBlock)
                {
                    return false;
                }
                blockStartPosition = bitReader.BitPosition;
                // One flag bit, then a four-bit type.
                lastBlock = bitReader.ReadBits(1) > 0;
                blockType = bitReader.ReadBits(4);

                CodeLengthEntry[] literalCodes, distanceCodes;
                if (blockType == 3) // stored block
                {
                    // Stored data starts on a byte boundary, so the unread bits of the current
                    // byte are dropped.
                    bitReader.AlignToByte();
                    // The 16-bit field is XORed with a fixed constant to get the byte count; this
                    // read leaves the bit buffer empty, so ReadRawBytes can read the stream
                    // directly.
                    int storedLength = bitReader.ReadBits(16) ^ 0xCD53;
                    storedRemaining = storedLength;
                    tables = null;
                    blockEnded = true;
                }
                else if (blockType == 7) // fixed tables
                {
                    // Fixed-table blocks use the prebuilt tree in DeflateTables.axz and read no
                    // table data from the input.
                    literalCodes = DeflateTables.axx;
                    distanceCodes = DeflateTables.axy;
                    storedRemaining = 0;
                    tables = DeflateTables.axz;
                    blockEnded = false;
                }
                else if (blockType == 8) // dynamic tables
                {
                    // Dynamic blocks carry their code lengths in the input, read here before any
                    // symbol.
                    ReadDynamicTables(bitReader, out literalCodes, out distanceCodes);
                    storedRemaining = 0;
                    tables = DeflateTables.ayj(literalCodes, distanceCodes);
                    blockEnded = false;
                }
                position = bitReader.BitPosition;
                return true;
            }

            /// <summary>
            /// Decodes the data of the current block.
            /// </summary>
            /// <param name="buffer">Buffer to store dezipped data</param>
            /// <param name="offset">Write start position in the buffer</param>
            /// <param name="count">Count of bytes to write from the start position</param>
            /// <returns>Returns the actual number of bytes of decoded data</returns>
            private int DecodeBlock(byte[] buffer, int offset, int count)
            {
                // start lets the method return how far offset moved.
                int start = offset;
                if (blockType == 3) // stored block
                {
                    // Copies at most the room left; the rest stays in storedRemaining for later
                    // calls, and the copied bytes also enter the window so later blocks can repeat
                    // them.
                    if (storedRemaining > 0)
                    {
                        int length = Math.Min(count, storedRemaining);
                        bitReader.ReadRawBytes(buffer, offset, length);
                        window.WriteBytes(buffer, offset, length);
                        storedRemaining -= length;
                        count -= length;
                        offset += length;
                    }
                }
                else if (!blockEnded)
                {
                    // A repeat left from the previous call is finished first, keeping the output
                    // in order.
                    if (repeatLength > 0)
                    {
                        WriteRepeatData(buffer, ref offset, ref count);
                    }
                    if (count > 0)
                    {
                        // Decode huffman data until buffer full
                        do
                        {
                            // 0-255 is a literal byte, 256 ends the block, and 257-285 is a length
                            // code followed by a distance code.
                            int symbol = DecodeSymbol(bitReader, tables.LiteralTable);
                            // If we got the block end, we are done
                            blockEnded = symbol == 256;
                            if (blockEnded)
                            {
                                break;
                            }
                            if (symbol < 256)
                            {
                                buffer[offset++] = (byte)symbol;
                                window.WriteByte((byte)symbol);
                                count -= 1;
                                continue;
                            }
                            if (symbol <= 285)
                            {
                                int length = DecodeLength(bitReader, symbol);
                                int distance = DecodeDistance(bitReader, tables.DistanceTable);
                                repeatDistance = distance;
                                repeatLength = length;
                                // If the buffer fills mid-repeat, the rest stays in repeatLength
                                // and the loop stops because count is 0.
                                WriteRepeatData(buffer, ref offset, ref count);
                            }
                        } while (count > 0);
                    }
                }
                position = bitReader.BitPosition;
                return offset - start;
            }

            /// <summary>
            /// Write Repeat Data
            /// </summary>
            /// <param name="buffer">dezip buffer area</param>
            /// <param name="offset">write start position</param>
            /// <param name="count">count of remain</param>
            private void WriteRepeatData(byte[] buffer, ref int offset, ref int count)
            {
                // Only what fits is written now; history is capped at distance bytes because bytes
                // nearer than that are produced by this very copy.
                int length = Math.Min(repeatLength, count);
                byte[] history = window.GetHistoryBytes(repeatDistance, Math.Min(length, repeatDistance));
                count = count - length;
                repeatLength -= length;
                // A length larger than the distance overlaps itself, so the history block is
                // repeated; e.g. distance 3 after "abc" with length 8 gives "abcabcab".
                while (length > history.Length)
                {
                    Array.Copy(history, 0, buffer, offset, history.Length);
                    offset = offset + history.Length;
                    length -= history.Length;
                    // Each chunk also goes into the window, keeping it level with the output.
                    window.WriteBytes(history, 0, history.Length);
                }
                Array.Copy(history, 0, buffer, offset, length);
                offset = offset + length;
                window.WriteBytes(history, 0, length);
            }

            /// <summary>
            /// Skips the given number of decompressed bytes.
            /// </summary>
            /// <param name="count">number of bytes to skip</param>
            public bool SkipBytes(int count)
            {
                // Decodes and discards through a 1 KB scratch buffer; returns false if the data
                // ends before count bytes are skipped, and true at once for count of zero or less.
                byte[] buffer = new byte[1024];
                int read;
                while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
                {
                    count -= read;
                }
                return count <= 0;
            }

            /// <summary>
            /// Decodes and discards everything left; afterwards Read returns 0.
            /// </summary>
            public void DrainStream()
            {
                byte[] buffer = new byte[1024];
                while (Read(buffer, 0, 1024) > 0)
                {
                }
            }

            /// <summary>
            /// Walks from the root one bit at a time, taking azj on a 1 and azi on a 0, until a
            /// node with azg set, whose azh is the symbol.
            /// </summary>
            private static int DecodeSymbol(BitReader reader, HuffmanNode node)
            {
                while (node != null && !node.azg)
                {
                    node = reader.ReadBits(1) > 0 ? node.azj : node.azi;
                }
                return node.azh;
            }

            /// <summary>
            /// Decodes length
            /// </summary>
            /// <param name="reader">bit source</param>
            /// <param name="symbol">length symbol</param>
            /// <returns>length of matching data</returns>
            private static int DecodeLength(BitReader reader, int symbol)
            {
                int baseLength, extraBits;
                // DeflateTables.aym gives a base length and an extra-bit count; the extra bits,
                // read as an unsigned number, are added to the base.
                DeflateTables.aym(symbol, out baseLength, out extraBits);
                if (extraBits > 0)
                {
                    return baseLength + reader.ReadBits(extraBits);
                }
                return baseLength;
            }

            private static int DecodeDistance(BitReader reader, HuffmanNode node)
            {
                // The distance symbol indexes ayd for the base and aye for how many extra bits to
                // add.
                int code = DecodeSymbol(reader, node);
                int baseDistance = DeflateTables.ayd[code];
                int extraBits = DeflateTables.aye[code];
                if (extraBits <= 0)
                {
                    return baseDistance;
                }
                int extra = reader.ReadBits(extraBits);
                return baseDistance + extra;
            }

            private void ReadDynamicTables(BitReader reader, out CodeLengthEntry[] literalCodes, out CodeLengthEntry[] distanceCodes)
            {
                // The counts are 257-288 literal/length lengths, 1-32 distance lengths and 4-19
                // code-length-code lengths.
                int literalCount = reader.ReadBits(5) + 257;
                int distanceCount = reader.ReadBits(5) + 1;
                int codeLengthCount = reader.ReadBits(4) + 4;
                int[] order = DeflateTables.aya;
                // Entries the header does not list stay zero.
                int[] codeLengthLengths = new int[19];
                for (int i = 0; i < codeLengthCount; i++)
                {
                    // Code-length-code lengths arrive 3 bits each, in the order given by
                    // DeflateTables.aya.
                    codeLengthLengths[order[i]] = reader.ReadBits(3);
                }
                HuffmanNode codeLengthTree = DeflateTables.ayk(DeflateTables.ayh(codeLengthLengths));
                // Literal and distance lengths are read as one run, so a repeat code can cross
                // from one set into the other.
                int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

                // Only CodeLength is filled before each array is passed to DeflateTables.ayi.
                literalCodes = new CodeLengthEntry[literalCount];
                for (int i = 0; i < literalCount; i++)
                {
                    literalCodes[i].CodeLength = lengths[i];
                }
                DeflateTables.ayi(literalCodes);

                distanceCodes = new CodeLengthEntry[distanceCount];
                for (int i = 0; i < distanceCount; i++)
                {
                    distanceCodes[i].CodeLength = lengths[i + literalCount];
                }
                DeflateTables.ayi(distanceCodes);
            }

            private static int[] ReadCodeLengths(BitReader reader, HuffmanNode node, int count)
            {
                int[] lengths = new int[count];
                for (int i = 0; i < count; i++)
                {
                    int symbol = DecodeSymbol(reader, node);
                    if (symbol < 16)
                    {
                        lengths[i] = symbol;
                    }
                    else if (symbol == 16)
                    {
                        // Symbol 16 copies the previous length 3-6 times.
                        int repeat = reader.ReadBits(2) + 3;
                        for (int p = 0; p < repeat; p++)
                        {
                            lengths[i + p] = lengths[i - 1];
                        }
                        // Minus one because the for loop adds one more; e.g. at i = 4 with repeat
                        // 3, entries 4-6 are set and the next symbol fills entry 7.
                        i += repeat - 1;
                    }
                    else if (symbol == 17)
                    {
                        // Symbols 17 and 18 skip 3-10 and 11-138 entries, which stay zero since
                        // new int arrays start zeroed.
                        int zeros = reader.ReadBits(3) + 3;
                        i += zeros - 1;
                    }
                    else if (symbol == 18)
                    {
                        int zeros = reader.ReadBits(7) + 11;
                        i += zeros - 1;
                    }
                }
                return lengths;
            }
        }

        /// <summary>
        /// Bit source over a byte stream that keeps fewer than 8 unread bits buffered between calls
        /// and offers raw byte reads for stored data.
        /// </summary>
        private sealed class BitReader
        {
            /// <summary>
            /// bitBuffer holds loaded bytes with the oldest bits lowest; bitOffset counts bits
            /// already consumed and bitCount counts bits loaded.
            /// </summary>
            private uint bitBuffer;
            private int bitOffset;
            private int bitCount;
            private Stream stream;
            /// <summary>
            /// Running total of bits consumed, including bits dropped by AlignToByte and bytes from
            /// ReadRawBytes.
            /// </summary>
            internal long BitPosition;

            internal BitReader(Stream input)
            {
                stream = input;
            }

            internal int ReadBits(int count)
            {
                BitPosition += count;
                // Bits still needed beyond those unread; each new byte is placed above the
                // existing bits.
                int needed = count - (bitCount - bitOffset);
                while (needed > 0)
                {
                    // At end of input ReadByte returns -1, and the checked cast to uint throws
                    // OverflowException.
                    bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
                    bitCount += 8;
                    needed -= 8;
                }
                // E.g. bitOffset 3, bitCount 8, ReadBits(7): one byte is loaded (bitCount 16),
                // bits 3-9 are returned, then compaction leaves bitCount 6, bitOffset 0.
                int value = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
                bitOffset += count;
                // Everything loaded is used, so the buffer empties and a later raw read starts at
                // the next unread byte.
                if (bitCount == bitOffset)
                {
                    bitCount = bitOffset = 0;
                    bitBuffer = 0;
                    return value;
                }
                // Consumed whole bytes are shifted out so later loads still fit in 32 bits.
                if (bitOffset >= 8)
                {
                    bitBuffer >>= bitOffset;
                    bitCount -= bitOffset;
                    bitOffset = 0;
                }
                return value;
            }

            internal void AlignToByte()
            {
                // Unread bits, fewer than 8, are dropped and still counted in BitPosition.
                if (bitCount != bitOffset)
                {
                    BitPosition += bitCount - bitOffset;
                }
                bitCount = bitOffset = 0;
                bitBuffer = 0;
            }

            internal void ReadRawBytes(byte[] buffer, int offset, int count)
            {
                while (count > 0)
                {
                    // Stream.Read may return fewer bytes than asked, hence the loop; a 0 return
                    // before count is met throws EndOfStreamException.
                    int read = stream.Read(buffer, offset, count);
                    if (read <= 0)
                    {
                        throw new EndOfStreamException();
                    }
                    BitPosition += read << 3;
                    offset += read;
                    count -= read;
                }
            }
        }

        /// <summary>
        /// Ring buffer holding the most recently written bytes.
        /// Once the number of bytes written exceeds the buffer size,
        /// writing continues from the start of the buffer.
        /// </summary>
        private sealed class SlidingWindow
        {
            private byte[] buffer;
            /// <summary>
            /// position is the next write index, so the newest byte sits just before it, or at
            /// Capacity - 1 when position is 0.
            /// </summary>
            private int position;
            internal int Capacity;
            /// <summary>
            /// Counts every byte ever written, not capped by Capacity.
            /// </summary>
            internal long TotalWritten;

            internal SlidingWindow(int capacity)
            {
                Capacity = capacity;
                buffer = new byte[capacity];
            }

            internal void WriteByte(byte value)
            {
                buffer[position++] = value;
                if (position >= Capacity)
                {
                    position = 0;
                }
                TotalWritten++;
            }

            internal void WriteBytes(byte[] data, int offset, int count)
            {
                TotalWritten += count;
                // A write at least Capacity long keeps only its last Capacity bytes, placed from
                // index 0 with position 0.
                if (count >= Capacity)
                {
                    Array.Copy(data, offset + count - Capacity, buffer, 0, Capacity);
                    position = 0;
                    return;
                }
                // A write that straddles the end is split; e.g. position 32760, count 20: 9 bytes
                // at the end, 11 from index 0, and position becomes 11.
                if (position + count > Capacity)
                {
                    int firstPart = Capacity - position;
                    int secondPart = position + count - Capacity;
                    Array.Copy(data, offset, buffer, position, firstPart);
                    Array.Copy(data, offset + firstPart, buffer, 0, secondPart);
                    position = secondPart;
                    return;
                }
                Array.Copy(data, offset, buffer, position, count);
                position += count;
                if (position == Capacity)
                {
                    position = 0;
                }
            }

            /// <summary>
            /// Returns count bytes starting distance before position; WriteRepeatData keeps count
            /// at most distance, so the copy never passes the newest byte.
            /// </summary>
            internal byte[] GetHistoryBytes(int distance, int count)
            {
                byte[] result = new byte[count];
                if (position >= distance)
                {
                    Array.Copy(buffer, position - distance, result, 0, count);
                    return result;
                }
                // tail is how many wanted bytes lie at the end of the buffer before the wrap.
                int tail = distance - position;
                if (tail >= count)
                {
                    Array.Copy(buffer, Capacity - tail, result, 0, count);
                    return result;
                }
                // E.g. position 5, distance 10, count 8: tail 5, so 5 bytes from Capacity - 5,
                // then 3 from index 0.
                Array.Copy(buffer, Capacity - tail, result, 0, tail);
                Array.Copy(buffer, 0, result, tail, count - tail);
                return result;
            }
        }
    }
}
