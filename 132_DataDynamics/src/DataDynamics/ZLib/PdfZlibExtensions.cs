/*
 * Compresses a byte array by wrapping it in a MemoryStream and returning the result of that
 * stream's Compress extension as an array.
 */
namespace DataDynamics.ZLib
{
	using System.IO;
	using GrapeCity.QuaveRen.Core.Document.JaldaFen.ZLib;

	internal static class PdfZlibExtensions
	{
		internal static byte[] Compress(this byte[] data)
		{
			var stream = new MemoryStream(data);
			return stream.Compress().ToArray();
		}
	}
}
