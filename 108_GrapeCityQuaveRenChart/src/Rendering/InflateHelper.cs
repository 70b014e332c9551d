/*
 * Decodes a Huffman-coded, LZ77-style stream whose symbols follow the deflate layout: 0–255 are
 * literals, 256 ends a block, and 257–285 start a length/distance match. CopyStream pulls
 * 4096-byte chunks from an Inflater. The Inflater parses block headers and data through a
 * BitReader that hands out bits least-significant first. Every output byte is recorded in an
 * OutputWindow so that matches can copy from recent history. A decoder keeps its block, match and
 * bit state between Read calls, so one instance must be read in order over a single stream.
 */
using System;
using System.IO;
#pragma warning disable
namespace GrapeCity.QuaveRen.Chart.Rendering
{

	internal sealed class InflateHelper
	{
		/// <summary>
		/// Loops until Inflater.Read returns zero, which happens once the last block is exhausted.
		/// </summary>
		public static void CopyStream(Stream input, Stream output)
		{
			byte[] buffer = new byte[4096];
			InflateHelper.Inflater inflater = new InflateHelper.Inflater(input);
			while (true)
			{
				int read = inflater.Read(buffer, 0, buffer.Length);
				if (read <= 0)
				{
					break;
				}
				output.Write(buffer, 0, read);
			}
		}

		public sealed class Inflater
		{
			private InflateHelper.BitReader _input;

			private HuffmanTrees _trees;

			/// <summary>
			/// Set from the first header bit; once true, the next header request returns false and
			/// decoding finishes.
			/// </summary>
			private bool _lastBlock;

			/// <summary>
			/// Bytes still to copy from the current stored (type 3) block.
			/// </summary>
			private int _storedRemaining;

			/// <summary>
			/// Both block bounds are bit offsets taken from BitReader.Position.
			/// </summary>
			private long _blockStart;

			private long _blockEnd;

			private bool _finished;

			/// <summary>
			/// Match bytes still owed when the caller's buffer filled mid-match; the next
			/// ReadBlockData call finishes them first.
			/// </summary>
			private int _copyLength;

			private bool _endOfBlock;

			/// <summary>
			/// Output history that back-references copy from; distances larger than its Size are
			/// rejected.
			/// </summary>
			private InflateHelper.OutputWindow _window = new InflateHelper.OutputWindow(32769);

			/// <summary>
			/// A value of -1 means a new block header must be read before decoding continues.
			/// </summary>
			private int _blockType = -1;

			private int _distance = -1;

			public Inflater(Stream a)
			{
				_input = new InflateHelper.BitReader(a);
			}

			/// <summary>
			/// Fills up to e bytes at offset b across block boundaries. For example, asking for 10
			/// bytes when the current block holds 4 returns the 4 bytes, resets _blockType, reads
			/// the next header and continues; fewer than e are returned only at the end.
			/// </summary>
			public int Read(byte[] a, int b, int e)
			{
				if (e == 0 || _finished)
				{
					return 0;
				}
				int f = 0;
				while (f < e)
				{
					while (_blockType < 0 && !_finished)
					{
						_finished = !ReadBlockHeader();
					}
					if (_finished)
					{
						break;
					}
					int i = ReadBlockData(a, b + f, e - f);
					if (i > 0)
					{
						f += i;
					}
					else
					{
						_blockType = -1;
					}
				}
				return f;
			}

			private bool ReadBlockHeader()
			{
				if (_lastBlock)
				{
					return false;
				}
				// Reads the last-block bit, then a 3-bit block type; types 3, 1 and 5 are handled
				// below.
				_blockStart = _input.Position;
				_lastBlock = _input.ReadBits(1) > 0;
				_blockType = _input.ReadBits(3);
				GridCell[] a;
				GridCell[] b;
				if (_blockType == 3)
				{
					_input.AlignToByte();
					// The stored length is a 16-bit value XORed with a constant; the data that
					// follows is byte-aligned.
					int e = _input.ReadBits(16) ^ 25705;
					_storedRemaining = e;
					_trees = null;
					_endOfBlock = true;
				}
				else if (_blockType == 1)
				{
					a = DeflateTables.dxf;
					b = DeflateTables.dxg;
					_storedRemaining = 0;
					_trees = DeflateTables.dxh;
					_endOfBlock = false;
				}
				else if (_blockType == 5)
				{
					// Dynamic block: code lengths are read from the stream, and DeflateTables.dxr
					// builds both trees from them.
					ReadDynamicTrees(_input, out a, out b);
					_storedRemaining = 0;
					_trees = DeflateTables.dxr(a, b);
					_endOfBlock = false;
				}
				_blockEnd = _input.Position;
				return true;
			}


