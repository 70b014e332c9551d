/*
 * Finds the ClientAnchor record inside a byte array of nested records, then reads or writes that
 * anchor's cell coordinates and in-cell offsets in place. The constructor wraps the caller's array
 * in one MemoryStream that a reader and a writer share. It then runs a single depth-first scan
 * that records four field offsets. Every property seeks to one of those offsets before it reads or
 * writes, so calls can come in any order, and writes change the caller's array itself.
 */
using System;
using System.IO;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// A very simple parser for shape data. 
	/// Scans passed array for the last ClientAnchor record and reads/writes its' content.
	/// </summary>
	internal class ShapeHelper
	{
		/// <summary>
		/// Result of the constructor's scan. It is false when no anchor was reached, and then all
		/// four positions stay 0.
		/// </summary>
		private readonly bool _valid;
		/// <summary>
		/// Record types whose bodies are scanned for child records instead of being skipped.
		/// </summary>
		private ushort[] containers = new ushort[] { 0xF002, 0xF003, 0xF004, 0xF005 };

		private MemoryStream ms;
		private BinaryReader br;
		private BinaryWriter bw;
		private int firstRowPosition;
		private int lastRowPosition;
		private int firstColumnPosition;
		private int lastColumnPosition;

		public ShapeHelper(byte[] shapeData)
		{
			ms = new MemoryStream(shapeData);
			br = new BinaryReader(ms);
			bw = new BinaryWriter(ms);
			_valid = FindPositions(0);
		}

		/// <remarks>
		/// Very raw version. Scans all records, until the ClientAnchor record is reached.
		/// Ignores most errors, but requires at least that each non-container 
		/// record won't be fragmented.
		/// Maintains the position of the anchor to points to it.
		/// </remarks>
		private bool FindPositions(long position)
		{
			ushort recordType = 0x0;
			int len = 0;
			br.BaseStream.Position = position;

			// Each record starts with an 8-byte header: 2 ignored bytes, a 2-byte type and a
			// 4-byte body length. The scan stops at the first anchor it reaches depth-first. A
			// header cut short by the end of the data makes the reader throw EndOfStreamException.
			while (recordType != (ushort)MsoRecords.ClientAnchor && br.BaseStream.Position < br.BaseStream.Length)
			{
				br.ReadUInt16(); //instance
				recordType = br.ReadUInt16();
				len = br.ReadInt32();

				if (IsContainer(recordType))
				{
					// Descends into the container's children. The nested call keeps scanning to
					// the end of the stream, so a false result leaves the position there and ends
					// this loop too.
					if (FindPositions(br.BaseStream.Position))
						return true;
				}
				else if (recordType != (ushort)MsoRecords.ClientAnchor)
				{
					br.ReadBytes(len);
				}
			}

			if (recordType == (ushort)MsoRecords.ClientAnchor)
			{
				// Skips 2 bytes after the header, then steps 4 bytes per field, where each field
				// is a 2-byte index followed by a 2-byte offset. Example: if the header ends at
				// 100, the first column is at 102, the first row at 106, the last column at 110
				// and the last row at 114.
				firstColumnPosition = (int)(br.BaseStream.Position+2);
				firstRowPosition = (int)firstColumnPosition + 4;
				lastColumnPosition = (int)firstRowPosition + 4;
				lastRowPosition = (int)lastColumnPosition + 4;
				return true;
			}
			else return false;
		}

		private bool IsContainer(ushort id)
		{
			return Array.IndexOf(containers, id) != -1;
		}

		enum MsoRecords : ushort 
		{
			ClientAnchor = 0xF010
		}

		public ushort FirstRow
		{
			get
			{
				br.BaseStream.Position = firstRowPosition;
				return br.ReadUInt16();
			}
			set
			{
				bw.BaseStream.Position = firstRowPosition;
				bw.Write(value);
			}
		}

		public ushort LastRow
		{
			get
			{
				br.BaseStream.Position = lastRowPosition;
				return br.ReadUInt16();
			}
			set
			{
				bw.BaseStream.Position = lastRowPosition;
				bw.Write(value);
			}
		}

		public ushort FirstColumn
		{
			get
			{
				br.BaseStream.Position = firstColumnPosition;
				return br.ReadUInt16();
			}
			set
			{
				bw.BaseStream.Position = firstColumnPosition;
				bw.Write(value);
			}
		}

		public ushort LastColumn
		{
			get
			{
				br.BaseStream.Position = lastColumnPosition;
				return br.ReadUInt16();
			}
			set
			{
				bw.BaseStream.Position = lastColumnPosition;
				bw.Write(value);
			}
		}

		/// <summary>
		/// Each in-cell offset is a signed 16-bit value 2 bytes past its index. With the first row
		/// at 106, this offset is at 108.
		/// </summary>
		public short TopInCell
		{
			get
			{
				br.BaseStream.Position = firstRowPosition+2;
				return br.ReadInt16();
			}
			set
			{
				bw.BaseStream.Position = firstRowPosition + 2;
				bw.Write(value);
			}
		}

		public short LeftInCell
		{
			get
			{
				br.BaseStream.Position = firstColumnPosition+2;
				return br.ReadInt16();
			}
			set
			{
				bw.BaseStream.Position = firstColumnPosition + 2;
				bw.Write(value);
			}
		}

		public short BottomInCell
		{
			get
			{
				br.BaseStream.Position = lastRowPosition+2;
				return br.ReadInt16();
			}
			set
			{
				bw.BaseStream.Position = lastRowPosition + 2;
				bw.Write(value);
			}
		}

		public short RightInCell
		{
			get
			{
				br.BaseStream.Position = lastColumnPosition+2;
				return br.ReadInt16();
			}
			set
			{
				bw.BaseStream.Position = lastColumnPosition + 2;
				bw.Write(value);
			}
		}

		public bool IsValid { get { return _valid; } }
	}
}
