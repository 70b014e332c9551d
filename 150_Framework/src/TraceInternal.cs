/*
 * Routes trace output (Write, Fail and TraceEvent calls) to a list of TraceListener objects that a
 * TraceConfig supplies. Initialize must be called first: until it sets the initialized flag, the
 * write, fail and event methods return without output. Config installs a default config on first
 * access. Refresh swaps the current config and listener list, but copies indent size, autoflush
 * and the assert flag from the first config only. When AssertUiEnabled is true, dispatch holds one
 * global lock across all listeners; otherwise only listeners that are not thread-safe are locked,
 * one at a time.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

internal static class TraceInternal
{
    /// <summary>
    /// Global lock for the listener list, indent changes and AssertUiEnabled dispatch.
    /// </summary>
    internal static readonly Object lockObject = new Object();
    private static bool SwitchValuesRefreshed = false;
    private static bool configApplied;
    private static string swName;
    private static bool swAutoflush;
    /// <summary>
    /// One TraceEventCache per thread, so events on different threads do not share cached data.
    /// </summary>
    [ThreadStatic]
    private static TraceEventCache manager;
    /// <summary>
    /// The level is per thread, but listener objects are shared, so each change pushes the calling
    /// thread's level to every listener.
    /// </summary>
    [ThreadStatic]
    private static int indentLevel;
    private static int indentSize;
    private static List<TraceListener> listeners;

    private static bool needIndent;

    private static TraceInternal.TraceConfig currentConfig;
    /// <summary>
    /// The first access installs a fresh default config through Refresh.
    /// </summary>
    internal static TraceInternal.TraceConfig Config { get { if (currentConfig == null) { Refresh(TraceInternal.TraceConfig.Default); } return currentConfig; } }
    internal static bool Initialized { get { return SwitchValuesRefreshed; } }

    /// <summary>
    /// Uses the file-name part of the first command-line argument and caches it.
    /// </summary>
    internal static string AppName { get { if (swName == null) { swName = Path.GetFileName(Environment.GetCommandLineArgs()[0]); } return swName; } }

    internal static TraceEventCache EventCache { get { if (manager == null) { manager = new TraceEventCache(); } return manager; } }

    /// <summary>
    /// The setter writes into the current config and also sets the field directly, because Refresh
    /// copies values only the first time it applies a config.
    /// </summary>
    internal static bool AutoFlush { get { Refresh(Config); return swAutoflush; } set { Config.AutoFlush = value; Refresh(Config); swAutoflush = value; } }

    internal static int IndentLevel {
        get { return indentLevel; }
        // Negative values are clamped to 0; while no listener list exists yet, there is nothing to
        // push to.
        set { lock (lockObject) { if (value < 0) { value = 0; } indentLevel = value; if (listeners == null) { return; } foreach (TraceListener listener in Listeners) { listener.IndentLevel = indentLevel; } } }
    }
    internal static int IndentSize { get { Refresh(Config); return indentSize; } set { Config.IndentSize = value; Refresh(Config); SetIndentSizePrivate(value); } }
    /// <summary>
    /// The list is created with double-checked locking from Config.Listeners, which by default
    /// holds a single DefaultTraceListener.
    /// </summary>
    internal static List<TraceListener> Listeners { get { Refresh(Config); if (listeners == null) { lock (lockObject) { if (listeners == null) { listeners = Config.Listeners; } } } return listeners; } }
    internal static bool AssertUiEnabled { get { Refresh(Config); return needIndent; } set { Config.AssertUiEnabled = value; Refresh(Config); needIndent = value; } }
    /// <summary>
    /// A null config is replaced by a fresh default. Refresh compares configs with the overloaded
    /// !=, so a config equal in value to the current one is not swapped in. Two fresh defaults are
    /// equal as long as neither has created its listener list.
    /// </summary>
    public static void Initialize(TraceConfig config)
    {
        if (config == null)
        {
            config = TraceConfig.Default;
        }
        if (!SwitchValuesRefreshed)
        {
            SwitchValuesRefreshed = true;
        }
        Refresh(config);
    }

    /// <summary>
    /// An existing listener list is replaced by the new config's list; if none exists yet, the
    /// Listeners getter loads it later. After the first config has been applied, later configs
    /// change only currentConfig and the listeners.
    /// </summary>
    private static void Refresh(TraceConfig obj)
    {
        if (currentConfig != obj)
        {
            currentConfig = obj;
            if (listeners != null)
            {
                listeners = obj.Listeners;
            }
            if (!configApplied)
            {
                SetIndentSizePrivate(obj.IndentSize);
                swAutoflush = obj.AutoFlush;
                needIndent = obj.AssertUiEnabled;
                configApplied = true;
            }
        }
    }

    /// <summary>
    /// Negative sizes are clamped to 0. The Listeners getter may take lockObject again here, which
    /// works because Monitor locks are re-entrant.
    /// </summary>
    private static void SetIndentSizePrivate(int value)
    {
        lock (lockObject)
        {
            if (value < 0)
            {
                value = 0;
            }
            indentSize = value;
            if (listeners == null)
            {
                return;
            }
            foreach (TraceListener listener in Listeners)
            {
                listener.IndentSize = indentSize;
            }
        }
    }public static void Indent() { lock (lockObject) { Refresh(Config); if (indentLevel < Int32.MaxValue) { indentLevel++; } foreach (TraceListener listener in Listeners) { listener.IndentLevel = indentLevel; } } }
    /// <summary>
    /// Like Indent, declared just above, this changes only the calling thread's level, never below
    /// 0, and then pushes it to every listener under the global lock.
    /// </summary>
    public static void Unindent()
    {
        lock (lockObject)
        {
            Refresh(Config);
            if (indentLevel > 0)
            {
                indentLevel--;
            }
            foreach (TraceListener listener in Listeners)
            {
                listener.IndentLevel = indentLevel;
            }
        }
    }
    /// <summary>
    /// Looks up a non-public instance method named "Clear" by reflection and calls it if it exists;
    /// any exception is swallowed, so tracing goes on when the lookup or call fails.
    /// </summary>
    private static void ClearManagerHandlers(TraceEventCache manager)
    {
        try
        {
            MethodInfo mi = typeof(TraceEventCache).GetMethod("Clear", BindingFlags.Instance | BindingFlags.NonPublic);
            if (mi != null)
            {
                mi.Invoke(manager, null);
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Each overload calls Fail only when the condition is false; the first passes an empty
    /// message.
    /// </summary>
    public static void Assert(bool condition) { if (!condition) { Fail(String.Empty); } }
    public static void Assert(bool condition, String message) { if (!condition) { Fail(message); } }
    public static void Assert(bool condition, String message, String detailMessage) { if (!condition) { Fail(message, detailMessage); } }
    /// <summary>
    /// AutoFlush is read once per listener, and each read runs Refresh.
    /// </summary>
    public static void Fail(String message)
    {
        if (!Initialized)
        {
            return;
        }

        if (AssertUiEnabled)
        {
            lock (lockObject)
            {
                foreach (TraceListener listener in Listeners)
                {
                    listener.Fail(message);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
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
                        {
                            listener.Flush();
                        }
                    }
                }
                else
                {
                    listener.Fail(message);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Same dispatch as Fail(message), but passes the detail message through.
    /// </summary>
    public static void Fail(String message, String detailMessage)
    {
        if (!Initialized)
        {
            return;
        }
        if (AssertUiEnabled)
        {
            lock (lockObject)
            {
                foreach (TraceListener listener in Listeners)
                {
                    listener.Fail(message, detailMessage);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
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
                        {
                            listener.Flush();
                        }
                    }
                }
                else
                {
                    listener.Fail(message, detailMessage);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }public static void Flush()
    {
        // Nothing is flushed until the listener list has been created. Unlike Write, this does not
        // check Initialized.
        if (listeners != null)
        {
            if (AssertUiEnabled)
            {
                lock (lockObject)
                {
                    foreach (TraceListener listener in Listeners)
                    {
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
                            listener.Flush();
                        }
                    }
                    else
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Every listener is closed under the global lock but stays in the list.
    /// </summary>
    public static void Close()
    {
        if (listeners != null)
        {
            lock (lockObject)
            {
                foreach (TraceListener listener in Listeners)
                {
                    listener.Close();
                }
            }
        }
    }
    /// <summary>
    /// Same dispatch pattern as Fail, with the object passed to each listener's Write.
    /// </summary>
    public static void Write(Object value)
    {
        if (!Initialized)
        {
            return;
        }
        if (AssertUiEnabled)
        {
            lock (lockObject)
            {
                foreach (TraceListener listener in Listeners)
                {
                    listener.Write(value);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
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
                        {
                            listener.Flush();
                        }
                    }
                }
                else
                {
                    listener.Write(value);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }
    /// <summary>
    /// String overload of the same dispatch.
    /// </summary>
    public static void Write(String message)
    {
        if (!Initialized)
        {
            return;
        }
        if (AssertUiEnabled)
        {
            lock (lockObject)
            {
                foreach (TraceListener listener in Listeners)
                {
                    listener.Write(message);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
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
                        {
                            listener.Flush();
                        }
                    }
                }
                else
                {
                    listener.Write(message);
                    if (AutoFlush)
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Each of these two methods writes only when its condition is true; LookupNames takes an
    /// object and WriteIf takes a string.
    /// </summary>
    public static void LookupNames(bool condition, Object value) { if (condition) { Write(value); } }
    public static void WriteIf(bool condition, String message) { if (condition) { Write(message); } }
    /// <summary>
    /// Every level uses event id 0. The message-only overloads pass null args, which selects the
    /// listener's message-only TraceEvent. A params overload called with no extra arguments passes
    /// an empty array and takes the format path instead.
    /// </summary>
    public static void Error(String message) { TraceEventCore(TraceEventType.Error, 0, message, null); }
    public static void Error(String message, params Object[] args) { TraceEventCore(TraceEventType.Error, 0, message, args); }
    public static void Info(String message) { TraceEventCore(TraceEventType.Information, 0, message, null); }
    public static void Info(String message, params Object[] args) { TraceEventCore(TraceEventType.Information, 0, message, args); }
    public static void Warning(String message) { TraceEventCore(TraceEventType.Warning, 0, message, null); }
    public static void Warning(String message, params Object[] args) { TraceEventCore(TraceEventType.Warning, 0, message, args); }
    /// <summary>
    /// A null args array selects the plain-message TraceEvent overload on each listener; any other
    /// array goes to the formatting overload. Both branches use the same AssertUiEnabled and
    /// per-listener locking pattern as Write.
    /// </summary>
    internal static void TraceEventCore(TraceEventType eventType, int id, String message, params Object[] args)
    {
        if (!Initialized)
        {
            return;
        }
        if (AssertUiEnabled)
        {
            lock (lockObject)
            {
                if (args == null)
                {
                    foreach (TraceListener listener in Listeners)
                    {
                        listener.TraceEvent(EventCache, AppName, eventType, id, message);
                        if (AutoFlush)
                        {
                            listener.Flush();
                        }
                    }
                }
                else
                {
                    foreach (TraceListener listener in Listeners)
                    {
                        listener.TraceEvent(EventCache, AppName, eventType, id, message, args);
                        if (AutoFlush)
                        {
                            listener.Flush();
                        }
                    }
                }
            }

        }
        else
        {
            if (args == null)
            {
                foreach (TraceListener listener in Listeners)
                {
                    if (!listener.IsThreadSafe)
                    {
                        lock (listener)
                        {
                            listener.TraceEvent(EventCache, AppName, eventType, id, message);
                            if (AutoFlush)
                            {
                                listener.Flush();
                            }
                        }
                    }
                    else
                    {
                        listener.TraceEvent(EventCache, AppName, eventType, id, message);
                        if (AutoFlush)
                        {
                            listener.Flush();
                        }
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
                            listener.TraceEvent(EventCache, AppName, eventType, id, message, args);
                            if (AutoFlush)
                            {
                                listener.Flush();
                            }
                        }
                    }
                    else
                    {
                        listener.TraceEvent(EventCache, AppName, eventType, id, message, args);
                        if (AutoFlush)
                        {
                            listener.Flush();
                        }
                    }
                }
            }
        }
        // The per-thread cache is cleared after every event so that per-event data is not reused by
        // the next one. This runs outside the locks.
        ClearManagerHandlers(EventCache);
    }internal class TraceConfig
    {
        /// <summary>
        /// TraceConfig is the settings bundle Refresh reads. A new instance has tracing enabled,
        /// indent size 4, autoflush off and the assert flag on.
        /// </summary>
        public bool TraceEnabled
        {
            get { return enable; }
            set { enable = value; }
        }
        public bool AutoFlush
        {
            get { return autoFlush; }
            set { autoFlush = value; }
        }
        public int IndentSize
        {
            get { return indentSize; }
            set { indentSize = value; }
        }
        /// <summary>
        /// The default list holds one DefaultTraceListener set to the current thread's indent level
        /// and the global indent size.
        /// </summary>
        public List<TraceListener> Listeners
        {
            get
            {
                if (listeners == null)
                {
                    listeners = new List<TraceListener>();
                    TraceListener listener = new DefaultTraceListener();
                    listener.IndentLevel = TraceInternal.indentLevel;
                    listener.IndentSize = TraceInternal.indentSize;
                    listeners.Add(listener);
                }
                return listeners;
            }
            set { listeners = value; }
        }
        public bool AssertUiEnabled
        {
            get { return needIndent; }
            set { needIndent = value; }
        }
        /// <summary>
        /// Returns a new instance on each call, so two defaults are different objects that still
        /// compare equal through Equals.
        /// </summary>
        public static TraceConfig Default
        {
            get { return new TraceConfig(); }
        }

        /// <summary>
        /// Compares all five fields, with the listener lists compared by reference. For example,
        /// two fresh defaults are equal until one of them creates its listener list.
        /// </summary>
        public override bool Equals(Object obj)
        {
            TraceConfig config = obj as TraceConfig;
            if (config != null)
            {
                if (this.enable != config.enable)
                {
                    return false;
                }
                if (autoFlush != config.autoFlush)
                {
                    return false;
                }
                if (indentSize != config.indentSize)
                {
                    return false;
                }
                if (listeners != config.listeners)
                {
                    return false;
                }
                if (needIndent != config.needIndent)
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The operands are cast to object for the null checks so these operators do not call
        /// themselves.
        /// </summary>
        public static bool operator !=(TraceConfig config1, TraceConfig config2)
        {
            bool cond1 = (object)config1 == null;
            bool cond2 = (object)config2 == null;
            if (cond1 && cond2)
            {
                return false;
            }
            return cond1 || cond2 || !config1.Equals(config2);
        }

        public static bool operator ==(TraceConfig config1, TraceConfig config2)
        {
            bool cond1 = (object)config1 == null;
            bool cond2 = (object)config2 == null;
            if (cond1 && cond2)
            {
                return true;
            }
            return !cond1 && !cond2 && config1.Equals(config2);
        }

        private bool enable = true;
        private bool autoFlush;
        private int indentSize = 4;

        private List<TraceListener> listeners;

        private bool needIndent = true;

    }}