			/// <summary>
			/// Returns the number of bytes written into a from offset b. A result of 0 tells Read
			/// that the block is finished.
			/// </summary>
			private int ReadBlockData(byte[] a, int b, int e)
			{
				int f = b;
				if (_blockType == 3)
				{
					if (_storedRemaining > 0)
					{
						int n = Math.Min(e, _storedRemaining);
						_input.ReadRaw(a, b, n);
						// Stored bytes also go into the window so that matches in later blocks can
						// reach them.
						_window.Write(a, b, n);
						_storedRemaining -= n;
						e -= n;
						b += n;
					}
				}
				else if (!_endOfBlock)
				{
					if (_copyLength > 0)
					{
						CopyMatch(a, ref b, ref e);
					}
					while (e > 0)
					{
						int num2 = DecodeSymbol(_input, _trees.dys);
						_endOfBlock = (num2 == 256);
						if (_endOfBlock)
						{
							break;
						}
						if (num2 < 256)
						{
							a[b++] = (byte)num2;
							_window.WriteByte((byte)num2);
							e--;
							continue;
						}
						if (num2 <= 285)
						{
							int n = ReadLength(_input, num2);
							int o = ReadDistance(_input, _trees.dyt);
							// A distance must lie between 1 and the window Size and must not
							// exceed the bytes output so far; for example, distance 12 after 10
							// output bytes throws.
							if (o <= 0 || o > _window.Size || o > _window.TotalWritten)
							{
								throw new InvalidDataException();
							}
							_distance = o;
							_copyLength = n;
							CopyMatch(a, ref b, ref e);
						}
					}
				}
				_blockEnd = _input.Position;
				return b - f;
			}

			/// <summary>
			/// Copies at most e match bytes. When the length exceeds the distance, the match
			/// overlaps its own output, so the history chunk is repeated. With distance 1, length 5
			/// and history ending in x, the chunk [x] is copied five times, giving xxxxx.
			/// </summary>
			private void CopyMatch(byte[] a, ref int b, ref int e)
			{
				int i = Math.Min(_copyLength, e);
				byte[] array = _window.ReadHistory(_distance, Math.Min(i, _distance));
				e -= i;
				_copyLength -= i;
				while (i > array.Length)
				{
					Array.Copy(array, 0, a, b, array.Length);
					b += array.Length;
					i -= array.Length;
					_window.Write(array, 0, array.Length);
				}
				Array.Copy(array, 0, a, b, i);
				b += i;
				_window.Write(array, 0, i);
			}

			/// <summary>
			/// Decodes and discards up to a bytes in 1024-byte chunks; returns false if the data
			/// ended first.
			/// </summary>
			public bool SkipBytes(int a)
			{
				byte[] array = new byte[1024];
				int num;
				while (a > 0 && (num = Read(array, 0, Math.Min(1024, a))) > 0)
				{
					a -= num;
				}
				return a <= 0;
			}

			public void Drain()
			{
				byte[] a = new byte[1024];
				while (Read(a, 0, 1024) > 0)
				{
				}
			}

			/// <summary>
			/// Starts at node b and follows dyr on a 1 bit and dyq on a 0 bit until it reaches a
			/// node whose dyo is true; it then returns that node's dyp.
			/// </summary>
			private static int DecodeSymbol(InflateHelper.BitReader a, HuffmanNode b)
			{
				for (; b != null && !b.dyo;
					b = (a.ReadBits(1) > 0
						? b.dyr
						: b.dyq))
				{
				}
				return b.dyp;
			}

