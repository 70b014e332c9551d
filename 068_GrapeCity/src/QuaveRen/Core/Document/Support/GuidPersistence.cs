/*
 * Reads and writes a Guid as its raw 16 bytes; Guid(byte[]) reverses ToByteArray, so a written
 * value reads back unchanged.
 */
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal class GuidPersistence
	{
		public static System.Guid ReadGuid(BinaryReader binaryReader)
		{
			byte[] bytes = binaryReader.ReadBytes(16);
			return new System.Guid(bytes);
		}

		public static void WriteGuid(BinaryWriter binaryWriter, System.Guid aDescriminator)
		{
			binaryWriter.Write(aDescriminator.ToByteArray());
		}
	}
}
