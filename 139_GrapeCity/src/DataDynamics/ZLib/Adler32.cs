/*
 * Computes the Adler-32 checksum used by zlib, continuing from a previous value so data can be
 * checked in pieces. Two running sums are unpacked from adler, fed each byte, reduced modulo BASE
 * after each block of at most NMAX bytes, and packed back as s2 << 16 | s1.
 */
namespace DataDynamics.ZLib
{
	internal class Adler32
	{
		//largest prime smaller than 65536
		private const int BASE = 65521;

		//NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1
		private const int NMAX = 5552;

		/// <summary>
		/// Calculates adler32 checksum for a byte buffer
		/// </summary>
		internal long Calculate(long adler, byte[] buffer, int index, int length)
		{
			// A null buffer returns 1, the starting Adler-32 value, instead of throwing.
			if (buffer == null)
				return 1L;

            long s1 = adler & 0xffff;
			long s2 = (adler >> 16) & 0xffff;
			int k;

			while(length > 0)
			{
				// Blocks of at most NMAX bytes keep the sums within range before reduction; e.g. a
				// length of 6000 runs a 5552-byte block, then a 448-byte one.
				k = length < NMAX?length:NMAX;
				length -= k;
				while(k >= 16)
				{
					//16 sums unrolled
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					s1 += buffer[index++] & 0xff; s2 += s1;
					k -= 16;
				}
				if (k != 0)
				{
					do
					{
						s1 += buffer[index++] & 0xff; s2 += s1;
					}
					while(--k != 0);
				}

				s1 %= BASE;
				s2 %= BASE;
			}
            return (s2 << 16) | s1;
		}
	}
}
