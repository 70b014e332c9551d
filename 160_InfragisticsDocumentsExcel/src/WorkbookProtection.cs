using System;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents a protection option for the Spreadsheet.
	/// </summary>
	public class WorkbookProtection
	{
		#region Private Members

		private Workbook _workbook;
		private bool _allowEditStructure = true;
		private bool _allowEditWindows = true;
		internal readonly WorkbookPasswordInfo PasswordInfo;

		#endregion Private Members

		#region Constructor

		internal WorkbookProtection(Workbook workbook)
		{ 
			_workbook = workbook;
			// PasswordInfo is given OnIsProtectedChanged as its callback, so resetting the flags
			// and notifying the workbook happen in one place.
			this.PasswordInfo = new WorkbookPasswordInfo(this.OnIsProtectedChanged);
		}

		#endregion Constructor

		#region Public Properties
		
		/// <summary>
		/// Gets a boolean value indicating if the user is allowed to add, delete, hide, unhide, and rename worksheets.
		/// </summary>
		public bool AllowEditStructure
		{
			get { return _allowEditStructure; }
			internal set { _allowEditStructure = value; }
		}

		/// <summary>
		/// Gets a boolean value indicating if the Excel window is protected when the workbook is opened.
		/// </summary>
		public bool AllowEditWindows
		{
			get { return _allowEditWindows; }
			internal set { _allowEditWindows = value; }
		}

		#endregion Public Properties

		#region Methods

		#region Protect

		/// <summary>
		/// Protects workbook
		/// </summary>
		/// <param name="password">The password</param>
		/// <param name="allowEditStructure">Indicates whether user is allowed to add, delete, hide, unhide and rename worksheets</param>
		/// <param name="allowEditWindows">Indicates whether windows of the workbook should be protected</param>
		internal void Protect(Object password, Boolean allowEditStructure = false, Boolean allowEditWindows = true)
		{
			// Calling this on an already protected workbook does nothing, so the current flags and
			// password are kept.
			if (!this.PasswordInfo.IsProtected)
			{
				this.AllowEditStructure = allowEditStructure;
				this.AllowEditWindows = allowEditWindows;

				// With both structure and windows editable there is nothing to guard, so the
				// password state is cleared instead of set.
				if (!this.AllowEditStructure || !this.AllowEditWindows) // if structure or windows should be protected
					this.PasswordInfo.Protect(password);
				else
					this.PasswordInfo.Unprotect();
			}
		} 
		#endregion Protect

		private void OnIsProtectedChanged()
		{
			// Lifting protection restores both permissions to true, their unprotected defaults.
			// This runs before the workbook is notified, so the workbook sees the reset values.
			if (!this.PasswordInfo.IsProtected)
			{
				this.AllowEditStructure = true;
				this.AllowEditWindows = true;
			}

			_workbook.OnIsProtectedChanged();
		}

		#endregion Methods
	}
}
