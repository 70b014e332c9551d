/*
 * Skips a record it cannot interpret: first the payload after its length, then, if a Begin record
 * follows, every record up to the matching End. It recurses so nested Begin/End pairs close
 * correctly. Without a Begin, it rewinds the two bytes it peeked.
 */
using System.Xml.Serialization;
using System.IO;
namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	internal class UnknownBlock
	{
		public static void Read(BinaryReader br)
		{
			ReadBlockHeader(br);
			ReadBlockContents(br);
		}

		private static void ReadBlockContents(BinaryReader br)
		{
			RecordId rId = (RecordId)br.ReadUInt16();
			if(rId == RecordId.Begin)
			{
				ushort len = br.ReadUInt16();
				while(rId != RecordId.End)
				{
					rId = (RecordId)br.ReadUInt16();
					if(rId == RecordId.Begin)
					{
						ushort len1 = br.ReadUInt16();
						br.ReadBytes(len1);
						br.BaseStream.Position -= 4 + len1;
						ReadBlockContents(br);
					}
					else
					{
						ushort len1 = br.ReadUInt16();
						br.ReadBytes(len1);
					}
				}
			}
			else
			{
				br.BaseStream.Position -= 2;
			}
		}

		private static void ReadBlockHeader(BinaryReader br)
		{
			ushort len = br.ReadUInt16();
			br.ReadBytes(len);
		}
	}
}
