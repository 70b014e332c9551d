/*
 * Suspends layout on a control for the lifetime of a using block and resumes it on Dispose,
 * optionally forcing a layout pass then; a null control makes both steps no-ops.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
	internal sealed class SuspendLayoutTransaction : IDisposable
	{
		private readonly Control _controlToSuspend;
		private readonly bool _performLayout;

		[
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")
		]
		public SuspendLayoutTransaction(Control controlToSuspend) : this(controlToSuspend, false)
		{
		}

		[
		SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")
		]
		public SuspendLayoutTransaction(Control controlToSuspend, bool performLayout)
		{
			_controlToSuspend = controlToSuspend;
			if (_controlToSuspend != null)
				_controlToSuspend.SuspendLayout();
			_performLayout = performLayout;
		}

		public void Dispose()
		{
			if (_controlToSuspend != null)
				_controlToSuspend.ResumeLayout(_performLayout);
		}
	}
}
