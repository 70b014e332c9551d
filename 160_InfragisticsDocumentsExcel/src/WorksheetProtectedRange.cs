/*
 * Describes a named set of worksheet regions that may be edited under protection, with an optional
 * password and a Windows security descriptor that lists which accounts may or may not edit them.
 * Password checks are handed to a WorkbookPasswordInfo instance, while this class keeps its own
 * IsProtected flag, which the Unprotect methods clear. The descriptor can be set from SDDL text,
 * from binary or SDDL while loading, or from a list of user permissions. It is read back as SDDL,
 * as binary, or as a permission array whose account names come from translating SIDs. The title
 * must be unique among the owning worksheet's allowed edit ranges.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using Infragistics.Shared;
using System.Security;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Core.MsoCrypto;
using System.Text;
using Infragistics.Documents.Excel.Serialization.Xlsx;

namespace Infragistics.Documents.Excel {
	public class WorksheetProtectedRange {
		#region Member Variables

		GenericSecurityDescriptor	_securityDescriptor;
		byte[]			    _roundTripSecurityDescriptorBinary;
		string				_roundTripSecurityDescriptorString;

		Worksheet			_worksheet;

		bool					_isProtected;
		string					_title;
		
		WorksheetProtectedRangeRegionCollection	_ranges;

		internal readonly	WorkbookPasswordInfo	PasswordInfo;
		#endregion // Member Variables



		#region Constructors
		/// <summary>
		/// Both password constructors first set the title through the title constructor and then
		/// store the password; neither one sets IsProtected.
		/// </summary>
		public WorksheetProtectedRange(string name, string password)
			: this(name) {
                    SetPassword(password);
		}

		public WorksheetProtectedRange(string name, System.Security.SecureString password)
			: this(name) {
                    SetPassword(password);
                }
        #endregion // Constructors



		#region Public Properties

        /// <summary>
        /// The getter renders every descriptor section as SDDL. The setter clears the descriptor on
        /// null or empty text and otherwise parses the text as SDDL.
        /// </summary>
        public string SecurityDescriptor
        {
            get 
            {
                if (_securityDescriptor != null)
                    return _securityDescriptor.GetSddlForm(AccessControlSections.All);

                return null;
            }
            set 
            {
                if (string.IsNullOrEmpty(value))
                {
                    _securityDescriptor = null;
                }
                else
                {
                    _securityDescriptor = new RawSecurityDescriptor(value);
                }
            }
        }
        /// <summary>
        /// Builds one permission per discretionary ACE, in ACL order. The SID comes from a
        /// CommonAce, or otherwise from the ACE's binary form; if that parse throws, the slot keeps
        /// its default value, a null account name with DenyEdit false.
        /// </summary>
        internal WorksheetProtectedRangeUserPermission[] GetPermissions()
        {
            if (string.IsNullOrEmpty(this.SecurityDescriptor))
                return new WorksheetProtectedRangeUserPermission[0];

            RawSecurityDescriptor sdd = new RawSecurityDescriptor(this.SecurityDescriptor);

            WorksheetProtectedRangeUserPermission[] permissions = new WorksheetProtectedRangeUserPermission[sdd.DiscretionaryAcl.Count];

            for (int i = 0; i < permissions.Length; i++) {
                GenericAce aceEntry = sdd.DiscretionaryAcl[i];
                SecurityIdentifier securityIdentifier = null;

                if (aceEntry is CommonAce)
                    securityIdentifier = ((CommonAce)aceEntry).SecurityIdentifier;

                if (securityIdentifier == null) {
                    try {
                        byte[] buffer = new byte[aceEntry.BinaryLength];
                        aceEntry.GetBinaryForm(buffer, 0);
                        securityIdentifier = new SecurityIdentifier(buffer, 0);
                    }
                    catch {
                        continue;
                    }

                }

                IdentityReference userAccountAsIdentityReference = securityIdentifier.Translate(typeof(NTAccount));
                // Any ACE type other than AccessAllowed gives DenyEdit true.
                bool allowEdit = aceEntry.AceType == AceType.AccessAllowed;

                permissions[i] = new WorksheetProtectedRangeUserPermission(userAccountAsIdentityReference.Value, !allowEdit);
            }

            return permissions;
        }
		internal byte[] GetSecurityDescriptorAsBinaryForm() {
            byte[] securityDescriptorBinaryForm = null;
            if (_securityDescriptor != null)
            {
                securityDescriptorBinaryForm = new byte[this._securityDescriptor.BinaryLength];
                this._securityDescriptor.GetBinaryForm(securityDescriptorBinaryForm, 0);
            }
            return securityDescriptorBinaryForm;
		}
		internal string GetSecurityDescriptorAsSddlForm() {
            string securityDescriptorSddlForm = null;
            if (_securityDescriptor != null)
            {
                securityDescriptorSddlForm = this._securityDescriptor.GetSddlForm(AccessControlSections.All);
            }
            return securityDescriptorSddlForm;
		}
		/// <summary>
		/// Loading sets the descriptor directly from binary or SDDL, without the null-or-empty
		/// check that the SecurityDescriptor setter makes.
		/// </summary>
		internal void InitializeSecurityDescriptor(byte[] binaryForm) {
			this._securityDescriptor = new RawSecurityDescriptor(binaryForm, 0);
		}
		internal void InitializeSecurityDescriptor(string sddlForm) {
			this._securityDescriptor = new RawSecurityDescriptor(sddlForm);
		}
		/// <summary>
		/// Replaces the descriptor with one whose discretionary ACL holds one CommonAce per
		/// permission, in the given order, with access mask 1 and no flags. DenyEdit chooses a deny
		/// ACE, otherwise an allow ACE. Each account name is translated to a SID, so a name that
		/// cannot be mapped makes the call throw.
		/// </summary>
		public void SetSecurityDescriptor(params WorksheetProtectedRangeUserPermission[] permissions) {
			if (permissions == null)
				throw new ArgumentNullException("permissions");

			RawAcl discretionaryAcl		= new RawAcl(0, permissions.Length);
			for (int i = 0; i < permissions.Length; i++) {
				WorksheetProtectedRangeUserPermission permission  = permissions[i];
				NTAccount userAccount		= new NTAccount(permission.AccountName);
				SecurityIdentifier securityIdentifier = (SecurityIdentifier)userAccount.Translate(typeof(SecurityIdentifier));

				AceQualifier qualifier		= permission.DenyEdit ? AceQualifier.AccessDenied : AceQualifier.AccessAllowed;
				CommonAce commonAceEntry	= new CommonAce(AceFlags.None, qualifier, 1, securityIdentifier, false, null);

				discretionaryAcl.InsertAce(i, commonAceEntry);
			}

			// The same fixed SID serves as both owner and group of the self-relative descriptor.
			SecurityIdentifier permissionMatchIdentifier	= new SecurityIdentifier("S-1-1-0");
			RawSecurityDescriptor rawSecDescripter			= new RawSecurityDescriptor(
				ControlFlags.DiscretionaryAclPresent | ControlFlags.SelfRelative,
				permissionMatchIdentifier, permissionMatchIdentifier,
				null, discretionaryAcl);

			this._securityDescriptor = rawSecDescripter;
		}

		public void SetPassword(string password) {
			PasswordInfo.SetPassword(password);
		}

		public void SetPassword(System.Security.SecureString password) {
			PasswordInfo.SetPassword(password);
		}

		/// <summary>
		/// Clears IsProtected when there is no password or the given password validates. A wrong
		/// password leaves the range protected without throwing.
		/// </summary>
		public void Unprotect(string password) {
			if (!PasswordInfo.HasPassword || PasswordInfo.ValidatePassword(password))
				IsProtected = false;
		}

		public void Unprotect(System.Security.SecureString password) {
			if (!PasswordInfo.HasPassword || PasswordInfo.ValidatePassword(password))
				IsProtected = false;
		}
		#endregion // Public Properties
		
		#region Constructor
		/// <summary>
		/// The title is assigned before Worksheet is set, so the duplicate-title check does not run
		/// here. The password info gets no change callback.
		/// </summary>
		public WorksheetProtectedRange(string title) {
			this.Title				= title;
			this._ranges			= new WorksheetProtectedRangeRegionCollection(this);
			this.PasswordInfo		= new WorkbookPasswordInfo();
		}
		#endregion // Constructor

		#region Public Properties

		public bool HasPassword {
			get { return PasswordInfo.HasPassword; }
		}

		public bool IsProtected {
			get { return _isProtected; }
			internal set { _isProtected = value; }
		}

		public ICollection<WorksheetRegion> Ranges {
			get { return _ranges; }
		}

		public string Title {
			get { return _title; }
			set {
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(Utilities.GetString("LE_ArgumentNullException_WorksheetProtectedRangeTitleCantBeNull"));

				// Setting the current title again returns before the length and duplicate checks.
				// A title longer than 255 characters, or one already used by a different range in
				// the owning worksheet, throws.
				if (value != this._title) {
					if (value.Length > 255)
						throw new ArgumentException(Utilities.GetString("LE_ArgumentException_WorksheetProtectedRangeTitleTooLong"));

					if (this._worksheet != null) {
                        WorksheetProtectedRange existingRange = _worksheet.Protection.AllowedEditRanges.Find(value);
                        if (existingRange != null && existingRange != this)
                        {
						    throw new ArgumentException(Utilities.GetString("LE_ArgumentException_DuplicateWorksheetProtectedRangeTitle", value));
                        }
					}

					this._title = value;
				}
			}
		}

		public Worksheet Worksheet {
			get { return _worksheet; }
			internal set { _worksheet = value; }
		}
		#endregion // Public Properties

		#region Public Methods

		/// <summary>
		/// Without a password, this clears the password info and IsProtected. With a password it
		/// changes nothing and raises no error, so a password overload of Unprotect is needed.
		/// </summary>
		public void Unprotect() {
			if (!PasswordInfo.HasPassword) {
				PasswordInfo.Unprotect();
				IsProtected = false;
			}
		}

		#endregion // Public Methods
	}
}