			private static int ReadLength(InflateHelper.BitReader a, int b)
			{
				int num;
				int num2;
				// dxu gives the base length and the extra-bit count for a length symbol; any extra
				// bits are added to the base.
				DeflateTables.dxu(b, out num, out num2);
				if (num2 > 0)
				{
					return num + a.ReadBits(num2);
				}
				return num;
			}

			private static int ReadDistance(InflateHelper.BitReader a, HuffmanNode b)
			{
				int num = DecodeSymbol(a, b);
				// The distance symbol indexes the base table dxl and the extra-bit table dxm.
				int num2 = DeflateTables.dxl[num];
				int num3 = DeflateTables.dxm[num];
				if (num3 <= 0)
				{
					return num2;
				}
				return num2 + a.ReadBits(num3);
			}

			private void ReadDynamicTrees(InflateHelper.BitReader a, out GridCell[] b, out GridCell[] e)
			{
				// Counts read from the stream: 5 bits plus 257 for literal/length codes, 5 bits
				// plus 1 for distance codes, and 4 bits plus 4 for code-length codes. Code-length
				// entries are filled in dxi order, and any entries not read stay 0.
				int num = a.ReadBits(5) + 257;
				int i = a.ReadBits(5) + 1;
				int num2 = a.ReadBits(4) + 4;
				int[] order = DeflateTables.dxi;
				int[] array = new int[19];
				for (int j = 0; j < num2; j++)
				{
					array[order[j]] = a.ReadBits(3);
				}
				HuffmanNode codeTree = DeflateTables.dxs(DeflateTables.dxp(array));
				// Both sets of lengths are read in one run so that a repeat code can carry across
				// from the literal lengths into the distance lengths.
				int[] array2 = ReadCodeLengths(a, codeTree, num + i);
				b = new GridCell[num];
				for (int k = 0; k < num; k++)
				{
					b[k].Column = array2[k];
				}
				DeflateTables.dxq(b);
				e = new GridCell[i];
				for (int k = 0; k < i; k++)
				{
					e[k].Column = array2[k + num];
				}
				DeflateTables.dxq(e);
			}

			/// <summary>
			/// Symbols 0–15 are lengths. Symbol 16 repeats the previous length 3–6 times and is
			/// invalid at index 0. Symbol 17 skips 3–10 entries and symbol 18 skips 11–138 entries,
			/// which stay 0 in the new array. For example, symbol 18 with extra bits 0 at i=5
			/// leaves entries 5–15 at zero, and the loop resumes at 16.
			/// </summary>
			private static int[] ReadCodeLengths(InflateHelper.BitReader a, HuffmanNode b, int e)
			{
				int[] array = new int[e];
				for (int i = 0; i < e; i++)
				{
					int num = DecodeSymbol(a, b);
					if (num < 16)
					{
						array[i] = num;
					}
					else if (num == 16)
					{
						int num3 = a.ReadBits(2) + 3;
						if (i == 0 || i + num3 > e)
						{
							throw new InvalidDataException();
						}
						for (int k = 0; k < num3; k++)
						{
							array[i + k] = array[i - 1];
						}
						i += num3 - 1;
					}
					else if (num == 17)
					{
						int num5 = a.ReadBits(3) + 3;
						if (i + num5 > e)
						{
							throw new InvalidDataException();
						}
						i += num5 - 1;
					}
					else if (num == 18)
					{
						int num6 = a.ReadBits(7) + 11;
						if (i + num6 > e)
						{
							throw new InvalidDataException();
						}
						i += num6 - 1;
					}
				}
				return array;
			}
		}

		/// <summary>
		/// Buffers stream bytes in _bits and returns bits least-significant first. Position counts
		/// bits consumed.
		/// </summary>
		private sealed class BitReader
		{
			private uint _bits;

            private int _bitOffset;

            private int _bitCount;

            private Stream _stream;

            internal long Position;

			internal BitReader(Stream a)
            {
                _stream = a;
            }

