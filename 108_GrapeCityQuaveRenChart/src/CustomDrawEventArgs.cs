namespace GrapeCity.QuaveRen.Chart
{
    using System;

    /// <summary>
    /// CustomDrawEventArgs.
    /// </summary>
    public sealed class CustomDrawEventArgs : EventArgs
    {
        /// <summary>
        /// CustomDrawEventArgs.
        /// </summary>
        public CustomDrawEventArgs() : base()
        {
        }
    }
}
