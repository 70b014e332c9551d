/*
 * Maps the key-data element's attributes onto plain fields: four unsigned sizes, three algorithm
 * names and a base64 salt. XmlSerializer fills and reads these properties directly, and nothing
 * here checks that the sizes agree with the named algorithms or with the salt's length.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
	[Serializable]
	[XmlType(Namespace = "http://schemas.microsoft.com/office/2006/encryption")]
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CT_KeyData
	{
		/// <summary>
		/// The four uint fields have no default value or Specified companion, so each is always
		/// written, even when it is zero, and a negative number in the XML fails to parse.
		/// </summary>
		private uint saltSize;

		private uint blockSize;

		private uint keyBits;

		private uint hashSize;

		private string cipherAlgorithm;

		private string cipherChaining;

		private string hashAlgorithm;

		/// <summary>
		/// A null salt leaves the saltValue attribute out of the output.
		/// </summary>
		private byte[] saltValue;

		[XmlAttribute("saltSize")]
		public uint SaltSize
		{
			get
			{
				return saltSize;
			}
			set
			{
				saltSize = value;
			}
		}

		[XmlAttribute("blockSize")]
		public uint BlockSize
		{
			get
			{
				return blockSize;
			}
			set
			{
				blockSize = value;
			}
		}

		[XmlAttribute("keyBits")]
		public uint KeyBits
		{
			get
			{
				return keyBits;
			}
			set
			{
				keyBits = value;
			}
		}

		[XmlAttribute("hashSize")]
		public uint HashSize
		{
			get
			{
				return hashSize;
			}
			set
			{
				hashSize = value;
			}
		}

		[XmlAttribute("cipherAlgorithm")]
		public string CipherAlgorithm
		{
			get
			{
				return cipherAlgorithm;
			}
			set
			{
				cipherAlgorithm = value;
			}
		}

		[XmlAttribute("cipherChaining")]
		public string CipherChaining
		{
			get
			{
				return cipherChaining;
			}
			set
			{
				cipherChaining = value;
			}
		}

		[XmlAttribute("hashAlgorithm")]
		public string HashAlgorithm
		{
			get
			{
				return hashAlgorithm;
			}
			set
			{
				hashAlgorithm = value;
			}
		}

		[XmlAttribute("saltValue", DataType = "base64Binary")]
		public byte[] SaltValue
		{
			get
			{
				return saltValue;
			}
			set
			{
				saltValue = value;
			}
		}
	}
}
