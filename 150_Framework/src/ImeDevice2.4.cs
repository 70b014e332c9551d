/*
 * Gives indexed access to a device's candidate windows and turns candidate notifications into
 * events at the collection level. The device holds a fixed array of candidate window slots. The
 * indexer returns the window already in a slot, or constructs one, which fills the slot itself.
 * ProcessMessage reads a bitmask of affected windows from LParam and passes their indices to one
 * of three events, chosen by the notification code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed partial class ImeDevice2
{
    #region candidate

    internal sealed class ImeCandidateWindowCollection
    {
        /// <summary>
        /// Owning device whose candidateWindows array the indexer and ProcessMessage read.
        /// </summary>
        private ImeDevice2 device;
        private ImeCandidateIndicesEventHandler candidateSelected;
        private ImeCandidateIndicesEventHandler candidatesShown;
        private ImeCandidateIndicesEventHandler candidatesHidden;

        #region device level
        /// <summary>
        /// Throws if the device already has a collection. Otherwise it links the two objects both
        /// ways, so the device's CandidateWindows getter keeps returning this instance.
        /// </summary>
        public ImeCandidateWindowCollection(ImeDevice2 a)
        {
            if (a.candidateWindowCollection != null)
                throw new Exception("The ImeCandidateWindowCollection of given device have been created.");
            this.device = a;
            this.device.candidateWindowCollection = this;
        }
        #endregion
        #region property access

        /// <summary>
        /// For an empty slot in range, the first access creates and stores a window, and later
        /// accesses return that same object. An index outside the array is not rejected here: the
        /// ImeCandidateWindow constructor's array access throws IndexOutOfRangeException.
        /// </summary>
        public ImeCandidateWindow this[int index]
        {
            get
            {
                if (index >= 0 && index < device.candidateWindows.Length &&
                    device.candidateWindows[index] != null)
                {
                    return device.candidateWindows[index];
                }
                else
                {
                    return new ImeCandidateWindow(device, index);
                }
            }
        }
        #endregion
        #region events
        /// <summary>
        /// Handles only message 0x0282 with codes 0x03, 0x04 and 0x05. Each slot i whose bit 1
        /// &lt;&lt; i is set in LParam is collected. With four slots and an LParam of 0x5, the
        /// indices are 0 and 2, and bits for slots beyond the array are ignored.
        /// </summary>
        internal void ProcessMessage(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x0282)
            {
                switch ((int)(m.WParam))
                {
                    case 0x03://IMN_CHANGECANDIDATE
                    case 0x04://IMN_CLOSECANDIDATE
                    case 0x05://IMN_OPENCANDIDATE
                        {
                            List<int> li = new List<int>();
                            for (int i = 0; i < this.device.candidateWindows.Length; i++)
                            {
                                if (((int)(m.LParam) & (1 << i)) != 0)
                                {
                                    li.Add(i);
                                }
                            }
                            // Code 0x05 raises CandidateSelected, 0x04 raises CandidatesShown, and
                            // 0x03 falls through to CandidatesHidden. The event receives a new
                            // array built from the list.
                            if (0x05 == (int)(m.WParam))
                            {
                                OnCandidateSelected(new ImeCandidateIndicesEventArgs(li.ToArray()));
                            }
                            else if (0x04 == (int)(m.WParam))
                            {
                                OnCandidatesShown(new ImeCandidateIndicesEventArgs(li.ToArray()));
                            }
                            else
                            {
                                OnCandidatesHidden(new ImeCandidateIndicesEventArgs(li.ToArray()));
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Raised for code 0x05 with the indices taken from the mask.
        /// </summary>
        private void OnCandidateSelected(ImeCandidateIndicesEventArgs e)
        {
            if (candidateSelected != null)
            {
                candidateSelected(this, e);
            }
        }
        public event ImeCandidateIndicesEventHandler CandidateSelected
        {
            // Same compare-and-swap subscription loop as the window events, typed for index
            // arguments.
            add
            {
                ImeCandidateIndicesEventHandler eventHandler = candidateSelected;
                ImeCandidateIndicesEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCandidateIndicesEventHandler value2 =
                        (ImeCandidateIndicesEventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref candidateSelected, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for candidateSelected.
            remove
            {
                ImeCandidateIndicesEventHandler eventHandler = this.candidateSelected;
                ImeCandidateIndicesEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCandidateIndicesEventHandler value2 =
                        (ImeCandidateIndicesEventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.candidateSelected, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised for code 0x04.
        /// </summary>
        private void OnCandidatesShown(ImeCandidateIndicesEventArgs e)
        {
            if (candidatesShown != null)
            {
                candidatesShown(this, e);
            }
        }
        public event ImeCandidateIndicesEventHandler CandidatesShown
        {
            // Same compare-and-swap loop, applied to candidatesShown.
            add
            {
                ImeCandidateIndicesEventHandler eventHandler = this.candidatesShown;
                ImeCandidateIndicesEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCandidateIndicesEventHandler value2 =
                        (ImeCandidateIndicesEventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.candidatesShown, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for candidatesShown.
            remove
            {
                ImeCandidateIndicesEventHandler eventHandler = this.candidatesShown;
                ImeCandidateIndicesEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCandidateIndicesEventHandler value2 =
                        (ImeCandidateIndicesEventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.candidatesShown, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised for code 0x03, the case that reaches the final else branch.
        /// </summary>
        private void OnCandidatesHidden(ImeCandidateIndicesEventArgs e)
        {
            if (candidatesHidden != null)
            {
                candidatesHidden(this, e);
            }
        }
        public event ImeCandidateIndicesEventHandler CandidatesHidden
        {
            // Same compare-and-swap loop, applied to candidatesHidden.
            add
            {
                ImeCandidateIndicesEventHandler eventHandler = this.candidatesHidden;
                ImeCandidateIndicesEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCandidateIndicesEventHandler value2 =
                        (ImeCandidateIndicesEventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.candidatesHidden, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Retrying removal for candidatesHidden.
            remove
            {
                ImeCandidateIndicesEventHandler eventHandler = this.candidatesHidden;
                ImeCandidateIndicesEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    ImeCandidateIndicesEventHandler value2 =
                        (ImeCandidateIndicesEventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler =
                        System.Threading.Interlocked.CompareExchange(ref this.candidatesHidden, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        #endregion
    }

    #endregion
}
