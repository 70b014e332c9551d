/*
 * Pairs a control's SuspendLayout with ResumeLayout through IDisposable, so a using block resumes
 * layout even when its body throws; a null control skips both calls.
 */
namespace GrapeCity.QuaveRen.Design.Controls
{
	using System;
	using System.Windows.Forms;

	internal sealed class SuspendLayoutTransaction : IDisposable
	{
		private readonly Control _controlToSuspend;
		private readonly bool _performLayout;

		public static IDisposable Create(Control controlToSuspend)
		{
			return new SuspendLayoutTransaction(controlToSuspend);
		}

		public SuspendLayoutTransaction(Control controlToSuspend)
			: this(controlToSuspend, false)
		{
		}

		public SuspendLayoutTransaction(Control controlToSuspend, bool performLayout)
		{
			_controlToSuspend = controlToSuspend;
			if (_controlToSuspend != null)
			{
				_controlToSuspend.SuspendLayout();
			}
			_performLayout = performLayout;
		}

		/// <summary>
		/// Create and the one-argument constructor pass false, so resuming forces no layout pass.
		/// </summary>
		public void Dispose()
		{
			if (_controlToSuspend != null)
			{
				_controlToSuspend.ResumeLayout(_performLayout);
			}
		}
	}
}
