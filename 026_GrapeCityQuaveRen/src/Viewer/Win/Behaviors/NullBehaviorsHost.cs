/*
 * Tracks one captured behavior in a single field without taking real mouse capture; captureMouse
 * is ignored. Capturing while a capture is held, or releasing a behavior that is not the holder,
 * throws.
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
			if (!Equals(_capture, behavior))
				throw new Exception();
			_capture = null;
		}

		public bool IsCaptured(IBehavior behavior)
		{
			// Null asks whether any behavior holds the capture.
			return (_capture != null) && ((behavior == null) || Equals(_capture, behavior));
		}
	}
}
