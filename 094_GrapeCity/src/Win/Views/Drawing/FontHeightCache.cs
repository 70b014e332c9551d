/*
 * Reads a font's pixel height from the shared text-metrics pool when built, and returns its pool
 * reference on Dispose or finalization. -1 marks that the reference has already been returned, so
 * a second Dispose does nothing.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;

namespace GrapeCity.Win.Views.Drawing
{
	sealed class FontHeightCache : TextMetricsCache
	{
		public static readonly int InvalidFontHeightInPixel = -1;

		private int _fontHeightInPixel;

		internal FontHeightCache(Font font)
			: base(font)
		{
			this._fontHeightInPixel = _cachePool.CreateTextMetrics(font).Height;
		}

		protected override void Dispose(bool disposing)
		{
			if (this._fontHeightInPixel != InvalidFontHeightInPixel)
			{
				_cachePool.DeleteTextMetrics(this.Font);
				this._fontHeightInPixel = InvalidFontHeightInPixel;
			}
		}

		/// <summary>
		/// 字型高度
		/// </summary>
		public int FontHeightInPixel
		{
			get
			{
				return this._fontHeightInPixel;
			}
		}
	}
}
