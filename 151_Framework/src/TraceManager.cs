/*
 * Static trace facade that forwards writes, failures and typed events to a list of TraceListener
 * objects, but only after EnableTrace has switched tracing on. Indent size, auto-flush, global
 * locking and the listener list come from a TraceConfiguration. ApplyConfiguration copies those
 * settings into static fields the first time it runs, and most accessors call it before reading.
 * Each output method either holds syncRoot around the whole listener loop, when UseGlobalLock is
 * set, or locks each listener that is not thread safe on its own. Indent level and the event cache
 * are per thread; all other state is shared.
 */
using System;
using System.Diagnostics;

internal static class TraceManager
{
    /// <summary>
    /// Guards the listener list, indent changes, Close and, when UseGlobalLock is true, every
    /// output call.
    /// </summary>
    internal static readonly object syncRoot;

    /// <summary>
    /// Set only by EnableTrace. While it is false, Write, Fail and TraceEvent return at once; Flush
    /// and Close do not check it.
    /// </summary>
    private static bool enabled;

    private static string appName;

    private static bool autoFlush;

    [ThreadStatic]
    private static TraceEventCache eventCache;

    /// <summary>
    /// Per thread, yet IndentLevel, Indent and Unindent copy it onto the shared listeners, so the
    /// last thread to change it decides the indent listeners use.
    /// </summary>
    [ThreadStatic]
    private static int indentLevel;

    /// <summary>
    /// Shared by all threads. SetIndentSize keeps it at zero or above and copies it to every
    /// listener.
    /// </summary>
    private static int indentSize;

    /// <summary>
    /// Null until the Listeners getter first runs. IndentLevel, SetIndentSize, ApplyConfiguration,
    /// Flush and Close treat null as "no listeners yet" and skip their listener work.
    /// </summary>
    private static System.Collections.Generic.List<TraceListener> listeners;

    /// <summary>
    /// After the first ApplyConfiguration, later configurations no longer reset indentSize,
    /// autoFlush or useGlobalLock; only the property setters change them.
    /// </summary>
    private static bool settingsInitialized;

    /// <summary>
    /// Picks between one lock around each whole output call and per-listener locks.
    /// </summary>
    private static bool useGlobalLock;

    private static TraceConfiguration configuration;

    static TraceManager()
    {
        enabled = false;
        // A ThreadStatic assignment here only affects the thread running the static constructor.
        // Other threads start with null and get their cache from EventCache.
        TraceManager.eventCache = null;
        appName = null;
        TraceManager.syncRoot = new object();
    }

    internal static TraceConfiguration Configuration
    {
        get
        {
            // A fresh default configuration is created on first access. Settings and listeners are
            // applied only when ApplyConfiguration later runs.
            if (TraceManager.configuration == null)
                TraceManager.configuration = TraceConfiguration.DefaultDiagnosticsConfiguration;
            return TraceManager.configuration;
        }
    }

    internal static bool Enable => enabled;

    internal static string AppName
    {
        get
        {
            // Element 0 of the command-line arguments is the program path. Only its file name is
            // kept, and it is cached for later events.
            if (appName == null)
                appName = System.IO.Path
                    .GetFileName(System.Environment.GetCommandLineArgs()[0]);
            return appName;
        }
    }

    internal static TraceEventCache EventCache
    {
        get
        {
            if (TraceManager.eventCache == null)
                TraceManager.eventCache = new TraceEventCache();
            return TraceManager.eventCache;
        }
    }

    internal static bool AutoFlush
    {
        get
        {
            // Applying first ensures the cached flag was initialised from the configuration at
            // least once before it is returned.
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            return TraceManager.autoFlush;
        }
        set
        {
            // Written to the configuration and to the cache, because once settingsInitialized is
            // true ApplyConfiguration no longer copies settings from the configuration.
            TraceManager.Configuration.AutoFlush = value;
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            TraceManager.autoFlush = value;
        }
    }

    internal static int IndentLevel
    {
        get => TraceManager.indentLevel;
        set
        {
            lock  (TraceManager.syncRoot)
            {
                // Negative levels are clamped to 0.
                if (value < 0)
                    value = 0;
                TraceManager.indentLevel = value;
                // With no listener list yet, only the field changes. A default list the
                // configuration creates later copies this thread's level.
                if (TraceManager.listeners == null)
                    return;
                foreach (TraceListener listener in TraceManager.Listeners)
                    listener.IndentLevel = TraceManager.indentLevel;
            }
        }
    }

