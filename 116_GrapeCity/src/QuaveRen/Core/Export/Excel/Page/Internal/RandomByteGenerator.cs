/*
 * Returns a new array of the requested length filled by a cryptographic random generator, which is
 * disposed after use.
 */
using System.Security.Cryptography;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	static class RandomByteGenerator
	{
		internal static byte[] GenerateRandomBytes(int arrayLen)
		{
			byte[] temp = new byte[arrayLen]; 
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
				rng.GetBytes(temp);
			return temp;
		}
	}
}
