using System;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    /// <summary>
    ///  Provides data for the <see cref="RibbonControl.QatItemsChanged"/> event.
    /// </summary>
    public class QatItemsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The item is typed as Component rather than a ribbon item, so handlers must cast it
        /// before using ribbon-specific members.
        /// </summary>
        internal QatItemsChangedEventArgs(QatItemAction action, Component item)
        {
            Action = action;
            // Nothing ties the item to the action; both are stored exactly as supplied.
            Item = item;
        }

        /// <summary>
        /// Gets the type of the action that trigger the event.
        /// </summary>
        public QatItemAction Action { get; }

        /// <summary>
        /// Gets the item that was added or removed from the QAT items collection.
        /// </summary>
        public Component Item { get; }
    }
}
