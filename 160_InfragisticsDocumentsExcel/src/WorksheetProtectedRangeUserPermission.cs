/*
 * Immutable pair of an account name and a flag denying that account edit rights, used to build and
 * read a protected range's access list.
 */
namespace Infragistics.Documents.Excel {
	public struct WorksheetProtectedRangeUserPermission {
		readonly bool			_denyEdit;
		readonly string			_accountName;

		public WorksheetProtectedRangeUserPermission(string accountName, bool denyEdit) {
			_accountName = accountName;
			_denyEdit = denyEdit;
		}

		public bool DenyEdit {
			get { return _denyEdit ; }
		}

		public string AccountName {
			get { return _accountName ; }
		}
	}
}
