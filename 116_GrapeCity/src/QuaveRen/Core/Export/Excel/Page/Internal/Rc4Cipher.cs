using System;
using System.Security.Cryptography;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	//The RC4 class encapsulate RC4 algorithm
	internal sealed class Rc4Cipher
	{
		/// <summary>
		/// The state persists between calls and is shared by TransformByte and TransformBytes, so
		/// the output depends on every byte processed since SetKey.
		/// </summary>
		byte[] sBox = new byte[S_BOX_LENGTH];	// S-box
		int indexI = 0;			// Index 
		int indexJ = 0;			// Index 
		const int S_BOX_LENGTH = 256;		// S-box size

		//--- Key scheduling algorithm
		internal void SetKey(byte[] key)
		{
			// Resetting both indices makes each key start a fresh keystream.
			indexI = 0;
			indexJ = 0;
			byte[] keyBox = new byte[S_BOX_LENGTH];

			//--- Init S_Box with 0--/ and key into relative byte
			int num = key.Length;

			int i;
			for (i = 0; i < S_BOX_LENGTH; i++ )
			{
				sBox[i]	= (byte)i;
				// The key is repeated cyclically; an empty key makes i % num throw
				// DivideByZeroException.
				keyBox[i]	= key[i % num];
			}
			//--- Perm bytes in key into the S-Box
			int j = 0;
			for (i = 0; i < S_BOX_LENGTH; i++)
			{
				j = (byte)(j + sBox[i] + keyBox[i]) & 0xFF;
				byte temp = sBox[i];
				sBox[i] = sBox[j];
				sBox[j] = temp;
			}
		}

		//--- A byte proccess
		//--- proc is the same to code
		internal byte TransformByte(byte b)
		{
			// This XORs with the keystream, so encrypting and decrypting are the same operation.
			indexI = (indexI + 1) & 0xFF;
			indexJ = (indexJ + sBox[indexI]) & 0xFF;
			byte temp = sBox[indexI];
			sBox[indexI] = sBox[indexJ];
			sBox[indexJ] = temp;
			int n = (sBox[indexI] + sBox[indexJ]) & 0xFF;
			return (byte)(b ^ sBox[n]);
		}

		//--- Source proccess
		internal byte[] TransformBytes(byte[] toProc)
		{
			// Null or empty input returns null and leaves the keystream where it was.
			if ((toProc == null) || (toProc.Length == 0))
				return null;
			byte[] result = new byte[toProc.Length];
			for (int q = 0; q < toProc.Length; q++)
			{
				indexI = (indexI + 1) & 0xFF;
				indexJ = (indexJ + sBox[indexI]) & 0xFF;
				byte temp = sBox[indexI];
				sBox[indexI] = sBox[indexJ];
				sBox[indexJ] = temp;
				int n = (sBox[indexI] + sBox[indexJ]) & 0xFF;
				result[q] = (byte)(toProc[q] ^ sBox[n]);
			}
			return result;
		}
	}
}