    internal static int IndentSize
    {
        get
        {
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            return TraceManager.indentSize;
        }
        set
        {
            // Same pattern as AutoFlush. SetIndentSize then pushes the new size to any existing
            // listeners.
            TraceManager.Configuration.IndentSize = value;
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            TraceManager.SetIndentSize(value);
        }
    }

    internal static System.Collections.Generic.List<TraceListener> Listeners
    {
        get
        {
            // Double-checked: the reference is tested without the lock and again inside it, so
            // only one thread assigns the list.
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            if (TraceManager.listeners == null)
                lock  (TraceManager.syncRoot)
                {
                    if (TraceManager.listeners == null)
                        TraceManager.listeners = TraceManager.Configuration.Listeners;
                }
            return TraceManager.listeners;
        }
    }

    internal static bool UseGlobalLock
    {
        get
        {
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            return TraceManager.useGlobalLock;
        }
        set
        {
            TraceManager.Configuration.UseGlobalLock = value;
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            // The cache is set explicitly for the same reason as in AutoFlush.
            TraceManager.useGlobalLock = value;
        }
    }

    /// <summary>
    /// A null argument means a new default configuration. Nothing in this class ever sets enabled
    /// back to false. If settings were already initialised, a different configuration replaces the
    /// reference and the listener list and leaves the cached settings as they were.
    /// </summary>
    public static void EnableTrace(TraceConfiguration config)
    {
        if (config == null)
            config = TraceConfiguration.DefaultDiagnosticsConfiguration;
        if (!TraceManager.enabled)
            TraceManager.enabled = true;
        TraceManager.ApplyConfiguration(config);
    }

    /// <summary>
    /// The != check uses TraceConfiguration equality, which compares values. Once settings are
    /// initialized, a configuration equal to the current one, with the same listener list, is not
    /// swapped in.
    /// </summary>
    private static void ApplyConfiguration(TraceConfiguration newConfiguration)
    {
        // Example: on the first call settingsInitialized is false, so the configuration is stored
        // and its defaults are copied in (indent size 4, auto-flush off, global lock on). A later
        // call passing Configuration itself compares equal and changes nothing.
        if (TraceManager.configuration != newConfiguration || !TraceManager.settingsInitialized)
        {
            TraceManager.configuration = newConfiguration;
            // The listener list is replaced only once one exists. Otherwise the Listeners getter
            // fetches it lazily from the new configuration.
            if (TraceManager.listeners != null)
                TraceManager.listeners = newConfiguration.Listeners;
            if (!TraceManager.settingsInitialized)
            {
                // SetIndentSize also pushes the size to any listeners already in place.
                TraceManager.SetIndentSize(newConfiguration.IndentSize);
                TraceManager.autoFlush = newConfiguration.AutoFlush;
                TraceManager.useGlobalLock = newConfiguration.UseGlobalLock;
                TraceManager.settingsInitialized = true;
            }
        }
    }

    private static void SetIndentSize(int size)
    {
        lock  (TraceManager.syncRoot)
        {
            // Negative sizes are clamped, so SetIndentSize(-2) stores 0.
            if (size < 0)
                size = 0;
            TraceManager.indentSize = size;
            // Before any listener list exists, only the field changes. A configuration's default
            // list created later copies indentSize into its listener.
            if (TraceManager.listeners == null)
                return;
            foreach (TraceListener listener in TraceManager.Listeners)
                listener.IndentSize = TraceManager.indentSize;
        }
    }

    public static void Indent()
    {
        lock  (TraceManager.syncRoot)
        {
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            // Saturates at int.MaxValue instead of overflowing to a negative level.
            if (TraceManager.indentLevel < int.MaxValue)
                ++TraceManager.indentLevel;
            // Unlike the IndentLevel setter, this goes through Listeners, so Indent creates the
            // listener list if there is none yet.
            foreach (TraceListener listener in TraceManager.Listeners)
                listener.IndentLevel = TraceManager.indentLevel;
        }
    }

    public static void Unindent()
    {
        lock  (TraceManager.syncRoot)
        {
            TraceManager.ApplyConfiguration(TraceManager.Configuration);
            // Stops at 0, so extra Unindent calls leave the level at 0.
            if (TraceManager.indentLevel > 0)
                --TraceManager.indentLevel;
            foreach (TraceListener listener in TraceManager.Listeners)
                listener.IndentLevel = TraceManager.indentLevel;
        }
    }

