using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The protection settings of a sheet: what may still be done while the sheet is protected,
	/// and the password that lifts the protection.
	/// </summary>
	public abstract class SheetProtection
	{
		private readonly Sheet sheet;
		internal readonly WorkbookPasswordInfo PasswordInfo;

		internal SheetProtection(Sheet sheet)
		{
			this.sheet = sheet;
			this.PasswordInfo = new WorkbookPasswordInfo(this.OnIsProtectedChanged);
		}

		internal Sheet Sheet { get { return this.sheet; } }

		/// <summary>The sheet records the change and raises its property change.</summary>
		private void OnIsProtectedChanged()
		{
			this.sheet.OnIsProtectedChanged();
		}
	}

	/// <summary>
	/// The protection settings of a <see cref="Worksheet"/>. The settings are applied with the
	/// worksheet's Protect methods; a setting left null there keeps its current value.
	/// </summary>
	public class WorksheetProtection : SheetProtection
	{
		[Flags]
		private enum Permissions
		{
			None = 0,
			DeletingColumns = 0x1,
			DeletingRows = 0x2,
			EditObjects = 0x4,
			EditScenarios = 0x8,
			Filtering = 0x10,
			FormattingCells = 0x20,
			FormattingColumns = 0x40,
			FormattingRows = 0x80,
			InsertingColumns = 0x100,
			InsertingHyperlinks = 0x200,
			InsertingRows = 0x400,
			Sorting = 0x800,
			UsingPivotTables = 0x1000,
			SelectLockedCells = 0x2000,
			SelectUnlockedCells = 0x4000,
		}

		// As in Excel's protect dialog: only selecting cells is allowed until told otherwise.
		private Permissions allowed = Permissions.SelectLockedCells | Permissions.SelectUnlockedCells;

		private readonly WorksheetProtectedRangeCollection allowedEditRanges;

		internal WorksheetProtection(Worksheet worksheet)
			: base(worksheet)
		{
			this.allowedEditRanges = new WorksheetProtectedRangeCollection(worksheet);
		}

		/// <summary>The ranges that can still be edited while the worksheet is protected.</summary>
		public WorksheetProtectedRangeCollection AllowedEditRanges
		{
			get { return this.allowedEditRanges; }
		}

		#region Properties

		public bool AllowDeletingColumns { get { return this.Get(Permissions.DeletingColumns); } internal set { this.Set(Permissions.DeletingColumns, value); } }

		public bool AllowDeletingRows { get { return this.Get(Permissions.DeletingRows); } internal set { this.Set(Permissions.DeletingRows, value); } }

		public bool AllowEditObjects { get { return this.Get(Permissions.EditObjects); } internal set { this.Set(Permissions.EditObjects, value); } }

		public bool AllowEditScenarios { get { return this.Get(Permissions.EditScenarios); } internal set { this.Set(Permissions.EditScenarios, value); } }

		public bool AllowFiltering { get { return this.Get(Permissions.Filtering); } internal set { this.Set(Permissions.Filtering, value); } }

		public bool AllowFormattingCells { get { return this.Get(Permissions.FormattingCells); } internal set { this.Set(Permissions.FormattingCells, value); } }

		public bool AllowFormattingColumns { get { return this.Get(Permissions.FormattingColumns); } internal set { this.Set(Permissions.FormattingColumns, value); } }

		public bool AllowFormattingRows { get { return this.Get(Permissions.FormattingRows); } internal set { this.Set(Permissions.FormattingRows, value); } }

		public bool AllowInsertingColumns { get { return this.Get(Permissions.InsertingColumns); } internal set { this.Set(Permissions.InsertingColumns, value); } }

		public bool AllowInsertingHyperlinks { get { return this.Get(Permissions.InsertingHyperlinks); } internal set { this.Set(Permissions.InsertingHyperlinks, value); } }

		public bool AllowInsertingRows { get { return this.Get(Permissions.InsertingRows); } internal set { this.Set(Permissions.InsertingRows, value); } }

		public bool AllowSorting { get { return this.Get(Permissions.Sorting); } internal set { this.Set(Permissions.Sorting, value); } }

		public bool AllowUsingPivotTables { get { return this.Get(Permissions.UsingPivotTables); } internal set { this.Set(Permissions.UsingPivotTables, value); } }

		/// <summary>Whether locked cells can be selected while the sheet is protected.</summary>
		internal bool SelectLockedCells { get { return this.Get(Permissions.SelectLockedCells); } }

		/// <summary>Whether unlocked cells can be selected while the sheet is protected.</summary>
		internal bool SelectUnlockedCells { get { return this.Get(Permissions.SelectUnlockedCells); } }

		#endregion // Properties

		#region Methods

		/// <summary>Sets the selection settings read from a file.</summary>
		internal void InitializeSelectionMode(bool selectLockedCells, bool selectUnlockedCells)
		{
			this.Set(Permissions.SelectLockedCells, selectLockedCells);
			this.Set(Permissions.SelectUnlockedCells, selectUnlockedCells);
		}

		/// <summary>
		/// Applies the given settings and protects the sheet with the password (a string, a
		/// SecureString, or null for none). Does nothing while the sheet is protected already, so
		/// neither the settings nor the password change then.
		/// </summary>
		internal void Protect(object password,
			bool? allowDeletingColumns = null, bool? allowDeletingRows = null, bool? allowEditObjects = null,
			bool? allowEditScenarios = null, bool? allowFiltering = null, bool? allowFormattingCells = null,
			bool? allowFormattingColumns = null, bool? allowFormattingRows = null, bool? allowInsertingColumns = null,
			bool? allowInsertingHyperlinks = null, bool? allowInsertingRows = null, bool? allowSorting = null,
			bool? allowUsingPivotTables = null)
		{
			if (this.PasswordInfo.IsProtected)
				return;

			this.Set(Permissions.DeletingColumns, allowDeletingColumns);
			this.Set(Permissions.DeletingRows, allowDeletingRows);
			this.Set(Permissions.EditObjects, allowEditObjects);
			this.Set(Permissions.EditScenarios, allowEditScenarios);
			this.Set(Permissions.Filtering, allowFiltering);
			this.Set(Permissions.FormattingCells, allowFormattingCells);
			this.Set(Permissions.FormattingColumns, allowFormattingColumns);
			this.Set(Permissions.FormattingRows, allowFormattingRows);
			this.Set(Permissions.InsertingColumns, allowInsertingColumns);
			this.Set(Permissions.InsertingHyperlinks, allowInsertingHyperlinks);
			this.Set(Permissions.InsertingRows, allowInsertingRows);
			this.Set(Permissions.Sorting, allowSorting);
			this.Set(Permissions.UsingPivotTables, allowUsingPivotTables);

			this.PasswordInfo.Protect(password);
		}

		private bool Get(Permissions permission)
		{
			return (this.allowed & permission) == permission;
		}

		private void Set(Permissions permission, bool? value)
		{
			if (value == null)
				return;

			if (value.Value)
				this.allowed |= permission;
			else
				this.allowed &= ~permission;
		}

		#endregion // Methods
	}

	/// <summary>Thrown when the password given to lift a protection is not the right one.</summary>
	public class InvalidPasswordException : Exception
	{
		public InvalidPasswordException()
			: base(Utilities.GetString("LE_InvalidPasswordException_Message"))
		{
		}

		public InvalidPasswordException(string message)
			: base(message)
		{
		}
	}

	internal static partial class Utilities
	{
		/// <summary>
		/// The password as UTF-16LE bytes, from the string or else the SecureString; null when there
		/// is neither.
		/// </summary>
		internal static byte[] GetPasswordUnicode(string password, SecureString securePassword)
		{
			if (password != null)
				return Encoding.Unicode.GetBytes(password);

			if (securePassword != null)
				return ExtractSecureStringUnicode(securePassword, true);

			return null;
		}

		/// <summary>
		/// Copies the characters of the SecureString out as UTF-16LE bytes. The unmanaged copy is
		/// freed at once, and zeroed first when zeroUnmanagedCopy is set.
		/// </summary>
		internal static byte[] ExtractSecureStringUnicode(SecureString password, bool zeroUnmanagedCopy)
		{
			if (password == null)
				return null;

			IntPtr unmanaged = IntPtr.Zero;
			try
			{
				unmanaged = Marshal.SecureStringToGlobalAllocUnicode(password);
				byte[] bytes = new byte[password.Length * 2];
				Marshal.Copy(unmanaged, bytes, 0, bytes.Length);
				return bytes;
			}
			finally
			{
				if (unmanaged != IntPtr.Zero)
				{
					if (zeroUnmanagedCopy)
						Marshal.ZeroFreeGlobalAllocUnicode(unmanaged);
					else
						Marshal.FreeHGlobal(unmanaged);
				}
			}
		}
	}
}
