using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// Implements IDisposable and resumes layout in Dispose().  Allows a using statement
	/// pattern which will automatically resumes layout even if an exception occurs (as would
	/// have to be done if using a try...finally).
	/// </summary>
	internal sealed class SuspendLayoutTransaction : IDisposable
	{
		private readonly Control _controlToSuspend;
		private readonly bool _performLayout;

		/// <summary>
		/// Returns a new instance of <see cref="SuspendLayoutTransaction"/>
		/// </summary>
		public static IDisposable Create(Control controlToSuspend)
		{
			return new SuspendLayoutTransaction(controlToSuspend);
		}

		/// <summary>
		/// Constructor (does not perform a layout on dispose)
		/// </summary>
		public SuspendLayoutTransaction(Control controlToSuspend)
			: this(controlToSuspend, false)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SuspendLayoutTransaction(Control controlToSuspend, bool performLayout)
		{
			_controlToSuspend = controlToSuspend;
			// A null control is accepted, and both construction and Dispose then do nothing.
			if (_controlToSuspend != null)
			{
				_controlToSuspend.SuspendLayout();
			}
			_performLayout = performLayout;
		}

		/// <summary>
		/// Resumes the layout on the control and executes pending layout requests if
		/// performLayout was set to true.
		/// </summary>
		public void Dispose()
		{
			if (_controlToSuspend != null)
			{
				// Each instance balances exactly one SuspendLayout, so it must be disposed once. A
				// second Dispose calls ResumeLayout again.
				_controlToSuspend.ResumeLayout(_performLayout);
			}
		}
	}
}
