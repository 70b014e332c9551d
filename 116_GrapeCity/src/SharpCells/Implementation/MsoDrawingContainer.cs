/*
 * Buffers drawing records in one memory stream and cuts them back out by the offsets recorded
 * between them.
 */
using System.IO;
using System.Collections;

namespace GrapeCity.SharpCells.Implementation
{
	internal class MsoDrawingContainer
	{
		public MsoDrawingContainer()
		{
			
		}

		private MemoryStream memoryStream;

		private BinaryReader br;
		
		private BinaryWriter bw;
		
		private ArrayList positions;

		public void AddPosition(long position)
		{
			positions.Add(position);
		}

		/// <summary>
		/// Must run before AddPosition, Writer or GetRecord, since it creates the stream, writer
		/// and offset list; offset 0 is preset.
		/// </summary>
		public void ResetToWrite()
		{
			memoryStream=new MemoryStream();
			bw=new BinaryWriter(memoryStream);
			positions = new ArrayList();
			positions.Add((long)0);
		}

		public byte[] GetRecord(int index)
		{
			br = new BinaryReader(memoryStream);
			br.BaseStream.Position=(long)positions[index];
			// Record i spans offsets i to i+1: with offsets 0, 10 and 25, record 1 is 15 bytes
			// starting at 10.
			return br.ReadBytes((int)((long) positions [index + 1] - (long) positions [index]));
		}

		public BinaryWriter Writer
		{
			get
			{
				return bw;
			}
		}

	}
}
