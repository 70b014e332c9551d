using System;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Event data that carries the InvalidStatus of a rejected input; the parameterless form starts
    /// at InvalidStatus.Valid, so handlers see no error until one is set.
    /// </summary>
    internal class InternalInvalidInputEventArgs : EventArgs
    {
        InvalidStatus _status;

        /// <summary>
        /// Chains to the status constructor so both construction paths set the status field in one
        /// place.
        /// </summary>
        public InternalInvalidInputEventArgs()
            : this(InvalidStatus.Valid)
        {
        }

        /// <summary>
        /// initializes a new instance of <code>InternalInvalidInputEventArgs</code>class with the specified status
        /// </summary>
        /// <param name="status">the <code>InvalidStatus</code></param>
        public InternalInvalidInputEventArgs(InvalidStatus status)
        {
            _status = status; 
        }

        /// <summary>
        /// gets or sets the <code>InvalidStatus</code>
        /// </summary>
        public InvalidStatus InvalidStatus
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
