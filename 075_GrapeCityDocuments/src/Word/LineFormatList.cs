/*
 * Keeps an ordered list of LineFormat entries in the shared store, creating each one through a
 * cached factory delegate with shouldSupportNullValue set to true. Add appends, and Remove refuses
 * to shrink the list while it holds three or fewer entries.
 */
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of <see cref="LineFormat"/> objects.
    /// </summary>
    public class LineFormatList : FormattingBagList<LineFormat>
    {
        /// <summary>
        /// The delegate is built on the first construction and cached in Factory.Creator for later
        /// lists.
        /// </summary>
        internal LineFormatList(IFormattingSource2 drawingAttributesCache, string rootKey) : base(drawingAttributesCache, rootKey, LineFormatList.Factory.Creator ?? (LineFormatList.Factory.Creator = new Func<IFormattingSource2, string, LineFormat>(LineFormatList.Factory.Instance.Create)))
        {
        }

        /// <summary>
        /// Adds a new LineFormat.
        /// </summary>
        /// <returns>The new <see cref="LineFormat"/> object.</returns>
        public LineFormat Add()
        {
            // Inserting at Count appends the new entry.
            return Insert(Count);
        }

        /// <inheritdoc/>
        public override void Remove(int index)
        {
            // With four entries, one removal succeeds and leaves three; the next call throws
            // InvalidOperationException, with 3 filled into the message, before the base list is
            // touched.
            if (Count <= 3)
            {
                throw new InvalidOperationException(string.Format(LocalizedMessages.Message169, (object)3));
            }

            base.Remove(index);
        }

        [Serializable]
        private sealed class Factory
        {
            public static readonly LineFormatList.Factory Instance = new LineFormatList.Factory();
            public static Func<IFormattingSource2, string, LineFormat> Creator;

            public Factory()
            {
            }

            internal LineFormat Create(IFormattingSource2 finalStylesHolder, string rootKey)
            {
                // The third argument sets shouldSupportNullValue to true, while
                // createPropertyWriters keeps its default of true.
                return new LineFormat(finalStylesHolder, rootKey, true);
            }
        }
    }
}
