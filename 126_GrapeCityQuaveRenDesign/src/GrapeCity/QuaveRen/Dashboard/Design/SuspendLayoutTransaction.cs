using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
	/// <summary>
	/// Suspends Control layout while the object is alive.
	/// Should be used with <code>using(SuspendLayoutTransaction tran = new SuspendLayoutTransaction(control))</code> statement.<br/>
	/// Example:
	/// <code>
	/// using(SuspendLayoutTransaction tran = new SuspendLayoutTransaction(control))
	/// {
	/// // work here    
	/// }
	/// // after transaction is disposed control resumes its layout.
	/// // if during this transaction Obejct.PerformLayout() has been called
	/// // there would be performed additional layout (call control.PerformLayout())
	/// </code>
	/// </summary>
	internal sealed class SuspendLayoutTransaction : IDisposable
	{
		private readonly Control _controlToSuspend;
		private readonly bool _performLayout;

		/// <summary>Creates new <see cref="SuspendLayoutTransaction"/> transaction object.</summary>
		/// <param name="controlToSuspend">A Control which needs to be suspended/resumed.</param>
		public SuspendLayoutTransaction(Control controlToSuspend)
			: this(controlToSuspend, false)
		{
		}

		/// <summary>Creates new <see cref="SuspendLayoutTransaction"/> transaction object.</summary>
		/// <param name="controlToSuspend">A Control which needs to be suspended/resumed.</param>
		/// <param name="performLayout">True if Layout event should be raised after transaction is disposed, false otherwise.</param>
		public SuspendLayoutTransaction(Control controlToSuspend, bool performLayout)
		{
			_controlToSuspend = controlToSuspend;
			// A null control is allowed, and then both construction and disposal do nothing.
			if (_controlToSuspend != null)
			{
				_controlToSuspend.SuspendLayout();
			}
			_performLayout = performLayout;
		}

		/// <summary>Disposes transaction and causes resuming control's layout.</summary>
		public void Dispose()
		{
			if (_controlToSuspend != null)
			{
				// Each disposal resumes the layout once more, so disposing more than once would
				// unbalance the SuspendLayout count.
				_controlToSuspend.ResumeLayout(_performLayout);
			}
		}
	}
}
