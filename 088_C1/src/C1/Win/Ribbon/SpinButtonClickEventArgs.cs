/*
 * Delta is fixed at construction; Handled is the only value a handler can write back.
 */
using System;

namespace C1.Win.Ribbon
{
    internal class SpinButtonClickEventArgs : EventArgs
    {
        public SpinButtonClickEventArgs(int delta)
        {
            Delta = delta;
        }

        public int Delta { get; }

        public bool Handled { get; set; }
    }
}
