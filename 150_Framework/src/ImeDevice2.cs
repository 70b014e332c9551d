/*
 * Core of the IME wrapper, bound to one owner window. It lazily creates the single status window,
 * composition window and candidate-window collection, each of which stores itself back into this
 * object. It also holds four candidate window slots. A context held in the context field disables
 * input on the owner, so IsEnabled just checks whether that field is null; other members create a
 * short-lived ImeContext per call. In custom mode a message filter is registered on the owner and
 * removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

internal sealed partial class ImeDevice2 : IDisposable
{
    /// <summary>
    /// Owner window. Its Handle is used for the native calls, and while it is zero the IsDisabled
    /// setter does nothing.
    /// </summary>
    private System.Windows.Forms.IWin32Window window;
    private ImeMode2 mode;
    private bool disposed;
    /// <summary>
    /// Always created, but registered with the owner only in custom mode.
    /// </summary>
    private ImeMessageFilter filter;
    private ImeStatusWindow statusWindow;
    private ImeCompositionWindow compositionWindow;
    private ImeCandidateWindowCollection candidateWindowCollection;
    /// <summary>
    /// Non-null only while input has been disabled through IsEnabled.
    /// </summary>
    private ImeContext context;
    private EventHandler stateChanged;
    private EventHandler modeChanged;

    /// <summary>
    /// Create new instance of <see cref="ImeDevice2"/> class using given <see cref="System.Windows.Forms.IWin32Window"/> as parent window.
    /// </summary>
    /// <param name="owner">Parent window whose ime status, composition and candidate windows are controlled.</param>
    public ImeDevice2(System.Windows.Forms.IWin32Window owner)
        : this(owner, ImeMode2.Native)
    {
    }

    /// <summary>
    /// Four slots, so candidate indices run from 0 to 3. Notification bits above 0x8 never match a
    /// slot.
    /// </summary>
    ImeCandidateWindow[] candidateWindows = new ImeCandidateWindow[4];
    /// <summary>
    /// Create new instance of <see cref="ImeDevice2"/> class using given <see cref="System.Windows.Forms.IWin32Window"/> as parent window and specified <see cref="ImeMode2"/>.
    /// </summary>
    /// <param name="owner">Parent window whose ime status, composition and candidate windows are controlled.</param>
    /// <param name="imeMode"><see cref="ImeMode2"/> of the device; in custom mode the message filter is registered on the parent.</param>
    public ImeDevice2(System.Windows.Forms.IWin32Window owner, ImeMode2 imeMode)
    {
        window = owner;
        filter = new ImeMessageFilter(this);

        // Custom mode takes effect only when the owner implements IFilterRegistry. Otherwise the
        // request falls back to Native and no filter is added.
        if (imeMode == ImeMode2.Custom && owner is IFilterRegistry)
        {
            mode = ImeMode2.Custom;
            (window as IFilterRegistry).AddFilter(filter);
        }
        else
            mode = ImeMode2.Native;
    }

    #region device level

    /// <summary>
    /// Mode of the ime device.
    /// </summary>
    public ImeMode2 Mode
    {
        get { return mode; }
    }

    /// <summary>
    /// Get or set current input language used by ime device.
    /// </summary>
    public System.Windows.Forms.InputLanguage CurrentLanguage
    {
        get
        {
            return InputLanguage.CurrentInputLanguage;
        }
        set
        {
            // The setter does nothing unless IsAvailable is true. The getter has no such check.
            if (IsAvailable)
                InputLanguage.CurrentInputLanguage = value;
        }
    }

    /// <summary>
    /// Get whether both the ime status window and the composition window are open.
    /// </summary>
    public bool IsOpen
    {
        // Reading this creates the status and composition windows if they are missing. Because the
        // status window reports open whenever a context is valid, the result mostly depends on
        // whether a composition string exists.
        get { return StatusWindow.IsOpen && CompositionWindow.IsOpen; }
    }
    #endregion

    #region controls

    /// <summary>
    /// Get a <see cref="ImeStatusWindow"/> class to give control on ime status window.
    /// </summary>
    public ImeStatusWindow StatusWindow
    {
        get
        {
            // The constructor stores the new window in statusWindow, so the next call returns the
            // same instance.
            return statusWindow == null ? new ImeStatusWindow(this) : statusWindow;
        }
    }

    /// <summary>
    /// Get a <see cref="ImeCompositionWindow"/> class to give control on ime composition window.
    /// </summary>
    public ImeCompositionWindow CompositionWindow
    {
        get
        {
            // Creation stores the window in compositionWindow, so the same instance is returned
            // afterwards.
            return compositionWindow == null ? new ImeCompositionWindow(this) : compositionWindow;
        }
    }

    /// <summary>
    /// Get a <see cref="ImeCandidateWindowCollection"/> class to give control on ime candidate windows.
    /// </summary>
    public ImeCandidateWindowCollection CandidateWindows
    {
        get
        {
            return candidateWindowCollection == null ? new ImeCandidateWindowCollection(this) : candidateWindowCollection;
        }
    }

    /// <summary>
    /// Enabling clears the field before it re-enables and disposes the old context, so IsEnabled
    /// already reads true when ConfigurationChanged is raised. Enabling when already enabled raises
    /// nothing. Disabling drops any existing context first and then creates and disables a new one,
    /// so disabling twice replaces the context and raises the event each time.
    /// </summary>
    public bool IsEnabled
    {
        get { return context == null; }
        set
        {
            if (value)
            {
                if (!IsEnabled)
                {
                    ImeContext oldContext = context;
                    context = null;
                    oldContext.IsDisabled = false;
                    oldContext.Dispose();
                    StatusWindow.OnConfigurationChanged(EventArgs.Empty);
                }
            }
            else
            {
                if (!IsEnabled)
                {
                    ImeContext oldContext = context;
                    context = null;
                    oldContext.Dispose();
                }
                // The new context starts with IsDisabled false, so setting it to true leaves the
                // window with no context, which turns input off.
                context = new ImeContext(this);
                context.IsDisabled = true;
                StatusWindow.OnConfigurationChanged(EventArgs.Empty);
            }
        }
    }
    #endregion

    #region events

    public event EventHandler StateChanged
    {
        add
        {
            EventHandler eventHandler = stateChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 =
                    (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler =
                    System.Threading.Interlocked.CompareExchange(ref stateChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = stateChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 =
                    (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler =
                    System.Threading.Interlocked.CompareExchange(ref stateChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    public event EventHandler ModeChanged
    {
        add
        {
            EventHandler eventHandler = modeChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 =
                    (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler =
                    System.Threading.Interlocked.CompareExchange(ref modeChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = modeChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 =
                    (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler =
                    System.Threading.Interlocked.CompareExchange(ref modeChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }
    #endregion

    #region public methods

    /// <summary>
    /// Conversion candidates for text in the normal direction.
    /// </summary>
    public string[] GetResultStrings(string text)
    {
        return GetResults(text, false);
    }

    /// <summary>
    /// Reverse conversion of text, from converted form back to readings.
    /// </summary>
    public string[] GetResultReadings(string text)
    {
        return GetResults(text, true);
    }

    /// <summary>
    /// Size query with no buffer, then a fill. The header has the count at byte 8 and one offset
    /// per item from byte 24. Each item spans from its offset to the next, is decoded with the
    /// system default code page and cut at its first NUL. Null or empty text, no context, or a size
    /// of 0 or less returns an empty array.
    /// </summary>
    private string[] GetResults(string text, bool reverse)
    {
        if (string.IsNullOrEmpty(text))
            return new string[0];
        using (ImeContext imeContext = new ImeContext(this))
        {
            if (!imeContext.IsValid)
                return new string[0];
            //GCL_CONVERSION = 1 GCL_REVERSECONVERSION = 2
            int flag = reverse ? 2 : 1;
            int keyboardLayout = NativeMethods.GetKeyboardLayout(0);
            int size = NativeMethods.ImmGetConversionList(keyboardLayout, imeContext.Handle, text, IntPtr.Zero, 0, flag);
            if (size <= 0)
                return new string[0];
            IntPtr pBlock = Marshal.AllocHGlobal(size);
            NativeMethods.ImmGetConversionList(keyboardLayout, imeContext.Handle, text, pBlock, size, flag);

            int hdr_dwCount = Marshal.ReadInt32(pBlock, sizeof(uint) * 2);

            int[] hdr_dwOffset = new int[hdr_dwCount + 1];
            for (int i = 0; i < hdr_dwCount; i++)
            {
                hdr_dwOffset[i] = Marshal.ReadInt32(pBlock, i * sizeof(int) + sizeof(uint) * 6);
            }
            // A sentinel end offset lets the last item's length be computed like the others. For
            // example, with size 40 and a last offset of 32, the length is 40 - 32 = 8 bytes.
            hdr_dwOffset[hdr_dwCount] = size;
            var list = new string[hdr_dwCount];
            for (int i = 0; i < hdr_dwCount; i++)
            {
                var itemLen = hdr_dwOffset[i + 1] - hdr_dwOffset[i];
                var itemIndex = hdr_dwOffset[i];
                byte[] IMECharArray = new byte[itemLen];
                for (int j = 0; j < itemLen; j++)
                {
                    IMECharArray[j] = Marshal.ReadByte(pBlock, itemIndex++);
                }
                Decoder decoder = Encoding.Default.GetDecoder();
                char[] block_char = new char[itemLen];
                decoder.GetChars(IMECharArray, 0, itemLen, block_char, 0);
                list[i] = new string(block_char);
                // Cutting at the first NUL drops the terminator and any padding up to the next
                // item's offset.
                list[i] = list[i].Substring(0, list[i].IndexOf('\0'));
            }
            Marshal.FreeHGlobal(pBlock);
            // Removes duplicates and keeps the order of first occurrence. List.Contains makes this
            // quadratic in the item count.
            List<string> list2 = new List<string>();
            foreach (string str in list)
            {
                if (!list2.Contains(str))
                    list2.Add(str);
            }
            return list2.ToArray();
        }
    }

    /// <summary>
    /// Passes the command's integer value to ImmSimulateHotKey as the hot-key id for the owner
    /// window, and only when IsAvailable is true.
    /// </summary>
    public void SendCommand(ImeCommand command)
    {
        if (IsAvailable)
            NativeMethods.ImmSimulateHotKey(window.Handle, (int)command);
    }
    #endregion

    #region private methods

    private void OnPostFilterMessage(ref System.Windows.Forms.Message m)
    {
    }
    #endregion

    #region IDisposable 成员

    public void Dispose()
    {
        // Re-enabling the context before disposing lets the IsDisabled setter turn input back on
        // while the handle is still known.
        if (context != null)
        {
            context.IsDisabled = false;
            context.Dispose();
            context = null;
        }

        // Only custom mode registered the filter, so only custom mode removes it.
        if (mode == ImeMode2.Custom)
            (window as IFilterRegistry).RemoveFilter(filter);

        disposed = true;
    }

    #endregion

    #region ime events

    private void OnStateChanged(EventArgs e)
    {
        if (stateChanged != null)
        {
            stateChanged(this, e);
        }
    }

    private void OnModeChanged(EventArgs e)
    {
        if (modeChanged != null)
        {
            modeChanged(this, e);
        }
    }
    #endregion

    internal sealed partial class ImeContext : IDisposable
    {
        /// <summary>
        /// Device whose owner window handle the context acts on.
        /// </summary>
        private ImeDevice2 device;
        /// <summary>
        /// ownContext is the context this object created. originalContext is returned by Handle
        /// while ownsContext is false.
        /// </summary>
        private IntPtr ownContext;
        private IntPtr originalContext;
        private bool ownsContext;
        private bool isDisabled;

        /// <summary>
        /// Runs Dispose(false) only if Dispose was never called, because Dispose suppresses
        /// finalization.
        /// </summary>
        ~ImeContext()
        {
            Dispose(false);
        }
        public ImeDevice2 Device
        {
            get
            {
                return device;
            }
        }

        public IntPtr Handle
        {
            get
            {
                if (ownsContext)
                    return ownContext;
                return originalContext;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public bool IsDisabled
        {
            get
            {
                return isDisabled;
            }
            set
            {
                // Does nothing while the owner window has no handle or the value is unchanged. In
                // those cases isDisabled is not updated either.
                if (device.window.Handle == IntPtr.Zero || IsDisabled == value)
                    return;
                isDisabled = value;
                if (!value)
                {
                    // A context is created only once and reused on later enables. ownsContext
                    // marks that it must be destroyed here.
                    if (ownContext == IntPtr.Zero)
                    {
                        ownContext = NativeMethods.ImmCreateContext();
                        ownsContext = true;
                    }
                    NativeMethods.ImmAssociateContext(device.window.Handle, ownContext);
                }
                else
                {
                    // Releases whichever context Handle currently returns. An owned context is
                    // destroyed and zeroed. Otherwise ownsContext is set so that Handle returns
                    // ownContext from then on. Finally no context is associated with the window.
                    NativeMethods.ImmReleaseContext(device.window.Handle, Handle);
                    if (ownsContext)
                    {
                        NativeMethods.ImmDestroyContext(ownContext);
                        ownContext = IntPtr.Zero;
                    }
                    else
                        ownsContext = true;

                    NativeMethods.ImmAssociateContext(device.window.Handle, IntPtr.Zero);
                }
            }
        }
    }

    /// <summary>
    /// Base for the three window kinds. Show and Hide both go through the derived IsOpen setter,
    /// and ProcessMessage ignores messages unless it is overridden.
    /// </summary>
    internal abstract class ImeWindow
    {
        private ImeDevice2 device;

        public ImeWindow(ImeDevice2 device)
        {
            this.device = device;
        }
        public ImeDevice2 Device
        {
            get
            {
                return device;
            }
        }

        internal virtual void ProcessMessage(ref System.Windows.Forms.Message m)
        {

        }

        public abstract bool IsOpen { get; set; }

        public abstract Point Position { get; set; }
        /// <summary>
        /// Runs the derived IsOpen setter. ImeCompositionWindow hides this method, so which Show
        /// runs depends on the static type of the reference.
        /// </summary>
        public void Show()
        {
            IsOpen = true;
        }
        public void Hide()
        {
            IsOpen = false;
        }
    }

    /// <summary>
    /// Adapter registered on the owner in custom mode. It forwards pre- and post-filter calls to
    /// the device and returns the device's pre-filter result unchanged.
    /// </summary>
    private class ImeMessageFilter : IFilterHandler
    {
        private ImeDevice2 device;

        public ImeMessageFilter(ImeDevice2 device)
        {
            this.device = device;
        }

        public bool PreFilterMessage(ref System.Windows.Forms.Message m)
        {
            return device.OnPreFilterMessage(ref m);
        }

        public void PostFilterMessage(ref System.Windows.Forms.Message m)
        {
            device.OnPostFilterMessage(ref m);
        }
    }
}
