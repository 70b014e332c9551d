using System.IO;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>Reads the big-endian (Motorola order) numbers of font files from a stream.</summary>
	internal static class MotReader
	{
		public static uint ReadUlong(Stream stream)
		{
			uint value = 0;
			for (int i = 0; i < 4; i++)
			{
				int b = stream.ReadByte();
				if (b < 0)
					throw new EndOfStreamException();
				value = (value << 8) | (uint)b;
			}
			return value;
		}

		public static int ReadInt(Stream stream)
		{
			return unchecked((int)ReadUlong(stream));
		}
	}
}
