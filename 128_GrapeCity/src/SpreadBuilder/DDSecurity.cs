using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// Represents the write protection settings of a DDWorkbook.
	/// </summary>
	public class DDSecurity
	{
		private string _writePassword;
		private string _password;
		private string _protectedBy;
		private bool _readOnlyRecommended;
		internal DDSecurity()
		{
		}
		/// <summary>
		/// Gets or sets the username who password protected the workbook.
		/// </summary>
		[DefaultValue("")]
		public string ProtectedBy
		{
			// Getters never return null, matching the DefaultValue of "" for designers and
			// serializers.
			get {return _protectedBy ?? string.Empty;}
			set 
			{ 
				// Null passes and reads back as empty; only names longer than 52 characters are
				// rejected, and the old value stays when the check fails.
				if(null != value && 52 < value.Length)
                    throw new ArgumentOutOfRangeException(nameof(ProtectedBy),
                        string.Format(Resources.Exception_LessThanAndEqual, nameof(ProtectedBy), 52));
				_protectedBy = value;
			}
		}
		/// <summary>
		/// Gets or sets the write protection password that was given by the user.
		/// Users opening the spreadsheet should use this password to get write permission on the spreadsheet
		/// </summary>
		[PasswordPropertyText(true), DefaultValue("")]
		public string WritePassword
		{
			get {return _writePassword ?? string.Empty;}
			set 
			{ 
				// Null is allowed and reads back as empty; more than 15 characters throws and
				// leaves the stored password unchanged.
				if(null != value && 15 < value.Length)
                    throw new ArgumentOutOfRangeException(nameof(WritePassword),
                        string.Format(Resources.Exception_LessThanAndEqual, nameof(WritePassword), 15));
				_writePassword = value;
			}
		}
		/// <summary>
		/// Gets or sets the attached password, which is required to open the worksheet.
		/// </summary>
		[PasswordPropertyText(true), DefaultValue("")]
		public string Password
		{
			get {return _password ?? string.Empty;}
			// Unlike the other two strings, no length limit is enforced here; null reads back as
			// empty.
			set {_password = value;}
		}
		/// <summary>
		/// Gets or sets the value indicating whether the workbook designer recommends that whenever this workbook is loaded
		/// read-only mode should be used.
		/// </summary>
		[DefaultValue(false)]
		public bool ReadOnlyRecommended
		{
			get {return _readOnlyRecommended;}
			set {_readOnlyRecommended = value;}
		}
	}
}
