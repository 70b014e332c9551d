/*
 * Names the two symmetric cipher choices: Rijndael and Triple DES.
 */
using System.Security.Cryptography;

namespace GrapeCity.QuaveRen.Data
{
	internal enum CryptoMode
	{
		Rijndael,
		TripleDes
	}
}
