/*
 * Acts as the root that XmlSerializer maps to the encryption element. It ties together one
 * key-data element, a list of key encryptors and a data-integrity element, and only stores the
 * parsed objects.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
	[Serializable]
	[XmlRoot("encryption", Namespace = "http://schemas.microsoft.com/office/2006/encryption")]
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CT_Encryption
	{
		private CT_KeyData keyData;

		private CT_KeyEncryptor[] keyEncryptors;

		private CT_DataIntegrity dataIntegrity;

		[XmlElement("keyData", IsNullable = false, Type = typeof(CT_KeyData))]
		public CT_KeyData KeyData
		{
			get
			{
				return keyData;
			}
			set
			{
				keyData = value;
			}
		}

		/// <summary>
		/// IsNullable is true here, so a null DataIntegrity is written as an element marked nil
		/// rather than left out, unlike a null KeyData, which is omitted.
		/// </summary>
		[XmlElement("dataIntegrity", IsNullable = true, Type = typeof(CT_DataIntegrity))]
		public CT_DataIntegrity DataIntegrity
		{
			get
			{
				return dataIntegrity;
			}
			set
			{
				dataIntegrity = value;
			}
		}

		[XmlArray("keyEncryptors")]
		public CT_KeyEncryptor[] KeyEncryptors
		{
			get
			{
				return keyEncryptors;
			}
			set
			{
				keyEncryptors = value;
			}
		}
	}
}
