using System;
using System.ComponentModel;

namespace C1.Win.Input
{

    /// <summary>
    /// The <see cref="TooltipShowingEventArgs"/> class provides data for 
    /// the <see cref="C1Calendar.TooltipShowing"/> event.
    /// </summary>
    /// <remarks>
    /// The calendar uses <see cref="TooltipShowingEventArgs"/> objects to 
    /// customize the tooltips shown to the end user at runtime, based on 
    /// the values of the calendar items and/or the content of the calendar items
    /// represented by the object of the <see cref="C1Calendar"/>s.
    /// </remarks>
    class TooltipShowingEventArgs : CancelEventArgs
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TooltipShowingEventArgs"/> class.
        /// </summary>
        /// <param name="name">The item name.</param>
        /// <param name="toolTip">The tool tip.</param>
        /// <param name="value">The item value.</param>
        internal TooltipShowingEventArgs(String name, String toolTip, Object value = null)
        {
            // Value defaults to null when the caller omits it, so handlers must allow a null item
            // value.
            Name = name;
            ToolTip = toolTip;
            Value = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the value of the calendar item for which a tooltip is to be displayed.
        /// </summary>
        public Object Value { get; }

        /// <summary>
        /// Gets or sets the tooltip string to display for the calendar item that receives focus.
        /// </summary>
        public String ToolTip { get; set; }

        /// <summary>
        /// Gets the name of the attached calendar item.
        /// </summary>
        public String Name { get; }

        #endregion

    } // class TooltipShowingEventArgs
} // namespace C1.Win.Input
