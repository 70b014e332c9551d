using System.IO;

namespace GrapeCity.QuaveRen.ArsClient
{
	/// <summary>
	/// Provides stream copying for frameworks below .NET 4.
	/// </summary>
	internal static class StreamExtension
	{
		/// <summary>
		/// Uses a 16 KB buffer and copies until Read returns 0, without closing either stream.
		/// </summary>
		public static void CopyTo(this Stream input, Stream output)
		{
			var buffer = new byte[16 * 1024];
			int read;
			while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
				output.Write(buffer, 0, read);
		}
	}
}
