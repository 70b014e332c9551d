/*
 * Read-only result of shifting a cell address: whether the address moved and, if it was removed,
 * the CellShiftDeleteReason. The two shared static instances cover the common outcomes that have
 * no delete reason, so callers can reuse them instead of allocating.
 */
using Infragistics.Documents.Excel.Serialization.OpenXml;
namespace Infragistics.Documents.Excel
{
	internal class ShiftAddressResult
	{
		#region Members

		private CellShiftDeleteReason _deleteReason;
		private bool _didShift;

		#endregion // Members

		#region Constructor

		private ShiftAddressResult(bool didShift) : this(didShift, CellShiftDeleteReason.None)
		{
		}
		public ShiftAddressResult(bool didShift, CellShiftDeleteReason deleteReason)
		{
			_didShift = didShift;
			_deleteReason = deleteReason;
		}

		#endregion // Constructor

		#region Public Properties

		public CellShiftDeleteReason DeleteReason
		{
			get
			{
				return _deleteReason;
			}
		}
		public bool DidShift
		{
			get
			{
				return _didShift;
			}
		}
		/// <summary>
		/// Any reason other than None counts as deleted, so DidShift and IsDeleted can both be
		/// true.
		/// </summary>
		public bool IsDeleted
		{
			get
			{
				return (_deleteReason != CellShiftDeleteReason.None);
			}
		}

		#endregion // Public Properties

		#region Static Properties

		public static readonly ShiftAddressResult NoShiftResult = new ShiftAddressResult(false);
		public static readonly ShiftAddressResult DidShiftResult = new ShiftAddressResult(true);

		#endregion // Static Properties
	}
}
