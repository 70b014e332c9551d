using System;

namespace GrapeCity.QuaveRen.Diagnostics
{
	/// <summary>
	/// Description of TimerImp.
	/// </summary>
	sealed class TimerImp : ITimer
	{
		#region Fields

		/// <summary>
		/// Both stamps start at construction time, so Elapsed is 0 until Stop is called.
		/// </summary>
		private DateTime	_started = DateTime.Now;
		private DateTime	_stopped = DateTime.Now;

		#endregion Fields

		#region Ctor
		internal TimerImp()
		{
		}
		#endregion Ctor

		#region Interface ITimer
		void ITimer.Start()
		{ 
			// Only Start and Stop update the stamps, so Elapsed does not move while the timer runs
			// and reads the last Start–Stop interval.
			_started = DateTime.Now;
		}

		double ITimer.Stop()
		{ 
			_stopped = DateTime.Now;
			return Elapsed;
		}

		public double Elapsed
		{
			get
			{
				TimeSpan diff = _stopped.Subtract(_started);
				// DateTime.Now is local time, so a clock or daylight-saving change between the
				// stamps shows up in the result, which can be negative.
				return diff.TotalSeconds;
			}
		}
		#endregion Interface ITimer
	}
}
