using System;
using System.ComponentModel;

namespace C1.Win.Input
{

    /// <summary>
    /// <see cref="UpDownButtonClickEventArgs"/> provides data for the 
    /// <see cref="C1PopupBase.UpDownButtonClick"/> event.
    /// </summary>
    class UpDownButtonClickEventArgs : HandledEventArgs
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpDownButtonClickEventArgs"/> class.
        /// </summary>
        /// <param name="delta">The button delta.</param>
        /// <param name="handled">if set to <c>true</c> [handled].</param>
        public UpDownButtonClickEventArgs(Int32 delta, Boolean handled = false) : base(handled)
        {
            // Delta keeps the sign given by the caller; handlers should not assume it is exactly
            // one step.
            Delta = delta;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the delta.
        /// </summary>
        public Int32 Delta { get; }

        #endregion

    } // class UpDownButtonClickEventArgs
} // namespace C1.Win.Input
