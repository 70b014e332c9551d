namespace C1.Win.Ribbon
{
    using System;

    using System.ComponentModel;

    /// <summary>
    /// Provides data for ribbon item events.
    /// </summary>	
    public class RibbonEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor. Initializes a new instance of the <see cref="RibbonEventArgs"/> class.
        /// </summary>
        /// <param name="item">The item which occurs an event</param>
        /// <param name="eventType">The <see cref="RibbonEventType"/></param>
        public RibbonEventArgs(Component item, RibbonEventType eventType)
        {
            // Both values are set only here and are read-only afterwards, so one instance can be
            // handed to several handlers.
            this.EventType = eventType;
            // The item is stored as given; there is no null check, so handlers may receive null.
            this.Item = item;
        }

        /// <summary>
        /// Gets the event type.
        /// </summary>
        /// <value>
        /// The event type.
        /// </value>
        public RibbonEventType EventType { get; }

        /// <summary>
        /// Gets the item that hit.
        /// </summary>
        /// <value>The item.</value>
        public Component Item { get; }
    }
}
