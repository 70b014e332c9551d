/*
 * Carries a command key and its window message to the behaviors' ProcessCmdKey; Handled starts
 * false until a behavior uses the key.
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
