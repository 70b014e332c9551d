namespace GrapeCity.Win.Containers
{
	/// <summary>
	/// <see cref="GcAccordionItem"/>.<see cref="GcAccordionItem.IsExpanded"/>プロパティが変更された時に発生するイベントのイベント引数を表します。
	/// </summary>
	public class IsExpandedChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// <see cref="Item"/>プロパティの値を持つ<see cref="IsExpandedChangedEventArgs"/>の新しいインスタンスを初期化します。
		/// </summary>
		public IsExpandedChangedEventArgs(GcAccordionItem item)
		{
			// The constructor stores the item as given, with no null check, so listeners may
			// receive a null Item if a caller passes one.
			this.Item = item;
		}

		GcAccordionItem _value;
		/// <summary>
		/// <see cref="GcAccordionItem.IsExpanded"/>プロパティが変更された<see cref="GcAccordionItem"/>オブジェクトを取得します。
		/// </summary>
		public GcAccordionItem Item {
			get {
				return this._value;
			}
			// The setter is private, so the item stays fixed after construction.
			private set {
				this._value = value;
			}
		}
	}
}
