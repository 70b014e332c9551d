/*
 * Holds the two binary attributes of one element in the encryption schema. XmlSerializer turns
 * each byte array into base64 text on write and back into bytes on read, and the class itself
 * computes nothing.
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
	public class CT_DataIntegrity
	{
		private byte[] encryptedHmacKey;

		private byte[] encryptedHmacValue;

		[XmlAttribute("encryptedHmacKey", DataType = "base64Binary")]
		public byte[] EncryptedHmacKey
		{
			get
			{
				return encryptedHmacKey;
			}
			set
			{
				encryptedHmacKey = value;
			}
		}

		[XmlAttribute("encryptedHmacValue", DataType = "base64Binary")]
		public byte[] EncryptedHmacValue
		{
			get
			{
				return encryptedHmacValue;
			}
			set
			{
				encryptedHmacValue = value;
			}
		}
	}
}
