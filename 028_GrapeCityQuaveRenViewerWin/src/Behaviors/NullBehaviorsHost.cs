/*
 * Tracks one captured behavior without using the mouse. Capturing while one is already held, or
 * releasing a different behavior, throws. IsCaptured(null) reports whether anything is captured.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal sealed class NullBehaviorsHost : IBehaviorsHost
	{
		private IBehavior _capture;

		public void Capture(IBehavior behavior, bool captureMouse)
		{
			if (_capture != null)
				throw new Exception();

			_capture = behavior;
		}

		public void Release(IBehavior behavior)
		{
			if(!Equals(_capture, behavior))
				throw new Exception();
			_capture = null;
		}

		public bool IsCaptured(IBehavior behavior)
		{
			if(_capture == null)
				return false;

			return behavior == null ? true : Equals(_capture, behavior);
		}
	}
}
