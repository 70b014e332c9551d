/*
 * Wraps one key-encryptor entry. The uri attribute is read as a token string into Uri, and a
 * single password-based encryptor is read from the encryptedKey element, in its own namespace,
 * into Any.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
	[Serializable]
	[XmlType("keyEncryptor", Namespace = "http://schemas.microsoft.com/office/2006/encryption")]
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CT_KeyEncryptor
	{
		private CT_PasswordKeyEncryptor any;

		private string uri;

		[XmlElement("encryptedKey", Namespace = "http://schemas.microsoft.com/office/2006/keyEncryptor/password")]
		public CT_PasswordKeyEncryptor Any
		{
			get
			{
				return any;
			}
			set
			{
				any = value;
			}
		}

		[XmlAttribute("uri", DataType = "token")]
		public string Uri
		{
			get
			{
				return uri;
			}
			set
			{
				uri = value;
			}
		}
	}
}
