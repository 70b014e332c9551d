/*
 * Holds the FunctionKeyButton items of one GcFunctionKey and keeps each item's OwnerCollection
 * pointing at this collection while it is a member. Every insert, replace, remove and clear goes
 * through the Collection<T> overrides, which check the new item, set or reset its owner
 * collection, and then raise the internal CollectionChanged event. Lookups by name or by
 * FunctionKey scan the list in order and return the first match or null.
 */
namespace GrapeCity.Win.Bars
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Text;
	using System.Windows.Forms;

	using GrapeCity.Framework;
	using GrapeCity.Win.Bars.Resources;

	/// <summary>FunctionKeyButtonのコレクション クラス 。 </summary>
	[ListBindable(false)]
	public class FunctionKeyCollection : System.Collections.ObjectModel.Collection<FunctionKeyButton>
	{
		/// <summary> 親オブジェクト。 </summary>
		private GcFunctionKey _owner;

		/// <summary>コレクションに変更があったときに発生する。</summary>
		internal event EventHandler CollectionChanged;

		/// <summary>インスタンスを初期化する。</summary>
		/// <param name="owner">親とするGcFunctionKey。</param>
		public FunctionKeyCollection(GcFunctionKey owner)
		{
			// The owner is required, and a null owner throws before any state is stored.
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			this._owner = owner;
		}

		#region インデクサ

		/// <summary>Nameにより要素にアクセスする。</summary>
		/// <param name="name">取得するFunctionKeyButtonの名前。</param>
		/// <returns>通常はnameプロパティが一致するFunctionKeyButtonを返す。一致する要素が見つからない場合は、nullを返す。</returns>
		public FunctionKeyButton this[string name]
		{
			get
			{
				// A null or empty name returns null without scanning the list.
				if (!string.IsNullOrEmpty(name))
				{
					// 生成するとき、一意の名称を付けてはあるが、
					// ユーザよるプロパティの編集によって、
					// 複数の項目の名称が同じになることを考慮して、
					// 先頭から検索した最初の一要素を取得する
					foreach (FunctionKeyButton func in this)
					{
						if (((ToolStripItem)func).Name == name)
						{
							return func;
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// キーを指定して子要素を返す。
		/// </summary>
		/// <param name="key">取得する子要素のFunctionKey。</param>
		/// <returns>FunctionKeyプロパティが一致するFunctionKeyButtonを返す。</returns>
		internal FunctionKeyButton GetFunctionKeyButton(Keys key)
		{
			// A linear scan that returns the first button whose FunctionKey equals key. If two
			// buttons both use F1, the one at the lower index wins, and null comes back when none
			// match.
			foreach (FunctionKeyButton func in this)
			{
				if (func.FunctionKey == key)
				{
					return func;
				}
			}

			return null;
		}
		
		#endregion インデクサ

		/// <summary>親とするGcFunctionKeyを取得する。</summary>
		internal GcFunctionKey Owner
		{
			get
			{
				return _owner;
			}
		}

		#region 追加
		/// <summary>FunctionKeyButtonの配列をコレクションに追加する。</summary>
		/// <param name="buttons">追加するFunctionKeyButtonの配列。</param>
		public void AddRange(FunctionKeyButton[] buttons)
		{
			if (buttons == null)
			{
				throw new ArgumentNullException("buttons");
			}

			// changed stays false for an empty array, so no event is raised. base.Add goes through
			// InsertItem, which already raises CollectionChanged for each item, so a non-empty
			// array yields one event per button plus this final one.
			bool changed = false;

			foreach (FunctionKeyButton func in buttons)
			{
				base.Add(func);
				changed = true;
			}

			if (changed)
			{
				OnCollectionChanged();
			}
		}
		#endregion 追加

		#region Collectionの実装
		// Collectionクラスの実装と同様

		/// <summary>コレクションをクリアする。</summary>
		/// <remarks>全ての項目のOwnerCollectionを、nullに設定する。</remarks>
		protected override void ClearItems()
		{
			if (this.Items.Count > 0)
			{
				// Items are copied out before base.ClearItems empties the list, so their owner
				// collection can still be reset afterwards. An empty collection raises no event.
				FunctionKeyButton[] array = new FunctionKeyButton[this.Count];

				this.CopyTo(array, 0);
				base.ClearItems();

				for (int i = 0; i < array.Length; i++)
				{
					// 削除後のItemのOwnerCollectionをnullにする
					array[i].SetOwnerCollection(null);
				}

				OnCollectionChanged();
			}
		}

		/// <summary>指定したインデックスの位置に要素を挿入する。</summary>
		/// <param name="index">挿入する位置。</param>
		/// <param name="item">挿入するFunctionKeyButton。</param>
		protected override void InsertItem(int index, FunctionKeyButton item)
		{
			// 新規項目のチェック
			this.CheckNewItem(item);

			// 挿入によって項目数が増えるので、インデックスのチェックはわざわざしない

			// 親をセットする。
			this.SetOwner(item);

			// The check and the owner assignment run before insertion, so a rejected item leaves
			// the list unchanged.
			base.InsertItem(index, item);
			OnCollectionChanged();
		}

		/// <summary>追加しようとする子要素が追加可能かどうか。</summary>
		private void CheckNewItem(FunctionKeyButton value)
		{
			// Rejects an item already in this collection and an item owned by another collection,
			// both with InvalidOperationException.
			if (Contains(value))
			{
				// 二回登録はしない
				throw new InvalidOperationException(
					SR<BarsResources>.GetString(
						"ArgumentException.CanNotAddTwice",
						new object[] { value.ToString() }));
			}

			if (value != null && value.OwnerCollection != null)
			{
				// 既に他のコレクションに所属している項目は追加できない
				throw new InvalidOperationException(
					SR<BarsResources>.GetString(
						"ArgumentException.CanNotAddInTwoCollection",
						new object[] { value.ToString() }));
			}
		}
		
		/// <summary>指定したインデックスにある要素を削除する。</summary>
		/// <remarks>該当する要素が取得できる場合は、
		/// その要素のOwnerCollectionをnullに設定する。</remarks>
		protected override void RemoveItem(int index)
		{
			// 削除される項目を先に取得する
			FunctionKeyButton item = null;
			// The item is read before removal. An out-of-range index leaves item null and
			// base.RemoveItem throws, so neither OnAfterRemove nor the event runs.
			if (index < this.Count && index >= 0)
			{
				item = base[index];
			}

			// この呼出で削除される
			base.RemoveItem(index);

			// 項目削除後の処理
			OnAfterRemove(item);
			
			OnCollectionChanged();
		}
		
		/// <summary>要素を削除した後の処理。</summary>
		/// <remarks>要素のOwnerCollectionをnullに設定する。</remarks>
		private void OnAfterRemove(FunctionKeyButton item)
		{
			if (item != null)
			{
				item.SetOwnerCollection(null);
			}
		}
		
		/// <summary>指定したインデックスにある要素を置換する。</summary>
		/// <param name="index">置換する対象のインデックス。</param>
		/// <param name="item">新しい値。</param>
		protected override void SetItem(int index, FunctionKeyButton item)
		{
			// Assigning the same instance that is already at index does nothing, with no check and
			// no event. this[index] throws for an out-of-range index.
			if (this[index] != item)
			{
				// 新規項目のチェック
				this.CheckNewItem(item);

				// 設定でインデックスが増えないので、インデックスのチェックはしない

				// 親をセットする。
				this.SetOwner(item);

				// The old item is captured before it is overwritten, so its owner collection can
				// be cleared once it has left the list.
				FunctionKeyButton oldItem = this[index];
				base.SetItem(index, item);
				OnAfterRemove(oldItem);
				OnCollectionChanged();
			}
		}

		/// <summary>親をセットする</summary>
		private void SetOwner(FunctionKeyButton value)
		{
			// 指定された値が既に別のコレクションに所属していたら、
			// 自らに追加する前にそのコレクションから削除する
			if (value.OwnerCollection != null)
			{
				// Remove on the other collection goes through its RemoveItem, which clears the
				// owner and raises that collection's event before this collection takes the item.
				value.OwnerCollection.Remove(value);
			}

			value.SetOwnerCollection(this);
		}
		#endregion Collectionの実装

		#region イベント

		/// <summary>コレクションに変更があったときに発生する。</summary>
		private void OnCollectionChanged()
		{
			// Handlers receive this collection and EventArgs.Empty, and with no handlers attached
			// nothing happens.
			if (this.CollectionChanged != null)
			{
				this.CollectionChanged(this, EventArgs.Empty);
			}
		}

		#endregion イベント
	}
}
