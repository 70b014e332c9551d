using System.ComponentModel;

namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Provides data for the BeginPrint and EndPrint events.
    /// </summary>
    public class PrintEventArgs : CancelEventArgs
    {
        #region Constructors

        ///<overloads>Initializes a new instance of the PrintEventArgs class.
        ///</overloads> 
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintEventArgs" /> class.
        /// </summary>
        public PrintEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintEventArgs" /> class.
        /// </summary>
        /// <param name="printAction">The print action.</param>
        public PrintEventArgs(PrintAction printAction)
        {
            // The parameterless constructor leaves PrintAction at the enum's default value.
            PrintAction = printAction;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating which action triggered the event.
        /// </summary>
        public PrintAction PrintAction { get; }

        #endregion
    }
}
