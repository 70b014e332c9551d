/*
 * Event data pairing a TextSource update reason with horizontal and vertical deltas.
 */
using System;
namespace VelneNo.Editor
{
    class PositionChangedEventArgs : EventArgs
    {
        public TextSource.UpdateReason Reason;
        public int DeltaX;
        public int DeltaY;

        /// <summary>
        /// Stores the arguments unchanged, with no checks, so deltas may be negative or zero.
        /// </summary>
        public PositionChangedEventArgs(TextSource.UpdateReason reason, int deltaX, int deltaY)
        {
            Reason = reason;
            DeltaX = deltaX;
            DeltaY = deltaY;
        }
    }
}