			internal int ReadBits(int a)
            {
                Position += a;
                // Each byte fetched is shifted above the bits already buffered. For example, a
                // 3-bit read on an empty buffer fetches one byte, returns its low 3 bits and
                // leaves _bitOffset at 3. At end of stream, ReadByte returns -1, and the checked
                // cast throws OverflowException.
                int i = a - (_bitCount - _bitOffset);
                while (i > 0)
                {
                    _bits |= checked((uint)_stream.ReadByte()) << _bitCount;
                    _bitCount += 8;
                    i -= 8;
                }
                uint num = _bits >> _bitOffset & (uint)((1 << a) - 1);
                _bitOffset += a;
                if (_bitCount == _bitOffset)
                {
                    _bitCount = (_bitOffset = 0);
                    _bits = 0U;
                    return (int)num;
                }
                // Once a whole byte has been consumed, it is shifted out so the buffer stays
                // small.
                if (_bitOffset >= 8)
                {
                    _bits >>= _bitOffset;
                    _bitCount -= _bitOffset;
                    _bitOffset = 0;
                }
                return (int)num;
            }

			/// <summary>
			/// Discards the buffered bits that are left, so the next read starts at a fresh stream
			/// byte.
			/// </summary>
			internal void AlignToByte()
            {
                if (_bitCount != _bitOffset)
                {
                    Position += (long)(_bitCount - _bitOffset);
                }
                _bitOffset = (_bitCount = 0);
                _bits = 0U;
            }

			/// <summary>
			/// Reads straight from the stream and bypasses the bit buffer, so it is used after
			/// AlignToByte. Position advances by 8 per byte, and EndOfStreamException is thrown if
			/// the stream ends early.
			/// </summary>
			internal void ReadRaw(byte[] a, int b, int e)
            {
                while (e > 0)
                {
                    int num = _stream.Read(a, b, e);
                    if (num <= 0)
                    {
                        throw new EndOfStreamException();
                    }
                    Position += num << 3;
                    b += num;
                    e -= num;
                }
            }
		}

		/// <summary>
		/// A circular buffer of the last Size bytes written. TotalWritten counts every byte ever
		/// written and bounds valid match distances.
		/// </summary>
		private sealed class OutputWindow
		{
			private byte[] _buffer;

			private int _position;

			internal int Size;

			internal long TotalWritten;

			internal OutputWindow(int a)
            {
                Size = a;
                _buffer = new byte[a];
            }

			internal void WriteByte(byte a)
            {
                _buffer[_position++] = a;
                if (_position >= Size)
                {
                    _position = 0;
                }
                TotalWritten += 1L;
            }

			internal void Write(byte[] a, int b, int e)
            {
                TotalWritten += e;
                // When a single write fills the whole window, only its final Size bytes are kept.
                if (e >= Size)
                {
                    Array.Copy(a, b + e - Size, _buffer, 0, Size);
                    _position = 0;
                    return;
                }
                // Splits a write across the wrap. For example, with Size 8, position 6 and 5
                // bytes, 2 bytes go to indexes 6–7 and 3 go to 0–2, leaving position at 3.
                if (_position + e > Size)
                {
                    int num2 = Size - _position;
                    int num = _position + e - Size;
                    Array.Copy(a, b, _buffer, _position, num2);
                    Array.Copy(a, b + num2, _buffer, 0, num);
                    _position = num;
                }
                else
                {
                    Array.Copy(a, b, _buffer, _position, e);
                    _position += e;
                    if (_position == Size)
                    {
                        _position = 0;
                    }
                }
            }

			/// <summary>
			/// Returns b bytes starting a bytes back from the write position. For example, with
			/// Size 8, position 2, a=5 and b=4, 3 bytes come from index 5 and 1 byte from index 0.
			/// </summary>
			internal byte[] ReadHistory(int a, int b)
            {
                byte[] array = new byte[b];
                if (_position >= a)
                {
                    Array.Copy(_buffer, _position - a, array, 0, b);
                }
                else
                {
                    int num = a - _position;
                    if ((num >= b))
                    {
                        Array.Copy(_buffer, (Size - num), array, 0, b);
                    }
                    else
                    {
                        Array.Copy(_buffer, (Size - num), array, 0, num);
                        Array.Copy(_buffer, 0, array, num, (b - num));
                    }
                }
                return array;
            }
		}
	}
}
#pragma warning restore
