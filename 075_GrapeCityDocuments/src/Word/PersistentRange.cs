using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a range that follows its markers when the content around it changes: the markers
    /// keep a weak reference to it and move it along when they hand their ranges on. Dispose it
    /// when it is no longer needed.
    /// </summary>
    public class PersistentRange : Range, IDisposable
    {
        internal PersistentRange(Body body, Marker start, Marker end)
            : base(body, start, end)
        {
            start.AddWeakRange(this);
            end.AddWeakRange(this);
        }

        /// <summary>
        /// Stops tracking the markers of this range.
        /// </summary>
        public void Dispose()
        {
            Start?.RemoveWeakRange(this);
            End?.RemoveWeakRange(this);
        }
    }
}
