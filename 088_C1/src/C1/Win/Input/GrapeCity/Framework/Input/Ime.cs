using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using C1.Framework;
using C1.Framework.Drawing.Gdi;
// The IME's native calls (UnsafeNativeMethods), structures (NativeMethods) and composition font are 094's built platform layer (one copy each).
using FontBuilder = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.FontBuilder;
using GdiNative = GrapeCity.Framework.Spread.InputMan.CellType.Platform.UnsafeNativeMethods;

namespace C1.Win.Input.GrapeCity.Framework.Input
{
    using NativeTypes = global::GrapeCity.Framework.Spread.InputMan.CellType.Platform.NativeMethods;
    /// <summary>
    /// Represents the ime device for your own framework control which needs ime support.
    /// That's means ime support is global to given host window.
    /// </summary>
    internal sealed class Ime : IDisposable
    {
        private IWin32Window _hostWindow;
        private ImeType _imeType;
        private bool _disposed;
        private ImeMessageProcessor _processor;
        private ImeStatusWindow _statusWindow;
        private ImeCompositionWindow _compositionWindow;
        private ImeCandidateWindowCollection _candidateWindowCollection;
        private ImeContext _disabledContext;
        /// <summary>
        /// Four slots, indexed 0 to 3, matching the low bits of the candidate notification mask.
        /// </summary>
        private ImeCandidateWindow[] _candidateWindows = new ImeCandidateWindow[4];

        /// <summary>
        /// Initializes a new instance of <see cref="Ime"/> class which only receives messages from its host.
        /// </summary>
        /// <param name="imeHost">The window which hosts the ime.</param>
        public Ime(IWin32Window imeHost)
            : this(imeHost, ImeType.Unidirection)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Ime"/> class.
        /// </summary>
        /// <param name="imeHost">The window which hosts the ime.</param>
        /// <param name="imeType">The requested <see cref="ImeType"/>.</param>
        public Ime(IWin32Window imeHost, ImeType imeType)
        {
            _hostWindow = imeHost;
            _processor = new ImeMessageProcessor(this);

            // Messages reach this device only when the host implements IMessageWindow. Any other
            // host, or a Unidirection request, leaves no processor attached, and the
            // message-driven events then never fire.
            if (imeType == ImeType.Bidirection && imeHost is IMessageWindow)
            {
                _imeType = ImeType.Bidirection;
                ((IMessageWindow)_hostWindow).AddMessageProcessor(_processor);
                return;
            }

            // Bidirection is downgraded silently when the host can't forward messages; read
            // ImeType to learn what was actually obtained.
            _imeType = ImeType.Unidirection;
        }

        /// <summary>
        /// Gets the <see cref="ImeType"/> of this ime device.
        /// </summary>
        public ImeType ImeType
        {
            get { return _imeType; }
        }

        /// <summary>
        /// Gets or sets the current input language. It can only be set when the ime is active.
        /// </summary>
        public InputLanguage Language
        {
            get { return InputLanguage.CurrentInputLanguage; }
            set
            {
                // Setting the language while the host is not focused is silently ignored.
                if (this.IsActive)
                {
                    InputLanguage.CurrentInputLanguage = value;
                }
            }
        }

        /// <summary>
        /// Gets whether the host window owns the focus.
        /// </summary>
        public bool IsActive
        {
            // Active means the host window itself holds keyboard focus, not merely a child of it.
            get { return !_disposed && _hostWindow.Handle == GdiNative.GetFocus(); }
        }

        /// <summary>
        /// Gets whether the user is composing.
        /// </summary>
        public bool IsEditing
        {
            // Composing means both a valid context and a non-empty composition string.
            get { return this.StatusWindow.Visible && this.CompositionWindow.Visible; }
        }

        /// <summary>
        /// Gets the <see cref="ImeStatusWindow"/> of this ime device.
        /// </summary>
        public ImeStatusWindow StatusWindow
        {
            get
            {
                // The window's constructor registers itself on this device, so the first access
                // both creates and caches it. Constructing another one directly afterwards throws.
                if (_statusWindow == null)
                {
                    return new ImeStatusWindow(this);
                }
                return _statusWindow;
            }
        }

        /// <summary>
        /// Gets the <see cref="ImeCompositionWindow"/> of this ime device.
        /// </summary>
        public ImeCompositionWindow CompositionWindow
        {
            get
            {
                // Same create-once rule as the status window: the constructor stores itself in the
                // device field.
                if (_compositionWindow == null)
                {
                    return new ImeCompositionWindow(this);
                }
                return _compositionWindow;
            }
        }

        /// <summary>
        /// Gets the <see cref="ImeCandidateWindowCollection"/> of this ime device.
        /// </summary>
        public ImeCandidateWindowCollection CandidateWindows
        {
            get
            {
                // Same create-once rule: the collection registers itself in its constructor.
                if (_candidateWindowCollection == null)
                {
                    return new ImeCandidateWindowCollection(this);
                }
                return _candidateWindowCollection;
            }
        }

