/*
 * Shows one drop-down list for whichever field of a FieldsEditor is current, and passes the chosen
 * item back to that field. The list view and its popup holder are created lazily on first use.
 * Each time the list opens it is refilled from the field's DropDownItems, and when the holder
 * opens it is sized from the measured item text. It is emptied when the holder closes. While a
 * field is current, its SelectedIndexChanged event is subscribed so that programmatic changes can
 * be mirrored in the open list, and Hide(true) writes the list's selection back to the field. Key
 * and mouse-wheel input from the editor is dispatched through the holder, which routes it to the
 * list box.
 */
namespace GrapeCity.Win.Views
{
	using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
    using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Views.Drawing;


    using ScrollBarMode = GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode;
    using DropDownDirection = GrapeCity.Framework.Spread.InputMan.CellType.Views.DropDownDirection;
    /// <summary>
    /// 入力フィールドのドロップダウンリストを表示します。
    /// </summary>
    internal class FieldDropDownAssistant : IDisposable
    {
        /// <summary>
        /// Field whose items are listed; only assign through the CurrentDropDownField setter so the
        /// SelectedIndexChanged subscription follows it.
        /// </summary>
        private IInternalDropDown _currentDropDownField;
        /// <summary>
        /// Created on first access of DropDownListView and kept for the life of the assistant.
        /// </summary>
        private FieldDropDownListView _fieldDropDownList;
        /// <summary>
        /// Created on first access of Holder with the current field as its owner element, and
        /// cleared whenever the current field changes.
        /// </summary>
        private FieldDropDownHolder _holder;
        private FieldsEditor _owner;
        /// <summary>
        /// True only while Hide runs, so CurrentDropDownField_SelectedIndexChanged ignores the
        /// index change that Hide itself makes.
        /// </summary>
        private bool _inHiddenProc;
        private bool _disposed = false;
        private bool _enable = true;


        /// <summary>
        /// ドロップダウンリスト表示で上下キーが押された時、ドロップダウンリスト内に表示できるアイテム数を取得できるように、
        /// 表示時に表示できるアイテム数の最大値を明記しておく。
        /// </summary>
        public static readonly int MAX_DROPDOWN_ITEMS = 8;


        /// <summary>
        /// <see cref="FieldDropDownAssistant" />クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="owner">入力フィールドのドロップダウンリストを表示させたいエディタ。</param>
        public FieldDropDownAssistant(FieldsEditor owner)
        {
            _owner = owner;
        }


