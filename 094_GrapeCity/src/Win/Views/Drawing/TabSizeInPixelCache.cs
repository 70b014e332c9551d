using System;
using System.Drawing.Text;
using System.Drawing;
using System.Runtime.ConstrainedExecution;

namespace GrapeCity.Win.Views.Drawing
{
    /// <summary>
    /// Holds one count on the pooled tab width for Font. Dispose or the finalizer gives it back
    /// exactly once.
    /// </summary>
    internal sealed class TabSizeInPixelCache : CriticalFinalizerObject, IDisposable
    {
        /// <summary>
        /// Marks a released instance, so the count is not given back a second time.
        /// </summary>
        public static readonly int InvalidTabSizeInPixel = -1;

        public readonly Font Font;

        private int _tabSizeInPixel;

        private static TabSizeInPixelCachePool _cachePool = new TabSizeInPixelCachePool();

        internal TabSizeInPixelCache(Font font)
        {
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            this.Font = font;
            // Takes the count that Dispose gives back.
            this._tabSizeInPixel = _cachePool.CreateTabSizeInPixel(font);
        }

        /// <summary>
        /// purpose: 對於任一使用 IDisposable interface 的 object 而言, 只要該 object 涉及到 unmanaged 資源 ( 檔案, 資料庫
        /// 連線, GDI+ 等等 ), 則必要在 Dispose() 或此處所示的 Dispose(true) 時, 主動釋放 object 依其內容所使用到的所有資源.
        /// 有關 GC 所無法處理的 unmanaged object, 在此必須以 code 方式處理其 Dispose 問題.
        /// 此處所使用的技巧為, 若 TextSizeInPixel 值不為 INVALID_TEXT_SIZE_IN_PIXEL, 則代表使用到 Unmanaged 資源,
        /// 此時必須加以釋放, 否則將導致 memory leak. 
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // The count has already been returned, so finalization is no longer needed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // This guard makes repeated Dispose calls, and a finalizer after Dispose, do nothing.
            if (this._tabSizeInPixel != InvalidTabSizeInPixel)
            {
                _cachePool.DeleteTabSizeInPixel(this.Font);
                this._tabSizeInPixel = InvalidTabSizeInPixel;
            }
        }

        /// <summary>
        /// 解構函數.
        /// </summary>
        ~TabSizeInPixelCache()
        {
            this.Dispose(false);
        }

        public int TabSizeInPixel { get { return this._tabSizeInPixel; } }
    }
}
