/*
 * Computes the standard Adler-32 checksum over buffer[index..index+length), continuing from a
 * running value. s1 sums the bytes and s2 sums the successive s1 values, both reduced modulo
 * 65521.
 */
namespace DataDynamics.ZLib
{
    #region using directives


    #endregion

    internal class Adler32
	{
		#region Methods

		private const int BASE = 65521; 
		private const int NMAX = 5552;
    
		internal long Calculate(long adler, byte[] buffer, int index, int length)
		{
			// A null buffer returns 1, the Adler-32 starting value, whatever adler was passed.
			if (buffer == null)return 1L;
            
			long s1 = adler & 0xffff;
			long s2 = (adler >> 16) & 0xffff;
	
			while (length > 0)
			{
				// Bytes are taken in chunks of at most NMAX, zlib's bound for summing before a
				// reduction, and the modulo is applied once per chunk.
				int k = length < NMAX ? length : NMAX;
				length -= k;
				while (k >= 16) 
				{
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
						s1 += buffer[index++] & 0xff; 
						s2 += s1;
					} 
					while (--k != 0);
				}

				s1 %= BASE;
				s2 %= BASE;
			}
			
			// Example: starting from 1, "abc" gives s1 = 295 and s2 = 589, so the result is
			// 0x024D0127.
			return (s2 << 16) | s1;
		}
		#endregion
	}
}
