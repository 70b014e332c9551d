using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using GrapeCity.Win.PlusPak.Utility;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// NoteStyleを名称で管理するコレクション。
    /// </summary>
    public class CalendarNoteStyleCollection : Collection<NoteStyle>
    {
        #region フィールド

        /// <summary>
        /// Maps each name to its style; every style in the list is registered under its current
        /// name.
        /// </summary>
        private NameManager<NoteStyle> _noteStyleNameManager;

        #endregion

        #region イベント

        /// <summary>
        /// Fires after adds, removes, clears, replacements and any style property change.
        /// </summary>
        internal event CollectionChangeEventHandler CollectionChanged = null;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Initializes a new instance of the CalendarNoteStyleCollection class.
        /// </summary>
        internal CalendarNoteStyleCollection()
        {
            _noteStyleNameManager = new NameManager<NoteStyle>();
        }

        #endregion

        #region イベントのハンドラ

        /// <summary>
        /// スタイルの名称変更後に呼び出されるメソッド。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void StyleAfterNameChanged(object sender, NameChangeEventArgs e)
        {
            // Runs after the rename, so the style is registered under its new name once the old
            // one was released.
            _noteStyleNameManager.Register(e.NewName, (sender as NoteStyle));
        }

        /// <summary>
        /// スタイルの名称変更前に呼び出されるメソッド。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void StyleBeforeNameChange(object sender, NameChangeEventArgs e)
        {
            //新規の名称が既に使用されている場合はその名称を使用不可にする
            if (_noteStyleNameManager.IsRegistered(e.NewName))
            {
                // Throwing here aborts the rename before the old name is unregistered, keeping the
                // registry intact.
                throw new ArgumentException(SR.GetString("Exception.NameIsUsed"));
            }

            // The old name is freed before the change so the entry is never left pointing at a
            // stale key.
            _noteStyleNameManager.Unregister(e.OldName);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 指定された名称のNoteStyleを取得する。
        /// </summary>
        /// <param name="name">NoteStyleの名称。</param>
        /// <returns>指定された名称のNoteStyle。</returns>
        public NoteStyle this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                // An unknown name throws instead of returning null.
                if (!NoteStyleNameManager.IsRegistered(name))
                {
                    throw new ArgumentException(SR.GetString("Exception.NoName"));
                }

                return NoteStyleNameManager[name];
            }
        }

        /// <summary>
        /// NoteStyle名称管理オブジェクトを返す。
        /// </summary>
        internal NameManager<NoteStyle> NoteStyleNameManager
        {
            get
            {
                return _noteStyleNameManager;
            }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// Inserts an element into the Collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert. The value can be null for reference types.</param>
        protected override void InsertItem(int index, NoteStyle item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            //名称が未設定の場合は自動採番
            if (string.IsNullOrEmpty(item.Name))
            {
                // An empty name gets a generated one, so every stored style has a registered name.
                item.Name = NoteStyleNameManager.AutoGenerate();
            }
            else
            {
                //使用されている名称が指定された場合は例外
                if (NoteStyleNameManager.IsRegistered(item.Name))
                {
                    // Duplicate names are rejected before anything is registered or inserted.
                    throw new ArgumentException(SR.GetString("Exception.NameIsUsed"));
                }
            }

            //名称を登録
            NoteStyleNameManager.Register(item.Name, item);

            // Registration happens first, so if the insert throws the name stays registered.
            base.InsertItem(index, item);

            //名称の変更イベントのフック
            item.BeforeNameChange += new NameChangeEventHandler(StyleBeforeNameChange);
            // Handlers are attached only after registration so renames always find the entry.
            item.AfterNameChanged += new NameChangeEventHandler(StyleAfterNameChanged);
            item.PropertyChanged += new PropertyChangedEventHandler(NoteStylePropertyChanged);
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
        }

        /// <summary>
        /// Removes the element at the specified index of the Collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveItem(int index)
        {
            //イベントのフック解除
            base[index].BeforeNameChange -= new NameChangeEventHandler(StyleBeforeNameChange);
            // Handlers are detached before unregistering so the removed style no longer updates
            // the registry.
            base[index].AfterNameChanged -= new NameChangeEventHandler(StyleAfterNameChanged);

            //名称管理から削除
            _noteStyleNameManager.Unregister(base[index].Name);

            //イベントのフック解除
            base[index].PropertyChanged -= new PropertyChangedEventHandler(NoteStylePropertyChanged);

            base.RemoveItem(index);
            // The Remove notice carries no element; listeners cannot tell which style left.
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, null));
        }

        /// <summary>
        /// Removes all elements from the Collection.
        /// </summary>
        protected override void ClearItems()
        {
            //イベントのフック解除
            foreach (NoteStyle style in Items)
            {
                // Every handler added in InsertItem is removed so cleared styles no longer raise
                // events here.
                style.PropertyChanged -= new PropertyChangedEventHandler(NoteStylePropertyChanged);
                style.AfterNameChanged -= new NameChangeEventHandler(StyleAfterNameChanged);
                style.BeforeNameChange -= new NameChangeEventHandler(StyleBeforeNameChange);
            }

            // The registry is emptied along with the list so the names become free again.
            NoteStyleNameManager.Clear();
            base.ClearItems();

            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// Replaces the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to replace.</param>
        /// <param name="item">The new value for the element at the specified index. The value can be null for reference types.</param>
        protected override void SetItem(int index, NoteStyle item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Replacement applies the same name checks and handler hooks as insertion, and
            // releases the old item's name and handlers.
            NoteStyle oldItem = base[index];
            if (!string.IsNullOrEmpty(item.Name) && NoteStyleNameManager.IsRegistered(item.Name) && NoteStyleNameManager[item.Name] != oldItem)
            {
                throw new ArgumentException(SR.GetString("Exception.NameIsUsed"));
            }

            oldItem.BeforeNameChange -= new NameChangeEventHandler(StyleBeforeNameChange);
            oldItem.AfterNameChanged -= new NameChangeEventHandler(StyleAfterNameChanged);
            oldItem.PropertyChanged -= new PropertyChangedEventHandler(NoteStylePropertyChanged);
            NoteStyleNameManager.Unregister(oldItem.Name);

            if (string.IsNullOrEmpty(item.Name))
            {
                item.Name = NoteStyleNameManager.AutoGenerate();
            }

            NoteStyleNameManager.Register(item.Name, item);
            base.SetItem(index, item);

            item.BeforeNameChange += new NameChangeEventHandler(StyleBeforeNameChange);
            item.AfterNameChanged += new NameChangeEventHandler(StyleAfterNameChanged);
            item.PropertyChanged += new PropertyChangedEventHandler(NoteStylePropertyChanged);
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// プロパティの変更イベントのハンドラ。
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void NoteStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property changes are reported as Refresh with the property name as the element.
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, e.PropertyName));
        }

        /// <summary>
        /// 指定された名称のNoteStyleを所有しているかどうか。
        /// </summary>
        /// <param name="name">名称。</param>
        internal bool IsContain(string name)
        {
            return NoteStyleNameManager.IsRegistered(name);
        }

        private void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        #endregion
    }
}
