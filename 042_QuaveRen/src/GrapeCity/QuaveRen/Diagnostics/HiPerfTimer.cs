using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Diagnostics
{
	/// <summary>
	/// High-resolution timer.
	/// </summary>
	class HiPerfTimer : ITimer
	{
		#region Internals

		private bool _isStarted;
		private long _startTime;
		private long _stopTime;
		private long _freq;

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);
		#endregion Internals

		#region Ctor
		internal HiPerfTimer()
		{
			_startTime = 0;
			_stopTime = 0;
			_freq = 0;
			_isStarted = false;

			// A zero or failing frequency would later divide by zero in Elapsed, so construction
			// is refused on hardware without the counter.
			if (!QueryPerformanceFrequency(out _freq))
				throw (new NotSupportedException("Windows high-resolution timer not supported."));	
		}
		#endregion Ctor

		#region Interface ITimer
		/// <summary>
		/// Starts the timer.
		/// </summary>
		public void Start()
		{
			// The QueryPerformanceCounter return value is ignored; the frequency check in the
			// constructor is relied on to prove the counter works.
			QueryPerformanceCounter(out _startTime);
			_isStarted = true;
		}

		/// <summary>
		/// Stops the timer and returns the elapsed time in seconds since the last start.
		/// </summary>
		/// <returns>Elapsed time in seconds.</returns>
		public double Stop()
		{
			QueryPerformanceCounter(out _stopTime);
			_isStarted = false;
			return Elapsed;
		}

		/// <summary>
		/// Gets the elpased time in seconds since the last use of Start without following Stop;
		///	Or gets the elapsed time between the last use of Stop.
		/// </summary>
		public double Elapsed
		{
			get
			{
				// While running, the reading is taken live; after Stop the stored stop stamp is
				// used. Before any Start both stamps are 0 and the result is 0.
				if (_isStarted)
				{
					long currentTime;
					QueryPerformanceCounter(out currentTime);
					// Ticks divided by ticks per second gives seconds; for example 5,000,000 ticks
					// at 10,000,000 per second give 0.5.
					return ((double)(currentTime - _startTime)) / ((double)_freq);
				}
				else
				{
					return ((double)(_stopTime - _startTime)) / ((double)_freq);
				}
			}
		}
		#endregion Interface ITimer

		#region Additional functionality
		/// <summary>
		/// Retunrs the frequency of the timer underlying mechanism.
		/// </summary>
		public long Frequency
		{
			get
			{
				// The frequency is queried again and stored in _freq, which also replaces the
				// value Elapsed divides by.
				QueryPerformanceFrequency(out _freq);
				return _freq;
			}
		}
		#endregion Additional functionality
	}
}
