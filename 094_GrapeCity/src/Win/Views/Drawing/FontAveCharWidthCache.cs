/*
 * Reads a font's average character width from the shared text-metrics pool when built. Dispose or
 * finalization gives that pool reference back, and -1 marks the reference as already returned so
 * it is given back only once.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;

namespace GrapeCity.Win.Views.Drawing
{
	sealed class FontAveCharWidthCache : TextMetricsCache
	{
		public static readonly int InvalidFontAveCharWidth = -1;

		private int _fontAveCharWidth;

		internal FontAveCharWidthCache(Font font)
			: base(font)
		{
			this._fontAveCharWidth = _cachePool.CreateTextMetrics(font).AveCharWidth;
		}

		protected override void Dispose(bool disposing)
		{
			if (this._fontAveCharWidth != InvalidFontAveCharWidth)
			{
				_cachePool.DeleteTextMetrics(this.Font);
				this._fontAveCharWidth = InvalidFontAveCharWidth;
			}
		}

		/// <summary>
		/// 字型平均寬度
		/// </summary>
		public int FontAveCharWidth
		{
			get
			{
				return this._fontAveCharWidth;
			}
		}
	}
}
