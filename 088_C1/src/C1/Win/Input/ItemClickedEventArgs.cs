/*
 * Carries the SplitButtonItem that was clicked, fixed at construction and read-only afterward.
 */
using System;

namespace C1.Win.Input
{
    class ItemClickedEventArgs : EventArgs
    {
        public ItemClickedEventArgs(SplitButtonItem clickedItem)
        {
            this.ClickedItem = clickedItem;
        }

        public SplitButtonItem ClickedItem { get; }
    }
}
