/*
 * Exposes the IME composition and status windows of one device as managed properties, actions and
 * events. Each member opens a short-lived ImeContext on the device, checks IsValid, calls the Imm
 * API on its Handle, disposes the context, and falls back to an empty or default value when no
 * context is valid. Composition strings, attribute bytes and clause offsets are read in two calls:
 * a size query with no buffer, then a read into a buffer of that size. Each window stores itself
 * on its device when constructed, so a device has only one of each. ProcessMessage turns the
 * window messages it is given into events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;

using GrapeCity.Framework.Drawing.Gdi;

internal sealed partial class ImeDevice2
{
    #region composition

    /// <summary>
    /// Composition window of a device. base.Device supplies the owner window whose input context
    /// every call uses.
    /// </summary>
    internal sealed class ImeCompositionWindow : ImeWindow
    {
        /// <summary>
        /// Backing delegates for the events of this class. Their accessors replace a field
        /// atomically instead of changing it in place.
        /// </summary>
        private EventHandler compositionStarted;
        private EventHandler compositionEnded;
        private EventHandler compositionStringChanged;
        private EventHandler compositionUpdated;
        private EventHandler resultChanged;

        private ImeCharEventHandler characterReceived;

        /// <summary>
        /// Throws if the device already has a composition window, and otherwise stores this
        /// instance on the device. The device's CompositionWindow getter constructs a window only
        /// while that field is null, so both paths end with a single instance.
        /// </summary>
        public ImeCompositionWindow(ImeDevice2 a)
            : base(a)
        {
            if (a.compositionWindow != null)
                throw new Exception("Only one ime composition window is supported by given ime device.");
            a.compositionWindow = this;
        }
        /// <summary>
        /// Open means the current composition string has a nonzero byte length. An active IME with
        /// nothing typed therefore reports false, and a missing context also gives false.
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                        return NativeMethods.ImmGetCompositionString(imeContext.Handle, 0x0008 /*GCS_COMPSTR*/, null, 0) != 0;
                }
                return false;
            }
            set
            {
                // Setting true does nothing. Setting false cancels the current composition, the
                // same request that Close sends.
                if (value)
                    return;
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                        NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0015 /*NI_COMPOSITIONSTR*/, 0x0004 /*CPS_CANCEL*/, 0);
                }
            }
        }

        /// <summary>
        /// Reads the composition form and returns its current position. With no valid context it
        /// returns Point.Empty, which IsEmpty treats as unset.
        /// </summary>
        public override Point Position
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeStructs.COMPOSITIONFORM cf = default(NativeStructs.COMPOSITIONFORM);
                        cf.dwStyle = 0x0002;//CFS_POINT
                        NativeMethods.ImmGetCompositionWindow(imeContext.Handle, ref cf);
                        return new Point(cf.ptCurrentPos.x, cf.ptCurrentPos.y);
                    }
                    else
                        return Point.Empty;
                }
            }
            set
            {
                // The setter always throws, so a write through the ImeWindow base type fails at
                // run time. Use SetPosition or PositionWindow to move the window.
                throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
            }
        }

        /// <summary>
        /// Reads the composition form with the rectangle style and converts its edges into a
        /// Rectangle. With no context it returns Rectangle.Empty.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeStructs.COMPOSITIONFORM cf = default(NativeStructs.COMPOSITIONFORM);
                        cf.dwStyle = 0x0001;//CFS_RECT
                        NativeMethods.ImmGetCompositionWindow(imeContext.Handle, ref cf);
                        // The edges are converted to width and height. For example, a rect of
                        // 10,20,110,70 becomes a Rectangle 100 wide and 50 tall.
                        return Rectangle.FromLTRB(cf.rcArea.left, cf.rcArea.top, cf.rcArea.right, cf.rcArea.bottom);
                    }
                    else
                        return Rectangle.Empty;
                }
            }
            set
            {
                throw new NotSupportedException("We are not support this set any more, please use PositionWindow instead");
            }
        }

        /// <summary>
        /// Position and Bounds each open their own context, so this costs two native reads. It is
        /// true with no context, and also for a real window at 0,0 with a zero rectangle.
        /// </summary>
        public bool IsEmpty
        {
            get { return Position == Point.Empty && Bounds == Rectangle.Empty; }
        }

        /// <summary>
        /// Rectangle.IsEmpty is true only when X, Y, width and height are all zero. A zero-size
        /// rectangle at a nonzero location does not count as empty.
        /// </summary>
        public bool HasEmptyBounds
        {
            get { return Bounds.IsEmpty; }
        }

        /// <summary>
        /// Cursor position within the composition string, taken from the return value of the
        /// size-style query. -1 means there was no valid context, not that there is no cursor.
        /// </summary>
        public int CursorPosition
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                        return NativeMethods.ImmGetCompositionString(imeContext.Handle, 0x0080 /*GCS_CURSORPOS*/, null, 0);
                }
                return -1;
            }
        }

        /// <summary>
        /// Return value of the delta-start query, which reports where the latest change to the
        /// composition string begins. -1 means there was no valid context.
        /// </summary>
        public int DeltaStart
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        return NativeMethods.ImmGetCompositionString(imeContext.Handle, 0x0100 /*GCS_DELTASTART*/, null, 0);
                    }
                }
                return -1;
            }
        }

        public string CompositionString
        {
            get
            {
                return GetString(0x0008 /*GCS_COMPSTR*/);
            }
            // Null becomes an empty string. The length is given in bytes, two per UTF-16
            // character, so "abc" passes 6. The reading arguments are null and 0, so only the
            // composition text is supplied, and the native result is ignored.
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        if (value == null)
                            value = string.Empty;
                        NativeMethods.ImmSetCompositionString(imeContext.Handle, 0x0009, value, value.Length << 1, null, 0);
                    }
                }
            }
        }
        public string CompositionReading
        {
            get
            {
                return GetString(0x0001/*GCS_COMPREADSTR*/);
            }
            // Mirrors the CompositionString setter with the slots swapped. The text goes in the
            // reading slot and null in the composition slot, with the same byte length of two per
            // character.
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        if (value == null)
                            value = string.Empty;
                        NativeMethods.ImmSetCompositionString(imeContext.Handle, 0x0009, null, 0, value, value.Length << 1);
                    }
                }
            }
        }
        /// <summary>
        /// Committed text that the IME has finished converting, read through the same GetString
        /// path as the composition string. It is empty when there is none or when there is no
        /// context.
        /// </summary>
        public string ResultString
        {
            get
            {
                return GetString(0x0800/*GCS_RESULTSTR*/);
            }
        }

        /// <summary>
        /// Reading form of the committed result text. It is empty when the IME provides none.
        /// </summary>
        public string ResultReading
        {
            get
            {
                return GetString(0x0200/*GCS_RESULTREADSTR*/);
            }
        }

        /// <summary>
        /// One attribute per byte the IME returns for the composition string. The array is empty
        /// with no context or no composition.
        /// </summary>
        public ImeAttribute[] CompositionAttributes
        {
            get
            {
                return GetAttributes(0x0010 /*GCS_COMPATTR*/);
            }
        }

        /// <summary>
        /// Attributes for the reading string of the composition, decoded byte by byte like
        /// CompositionAttributes.
        /// </summary>
        public ImeAttribute[] CompositionReadAttributes
        {
            get
            {
                return GetAttributes(0x0002/*GCS_COMPREADATTR*/);
            }
        }

        /// <summary>
        /// Clauses of the composition string, derived from the IME's boundary offsets by
        /// GetClauses.
        /// </summary>
        public ImeClause[] CompositionClauses
        {
            get
            {
                return GetClauses(0x0020/*GCS_COMPCLAUSE*/);
            }
        }

        /// <summary>
        /// Clauses of the composition reading string, built from boundary offsets by the same
        /// method.
        /// </summary>
        public ImeClause[] CompositionReadClauses
        {
            get
            {
                return GetClauses(0x0004/*GCS_COMPREADCLAUSE*/);
            }
        }

        /// <summary>
        /// Clauses of the committed result string. The array is empty when there is no result or no
        /// context.
        /// </summary>
        public ImeClause[] ResultClauses
        {
            get
            {
                return GetClauses(0x1000/*GCS_RESULTCLAUSE*/);
            }
        }

        /// <summary>
        /// Clauses of the result reading string, built by GetClauses like the others.
        /// </summary>
        public ImeClause[] ResultReadClauses
        {
            get
            {
                return GetClauses(0x0400 /*GCS_RESULTREADCLAUSE*/);
            }
        }
        /// <summary>
        /// Hides ImeWindow.Show, whose IsOpen = true would do nothing in this class. It sends a
        /// zeroed composition form instead, so style 0 and position 0,0 reach the IME. A call made
        /// through an ImeWindow reference still runs the base Show.
        /// </summary>
        public new void Show()
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    NativeStructs.COMPOSITIONFORM cf = default(NativeStructs.COMPOSITIONFORM);
                    NativeMethods.ImmSetCompositionWindow(imeContext.Handle, ref cf);
                }
            }
        }
        /// <summary>
        /// The first call, with no buffer, returns the byte length. The second call receives a
        /// string of count + 1 NUL characters with count as its byte limit, and that string is then
        /// read back with trailing NULs removed. For a two-character composition, count is 4 and
        /// the buffer holds 5 characters.
        /// </summary>
        private string GetString(int attr)
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    int count = NativeMethods.ImmGetCompositionString(imeContext.Handle, attr, null, 0);
                    // A zero length returns an empty string without a second native call.
                    if (count == 0)
                        return string.Empty;
                    string output = new string((char)0, count + 1);
                    NativeMethods.ImmGetCompositionString(imeContext.Handle, attr, output, count);
                    return output.TrimEnd((char)0);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Each attribute is one byte, so count equals the byte length returned by the size query.
        /// The bytes are read into unmanaged memory, copied out one per attribute, and the memory
        /// is freed before returning.
        /// </summary>
        private ImeAttribute[] GetAttributes(int attr)
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    int size = Marshal.SizeOf(typeof(byte));
                    int count = NativeMethods.ImmGetCompositionString(imeContext.Handle, attr, IntPtr.Zero, 0) / size;
                    // No composition gives an empty array, and nothing is allocated.
                    if (count == 0)
                        return new ImeAttribute[0];
                    IntPtr p = Marshal.AllocHGlobal(size * count);
                    NativeMethods.ImmGetCompositionString(imeContext.Handle, attr, p, count);
                    ImeAttribute[] attrs = new ImeAttribute[count];
                    for (int i = 0; i < count; i++)
                    {
                        attrs[i] = (ImeAttribute)(Marshal.ReadByte(p, size * i));
                    }
                    Marshal.FreeHGlobal(p);
                    return attrs;
                }
            }
            return new ImeAttribute[0];
        }

        /// <summary>
        /// The native data is a run of 32-bit boundary offsets, and n offsets describe n - 1
        /// clauses. For boundaries 0, 2 and 5 (12 bytes), dw_count is 3 and the result is (0,2) and
        /// (2,3).
        /// </summary>
        private ImeClause[] GetClauses(int attr)
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    int size = Marshal.SizeOf(typeof(int));
                    int dw_len = NativeMethods.ImmGetCompositionString(imeContext.Handle, attr, IntPtr.Zero, 0);
                    // Zero bytes means no clauses, so an empty array is returned before any
                    // allocation.
                    if (dw_len == 0)
                        return new ImeClause[0];
                    IntPtr pattr = Marshal.AllocHGlobal(dw_len);
                    NativeMethods.ImmGetCompositionString(imeContext.Handle, attr, pattr, dw_len);
                    int dw_count = dw_len / size;
                    // There is one clause fewer than offsets, because each clause spans from one
                    // offset to the next.
                    ImeClause[] clauses = new ImeClause[dw_count - 1];
                    int start = Marshal.ReadInt32(pattr);
                    for (int i = 1; i < dw_count; i++)
                    {
                        int curr = Marshal.ReadInt32(pattr, size * i);
                        clauses[i - 1] = new ImeClause(start, curr - start);
                        start = curr;
                    }
                    Marshal.FreeHGlobal(pattr);
                    return clauses;
                }
            }
            return new ImeClause[0];
        }

        /// <summary>
        /// Cancels and discards the current composition string. This is the same request as setting
        /// IsOpen to false.
        /// </summary>
        public void Close()
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                    NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0015 /*NI_COMPOSITIONSTR*/, 0x0004 /*CPS_CANCEL*/, 0);
            }
        }

        /// <summary>
        /// Sends the complete request, which asks the IME to finish the composition with its
        /// current text rather than start a new one.
        /// </summary>
        public void Open()
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                    NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0015 /*NI_COMPOSITIONSTR*/, 0x0001 /*CPS_COMPLETE*/, 0);
            }
        }

        /// <summary>
        /// Asks the IME to convert the current composition string.
        /// </summary>
        public void Restore()
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                    NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0015 /*NI_COMPOSITIONSTR*/, 0x0002 /*CPS_CONVERT*/, 0);
            }
        }

        /// <summary>
        /// Asks the IME to revert the composition to its unconverted form.
        /// </summary>
        public void Suspend()
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                    NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0015 /*NI_COMPOSITIONSTR*/, 0x0003 /*CPS_REVERT*/, 0);
            }
        }

        /// <summary>
        /// The getter returns null when there is no context or the IME supplies no composition
        /// font. A null value passed to the setter is ignored and nothing is sent.
        /// </summary>
        public FontBuilder Font
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    NativeStructs.LOGFONT log_font = default(NativeStructs.LOGFONT);
                    if (imeContext.IsValid && NativeMethods.ImmGetCompositionFont(imeContext.Handle, ref log_font))
                        return FontBuilder.FromLogFont(log_font);
                }
                return null;
            }
            set
            {
                if (value == null)
                    return;
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeStructs.LOGFONT log_font = FontBuilder.ToLogFontStruct(value);
                        NativeMethods.ImmSetCompositionFont(imeContext.Handle, ref log_font);
                    }
                }
            }
        }
        /// <summary>
        /// Queries the keyboard layout of the calling thread. A property of 0 counts as capable,
        /// and only a nonzero property without bit 4 returns false.
        /// </summary>
        public bool CanCompose()
        {
            int property = NativeMethods.ImmGetProperty(new IntPtr(NativeMethods.GetKeyboardLayout(0)), 0x0014);//IGP_SETCOMPSTR
            if (property != 0 && (property & 4) == 0)//SCS_CAP_SETRECONVERTSTRING
                return false;
            return true;
        }
        /// <summary>
        /// Builds a reconversion block: a header followed by the text in UTF-16. The whole text is
        /// both the string and the composition part, starting at offset 0. The query call's result
        /// is ignored and the set call's result is returned. Besides answering the question, the
        /// set call asks the IME to start reconverting the text.
        /// </summary>
        public bool CanReconvert(string text)
        {
            if (!CanCompose())
                return false;
            // Null, empty, a lone CRLF and a lone tab are rejected before any native call.
            if (string.IsNullOrEmpty(text) || text == "\r\n" || text == "\t")
                return false;
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    NativeStructs.RECONVERTSTRING recon = default(NativeStructs.RECONVERTSTRING);
                    int len = text.Length;
                    int headersize = Marshal.SizeOf(recon);
                    // For "abc" with a header of H bytes, dwSize is H + 6 and the characters are
                    // written at H, H + 2 and H + 4.
                    recon.dwSize = headersize + len * 2;
                    recon.dwVersion = 0;
                    recon.dwStrLen = recon.dwCompStrLen = len;
                    recon.dwStrOffset = headersize;
                    recon.dwCompStrOffset = recon.dwTargetStrLen = recon.dwTargetStrOffset = 0;
                    IntPtr p = Marshal.AllocHGlobal(recon.dwSize);
                    Marshal.StructureToPtr(recon, p, true);
                    char[] buffer = text.ToCharArray();
                    // headersize is reused as the write cursor and advances two bytes per
                    // character after the header.
                    for (int ib = 0; ib < buffer.Length; ib++)
                    {
                        char oneChar = buffer[ib];
                        Marshal.WriteInt16(p, headersize, oneChar);
                        headersize += 2;
                    }
                    NativeMethods.ImmSetCompositionString(imeContext.Handle, 0x00020000 /*SCS_QUERYRECONVERTSTRING*/, p, recon.dwSize, IntPtr.Zero, 0);
                    bool state = NativeMethods.ImmSetCompositionString(imeContext.Handle, 0x00010000 /*SCS_SETRECONVERTSTRING*/, p, recon.dwSize, IntPtr.Zero, 0);
                    Marshal.FreeHGlobal(p);
                    return state;
                }
            }
            return false;
        }
        internal override void ProcessMessage(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                // Start raises CompositionStarted first and then CompositionStringChanged, so
                // handlers of the first event run before the string notice.
                case 0x010D://WM_IME_STARTCOMPOSITION
                    OnCompositionStarted(EventArgs.Empty);
                    OnCompositionStringChanged(EventArgs.Empty);
                    break;
                // End raises CompositionUpdated before CompositionEnded.
                case 0x010E://WM_IME_ENDCOMPOSITION
                    OnCompositionUpdated(EventArgs.Empty);
                    OnCompositionEnded(EventArgs.Empty);
                    break;
                case 0x010F://WM_IME_COMPOSITION
                    {
                        // WParam is narrowed to a char, keeping only its low 16 bits, and LParam
                        // is cast to the flags without checking.
                        OnCharacterReceived(new ImeCharEventArgs((char)(int)m.WParam, (ImeCharFlags)(int)m.LParam));
                    }
                    break;
                // 0x284 raises ResultChanged. Any message not listed here is ignored.
                case 0x284://WM_IME_COMPOSITIONFULL
                    OnResultChanged(EventArgs.Empty);
                    break;
            }
        }
        /// <summary>
        /// Sends a point-style form with only the current position set. The rectangle is left
        /// zeroed, and the native result is ignored.
        /// </summary>
        public void SetPosition(Point point)
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    NativeStructs.COMPOSITIONFORM cf = default(NativeStructs.COMPOSITIONFORM);

                    cf.ptCurrentPos = new NativeStructs.POINT(point.X, point.Y);
                    cf.dwStyle = 0x0002;//CFS_POINT
                    NativeMethods.ImmSetCompositionWindow(imeContext.Handle, ref cf);
                }
            }
        }
        /// <summary>
        /// Sends the point and the rectangle together with the rectangle style. Callers use this in
        /// place of the Position and Bounds setters, which throw.
        /// </summary>
        public void PositionWindow(Point point, Rectangle bounds)
        {
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    NativeStructs.COMPOSITIONFORM cf = default(NativeStructs.COMPOSITIONFORM);
                    cf.ptCurrentPos = new NativeStructs.POINT(point.X, point.Y);
                    cf.dwStyle = 0x0001;//CFS_RECT
                    cf.rcArea = new NativeStructs.RECT(bounds);
                    NativeMethods.ImmSetCompositionWindow(imeContext.Handle, ref cf);
                }
            }
        }

        public event EventHandler CompositionStarted
        {
            // Lock-free add. It reads the field, builds a combined delegate, and CompareExchange
            // installs it only if the field still holds the value that was read. Otherwise the
            // loop retries with the newer value, so concurrent subscriptions are not lost.
            add
            {
                EventHandler eventHandler = this.compositionStarted;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionStarted, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Delegate.Remove drops the last matching entry. Removing a handler that was never
            // added leaves the list as it was.
            remove
            {
                EventHandler eventHandler = this.compositionStarted;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionStarted, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raises the event synchronously on the thread that called ProcessMessage. It does nothing
        /// when there are no subscribers.
        /// </summary>
        private void OnCompositionStarted(EventArgs e)
        {
            if (this.compositionStarted != null)
            {
                this.compositionStarted(this, e);
            }
        }
        public event EventHandler CompositionEnded
        {
            // Same compare-and-swap loop as CompositionStarted, applied to compositionEnded.
            add
            {
                EventHandler eventHandler = this.compositionEnded;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionEnded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Removal uses the same retry loop with Delegate.Remove.
            remove
            {
                EventHandler eventHandler = this.compositionEnded;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionEnded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised from ProcessMessage after CompositionUpdated for the end-of-composition message.
        /// </summary>
        private void OnCompositionEnded(EventArgs e)
        {
            if (compositionEnded != null)
            {
                compositionEnded(this, e);
            }
        }
        public event EventHandler CompositionStringChanged
        {
            // Same compare-and-swap subscription loop, applied to compositionStringChanged.
            add
            {
                EventHandler eventHandler = this.compositionStringChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionStringChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal, matching the add accessor.
            remove
            {
                EventHandler eventHandler = this.compositionStringChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionStringChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised right after CompositionStarted on the start message. Nothing else in this class
        /// raises it.
        /// </summary>
        private void OnCompositionStringChanged(EventArgs e)
        {
            if (compositionStringChanged != null)
            {
                compositionStringChanged(this, e);
            }
        }
        public event EventHandler CompositionUpdated
        {
            // Same compare-and-swap subscription loop, applied to compositionUpdated.
            add
            {
                EventHandler eventHandler = this.compositionUpdated;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionUpdated, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for compositionUpdated.
            remove
            {
                EventHandler eventHandler = this.compositionUpdated;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.compositionUpdated, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised on the end message before CompositionEnded, so a handler can still read the
        /// composition state before the end notice.
        /// </summary>
        private void OnCompositionUpdated(EventArgs e)
        {
            if (compositionUpdated != null)
            {
                compositionUpdated(this, e);
            }
        }
        public event EventHandler ResultChanged
        {
            // Same compare-and-swap subscription loop, applied to resultChanged.
            add
            {
                EventHandler eventHandler = this.resultChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.resultChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for resultChanged.
            remove
            {
                EventHandler eventHandler = this.resultChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.resultChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised only for message 0x284 in ProcessMessage.
        /// </summary>
        private void OnResultChanged(EventArgs e)
        {
            if (resultChanged != null)
            {
                resultChanged(this, e);
            }
        }
        public event ImeCharEventHandler CharacterReceived
        {
            // Same compare-and-swap loop, typed for ImeCharEventHandler.
            add
            {
                ImeCharEventHandler eventHandler = characterReceived;
                ImeCharEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCharEventHandler value2 =
                        (ImeCharEventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref characterReceived, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal, typed for ImeCharEventHandler.
            remove
            {
                ImeCharEventHandler eventHandler = characterReceived;
                ImeCharEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCharEventHandler value2 =
                        (ImeCharEventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref characterReceived, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Each composition message produces a new ImeCharEventArgs, which is passed to every
        /// subscriber.
        /// </summary>
        private void OnCharacterReceived(ImeCharEventArgs e)
        {
            if (characterReceived != null)
            {
                characterReceived(this, e);
            }
        }
    }
    #endregion

    #region status

    /// <summary>
    /// Status window of a device. It is registered on the device as its only status window, and its
    /// conversion and sentence settings act on the device's input context.
    /// </summary>
    internal sealed class ImeStatusWindow : ImeWindow
    {
        #region events

        /// <summary>
        /// Backing delegates for the status events. The accessors replace each field atomically.
        /// </summary>
        private EventHandler conversionModeChanged;
        private EventHandler statusWindowClosed;
        private EventHandler sentenceModeChanged;
        private EventHandler statusChanged;
        private EventHandler configurationChanged;

        /// <summary>
        /// Throws if the device already has a status window, and otherwise stores this one. This
        /// lets the device's StatusWindow getter return the same instance afterwards.
        /// </summary>
        public ImeStatusWindow(ImeDevice2 a)
            : base(a)
        {
            if (a.statusWindow != null)
                throw new Exception("Only one ime status window is supported by given ime device.");
            a.statusWindow = this;
        }
        /// <summary>
        /// True whenever a valid context exists. It does not ask whether the status window is
        /// actually on screen.
        /// </summary>
        public override bool IsOpen
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                        return true;
                }
                return false;
            }
            // Sends the control message to the default IME window of the owner: 0x22 for true and
            // 0x21 for false. Nothing is sent without a valid context.
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                        //WM_IME_CONTROL IMC_OPENSTATUSWINDOW|IMC_CLOSESTATUSWINDOW
                        NativeMethods.SendMessage(NativeMethods.ImmGetDefaultIMEWnd(base.Device.window.Handle), 0x283, value ? 0x22 : 0x21, 0);
                }
            }
        }

        /// <summary>
        /// Reads and writes the status window position through the context. With no context the
        /// getter returns Point.Empty and the setter does nothing.
        /// </summary>
        public override Point Position
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeStructs.POINT p = default(NativeStructs.POINT);
                        NativeMethods.ImmGetStatusWindowPos(imeContext.Handle, ref p);
                        return new Point(p.x, p.y);
                    }
                    else
                        return Point.Empty;
                }
            }
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeStructs.POINT p = new NativeStructs.POINT(value.X, value.Y);
                        NativeMethods.ImmSetStatusWindowPos(imeContext.Handle, ref p);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the boolean open state of the context to the enum. With no context the getter
        /// returns Closed and the setter does nothing.
        /// </summary>
        public ImeOpenStatus OpenStatus
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        return (NativeMethods.ImmGetOpenStatus(imeContext.Handle) ? ImeOpenStatus.Open : ImeOpenStatus.Closed);
                    }
                    else
                        return ImeOpenStatus.Closed;
                }
            }
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                        NativeMethods.ImmSetOpenStatus(imeContext.Handle, value == ImeOpenStatus.Open);
                }
            }
        }

        /// <summary>
        /// The getter casts the raw conversion bits to the flags enum, so unnamed bits are kept.
        /// The setter reads the current status only to keep the sentence mode, then replaces all
        /// conversion bits with value. To add Katakana, read ConversionMode, OR in Katakana and
        /// assign the result.
        /// </summary>
        public ImeConversionMode ConversionMode
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        int conv_mode = 0;
                        int sentence_mode = 0;
                        NativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv_mode, ref sentence_mode);
                        return (ImeConversionMode)conv_mode;
                    }
                    else
                        return ImeConversionMode.Alphanumeric;
                }
            }
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        int conv_mode = 0;
                        int sentence_mode = 0;
                        NativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv_mode, ref sentence_mode);
                        conv_mode = (int)value;
                        NativeMethods.ImmSetConversionStatus(imeContext.Handle, conv_mode, sentence_mode);
                    }
                }
            }
        }

        /// <summary>
        /// The getter returns the raw sentence bits cast to the enum, or None with no context.
        /// </summary>
        public ImeSentenceMode2 SentenceMode
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        int conv_mode = 0;
                        int sentence_mode = 0;
                        NativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv_mode, ref sentence_mode);
                        return (ImeSentenceMode2)sentence_mode;
                    }
                    else
                        return ImeSentenceMode2.None;
                }
            }
            // Looks up a non-public static property named IgnoreWmImeNotify on Control through
            // reflection. It sets that property to true around the change and to false in finally,
            // even if the native calls throw. The flag ends at false, not at its earlier value. If
            // the property is not found, the change happens without it, and the current conversion
            // mode is kept.
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        PropertyInfo pi = typeof(Control).GetProperty("IgnoreWmImeNotify",
                                                                      BindingFlags.Static | BindingFlags.NonPublic |
                                                                      BindingFlags.DeclaredOnly);
                        try
                        {
                            if (pi != null)
                                pi.SetValue(null, true, null);
                            int conv_mode = 0;
                            int sentence_mode = 0;
                            NativeMethods.ImmGetConversionStatus(imeContext.Handle, ref conv_mode, ref sentence_mode);
                            sentence_mode = (int)value;
                            NativeMethods.ImmSetConversionStatus(imeContext.Handle, conv_mode, sentence_mode);
                        }
                        finally
                        {
                            if (pi != null)
                                pi.SetValue(null, false, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles only message 0x0282 and dispatches on the code in WParam. Code 0x01 raises
        /// StatusWindowClosed, 0x02 ConversionModeChanged, 0x06 SentenceModeChanged, 0x07
        /// StatusChanged and 0x08 ConfigurationChanged. Other codes are ignored.
        /// </summary>
        internal override void ProcessMessage(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x0282)
            {
                switch ((int)m.WParam)
                {
                    case 0x01://IMN_CLOSESTATUSWINDOW
                        OnStatusWindowClosed(EventArgs.Empty);
                        break;
                    case 0x02://IMN_OPENSTATUSWINDOW
                        OnConversionModeChanged(EventArgs.Empty);
                        break;
                    case 0x06://IMN_SETCONVERSIONMODE
                        OnSentenceModeChanged(EventArgs.Empty);
                        break;
                    case 0x07://IMN_SETSENTENCEMODE
                        OnStatusChanged(EventArgs.Empty);
                        break;
                    case 0x08://IMN_SETOPENSTATUS
                        OnConfigurationChanged(EventArgs.Empty);
                        break;
                }
            }
        }
        public event EventHandler ConversionModeChanged
        {
            // Same compare-and-swap subscription loop as the composition events.
            add
            {
                EventHandler eventHandler = this.conversionModeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.conversionModeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for conversionModeChanged.
            remove
            {
                EventHandler eventHandler = this.conversionModeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.conversionModeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised only for notification code 0x02 in ProcessMessage.
        /// </summary>
        private void OnConversionModeChanged(EventArgs e)
        {
            if (this.conversionModeChanged != null)
            {
                this.conversionModeChanged(this, e);
            }
        }
        public event EventHandler StatusWindowClosed
        {
            // Same compare-and-swap loop, applied to statusWindowClosed.
            add
            {
                EventHandler eventHandler = this.statusWindowClosed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.statusWindowClosed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for statusWindowClosed.
            remove
            {
                EventHandler eventHandler = this.statusWindowClosed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.statusWindowClosed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised for notification code 0x01.
        /// </summary>
        private void OnStatusWindowClosed(EventArgs e)
        {
            if (this.statusWindowClosed != null)
            {
                this.statusWindowClosed(this, e);
            }
        }
        public event EventHandler SentenceModeChanged
        {
            // Same compare-and-swap loop, applied to sentenceModeChanged.
            add
            {
                EventHandler eventHandler = this.sentenceModeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.sentenceModeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for sentenceModeChanged.
            remove
            {
                EventHandler eventHandler = this.sentenceModeChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.sentenceModeChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised for notification code 0x06.
        /// </summary>
        private void OnSentenceModeChanged(EventArgs e)
        {
            if (this.sentenceModeChanged != null)
            {
                this.sentenceModeChanged(this, e);
            }
        }
        public event EventHandler StatusChanged
        {
            // Same compare-and-swap loop, applied to statusChanged.
            add
            {
                EventHandler eventHandler = this.statusChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.statusChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for statusChanged.
            remove
            {
                EventHandler eventHandler = this.statusChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.statusChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised for notification code 0x07.
        /// </summary>
        private void OnStatusChanged(EventArgs e)
        {
            if (this.statusChanged != null)
            {
                this.statusChanged(this, e);
            }
        }
        public event EventHandler ConfigurationChanged
        {
            // Same compare-and-swap loop, applied to configurationChanged.
            add
            {
                EventHandler eventHandler = this.configurationChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.configurationChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for configurationChanged.
            remove
            {
                EventHandler eventHandler = this.configurationChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.configurationChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Internal, unlike the other raisers, because the device's IsEnabled setter calls it
        /// directly after it swaps the disabling context. It is also raised for notification code
        /// 0x08.
        /// </summary>
        internal void OnConfigurationChanged(EventArgs e)
        {
            if (this.configurationChanged != null)
            {
                this.configurationChanged(this, e);
            }
        }
        #endregion
    }
    #endregion
}
