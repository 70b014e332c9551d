using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
	/// <summary>
	/// Provides a set of methods and properties that help you trace the execution of your code.
	/// </summary>
	internal static class Tracer
	{
		#region Define	

		/// <summary>
		/// Diagnostics Configuration.
		/// </summary>
		internal class DiagnosticsConfiguration
		{
			#region Property			

			/// <summary>
			/// Get Default DiagnosticsConfiguration.
			/// </summary>
			public static DiagnosticsConfiguration DefaultDiagnosticsConfiguration
			{
				// Returns a new instance on every read. Two fresh defaults still compare equal
				// through Equals, because both listener fields are null.
				get { return new DiagnosticsConfiguration(); }
			}

			#endregion

			#region Ctr			

			public DiagnosticsConfiguration() { }

			#endregion

			#region Operator			

			/// <summary>
			/// Both operators cast to object before the null tests so they do not call themselves;
			/// two nulls are equal, and one null is unequal.
			/// </summary>
			public static bool operator !=(DiagnosticsConfiguration config1, DiagnosticsConfiguration config2)
			{
				bool null1 = ((object)config1 == null);
				bool null2 = ((object)config2 == null);
				if (null1 && null2)
					return false;
				if (null1 || null2)
					return true;
				return !config1.Equals(config2);
			}

			public static bool operator ==(DiagnosticsConfiguration config1, DiagnosticsConfiguration config2)
			{
				bool null1 = ((object)config1 == null);
				bool null2 = ((object)config2 == null);
				if (null1 && null2)
					return true;
				if (null1 || null2)
					return false;
				return config1.Equals(config2);
			}

			#endregion

			#region Public Method			

			/// <summary>
			/// Listener lists compare by reference, not by content. Reading Listeners on a
			/// configuration creates its list, so it then no longer equals a fresh default.
			/// </summary>
			public override bool Equals(object obj)
			{
				DiagnosticsConfiguration config = obj as DiagnosticsConfiguration;
				if (config != null && 
					_assertUIEnabled == config._assertUIEnabled && 
					_autoFlush == config._autoFlush && 
					_indentSize == config._indentSize &&
					_listeners == config._listeners &&
					_useGlobleLock == config._useGlobleLock)
					return true;

				return false;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			#endregion

			#region Private Property			

			bool _assertUIEnabled = true;

			/// <summary>
			/// Gets or sets a value indicating whether <see cref="Debug.Assert"/> should produce a message box (true) or not (false).
			/// </summary>
			public bool AssertUIEnabled
			{
				get { return _assertUIEnabled; }
				set { _assertUIEnabled = value; } 
			}

			bool _autoFlush;

			/// <summary>
			/// Gets or sets a value indicating whether <see cref="Flush"/> should be called on the <see cref="Listeners"/> after 
			/// every write.
			/// </summary>
			public bool AutoFlush
			{
				get { return _autoFlush; }
				set { _autoFlush = value; } 
			}

			int _indentSize = 4;

			/// <summary>
			/// Gets or sets the number of spaces in an indent.
			/// </summary>
			public int IndentSize
			{
				get { return _indentSize; }
				set { _indentSize = value; } 
			}
			
			List<TraceListener> _listeners;

			/// <summary>
			/// Gets the collection of listeners that is monitoring the trace output.
			/// </summary>
			public List<TraceListener> Listeners
			{
				get
				{
					if (_listeners == null)
					{
						// The default listener copies the Tracer's current indent settings.
						// indentLevel is per thread, so the list takes the level of the thread
						// that first reads it.
						_listeners = new List<TraceListener>()
						                 {
						                 	new DefaultTraceListener() { IndentLevel = indentLevel, IndentSize = indentSize }
						                 };
					}
					return _listeners;
				}
				set { _listeners = value; }
			}

			bool _useGlobleLock = true;

			/// <summary>
			/// Gets or sets a value indicating whether <see cref="Debug.Listeners"/> are thread-safe.
			/// </summary>
			public bool UseGlobalLock
			{
				get { return _useGlobleLock; }
				set { _useGlobleLock = value; }
			}

			#endregion
		}
		#endregion

		#region Private Field

		#region Configurations
		
		private static bool autoFlush;
		
		/// <summary>
		/// Each thread keeps its own level, but the listeners are shared, so every change pushes
		/// the calling thread's level onto all of them.
		/// </summary>
		[ThreadStatic()]
		private static int indentLevel;
		
		private static int indentSize;

		private static List<TraceListener> listeners;

		/// <summary>
		/// Guards creation of the listener list and indent changes. It also serializes all writes
		/// while UseGlobalLock is true.
		/// </summary>
		internal static readonly object critSec = new object();
		
		private static bool useGlobalLock;
		
		private static DiagnosticsConfiguration _configuration;
		
		/// <summary>
		/// Set only by EnableTrace and never cleared. Until then Fail, Write and TraceEvent return
		/// at once.
		/// </summary>
		private static bool _enable;
		
		/// <summary>
		/// Values are copied from a configuration only once. After that, later configurations reach
		/// the static fields only through the property setters.
		/// </summary>
		private static bool settingsInitialized;
		
		[ThreadStatic()]
		private static TraceEventCache eventCache;

		private static string appName;
		#endregion

		#endregion

		#region Property	

		internal static DiagnosticsConfiguration Configuration
		{
			get
			{
				if (_configuration == null)
				{
					_configuration = DiagnosticsConfiguration.DefaultDiagnosticsConfiguration;
				}
				return _configuration;
			}
		}

		internal static bool Enable
		{
			get { return _enable; }
		}

		internal static string AppName
		{
			get
			{
				if (Tracer.appName == null)
				{
					// GetCommandLineArgs()[0] is the program path, so the name is its file part;
					// for example "bin\Sheet.exe" gives "Sheet.exe". The result is cached after
					// the first read.
					new EnvironmentPermission(EnvironmentPermissionAccess.Read, "Path").Assert();
					string commandLineArgs = System.Environment.GetCommandLineArgs()[0];
					Tracer.appName = Path.GetFileName(commandLineArgs);
				}
				return (Tracer.appName);
			}
		}

		internal static TraceEventCache EventCache
		{
			get
			{
				if (eventCache == null)
				{
					eventCache = new TraceEventCache();
				}
				return eventCache;
			}
		}

		internal static bool AutoFlush
		{
			get 
			{ 
				InitializeSettings(Configuration);
				return autoFlush; 
			}
			set 
			{
				// The value goes into both the configuration and the static field, and writes read
				// only the static field.
				Configuration.AutoFlush = value;
				InitializeSettings(Configuration);
				autoFlush = value;
			}
		}

		internal static int IndentLevel
		{
			get { return indentLevel; }
			set
			{
				lock (critSec)
				{
					// Negative levels are clamped to 0.
					if (value < 0)
						value = 0;

					indentLevel = value;

					// Nothing is pushed while the list does not exist yet; the default listener
					// picks up the level when the list is created.
					if (listeners != null)
					{
						foreach (TraceListener traceListener in Listeners)
							traceListener.IndentLevel = indentLevel;
					}
				}
			}
		}

		internal static int IndentSize
		{
			get
			{
				InitializeSettings(Configuration);
				return indentSize;
			}
			set
			{
				Configuration.IndentSize = value;
				InitializeSettings(Configuration);
				SetIndentSize(value);
			}
		}

		internal static List<TraceListener> Listeners
		{
			get
			{
				InitializeSettings(Configuration);

				// Double-checked creation under critSec. The static list is the configuration's
				// own List object, so a listener added through either one is seen by both.
				if (listeners == null)
				{
					lock (critSec)
					{
						if (listeners == null)
						{
							listeners = Configuration.Listeners;
						}
					}
				}
				return listeners;
			}
		}

		internal static bool UseGlobalLock
		{
			get 
			{ 
				InitializeSettings(Configuration);
				return useGlobalLock;
			}
			set 
			{
				Configuration.UseGlobalLock = value;
				InitializeSettings(Configuration);
				useGlobalLock = value;
			}
		}

		#endregion

		#region Method				

		#region AutotraceConfiguration

		public static void EnableTrace(DiagnosticsConfiguration config)
		{
			// A null configuration means defaults. Tracing cannot be switched off again, and only
			// the first configuration applied sets the flush, lock and indent values.
			if (config == null)
				config = DiagnosticsConfiguration.DefaultDiagnosticsConfiguration;
			if (!_enable)
			{
				_enable = true;
			}
			InitializeSettings(config);
		}

		private static void InitializeSettings(DiagnosticsConfiguration config)
		{
			// Uses the overloaded operator, so once settings are initialized a configuration equal
			// in value to the current one is ignored rather than replacing it.
			if (!(_configuration != config) && settingsInitialized)
				return;

			_configuration = config;
			if (listeners != null)
				listeners = config.Listeners;
			if (!settingsInitialized)
			{
				SetIndentSize(config.IndentSize);
				autoFlush = config.AutoFlush;
				useGlobalLock = config.UseGlobalLock;
				settingsInitialized = true;
			}
		}

		private static void SetIndentSize(int value)
		{
			lock (critSec)
			{
				if (value < 0)
					value = 0;

				indentSize = value;

				if (listeners != null)
				{
					foreach (TraceListener traceListener in Listeners)
						traceListener.IndentSize = indentSize;
				}
			}
		}

		#region Indent
		/// <summary>
		/// Increases the current <see cref="Tracer.IndentLevel"/> by one.
		/// </summary>
		public static void Indent()
		{
			lock (critSec)
			{
				InitializeSettings(Configuration);

				// Stops at Int32.MaxValue instead of overflowing; Unindent likewise stops at 0.
				if (indentLevel < Int32.MaxValue)
					indentLevel++;

				// Unlike the IndentLevel setter, this reads Listeners, so it creates the default
				// list if none exists yet.
				foreach (TraceListener traceListener in Listeners)
					traceListener.IndentLevel = indentLevel;
			}
		}

		/// <summary>
		/// Decreases the current <see cref="Tracer.IndentLevel"/> by one.
		/// </summary>
		public static void Unindent()
		{
			lock (critSec)
			{
				InitializeSettings(Configuration);

				if (indentLevel > 0)
					indentLevel--;

				foreach (TraceListener traceListener in Listeners)
					traceListener.IndentLevel = indentLevel;
			}
		}
		#endregion

		#endregion
		/// <summary>
		/// Clears the given event cache through its non-public Clear method, if present.
		/// </summary>
		private static void ClearEventCache(TraceEventCache cache)
		{
			try
			{
				// Clear is not public, so it is looked up by reflection. If it is missing or
				// throws, the cache is left as is.
				MethodInfo methodInfo = typeof(TraceEventCache).GetMethod("Clear", BindingFlags.NonPublic | BindingFlags.Instance);
				if (methodInfo != null) methodInfo.Invoke(cache, null);
			}
			catch { }
		}
		#region TraceAPI	

		/// <summary>
		/// Checks for a condition; if the condition is false, outputs messages and displays a message box.
		/// </summary>
		/// <param name="condition">The condition to check.</param>
		public static void Assert(bool condition)
		{
			if (!condition)
				Fail(String.Empty);
		}

		/// <summary>
		/// Checks for a condition; if the condition is false, displays the specified message.
		/// </summary>
		/// <param name="condition">The conditional expression to evaluate.</param>
		/// <param name="message">The message to display.</param>
		public static void Assert(bool condition, string message)
		{
			if (!condition)
				Fail(message);
		}

		/// <summary>
		/// Checks for a condition; if the condition is false, displays two messages.
		/// </summary>
		/// <param name="condition">The conditional expression to evaluate.</param>
		/// <param name="message">The message to display.</param>
		/// <param name="detailMessage">The detail message to display.</param>
		public static void Assert(bool condition, string message, string detailMessage)
		{
			if (!condition)
				Fail(message, detailMessage);
		}

		/// <summary>
		/// Emits or displays a message and a stack trace for an assertion that always fails.
		/// </summary>
		/// <param name="message">The message to display.</param>
		public static void Fail(string message)
		{
			// Assert and Fail do nothing until EnableTrace has been called.
			if (!Enable) return;

			// With the global lock, all listeners are called under critSec. Otherwise only
			// listeners whose IsThreadSafe is false are locked, each on itself.
			if (UseGlobalLock)
			{
				lock (critSec)
				{
					foreach (TraceListener listener in Listeners)
					{
						listener.Fail(message);

						if (AutoFlush)
							listener.Flush();
					}
				}
			}
			else
			{
				foreach (TraceListener listener in Listeners)
				{
					if (!listener.IsThreadSafe)
					{
						lock (listener)
						{
							listener.Fail(message);

							if (AutoFlush)
								listener.Flush();
						}
					}
					else
					{
						listener.Fail(message);

						if (AutoFlush)
							listener.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Emits or displays two messages for an assertion that always fails.
		/// </summary>
		/// <param name="message">The message to display.</param>
		/// <param name="detailMessage">The detailed message to display.</param>	
		public static void Fail(string message, string detailMessage)
		{
			if (!Enable) return;

			if (UseGlobalLock)
			{
				lock (critSec)
				{
					foreach (TraceListener listener in Listeners)
					{
						listener.Fail(message, detailMessage);

						if (AutoFlush)
							listener.Flush();
					}
				}
			}
			else
			{
				foreach (TraceListener listener in Listeners)
				{
					if (!listener.IsThreadSafe)
					{
						lock (listener)
						{
							listener.Fail(message, detailMessage);

							if (AutoFlush)
								listener.Flush();
						}
					}
					else
					{
						listener.Fail(message, detailMessage);

						if (AutoFlush)
							listener.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Flushes the output buffer, and causes buffered data to write to the <see cref="Listeners"/>.
		/// </summary>
		public static void Flush()
		{
			// Returns if no listener list was ever created, so flushing never creates the default
			// listener. Flush and Close do not check Enable.
			if (listeners == null) return;

			if (UseGlobalLock)
			{
				lock (critSec)
				{
					foreach (TraceListener listener in Listeners)
						listener.Flush();
				}
			}
			else
			{
				foreach (TraceListener listener in Listeners)
				{
					if (!listener.IsThreadSafe)
					{
						lock (listener)
						{
							listener.Flush();
						}
					}
					else
						listener.Flush();
				}
			}
		}

		/// <summary>
		/// Flushes the output buffer, and then closes the <see cref="Listeners"/>.
		/// </summary>
		public static void Close()
		{
			if (listeners == null)
				return;

			// Takes critSec even when UseGlobalLock is false. Closed listeners stay in the list.
			lock (critSec)
			{
				foreach (TraceListener listener in Listeners)
					listener.Close();
			}
		}

		/// <summary>
		/// Writes the value of the object's <see cref="Object.ToString"/> method to the trace listeners in the 
		/// <see cref="Listeners"/> collection.
		/// </summary>
		/// <param name="value">An object whose fully qualified class name you want to write.</param>
		public static void Write(object value)
		{
			if (!Enable) return;

			if (UseGlobalLock)
			{
				lock (critSec)
				{
					foreach (TraceListener listener in Listeners)
					{
						listener.Write(value);
						if (AutoFlush)
							listener.Flush();
					}
				}
			}
			else
			{
				foreach (TraceListener listener in Listeners)
				{
					if (!listener.IsThreadSafe)
					{
						lock (listener)
						{
							listener.Write(value);

							if (AutoFlush)
								listener.Flush();
						}
					}
					else
					{
						listener.Write(value);

						if (AutoFlush)
							listener.Flush();
					}
				}
			}
		}


		/// <summary>
		/// Writes a message to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		/// <param name="message">A message to write.</param>
		public static void Write(string message)
		{
			if (!Enable) return;

			if (UseGlobalLock)
			{
				lock (critSec)
				{
					foreach (TraceListener listener in Listeners)
					{
						listener.Write(message);

						if (AutoFlush)
							listener.Flush();
					}
				}
			}
			else
			{
				foreach (TraceListener listener in Listeners)
				{
					if (!listener.IsThreadSafe)
					{
						lock (listener)
						{
							listener.Write(message);

							if (AutoFlush)
								listener.Flush();
						}
					}
					else
					{
						listener.Write(message);

						if (AutoFlush)
							listener.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Writes a value to the trace listeners in the <see cref="Listeners"/> collection if a condition is true.
		/// </summary>
		/// <param name="condition">true to cause a message to be written; otherwise, false.</param>
		/// <param name="value">An object whose fully qualified class name you want to write.</param>
		public static void WriteIf(bool condition, object value)
		{
			if (condition)
				Write(value);
		}

		/// <summary>
		/// Writes a message to the trace listeners in the <see cref="Listeners"/> collection if a condition is true.
		/// </summary>
		/// <param name="condition">true to cause a message to be written; otherwise, false.</param>
		/// <param name="message">A message to write.</param>
		public static void WriteIf(bool condition, string message)
		{
			if (condition)
				Write(message);
		}

		/// <summary>
		/// Writes an error message to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		public static void TraceError(string message)
		{
			// These helpers always pass event id 0.
			TraceEvent(TraceEventType.Error, 0, message, null);
		}

		/// <summary>
		/// Writes a formatted error message to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		public static void TraceError(string format, params object[] args)
		{
			TraceEvent(TraceEventType.Error, 0, format, args);
		}

		/// <summary>
		/// Writes an informational message to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		public static void TraceInformation(string message)
		{
			TraceEvent(TraceEventType.Information, 0, message, null);
		}

		/// <summary>
		/// Writes a formatted informational message to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		public static void TraceInformation(string format, params object[] args)
		{
			TraceEvent(TraceEventType.Information, 0, format, args);
		}

		/// <summary>
		/// Writes a warning message to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		public static void TraceWarning(string message)
		{
			TraceEvent(TraceEventType.Warning, 0, message, null);
		}

		/// <summary>
		/// Writes a formatted warning message to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		public static void TraceWarning(string format, params object[] args)
		{
			TraceEvent(TraceEventType.Warning, 0, format, args);
		}

		/// <summary>
		/// Writes a trace event to the trace listeners in the <see cref="Listeners"/> collection.
		/// </summary>
		internal static void TraceEvent(TraceEventType eventType, int id, string format, params object[] args)
		{
			if (!Enable) return;

			if (UseGlobalLock)
			{
				lock (critSec)
				{
					foreach (TraceListener listener in Listeners)
						WriteEvent(listener, eventType, id, format, args);
				}
			}
			else
			{
				foreach (TraceListener listener in Listeners)
				{
					if (!listener.IsThreadSafe)
					{
						lock (listener)
						{
							WriteEvent(listener, eventType, id, format, args);
						}
					}
					else
						WriteEvent(listener, eventType, id, format, args);
				}
			}

			// One cache instance serves all listeners of an event. Clearing it afterwards keeps
			// the next event from reusing its cached values.
			ClearEventCache(EventCache);
		}

		private static void WriteEvent(TraceListener listener, TraceEventType eventType, int id, string format, object[] args)
		{
			// A null args array selects the overload that writes format unformatted, so
			// TraceError("a {0}") writes "a {0}" literally. The params overloads always pass an
			// array, even an empty one, and are formatted.
			if (args == null)
				listener.TraceEvent(EventCache, AppName, eventType, id, format);
			else
				listener.TraceEvent(EventCache, AppName, eventType, id, format, args);

			// Runs inside the listener's lock when one is taken, so the flush follows that
			// listener's own event.
			if (AutoFlush)
				listener.Flush();
		}
		#endregion
		#endregion
	}
}
