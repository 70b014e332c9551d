/*
 * Holds the attributes of the password encryptedKey element: the same sizes, algorithm names and
 * salt as CT_KeyData, plus a spin count and three encrypted byte arrays. It is a plain data
 * carrier for XmlSerializer with no hashing, decryption or length checks, so whatever reads the
 * object sees the values exactly as parsed.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
	[Serializable]
	[XmlType(Namespace = "http://schemas.microsoft.com/office/2006/keyEncryptor/password")]
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CT_PasswordKeyEncryptor
	{
		/// <summary>
		/// Like the other uint fields, saltSize is always serialized, zero included, because no
		/// Specified flag or default value suppresses it.
		/// </summary>
		private uint saltSize;

		private uint blockSize;

		private uint keyBits;

		private uint hashSize;

		private string cipherAlgorithm;

		private string cipherChaining;

		private string hashAlgorithm;

		private byte[] saltValue;

		/// <summary>
		/// spinCount is unsigned, so it holds counts up to uint.MaxValue, and a negative number in
		/// the XML makes parsing fail rather than wrapping.
		/// </summary>
		private uint spinCount;

		/// <summary>
		/// The three encrypted byte arrays travel as base64 attributes. A null array omits its
		/// attribute, and an empty one is written as an empty string.
		/// </summary>
		private byte[] encryptedVerifierHashInput;

		private byte[] encryptedVerifierHashValue;

		private byte[] encryptedKeyValue;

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

		[XmlAttribute("spinCount")]
		public uint SpinCount
		{
			get
			{
				return spinCount;
			}
			set
			{
				spinCount = value;
			}
		}

		[XmlAttribute("encryptedVerifierHashInput", DataType = "base64Binary")]
		public byte[] EncryptedVerifierHashInput
		{
			get
			{
				return encryptedVerifierHashInput;
			}
			set
			{
				encryptedVerifierHashInput = value;
			}
		}

		[XmlAttribute("encryptedVerifierHashValue", DataType = "base64Binary")]
		public byte[] EncryptedVerifierHashValue
		{
			get
			{
				return encryptedVerifierHashValue;
			}
			set
			{
				encryptedVerifierHashValue = value;
			}
		}

		[XmlAttribute("encryptedKeyValue", DataType = "base64Binary")]
		public byte[] EncryptedKeyValue
		{
			get
			{
				return encryptedKeyValue;
			}
			set
			{
				encryptedKeyValue = value;
			}
		}
	}
}