    /// <summary>
    /// Looks up a non-public instance Clear method on TraceEventCache by reflection and invokes it
    /// if one is found. Any exception from the lookup or the call is swallowed, so this method does
    /// not throw.
    /// </summary>
    private static void ClearEventCache(TraceEventCache cache)
    {
        try
        {
            System.Reflection.MethodInfo clearMethod = typeof(TraceEventCache)
                .GetMethod("Clear", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (clearMethod != null)
                clearMethod.Invoke(cache, null);
        }
        catch
        {
        }
    }

    /// <summary>
    /// All three Assert overloads call Fail only when the condition is false. Fail itself does
    /// nothing while tracing is disabled.
    /// </summary>
    public static void Assert(bool condition)
    {
        if (!condition)
            TraceManager.Fail(string.Empty);
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
            TraceManager.Fail(message);
    }

    public static void Assert(bool condition, string message, string detailMessage)
    {
        if (!condition)
            TraceManager.Fail(message, detailMessage);
    }

    public static void Fail(string message)
    {
        // Returning here keeps a false Assert from creating the listener list while tracing is
        // off.
        if (!TraceManager.Enable)
            return;
        // With the global lock, every listener is written under syncRoot as one unit, so
        // concurrent calls do not interleave across listeners.
        if (TraceManager.UseGlobalLock)
        {
            object lockObject = TraceManager.syncRoot;
            bool lockTaken = false;
            try
            {
                // The ref lockTaken form lets the finally block release the lock only if it was
                // really acquired.
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                foreach (TraceListener listener in TraceManager.Listeners)
                {
                    listener.Fail(message);
                    // AutoFlush is read once per listener, and each read calls ApplyConfiguration.
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(lockObject);
            }
        }
        else
        {
            foreach (TraceListener listener in TraceManager.Listeners)
            {
                // Without the global lock, only listeners reporting IsThreadSafe as false are
                // locked, each on the listener object itself. Thread-safe listeners are called
                // without any lock.
                if (!listener.IsThreadSafe)
                {
                    TraceListener listenerLock = listener;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(listenerLock, ref lockTaken);
                        listener.Fail(message);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(listenerLock);
                    }
                }
                else
                {
                    listener.Fail(message);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Same locking scheme as the one-argument Fail, passing both texts to each listener.
    /// </summary>
    public static void Fail(string message, string detailMessage)
    {
        if (!TraceManager.Enable)
            return;
        if (TraceManager.UseGlobalLock)
        {
            object lockObject = TraceManager.syncRoot;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                foreach (TraceListener listener in TraceManager.Listeners)
                {
                    listener.Fail(message, detailMessage);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(lockObject);
            }
        }
        else
        {
            foreach (TraceListener listener in TraceManager.Listeners)
            {
                if (!listener.IsThreadSafe)
                {
                    TraceListener listenerLock = listener;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(listenerLock, ref lockTaken);
                        listener.Fail(message, detailMessage);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(listenerLock);
                    }
                }
                else
                {
                    listener.Fail(message, detailMessage);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
        }
    }

    public static void Flush()
    {
        // Does nothing before a listener list exists. Unlike Write, it flushes even when tracing
        // is disabled.
        if (TraceManager.listeners == null)
            return;
        if (TraceManager.UseGlobalLock)
        {
            object lockObject = TraceManager.syncRoot;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                foreach (TraceListener listener in TraceManager.Listeners)
                    listener.Flush();
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(lockObject);
            }
        }
        else
        {
            foreach (TraceListener listener in TraceManager.Listeners)
            {
                if (!listener.IsThreadSafe)
                {
                    TraceListener listenerLock = listener;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(listenerLock, ref lockTaken);
                        listener.Flush();
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(listenerLock);
                    }
                }
                else
                    listener.Flush();
            }
        }
    }

    public static void Close()
    {
        // Same early exit. Listeners are closed under syncRoot whatever UseGlobalLock says, and
        // the list itself is kept.
        if (TraceManager.listeners == null)
            return;
        lock  (TraceManager.syncRoot)
        {
            foreach (TraceListener listener in TraceManager.Listeners)
                listener.Close();
        }
    }

    /// <summary>
    /// Same enabled check and locking scheme as Fail, using each listener's Write(object) overload.
    /// </summary>
    public static void Write(object value)
    {
        if (!TraceManager.Enable)
            return;
        if (TraceManager.UseGlobalLock)
        {
            object lockObject = TraceManager.syncRoot;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                foreach (TraceListener listener in TraceManager.Listeners)
                {
                    listener.Write(value);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(lockObject);
            }
        }
        else
        {
            foreach (TraceListener listener in TraceManager.Listeners)
            {
                if (!listener.IsThreadSafe)
                {
                    TraceListener listenerLock = listener;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(listenerLock, ref lockTaken);
                        listener.Write(value);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(listenerLock);
                    }
                }
                else
                {
                    listener.Write(value);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Same as Write(object), but calls the string overload of Write on each listener.
    /// </summary>
    public static void Write(string message)
    {
        if (!TraceManager.Enable)
            return;
        if (TraceManager.UseGlobalLock)
        {
            object lockObject = TraceManager.syncRoot;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                foreach (TraceListener listener in TraceManager.Listeners)
                {
                    listener.Write(message);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(lockObject);
            }
        }
        else
        {
            foreach (TraceListener listener in TraceManager.Listeners)
            {
                if (!listener.IsThreadSafe)
                {
                    TraceListener listenerLock = listener;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(listenerLock, ref lockTaken);
                        listener.Write(message);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(listenerLock);
                    }
                }
                else
                {
                    listener.Write(message);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
        }
    }

    /// <summary>
    /// Tests only the condition here; the enabled check is left to Write.
    /// </summary>
    public static void WriteIf(bool condition, object value)
    {
        if (!condition)
            return;
        TraceManager.Write(value);
    }

    public static void WriteIf(bool condition, string message)
    {
        if (!condition)
            return;
        TraceManager.Write(message);
    }

    /// <summary>
    /// Every Trace* helper sends event id 0. The message-only overloads pass null args, so
    /// TraceEvent treats the text as a plain message and does not format it.
    /// </summary>
    public static void TraceError(string message)
    {
        TraceManager.TraceEvent(TraceEventType.Error, 0, message, null);
    }

    public static void TraceError(string format, params object[] args)
    {
        TraceManager.TraceEvent(TraceEventType.Error, 0, format, args);
    }

    public static void TraceInformation(string message)
    {
        TraceManager.TraceEvent(TraceEventType.Information, 0, message, null);
    }

    public static void TraceInformation(string format, params object[] args)
    {
        TraceManager.TraceEvent(TraceEventType.Information, 0, format, args);
    }

    public static void TraceWarning(string message)
    {
        TraceManager.TraceEvent(TraceEventType.Warning, 0, message, null);
    }

    public static void TraceWarning(string format, params object[] args)
    {
        TraceManager.TraceEvent(TraceEventType.Warning, 0, format, args);
    }

    /// <summary>
    /// Common path for the Trace* helpers. The event type and id are passed to each listener
    /// unchanged.
    /// </summary>
    internal static void TraceEvent(
        TraceEventType   eventType,
        int   id,
        string   format,
        params object[] args)
    {
        if (!TraceManager.Enable)
            return;
        if (TraceManager.UseGlobalLock)
        {
            object lockObject = TraceManager.syncRoot;
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                // A null args array selects the listener overload that takes the text as a
                // message. Otherwise format and args are handed on together for formatting.
                if (args == null)
                {
                    foreach (TraceListener listener in TraceManager.Listeners)
                    {
                        // EventCache is this thread's instance, so all listeners receive the same
                        // cached data for a single event.
                        listener.TraceEvent(TraceManager.EventCache, TraceManager.AppName, eventType, id, format);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                }
                else
                {
                    foreach (TraceListener listener in TraceManager.Listeners)
                    {
                        listener.TraceEvent(TraceManager.EventCache, TraceManager.AppName, eventType, id, format, args);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(lockObject);
            }
        }
        else if (args == null)
        {
            // Without the global lock, the two args cases are written out separately so each
            // listener gets the right overload, under its own lock when it is not thread safe.
            foreach (TraceListener listener in TraceManager.Listeners)
            {
                if (!listener.IsThreadSafe)
                {
                    TraceListener listenerLock = listener;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(listenerLock, ref lockTaken);
                        listener.TraceEvent(TraceManager.EventCache, TraceManager.AppName, eventType, id, format);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(listenerLock);
                    }
                }
                else
                {
                    listener.TraceEvent(TraceManager.EventCache, TraceManager.AppName, eventType, id, format);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
        }
        else
        {
            foreach (TraceListener listener in TraceManager.Listeners)
            {
                if (!listener.IsThreadSafe)
                {
                    TraceListener listenerLock = listener;
                    bool lockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(listenerLock, ref lockTaken);
                        listener.TraceEvent(TraceManager.EventCache, TraceManager.AppName, eventType, id, format, args);
                        if (TraceManager.AutoFlush)
                            listener.Flush();
                    }
                    finally
                    {
                        if (lockTaken)
                            System.Threading.Monitor.Exit(listenerLock);
                    }
                }
                else
                {
                    listener.TraceEvent(TraceManager.EventCache, TraceManager.AppName, eventType, id, format, args);
                    if (TraceManager.AutoFlush)
                        listener.Flush();
                }
            }
        }

        // Clears this thread's cache after each delivered event, so the next event on the thread
        // does not reuse its captured values.
        TraceManager.ClearEventCache(TraceManager.EventCache);
    }

    /// <summary>
    /// Holds the settings and listener list that ApplyConfiguration copies from. Equality compares
    /// every setting and requires the very same listener list object.
    /// </summary>
    internal class TraceConfiguration
    {
        /// <summary>
        /// Defaults: auto-flush off, global lock on, indent size 4.
        /// </summary>
        private bool autoFlush;
        private System.Collections.Generic.List<TraceListener> listeners;
        private bool assertUIEnabled = true;
        private bool useGlobalLock = true;
        private int indentSize = 4;

        public TraceConfiguration()
        {
        }

        /// <summary>
        /// Returns a new instance on each access. Comparisons with == still succeed through value
        /// equality as long as neither instance has built its listener list.
        /// </summary>
        public static TraceConfiguration DefaultDiagnosticsConfiguration => new TraceConfiguration();

        /// <summary>
        /// Two nulls are equal, and a single null is unequal; otherwise Equals decides.
        /// ReferenceEquals is used so the operators do not call themselves recursively.
        /// </summary>
        public static bool operator !=(TraceConfiguration config1, TraceConfiguration config2)
        {
            bool firstIsNull = ReferenceEquals(config1, null);
            bool secondIsNull = ReferenceEquals(config2, null);
            if (firstIsNull & secondIsNull)
                return false;
            return firstIsNull || secondIsNull || !config1.Equals(config2);
        }

        public static bool operator ==(TraceConfiguration config1, TraceConfiguration config2)
        {
            bool firstIsNull = ReferenceEquals(config1, null);
            bool secondIsNull = ReferenceEquals(config2, null);
            if (firstIsNull & secondIsNull)
                return true;
            return !firstIsNull && !secondIsNull && config1.Equals(config2);
        }

        public bool AssertUIEnabled
        {
            get => assertUIEnabled;
            set => assertUIEnabled = value;
        }

        public bool AutoFlush
        {
            get => autoFlush;
            set => autoFlush = value;
        }

        public int IndentSize
        {
            get => indentSize;
            set => indentSize = value;
        }

        public System.Collections.Generic.List<TraceListener> Listeners
        {
            get
            {
                // Created lazily with a single DefaultTraceListener whose indent copies
                // TraceManager's current level, taken from the calling thread, and its shared
                // size.
                if (listeners == null)
                {
                    listeners = new System.Collections.Generic.List<TraceListener>();
                    TraceListener defaultListener = new DefaultTraceListener();
                    defaultListener.IndentLevel = TraceManager.indentLevel;
                    defaultListener.IndentSize = TraceManager.indentSize;
                    listeners.Add(defaultListener);
                }
                return listeners;
            }
            set => listeners = value;
        }

        public bool UseGlobalLock
        {
            get => useGlobalLock;
            set => useGlobalLock = value;
        }

        public override bool Equals(object obj)
        {
            TraceConfiguration other = obj as TraceConfiguration;
            // Listener lists are compared by reference. Two configurations with separate but
            // identical lists are unequal, while two that have not built a list yet (both null)
            // compare equal.
            if (other != null && assertUIEnabled == other.assertUIEnabled && autoFlush == other.autoFlush && indentSize == other.indentSize && ReferenceEquals(listeners, other.listeners) && useGlobalLock == other.useGlobalLock)
                return true;
            return false;
        }

        public override int GetHashCode() => base.GetHashCode();
    }
}
