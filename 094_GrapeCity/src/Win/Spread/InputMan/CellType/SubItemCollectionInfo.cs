/*
 * Keeps the ordered sub-items of one list item and keeps their back-references in step with
 * membership. The public add paths (Add, AddRange, Insert, the indexer setter and the IList
 * members that accept a SubItemInfo) go through AddProcess. AddProcess refuses changes while the
 * owner's item collection is locked, then points the sub-item's Parent and OwnerListItem at this
 * collection and its owner. The removal paths go through RemoveProcess, which checks the same lock
 * and clears those references plus OwnerColumn. The data-binding methods skip the lock check.
 * Binary serialization stores only the sub-items, which are moved into the list in the
 * deserialization callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.InputMan.CellType.Design;


namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [Serializable]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.SubItemInfoCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
    public class SubItemCollectionInfo : System.Collections.IList, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback
    {
        #region Member Field
        // サブ項目のリスト
        private List<SubItemInfo> _subItems = new List<SubItemInfo>();

        /// <summary>ListItemInfoオブジェクト。</summary>
        private ListItemInfo _ownerItem;

        ///<summary>クラスライブラリバージョン</summary>
        private const int _saveVersion = 1;

        // 逆シリアル化で読み込んだサブ項目
        private CellType.SubItemInfo[] loadedSubItems;
        #endregion

        #region 初期化処理
        ///<summary>オーナーのアイテムを指定するコンストラクタ</summary>
        internal SubItemCollectionInfo(ListItemInfo ownerItem)
        {
            // AddProcess and RemoveProcess read the owner's ItemCollection, so adding or removing
            // through this instance needs a non-null owner.
            this._ownerItem = ownerItem;
        }
        /// <summary>
        /// SubItemCollectionInfoのコピーコンストラクタ
        /// </summary>
        ///<param name="tmpSubItemCollectionInfo"></param>
        ///<param name="newOwner"></param>
        internal SubItemCollectionInfo(SubItemCollectionInfo tmpSubItemCollectionInfo, ListItemInfo newOwner)
        {
            // Each sub-item is copied with the SubItemInfo copy constructor and added through Add,
            // so the copies get this collection as Parent and newOwner as OwnerListItem while the
            // source items stay attached to the source; a null or empty source gives an empty
            // collection.
            this._ownerItem = newOwner;
            if (tmpSubItemCollectionInfo != null &&
                tmpSubItemCollectionInfo._subItems != null &&
                tmpSubItemCollectionInfo._subItems.Count > 0)
            {
                foreach (SubItemInfo item in tmpSubItemCollectionInfo._subItems)
                {
                    this.Add(new SubItemInfo(item, newOwner));
                }
            }
        }

        /// <summary>このコレクションのコピーを作成します。</summary>
        /// <param name="newOwner">新しい親項目</param>
        internal SubItemCollectionInfo Clone(ListItemInfo newOwner)
        {
            // The clone holds new SubItemInfo objects with their own settings dictionaries, but
            // the Value and Tag objects inside them are the same references as here.
            return new SubItemCollectionInfo(this, newOwner);
        }
        #endregion

        #region プロパティ
        /// <summary>親項目であるListItemInfoオブジェクトを取得または設定します。</summary>
        internal ListItemInfo OwnerItem
        {
            get
            {
                return this._ownerItem;
            }
            set
            {
                this._ownerItem = value;
            }
        }
        #endregion

        #region 必要
        ///<summary>データバインドのためのSubItemの生成及びクリア処理にのみ使われます</summary>
        internal void ClearForDataBinding()
        {
            // Unlike Clear, this path does not check the owner's lock; every sub-item is detached
            // before the list is emptied so none keeps pointing at this collection.
            for (int i = 0; i < Count; i++)
            {
                SubItemInfo s = this[i];
                s.Parent = null;
                s.OwnerColumn = null;
                s.OwnerListItem = null;
            }
            this._subItems.Clear();
        }

        ///<summary>データバインドのためのSubItemの追加処理（全てのデータバインド処理がクリア済であると言う前提、呼び出し側のその確認処理を行う必要が有る）</summary>
        /// <param name="subItem">サブアイテム</param>
        internal void AddForDataBinding(SubItemInfo subItem)
        {
            // There is no lock check and no null check here; the caller must have run
            // ClearForDataBinding first.
            this._subItems.Add(subItem);
            subItem.Parent = this;

            subItem.OwnerListItem = this.OwnerItem;
        }

        /// <summary>追加するサブ項目の所有者を設定します。</summary>
        private void AddProcess(SubItemInfo subItem)
        {
            // Throws InvalidOperationException before touching the sub-item when the owner's item
            // collection is locked; a null ItemCollection counts as unlocked.
            if (this.OwnerItem.ItemCollection != null &&
                this.OwnerItem.ItemCollection.IsLocked)
            {
                throw new InvalidOperationException(
                    SR.GetString("SubItemCollection.AddProcessLocked")
                    );
            }

            // The Parent setter already copies this collection's OwnerItem into OwnerListItem.
            subItem.Parent = this;

            subItem.OwnerListItem = this.OwnerItem;
        }

        /// <summary>削除するサブ項目の所有者情報を解除します。</summary>
        private void RemoveProcess(SubItemInfo subItem)
        {
            // The same lock rule as AddProcess, checked before any reference is cleared.
            if (this.OwnerItem.ItemCollection != null &&
                this.OwnerItem.ItemCollection.IsLocked)
            {
                throw new InvalidOperationException(
                    SR.GetString("SubItemCollection.RemoveProcess")
                    );
            }

            // A null argument means detach every current sub-item, which Clear relies on;
            // OwnerColumn is cleared as well, so a re-added sub-item no longer inherits defaults
            // from its old column.
            if (subItem != null)
            {
                subItem.Parent = null;
                subItem.OwnerColumn = null;

                subItem.OwnerListItem = null;
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    SubItemInfo item = this[i];
                    item.Parent = null;
                    item.OwnerColumn = null;

                    item.OwnerListItem = null;
                }
            }
        }
        #endregion

        #region 子要素 IList の型 SubItemInfo として実装

        /// <summary>指定したサブ項目のインデックスを返します。</summary>
        /// <param name="item">検索するサブ項目</param>
        /// <returns></returns>
        public int IndexOf(SubItemInfo item)
        {
            // Null gives -1 without searching; List.IndexOf returns the first match, so a sub-item
            // added twice reports its first position.
            if (item == null)
                return -1;
            return this._subItems.IndexOf(item);
        }

        /// <summary>指定したインデックスにサブ項目を挿入します。</summary>
        public void Insert(int index, SubItemInfo item)
        {
            if (item == null)
                throw new ArgumentNullException("subItems");
            // Ownership is set before the list changes, so a locked collection throws with the
            // list untouched.
            this.AddProcess(item);
            _subItems.Insert(index, item);
        }

        /// <summary>指定したインデックスのサブ項目を削除します。</summary>
        public void RemoveAt(int index)
        {
            // Valid indices are 0 to Count - 1; with three sub-items, index 3 throws here before
            // anything is detached.
            if (index < 0 || index >= this._subItems.Count)
                throw new ArgumentOutOfRangeException("index",
                    SR.GetString("ArgumentOutOfRangeException.InvalidArgument",
                        "index", index.ToString()));

            // The sub-item is detached before it leaves the list, so it no longer reports this
            // collection as Parent.
            RemoveProcess(this._subItems[index]);
            this._subItems.RemoveAt(index);
        }
        #endregion

        #region セルタイプパラメータクラスの親であるタイプ SubItemInfoCollectionInfo クラスで実装

        /// <summary>指定したインデックスの情報を取得や情報の格納を行います。</summary>
        public SubItemInfo this[int index]
        {
            get
            {
                // The range is checked here so the exception carries the resource message rather
                // than the list's own.
                if (index < 0 || index > (this._subItems.Count - 1))
                {
                    throw new ArgumentOutOfRangeException("index",
                        SR.GetString("ArgumentOutOfRangeException.InvalidArgument",
                            "index", index.ToString()));
                }
                else
                    return _subItems[index];
            }
            set
            {
                if (index < 0 || index > (this._subItems.Count - 1))
                {
                    throw new ArgumentOutOfRangeException("index",
                        SR.GetString("ArgumentOutOfRangeException.InvalidArgument",
                            "index", index.ToString()));
                }
                else
                {
                    if (value == null)
                        throw new ArgumentNullException("value");
                    // The old sub-item is detached and the new one attached before the slot is
                    // replaced; both steps check the lock first, so a locked collection throws
                    // with nothing changed.
                    RemoveProcess(this._subItems[index]);
                    this.AddProcess(value);
                    this._subItems[index] = value;
                }
            }
        }

        /// <summary>このリストの最後にSubItemを追加します。</summary>
        public void Add(SubItemInfo item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            this.AddProcess(item);
            this._subItems.Add(item);
        }

        /// <summary>このリストの末尾にオブジェクトを追加します。SubItemInfo 以外の場合は新しい SubItemInfo を作成します。</summary>
        public void Add(object item)
        {
            // Null is rejected; any other object that is not a SubItemInfo, for example the string
            // "A", is wrapped as new SubItemInfo("A") and becomes that sub-item's Value.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item is SubItemInfo)
            {
                this.Add((SubItemInfo)item);
            }
            else
            {
                this.Add(new SubItemInfo(item));
            }
        }

        /// <summary>指定されたアイテムの一覧の末尾にSubItemインフォメーションオブジェクトの配列を追加します。</summary>
        public void AddRange(SubItemInfo[] subItems)
        {
            // Elements are checked and added one at a time, so when a later element is null the
            // ones before it stay added.
            if (subItems == null)
                throw new ArgumentNullException("subItems");

            foreach (SubItemInfo item in subItems)
            {
                if (item == null)
                    throw new ArgumentNullException("item");
                this.AddProcess(item);
                this._subItems.Add(item);
            }
        }

        /// <summary>このリストの末尾にオブジェクトの配列を追加します。SubItemInfo 以外の要素からは新しい SubItemInfo を作成します。</summary>
        public void AddRange(object[] subItems)
        {
            if (subItems == null)
            {
                throw new ArgumentNullException("subItems");
            }
            else
            {
                // Everything is converted into this list first, so a null element throws before
                // any sub-item is added; the finished array then goes through the SubItemInfo[]
                // overload.
                List<SubItemInfo> _addLists = new List<SubItemInfo>();
                // 追加を行うリスト
                foreach (object var in subItems)
                {
                    if (var == null)
                    {
                        throw new ArgumentNullException("var");
                    }

                    if ((var as SubItemInfo) != null)
                    {
                        _addLists.Add((SubItemInfo)var);
                    }
                    else
                    {
                        _addLists.Add(new SubItemInfo(var));
                    }
                }
                this.AddRange(_addLists.ToArray());
            }
        }

        #endregion

        #region ISubItemInfoCollectionの実装

        /// <summary>すべてのサブ項目を削除します。</summary>
        public void Clear()
        {
            // Checks the lock and detaches every current sub-item in one RemoveProcess call, then
            // empties the list.
            RemoveProcess(null);
            _subItems.Clear();
        }

        /// <summary>指定したサブ項目がコレクション内に存在するかどうかを決定します。</summary>
        public bool Contains(SubItemInfo item)
        {
            return _subItems.Contains(item);
        }

        /// <summary>指定した配列の指定したインデックスからサブ項目をコピーします。</summary>
        public void CopyTo(SubItemInfo[] array, int arrayIndex)
        {
            // arrayIndex must address an existing slot, so copying even an empty collection into a
            // length-3 array at index 3 throws; List.CopyTo then throws if fewer slots than Count
            // remain after arrayIndex.
            if (arrayIndex < 0 || arrayIndex >= array.Length)
                throw new ArgumentOutOfRangeException("arrayIndex",
                    SR.GetString("ArgumentOutOfRangeException.InvalidArgument",
                        "arrayIndex", arrayIndex.ToString()));
            this._subItems.CopyTo(array, arrayIndex);
        }

        /// <summary>サブ項目の数を取得します。</summary>
        public int Count
        {
            get
            {
                return this._subItems.Count;
            }
        }

        /// <summary>コレクションが読み取り専用かどうかを示す値を取得します。</summary>
        public bool IsReadOnly
        {
            get
            {
                return ((System.Collections.IList)this._subItems).IsReadOnly;
            }
        }

        /// <summary>指定したサブ項目を削除します。</summary>
        public void Remove(SubItemInfo item)
        {
            // A sub-item not in the collection gives index -1, so RemoveAt throws
            // ArgumentOutOfRangeException instead of ignoring it.
            RemoveAt(_subItems.IndexOf(item));
        }

        /// <summary>サブ項目を配列にコピーして返します。</summary>
        public SubItemInfo[] ToArray()
        {
            return this._subItems.ToArray();
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Enumerates the live list, so adding or removing during a foreach makes the List
            // enumerator throw.
            return (System.Collections.IEnumerator)_subItems.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)this._subItems).GetEnumerator();
        }
        #endregion

        #region IList メンバ

        /// <summary>
        /// Unlike the public Add(object), a value that is not a SubItemInfo is not wrapped: nothing
        /// is added and -1 is returned. For a SubItemInfo the result comes from IndexOf, the first
        /// match.
        /// </summary>
        int System.Collections.IList.Add(object value)
        {
            if (value is SubItemInfo)
            {
                this.Add((SubItemInfo)value);
                return this.IndexOf((SubItemInfo)value);
            }
            else
            {
                return -1;
            }
        }

        void System.Collections.IList.Clear()
        {
            this.Clear();
        }

        bool System.Collections.IList.Contains(object value)
        {
            return (value is SubItemInfo) && this.Contains((SubItemInfo)value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            if (value is SubItemInfo)
            {
                return this.IndexOf((SubItemInfo)value);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// A value that is not a SubItemInfo is ignored without an exception; IList.Remove and the
        /// IList indexer setter do the same.
        /// </summary>
        void System.Collections.IList.Insert(int index, object value)
        {
            if (value is SubItemInfo)
            {
                this.Insert(index, (SubItemInfo)value);
            }
        }

        bool System.Collections.IList.IsFixedSize
        {
            get { return false; }
        }

        bool System.Collections.IList.IsReadOnly
        {
            get { return IsReadOnly; }
        }

        void System.Collections.IList.Remove(object value)
        {
            if (value is SubItemInfo)
            {
                this.Remove((SubItemInfo)value);
            }
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            this.RemoveAt(index);
        }

        object System.Collections.IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                if (value is SubItemInfo)
                {
                    this[index] = (SubItemInfo)value;
                }
            }
        }

        #endregion

        #region ICollection メンバ

        /// <summary>
        /// Goes straight to the inner list, skipping the arrayIndex check of the typed CopyTo and
        /// accepting any array type the list can copy into.
        /// </summary>
        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            ((System.Collections.ICollection)this._subItems).CopyTo(array, index);
        }

        int System.Collections.ICollection.Count
        {
            get { return this._subItems.Count; }
        }

        bool System.Collections.ICollection.IsSynchronized
        {
            get { return ((System.Collections.ICollection)this._subItems).IsSynchronized; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return ((System.Collections.ICollection)this._subItems).SyncRoot; }
        }
        #endregion

        #region ISerializable メンバ

        /// <summary>デシリアライズ コンストラクタ</summary>
        protected SubItemCollectionInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            int saveVersion = info.GetInt32("SubItemCollectionInfo_saveVersion");
            // The array's elements may not be fully deserialized while this constructor runs, so
            // they are parked in loadedSubItems and only moved into _subItems by
            // OnDeserialization.
            this.loadedSubItems = (CellType.SubItemInfo[])info.GetValue("subItems", typeof(CellType.SubItemInfo[]));
            // Only the sub-items are restored; _ownerItem stays null until OwnerItem is assigned,
            // which the add and remove paths need.
            this._subItems = new List<SubItemInfo>();
        }

        /// <summary>逆シリアル化イベントハンドラ</summary>
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            // Runs after the whole object graph is rebuilt; Parent is not set here because each
            // SubItemInfo restores its own _parent from the stream. Clearing loadedSubItems turns
            // a second call into a no-op.
            if (this.loadedSubItems != null)
            {
                for (int i = 0; i < this.loadedSubItems.Length; i++)
                {
                    this._subItems.Add(this.loadedSubItems[i]);
                }
                this.loadedSubItems = null;
            }
        }

        /// <summary>シリアル化に必要なセルデータの収集</summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            const int saveVersion = 1;
            info.AddValue("SubItemCollectionInfo_saveVersion", saveVersion);

            // The list is copied into a plain array stored under "subItems", the key the protected
            // constructor reads back.
            SubItemInfo[] items = new SubItemInfo[this._subItems.Count];
            int i = 0;
            foreach (SubItemInfo p in this._subItems)
            {
                items[i] = p;
                i++;
            }
            info.AddValue("subItems", items);
        }
        #endregion
    }
}//end of InputMan Namespace
