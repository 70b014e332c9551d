/*
 * Splits a lazily produced layout into pages in two passes: the outer remainder is cut into
 * horizontal bands by page height, and each band is then cut into pages by page width. Each cut
 * calls the current remainder with the size, keeps the body as the page and goes on with the tail
 * until there is no tail left. Pages are produced only as the result is enumerated, and each
 * slicing sequence can be walked only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Document layout algorithm.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Provides an extension to split/paginate an infinite scroll document.
    /// </para>
    /// </remarks>
    internal static class Paginator
    {
        /// <summary>
        /// A null width or height becomes int.MaxValue, so that direction is not split. pageIndex
        /// counts pages across all bands, while sliceIndex restarts at 0 in each band; with two
        /// bands of three pages each, the last page gets pageIndex 5 and sliceIndex 2.
        /// </summary>
        public static IEnumerable<TR> Paginate<TI, TR>(
            this PageRemainder<PageRemainder<TI>> layout,
            int? pageWidth, int? pageHeight,
            Func<int, int, TI, TR> makeResult)
        {
            int pageIndex = 0;
            return layout.SliceAll(pageHeight ?? int.MaxValue).SelectMany(band =>
                band.SliceAll(pageWidth ?? int.MaxValue).Select((page, sliceIndex) => makeResult(pageIndex++, sliceIndex, page)));
        }

        public static IEnumerable<TI> SliceAll<TI>(
            this PageRemainder<TI> content, int pageSize)
        {
            return new SlicerWrapper<TI>(content, pageSize);
        }

        /// <summary>
        /// Acts as both the sequence and its enumerator, so GetEnumerator returns this same
        /// instance and pages already consumed are not replayed.
        /// </summary>
        class SlicerWrapper<T>: IEnumerator<T>, IEnumerable<T>
        {
            private PageRemainder<T> _content;
            private readonly int _pageSize;
            private int _pageIndex;

            public SlicerWrapper(PageRemainder<T> content, int pageSize)
            {
                _content = content;
                _pageSize = pageSize;
            }

            public void Dispose()
            {
                _content = null;
            }

            /// <summary>
            /// Takes at most one slice per call, because the loop body always returns. A failed
            /// slice throws with the one-based number of that page, and a null tail or an earlier
            /// Dispose ends the sequence.
            /// </summary>
            public bool MoveNext()
            {
                while (_content != null)
                {
                    var result = _content(_pageSize);
                    if (result.IsFailed)
                        throw new Exception("Failed to complete layout on page " + (_pageIndex + 1));
                    Current = result.Body;
                    _content = result.Tail;
                    _pageIndex++;
                    return true;
                }
                return false;
            }

            public void Reset()
            {
                throw new NotSupportedException();
            }

            public T Current { get; private set; }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public IEnumerator<T> GetEnumerator()
            {
                return this;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
