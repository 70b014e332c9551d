namespace GrapeCity.Win.Views
{
	using System;

	/// <summary>
	/// 基本 View データの実装を定義します。
	/// </summary>
	[Serializable]
	internal class BaseViewData : BaseView.TextBaseData
	{
		/// <summary>
		/// <see cref="GrapeCity.Win.Views.BaseViewData"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public BaseViewData()
		{
		}

		/// <summary>アタッチされている場合、View を再描画します。</summary>
		public void Refresh()
		{
			// Without a view there is nothing to redraw, so this does nothing.
			if (IsAttached) View.Refresh();
		}

		/// <summary>アタッチされている場合、View のレイアウトを再実行します。</summary>
		public void RefreshLayout()
		{
			if (IsAttached) View.PerformLayout();
		}
	}
}
