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
		/// Both stamps start at construction time, so Elapsed is 0 before the first Start or Stop.
		/// </summary>
		private DateTime	_started = DateTime.Now;
		private DateTime	_stopped = DateTime.Now;
		private bool		_isStarted;

		#endregion Fields

		#region Ctor
		internal TimerImp()
		{
		}
		#endregion Ctor

		#region Interface ITimer
		void ITimer.Start()
		{ 
			// While the timer runs, Elapsed is measured to now; after Stop it reads the last
			// Start–Stop interval.
			_started = DateTime.Now;
			_isStarted = true;
		}

		double ITimer.Stop()
		{ 
			_stopped = DateTime.Now;
			_isStarted = false;
			return Elapsed;
		}

		public double Elapsed
		{
			get
			{
				TimeSpan diff = (_isStarted ? DateTime.Now : _stopped).Subtract(_started);
				// DateTime.Now is local time, so a clock or daylight-saving change between the
				// stamps shows up in the result, which can be negative.
				return diff.TotalSeconds;
			}
		}
		#endregion Interface ITimer
	}
}
