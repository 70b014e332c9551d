using System;
using System.Configuration;
using System.Xml;
using System.Diagnostics;
using GrapeCity.QuaveRen.Diagnostics.ExceptionManagement;

namespace GrapeCity.QuaveRen.Diagnostics
{
	/// <summary>
	/// Provides access to System.Diagnostics.Trace class.
	/// </summary>
	class SystemTraceDiagContext : DiagContext
	{
		#region Ctor

		/// <summary>
		/// Constructs a new default instance of this class.
		/// </summary>
		public SystemTraceDiagContext() : this(null)
		{
		}

		/// <summary>
		/// Constructs a new default instance of this class with specified switch.
		/// </summary>
		/// <param name="traceSwitch">TraceSwitch to use.</param>
		public SystemTraceDiagContext(TraceSwitch traceSwitch)
		{
            // A null switch means no level filtering: every Trace property below then returns
            // true.
            _switch = traceSwitch;
		}
		#endregion Ctor

		#region Switching

		[Conditional("DEBUG")]
		private void SetDefaultTraceLevel()
		{
		}

		private void WriteLine(string message, TraceLevel level)
		{
			// The switch name is prefixed so output from all channels sharing one Trace listener
			// can be told apart, for example "Reports.Data,message".
			string preffix = (_switch != null)? _switch.DisplayName + "," : "";
			// The level name is passed as the Trace category, so listeners write it before the
			// message.
			Trace.WriteLine(preffix + message, level.ToString());
		}
		#endregion Switching

		#region Tracing
		/// <summary>
		/// Send error message to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		[DebuggerHidden]
		[DebuggerStepThrough]
		public override void TraceError(string message)
		{
			if (TraceErrors)
				WriteLine(message, TraceLevel.Error);
		}

		/// <summary>
		/// Send warning message to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		[DebuggerStepThrough]
		[DebuggerHidden]
		public override void TraceWarning(string message)
		{
			if (TraceWarnings)
				WriteLine(message, TraceLevel.Warning);
		}

		/// <summary>
		/// Send information message to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		[DebuggerHidden]
		[DebuggerStepThrough]
		public override void TraceInformation(string message)
		{
			if (TraceInfos)
				WriteLine(message, TraceLevel.Info);
		}

		/// <summary>
		/// Send verbose messages to associated diagnostics mechanism.
		/// </summary>
		/// <param name="message">Message to sent.</param>
		[DebuggerStepThrough]
		[DebuggerHidden]
		public override void TraceVerbose(string message)
		{
			if (TraceVerboses)
				WriteLine(message, TraceLevel.Verbose);
		}

		/// <summary>
		/// Trace assertion.
		/// </summary>
		/// <param name="condition">Asserted condition</param>
		/// <param name="message">Message to trace if the assersion failed</param>
		[DebuggerHidden]
		[DebuggerStepThrough]
		public override void Assert(bool condition, string message)
		{
			// A failed assertion is only traced at Error level; unlike Debug.Assert, no dialog is
			// shown and execution continues.
			if (!condition)
				TraceError(message);
		}

		/// <summary>
		/// Trace the failure of expected state.
		/// </summary>
		/// <param name="message">Message to trace</param>
		[DebuggerStepThrough]
		[DebuggerHidden]
		public override void Fail(string message)
		{
			TraceError(message);
		}
		#endregion Tracing

		#region switch
		private bool TraceWarnings
		{
			get
			{
				try
				{
					// Reading a TraceSwitch level can load the configuration file the first time,
					// which is where these exceptions come from.
					return (_switch == null) || _switch.TraceWarning;

				}
				catch (ConfigurationException configException)
				{
					// A broken configuration file turns the channel off instead of letting tracing
					// throw into report code.
					DebugOnlyReportConfigurationError(configException);
					return false;
				}
				catch (XmlException xmlException)
				{
					DebugOnlyReportConfigurationError(xmlException);
					return false;
				}
			}
		}

		private bool TraceErrors
		{
			get
			{
				try 
				{
					return (_switch == null) || _switch.TraceError;

				}
				catch (ConfigurationException configException) {
					DebugOnlyReportConfigurationError(configException);
					return false;
				}
				catch (XmlException xmlException) {
					DebugOnlyReportConfigurationError(xmlException);
					return false;
				}
			}
		}

		private bool TraceInfos
		{
			get
			{
				try 
				{
					return (_switch == null) || _switch.TraceInfo;

				}
				catch (ConfigurationException configException) 
				{
					DebugOnlyReportConfigurationError(configException);
					return false;
				}
				catch (XmlException xmlException) 
				{
					DebugOnlyReportConfigurationError(xmlException);
					return false;
				}
			}
		}
		
		private bool TraceVerboses
		{
			get
			{
				try 
				{
					return (_switch == null) || _switch.TraceVerbose;

				}
				catch (ConfigurationException configException) 
				{
					DebugOnlyReportConfigurationError(configException);
					return false;
				}
				catch (XmlException xmlException) 
				{
					DebugOnlyReportConfigurationError(xmlException);
					return false;
				}
			}
		}

		private static void DebugOnlyReportConfigurationError(Exception configException)
		{
			// ToString is called only for its side effect and the result dropped; the exception is
			// not rethrown or logged.
			if (configException != null)
				configException.ToString();
		}

		#endregion

		#region Fields
		private TraceSwitch _switch;
		#endregion Fields
	}
}
