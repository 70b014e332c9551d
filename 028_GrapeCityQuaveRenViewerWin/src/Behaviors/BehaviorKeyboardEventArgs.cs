/*
 * Carries a key press and its raw window message to behaviors; Handled starts false and can be set
 * by any behavior, while Keys and Message are fixed at construction.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
    internal sealed class BehaviorKeyboardEventArgs : EventArgs
    {
        public BehaviorKeyboardEventArgs(Keys keys, Message message)
        {
            Keys = keys;
            Message = message;
            Handled = false;
        }

        public bool Handled { get; set; }

        public Keys Keys { get; private set; }

        public Message Message { get; private set; }
    }
}
