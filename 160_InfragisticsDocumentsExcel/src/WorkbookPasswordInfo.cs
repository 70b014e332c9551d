using Infragistics.Documents.Core;
using Infragistics.Documents.Core.MsoCrypto;
using System;
using System.Security;
using System.Text;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Holds the password as either a string or a SecureString, or holds a validator loaded from a
    /// file while the real password is still unknown.
    /// </summary>
    class WorkbookPasswordInfo
    {
		#region Member Variables

		object _password;
		
		ProtectionValidationInfo	_pendingValidationInfo;
		bool						_isProtected;

		Action						_onIsProtectedChanged;

		#endregion // Member Variables

		#region Methods

		internal void SetPassword(string password) {
			// An empty string is stored as null, so HasPassword becomes false.
			if (String.IsNullOrEmpty(password))
				password = null;

			this.SetPasswordImpl(password);
		}
		
		internal void SetPassword(SecureString password) {
			this.SetPasswordImpl(password);
		}

		/// <summary>
		/// Setting an explicit password discards any pending validator, so from then on validation
		/// compares against this password.
		/// </summary>
		void SetPasswordImpl(object password) {
			this.PendingValidationInfo = null;
			this._password = password;
		}

		/// <summary>
		/// Throws InvalidPasswordException when a password exists and does not match. Does nothing
		/// when the object is not protected.
		/// </summary>
		internal void Unprotect(object password) {
			if (this.IsProtected) {
				if (!this.HasPassword) {
					// There is no password, so the protection can be removed directly
					this.Unprotect();
				} else if (password is SecureString ) {
					if (this.ValidatePassword((SecureString)password))
						this.Unprotect();
					else
						throw new InvalidPasswordException();
				} else {
					if (this.ValidatePassword(password as string))
						this.Unprotect();
					else
						throw new InvalidPasswordException();
				}
			}
		}

		internal bool ValidatePassword(string password) {
			return ValidatePasswordImpl(password);
		}

		internal bool ValidatePassword(SecureString password) {
			string passwordString = null;
			if (password != null) {
				passwordString = Encoding.Unicode.GetString(Utilities.ExtractSecureStringUnicode(password, true));
			}
			return ValidatePasswordImpl(passwordString, password);
		}

		private bool ValidatePasswordImpl(string password, SecureString sourceSecureString = null) {
			// While a loaded validator is pending, the candidate is checked against it. On success
			// the candidate becomes the stored password, so later calls compare against the text
			// directly.
			if (this.PendingValidationInfo != null) {
                // Parsing an incorrect value for the password was throwing an exception
                if (password == null || 
					!this.PendingValidationInfo.ValidatePassword(Encoding.Unicode.GetBytes(password)))
					return false;

				// Once we have succeeded at validating the password, we finish using
				// the pending validator and actually apply it to the current object
				if (sourceSecureString != null) {
					this.SetPasswordImpl(sourceSecureString);
				} else {
					this.SetPasswordImpl(password);
				}

				// Return the result of the validation
				return true;
			}

			// Without a validator, the candidate is compared with the stored password decoded as
			// UTF-16; a null candidate fails.
			return this.HasPassword && password == Encoding.Unicode.GetString(this.GetPasswordUnicode());
		}
		#endregion //Methods

		#region Constructor

		internal WorkbookPasswordInfo(Action onIsProtectedChanged = null) {
			_onIsProtectedChanged = onIsProtectedChanged;
		}

		#endregion // Constructor

		#region Properties

		/// <summary>
		/// A pending validator counts as a password even though the plain text is not known.
		/// </summary>
		internal bool HasPassword {
			get {
				if (this.PendingValidationInfo != null)
					return true;
				return _password != null;
			}
		}

		public bool IsProtected {
			get { return _isProtected; }
			private set {
				if (value != _isProtected) {
					_isProtected = value;

					// Notify the listener, if any, that the protected state changed
					if (this._onIsProtectedChanged != null)
						this._onIsProtectedChanged();
				}
			}
		}

		internal ProtectionValidationInfo PendingValidationInfo {
			get { return _pendingValidationInfo; }
			// Assigning a validator marks the object as protected. Assigning again while already
			// protected with no password unprotects it.
			set {
				if (value != _pendingValidationInfo) {
					_pendingValidationInfo = value;

					// Wait to ensure this workbook is considered protected until we have 
					// had a chance to validate the password for it
					if (!_isProtected) {
						this.IsProtected = true;
					} else if (!this.HasPassword) {
						// In this case, the workbook has a IsProtected of true, but no password to keep it
						// protected with.  This would happen if a previously protected workbook was opened
						// with a SecurityInfo that did not have a password.  Because there is no password,
						// the workbook is not considered protected, and thus no password is required to 
						// edit it.
						this.IsProtected = false;
					}
				}
			}
		}

		#endregion // Properties

		#region Internal Methods

		internal byte[] GetPasswordUnicode() {
			return Utilities.GetPasswordUnicode(this._password as string, this._password as SecureString);
		}

		/// <summary>
		/// Uses the hash, salt and spin count from the loaded validator when there is one;
		/// otherwise they are computed from the stored password. Returns false when neither exists.
		/// </summary>
		internal bool GetStrictPasswordValue(out string algorithmName, out byte[] hashValue, out byte[] saltValue, out uint? spinCount) {
			if (this.PendingValidationInfo != null) {
				return this.PendingValidationInfo.GetStrictVerifier(out algorithmName, out hashValue, out saltValue, out spinCount);
			} else {
				byte[] passwordUnicode = this.GetPasswordUnicode();
				if (passwordUnicode != null) {
					uint tempSpinCount;
					hashValue = ProtectionValidationInfo.GetStrictVerifier(passwordUnicode, out algorithmName, out saltValue, out tempSpinCount);
					if (hashValue != null) {
						spinCount = tempSpinCount;
						return true;
					}
				}
			}

			algorithmName = null;
			hashValue = saltValue = null;
			spinCount = null;

			return false;
		}

		internal ushort? GetXorPasswordValue() {
			if (this.PendingValidationInfo != null) {
				return this.PendingValidationInfo.GetXorObfuscationVerifier();
			} else {
				byte[] passwordUnicode = this.GetPasswordUnicode();
				return passwordUnicode != null ? new ushort?(InPlaceXorObfuscationTransform.CreateXorPasswordHashUnciode(passwordUnicode)) : null;
			}
		}

		internal void InitializeIsProtected(bool isProtected) {
			_isProtected = isProtected;
		}

		/// <summary>
		/// Has no effect when already protected, so an existing password is not replaced.
		/// </summary>
		internal void Protect(object password) {
			if (!this.IsProtected) {
				this.SetPassword(password);
				this.PendingValidationInfo = null;
				this.IsProtected = true;
			}
		}

		private void SetPassword(object password) {
			if (password is string)
				this.SetPassword(password as string);
			else
				this.SetPassword(password as SecureString);
		}

		/// <summary>
		/// Clears the pending validator through its field rather than its property, so the
		/// property's protection logic does not run before IsProtected is cleared.
		/// </summary>
		internal void Unprotect() {
			this._password = null;
			this._pendingValidationInfo = null;
			this.IsProtected = false;
		}

		#endregion // Internal Methods
	}
}
