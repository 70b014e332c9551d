using System;
using System.Linq;

namespace GrapeCity.Documents.Common
{
	/// <summary>
	/// Provides data for the <see cref="GrapeCity.Documents.Excel.Workbook.LongOperation"/> event.
	/// </summary>
	public class LongOperationEventArgs : 
		EventArgs
	{
		private bool _canCancel;
		private bool _cancel;
		private float _complete;

		/// <summary>
		/// Initializes a new instance of the LongOperationEventArgs class.
		/// </summary>
		public LongOperationEventArgs() { }

		/// <summary>
		/// Initializes a new instance of the LongOperationEventArgs class.
		/// </summary>
		/// <param name="complete">The complete.</param>
		public LongOperationEventArgs(float complete)
		{
			// Complete is a fraction from 0 to 1, so 0.25 means a quarter done; anything outside
			// that range is rejected.
			if (complete < 0 || complete > 1) throw new ArgumentOutOfRangeException();
			_complete = complete;
		}

		/// <summary>
		/// Initializes a new instance of the LongOperationEventArgs class.
		/// </summary>
		/// <param name="complete">The complete.</param>
		/// <param name="canCancel">Determines whether cancelling a long operation is supported.</param>
		public LongOperationEventArgs(float complete, bool canCancel) : this(complete)
		{
			_canCancel = canCancel;
		}

		/// <summary>
		/// Initializes a new instance of the LongOperationEventArgs class.
		/// </summary>
		/// <param name="canCancel">Determines whether cancelling a long operation is supported.</param>
		public LongOperationEventArgs(bool canCancel)
		{
			// This constructor leaves Complete at 0.
			_canCancel = canCancel;
		}

		/// <summary>
		/// Determines how much of a long operation has been completed. The value includes the completion level of nested long operation if any, 
		/// with its contribution relative to the contribution from the nesting long operation. When complete is 1, the operation is about to exit unconditionally.
		/// </summary>
		public float Complete
		{
			get { return _complete; }
		}

		/// <summary>
		/// Determines whether cancelling a long operation is supported
		/// </summary>
		public bool CanCancel
		{
			get { return _canCancel; }
		}

		/// <summary>
		/// Determines whether the long operation needs to be cancelled.
		/// </summary>
		/// <remarks>
		/// Setting this to true only requests cancelling. The long operation will stop gracefully when it finds this being true, and does not necessarily stop immediately.
		/// </remarks>
		public bool Cancel
		{
			get { return _cancel; }
			set
			{
				// Setting Cancel, even to false, throws when the operation was created without
				// cancel support, so handlers should check CanCancel first.
				if (!CanCancel) throw new ArgumentOutOfRangeException();
				_cancel = value;
			}
		}
	}
}
