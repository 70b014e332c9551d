/*
 * Holds a workbook's protection settings: a protector name, a write password, an open password and
 * a read-only recommendation. Unset text properties read back as an empty string, and two setters
 * reject over-long values.
 */
using System.ComponentModel;

namespace GrapeCity.SpreadBuilder
{
	public class DDSecurity
	{
		private string _writePassword;

		private string _password;

		private string _protectedBy;

		private bool _readOnlyRecommended;

		[DefaultValue("")]
		public string ProtectedBy
		{
			get
			{
				return _protectedBy ?? string.Empty;
			}
			set
			{
				// Null is accepted and later reads back as empty. A 52-character name passes, but
				// 53 characters throw.
				if (value != null && value.Length > 52)
				{
					throw new System.ArgumentOutOfRangeException("ProtectedBy", string.Format(Resources.LocalizedText51, "ProtectedBy", 52));
				}
				_protectedBy = value;
			}
		}

		[DefaultValue("")]
		[PasswordPropertyText(true)]
		public string WritePassword
		{
			get
			{
				return _writePassword ?? string.Empty;
			}
			set
			{
				// The limit here is 15 characters, so a 16-character password throws.
				if (value != null && value.Length > 15)
				{
					throw new System.ArgumentOutOfRangeException("WritePassword", string.Format(Resources.LocalizedText51, "WritePassword", 15));
				}
				_writePassword = value;
			}
		}

		[PasswordPropertyText(true)]
		[DefaultValue("")]
		public string Password
		{
			get
			{
				return _password ?? string.Empty;
			}
			set
			{
				// Unlike WritePassword, this value has no length check.
				_password = value;
			}
		}

		[DefaultValue(false)]
		public bool ReadOnlyRecommended
		{
			get
			{
				return _readOnlyRecommended;
			}
			set
			{
				_readOnlyRecommended = value;
			}
		}

		/// <summary>
		/// Because the constructor is internal, only code in this assembly can create instances.
		/// </summary>
		internal DDSecurity()
		{
		}
	}
}
