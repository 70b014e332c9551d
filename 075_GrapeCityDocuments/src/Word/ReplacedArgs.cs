using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Provides data about a range after a replacement was made in it.
    /// </summary>
    public class ReplacedArgs
    {
        /// <summary>
        /// Filled once at construction; the setter is private, so handlers cannot swap the range.
        /// </summary>
        private Range replacedRange;

        internal ReplacedArgs(Range replacedRange)
        {
            ReplacedRange = replacedRange;
        }

        /// <summary>
        /// Gets the range containing the replaced text.
        /// </summary>
        public Range ReplacedRange
        {
            get { return replacedRange; }
            private set { replacedRange = value; }
        }
    }
}
