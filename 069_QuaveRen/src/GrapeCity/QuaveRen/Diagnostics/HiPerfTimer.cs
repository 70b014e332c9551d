using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Diagnostics
{
    /// <summary>
    /// Provides high-resolution resolution via Windows Kernel32.dll library calls.
    /// </summary>
    internal class HiPerfTimer : ITimer
	{
		#region Statics and Interop declarations
		/// <summary>
		/// Native counter calls work only on Windows; on other platforms the P/Invoke fails when
		/// first called.
		/// </summary>
		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

		[DllImport("Kernel32.dll")]
		private static extern bool QueryPerformanceFrequency(out long lpFrequency);
		#endregion

		// Private Members
		private bool	_isStarted;
		private long	_startTime;
		private long	_stopTime;
		private long	_freq;

		/// <summary>
		/// Initializes a new high precision timer.
		/// </summary>
		internal HiPerfTimer()
		{
			_startTime	= 0;
			_stopTime	= 0;
			_freq		= 0;
			_isStarted  = false;

			// Frequency is ticks per second and is fixed, so it's read once; the constructor
			// throws when the counter isn't available.
			if ( !QueryPerformanceFrequency(out _freq) )
				throw new NotSupportedException("Windows high-resolution timer not supported.");
		}

		/// <summary>
		/// Starts counting elapsed time.
		/// </summary>
		public void Start()
		{
			QueryPerformanceCounter(out _startTime);
			_isStarted = true;
		}

		/// <summary>
		/// Stops the timer and returns the elapsed time in the current units.
		/// </summary>
		/// <seealso cref="Elapsed"/>
		public double Stop()
		{
			QueryPerformanceCounter(out _stopTime);
			_isStarted = false;

			return Elapsed;
		}

		/// <summary>
		/// Returns the elapsed time represented by the timer.
		/// </summary>
		public double Elapsed
		{
			get
			{
				double stopTime;
				// While running, elapsed is measured to now, so repeated reads grow; after Stop it
				// stays fixed.
				if ( _isStarted )
				{
					long time;
					QueryPerformanceCounter(out time);
					stopTime = time;
				}
				else
					stopTime = (double) _stopTime;

				// Result is in seconds: 3,000,000 ticks at 10,000,000 per second gives 0.3.
				return (stopTime - _startTime) / (double) _freq;
			}
		}

		/// <summary>
		/// Returns the frequency of the timer in the current units.
		/// </summary>
		public long Frequency
		{
			get
			{	
				// Reading this property queries the frequency again and overwrites the cached
				// value.
				QueryPerformanceFrequency(out _freq);
				return _freq;
			}
		}
    }

    /// <summary>
    /// Measures durations using the system clock.
    /// </summary>
    internal sealed class TimerImp : ITimer
    {
        /// <summary>
        /// Both fields start at construction, so Elapsed is 0 before the first Start or Stop, and
        /// Stop without Start measures from construction.
        /// </summary>
        private DateTime _started = DateTime.Now;
        private DateTime _stopped = DateTime.Now;
        private bool _isStarted;

        internal TimerImp()
        {
        }

        void ITimer.Start()
        {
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
            // Wall-clock time, so clock adjustments during a measurement can change or even
            // reverse the result.
            get { return (_isStarted ? DateTime.Now : _stopped).Subtract(_started).TotalSeconds; }
        }
    }

    #region ITimerClass
    /// <summary>
    /// A minimal ITimer interface to clocks for measuring durations.
    /// </summary>
    public interface ITimer
	{
		/// <summary>
		/// Start timing.
		/// </summary>
		void Start();
		
        /// <summary>
        /// Stop timing and record the action. 
        /// </summary>
        /// <returns>The fractional seconds duration</returns>
		double Stop();

        /// <summary>
        /// The amount of time elasped. This does not reset the timer
        /// and thus subsequent calls will return longer durations.
        /// </summary>
        double Elapsed { get; }
    }
    #endregion
}
