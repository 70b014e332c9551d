/*
 * Holds an ordered, serializable collection of time-span field descriptors and keeps two rules
 * about input fields. No concrete input field type may appear twice, and a decimal field may not
 * be the only input field. Every insert, set and range add checks these rules before storing. Each
 * stored item's PropertyChanged is hooked on insert and unhooked on remove, replace or clear, so
 * item changes resurface as this collection's FieldPropertyChanged event. The descriptors also
 * produce the matching control field objects and can be deep-copied item by item.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// TimeSpanの各フィールド情報のコレクションを表します。
    /// </summary>
    [Serializable]
    public class TimeSpanFieldCollectionInfo : NamedObjectCollection<TimeSpanFieldInfo>, ICloneable
    {
        /// <summary>
        /// <see cref="TimeSpanFieldCollectionInfo"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TimeSpanFieldCollectionInfo()
        {
        }

        /// <summary>
        /// マスク形式からフィールドの新しい情報を作成してコレクションに追加します。
        /// </summary>
        /// <param name="format">TimeSpan型のマスク形式</param>
        public void AddRange(string format)
        {
            // Routing through the internal virtual core lets a derived collection change how a
            // format string becomes items.
            this.AddRangeCore(format);
        }

        /// <summary>
        /// マスク形式からフィールドの新しい情報を作成してコレクションに追加します。
        /// </summary>
        /// <param name="format">TimeSpan型のマスク形式</param>
        internal virtual void AddRangeCore(string format)
        {
            // The parsed items are added through the base AddRange, so the same type rules apply
            // as for hand-added items.
            base.AddRange(TimeSpanFieldInfosBuilder.BuildFields(format));
        }

        /// <summary>
        /// サブフィールド情報からフィールドの新しい情報を作成してコレクションに追加します。
        /// </summary>
        /// <param name="pattern">サブフィールド情報の表示のパターンスタイルを表す文字列。</param>
        /// <param name="decimalPlaces">少数点以下の桁数。</param>
        /// <param name="decimalPoint">少数点の間に使用される文字列。</param>
        /// <param name="positivePrefix">数値の先頭に付ける文字列。</param>
        /// <param name="positiveSuffix">数値の末尾に付ける文字列。</param>
        /// <param name="negativePrefix">負の数値の先頭に付ける文字列。</param>
        /// <param name="negativeSuffix">負の数値の末尾に付ける文字列。</param>
        public void AddRange(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
        {
            this.AddRangeCore(pattern, decimalPlaces, decimalPoint, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix);
        }

        /// <summary>
        /// サブフィールド情報からフィールドの新しい情報を作成してコレクションに追加します。
        /// </summary>
        /// <param name="pattern">サブフィールド情報の表示のパターンスタイルを表す文字列。</param>
        /// <param name="decimalPlaces">少数点以下の桁数。</param>
        /// <param name="decimalPoint">少数点の間に使用される文字列。</param>
        /// <param name="positivePrefix">数値の先頭に付ける文字列。</param>
        /// <param name="positiveSuffix">数値の末尾に付ける文字列。</param>
        /// <param name="negativePrefix">負の数値の先頭に付ける文字列。</param>
        /// <param name="negativeSuffix">負の数値の末尾に付ける文字列。</param>
        internal virtual void AddRangeCore(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
        {
            base.AddRange(TimeSpanFieldInfosBuilder.BuildFields(pattern, decimalPlaces, decimalPoint, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix));
        }

        /// <summary>
        /// 削除が終了したあとに実行する追加の処理を実行します。
        /// </summary>
        /// <param name="index">削除が発生する位置の、0から始まるインデックス。</param>
        /// <param name="value">削除をするために取得された要素。</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // After a removal, a decimal field left as the only input field is removed as well,
            // keeping the rule enforced by ValidateNewItemsType. The removed item is then unhooked
            // from this collection's handler.
            base.OnRemoveComplete(index, value);
            List<TimeSpanInputFieldInfo> list = this.FindAll<TimeSpanInputFieldInfo>();
            if ((list.Count == 1) && (list[0].GetType() == typeof(TimeSpanDecimalFieldInfo)))
            {
                base.Remove(list[0]);
            }
            TimeSpanFieldInfo info = value as TimeSpanFieldInfo;
            if (info != null)
            {
                info.PropertyChanged -= new PropertyChangedEventHandler(this.Field_PropertyChanged);
            }
        }

        /// <summary>
        /// Validation runs before anything is stored. Removing the handler before adding it ensures
        /// an item is never hooked twice, since removing a delegate that was never added does
        /// nothing.
        /// </summary>
        protected override void OnAddRange(object[] value)
        {
            this.ValidateNewItemsType(null, value);
            base.OnAddRange(value);
            for (int i = 0; i < value.Length; i++)
            {
                TimeSpanFieldInfo info = value[i] as TimeSpanFieldInfo;
                if (info != null)
                {
                    info.PropertyChanged -= new PropertyChangedEventHandler(this.Field_PropertyChanged);
                    info.PropertyChanged += new PropertyChangedEventHandler(this.Field_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Handlers are detached while the items are still reachable; after base.OnClear they could
        /// no longer be enumerated here.
        /// </summary>
        protected override void OnClear()
        {
            for (int i = 0; i < base.Count; i++)
            {
                TimeSpanFieldInfo info = this[i];
                if (info != null)
                {
                    info.PropertyChanged -= new PropertyChangedEventHandler(this.Field_PropertyChanged);
                }
            }
            base.OnClear();
        }

        /// <summary>
        /// Same shape as PropertyChangedEventHandler, used for the internal FieldPropertyChanged
        /// event.
        /// </summary>
        internal delegate void FieldPropertyChangeEventHandler(object sender, PropertyChangedEventArgs e);

        /// <summary>
        /// フィールド情報のプロパティが変更されたときに、このメソッドを利用してハンドラがFieldPropertyChangedイベント呼び出しをイベントについて通知を受けます。
        /// </summary>
        /// <param name="e">イベントデータを格納している <see cref="System.ComponentModel.PropertyChangedEventArgs" />。</param>
        protected virtual void OnFieldPropertyChanged(PropertyChangedEventArgs e)
        {
            // The sender passed on is this collection, not the field that changed; only the event
            // arguments survive the forwarding.
            if (this.FieldPropertyChanged != null)
            {
                this.FieldPropertyChanged(this, e);
            }
        }

        ///<summary>
        /// フィールド情報のプロパティが変更されたときに発生します。
        /// </summary>
        internal event FieldPropertyChangeEventHandler FieldPropertyChanged;

        /// <summary>
        /// This single handler is attached to every stored item.
        /// </summary>
        private void Field_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnFieldPropertyChanged(e);
        }

        protected override void OnInsert(int index, object value)
        {
            // A single inserted item is checked as a one-element batch against the items already
            // stored.
            this.ValidateNewItemsType(null, new object[] { value });
            base.OnInsert(index, value);
            TimeSpanFieldInfo info = value as TimeSpanFieldInfo;
            if (info != null)
            {
                info.PropertyChanged -= new PropertyChangedEventHandler(this.Field_PropertyChanged);
                info.PropertyChanged += new PropertyChangedEventHandler(this.Field_PropertyChanged);
            }
        }

        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // Passing the old value lets a field be replaced by another of its own type: an hour
            // field swapped for a new hour field does not count as a duplicate.
            this.ValidateNewItemsType(oldValue, new object[] { newValue });
            base.OnSet(index, oldValue, newValue);
            TimeSpanFieldInfo info = oldValue as TimeSpanFieldInfo;
            TimeSpanFieldInfo info2 = newValue as TimeSpanFieldInfo;
            if (info != null)
            {
                info.PropertyChanged -= new PropertyChangedEventHandler(this.Field_PropertyChanged);
            }
            if (info2 != null)
            {
                info2.PropertyChanged -= new PropertyChangedEventHandler(this.Field_PropertyChanged);
                info2.PropertyChanged += new PropertyChangedEventHandler(this.Field_PropertyChanged);
            }
        }

        /// <summary>
        /// Only items that are TimeSpanInputFieldInfo are checked, and types are compared by exact
        /// runtime type. A batch with no input fields passes at once.
        /// </summary>
        internal virtual void ValidateNewItemsType(object oldItem, object[] newItems)
        {
            List<Type> list = new List<Type>();
            for (int i = 0; i < newItems.Length; i++)
            {
                if (newItems[i] is TimeSpanInputFieldInfo)
                {
                    list.Add(newItems[i].GetType());
                }
            }
            if (list.Count <= 0)
            {
                return;
            }
            // Existing input field types are gathered, skipping the item being replaced.
            List<Type> list2 = new List<Type>();
            for (int j = 0; j < base.InnerList.Count; j++)
            {
                TimeSpanInputFieldInfo info = base.InnerList[j] as TimeSpanInputFieldInfo;
                if ((info != null) && (info != oldItem))
                {
                    list2.Add(info.GetType());
                }
            }
            // New types are added one by one, so a duplicate within the same batch is caught too:
            // adding two hour fields together fails on the second.
            for (int k = 0; k < list.Count; k++)
            {
                Type item = list[k];
                if (list2.Contains(item))
                {
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", new object[] { item.Name }));
                }
                list2.Add(item);
            }
            // If the combined set holds only the decimal type, the change is refused. Adding a
            // decimal field alone to a collection with no other input field throws, while adding
            // it beside a minute field succeeds.
            if ((list2.Count == 1) && (list2[0] == typeof(TimeSpanDecimalFieldInfo)))
            {
                throw new InvalidOperationException(SR.GetString("InvalidOperationException.CanNotAddTimeSpanDecimalField"));
            }
        }

        internal void InitializePaintHelper(TimeSpanFieldCollection controlCollection, bool forText, bool isGrayScale)
        {
            int i;

            // For text painting the existing control fields are reused by position, so the control
            // collection must already hold at least as many fields as this collection.
            if (forText)
            {
                for (i = 0; i < base.Count; i++)
                {
                    base[i].InitializePaintHelper(controlCollection[i], forText, isGrayScale);
                }
                return;
            }

            // Otherwise the control collection is rebuilt: each descriptor creates a fresh field,
            // sets up its paint helper and is added in the same order.
            if (controlCollection.Count > 0)
            {
                controlCollection.Clear();
            }
            TimeSpanField[] items = new TimeSpanField[base.Count];
            for (i = 0; i < base.Count; i++)
            {
                TimeSpanFieldInfo info = base[i];
                Field editingControlObject = info.CreateEditingControlObject();
                info.InitializePaintHelper(editingControlObject, forText, isGrayScale);
                items[i] = editingControlObject as TimeSpanField;
            }
            if (items.Length != 0)
            {
                controlCollection.AddRange(items);
            }
        }

        /// <summary>
        /// The control collection is cleared and refilled with one new field per descriptor, in
        /// collection order.
        /// </summary>
        internal void InitializeEditingControl(TimeSpanFieldCollection controlCollection)
        {
            if (controlCollection.Count > 0)
            {
                controlCollection.Clear();
            }
            TimeSpanField[] items = new TimeSpanField[base.Count];
            for (int i = 0; i < base.Count; i++)
            {
                TimeSpanFieldInfo info = base[i];
                Field editingControlObject = info.CreateEditingControlObject();
                info.InitializeEditingControl(editingControlObject);
                items[i] = editingControlObject as TimeSpanField;
            }
            if (items.Length != 0)
            {
                controlCollection.AddRange(items);
            }
        }

        /// <summary>
        /// Each item is cloned before adding, so the copy hooks its own handler to its own items.
        /// Subscribers of FieldPropertyChanged are not carried over.
        /// </summary>
        internal TimeSpanFieldCollectionInfo Clone()
        {
            TimeSpanFieldCollectionInfo result = new TimeSpanFieldCollectionInfo();

            TimeSpanFieldInfo[] items = new TimeSpanFieldInfo[base.Count];
            for (int i = 0; i < base.Count; i++)
            {
                items[i] = this[i].Clone() as TimeSpanFieldInfo;
            }
            if (items.Length != 0)
            {
                result.AddRange(items);
            }
            return result;
        }

        #region ICloneable メンバ
        /// <summary>
        /// The public ICloneable entry returns the same copy as the internal Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion
    }
}