        /// <summary>
        /// Gets or sets whether the ime is enabled for the host window.
        /// </summary>
        public bool Enable
        {
            // The ime counts as enabled exactly when no disabling context is being held.
            get { return _disabledContext == null; }
            set
            {
                if (value)
                {
                    if (!this.Enable)
                    {
                        // Re-enabling: the stored context is switched back on and then disposed.
                        // Switching it on gives it an owned context, and disposing that owned
                        // context re-associates the host's original default context, so the host
                        // ends up exactly where it was before it was disabled.
                        ImeContext context = _disabledContext;
                        _disabledContext = null;
                        context.Enable = true;
                        context.Dispose();
                        // Raised only when the state really changes; enabling an already enabled
                        // ime does nothing.
                        this.StatusWindow.OnStatusChanged(EventArgs.Empty);
                    }
                }
                else
                {
                    // Disabling twice: the earlier stored context is disposed first, which
                    // re-associates the default context, so the new context below captures that
                    // default again rather than an empty association.
                    if (!this.Enable)
                    {
                        ImeContext context = _disabledContext;
                        _disabledContext = null;
                        context.Dispose();
                    }

                    // The new context records the host's current default context before detaching
                    // it; that recorded value is what re-enabling and Dispose restore.
                    _disabledContext = new ImeContext(this);
                    // Turning the context off detaches every context from the host window, which
                    // switches ime input off for it.
                    _disabledContext.Enable = false;
                    this.StatusWindow.OnStatusChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the distinct conversion results of the given reading string.
        /// </summary>
        /// <param name="readingString">The reading string to convert.</param>
        /// <returns>The conversion results.</returns>
        public string[] ConvertToConversionList(string readingString)
        {
            return GetConversionList(readingString, false);
        }

        /// <summary>
        /// Gets the distinct reading strings of the given result string.
        /// </summary>
        /// <param name="resultString">The result string to convert back.</param>
        /// <returns>The reading strings.</returns>
        public string[] ConvertToReverseConversionList(string resultString)
        {
            return GetConversionList(resultString, true);
        }

        private string[] GetConversionList(string source, bool reverse)
        {
            // A null or empty source returns an empty array without asking the IME at all.
            if (source == null || source == string.Empty)
            {
                return new string[0];
            }

            // A temporary context; IsValid is false when the ime is disabled, the host has no
            // handle or the device is disposed, and then an empty array is returned.
            using (ImeContext ime = new ImeContext(this))
            {
                if (ime.IsValid)
                {
                    int flag = reverse ? Ime32.GCL_REVERSECONVERSION : Ime32.GCL_CONVERSION;
                    int layout = GdiNative.GetKeyboardLayout(0);
                    // The first call passes no buffer and only returns the byte size the list
                    // needs; zero or less means there is nothing to convert.
                    int bufferLength = GdiNative.ImmGetConversionList(layout, ime.Handle, source, IntPtr.Zero, 0, flag);
                    if (bufferLength <= 0)
                    {
                        return new string[0];
                    }

                    IntPtr dataBlock = Marshal.AllocHGlobal(bufferLength);
                    GdiNative.ImmGetConversionList(layout, ime.Handle, source, dataBlock, bufferLength, flag);

                    // The buffer is an IMM CANDIDATELIST: dwSize at 0, dwStyle at 4, dwCount at 8,
                    // dwSelection at 12, dwPageStart at 16, dwPageSize at 20, and the dwOffset
                    // array from 24. Every offset counts from the start of the block, not from the
                    // end of the header.
                    int count = Marshal.ReadInt32(dataBlock, 8); // dwCount
                    int[] offsets = new int[count + 1];
                    for (int i = 0; i < count; ++i)
                    {
                        offsets[i] = Marshal.ReadInt32(dataBlock, 24 + i * 4); // dwOffset[]
                    }
                    // An end marker at the end of the buffer, so the last item also gets a length: it runs
                    // from its own offset to the end of the block, like every other item runs to
                    // the next offset.
                    offsets[count] = bufferLength;

                    string[] items = new string[count];
                    for (int i = 0; i < count; ++i)
                    {
                        // Item length is the gap between two offsets, so it counts padding and the
                        // terminating null along with the text.
                        int length = offsets[i + 1] - offsets[i];
                        int position = offsets[i];
                        byte[] bytes = new byte[length];
                        for (int j = 0; j < length; ++j)
                        {
                            bytes[j] = Marshal.ReadByte(dataBlock, position++);
                        }

                        // A fresh decoder per item, so no partial byte sequence carries over from
                        // the previous item.
                        Decoder decoder = Encoding.Default.GetDecoder();
                        char[] chars = new char[length];
                        decoder.GetChars(bytes, 0, length, chars, 0);
                        items[i] = new string(chars);
                        // Each item ends at its first null; anything after it up to the next
                        // offset is dropped.
                        items[i] = items[i].Substring(0, items[i].IndexOf('\0'));
                    }

                    Marshal.FreeHGlobal(dataBlock);

                    // Duplicates are removed in order of first appearance, so the IME's own
                    // ranking is kept for the items that remain.
                    List<string> result = new List<string>();
                    foreach (string item in items)
                    {
                        if (!result.Contains(item))
                        {
                            result.Add(item);
                        }
                    }
                    return result.ToArray();
                }
            }
            return new string[0];
        }

        /// <summary>
        /// Simulates the given ime hot key on the host window.
        /// </summary>
        /// <param name="hotKey">The hot key to simulate.</param>
        public void SimulateHotKey(ImeHotKeys hotKey)
        {
            if (this.IsActive)
            {
                // Only forwarded while the host has focus, so a hot key never lands on another
                // window.
                GdiNative.ImmSimulateHotKey(_hostWindow.Handle, (int)hotKey);
            }
        }

        /// <summary>
        /// Always returns false, so every ime message also continues through the host's normal
        /// handling; this device only watches.
        /// </summary>
        private bool OnHandlePreMessages(ref Message m)
        {
            switch (m.Msg)
            {
            case Ime32.WM_IME_STARTCOMPOSITION:
            case Ime32.WM_IME_ENDCOMPOSITION:
            case Ime32.WM_IME_COMPOSITION:
            case Ime32.WM_IME_COMPOSITIONFULL:
                {
                    if (_compositionWindow != null)
                    {
                        _compositionWindow.ProcessWindowMessage(ref m);
                    }
                    break;
                }
            // One notification can concern the status window, the composition window and the
            // candidate windows at once, so it goes to all of them that exist.
            case Ime32.WM_IME_NOTIFY:
                {
                    if (_statusWindow != null)
                    {
                        _statusWindow.ProcessWindowMessage(ref m);
                    }
                    if (_compositionWindow != null)
                    {
                        _compositionWindow.ProcessWindowMessage(ref m);
                    }
                    if (_candidateWindowCollection != null)
                    {
                        _candidateWindowCollection.ProcessMessage(ref m);
                    }
                    // Only candidate windows already created receive notifications; slots never
                    // requested stay null.
                    foreach (ImeCandidateWindow window in _candidateWindows)
                    {
                        if (window != null)
                        {
                            window.ProcessWindowMessage(ref m);
                        }
                    }
                    break;
                }
            // A non-zero wParam means the host window is becoming active.
            case Ime32.WM_IME_SETCONTEXT:
                {
                    if (m.WParam != IntPtr.Zero)
                    {
                        // Activated is raised before the windows see the message, and Deactivated
                        // after them, so handlers of the window events always run inside an
                        // activated span.
                        OnActivated(EventArgs.Empty);
                    }
                    if (_statusWindow != null)
                    {
                        _statusWindow.ProcessWindowMessage(ref m);
                    }
                    if (_compositionWindow != null)
                    {
                        _compositionWindow.ProcessWindowMessage(ref m);
                    }
                    foreach (ImeCandidateWindow window in _candidateWindows)
                    {
                        if (window != null)
                        {
                            window.ProcessWindowMessage(ref m);
                        }
                    }
                    if (m.WParam == IntPtr.Zero)
                    {
                        OnDeactivated(EventArgs.Empty);
                    }
                    break;
                }
            }
            return false;
        }

        private void OnHandlePostMessages(ref Message m)
        {
        }

        /// <summary>
        /// Releases used resource.
        /// </summary>
        public void Dispose()
        {
            // A disabled ime is switched back on before its context is released, so the host
            // window never keeps an empty context association after this object is gone.
            if (_disabledContext != null)
            {
                _disabledContext.Enable = true;
                _disabledContext.Dispose();
                _disabledContext = null;
            }

            // The processor was only added for Bidirection hosts, so only those have it removed.
            if (_imeType == ImeType.Bidirection)
            {
                ((IMessageWindow)_hostWindow).RemoveMessageProcessor(_processor);
            }

            // After this, IsActive and every ImeContext.IsValid report false, so later calls on
            // the windows become no-ops or return defaults.
            _disposed = true;
        }

        private void OnActivated(EventArgs e)
        {
            if (this.Activated != null)
            {
                Activated(this, e);
            }
        }

        /// <summary>
        /// Occurs when the ime is activated for the host window.
        /// </summary>
        public event EventHandler Activated;

        private void OnDeactivated(EventArgs e)
        {
            if (this.Deactivated != null)
            {
                Deactivated(this, e);
            }
        }

        /// <summary>
        /// Occurs when the ime is deactivated for the host window.
        /// </summary>
        public event EventHandler Deactivated;

        #region ImeContext

        /// <summary>
        /// Impersonates ime context. That is <see cref="System.IntPtr"/> api.x
        /// Use <see cref="IsValid"/> property to test whether ime context is valid, or only
        /// use it in using statement. Because <see cref="Ime"/> may reject to provide ime context.
        /// </summary>
        public sealed class ImeContext : IDisposable
        {
            /// <summary>
            /// Wraps one IMM context for the duration of a using block. It starts out borrowing the
            /// host's default context and owns a handle only after Enable has been toggled.
            /// </summary>
            Ime _device;
            IntPtr _ime;
            IntPtr _defIme;
            bool _ownedHandle;
            private bool _enabled = true;

            /// <summary>
            /// Initialize a new instance of <see cref="ImeContext"/> class.
            /// </summary>
            /// <param name="device">The ime device which provides ime context.</param>
            public ImeContext(Ime device)
            {
                _device = device;

                if (_device._hostWindow.Handle != IntPtr.Zero)
                {
                    // The host's default context is read at construction; it stays zero when the
                    // host has no handle, which makes the context invalid.
                    _defIme = GdiNative.ImmGetContext(device._hostWindow.Handle);
                }
            }

            /// <summary>
            /// For in case of the user forget dispose it.
            /// </summary>
            ~ImeContext()
            {
                // The finalizer runs on the GC thread, so Dispose(false) avoids forcing handle
                // creation there (see the check below).
                Dispose(false);
            }

            /// <summary>
            /// Gets the <see cref="Ime"/> device which provides ime context.
            /// </summary>
            public Ime Ime
            {
                get { return _device; }
            }

            /// <summary>
            /// Gets the actual ime context. That is the <see cref="System.IntPtr"/> handle,
            /// which is <see cref="IntPtr.Zero"/> if not valid.
            /// </summary>
            public IntPtr Handle
            {
                // While owned, the created context is used; otherwise the borrowed default one is.
                get { return _ownedHandle ? _ime : _defIme; }
            }

            /// <summary>
            /// Gets whether the ime context is valid.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    // Valid needs an enabled context, a live host handle and an undisposed device;
                    // every window member checks this before touching IMM.
                    return this.Enable && _device._hostWindow.Handle != IntPtr.Zero && !_device._disposed;
                }
            }

            /// <summary>
            /// Realeases used resource.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            private void Dispose(bool disposing)
            {
                // Guards against Dispose and the finalizer running at once.
                lock (this)
                {
                    // A toggled context has its default association to restore; a plain borrowed
                    // context only has its default context to release.
                    if (_ownedHandle || _defIme != IntPtr.Zero)
                    {
                        IntPtr hostWindow = IntPtr.Zero;
                        Control winCtrl = _device._hostWindow as Control;
                        // in case the control is disposed, its handle doesn't exist,
                        // but it's bad to make the handle be created in GC thread.
                        if (winCtrl != null)
                        {
                            if (winCtrl.IsHandleCreated && !winCtrl.IsDisposed)
                            {
                                hostWindow = winCtrl.Handle;
                            }
                        }
                        else
                        {
                            // A non-Control host may throw when asked for its handle; a failure
                            // here just skips re-association.
                            try { hostWindow = _device._hostWindow.Handle; }
                            catch { hostWindow = IntPtr.Zero; }
                        }

                        if (hostWindow != IntPtr.Zero && !_ownedHandle)
                        {
                            GdiNative.ImmReleaseContext(hostWindow, _defIme);
                        }
                        else if (hostWindow != IntPtr.Zero)
                        {
                            if (_ime != IntPtr.Zero)
                            {
                                GdiNative.ImmReleaseContext(hostWindow, _ime);
                            }

                            // The host always gets its original default context back, even when no
                            // owned handle was ever created.
                            GdiNative.ImmAssociateContext(hostWindow, _defIme);
                        }

                        if (_ime != IntPtr.Zero)
                        {
                            // The owned context is destroyed whether or not the host window still
                            // exists.
                            GdiNative.ImmDestroyContext(_ime);
                            _ime = IntPtr.Zero;
                        }

                        _ownedHandle = false;
                        _defIme = IntPtr.Zero;
                    }
                }
            }

            /// <summary>
            /// Gets or sets whether the ime context is enabled.
            /// </summary>
            public bool Enable
            {
                get
                {
                    // A context with a zero handle (for example after disabling) always reports
                    // disabled.
                    return _enabled && this.Handle != IntPtr.Zero;
                }
                set
                {
                    // Ignored when the host has no handle or when the value is unchanged, so
                    // repeated assignments are harmless.
                    if (_device._hostWindow.Handle != IntPtr.Zero && this.Enable != value)
                    {
                        _enabled = value;

                        if (value)
                        {
                            if (_ime == IntPtr.Zero)
                            {
                                // Re-enabling creates a brand-new owned context instead of reusing
                                // the borrowed default one.
                                _ime = GdiNative.ImmCreateContext();
                                _ownedHandle = true;
                            }

                            GdiNative.ImmAssociateContext(_device._hostWindow.Handle, _ime);
                        }
                        else
                        {
                            // The handle in use is released before the host is detached from any
                            // context.
                            GdiNative.ImmReleaseContext(_device._hostWindow.Handle, this.Handle);

                            if (_ownedHandle)
                            {
                                GdiNative.ImmDestroyContext(_ime);
                                _ime = IntPtr.Zero;
                            }
                            else
                            {
                                // After disabling, the handle is marked owned even though it was
                                // borrowed. Handle then returns the zero owned handle, and Dispose
                                // knows to re-associate the default context.
                                _ownedHandle = true;
                            }

                            // Associating a zero context is what turns ime input off for the host
                            // window.
                            GdiNative.ImmAssociateContext(_device._hostWindow.Handle, IntPtr.Zero);
                        }
                    }
                }
            }
        }

        #endregion ImeContext

        #region ImeWindow

        /// <summary>
        /// Represents the base class of all ime windows.
        /// </summary>
        public abstract class ImeWindow
        {
            /// <summary>
            /// Base of the status, composition and candidate windows; all of them act through a
            /// temporary ImeContext of this device.
            /// </summary>
            Ime _device;

            /// <summary>
            /// Initializes a new instacne of <see cref="ImeWindow"/> class.
            /// </summary>
            /// <param name="device">The ime device.</param>
            public ImeWindow(Ime device)
            {
                _device = device;
            }

            /// <summary>
            /// Gets the ime device.
            /// </summary>
            public Ime Ime
            {
                get { return _device; }
            }

            /// <summary>
            /// Processes the ime messages.
            /// </summary>
            internal virtual void ProcessWindowMessage(ref Message m)
            {
            }

            /// <summary>
            /// Gets or sets whether the ime window is visible.
            /// </summary>
            public abstract bool Visible
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets the position of top-left of the ime window. It is relative to the screen which Ime belongs to.
            /// </summary>
            public abstract Point Position
            {
                get;
                set;
            }

            /// <summary>
            /// Shows the ime window.
            /// </summary>
            public void Show()
            {
                // Show and Hide only forward to Visible, so each subclass decides what a change of
                // visibility means.
                this.Visible = true;
            }

            /// <summary>
            /// Hides the ime window.
            /// </summary>
            public void Hide()
            {
                this.Visible = false;
            }
        }

        #endregion ImeWindow

        #region ImeStatusWindow

        /// <summary>
        /// Represents the ime status window which provides <see cref="Ime"/> status.
        /// </summary>
        public sealed class ImeStatusWindow : ImeWindow
        {
            /// <summary>
            /// Initializes a new instance of <see cref="ImeStatusWindow"/> class.
            /// </summary>
            /// <param name="device">The ime device.</param>
            /// <exception cref="System.Exception">The ime device has been provided a <see cref="ImeStatusWindow"/> object.</exception>
            public ImeStatusWindow(Ime device)
                : base(device)
            {
                // At most one status window exists per device; the Ime.StatusWindow property hands
                // out the registered one.
                if (device._statusWindow != null)
                {
                    throw new Exception("Only one ime status window is supported by given ime device.");
                }
                device._statusWindow = this;
            }

            #region Overrides of base

            /// <summary>
            /// Sets the specified <see cref="ImeStatusWindow"/> visible on screen or not.
            /// </summary>
            public override bool Visible
            {
                get
                {
                    // Visible here only reports whether a valid context exists; it does not query
                    // the status window on screen.
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            // The open and close requests are sent to the ime's default window for
                            // the host, not to the host itself.
                            IntPtr api = GdiNative.ImmGetDefaultIMEWnd(this.Ime._hostWindow.Handle);
                            GdiNative.SendMessage(api, Ime32.WM_IME_CONTROL, (value ? Ime32.IMC_OPENSTATUSWINDOW : Ime32.IMC_CLOSESTATUSWINDOW), 0);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the position of top-left of this <see cref="ImeStatusWindow"/> on screen.
            /// </summary>
            public override Point Position
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            NativeTypes.POINT pos = new NativeTypes.POINT();
                            GdiNative.ImmGetStatusWindowPos(ime.Handle, ref pos);
                            return new Point(pos.X, pos.Y);
                        }
                        // Point.Empty is returned when no valid context exists, and that can't be
                        // told apart from a real position at the origin.
                        return Point.Empty;
                    }
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            NativeTypes.POINT pos = new NativeTypes.POINT(value.X, value.Y);
                            GdiNative.ImmSetStatusWindowPos(ime.Handle, ref pos);
                        }
                    }
                }
            }

            #endregion Overrides of base

            /// <summary>
            /// Gets or sets the status of ime.
            /// </summary>
            public ImeStatus Status
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        // Without a valid context the status reads as Off.
                        return (ime.IsValid && GdiNative.ImmGetOpenStatus(ime.Handle)) ? ImeStatus.On : ImeStatus.Off;
                    }
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            GdiNative.ImmSetOpenStatus(ime.Handle, value == ImeStatus.On ? true : false);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the <see cref="ImeConversionMode"/> of ime.
            /// </summary>
            public ImeConversionMode ConversionMode
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            int conversion = 0, sentence = 0;   // will not used
                            GdiNative.ImmGetConversionStatus(ime.Handle, ref conversion, ref sentence);
                            return (ImeConversionMode)conversion;
                        }
                        // Alphanumeric is zero, so without a valid context this returns the same
                        // value as an ime reporting no conversion flags.
                        return ImeConversionMode.Alphanumeric;
                    }
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            // The current sentence mode is read first so that only the conversion
                            // mode changes when both are written back.
                            int conversion = 0, sentence = 0;
                            GdiNative.ImmGetConversionStatus(ime.Handle, ref conversion, ref sentence);
                            conversion = (int)value;
                            GdiNative.ImmSetConversionStatus(ime.Handle, conversion, sentence);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the <see cref="ImeSentenceMode"/> of ime.
            /// </summary>
            public ImeSentenceMode SentenceMode
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            int conversion = 0, sentence = 0;
                            GdiNative.ImmGetConversionStatus(ime.Handle, ref conversion, ref sentence);
                            return (ImeSentenceMode)sentence;
                        }
                        return ImeSentenceMode.None;
                    }
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            // Looks up Control's non-public static IgnoreWmImeNotify. While it is
                            // true, Control does not handle the ime notification caused by the
                            // write below. When the property can't be found, the write still
                            // happens, just without that flag.
                            PropertyInfo prop = typeof(Control).GetProperty("IgnoreWmImeNotify", BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.NonPublic);
                            try
                            {
                                if (prop != null)
                                {
                                    prop.SetValue(null, true, null);
                                }
                                // The conversion mode is read back and written unchanged, so only
                                // the sentence mode changes.
                                int conversion = 0, sentence = 0;
                                GdiNative.ImmGetConversionStatus(ime.Handle, ref conversion, ref sentence);
                                sentence = (int)value;
                                GdiNative.ImmSetConversionStatus(ime.Handle, conversion, sentence);
                            }
                            finally
                            {
                                // Cleared in finally so an exception from IMM can't leave Control
                                // ignoring ime notifications.
                                if (prop != null)
                                {
                                    prop.SetValue(null, false, null);
                                }
                            }
                        }
                    }
                }
            }

            #region Overrides of base

            internal override void ProcessWindowMessage(ref Message message)
            {
                if (message.Msg == Ime32.WM_IME_NOTIFY)
                {
                    // The wParam of WM_IME_NOTIFY selects the notification; ones not listed here
                    // are ignored by the status window.
                    switch ((int)message.WParam)
                    {
                    case Ime32.IMN_OPENSTATUSWINDOW:
                        {
                            OnOpening(EventArgs.Empty);
                            break;
                        }
                    case Ime32.IMN_CLOSESTATUSWINDOW:
                        {
                            OnClosing(EventArgs.Empty);
                            break;
                        }
                    case Ime32.IMN_SETCONVERSIONMODE:
                        {
                            OnConversionModeChanged(EventArgs.Empty);
                            break;
                        }
                    case Ime32.IMN_SETSENTENCEMODE:
                        {
                            OnSentenceModeChanged(EventArgs.Empty);
                            break;
                        }
                    case Ime32.IMN_SETOPENSTATUS:
                        {
                            OnStatusChanged(EventArgs.Empty);
                            break;
                        }
                    }
                }
            }

            #endregion Overrides of base

            #region Events

            /// <summary>
            /// Occurs when the ime status window is opening.
            /// </summary>
            public event EventHandler Opening;

            private void OnOpening(EventArgs e)
            {
                if (this.Opening != null)
                {
                    Opening(this, e);
                }
            }

            /// <summary>
            /// Occurs when the ime status window is closing.
            /// </summary>
            public event EventHandler Closing;

            private void OnClosing(EventArgs e)
            {
                if (this.Closing != null)
                {
                    Closing(this, e);
                }
            }

            /// <summary>
            /// Occurs when <see cref="ImeConversionMode"/> of ime is changed.
            /// </summary>
            public event EventHandler ConversionModeChanged;

            private void OnConversionModeChanged(EventArgs e)
            {
                if (this.ConversionModeChanged != null)
                {
                    ConversionModeChanged(this, e);
                }
            }

            /// <summary>
            /// Occurs when <see cref="ImeSentenceMode"/> of ime is changed.
            /// </summary>
            public event EventHandler SentenceModeChanged;

            private void OnSentenceModeChanged(EventArgs e)
            {
                if (this.SentenceModeChanged != null)
                {
                    SentenceModeChanged(this, e);
                }
            }

            /// <summary>
            /// Occurs when <see cref="ImeStatus"/> of ime is changed.
            /// </summary>
            public event EventHandler StatusChanged;

            internal void OnStatusChanged(EventArgs e)
            {
                if (this.StatusChanged != null)
                {
                    StatusChanged(this, e);
                }
            }

            #endregion Events
        }

        #endregion ImeStatusWindow

        #region ImeCompositionWindow

        /// <summary>
        /// Represents the ime candidate clause for <see cref="ImeCompositionWindow"/>.
        /// </summary>
        public struct ImeCompositionClause
        {
            /// <summary>
            /// A clause is a character range inside the composition string.
            /// </summary>
            int _start;
            int _length;

            /// <summary>
            /// Initializes a new instance of <see cref="ImeCompositionClause"/> structure.
            /// </summary>
            /// <param name="start">The starting index in composition string.</param>
            /// <param name="length">The legth (number of characters) of this clause.</param>
            public ImeCompositionClause(int start, int length)
            {
                _start = start;
                _length = length;
            }

            /// <summary>
            /// Gets the starting index in composition string.
            /// </summary>
            public int Start
            {
                get { return _start; }
            }

            /// <summary>
            /// Gets the length (number of characters) of this clause.
            /// </summary>
            public int Length
            {
                get { return _length; }
            }

            /// <summary>
            /// Extract a clause's actual string from the host composition string.
            /// </summary>
            /// <param name="compositionString">Host composition string.</param>
            /// <returns>A string which start at <see cref="Start"/> and make up of <see cref="Length"/> characters.</returns>
            public string GetClauseString(string compositionString)
            {
                // Throws when the range lies outside the given string, so pass the string the
                // clause was read from.
                return compositionString.Substring(_start, _length);
            }
        }

        /// <summary>
        /// Represents the ime composition window.
        /// </summary>
        public sealed class ImeCompositionWindow : ImeWindow
        {
            /// <summary>
            /// Initializes a new instance of <see cref="ImeCompositionWindow"/> class.
            /// </summary>
            /// <param name="device">The ime device</param>
            /// <exception cref="System.Exception">The ime device has been provided a <see cref="ImeCompositionWindow"/> object.</exception>
            public ImeCompositionWindow(Ime device)
                : base(device)
            {
                // At most one composition window exists per device; the Ime.CompositionWindow
                // property hands out the registered one.
                if (device._compositionWindow != null)
                {
                    throw new Exception("Only one ime composition window is supported by given ime device.");
                }
                device._compositionWindow = this;
            }

            #region Overrides of base

            /// <summary>
            /// Gets/Sets whether current composition window was shown.
            /// </summary>
            public override bool Visible
            {
                get
                {
                    IntPtr inputer;
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            inputer = ime.Handle;
                            // Visible means the composition string is non-empty. The call with a
                            // null buffer returns its size in bytes.
                            return GdiNative.ImmGetCompositionString(inputer, Ime32.GCS_COMPSTR, null, 0) != 0;
                        }
                    }
                    return false;
                }
                set
                {
                    // Setting true does nothing, because a composition can't be opened from here;
                    // setting false cancels the current composition.
                    if (value == true)
                    {
                        return;
                    }
                    else
                    {
                        using (ImeContext ime = new ImeContext(this.Ime))
                        {
                            if (ime.IsValid)
                            {
                                GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_COMPOSITIONSTR, Ime32.CPS_CANCEL, 0);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the position of top-left of composition window on screen.
            /// </summary>
            public override Point Position
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            NativeTypes.COMPOSITIONFORM comp = new NativeTypes.COMPOSITIONFORM();
                            // The style tells IMM which form to report; only the current position
                            // is read from the result.
                            comp.Style = Ime32.CFS_POINT; // Ignore all otheres
                            GdiNative.ImmGetCompositionWindow(ime.Handle, ref comp);
                            return new Point(comp.CurrentPosition.X, comp.CurrentPosition.Y);
                        }
                        return Point.Empty;
                    }
                }
                set
                {
                    // Always throws; PositionWindow sets the position instead.
                    throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
                }
            }

            #endregion Overrides of base

            /// <summary>
            /// Gets or sets the working area of composition window. The working area is relative to screen
            /// which Ime belongs to.
            /// </summary>
            public Rectangle WorkArea
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            NativeTypes.COMPOSITIONFORM comp = new NativeTypes.COMPOSITIONFORM();
                            // Requests the rectangle form; the work area comes back in rcArea.
                            comp.Style = Ime32.CFS_RECT;
                            GdiNative.ImmGetCompositionWindow(ime.Handle, ref comp);
                            return new Rectangle(comp.Area.Left, comp.Area.Top, comp.Area.Width, comp.Area.Height);
                        }
                        return Rectangle.Empty;
                    }
                }
                set
                {
                    // Always throws; PositionWindow(Point, Rectangle) sets the work area instead.
                    throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
                }
            }

            /// <summary>
            /// Gets whether this composition window is floating.
            /// Composition window is floating if it does not have a working area.
            /// </summary>
            public bool IsFloating
            {
                // Floating is inferred from both values being empty, which also holds when no
                // valid context exists.
                get { return (this.Position == Point.Empty && this.WorkArea == Rectangle.Empty); }
            }

            /// <summary>
            /// Gets whether this composition window only includes a line.
            /// </summary>
            public bool IsSingleLine
            {
                // Single-line is inferred from an empty work area, which is also what an invalid
                // context yields.
                get { return this.WorkArea.IsEmpty; }
            }

            /// <summary>
            /// Gets character position within composition string.
            /// </summary>
            public int CursorPosition
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            return GdiNative.ImmGetCompositionString(ime.Handle, Ime32.GCS_CURSORPOS, null, 0);
                        }
                    }
                    // -1 means no valid context, as distinct from a cursor at position 0.
                    return -1;
                }
            }

            /// <summary>
            /// Gets the character difference between previous and current (should be in <seealso cref="ImeCompositionDetails.Attribute"/> element.
            /// </summary>
            public int DeltaStart
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            return GdiNative.ImmGetCompositionString(ime.Handle, Ime32.GCS_DELTASTART, null, 0);
                        }
                    }
                    // -1 means no valid context.
                    return -1;
                }
            }

            /// <summary>
            /// Gets or sets this composition string. That is content of composition window.
            /// </summary>
            public string String
            {
                get { return GetString(Ime32.GCS_COMPSTR); }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            // A null value is sent as an empty string, which clears the
                            // composition.
                            if (value == null)
                            {
                                value = string.Empty;
                            }

                            // The byte length is two per character, because the string goes out as
                            // UTF-16; for example "abc" is sent as 6 bytes.
                            GdiNative.ImmSetCompositionString(ime.Handle, Ime32.SCS_SETSTR, value, value.Length * 2, null, 0);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the reading string. That is pronouncing code string which is used to change to real one.
            /// </summary>
            public string ReadingString
            {
                get { return GetString(Ime32.GCS_COMPREADSTR); }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            if (value == null)
                            {
                                value = string.Empty;
                            }

                            // Passes only the reading part; the composition part is null with
                            // length 0.
                            GdiNative.ImmSetCompositionString(ime.Handle, Ime32.SCS_SETSTR, null, 0, value, value.Length * 2);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the result string which the user inputed and is decided by ime.
            /// </summary>
            public string ResultString
            {
                get { return GetString(Ime32.GCS_RESULTSTR); }
            }

            /// <summary>
            /// Gets the result reading string which is decided by ime.
            /// </summary>
            public string ResultReadingString
            {
                get { return GetString(Ime32.GCS_RESULTREADSTR); }
            }

            /// <summary>
            /// Gets the compostion string attributes.
            /// </summary>
            public ImeCompositionAttribute[] Attributes
            {
                get { return GetAttributes(Ime32.GCS_COMPATTR); }
            }

            /// <summary>
            /// Gets the reading string attributes.
            /// </summary>
            public ImeCompositionAttribute[] ReadingAttributes
            {
                get { return GetAttributes(Ime32.GCS_COMPREADATTR); }
            }

            /// <summary>
            /// Gets the composition clauses.
            /// </summary>
            public ImeCompositionClause[] Clauses
            {
                get { return GetCandidateClauses(Ime32.GCS_COMPCLAUSE); }
            }

            /// <summary>
            /// Gets the reading clauses.
            /// </summary>
            public ImeCompositionClause[] ReadingClauses
            {
                get { return GetCandidateClauses(Ime32.GCS_COMPREADCLAUSE); }
            }

            /// <summary>
            /// Gets the result clauses.
            /// </summary>
            public ImeCompositionClause[] ResultClauses
            {
                get { return GetCandidateClauses(Ime32.GCS_RESULTCLAUSE); }
            }

            /// <summary>
            /// Gets the result reading clauses.
            /// </summary>
            public ImeCompositionClause[] ResultReadingClauses
            {
                get { return GetCandidateClauses(Ime32.GCS_RESULTREADCLAUSE); }
            }

            /// <summary>
            /// Sets this composition window to floating.
            /// </summary>
            public void Float()
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        NativeTypes.COMPOSITIONFORM comp = new NativeTypes.COMPOSITIONFORM();
                        comp.Style = Ime32.CFS_DEFAULT;
                        GdiNative.ImmSetCompositionWindow(ime.Handle, ref comp);
                    }
                }
            }

            private string GetString(int index)
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        // IMM reports the size in bytes. Zero means the string is empty, and it is
                        // returned as empty without a second call.
                        int cbString = GdiNative.ImmGetCompositionString(ime.Handle, index, null, 0);
                        if (cbString == 0)
                        {
                            return string.Empty;
                        }

                        // A buffer of cbString+1 characters is at least as long as the bytes IMM
                        // writes, since every UTF-16 character takes two bytes; the unused tail
                        // stays null and is trimmed. For example, 4 bytes for two kana give a
                        // 5-character buffer that trims to 2 characters.
                        string result = new string('\0', cbString + 1);
                        GdiNative.ImmGetCompositionString(ime.Handle, index, result, cbString);
                        return result.TrimEnd('\0');
                    }
                }
                return string.Empty;
            }

            private ImeCompositionAttribute[] GetAttributes(int index)
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        // Attributes are one byte per character of the composition string, so the
                        // byte count equals the number of characters.
                        int sizeofAttritbute = Marshal.SizeOf(typeof(byte));
                        int reqLength = GdiNative.ImmGetCompositionString(ime.Handle, index, IntPtr.Zero, 0);
                        // Zero bytes means no attributes, and an empty array is returned.
                        if (reqLength == 0)
                        {
                            return new ImeCompositionAttribute[0];
                        }

                        IntPtr dataBlock = Marshal.AllocHGlobal(sizeofAttritbute * reqLength);
                        GdiNative.ImmGetCompositionString(ime.Handle, index, dataBlock, reqLength);

                        ImeCompositionAttribute[] result = new ImeCompositionAttribute[reqLength];
                        for (int i = 0; i < reqLength; ++i)
                        {
                            // Each byte maps directly to an ImeCompositionAttribute value.
                            result[i] = (ImeCompositionAttribute)Marshal.ReadByte(dataBlock, sizeofAttritbute * i);
                        }

                        Marshal.FreeHGlobal(dataBlock);

                        return result;
                    }
                }
                return new ImeCompositionAttribute[0];
            }

            private ImeCompositionClause[] GetCandidateClauses(int index)
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        // Clause data is an array of int boundaries: n boundaries mark out n-1
                        // clauses.
                        int sizeofInt = Marshal.SizeOf(typeof(int));
                        int reqLength = GdiNative.ImmGetCompositionString(ime.Handle, index, IntPtr.Zero, 0);
                        // Zero bytes means no clauses, and an empty array is returned.
                        if (reqLength == 0)
                        {
                            return new ImeCompositionClause[0];
                        }

                        IntPtr dataBlock = (IntPtr)Marshal.AllocHGlobal(reqLength);
                        GdiNative.ImmGetCompositionString(ime.Handle, index, dataBlock, reqLength);

                        // For example, 12 bytes hold the boundaries 0, 3 and 5, which give the
                        // clauses (0,3) and (3,2).
                        int numOfCandidates = reqLength / sizeofInt;
                        ImeCompositionClause[] result = new ImeCompositionClause[numOfCandidates - 1];

                        int start = Marshal.ReadInt32(dataBlock);
                        for (int i = 1; i < numOfCandidates; ++i)
                        {
                            int end = Marshal.ReadInt32(dataBlock, sizeofInt * i);
                            result[i - 1] = new ImeCompositionClause(start, end - start);
                            // Each clause begins where the previous one ended.
                            start = end;
                        }

                        Marshal.FreeHGlobal(dataBlock);

                        return result;
                    }
                }
                return new ImeCompositionClause[0];
            }

            /// <summary>
            /// An application or end user should call <c>Cancel</c> to cancel the composition operation.
            /// The function aborts all input.
            ///
            /// An end user can also cancel input through a user interface (<i>通常の使用方法</i>).
            /// </summary>
            public void Cancel()
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        // Cancel discards the whole composition without producing a result string.
                        GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_COMPOSITIONSTR, Ime32.CPS_CANCEL, 0);
                    }
                }
            }

            /// <summary>
            /// When an end user completes <i>kana-kanji</i> conversion,
            /// <c>Complete</c> is called to complete the input.
            ///
            /// For <i>non-kana-kanji</i> conversion,
            /// <c>Complete</c> can be called to complete input.
            /// </summary>
            public void Complete()
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        // Complete turns the current composition into the result string.
                        GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_COMPOSITIONSTR, Ime32.CPS_COMPLETE, 0);
                    }
                }
            }

            /// <summary>
            /// When an end user changes the result while composing,
            /// or when an application or end user wants to make a kana-kanji conversion,
            /// <c>Convert</c> is called to perform a kana-kanji conversion on the current reading clause.
            /// </summary>
            public void Convert()
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_COMPOSITIONSTR, Ime32.CPS_CONVERT, 0);
                    }
                }
            }

            /// <summary>
            /// Because multiple conversions were added, when an end user selects
            /// multiple conversion while composing, an application or end user calls
            /// <c>Revert</c> to return to the reading clause of the current result string.
            /// If there is only a single conversion in an IME,
            /// this should never happen.
            ///
            /// On the Win 95 Japanese platforms, N(゛) key plays the same role.
            /// </summary>
            public void Revert()
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_COMPOSITIONSTR, Ime32.CPS_REVERT, 0);
                    }
                }
            }

            /// <summary>
            /// Gets or sets logical font which will be used for displaying character string duaring composition.
            /// </summary>
            public FontBuilder LogicalFont
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        NativeTypes.LOGFONT font = new NativeTypes.LOGFONT();
                        if (ime.IsValid && GdiNative.ImmGetCompositionFont(ime.Handle, ref font))
                        {
                            return FontBuilder.FromNative(font);
                        }
                    }
                    return null;
                }
                set
                {
                    if (value == null)
                    {
                        return;
                    }

                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            NativeTypes.LOGFONT font = FontBuilder.ToNative(value);
                            GdiNative.ImmSetCompositionFont(ime.Handle, ref font);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns TRUE if applications and end user can use <c>Reconvert</c>.
            /// </summary>
            /// <returns>True if applications and end user can use <c>RECONVERT</c>.</returns>
            public bool CanReconvert()
            {
                int reconv = GdiNative.ImmGetProperty(new IntPtr(GdiNative.GetKeyboardLayout(0)), Ime32.IGP_SETCOMPSTR);

                // A property value of zero is taken as capable; reconversion is refused only when
                // the IME reports capabilities without the set-reconvert bit.
                if (reconv != 0 && (reconv & Ime32.SCS_CAP_SETRECONVERTSTRING) == 0)
                    return false;

                return true;
            }

            /// <summary>
            /// <c>Reconvert</c> uses the same string object defined for the <c>WM_IME_REQUEST</c> message.
            /// </summary>
            /// <param name="convertString">A string to reconvert.</param>
            /// <returns>True if the reconvert works fine.</returns>
            /// <remarks>
            /// Call this method after it's true confirmed by <see cref="CanReconvert()"/>.
            /// </remarks>
            public bool Reconvert(string convertString)
            {
                if (!CanReconvert())
                {
                    return false;
                }

                // Empty strings, a lone line break and a lone tab are not offered for
                // reconversion.
                if (convertString == null || convertString.Length == 0 || convertString == "\r\n" || convertString == "\t")
                {
                    return false;
                }

                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        NativeTypes.RECONVERTSTRING structure = new NativeTypes.RECONVERTSTRING();
                        int convertStringLength = convertString.Length;
                        // Layout is the RECONVERTSTRING header followed directly by the UTF-16
                        // text. dwSize covers both, so "abc" needs header plus 6 bytes.
                        int structureLength = Marshal.SizeOf(structure);
                        structure.dwSize = structureLength + convertStringLength * 2;
                        structure.dwVersion = 0;
                        // The whole string is the composition range, with offset 0 relative to the
                        // text and an empty target.
                        structure.dwStrLen = structure.dwCompStrLen = convertStringLength;
                        structure.dwTargetStrLen = 0;
                        // The text starts right after the header.
                        structure.dwStrOffset = structureLength;
                        structure.dwCompStrOffset = structure.dwTargetStrOffset = 0;
                        IntPtr dataBlock = Marshal.AllocHGlobal(structure.dwSize);
                        Marshal.StructureToPtr(structure, dataBlock, true);
                        char[] input = convertString.ToCharArray();
                        for (int i = 0; i < input.Length; i++)
                        {
                            char c = input[i];
                            // structureLength is reused as the write cursor, advancing two bytes
                            // per character.
                            Marshal.WriteInt16(dataBlock, structureLength, c);
                            structureLength += 2;
                        }

                        // The query comes first so the IME can adjust the ranges in the structure;
                        // its result is not checked, and the set call below uses the possibly
                        // adjusted block.
                        GdiNative.ImmSetCompositionString(ime.Handle, Ime32.SCS_QUERYRECONVERTSTRING, dataBlock, structure.dwSize, IntPtr.Zero, 0);
                        bool ret = GdiNative.ImmSetCompositionString(ime.Handle, Ime32.SCS_SETRECONVERTSTRING, dataBlock, structure.dwSize, IntPtr.Zero, 0);
                        Marshal.FreeHGlobal(dataBlock);
                        return ret;
                    }
                }
                return false;
            }

            internal override void ProcessWindowMessage(ref Message m)
            {
                switch (m.Msg)
                {
                case Ime32.WM_IME_STARTCOMPOSITION:
                    {
                        // Opened comes before StartComposition here and EndComposition before
                        // Closed below, so the composition events always fall between Opened and
                        // Closed.
                        OnOpened(EventArgs.Empty);
                        OnStartComposition(EventArgs.Empty);
                        break;
                    }
                case Ime32.WM_IME_ENDCOMPOSITION:
                    {
                        OnEndComposition(EventArgs.Empty);
                        OnClosed(EventArgs.Empty);
                        break;
                    }
                case Ime32.WM_IME_COMPOSITIONFULL:
                    {
                        OnCompositionFull(EventArgs.Empty);
                        break;
                    }
                case Ime32.WM_IME_COMPOSITION:
                    {
                        // wParam carries the latest character and lParam the GCS flags saying
                        // which parts of the composition changed.
                        OnCompositionChanged(new ImeCompositionChangedEventArgs((char)(int)m.WParam, (ImeCompositionDetails)(int)m.LParam));
                        break;
                    }
                }
            }

            /// <summary>
            /// Sets the position of composition window with a working area.
            /// </summary>
            /// <param name="position">New position</param>
            public void PositionWindow(Point position)
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        NativeTypes.COMPOSITIONFORM comp = new NativeTypes.COMPOSITIONFORM();
                        comp.CurrentPosition = new NativeTypes.POINT(position.X, position.Y);
                        // The point-only form drops any work area that was set earlier.
                        comp.Style = Ime32.CFS_POINT;
                        GdiNative.ImmSetCompositionWindow(ime.Handle, ref comp);
                    }
                }
            }

            /// <summary>
            /// Sets the position and working area of composition window.
            /// </summary>
            /// <param name="position">New position</param>
            /// <param name="workArea">Work area</param>
            public void PositionWindow(Point position, Rectangle workArea)
            {
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        NativeTypes.COMPOSITIONFORM comp = new NativeTypes.COMPOSITIONFORM();
                        comp.CurrentPosition = new NativeTypes.POINT(position.X, position.Y);
                        // The rectangle form carries both the position and the work area in one
                        // call.
                        comp.Style = Ime32.CFS_RECT;
                        comp.Area = new NativeTypes.RECT(workArea);
                        GdiNative.ImmSetCompositionWindow(ime.Handle, ref comp);
                    }
                }
            }

            #region Events

            /// <summary>
            /// Occurs when the composition window is opened.
            /// </summary>
            public event EventHandler Opened;

            private void OnOpened(EventArgs e)
            {
                if (this.Opened != null)
                {
                    Opened(this, e);
                }
            }

            /// <summary>
            /// Occurs when the composition window is closed.
            /// </summary>
            public event EventHandler Closed;

            private void OnClosed(EventArgs e)
            {
                if (this.Closed != null)
                {
                    Closed(this, e);
                }
            }

            private void OnStartComposition(EventArgs e)
            {
                if (this.StartComposition != null)
                {
                    StartComposition(this, e);
                }
            }

            /// <summary>
            /// Occurs when a composition starts.
            /// </summary>
            public event EventHandler StartComposition;

            private void OnEndComposition(EventArgs e)
            {
                if (this.EndComposition != null)
                {
                    EndComposition(this, e);
                }
            }

            /// <summary>
            /// Occurs when a composition ends.
            /// </summary>
            public event EventHandler EndComposition;

            private void OnCompositionFull(EventArgs e)
            {
                if (this.CompositionFull != null)
                {
                    CompositionFull(this, e);
                }
            }

            /// <summary>
            /// Occurs when the composition window cannot be extended any more.
            /// </summary>
            public event EventHandler CompositionFull;

            private void OnCompositionChanged(ImeCompositionChangedEventArgs e)
            {
                if (this.CompositionChanged != null)
                {
                    CompositionChanged(this, e);
                }
            }

            /// <summary>
            /// Occurs when the composition is changed.
            /// </summary>
            public event ImeCompositionChangedEventHandler CompositionChanged;

            #endregion Events
        }

        /// <summary>
        /// Represents the composition changed details values.
        /// </summary>
        [Flags]
        public enum ImeCompositionDetails
        {
            /// <summary>
            /// 读取字符串.
            /// </summary>
            ReadingString = Ime32.GCS_COMPREADSTR,

            /// <summary>
            /// 读取属性.
            /// </summary>
            ReadingAttribute = Ime32.GCS_COMPREADATTR,

            /// <summary>
            /// 读取候选.
            /// </summary>
            ReadingClause = Ime32.GCS_COMPREADCLAUSE,

            /// <summary>
            /// 字符串.
            /// </summary>
            String = Ime32.GCS_COMPSTR,

            /// <summary>
            /// 属性.
            /// </summary>
            Attribute = Ime32.GCS_COMPATTR,

            /// <summary>
            /// 候选.
            /// </summary>
            Clause = Ime32.GCS_COMPCLAUSE,

            /// <summary>
            /// 游标位置.
            /// </summary>
            CursorPosition = Ime32.GCS_CURSORPOS,

            /// <summary>
            /// Delta.
            /// </summary>
            DeltaStart = Ime32.GCS_DELTASTART,

            /// <summary>
            /// 结果读取字符串.
            /// </summary>
            ResultReadingString = Ime32.GCS_RESULTREADSTR,

            /// <summary>
            /// 结果读取候选.
            /// </summary>
            ResultReadingClause = Ime32.GCS_RESULTREADCLAUSE,

            /// <summary>
            /// 结果字符串.
            /// </summary>
            ResultString = Ime32.GCS_RESULTSTR,

            /// <summary>
            /// 结果候选.
            /// </summary>
            ResultClause = Ime32.GCS_RESULTCLAUSE,
        }

        #endregion ImeCompositionWindow

        #region ImeCompostionChangedEventArgs

        /// <summary>
        /// Represents the eventArgs which is said ImeComposition has been changed.
        /// </summary>
        public class ImeCompositionChangedEventArgs : EventArgs
        {
            char _c;
            ImeCompositionDetails _details;

            /// <summary>
            /// Initializes a new instance of the <see cref="ImeCompositionChangedEventArgs"/> class.
            /// </summary>
            /// <param name="lastestCharacter">Latest character which may cause this compositionChanged.</param>
            /// <param name="detials">Indicates what has been changed in Ime composition.</param>
            public ImeCompositionChangedEventArgs(char lastestCharacter, ImeCompositionDetails detials)
            {
                _c = lastestCharacter;
                _details = detials;
            }

            /// <summary>
            /// Gets the lastest character which may cause this compositionChanged.
            /// </summary>
            public char LatestCharacter
            {
                get { return _c; }
            }

            /// <summary>
            /// Gets what has been changed in Ime composition. 
            /// </summary>
            public ImeCompositionDetails Details
            {
                get { return _details; }
            }
        }

        #endregion ImeCompostionChangedEventArgs

        #region ImeCandidateWindow/ImeCandidateList

        /// <summary>
        /// Represents the ime candidate list style.
        /// </summary>
        public enum ImeCandidateListStyle
        {
            Unknown = 0,

            Read = 1,

            Code = 2,

            Meaning = 3,

            Radical = 4,

            Stroke = 5,
        }

        /// <summary>
        /// Represents the ime candidate list.
        /// </summary>
        public sealed class ImeCandidateList
        {
            ImeCandidateListStyle _style;
            /// <summary>
            /// Null for Empty; Count then reports 0 and the indexer throws.
            /// </summary>
            public string[] _candidates;

            /// <summary>
            /// Initializes a new instance of the <see cref="ImeCandidateList"/> class.
            /// </summary>
            /// <param name="style">The <see cref="ImeCandidateListStyle"/> of candidate window.</param>
            /// <param name="candidates">The string array which is candidates.</param>
            public ImeCandidateList(ImeCandidateListStyle style, string[] candidates)
            {
                _style = style;
                _candidates = candidates;
            }

            /// <summary>
            /// Gets an <see cref="ImeCandidateList"/> object which represents no candidates.
            /// </summary>
            public static readonly ImeCandidateList Empty = new ImeCandidateList(ImeCandidateListStyle.Unknown, null);

            /// <summary>
            /// Gets the <see cref="ImeCandidateListStyle"/> of this candidate list.
            /// </summary>
            public ImeCandidateListStyle Style
            {
                get { return _style; }
            }

            /// <summary>
            /// Gets the number of candidates in this candidate list.
            /// </summary>
            public int Count
            {
                get
                {
                    if (_candidates == null)
                        return 0;
                    return _candidates.Length;
                }
            }

            /// <summary>
            /// Gets the candidate at the specified <paramref name="index"/> in candidate list.
            /// </summary>
            public string this[int index]
            {
                get
                {
                    if (_candidates == null)
                    {
                        // Every index is out of range when the list has no candidates.
                        throw new ArgumentOutOfRangeException();
                    }
                    return _candidates[index];
                }
            }
        }

        /// <summary>
        /// Represents the ime candidate window.
        /// </summary>
        public sealed class ImeCandidateWindow : ImeWindow
        {
            private int _index;

            /// <summary>
            /// Initializes a new instance of the <see cref="ImeCandidateWindow"/> class.
            /// </summary>
            /// <param name="device">The ime device.</param>
            /// <param name="index">The index of ime candidate window in ime device.</param>
            /// <exception cref="System.Exception"><paramref name="device"/> hava provided this ime candidate window to requester.</exception>
            public ImeCandidateWindow(Ime device, int index)
                : base(device)
            {
                _index = index;
                // The index must lie within the device's four slots; only one window may exist per
                // slot.
                if (device._candidateWindows[index] != null)
                {
                    throw new Exception("This ime candidate window has been created.");
                }
                // Registering here is what makes the device route notifications to this window.
                device._candidateWindows[index] = this;
            }

            /// <summary>
            /// Gets the index of this candidate window in ime device.
            /// </summary>
            public int Index
            {
                get { return _index; }
            }

            #region Overrides of base

            /// <summary>
            /// Gets or sets the position of top-left of this <see cref="ImeCandidateWindow"/> on screen.
            /// </summary>
            public override Point Position
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            NativeTypes.CANDIDATEFORM candidate = new NativeTypes.CANDIDATEFORM();
                            // The index selects which of the IME's candidate windows is described.
                            candidate.Index = _index;
                            candidate.Style = Ime32.CFS_CANDIDATEPOS;
                            GdiNative.ImmGetCandidateWindow(ime.Handle, _index, ref candidate);
                            return new Point(candidate.CurrentPosition.X, candidate.CurrentPosition.Y);
                        }
                        return Point.Empty;
                    }
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            NativeTypes.CANDIDATEFORM candidate = new NativeTypes.CANDIDATEFORM();
                            candidate.Index = _index;
                            candidate.Style = Ime32.CFS_CANDIDATEPOS;
                            candidate.CurrentPosition = new NativeTypes.POINT(value.X, value.Y);
                            GdiNative.ImmSetCandidateWindow(ime.Handle, ref candidate);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets whether this candidate window is visible on screen.
            /// </summary>
            public override bool Visible
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            IntPtr items = Marshal.AllocHGlobal(4 * this.Ime._candidateWindows.Length);
                            int largestCandidateWindowIndex = GdiNative.ImmGetCandidateListCount(ime.Handle, items);

                            int n = (int)Marshal.ReadInt32(items) > _index ? 1 : 0;
                            Marshal.FreeHGlobal(items);
                            return n != 0;
                        }
                        return false;
                    }
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            // Opening or closing is asked of the IME for this window's index only.
                            GdiNative.ImmNotifyIME(ime.Handle, (value ? Ime32.NI_OPENCANDIDATE : Ime32.NI_CLOSECANDIDATE), _index, 0);
                        }
                    }
                }
            }

            #endregion Overrides of base

            /// <summary>
            /// Gets the <see cref="ImeCandidateList"/> of candidates.
            /// </summary>
            public ImeCandidateList Candidates
            {
                get
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            IntPtr items = Marshal.AllocHGlobal(4 * this.Ime._candidateWindows.Length);
                            int i = GdiNative.ImmGetCandidateListCount(ime.Handle, items);

                            int n = (int)Marshal.ReadInt32(items) > _index ? 1 : 0;
                            Marshal.FreeHGlobal(items);
                            if (n == 0)
                            {
                                return ImeCandidateList.Empty;
                            }

                            int length = i;
                            IntPtr dataBlock = Marshal.AllocHGlobal(length);
                            GdiNative.ImmGetCandidateList(ime.Handle, _index, dataBlock, length);
                            int position = 0;
                            position += 4; // dwSize
                            // Header is read field by field: dwSize, dwStyle, dwCount, then
                            // dwSelection, dwPageStart and dwPageSize, which are skipped here,
                            // then the offsets from position 24.
                            ImeCandidateListStyle style = (ImeCandidateListStyle)Marshal.ReadInt32(dataBlock, position);
                            position += 4; // dwStyle
                            int count = Marshal.ReadInt32(dataBlock, position);
                            position += 4; // dwCount
                            position += 4; // dwSelection
                            position += 4; // dwPageStart
                            position += 4; // dwPageSize
                            string[] candidates = new string[count];
                            for (i = 0; i < count; ++i)
                            {
                                // Each offset counts from the start of the block; the candidate
                                // text is read as a null-terminated ANSI string.
                                IntPtr unitPtr = IntPtr.Add(dataBlock, Marshal.ReadInt32(dataBlock, position));
                                position += 4;
                                candidates[i] = Marshal.PtrToStringAnsi(unitPtr);
                            }
                            Marshal.FreeHGlobal(dataBlock);
                            return new ImeCandidateList(style, candidates);
                        }
                    }
                    return ImeCandidateList.Empty;
                }
            }

            /// <summary>
            /// Gets or sets the starting index of current candidate page.
            /// </summary>
            public int PageStart
            {
                get
                {
                    int pageStart, pageSize, selectedIndex;
                    GetCandidate(out pageStart, out pageSize, out selectedIndex);
                    return pageStart;
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            // The page start is requested from the IME; the new value shows up
                            // once the IME updates its list.
                            GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_SETCANDIDATE_PAGESTART, _index, value);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the size of current candidate page.
            /// </summary>
            public int PageSize
            {
                get
                {
                    int pageStart, pageSize, selectedIndex;
                    GetCandidate(out pageStart, out pageSize, out selectedIndex);
                    return pageSize;
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_SETCANDIDATE_PAGESIZE, _index, value);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets or sets the index of selected candidate in current candidate page.
            /// </summary>
            public int SelectedCandidateIndex
            {
                get
                {
                    int pageStart, pageSize, selectedIndex;
                    GetCandidate(out pageStart, out pageSize, out selectedIndex);
                    return selectedIndex;
                }
                set
                {
                    using (ImeContext ime = new ImeContext(this.Ime))
                    {
                        if (ime.IsValid)
                        {
                            // The selection is requested from the IME for this window's index.
                            GdiNative.ImmNotifyIME(ime.Handle, Ime32.NI_SELECTCANDIDATESTR, _index, value);
                        }
                    }
                }
            }

            private void GetCandidate(out int pageStart, out int pageSize, out int selectedIndex)
            {
                // These defaults (-1, -1 and 0) are returned when no valid context or no candidate
                // list exists.
                selectedIndex = -1;
                pageStart = -1;
                pageSize = 0;
                using (ImeContext ime = new ImeContext(this.Ime))
                {
                    if (ime.IsValid)
                    {
                        IntPtr items = Marshal.AllocHGlobal(4 * this.Ime._candidateWindows.Length);
                        int byteLength = GdiNative.ImmGetCandidateListCount(ime.Handle, items);

                        int n = (int)Marshal.ReadInt32(items) > _index ? 1 : 0;
                        Marshal.FreeHGlobal(items);
                        if (n == 0)
                        {
                            return;
                        }

                        int length = byteLength;
                        IntPtr dataBlock = Marshal.AllocHGlobal(length);
                        GdiNative.ImmGetCandidateList(ime.Handle, _index, dataBlock, length);
                        int position = 0;
                        position += 4; // dwSize
                        position += 4; // dwStyle
                        position += 4; // dwCount
                        // dwSelection, dwPageStart and dwPageSize follow the first three header
                        // fields, at byte offsets 12, 16 and 20.
                        selectedIndex = Marshal.ReadInt32(dataBlock, position);
                        position += 4;
                        pageStart = Marshal.ReadInt32(dataBlock, position);
                        position += 4;
                        pageSize = Marshal.ReadInt32(dataBlock, position);
                        position += 4;
                        Marshal.FreeHGlobal(dataBlock);
                    }
                }
            }

            internal override void ProcessWindowMessage(ref Message message)
            {
                if (message.Msg == Ime32.WM_IME_NOTIFY)
                {
                    if ((int)message.WParam == Ime32.IMN_OPENCANDIDATE)
                    {
                        // lParam is a bit mask of candidate windows, bit i for window i; for
                        // example 0x5 concerns windows 0 and 2.
                        int indicatorMask = (int)message.LParam;
                        if (((int)indicatorMask & (1 << _index)) != 0)
                        {
                            OnOpening(EventArgs.Empty);
                        }
                    }
                    else if ((int)message.WParam == Ime32.IMN_CLOSECANDIDATE)
                    {
                        int indicatorMask = (int)message.LParam;
                        if (((int)indicatorMask & (1 << _index)) != 0)
                        {
                            OnClosing(EventArgs.Empty);
                        }
                    }
                    else if ((int)message.WParam == Ime32.IMN_CHANGECANDIDATE)
                    {
                        int indicatorMask = (int)message.LParam;
                        if (((int)indicatorMask & (1 << _index)) != 0)
                        {
                            OnContentChanging(EventArgs.Empty);
                        }
                    }
                }
            }

            #region Events

            /// <summary>
            /// Occurs when this candidate window is opening.
            /// </summary>
            public event EventHandler Opening;

            private void OnOpening(EventArgs e)
            {
                if (this.Opening != null)
                {
                    Opening(this, e);
                }
            }

            /// <summary>
            /// Occurs when this candidate window is closing.
            /// </summary>
            public event EventHandler Closing;

            private void OnClosing(EventArgs e)
            {
                if (this.Closing != null)
                {
                    Closing(this, e);
                }
            }

            private void OnContentChanging(EventArgs e)
            {
                if (this.ContentChanging != null)
                {
                    ContentChanging(this, e);
                }
            }

            /// <summary>
            /// Occurs when the content of this candidate window is changing.
            /// </summary>
            public event EventHandler ContentChanging;

            #endregion Events
        }

        /// <summary>
        /// Represents EventArgs.
        /// </summary>
        public class ImeCandidateWindowsEventArgs : EventArgs
        {
            private int[] _indices;

            /// <summary>
            /// Initializes a new instance of <see cref="ImeCandidateWindowsEventArgs"/> class.
            /// </summary>
            /// <param name="indices">The candidate windows' indices in candidate windows collection.</param>
            public ImeCandidateWindowsEventArgs(int[] indices)
            {
                // A null array is stored as an empty one, so Indices is never null.
                if (indices == null)
                {
                    _indices = new int[0];
                    return;
                }
                _indices = indices;
            }

            /// <summary>
            /// Gets the indices of candidate windows in candidate windows collection.
            /// </summary>
            public int[] Indices
            {
                get { return _indices; }
            }
        }

        /// <summary>
        /// Represents the <see cref="EventHandler"/> of candidate windows.
        /// </summary>
        public delegate void ImeCandidateWindowsEventHandler(object sender, ImeCandidateWindowsEventArgs e);

        /// <summary>
        /// Represents the ime candidate windows collection.
        /// </summary>
        public sealed class ImeCandidateWindowCollection
        {
            private Ime _ime;

            /// <summary>
            /// Initializes a new instance of <see cref="ImeCandidateWindowCollection"/> class.
            /// </summary>
            /// <param name="device">The ime device.</param>
            /// <exception cref="System.Exception">This ime candidate windows collection has been created.</exception>
            public ImeCandidateWindowCollection(Ime device)
            {
                if (device._candidateWindowCollection != null)
                {
                    throw new Exception("The ImeCandidateWindowCollection of given device have been created.");
                }

                _ime = device;
                _ime._candidateWindowCollection = this;
            }

            /// <summary>
            /// Gets the candidate window.
            /// </summary>
            /// <remarks>If the candidate window hasn't existed, automatically create one for you.</remarks>
            public ImeCandidateWindow this[int index]
            {
                get
                {
                    // An existing window is returned; otherwise a new one is created and
                    // registered in that slot.
                    if (index >= 0 && index < _ime._candidateWindows.Length && _ime._candidateWindows[index] != null)
                    {
                        return _ime._candidateWindows[(int)index];
                    }
                    return new ImeCandidateWindow(_ime, (int)index);
                }
            }

            internal void ProcessMessage(ref Message message)
            {
                if (message.Msg == Ime32.WM_IME_NOTIFY)
                {
                    if ((int)message.WParam == Ime32.IMN_OPENCANDIDATE ||
                        (int)message.WParam == Ime32.IMN_CLOSECANDIDATE ||
                        (int)message.WParam == Ime32.IMN_CHANGECANDIDATE)
                    {
                        List<int> indices = new List<int>();
                        // Only bits for the four known slots are reported; higher bits in the mask
                        // are ignored.
                        for (int i = 0; i < _ime._candidateWindows.Length; ++i)
                        {
                            if (((int)message.LParam & (1 << i)) != 0)
                            {
                                indices.Add(i);
                            }
                        }
                        // All three notifications share one mask decoding; only the raised event
                        // differs.
                        if ((int)message.WParam == Ime32.IMN_OPENCANDIDATE)
                        {
                            OnCandidateWindowsOpening(new ImeCandidateWindowsEventArgs(indices.ToArray()));
                        }
                        else if ((int)message.WParam == Ime32.IMN_CLOSECANDIDATE)
                        {
                            OnCandidateWindowsClosing(new ImeCandidateWindowsEventArgs(indices.ToArray()));
                        }
                        else
                        {
                            OnCandidateWindowsContentChanging(new ImeCandidateWindowsEventArgs(indices.ToArray()));
                        }
                    }
                }
            }

            #region Events

            private void OnCandidateWindowsOpening(ImeCandidateWindowsEventArgs e)
            {
                if (this.CandidateWindowsOpening != null)
                {
                    this.CandidateWindowsOpening(this, e);
                }
            }

            /// <summary>
            /// Occurs when some candidate windows is opening.
            /// </summary>
            public event ImeCandidateWindowsEventHandler CandidateWindowsOpening;

            private void OnCandidateWindowsClosing(ImeCandidateWindowsEventArgs e)
            {
                if (this.CandidateWindowsClosing != null)
                {
                    this.CandidateWindowsClosing(this, e);
                }
            }

            /// <summary>
            /// Occurs when some candidate windows has been called to closed.
            /// </summary>
            public event ImeCandidateWindowsEventHandler CandidateWindowsClosing;

            private void OnCandidateWindowsContentChanging(ImeCandidateWindowsEventArgs e)
            {
                if (this.CandidateWindowsContentChanging != null)
                {
                    this.CandidateWindowsContentChanging(this, e);
                }
            }

            /// <summary>
            /// Occurs when the content of some candidate windows is changing.
            /// </summary>
            public event ImeCandidateWindowsEventHandler CandidateWindowsContentChanging;

            #endregion Events
        }

        #endregion ImeCandidateWindow/ImeCandidateList

        /// <summary>
        /// Bridges the host's message pipeline to the device; it is attached only for Bidirection
        /// hosts.
        /// </summary>
        private class ImeMessageProcessor : IMessageProcessor
        {
            private Ime _device;

            public ImeMessageProcessor(Ime device)
            {
                _device = device;
            }

            public bool PreProcess(ref Message m)
            {
                return _device.OnHandlePreMessages(ref m);
            }

            public void PostProcess(ref Message m)
            {
                _device.OnHandlePostMessages(ref m);
            }
        }

        #region Enums (TSF/ImeType/ImeComositionAttribute/ImeConversionMode/ImeSentenceMode/ImeStatus ...)

        /// <summary>
        /// Represents the <see cref="EventHandler"/> of composition changed.
        /// </summary>
        public delegate void ImeCompositionChangedEventHandler(object sender, ImeCompositionChangedEventArgs e);

        /// <summary>
        /// Represents the composition attribute of ime.
        /// </summary>
        public enum ImeCompositionAttribute : byte   //Ime32.ATTR_XXX
        {
            /// <summary>
            /// Same as <see cref="Ime32.ATTR_INPUT"/>.
            /// </summary>
            Input = Ime32.ATTR_INPUT,

            /// <summary>
            /// Same as <see cref="Ime32.ATTR_TARGET_CONVERTED"/>.
            /// </summary>
            TargetConverted = Ime32.ATTR_TARGET_CONVERTED,

            /// <summary>
            /// Same as <see cref="Ime32.ATTR_CONVERTED"/>.
            /// </summary>
            Converted = Ime32.ATTR_CONVERTED,

            /// <summary>
            /// Same as <see cref="Ime32.ATTR_TARGET_NOTCONVERTED"/>.
            /// </summary>
            TargetNotConverted = Ime32.ATTR_TARGET_NOTCONVERTED,

            /// <summary>
            /// Same as <see cref="Ime32.ATTR_INPUT_ERROR"/>.
            /// </summary>
            InputError = Ime32.ATTR_INPUT_ERROR,

            /// <summary>
            /// Same as <see cref="Ime32.ATTR_FIXEDCONVERTED"/>.
            /// </summary>
            FixedConverted = Ime32.ATTR_FIXEDCONVERTED,
        }

        /// <summary>
        /// Represents the ime conversion mode.
        /// Notice! <see cref="Alphanumeric"/> and <see cref="Language"/> is mutually exclusive.
        /// </summary>
        [Flags]
        public enum ImeConversionMode
        {
            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_ALPHANUMERIC"/>.
            /// </summary>
            Alphanumeric = Ime32.IME_CMODE_ALPHANUMERIC,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_NATIVE"/>.
            /// </summary>
            Native = Ime32.IME_CMODE_NATIVE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_NATIVE"/>.
            /// </summary>
            Chinese = Ime32.IME_CMODE_NATIVE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_NATIVE"/>.
            /// </summary>
            Hangeul = Ime32.IME_CMODE_NATIVE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_NATIVE"/>.
            /// </summary>
            Hangul = Ime32.IME_CMODE_NATIVE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_NATIVE"/>.
            /// </summary>
            Japanese = Ime32.IME_CMODE_NATIVE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_KATAKANA"/>.
            /// </summary>
            Katakana = Ime32.IME_CMODE_KATAKANA,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_FULLSHAPE"/>.
            /// </summary>
            FullShape = Ime32.IME_CMODE_FULLSHAPE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_ROMAN"/>.
            /// </summary>
            Roman = Ime32.IME_CMODE_ROMAN,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_CHARCODE"/>.
            /// </summary>
            CharCode = Ime32.IME_CMODE_CHARCODE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_HANJACONVERT"/>.
            /// </summary>
            Hanja = Ime32.IME_CMODE_HANJACONVERT,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_SOFTKBD"/>.
            /// </summary>
            SoftBoard = Ime32.IME_CMODE_SOFTKBD,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_NOCONVERSION"/>.
            /// </summary>
            NoConversion = Ime32.IME_CMODE_NOCONVERSION,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_EUDC"/>.
            /// </summary>
            Eudc = Ime32.IME_CMODE_EUDC,

            /// <summary>
            /// Same as <see cref="Ime32.IME_CMODE_SYMBOL"/>.
            /// </summary>
            Symbol = Ime32.IME_CMODE_SYMBOL,

            /// <summary>
            /// 1|2
            /// </summary>
            Language = Ime32.IME_CMODE_ALPHANUMERIC | Ime32.IME_CMODE_NATIVE | Ime32.IME_CMODE_KATAKANA,
        }

        /// <summary>
        /// Represents the sentence mode of ime.
        /// </summary>
        [Flags]
        public enum ImeSentenceMode
        {
            /// <summary>
            /// Same as <see cref="Ime32.IME_SMODE_NONE"/>.
            /// </summary>
            None,

            /// <summary>
            /// Same as <see cref="Ime32.IME_SMODE_PLAURALCLAUSE"/>.
            /// </summary>
            PluralClause = Ime32.IME_SMODE_PLAURALCLAUSE,

            /// <summary>
            /// Same as <see cref="Ime32.IME_SMODE_SINGLECONVERT"/>.
            /// </summary>
            SingleConvert = Ime32.IME_SMODE_SINGLECONVERT,

            /// <summary>
            /// Same as <see cref="Ime32.IME_SMODE_AUTOMATIC"/>.
            /// </summary>
            Automatic = Ime32.IME_SMODE_AUTOMATIC,

            /// <summary>
            /// Same as <see cref="Ime32.IME_SMODE_PHRASEPREDICT"/>.
            /// </summary>
            PhrasePredict = Ime32.IME_SMODE_PHRASEPREDICT,

            /// <summary>
            /// Same as <see cref="Ime32.IME_SMODE_CONVERSATION"/>.
            /// </summary>
            Conversation = Ime32.IME_SMODE_CONVERSATION,
        }

        /// <summary>
        /// Represents the ime status(AnyWay, there's no unknown or opened or closed api for getting ImeStatus).
        /// </summary>
        public enum ImeStatus
        {
            /// <summary>
            /// Ime is closed(fine, may be unknown, but  we can't know).
            /// </summary>
            Off = 0,

            /// <summary>
            /// Ime in opened.
            /// </summary>
            On = 1,
        }

        #endregion Enums (TSF/ImeType/ImeComositionAttribute/ImeConversionMode/ImeSentenceMode/ImeStatus ...)

        #region Constants

        private static class Ime32
        {
            public const int WM_IME_STARTCOMPOSITION = 0x010D;
            public const int WM_IME_ENDCOMPOSITION = 0x010E;
            public const int WM_IME_COMPOSITION = 0x010F;
            public const int WM_IME_SETCONTEXT = 0x0281;
            public const int WM_IME_NOTIFY = 0x0282;
            public const int WM_IME_CONTROL = 0x0283;
            public const int WM_IME_COMPOSITIONFULL = 0x0284;

            public const int IMC_CLOSESTATUSWINDOW = 0x0021;
            public const int IMC_OPENSTATUSWINDOW = 0x0022;

            public const int IMN_CLOSESTATUSWINDOW = 0x0001;
            public const int IMN_OPENSTATUSWINDOW = 0x0002;
            public const int IMN_CHANGECANDIDATE = 0x0003;
            public const int IMN_CLOSECANDIDATE = 0x0004;
            public const int IMN_OPENCANDIDATE = 0x0005;
            public const int IMN_SETCONVERSIONMODE = 0x0006;
            public const int IMN_SETSENTENCEMODE = 0x0007;
            public const int IMN_SETOPENSTATUS = 0x0008;

            public const int NI_OPENCANDIDATE = 0x0010;
            public const int NI_CLOSECANDIDATE = 0x0011;
            public const int NI_SELECTCANDIDATESTR = 0x0012;
            public const int NI_COMPOSITIONSTR = 0x0015;
            public const int NI_SETCANDIDATE_PAGESTART = 0x0016;
            public const int NI_SETCANDIDATE_PAGESIZE = 0x0017;

            public const int CPS_COMPLETE = 0x0001;
            public const int CPS_CONVERT = 0x0002;
            public const int CPS_REVERT = 0x0003;
            public const int CPS_CANCEL = 0x0004;

            public const int GCS_COMPREADSTR = 0x0001;
            public const int GCS_COMPREADATTR = 0x0002;
            public const int GCS_COMPREADCLAUSE = 0x0004;
            public const int GCS_COMPSTR = 0x0008;
            public const int GCS_COMPATTR = 0x0010;
            public const int GCS_COMPCLAUSE = 0x0020;
            public const int GCS_CURSORPOS = 0x0080;
            public const int GCS_DELTASTART = 0x0100;
            public const int GCS_RESULTREADSTR = 0x0200;
            public const int GCS_RESULTREADCLAUSE = 0x0400;
            public const int GCS_RESULTSTR = 0x0800;
            public const int GCS_RESULTCLAUSE = 0x1000;

            /// <summary>
            /// Setting a string uses both the reading and composition flags together, 0x0001 |
            /// 0x0008 = 0x0009.
            /// </summary>
            public const int SCS_SETSTR = GCS_COMPREADSTR | GCS_COMPSTR;
            public const int SCS_SETRECONVERTSTRING = 0x00010000;
            public const int SCS_QUERYRECONVERTSTRING = 0x00020000;
            public const int SCS_CAP_SETRECONVERTSTRING = 0x0004;
            public const int IGP_SETCOMPSTR = 0x0014;

            public const int CFS_DEFAULT = 0x0000;
            public const int CFS_RECT = 0x0001;
            public const int CFS_POINT = 0x0002;
            public const int CFS_CANDIDATEPOS = 0x0040;

            public const int GCL_CONVERSION = 0x0001;
            public const int GCL_REVERSECONVERSION = 0x0002;

            public const int ATTR_INPUT = 0x00;
            public const int ATTR_TARGET_CONVERTED = 0x01;
            public const int ATTR_CONVERTED = 0x02;
            public const int ATTR_TARGET_NOTCONVERTED = 0x03;
            public const int ATTR_INPUT_ERROR = 0x04;
            public const int ATTR_FIXEDCONVERTED = 0x05;

            /// <summary>
            /// Alphanumeric is zero, so it is the absence of the native and katakana bits rather
            /// than a bit of its own.
            /// </summary>
            public const int IME_CMODE_ALPHANUMERIC = 0x0000;
            public const int IME_CMODE_NATIVE = 0x0001;
            public const int IME_CMODE_KATAKANA = 0x0002;
            public const int IME_CMODE_FULLSHAPE = 0x0008;
            public const int IME_CMODE_ROMAN = 0x0010;
            public const int IME_CMODE_CHARCODE = 0x0020;
            public const int IME_CMODE_HANJACONVERT = 0x0040;
            public const int IME_CMODE_SOFTKBD = 0x0080;
            public const int IME_CMODE_NOCONVERSION = 0x0100;
            public const int IME_CMODE_EUDC = 0x0200;
            public const int IME_CMODE_SYMBOL = 0x0400;

            public const int IME_SMODE_NONE = 0x0000;
            public const int IME_SMODE_PLAURALCLAUSE = 0x0001;
            public const int IME_SMODE_SINGLECONVERT = 0x0002;
            public const int IME_SMODE_AUTOMATIC = 0x0004;
            public const int IME_SMODE_PHRASEPREDICT = 0x0008;
            public const int IME_SMODE_CONVERSATION = 0x0010;
        }

        #endregion Constants
    }
}
