/*
 * Controls one IME candidate window, identified by its slot index on the device. Position,
 * visibility, page and selection setters each send one request for that index. The getters first
 * read the candidate list count and treat the window as visible only when that count exceeds its
 * index. They then decode the fixed header of the native candidate list by byte offset.
 * ProcessMessage raises this window's events only when the notification's LParam mask includes its
 * own bit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal sealed partial class ImeDevice2
{
    /// <summary>
    /// Editable ime candidate window, you can adjust it's position, visible and so on.
    /// </summary>
    internal sealed class ImeCandidateWindow : ImeWindow
    {
        /// <summary>
        /// Slot in the device's candidateWindows array, also the list index sent to every native
        /// call. It selects bit 1 &lt;&lt; index in notification masks.
        /// </summary>
        private int index;
        /// <summary>
        /// Backing delegates for the window's events, replaced atomically by the accessors.
        /// </summary>
        private System.EventHandler committed;
        private System.EventHandler selectionChanged;
        private System.EventHandler dismissed;

        /// <summary>
        /// Used for internal implementation, you shouldn't call this.
        /// </summary>
        public ImeCandidateWindow(ImeDevice2 a, int b)
            : base(a)
        {
            // The index is stored before the slot check. That check throws
            // IndexOutOfRangeException for an index outside the four slots, and Exception if the
            // slot is already taken, so each index has at most one window.
            this.index = b;
            if (a.candidateWindows[b] != null)
                throw new Exception("This ime candidate window has been created.");
            a.candidateWindows[b] = this;
        }

        /// <summary>
        /// The index of this candidate window.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }
        }

        #region property access

        /// <summary>
        /// Getter and setter both use the candidate-position style for this index. With no context
        /// the getter returns Point.Empty and the setter sends nothing.
        /// </summary>
        public override Point Position
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeStructs.CANDIDATEFORM cf = default(NativeStructs.CANDIDATEFORM);
                        cf.dwIndex = this.index;
                        cf.dwStyle = 0x0040;//CFS_CANDIDATEPOS
                        NativeMethods.ImmGetCandidateWindow(imeContext.Handle, this.index, ref cf);
                        return new Point(cf.ptCurrentPos.x, cf.ptCurrentPos.y);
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
                        NativeStructs.CANDIDATEFORM cf = default(NativeStructs.CANDIDATEFORM);
                        cf.dwIndex = this.index;
                        cf.dwStyle = 0x0040;//CFS_CANDIDATEPOS
                        cf.ptCurrentPos = new NativeStructs.POINT(value.X, value.Y);
                        NativeMethods.ImmSetCandidateWindow(imeContext.Handle, ref cf);
                    }
                }
            }
        }

        public override bool IsOpen
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        // One int holds the number of candidate lists; this window's list is
                        // visible when that number reaches past its index.
                        IntPtr p = System.Runtime.InteropServices.Marshal.AllocHGlobal(4 * base.Device.candidateWindows.Length);
                        NativeMethods.ImmGetCandidateListCount(imeContext.Handle, p);
                        // With a list count of 1, index 0 reports open and index 1 reports closed.
                        int vis = System.Runtime.InteropServices.Marshal.ReadInt32(p) > this.index ? 1 : 0;
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(p);
                        return vis == 0 ? false : true;
                    }
                    else
                        return false;
                }
            }
            // True sends the open request and false the close request, both for this index only.
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                        //NI_OPENCANDIDATE NI_CLOSECANDIDATE
                        NativeMethods.ImmNotifyIME(imeContext.Handle, value == true ? 0x0010 : 0x0011, this.index, 0);
                }
            }
        }

        /// <summary>
        /// Uses the count call's return value as the byte size of the list buffer. The header holds
        /// size, style, count, selection, page start and page size, followed by one 32-bit offset
        /// per candidate measured from the block start. Each candidate is read as an ANSI string.
        /// With two candidates, the offsets are read at bytes 24 and 28.
        /// </summary>
        public ImeCandidateList Candidates
        {
            get
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        IntPtr cand_status = System.Runtime.InteropServices.Marshal.AllocHGlobal(4 * base.Device.candidateWindows.Length);
                        int cand_size = NativeMethods.ImmGetCandidateListCount(imeContext.Handle, cand_status);
                        int cand_visible = System.Runtime.InteropServices.Marshal.ReadInt32(cand_status) > this.index ? 1 : 0;
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(cand_status);
                        // A hidden window returns the shared Empty instance, not a new list.
                        if (cand_visible == 0)
                            return ImeCandidateList.Empty;
                        IntPtr cand_list = System.Runtime.InteropServices.Marshal.AllocHGlobal(cand_size);
                        NativeMethods.ImmGetCandidateList(imeContext.Handle, this.index, cand_list, cand_size);
                        int padding_offset = 0;
                        padding_offset += sizeof(uint);//dwSize
                        ImeCandidateStyle cand_style = (ImeCandidateStyle)System.Runtime.InteropServices.Marshal.ReadInt32(cand_list, padding_offset);
                        padding_offset += sizeof(uint);//dwStyle
                        int cand_count = System.Runtime.InteropServices.Marshal.ReadInt32(cand_list, padding_offset);
                        padding_offset += sizeof(uint);//dwCount
                        padding_offset += sizeof(uint);//dwSelection
                        padding_offset += sizeof(uint);//dwPageStart
                        padding_offset += sizeof(uint);//dwPageSize
                        string[] cand_array = new string[cand_count];
                        for (int i = 0; i < cand_count; i++)
                        {
                            // Each stored offset is relative to the block start, so it is added to
                            // the block address before the string is read.
                            System.IntPtr cand_item_ptr = new System.IntPtr(cand_list.ToInt64() + System.Runtime.InteropServices.Marshal.ReadInt32(cand_list, padding_offset));
                            padding_offset += sizeof(uint);
                            cand_array[i] = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(cand_item_ptr);
                        }
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(cand_list);
                        return new ImeCandidateList(cand_style, cand_array);
                    }
                }
                return ImeCandidateList.Empty;
            }
        }


        /// <summary>
        /// Returns -1 when the window is hidden or there is no context. The setter asks the IME to
        /// start the page at value.
        /// </summary>
        public int PageStart
        {
            get
            {
                int first;
                int page_size;
                int my_select;
                this.GetPageInfo(out first, out page_size, out my_select);
                return first;
            }
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0016 /*NI_SETCANDIDATE_PAGESTART*/, this.index, value);
                    }
                }
            }
        }
        /// <summary>
        /// Returns 0 when hidden or without context. The setter sends the requested page size for
        /// this index.
        /// </summary>
        public int PageSize
        {
            get
            {
                int first;
                int page_size;
                int my_select;
                this.GetPageInfo(out first, out page_size, out my_select);
                return page_size;
            }
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        //NI_SETCANDIDATE_PAGESIZE
                        NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0017, this.index, value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when hidden or without context. The setter selects the candidate at value.
        /// </summary>
        public int Selection
        {
            get
            {
                int first;
                int page_size;
                int my_select;
                this.GetPageInfo(out first, out page_size, out my_select);
                return my_select;
            }
            set
            {
                using (ImeContext imeContext = new ImeContext(base.Device))
                {
                    if (imeContext.IsValid)
                    {
                        NativeMethods.ImmNotifyIME(imeContext.Handle, 0x0012 /*NI_SELECTCANDIDATESTR*/, this.index, value);
                    }
                }
            }
        }

        /// <summary>
        /// Defaults are -1 for first and select and 0 for pagesize, which the getters return when
        /// nothing is read. Otherwise select, first and pagesize come from bytes 12, 16 and 20.
        /// Each getter calls this separately, so reading all three takes three native round trips
        /// and may mix values from different moments.
        /// </summary>
        private void GetPageInfo(out int first, out int pagesize, out int select)
        {
            select = -1;
            first = -1;
            pagesize = 0;
            using (ImeContext imeContext = new ImeContext(base.Device))
            {
                if (imeContext.IsValid)
                {
                    IntPtr cand_status = System.Runtime.InteropServices.Marshal.AllocHGlobal(4 * base.Device.candidateWindows.Length);
                    int cand_size = NativeMethods.ImmGetCandidateListCount(imeContext.Handle, cand_status);
                    int cand_visible = System.Runtime.InteropServices.Marshal.ReadInt32(cand_status) > this.index ? 1 : 0;
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(cand_status);
                    if (cand_visible == 0)
                        return;
                    IntPtr cand_list = System.Runtime.InteropServices.Marshal.AllocHGlobal(cand_size);
                    NativeMethods.ImmGetCandidateList(imeContext.Handle, this.index, cand_list, cand_size);
                    int padding_offset = 0;
                    padding_offset += sizeof(uint);//dwSize
                    padding_offset += sizeof(uint);//dwStyle
                    padding_offset += sizeof(uint);//dwCount
                    select = System.Runtime.InteropServices.Marshal.ReadInt32(cand_list, padding_offset);
                    padding_offset += sizeof(uint);//dwSelection
                    first = System.Runtime.InteropServices.Marshal.ReadInt32(cand_list, padding_offset);
                    padding_offset += sizeof(uint);//dwPageStart
                    pagesize = System.Runtime.InteropServices.Marshal.ReadInt32(cand_list, padding_offset);
                    padding_offset += sizeof(uint);//dwPageSize
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(cand_list);
                }
            }
        }
        #endregion
        #region ime events

        /// <summary>
        /// Handles only 0x0282. Codes 0x02, 0x01 and 0x03 raise Committed, SelectionChanged and
        /// Dismissed, but only when LParam contains this window's bit; for index 2 the mask must
        /// include 0x4.
        /// </summary>
        internal override void ProcessMessage(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x0282)
            {
                if ((int)m.WParam == 0x02)
                {
                    if (((int)m.LParam & (1 << this.index)) == 0)
                        return;
                    OnCommitted(EventArgs.Empty);
                }
                else if ((int)m.WParam == 0x01)
                {
                    if (((int)m.LParam & (1 << this.index)) == 0)
                        return;
                    OnSelectionChanged(EventArgs.Empty);
                }
                else if ((int)m.WParam == 0x03)
                {
                    if (((int)m.LParam & (1 << this.index)) == 0)
                        return;
                    OnDismissed(EventArgs.Empty);
                }
            }
        }

        #region events
        public event EventHandler Committed
        {
            // Same compare-and-swap subscription loop used by the other IME events.
            add
            {
                EventHandler eventHandler = this.committed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.committed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for committed.
            remove
            {
                EventHandler eventHandler = this.committed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.committed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised for code 0x02 when this window's bit is set.
        /// </summary>
        private void OnCommitted(System.EventArgs e)
        {
            if (this.committed != null)
            {
                this.committed(this, e);
            }
        }
        public event EventHandler SelectionChanged
        {
            // Same compare-and-swap loop, applied to selectionChanged.
            add
            {
                EventHandler eventHandler = this.selectionChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.selectionChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for selectionChanged.
            remove
            {
                EventHandler eventHandler = this.selectionChanged;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.selectionChanged, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised for code 0x01 when this window's bit is set.
        /// </summary>
        private void OnSelectionChanged(EventArgs e)
        {
            if (this.selectionChanged != null)
            {
                this.selectionChanged(this, e);
            }
        }
        /// <summary>
        /// Raised for code 0x03 when this window's bit is set.
        /// </summary>
        private void OnDismissed(EventArgs e)
        {
            if (this.dismissed != null)
            {
                this.dismissed(this, e);
            }
        }
        public event EventHandler Dismissed
        {
            // Same compare-and-swap loop, applied to dismissed.
            add
            {
                EventHandler eventHandler = this.dismissed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.dismissed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for dismissed.
            remove
            {
                EventHandler eventHandler = this.dismissed;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 =
                        (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.dismissed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        #endregion
        #endregion
    }
}
