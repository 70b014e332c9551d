/*
 * Tracks nested Suspend calls; operations are allowed only once each one has been matched by a
 * Resume.
 */
namespace GrapeCity.Win.Views
{
	internal class SuspendManager
	{
		private int _suspendFlagsCount;

		public SuspendManager()
		{

		}
		public bool AllowOperating
		{
			get
			{
				return _suspendFlagsCount == 0;
			}
		}

		public void Suspend()
		{
			_suspendFlagsCount++;
		}

		public void Resume()
		{
			_suspendFlagsCount--;
			// Unmatched Resume calls stop at zero.
			if (_suspendFlagsCount < 0)
			{
				_suspendFlagsCount = 0;
			}
		}

	}
}