        /// <summary>
        /// ドロップダウンリストの表示を有効にするかどうかを示す値を取得または設定します。
        /// </summary>
        /// <remarks>
        /// <para>
        /// ドロップダウンリストの初期化等は初めて<see cref="Show"/>メソッドでフィールドドロップダウンリストを表示する時に行われます。そのため、<see cref="Enable"/>を<see langword="true"/>に設定しただけでは、
        /// ドロップダウンリストの初期化の処理は行われません。
        /// </para>
        /// </remarks>
        public bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                if (_enable != value)
                {
                    _enable = value;
                    // Turning the feature off closes an open list at once; turning it back on does
                    // not reopen it.
                    if (!value && DroppedDown)
                    {
                        Hide();
                    }
                }
            }
        }


        /// <summary>
        /// 現在ドロップダウンリストを管理するフィールドを取得または設定します。
        /// </summary>
        public IInternalDropDown CurrentDropDownField
        {
            get
            {
                return _currentDropDownField;
            }
            set
            {
                // Compares by reference, so assigning the same field again keeps both the
                // subscription and the existing holder.
                if (!object.ReferenceEquals(value, _currentDropDownField))
                {
                    if (_currentDropDownField != null)
                    {
                        _currentDropDownField.SelectedIndexChanged -= this.CurrentDropDownField_SelectedIndexChanged;
                    }

                    _currentDropDownField = value;

                    if (_currentDropDownField != null)
                    {
                        _currentDropDownField.SelectedIndexChanged += this.CurrentDropDownField_SelectedIndexChanged;
                    }

                    // The holder is bound to the old field as owner, so the reference is dropped
                    // and the next Holder access builds a new one. Until then DroppedDown reports
                    // false.
                    _holder = null;
                }
            }
        }


        /// <summary>
        /// ドロップダウンリストが表示されているかどうかを示す値を取得します。
        /// </summary>
        public bool DroppedDown
        {
            get
            {
                // Checks the backing field rather than Holder, so asking this never creates a
                // holder.
                return _holder != null && _holder.DroppedDown;
            }
        }


        /// <summary>
        /// ドロップダウン領域の表示方向を<see cref="DropDownDirection"/>で取得または設定します。
        /// </summary>
        internal DropDownDirection DropDownDirection
        {
            get
            {
                // Both accessors go through Holder and so create the holder if none exists yet.
                return Holder.Direction;
            }
            set
            {
                Holder.Direction = value;
            }
        }


        /// <summary>
        /// <see cref="FieldDropDownHolder"/>を取得します。
        /// </summary>
        private FieldDropDownHolder Holder
        {
            get
            {
                if (_holder == null)
                {
                    // If the field is not an IElement, the holder is created with a null owner.
                    IElement owner = this.CurrentDropDownField as IElement;
                    _holder = new FieldDropDownHolder(owner);
                    _holder.ShowShadow = false;
                    // Redirects every message the holder dispatches, including forwarded keys and
                    // wheel moves, to the list box instead of the holder's default target.
                    _holder.QueryNotifiedTargetElement = (m) =>
                    {
                        return this.ListBoxView;
                    };
                    _holder.Opening += this.Holder_Opening;
                    _holder.Closed += this.Holder_Closed;
                }

                return _holder;
            }
        }


        /// <summary>
        /// <see cref="FieldDropDownListView"/>を取得します。
        /// </summary>
        private FieldDropDownListView DropDownListView
        {
            get
            {
                if (_fieldDropDownList == null)
                {
                    // The MouseUp subscription is made once here and removed in Dispose.
                    _fieldDropDownList = new FieldDropDownListView();
                    _fieldDropDownList.ListBoxViewMouseUp += this.FieldDropDownList_ListBoxViewMouseUp;
                }

                return _fieldDropDownList;
            }
        }


        /// <summary>
        /// <see cref="ListBoxView"/>を取得します。
        /// </summary>
        private ListBoxView ListBoxView
        {
            get
            {
                return this.DropDownListView.ListBoxView;
            }
        }


        /// <summary>
        /// <see cref="FieldDropDownAssistant.ListBoxView"/>のアイテムを取得します。
        /// </summary>
        private ListBoxView.ListBoxItemCollection Items
        {
            get
            {
                return this.ListBoxView.Items;
            }
        }


        /// <summary>
        /// ドロップダウンリスト表示中に確定した要素の値を取得します。
        /// </summary>
        private object Value
        {
            get
            {
                // Returns null when nothing is selected (-1) or when the index is past the item
                // count, for example after Holder_Closed has cleared the items.
                int index = this.ListBoxView.SelectedIndex;

                if (index > -1 && index < this.Items.Count)
                {
                    return this.Items[index].Value;
                }

                return null;
            }
        }


        /// <summary>
        /// 表示アイテムの最大サイズを取得します。
        /// </summary>
        /// <param name="font">表示アイテムのフォント</param>
        /// <returns>表示アイテムのリストが、縦横スクロールなしに表示できる最大サイズ。</returns>
        private System.Drawing.Size GetItemMaxSize(Font font)
        {
            // 以下の計算は入力セルの見た目の高さに依存する。
            // 例えば、DateTimeEditorの場合、入力エリアの高さが入力フィールドの高さとなる。
            // ただし、デフォルトのセルの高さは入力エリアよりも大きいので、
            //      余白の幅として必要な大きさを、入力フィールドの高さから引く。
            Size rowsCharSize = new FontMaxCharSizeCache(font).FontMaxCharSize;

            // The width starts as the item padding alone and grows only when measured text is
            // wider; the height is the font's maximum character height after the editor's
            // adjustment.
            System.Drawing.Size itemMaxSize = new System.Drawing.Size(
                ListBoxView.ListBoxItem.PrefixPadding + ListBoxView.ListBoxItem.SuffixPadding
                , this.GetItemDisplayHeight(rowsCharSize.Height));

            // Measures text as drawn, without hotkey prefixes or extra text padding and including
            // trailing spaces, so the widths match what the list renders.
            TextFormat itemHasMaxWidthFormat = TextFormat.Default;
            itemHasMaxWidthFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            itemHasMaxWidthFormat.CompatibleRendering = false;
            itemHasMaxWidthFormat.MeasureTrailingSpace = true;
            itemHasMaxWidthFormat.TextPadding = false;

            for (int i = 0; i < this.Items.Count; i++)
            {
                string itemText = this.Items[i].Text;

                //改行とタブを取り除く
                if (itemText != null)
                {
                    // Line breaks and tabs are removed so each item is measured as a single line.
                    itemText = itemText.Replace("\r", string.Empty);
                    itemText = itemText.Replace("\n", string.Empty);
                    itemText = itemText.Replace("\t", string.Empty);
                }

                // 文字数から文字列の幅を計算して最大幅の見積もりの対象にするかどうか決定する
                // 全角と仮定して、現状の最大長以下の文字列の場合は計算から除外する
                if (!string.IsNullOrEmpty(itemText) && itemText.Length >= itemMaxSize.Width / rowsCharSize.Width)
                {
                    // Only strings long enough to possibly exceed the current width are measured.
                    // With a maximum character width of 10 and a current width of 40, 40/10 gives
                    // 4, so a 3-character item is skipped and a 5-character item is measured.
                    Size currentItemSize = TextRender.Measure(itemText, font, itemHasMaxWidthFormat);
                    // The measured text width is compared against a width that already includes
                    // padding, and when it wins the padding is added again. The stored width
                    // therefore stays text plus padding.
                    if (currentItemSize.Width > itemMaxSize.Width)
                    {
                        itemMaxSize.Width = currentItemSize.Width + ListBoxView.ListBoxItem.PrefixPadding + ListBoxView.ListBoxItem.SuffixPadding;
                    }
                }
            }

            // The width is the widest measured item plus padding, or padding only; the height is
            // the height of one item, not of the whole list.
            return itemMaxSize;
        }


        /// <summary>
        /// ドロップダウンリストに表示するアイテムの高さを取得します。
        /// </summary>
        /// <param name="height">高さ。</param>
        /// <returns>ドロップダウンリストに表示するアイテムの高さ。</returns>
        private int GetItemDisplayHeight(int height)
        {
            // When the owner's container is not an EditBase, the height passes through unchanged.
            EditBase editor = this.Owner.Container as EditBase;

            if (editor != null)
            {
                return editor.GetDropDownDisplayLength(height);
            }

            return height;
        }


        /// <summary>
        /// アイテムのサイズからドロップダウンリストの優先サイズを取得します。
        /// </summary>
        /// <param name="itemMaxSize">アイテムのサイズ。</param>
        /// <returns>ドロップダウンリストの優先サイズ。</returns>
        private Size GetDropDownPreferredSize(System.Drawing.Size itemMaxSize)
        {
            // The scroll bar width is reserved only when a vertical scroll bar will appear, which
            // is when there are more items than MAX_DROPDOWN_ITEMS.
            int scrollWidth = SystemInformation.VerticalScrollBarWidth;
            int horizontalBorderWidth = this.DropDownListView.Border.BorderSize.Horizontal;
            int verticalBorderHeight = this.DropDownListView.Border.BorderSize.Vertical;

            int width = itemMaxSize.Width + horizontalBorderWidth;
            // Example with 20-pixel items and a 2-pixel vertical border: 3 items give a height of
            // 62 and no scroll bar. Exactly 8 items also get no scroll bar.
            int height = itemMaxSize.Height * this.Items.Count + verticalBorderHeight;
            if (this.Items.Count > MAX_DROPDOWN_ITEMS)
            {
                width = itemMaxSize.Width + horizontalBorderWidth + scrollWidth;
                // With 10 items, the height is capped at 20*8+2 = 162 and the width gains the
                // system scroll bar width.
                height = itemMaxSize.Height * MAX_DROPDOWN_ITEMS + verticalBorderHeight;
            }

            return new Size(width, height);
        }


        /// <summary>
        /// ドロップダウンリストを入力フィールドとして使用しているエディタのオーナーを取得します。
        /// </summary>
        private FieldsEditor Owner
        {
            get
            {
                return _owner;
            }
        }


        /// <summary>
        /// フィールドドロップダウンリストを表示します。
        /// </summary>
        public void Show()
        {
            // Reopens for whichever field is already current.
            this.Show(this.CurrentDropDownField);
        }


        private bool CanDropDown(IInternalDropDown dropDownField)
        {
            // All five checks must pass: the assistant's own Enable, the field's DropDownEnabled,
            // and the owner being enabled, visible and supporting field drop-downs.
            return
                this.Enable
                && dropDownField.DropDownEnabled
                && this.Owner.Enabled
                && this.Owner.Visible
                && this.Owner.IsSupportFieldDropDown();
        }


        /// <summary>
        /// フィールドドロップダウンリストを表示します。
        /// </summary>
        /// <param name="dropDownField">表示させたいフィールド。</param>
        public void Show(IInternalDropDown dropDownField)
        {
            if (!this.CanDropDown(dropDownField))
            {
                return;
            }

            // When a different field asks to drop down, the open list of the old field is closed
            // without syncing. The field is then swapped, which also discards the old holder.
            if (!object.ReferenceEquals(this.CurrentDropDownField, dropDownField))
            {
                if (this.DroppedDown)
                {
                    this.Hide();
                }

                this.CurrentDropDownField = dropDownField;
            }

            if (!this.DroppedDown)
            {
                // The list is refilled from the field each time it opens, and a field with no
                // items shows nothing.
                this.FillList();

                if (this.Items.Count <= 0)
                {
                    return;
                }

                // Sizing and the initial selection happen in Holder_Opening, which handles the
                // holder's Opening event.
                this.Holder.Show(this.DropDownListView);
            }
        }


        /// <summary>
        /// フィールドドロップダウンリストを表示終了します。
        /// </summary>
        public void Hide()
        {
            Hide(false);
        }


        /// <summary>
        /// フィールドドロップダウンリストを表示終了します。
        /// </summary>
        /// <param name="isSyncData">表示終了時にドロップダウンリストで確定した値を<see cref="CurrentDropDownField"/>に同期させるかどうか</param>
        public void Hide(bool isSyncData)
        {
            // The flag must be set before writing the field's SelectedIndex, otherwise the change
            // handler would write the same index back into the list.
            _inHiddenProc = true;

            if (isSyncData)
            {
                // Copies the list's selection, which is -1 when nothing is selected, into the
                // current field.
                this.CurrentDropDownField.SelectedIndex = this.ListBoxView.SelectedIndex;
            }

            this.Holder.Hide();
            _inHiddenProc = false;

            if (isSyncData)
            {
                // The field is told that data was synced only after the holder is hidden and the
                // flag is cleared, and only if it implements the notification interface.
                var fieldDropDownSyncDataNotification = this.CurrentDropDownField as IInternalDropDownSyncDataNotification;

                if (fieldDropDownSyncDataNotification != null)
                {
                    fieldDropDownSyncDataNotification.OnDropDownSyncDataAndClosed();
                }
            }
        }


        /// <summary>
        /// Replaces all list items with one item per string in the field's DropDownItems, in the
        /// same order.
        /// </summary>
        private void FillList()
        {
            var viewItems = new List<ListBoxView.ListBoxItem>();
            string[] names = this.CurrentDropDownField.DropDownItems;

            for (int i = 0; i < names.Length; i++)
            {
                viewItems.Add((new ListBoxView.ListBoxItem(names[i])));
            }

            this.Items.Clear();
            this.Items.AddRange(viewItems);
        }


        /// <summary>
        /// Runs only when the opening was not cancelled. It records the device that caused the
        /// drop-down, applies the field's font, sizes the holder and the list from the measured
        /// items, and selects the field's current index.
        /// </summary>
        private void Holder_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!e.Cancel)
            {
                EditBase editor = this.Owner.Container as EditBase;

                if (editor != null)
                {
                    editor.DeviceTypeCauseDropDown = editor.DeviceType;
                }

                this.ListBoxView.Font = this.CurrentDropDownField.Font;

                Size itemMaxSize = this.GetItemMaxSize(this.CurrentDropDownField.Font);
                // Every item keeps the list box's current width, and only its height comes from
                // the measurement.
                this.ListBoxView.ItemSize = new System.Drawing.Size(this.ListBoxView.Width, itemMaxSize.Height);

                System.Drawing.Size preferredSize = this.GetDropDownPreferredSize(itemMaxSize);
                // The holder and the list view get the same size, and the view passes it on to its
                // border in OnSizeChanged.
                this.Holder.Size = preferredSize;
                this.DropDownListView.Size = preferredSize;

                if (_currentDropDownField != null)
                {
                    this.ListBoxView.SelectedIndex = _currentDropDownField.SelectedIndex;
                }
            }
        }


        /// <summary>
        /// Clears the items on every close. The current field is dropped only if the container has
        /// lost keyboard focus.
        /// </summary>
        private void Holder_Closed(object sender, EventArgs e)
        {
            this.Items.Clear();

            //RepaintCell() のフォーカスチェックのために残しておく。
            if (!Owner.Container.Keyboard.Focused)
            {
                // Writes the backing field rather than the property, so the existing
                // SelectedIndexChanged subscription and _holder are left as they are.
                _currentDropDownField = null;
            }
        }


        private void CurrentDropDownField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // ドロップダウンリストを閉じた場合、選択アイテムは、現在のフィールドの値になるべきなので、
            // ドロップダウンリストを閉じていない状態で、現在のフィールドの選択アイテムが変わった時のみ、
            // ドロップダウンリストの選択アイテムを変更するようにする。
            if (_inHiddenProc)
            {
                return;
            }

            if (this.DroppedDown)
            {
                // Both the assistant's list and the field itself must report dropped down before
                // the list selection follows the field's new index.
                if (_currentDropDownField != null && _currentDropDownField.DroppedDown)
                {
                    //ドロップダウン表示中に、そのフィールドの値がプログラム側から変更されたら、
                    //ドロップリストアイテムも同期させる。（ユーザー操作中は、同期しない）
                    this.ListBoxView.SelectedIndex = _currentDropDownField.SelectedIndex;
                }
            }
        }


        /// <summary>
        /// ドロップダウンリスト表示中に矢印ボタンが押された時、ドロップダウンリストの選択アイテムを変更するためのメソッド。
        /// </summary>
        /// <param name="e">キー押下イベント情報。</param>
        public void NotifyNavigateKey(KeyEventArgs e)
        {
            // Wraps the key as a key-down message and dispatches it through the holder, which
            // sends it to the list box through QueryNotifiedTargetElement.
            Holder.Notify(new DispatchingElementMessage(KeyboardDevice.KeyDownMessage, e), true);
        }


        /// <summary>
        /// ドロップダウンリスト表示中に矢印ボタンが押された時、ドロップダウンリストの選択アイテムを変更するためのメソッド。
        /// </summary>
        /// <param name="keyData">押されたキーの値。</param>
        public void NotifyNavigateKey(Keys keyData)
        {
            // Builds the event arguments from the key value alone and uses the KeyEventArgs
            // overload.
            NotifyNavigateKey(new KeyEventArgs(keyData));
        }


        /// <summary>
        /// ドロップダウンリスト表示中に、マウスホイールが動いた時、ドロップダウンリストの選択アイテムを変更するためのメソッド。
        /// </summary>
        /// <param name="e">マウスホイール操作イベント情報。</param>
        public void NotifyMouseWheelMessage(MouseEventArgs e)
        {
            // Dispatches the wheel event through the holder, which routes it to the list box like
            // forwarded keys.
            Holder.Notify(MouseDevice.MouseWheelMessage, e, true);
        }


        /// <summary>
        /// Only a single left click asks the owner to sync the drop-down data; other buttons and
        /// multi-clicks are ignored.
        /// </summary>
        private void FieldDropDownList_ListBoxViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                this.Owner.PerformSyncDropDownData();
            }
        }


        /// <summary>
        /// オブジェクトによって使用された管理対象及び非管理対象のリソースをリリースします。<see cref="IDisposable.Dispose()"/>
        /// </summary>
        /// <param name="disposing">アプリケーションのリソースを解放している場合は<c>true</c>、
        /// ガベージ コレクションのファイナライザ経由でアンマネージ リソースを解放している場合は<c>false</c>。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_fieldDropDownList != null)
                {
                    // Handlers are removed before each part is disposed so none of them can call
                    // back into this assistant.
                    _fieldDropDownList.ListBoxViewMouseUp -= this.FieldDropDownList_ListBoxViewMouseUp;
                    _fieldDropDownList.Dispose();
                }

                if (_currentDropDownField != null)
                {
                    _currentDropDownField.SelectedIndexChanged -= this.CurrentDropDownField_SelectedIndexChanged;
                    _currentDropDownField = null;
                }

                if (_holder != null)
                {
                    _holder.QueryNotifiedTargetElement = null;
                    _holder.Opening -= this.Holder_Opening;
                    _holder.Closed -= this.Holder_Closed;
                    _holder.Dispose();
                }
            }

            // Set even when disposing is false, so a later Dispose(true) skips the cleanup.
            _disposed = true;
        }


        /// <summary>
        /// オブジェクトによって使用された管理対象及び非管理対象のリソースをリリースします。<see cref="IDisposable.Dispose()"/>
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }


        /// <summary>
        /// Popup content built as a tree: a single-line border holds a scroll container that holds
        /// a list box. Each part is created lazily, and reading Border in the constructor builds
        /// all three.
        /// </summary>
        private class FieldDropDownListView : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
        {
            private ControlBorder _border;
            private NoFocusListBoxView _listBoxView;
            private NoHScroll_ScrollableContainer _scrollableContainer;


            /// <summary>
            /// Handlers are stored in the control's Events list under a private static key, and
            /// null handlers are ignored.
            /// </summary>
            public event MouseEventHandler ListBoxViewMouseUp
            {
                add
                {
                    if (value != null)
                    {
                        Events.AddHandler(ListBoxViewMouseUpKey, value);
                    }
                }
                remove
                {
                    if (value != null)
                    {
                        Events.RemoveHandler(ListBoxViewMouseUpKey, value);
                    }
                }
            }


            protected virtual void OnListBoxViewMouseUp(object sender, MouseEventArgs e)
            {
                // Raises the event with this view as sender rather than the list box that received
                // the click.
                MouseEventHandler handler = Events[ListBoxViewMouseUpKey] as MouseEventHandler;

                if (handler != null)
                    handler(this, e);
            }


            public FieldDropDownListView()
            {
                this.Children.Add(this.Border);
            }


            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (_listBoxView != null)
                    {
                        _listBoxView.MouseUp -= this.ListBoxView_MouseUp;
                        _listBoxView.Dispose();
                    }

                    if (_border != null)
                    {
                        _border.Dispose();
                    }

                    if (_scrollableContainer != null)
                    {
                        _scrollableContainer.Dispose();
                    }
                }

                base.Dispose(disposing);
            }


            public ListBoxView ListBoxView
            {
                get
                {
                    if (_listBoxView == null)
                    {
                        _listBoxView = new NoFocusListBoxView();
                        // Single selection with hover selection, so the highlighted item follows
                        // the mouse before any click.
                        _listBoxView.SelectionMode = System.Windows.Forms.SelectionMode.One;
                        _listBoxView.MouseUp += this.ListBoxView_MouseUp;
                        _listBoxView.EnableHoverSelection = true;
                    }

                    return _listBoxView;
                }
            }


            public NoHScroll_ScrollableContainer ScrollableContainer
            {
                get
                {
                    if (_scrollableContainer == null)
                    {
                        _scrollableContainer = new NoHScroll_ScrollableContainer();
                        _scrollableContainer.AssignContent(this.ListBoxView);
                        // Horizontal scrolling is hidden; items are sized wide enough in
                        // GetItemMaxSize instead.
                        _scrollableContainer.HorizontalScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode.Hidden;
                        _scrollableContainer.ShowSizeGrip = false;
                        _scrollableContainer.ShowMouseNavigator = false;
                    }

                    return _scrollableContainer;
                }
            }


            public ControlBorder Border
            {
                get
                {
                    if (_border == null)
                    {
                        _border = new ControlBorder();
                        _border.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                        _border.Children.Add(this.ScrollableContainer);
                    }

                    return _border;
                }
            }


            /// <summary>
            /// The preferred size is whatever the border reports, which includes its children.
            /// </summary>
            protected override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
            {
                return this.Border.PreferredSize;
            }


            protected override void OnSizeChanged(EventArgs e)
            {
                base.OnSizeChanged(e);
                // Keeps the border the same size as the view; the holder and view are both sized
                // in Holder_Opening.
                this.Border.Size = this.Size;
            }


            private static object ListBoxViewMouseUpKey = new object();


            private void ListBoxView_MouseUp(object sender, MouseEventArgs e)
            {
                this.OnListBoxViewMouseUp(this, e);
            }


            private class NoFocusListBoxView : ListBoxView
            {
                public NoFocusListBoxView()
                {
                    // The list box cannot be selected, so it does not take keyboard focus from the
                    // editor and gets keys only through forwarded messages.
                    this.SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, false);
                }
            }


            /// <summary>
            /// Passes pan gestures to the base container only when the horizontal part of
            /// translation plus overpan is zero. A straight vertical pan with width 0 scrolls the
            /// list, while a pan with any sideways movement, such as width 3, is dropped.
            /// </summary>
            internal class NoHScroll_ScrollableContainer : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollableContainer
            {
                protected override void OnPreviewPanBegin(GestureEventArgs e, ElementMessageContext context)
                {
                    if ((e.PanTranslation + e.OverPan).Width == 0)
                    {
                        base.OnPreviewPanBegin(e, context);
                    }
                }


                protected override void OnPreviewPan(GestureEventArgs e, ElementMessageContext context)
                {
                    if ((e.PanTranslation + e.OverPan).Width == 0)
                    {
                        base.OnPreviewPan(e, context);
                    }
                }


                protected override void OnPreviewPanEnd(GestureEventArgs e, ElementMessageContext context)
                {
                    if ((e.PanTranslation + e.OverPan).Width == 0)
                    {
                        base.OnPreviewPanEnd(e, context);
                    }
                }
            }
        }


        /// <summary>
        /// Popup holder that routes dispatched messages through a caller-supplied delegate, handles
        /// mouse capture when the list opens during a mouse press, and stays hidden in design mode.
        /// </summary>
        private class FieldDropDownHolder : DropDownHolder
        {
            public QueryNofiedTargetElementDelegate QueryNotifiedTargetElement;


            public FieldDropDownHolder(IElement owner)
                : base(owner)
            {
                // Adds flipping and sliding to the horizontal adjustments already set, so the
                // popup can move sideways to fit.
                HorizontalAdjustment |= DropDownAdjustment.Flip | DropDownAdjustment.Slide;
            }


            protected override IElement GetNotifiedTargetElement(DispatchingElementMessage m)
            {
                // When no delegate is set, for example after the assistant is disposed, the base
                // target is used.
                if (QueryNotifiedTargetElement != null)
                {
                    return QueryNotifiedTargetElement(m);
                }
                return base.GetNotifiedTargetElement(m);
            }


            protected override void OnFrameMouseCaptureChanged()
            {
                // If the container holds the mouse capture and a frame exists, capture is handed
                // to the frame before the base handling runs.
                ControlBase controlbase = Owner.Container as ControlBase;

                if (controlbase.Capture && HasFrame)
                {
                    Frame.Capture = true;
                }

                base.OnFrameMouseCaptureChanged();
            }


            protected override void UpdateFrameOnOpened()
            {
                // When the list opens while the container holds the mouse capture, the base frame
                // update is skipped. The handlers below then wait for the mouse-up or capture
                // change.
                if (HasFrame)
                {
                    ControlBase controlBase = Owner.Container as ControlBase;

                    if (controlBase != null && controlBase.Capture)
                    {
                        controlBase.MouseUp += this.controlBase_MouseUp;
                        controlBase.MouseCaptureChanged += this.controlBase_MouseCaptureChanged;
                        return;
                    }
                }

                base.UpdateFrameOnOpened();
            }


            private void controlBase_MouseCaptureChanged(object sender, EventArgs e)
            {
                System.Windows.Forms.Control control = sender as System.Windows.Forms.Control;
                if (control != null)
                {
                    // The capture-changed handler removes itself on the first call.
                    control.MouseCaptureChanged -= this.controlBase_MouseCaptureChanged;
                    // The list is hidden only if the capture moved to a window other than the
                    // popup frame; the pending mouse-up handler is removed first.
                    if (HasFrame && DroppedDown && this.CheckWhetherHideDropDown())
                    {
                        control.MouseUp -= this.controlBase_MouseUp;
                        this.Hide();
                    }
                }
            }


            private bool CheckWhetherHideDropDown()
            {
                // GetCapture returns the window holding the mouse capture, or zero when none does;
                // in that case the list stays open.
                IntPtr hwnd = UnsafeNativeMethods.GetCapture();

                if (hwnd == IntPtr.Zero)
                {
                    return false;
                }

                if (this.HasFrame && Frame.IsHandleCreated && Frame.Handle == hwnd)
                {
                    return false;
                }

                return true;
            }
            

            private void controlBase_MouseUp(object sender, MouseEventArgs e)
            {
                (sender as System.Windows.Forms.Control).MouseUp -= this.controlBase_MouseUp;
                // The handler removes itself, then passes the capture to the frame if the list is
                // still open.
                if (HasFrame && DroppedDown)
                {
                    Frame.Capture = true;
                }
            }


            protected override void OnOpened(EventArgs e)
            {
                // Opened handling runs only while the frame exists and the list is still dropped
                // down.
                if (HasFrame && DroppedDown)
                {
                    base.OnOpened(e);
                }
            }


            protected override void OnClosed(EventArgs e)
            {
                // A mouse-leave message is sent to the frame before closing, so the frame gets a
                // leave even if the pointer never left it.
                if (HasFrame)
                {
                    ((IElement)Frame).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
                }
                base.OnClosed(e);
            }


            protected override void ShowFrame()
            {
                ElementContainerControl container = Owner.Container as ElementContainerControl;
                // No frame is shown when the container is sited in design mode.
                if (container != null && container.Site != null && container.Site.DesignMode)
                {
                    return;
                }

                base.ShowFrame();
            }


            /// <summary>
            /// Signature of QueryNotifiedTargetElement: takes the message being dispatched and
            /// returns the element that should receive it.
            /// </summary>
            internal delegate IElement QueryNofiedTargetElementDelegate(DispatchingElementMessage m);
        }
    }
}
