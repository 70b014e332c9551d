/*
 * Runs any number of millisecond timers from one shared background thread and can forward ticks to
 * the UI thread. Start adds a timer to a static list under syncRoot and starts the worker if none
 * is alive. Run adds the measured loop time to each timer's elapsed count and calls Tick once per
 * whole interval. A Tick that returns b posts the timer to a hidden window whose WndProc calls
 * Dispatched on that window's thread, and c removes the timer. The worker exits when the list
 * empties, and the next Start creates a new one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

internal sealed class IntervalTimer : IDisposable
{
    #region Enums
    /// <summary>What Run does after a tick: a goes on, b hands the timer to the UI thread (Dispatched), c stops the timer.</summary>
    public enum TickResult { a, b, c }
    public delegate TickResult TickHandler(IntervalTimer timer);
    public delegate void DispatchedHandler(IntervalTimer timer);
    #endregion

    #region Data

    #region Fields
    int tickCount = 0;
    double interval = 0;
    DispatchedHandler dispatched = null;
    TickHandler tick = null;
    bool paused = false;

    bool suspended = false;
    bool running = false;//started
    /// <summary>
    /// True while no dispatch is outstanding. Post clears it and the UI side sets it again, so each
    /// timer has at most one queued dispatch.
    /// </summary>
    bool ready = true;
    /// <summary>
    /// Milliseconds counted since the last tick. Only Run reads or writes it, and only while
    /// holding syncRoot.
    /// </summary>
    double elapsed = 0.0;
    #endregion

    #region Static

    // 静态变量
    class DispatchWindow : NativeWindow
    {
        /// <summary>
        /// Built through the static field below, so the handle and the Idle subscription belong to
        /// the thread that first uses IntervalTimer. WndProc and OnApplicationIdle run there, which
        /// is why handled has no lock.
        /// </summary>
        public DispatchWindow()
        {
            Application.Idle += new EventHandler(OnApplicationIdle);
            this.EnsureHandle();
        }
        void EnsureHandle()
        {
            if (this.Handle == IntPtr.Zero)
            {
                CreateParams cp = new CreateParams();
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    cp.Parent = new IntPtr(-3);
                }
                this.CreateHandle(cp);
            }
        }
        protected override void WndProc(ref Message m)
        {
            // Handles the message that Post sends. pending is locked because Post fills it from
            // the worker thread.
            if (m.Msg == DispatchMessageId)
            {
                IntervalTimer timer = null;
                lock (this)
                {
                    if (this.pending.Count > 0)
                    {
                        timer = this.pending.Dequeue();
                    }
                }

                // A timer stopped after it was posted skips its callback and becomes ready at
                // once. A running one stays not ready until the next Application.Idle, so if it is
                // suspended it counts again only after that.
                if (timer.running == true)
                {
                    if (timer.dispatched != null)
                    {
                        timer.dispatched(timer);
                    }
                    this.handled.Enqueue(timer);
                }
                else
                {
                    timer.ready = true;
                }
            }
            base.WndProc(ref m);
        }
        private void OnApplicationIdle(object sender, EventArgs e)
        {
            // Sets ready again on each timer dispatched since the last idle, so suspended timers
            // can advance.
            while (this.handled.Count > 0)
            {
                this.handled.Dequeue().ready = true;
            }
        }
        public void Post(IntervalTimer timer)
        {
            // A timer still waiting on its earlier dispatch is skipped, so repeated b results
            // before the UI catches up give only one message.
            if (timer.ready == true)
            {
                timer.ready = false;
                lock (this)
                {
                    this.pending.Enqueue(timer);
                }
                NativeMethods.PostMessage(base.Handle, DispatchMessageId, 0, 0);
            }
        }
        Queue<IntervalTimer> pending = new Queue<IntervalTimer>();
        Queue<IntervalTimer> handled = new Queue<IntervalTimer>();
        public static int DispatchMessageId = 0x0488;
    }
    static DispatchWindow dispatchWindow = new DispatchWindow();
    static List<IntervalTimer> timers = new List<IntervalTimer>();

    static Thread worker = null; 
    static object syncRoot = new object();
    #endregion
    #endregion

    #region Interface

    #region Propertys
    public int TickCount
    {
        get
        {
            return this.tickCount;
        }
        set
        {
            this.tickCount = value;
        }
    }
    public double Interval
    {
        get
        {
            return this.interval;
        }
        set
        {
            lock (this)
            {
                this.interval = value;
            }
        }
    }
    public DispatchedHandler Dispatched
    {
        get
        {
            return this.dispatched;
        }
        set
        {
            lock (this)
            {
                this.dispatched = value;
            }
        }
    }
    public TickHandler Tick
    {
        get
        {
            return this.tick;
        }
        set
        {
            lock (this)
            {
                this.tick = value;
            }
        }
    }
    public bool Paused
    {
        get
        {
            return this.paused;
        }
        set
        {
            this.paused = value;
        }
    }
    #endregion

    #region Properties
    public bool Suspended
    {
        get
        {
            return this.suspended;
        }
        set
        {
            this.suspended = value;
        }
    }
    public bool IsRunning
    {
        get
        {
            return this.running;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// The running check means a second Start never adds the timer to the list twice.
    /// </summary>
    public void Start()
    {
        if (!this.running)
        {
            this.running = true;
            Register(this);
        }
    }
    /// <summary>
    /// Unregister runs before running is cleared. Once it returns, the worker no longer ticks this
    /// timer, and any dispatch still pending sees running false and skips Dispatched.
    /// </summary>
    public void Stop()
    {
        if (this.running)
        {
            Unregister(this);
            this.running = false;
        }
    }
    #endregion

    #region IDisposable 成员

    public void Dispose()
    {
        this.Stop();
    }
    #endregion
    #endregion

    #region Implementation

    static void Register(IntervalTimer timer)
    {
        lock (syncRoot)
        {
            timers.Add(timer);
            // Run clears worker itself under this same lock, so only one worker loops at a time.
            if (worker == null)
            {
                worker = new Thread(Run);
                worker.IsBackground = true;
                worker.Start();
            }
        }
    }
    static void Unregister(IntervalTimer timer)
    {
        lock (syncRoot)
        {
            if (timers.Contains(timer))
            {
                timers.Remove(timer);
            }
        }
    }
    static void Run()
    {
        // The first pass assumes 5 ms. Later passes use the measured time of the previous pass,
        // including lock work and the 5 ms sleep, truncated to whole milliseconds.
        int step = 5;
        Stopwatch stopwatch = new Stopwatch();
        while (true)
        {
            stopwatch.Reset();
            stopwatch.Start();
            lock (syncRoot)
            {
                for (int i = 0; i < timers.Count; i++)
                {
                    IntervalTimer timer = timers[i];
                    if (timer.paused == false)
                    {
                        // A suspended timer advances only while no dispatch is outstanding. A
                        // paused timer never advances.
                        if (timer.suspended == false || timer.ready == true)
                        {
                            timer.elapsed += step;
                            // Catches up after a slow pass: with interval 20 and step 45, elapsed
                            // goes 45, 25, 5, which gives two ticks. With an interval of 0 or
                            // less, elapsed resets to 0, so that timer ticks once per pass.
                            while (timer.elapsed >= timer.interval && timer.elapsed > 0)
                            {
                                timer.elapsed = timer.interval > 0 ? timer.elapsed - timer.interval : 0;
                                timer.tickCount++;
                                if (timer.tick != null)
                                {
                                    // The handler runs on the worker thread with syncRoot held, so
                                    // Start or Stop calls from other threads wait until the pass
                                    // ends.
                                    TickResult result = timer.tick(timer);
                                    if (result == TickResult.b)
                                    {
                                        dispatchWindow.Post(timer);
                                    }
                                    else if (result == TickResult.c)
                                    {
                                        // Decrementing i keeps the loop from skipping the timer
                                        // that moves into this slot. The break leaves the catch-up
                                        // loop for the removed timer.
                                        timers.RemoveAt(i);
                                        i--;
                                        timer.running = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Clearing worker under the lock lets the next Register start a new thread.
                if (timers.Count == 0)
                {
                    stopwatch.Stop();
                    worker = null;
                    break;
                }

            }
            Thread.Sleep(5);
            stopwatch.Stop();
            // This value is what every timer gains on the next pass.
            step = (int)stopwatch.ElapsedMilliseconds;
        }
    }
    #endregion
}
