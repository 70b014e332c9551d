/*
 * Holds a list of address region choices alongside EnumSegment's item strings and narrows which
 * items are offered by matching the reading being typed against each region's name and kana.
 * FilterByCompositeReading writes a visibility flag per item, and GetVisibleItems and the two
 * index-conversion methods read those flags, so the flags, Items and RegionInfoList are all
 * indexed by the same position. When ReadOnly is set, editing calls stop changing the text: Insert
 * only moves the caret across characters that already match, and Remove, Replace and Clear just
 * collapse or reset the selection. Snap and Revert carry RegionInfoList along with the base
 * snapshot state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Text
{
    /// <summary>
    /// 住所文字列のセグメントを表すベースクラスです。
    /// </summary>
    internal class AddressBoxRegionInfoSegment : EnumSegment
    {
        /// <summary>
        /// When true, the editing overrides below keep the segment's text fixed and only move the
        /// caret, and SelectedRegionInfo looks a region up by name instead of by index.
        /// </summary>
        private bool _readOnly = false;
        /// <summary>
        /// Built lazily by ItemVisibility; ValidateItems sets it back to null so it is rebuilt at
        /// the new Items length.
        /// </summary>
        private bool[] _itemVisibility = null;
        private List<RegionInfo> _regionInfoList = new List<RegionInfo>();
        /// <summary>
        /// Cleared at the start of a filter pass with a non-empty reading and set again by the
        /// first match, so it is false only when that reading hid every region.
        /// </summary>
        private bool _hasVisibleItems = true;
        private bool _filterted = false;
        /// <summary>
        /// While true, FilterByCompositeReading returns at once and leaves the current flags as
        /// they are.
        /// </summary>
        internal bool _suspendReFilter = false;

        /// <summary>
        /// <see cref="GrapeCity.Win.Spread.InputMan.CellType.AddressBoxCellType"/>が使用する<see cref="GrapeCity.Win.Text.AddressBoxRegionInfoSegment"/>のインスタンスを初期化します。
        /// </summary>
        /// <param name="items">使用可能な選択項目の配列</param>
        public AddressBoxRegionInfoSegment(string[] items) : base(items)
        {
        }

        #region プロパティ

        /// <summary>
        /// 読み取り専用にするかを取得または設定します。
        /// <para>trueに設定すると、<see cref="AddressBoxCellType.ReadOnly"/>を<see langword="true"/>にしたときと同じ挙動になる。</para>
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
            }
        }

        /// <summary>
        /// 地域情報の一覧を取得または設定します。
        /// </summary>
        public List<RegionInfo> RegionInfoList
        {
            get
            {
                return _regionInfoList;
            }
            set
            {
                _regionInfoList = value;
            }
        }

        internal RegionInfo SelectedRegionInfo
        {
            get
            {
                // Normally SelectedIndex is used as a position in RegionInfoList, so the two lists
                // must be in the same order; an index outside the list gives null.
                if (!ReadOnly)
                {
                    int index = SelectedIndex;

                    if (index < 0 || index >= RegionInfoList.Count)
                    {
                        return null;
                    }

                    return RegionInfoList[index];
                }
                else
                {
                    // In read-only mode the first region whose Name equals the displayed text
                    // exactly is returned; no match gives null.
                    foreach (var item in RegionInfoList)
                    {
                        if (item.Name == Text)
                        {
                            return item;
                        }
                    }
                    return null;
                }
            }
        }

        private bool[] ItemVisibility
        {
            get
            {
                // Built on first read with every item visible; stays null while Items is null.
                if (_itemVisibility == null && Items != null)
                {
                    _itemVisibility = new bool[Items.Length];
                    for (int i = 0; i < _itemVisibility.Length; i++)
                    {
                        _itemVisibility[i] = true;
                    }
                }
                return _itemVisibility;
            }
        }

        /// <summary>
        /// 読み方による絞り込みが行われたか
        /// </summary>
        public bool IsAutoFilterted
        {
            get
            {
                return _filterted;
            }
        }

        /// <summary>
        /// 絞り込みでマッチング項目が1つも無い状態となったか
        /// </summary>
        public bool HasVisibleItems
        {
            get
            {
                return _hasVisibleItems;
            }
        }
        #endregion

        /// <summary>
        /// Items変数に代入される際に呼ばれます。
        /// <para>このメソッドは<see cref="Items"/>の代わりに呼び出す必要があり、objがnullの場合等の、代入されるべきでない場合に判定する。</para>
        /// </summary>
        /// <param name="items">使用可能な選択項目の配列</param>
        protected override void ValidateItems(string[] items)
        {
            // Replacing Items makes the old flags meaningless, so visibility is rebuilt on next
            // read and the filter state goes back to everything shown.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            this._itemVisibility = null;
            this._hasVisibleItems = true;
            _filterted = false;
        }

        /// <summary>
        /// AddItemで追加する際などに呼ばれます。
        /// </summary>
        /// <param name="item">使用可能な選択項目</param>
        protected override void ValidateItem(string item)
        {
            // Only null is rejected here; an empty string passes.
            if (item == null)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.CanNotAddNullOrEmptyItem"));
            }
        }

        #region IInputTextProcess members

        /// <summary>
        /// EnumSegment元の処理と、ReadOnlyであった場合の処理を実施する。
        /// </summary>
        public override void Clear()
        {
            // Read-only: the text is kept and only the caret goes to the start.
            if (ReadOnly)
            {
                Select(0, 0);
            }
            else
            {
                base.Clear();
            }
        }

        /// <summary>
        /// EnumSegment元の処理と、ReadOnlyであった場合の処理を実施する。
        /// </summary>
        public override OperationResult Replace(ref string text)
        {
            if (ReadOnly)
            {
                // The selection is collapsed to its lower end instead of being deleted, then
                // Insert walks forward over matching characters.
                int start = SelectionStart <= SelectionEnd ? SelectionStart : SelectionEnd;
                Select(start, start);
                return Insert(ref text);
            }
            else
            {
                return base.Replace(ref text);
            }
        }

        /// <summary>
        /// EnumSegment元の処理と、ReadOnlyであった場合の処理を実施する。
        /// </summary>
        public override OperationResult Insert(ref string text)
        {
            if (ReadOnly)
            {
                // Read-only insert accepts text only if it repeats what already follows the caret;
                // e.g. Text "Tokyo", caret 2, text "kyoX": length = min(5 - 2, 4) = 3, "kyo"
                // matches, the caret moves to 5 and "X" is handed back through text to the caller.
                if (text != null && text.Length > 0)
                {
                    int length = (Text.Length - SelectionEnd) < text.Length ? Text.Length - SelectionEnd : text.Length;
                    // AutoConvert is passed as the ignore-case flag of string.Compare, and the
                    // comparison uses the invariant culture.
                    if (string.Compare(Text, SelectionEnd, text, 0, length, AutoConvert, System.Globalization.CultureInfo.InvariantCulture) != 0)
                    {
                        // A mismatch fails without moving the caret; null or empty text succeeds
                        // with no change.
                        return OperationResult.Fail;
                    }
                    Select(SelectionEnd + length, SelectionEnd + length);
                    text = text.Substring(length);
                }
                return OperationResult.Success;
            }
            else
            {
                return base.Insert(ref text);
            }
        }

        /// <summary>
        /// EnumSegment元の処理と、ReadOnlyであった場合の処理を実施する。
        /// </summary>
        public override OperationResult Remove()
        {
            if (ReadOnly)
            {
                // Nothing is deleted in read-only mode; the selection just collapses to its lower
                // end.
                int start = SelectionStart <= SelectionEnd ? SelectionStart : SelectionEnd;
                Select(start, start);
                return OperationResult.Success;
            }
            else
            {
                return base.Remove();
            }
        }
        #endregion

        /// <summary>
        /// 現在の複合文字列を読み方として部分一致するアイテムだけ表示する。
        /// </summary>
        /// <param name="compositedReadingString">複合文字列</param>
        public void FilterByCompositeReading(int startPos, string compositedReadingString)
        {
            // Recomputes each region's visibility flag from the reading being composed, treating
            // the segment text before startPos as already settled.
            if (_suspendReFilter)
            {
                return;
            }

            // With no region list the flags are dropped, so ItemVisibility rebuilds them all
            // visible on the next read.
            if (RegionInfoList == null)
            {
                _itemVisibility = null;
                _filterted = false;
                this._hasVisibleItems = true;
                return;
            }

            // An empty reading shows every region again and marks the segment as not filtered.
            if (string.IsNullOrEmpty(compositedReadingString))
            {
                for (int i = 0; i < RegionInfoList.Count; i++)
                {
                    ItemVisibility[i] = true;
                }
                _filterted = false;
                this._hasVisibleItems = true;
                return;
            }

            // Nothing counts as visible until a region passes the test below.
            this._hasVisibleItems = false;

            for (int j = 0; j < RegionInfoList.Count; j++)
            {

                // prevText is the segment text before the composition starts; startPos must not
                // exceed Text.Length.
                string prevText = Text.Substring(0, startPos);
                string kana = RegionInfoList[j].Kana;
                string name = RegionInfoList[j].Name;

                int len = 0;

                // When settled text exists, the region's name must start with it under
                // AmbiguousStringCompareHelper's loose match or the region is hidden; len is how
                // much of the name that match covered.
                if (!string.IsNullOrEmpty(prevText))
                {
                    if (!AmbiguousStringCompareHelper.StartWith(name, prevText, 0, out len))
                    {
                        ItemVisibility[j] = false;
                        continue;
                    }
                    // The matched part of the name is cut off so only the rest is compared with
                    // the reading.
                    prevText = name.Substring(0, len);
                    name = name.Substring(len);

                    // GcIme.GetReverseConversionList gives candidate readings of the matched name
                    // part; the first one that prefixes kana is stripped from kana, so kana and
                    // name both start where the composition begins. If none matches, kana is left
                    // whole.
                    var rkList = GcIme.GetReverseConversionList(prevText);

                    foreach (var rk in rkList)
                    {
                        int x;
                        if (AmbiguousStringCompareHelper.StartWith(kana, rk, 0, out x))
                        {
                            kana = kana.Substring(x);
                            break;
                        }
                    }
                }


                // A region stays visible when either its remaining reading or its remaining name
                // starts with the composition string.
                if (AmbiguousStringCompareHelper.StartWith(kana, compositedReadingString) || AmbiguousStringCompareHelper.StartWith(name, compositedReadingString)) //1バイト文字を2バイト文字に変換しきる前から検索処理に入った場合のための処理
                {
                    ItemVisibility[j] = true;
                    this._hasVisibleItems = true;
                }
                else
                {
                    ItemVisibility[j] = false;
                }
            }
            // Reported by IsAutoFilterted; set only after a pass with a non-empty reading.
            _filterted = true;
        }

        /// <summary>
        /// 現在取得されている選択項目を取得します。
        /// </summary>
        /// <returns></returns>
        public string[] GetVisibleItems()
        {
            // Visible items keep their order from Items; before any filter every flag is true and
            // all items are returned.
            List<string> visibleItems = new List<string>();

            for (int j = 0; j < Items.Length; j++)
            {
                if (ItemVisibility[j])
                {
                    visibleItems.Add(Items[j]);
                }
            }

            return visibleItems.ToArray();
        }

        /// <summary>
        /// <see cref="Items"/>のインデックスから<see cref="GetVisibleItems()"/>上のインデックスに変換します。
        /// </summary>
        /// <param name="itemIndex">変換前のインデックス</param>
        /// <returns><see cref="GetVisibleItems()"/>上のインデックス</returns>
        public int ItemIndexToVisibleIndex(int itemIndex)
        {
            // With no flags the two index spaces are the same.
            if (ItemVisibility == null || ItemVisibility.Length == 0)
            {
                return itemIndex;
            }
            // Counts visible items up to and including itemIndex, starting at -1; e.g. flags [T,
            // F, T] and itemIndex 2 give 1. A hidden item maps to the visible position before it,
            // or -1 when none comes before it.
            int count = -1;
            for (int j = 0; j <= itemIndex; j++)
            {
                if (ItemVisibility[j])
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// <see cref="GetVisibleItems()"/>上のインデックスから<see cref="Items"/>のインデックスに変換します。
        /// </summary>
        /// <param name="visibleIndex">変換前のインデックス</param>
        /// <returns><see cref="Items"/>のインデックス</returns>
        public int VisibleIndexToItemIndex(int visibleIndex)
        {
            if (ItemVisibility == null || ItemVisibility.Length == 0)
            {
                return visibleIndex;
            }

            // Counts down once per visible item and returns the item where the count goes
            // negative; e.g. flags [T, F, T] and visibleIndex 1 give 2. If fewer items are
            // visible, visibleIndex comes back unchanged.
            int count = visibleIndex;

            for (int j = 0; j < Items.Length; j++)
            {
                if (ItemVisibility[j])
                {
                    if (--count < 0)
                    {
                        return j;
                    }
                }
            }
            return visibleIndex;
        }

        #region taggging
        /// <summary>
        /// 現在のオブジェクトのスナップショットを返す
        /// </summary>
        /// <returns></returns>
        public override object Snap()
        {
            return new AddressBoxRegionInfoSegmentSnapPackage(this);
        }

        /// <summary>
        /// 渡したスナップショットの状態に復元する
        /// </summary>
        /// <param name="snapPackage">事前にタグ付けされたスナップショット</param>
        public override void Revert(object snapPackage)
        {
            // The base restores EnumSegment state first; only a package of this segment's own type
            // also restores RegionInfoList.
            base.Revert(snapPackage);
            AddressBoxRegionInfoSegmentSnapPackage package = snapPackage as AddressBoxRegionInfoSegmentSnapPackage;
            if (package != null)
            {
                _regionInfoList = package._regionInfoList;
            }
        }

        /// <summary>
        /// ローカルに用意されたテキストボックス用のタグ
        /// </summary>
        protected class AddressBoxRegionInfoSegmentSnapPackage : EnumSegmentSnapPackage
        {
            /// <summary>
            /// Holds the list object that RegionInfoList referred to when the snapshot was taken.
            /// </summary>
            public List<RegionInfo> _regionInfoList;

            /// <summary>
            /// テキストボックス用オブジェクト初期化
            /// </summary>
            /// <param name="segment">タグ付けを行うオブジェクト</param>
            public AddressBoxRegionInfoSegmentSnapPackage(AddressBoxRegionInfoSegment segment) : base(segment)
            {
                _regionInfoList = segment.RegionInfoList;
            }
        }
        #endregion
    }
}
