namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    /// <summary>
    ///  TextSourceUpdateEventArgs
    /// </summary>
    internal class TextSourceUpdateEventArgs : System.EventArgs
    {
        /// <summary>
        /// Text source update reason
        /// </summary>
        public VelneNo.Editor.TextSource.UpdateReason Reason;

        /// <summary>
        /// Delta X
        /// </summary>
        public int DeltaX;

        /// <summary>
        /// Delta Y
        /// </summary>
        public int DeltaY;

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="reason">Update reason</param>
        /// <param name="deltaX">Delta X</param>
        /// <param name="deltaY">Delta Y</param>
        public TextSourceUpdateEventArgs(VelneNo.Editor.TextSource.UpdateReason reason, int deltaX, int deltaY)
        {
            // Stored as given with no range check, so the deltas may be zero or negative.
            Reason = reason;
            DeltaX = deltaX;
            DeltaY = deltaY;
        }
    }

    /// <summary>
    /// Carries one object reference for an event; the constructor keeps whatever is passed, null
    /// included, and the public field lets any handler replace it.
    /// </summary>
    internal class ObjectEventArgs : System.EventArgs
    {
        /// <summary>
        /// Object.
        /// </summary>
        public object Object;

        /// <summary>
        /// Initialize a new instance.
        /// </summary>
        /// <param name="obj">The object.</param>
        public ObjectEventArgs(object obj)
        {
            Object = obj;
        }
    }
}
