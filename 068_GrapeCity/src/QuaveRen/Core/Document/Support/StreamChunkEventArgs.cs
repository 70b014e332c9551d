/*
 * Carries one download notification: the stream holding everything received so far and a flag
 * marking the final notification. Both are fixed at construction.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
    internal class StreamChunkEventArgs : EventArgs
    {
        private System.IO.Stream output;
        private bool finished;

        public StreamChunkEventArgs()
        {

        }

        public StreamChunkEventArgs( System.IO.Stream output, bool finished )
        {
            this.output = output;
            this.finished = finished;
        }

        public System.IO.Stream Stream
        {
            get
            {
                return this.output;
            }
        }

        /// <summary>
        /// True only for the notification raised at end of stream.
        /// </summary>
        public bool IsLast
        {
            get
            {
                return this.finished;
            }
        }
    }
}
