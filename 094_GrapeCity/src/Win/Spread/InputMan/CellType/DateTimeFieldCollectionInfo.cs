/*
 * Holds the DateFieldInfo list for a date/time cell and controls which input fields may coexist in
 * it. AddRange(string) builds fields from a format through DateFieldInfosBuilder. The OnAddRange,
 * OnInsert and OnSet hooks each run ValidateNewItems before calling the base hook, so a rejected
 * change throws InvalidOperationException and the base hook is never reached. The collection also
 * builds editing controls from its items and initializes paint helpers by matching position, so
 * both collections must keep the same order.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
  using System;
  using System.Collections.Generic;
  using System.Text;
  using GrapeCity.Win.Spread.InputMan.CellType.Fields;

  /// <summary>
  /// 各日付／時刻フィールドの情報を管理するコレクション クラスです。
  /// </summary>
  [Serializable]
  public class DateTimeFieldCollectionInfo : NamedObjectCollection<DateFieldInfo>, ICloneable {
    /// <summary>
    /// <see cref="DateTimeFieldCollectionInfo"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public DateTimeFieldCollectionInfo() {
    }

    /// <summary>
    /// コレクションの情報を生成するための書式を使用して、<see cref="DateFieldInfo"/> オブジェクトを <see cref="DateTimeFieldCollectionInfo" /> の末尾に追加します。
    /// </summary>
    /// <param name='format'>各フィールドを初期化するための書式を示す文字列です。</param>
    /// <exception cref="System.ArgumentException">format が無効です。</exception>
    public void AddRange(string format) {
      // For a null or empty format BuildFields returns an empty array, and for an invalid one it
      // throws ArgumentException.
      DateFieldInfo[] infos = DateFieldInfosBuilder.BuildFields(format);
      if (infos == null) {
        return;
      }

      base.AddRange(infos);
    }

    /// <remarks>指定配列の最初のインデックスからコレクションに項目を追加します。</remarks>
    /// <param name='value'>コレクションに追加する <see cref="object"/> 配列です。</param>
    /// <exception cref="System.ArgumentNullException">value が null です。</exception>
    /// <exception cref="System.InvalidOperationException">value の中には <see cref="DateInputFieldInfo"/> のサブクラスで同じ型を持つ項目が複数存在しています。 </exception>
    /// <exception cref="System.InvalidOperationException">value の中で行った追加は、除外するフィールドと同時に追加してはエラーになる組合せになっています。</exception>
    protected override void OnAddRange(Object[] value) {
      ValidateNewItems(null, value);
      base.OnAddRange(value);
    }

    /// <summary> 指定したインデックスの位置にコレクションに項目を挿入します。 </summary>
    /// <param name='index'>コレクションに項目を挿入する場所を定義した位置です。</param>
    /// <param name='value'>コレクションに挿入する <see cref="object"/>です。</param>
    /// <exception cref="System.ArgumentNullException">value が null です。</exception>
    /// <exception cref="System.InvalidOperationException">value が <see cref="DateInputFieldInfo"/> のサブクラスで、すでに同じ型のフィールドが登録されています。 </exception>
    /// <exception cref="System.InvalidOperationException">value の中で行った追加は、除外するフィールドと同時に追加してはエラーになる組合せになっています。</exception>
    protected override void OnInsert(Int32 index, Object value) {
      ValidateNewItems(null, new Object[] { value });
      base.OnInsert(index, value);
    }

    /// <description>指定したインデックスの位置にある項目を交換します。</description>
    /// <param name='index'>交換する項目の位置を表す 0 から始まるインデックスです。</param>
    /// <param name='oldValue'>交換される項目を表す、<see cref="System.Object" /> です。</param>
    /// <param name='newValue'>交換する新しい値を表す <see cref="System.Object" /> です。</param>
    /// <exception cref="System.ArgumentNullException">newValue が null です。</exception>
    /// <exception cref="System.InvalidOperationException">newValue が <see cref="DateInputFieldInfo"/> のサブクラスで、新しい位置に同じ型のフィールドが存在します。 </exception>
    /// <exception cref="System.InvalidOperationException">newValue は追加が行われる新しい位置において、除外するフィールドがその位置に含まれている組合せになっています。</exception>
    protected override void OnSet(Int32 index, Object oldValue, Object newValue) {
      // The replaced item is passed as oldItem so that its own type is not counted, which lets an
      // input field be set over one of the same type at that index.
      ValidateNewItems(oldValue, new Object[] { newValue });
      base.OnSet(index, oldValue, newValue);
    }

    /// <summary>
    /// Enforces two rules for DateInputFieldInfo items: each concrete type appears at most once,
    /// and mutually exclusive types never coexist. Items that are not DateInputFieldInfo are never
    /// checked.
    /// </summary>
    private void ValidateNewItems(object oldItem, Object[] newItems) {
      List<Type> newInputDateTimeTypes = new List<Type>();
      for (int index = 0; index < newItems.Length; index++) {
        if (newItems[index] is DateInputFieldInfo) {
          newInputDateTimeTypes.Add(newItems[index].GetType());
        }
      }

      // When no new item is an input field there is nothing to validate.
      if (newInputDateTimeTypes.Count <= 0) {
        return;
      }

      List<Type> updatedInputDateTimeTypes = new List<Type>();
      for (int index = 0; index < this.InnerList.Count; index++) {
        DateInputFieldInfo old = this.InnerList[index] as DateInputFieldInfo;
        // Collects the input field types already present, minus the item being replaced in OnSet;
        // for add and insert oldItem is null, so nothing is excluded.
        if (old != null && !object.ReferenceEquals(old, oldItem)) {
          updatedInputDateTimeTypes.Add(old.GetType());
        }
      }

      for (int index = 0; index < newInputDateTimeTypes.Count; index++) {
        Type type = newInputDateTimeTypes[index];
        // Each new type is added after its own check, so a batch holding two items of one type
        // fails on the second item, not only on a clash with existing items.
        if (updatedInputDateTimeTypes.Contains(type)) {
          throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", type.Name));
        }

        updatedInputDateTimeTypes.Add(type);
      }

      // Exclusion table keyed by exact runtime type: era and era-year fields exclude a year field
      // and the year field excludes both; DateHourFieldInfo excludes DateShortHourFieldInfo and
      // DateAmPmFieldInfo, and each of those excludes DateHourFieldInfo.
      Dictionary<Type, Type[]> pairs = new Dictionary<Type, Type[]>();
      pairs.Add(typeof(DateEraFieldInfo), new Type[] { typeof(DateYearFieldInfo) });
      pairs.Add(typeof(DateEraYearFieldInfo), new Type[] { typeof(DateYearFieldInfo) });
      pairs.Add(typeof(DateYearFieldInfo), new Type[] { typeof(DateEraFieldInfo), typeof(DateEraYearFieldInfo) });
      pairs.Add(typeof(DateHourFieldInfo), new Type[] { typeof(DateShortHourFieldInfo), typeof(DateAmPmFieldInfo) });
      pairs.Add(typeof(DateShortHourFieldInfo), new Type[] { typeof(DateHourFieldInfo) });
      pairs.Add(typeof(DateAmPmFieldInfo), new Type[] { typeof(DateHourFieldInfo) });

      // The check runs against the list that already contains the new types, so adding
      // DateYearFieldInfo and DateEraFieldInfo together in one AddRange fails the same way as
      // adding either one next to the other.
      for (int index = 0; index < newInputDateTimeTypes.Count; index++) {
        Type[] collisions;
        if (pairs.TryGetValue(newInputDateTimeTypes[index], out collisions)) {
          for (int i = 0; i < collisions.Length; i++) {
            if (updatedInputDateTimeTypes.Contains(collisions[i])) {
              throw new InvalidOperationException(SR.GetString("InvalidOperationException.FieldIsExcludedByOther", newInputDateTimeTypes[index].Name, collisions[i].Name));
            }
          }
        }
      }
    }

    /// <summary>
    /// 指定したコントロール コレクションの各コントロールのペイント用初期値を利用して、日付／時刻フィールドで利用するペイント用のヘルパ クラスを初期化します。
    /// </summary>
    internal void InitializePaintHelper(DateTimeFieldCollection controlCollection, bool forText, bool isGrayScale) {
      // Items and controls are paired by index, so controlCollection must hold at least Count
      // entries in the same order, as InitializeEditingControl builds it.
      for (int index = 0; index < this.Count; index++) {
        this[index].InitializePaintHelper(controlCollection[index], forText, isGrayScale);
      }
    }

    internal void InitializeEditingControl(DateTimeFieldCollection controlCollection) {
      // Existing controls are discarded so the control list is rebuilt to match this collection
      // one-for-one.
      if (controlCollection.Count > 0) {
        controlCollection.Clear();
      }
      for (int index = 0; index < this.Count; index++) {
        DateFieldInfo info = this[index];
        // Each info creates its own control and then configures it, and the control is appended at
        // the same index as its info.
        Field field = info.CreateEditingControlObject();
        info.InitializeEditingControl(field);
        controlCollection.Add(field as DateField);
      }
    }

    #region ICloneable メンバ

    /// <summary>
    /// Each item is copied through its own Clone and added to a fresh collection, so the copy's
    /// list is separate from this one.
    /// </summary>
    internal DateTimeFieldCollectionInfo Clone() {
      DateTimeFieldCollectionInfo result = new DateTimeFieldCollectionInfo();
      for (int i = 0; i < this.Count; i++) {
        result.Add(this[i].Clone() as DateFieldInfo);
      }
      return result;
    }

    /// <summary>
    /// Explicit interface member that returns the same result as the internal Clone.
    /// </summary>
    object ICloneable.Clone() {
      return this.Clone();
    }

    #endregion
  }
}
