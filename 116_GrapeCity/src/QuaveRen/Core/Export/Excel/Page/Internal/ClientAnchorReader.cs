/*
 * Finds the client anchor record in a byte array of nested Escher records and reads or overwrites
 * its cell positions in place. One MemoryStream over the array is shared by the reader and the
 * writer, so writes change the caller's array. The constructor runs Search from offset 0, and
 * IsValid keeps the result. Each accessor seeks before it reads or writes, so calls can come in
 * any order.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class ClientAnchorReader
	{
		/// <summary>
		/// Record types treated as containers: Search descends into their children instead of
		/// skipping their data.
		/// </summary>
		ushort[] containerTypes = new ushort[] { 0xF002, 0xF003, 0xF004, 0xF005 };

		MemoryStream stream;
		BinaryReader reader;
		BinaryWriter writer;
		int firstRowOffset, lastRowOffset, firstColumnOffset, lastColumnOffset;
		readonly bool isValid;

		public ClientAnchorReader(byte[] shapeData)
		{
			stream = new MemoryStream(shapeData);
			reader = new BinaryReader(stream);
			writer = new BinaryWriter(stream);
			isValid = Search(0);
		}
		/// <summary>
		/// Reads 8-byte headers (a skipped word, the record type and the data length) and skips
		/// each record that is not a container. A nested search runs to the end of the stream, not
		/// just to the end of its container, so a failed one also ends the outer loop. A header cut
		/// short throws EndOfStreamException.
		/// </summary>
		bool Search(long beginPos)
		{
			ushort inst=0;
			int rl=0;
			reader.BaseStream.Position = beginPos;
			while(inst!=(int)MsoRecords.ClientAnchor && reader.BaseStream.Position < reader.BaseStream.Length)
			{
				//verf
				reader.ReadUInt16();
				
				inst = reader.ReadUInt16();
				rl = reader.ReadInt32();

				if(IsContainer(inst))
				{
					if(Search(reader.BaseStream.Position))
						return true;
				}
				else if(inst!=(int)MsoRecords.ClientAnchor)
					reader.ReadBytes(rl);//record data
			}

			if(inst==(int)MsoRecords.ClientAnchor)
			{
				// Position is just past the anchor header. The code skips 2 bytes, then reads four
				// 4-byte pairs, each a ushort index followed by a short in-cell offset. For
				// example, a header ending at 20 puts the first column at 22, the first row at 26,
				// the last column at 30 and the last row at 34.
				firstColumnOffset = (int)reader.BaseStream.Position + 2;
				firstRowOffset = firstColumnOffset + 4;
				lastColumnOffset = firstRowOffset + 4;
				lastRowOffset = lastColumnOffset + 4;
				return true;
			}

			return false;
		}

		bool IsContainer(ushort recordType)
		{
			if(Array.IndexOf(containerTypes,recordType)!=-1)
				return true;
			return false;
		}

		public ushort FirstRow
		{
			set
			{
				writer.BaseStream.Position = firstRowOffset;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = firstRowOffset;
				return reader.ReadUInt16();
			}
		}

		public ushort LastRow
		{
			set
			{
				writer.BaseStream.Position = lastRowOffset;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = lastRowOffset;
				return reader.ReadUInt16();
			}
		}

		public ushort FirstColumn
		{
			set
			{
				writer.BaseStream.Position = firstColumnOffset;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = firstColumnOffset;
				return reader.ReadUInt16();
			}
		}

		public ushort LastColumn
		{
			set
			{
				writer.BaseStream.Position = lastColumnOffset;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = lastColumnOffset;
				return reader.ReadUInt16();
			}
		}

		public short TopInCell
		{
			set
			{
				writer.BaseStream.Position = firstRowOffset + 2;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = firstRowOffset + 2;
				return reader.ReadInt16();
			}
		}

		public short LeftInCell
		{
			set
			{
				writer.BaseStream.Position = firstColumnOffset + 2;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = firstColumnOffset + 2;
				return reader.ReadInt16();
			}
		}

		public short BottomInCell
		{
			set
			{
				writer.BaseStream.Position = lastRowOffset + 2;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = lastRowOffset + 2;
				return reader.ReadInt16();
			}
		}

		public short RightInCell
		{
			set
			{
				writer.BaseStream.Position = lastColumnOffset + 2;
				writer.Write(value);
			}
			get
			{
				reader.BaseStream.Position = lastColumnOffset + 2;
				return reader.ReadInt16();
			}
		}

		/// <summary>
		/// When this is false the offsets stay 0, so the accessors address the start of the array.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return isValid;
			}
		}

		enum MsoRecords : ushort
		{
			//Defined under Escher group records
			ClientAnchor = 0xF010,
		}
	}
}
