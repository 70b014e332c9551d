using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
	/// <summary>
	/// XlsSecurity class represents Security props of the document.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class XlsSecurity
	{
		private string _writePassword;
		private string _password;
		private string _protectedBy;
		private bool _readOnlyRecommended;

		/// <summary>
		/// Setting through the properties means the length limits also apply here, so an over-long
		/// password throws from the constructor.
		/// </summary>
		internal XlsSecurity(string writePassword, string password, bool readOnlyRecommended)
		{
			this.WritePassword = writePassword;
			this.Password = password;
			this.ReadOnlyRecommended = readOnlyRecommended;
		}

		internal XlsSecurity() : this(string.Empty, string.Empty, false)
		{
		}

		/// <summary>
		/// Indicates the company/owner/creator who protected the workbook.
		/// The value must not be longer than 52 characters.
		/// Default value: string.Empty.
		/// </summary>
		[DefaultValue("")]
		[ResourceManagerDescriptionAttribute("Desc_ProtectedBy")]
		public string ProtectedBy
		{
			// A null value is stored as given but read back as an empty string, so callers never
			// see null.
			get
			{
				if (_protectedBy == null)
				{
					return string.Empty;
				}
				return _protectedBy;
			}
			set
			{
				// Null is accepted and stored; only non-null strings longer than 52 characters are
				// rejected.
				if (value != null && value.Length > 52)
				{
					throw new ArgumentOutOfRangeException("ProtectedBy", string.Format(Resources.Exception_LessThanAndEqual, "ProtectedBy", 52));
				}
				_protectedBy = value;
			}
		}

		/// <summary>
		/// Indicates write protection password.
		/// Default value: string.Empty.
		/// </summary>
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[ResourceManagerDescriptionAttribute("Desc_WritePassword")]
		public string WritePassword
		{
			get { return (_writePassword == null) ? "" : _writePassword; }
			set
			{
				// The write password is limited to 15 characters, while the open password below
				// has no length check.
				if (value != null && value.Length > 15)
				{
					throw new ArgumentOutOfRangeException("WritePassword", string.Format(Resources.Exception_LessThanAndEqual, "WritePassword", 15));
				}
				_writePassword = value;
			}
		}

		/// <summary>
		/// Indicates open password.
		/// Default value: string.Empty.
		/// </summary>
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[ResourceManagerDescriptionAttribute("Desc_OpenPassword")]
		public string Password
		{
			get { return (_password == null) ? string.Empty : _password; }
			// Any length is accepted here, and null reads back as an empty string.
			set { _password = value; }
		}

		/// <summary>
		/// Indicates that read-only is recommended.
		/// Default value: false.
		/// If true, indicates that the file should be opened as read-only recommended;
		/// otherwise no such recommendation is made.
		/// </summary>
		[DefaultValue(false)]
		[ResourceManagerDescriptionAttribute("Desc_ReadOnlyRecommended")]
		public bool ReadOnlyRecommended
		{
			get	{ return _readOnlyRecommended; }
			set	{ _readOnlyRecommended = value; }
		}
	}
}
