/*
 * Holds the fields of a time-span input cell. The public AddRange overloads forward to virtual
 * AddRangeCore methods, which let TimeSpanFieldsBuilder build the fields from a format, or from a
 * pattern with decimal places, decimal point and sign strings, and then add them through the base
 * AddRange. Inserts are checked by ValidateNewItemsType after the base validation: no two input
 * fields of one type, and no result made of the decimal field alone. After a removal, a decimal
 * field left as the only input field is removed as well.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    
    public class TimeSpanFieldCollection : FieldCollection<TimeSpanField>
    {
        #region コンストラクタ

        internal TimeSpanFieldCollection(GrapeCity.Win.Views.TimeSpanFieldCollection fieldImps)
            : base(fieldImps)
        {
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// formatをもとにTimeSpanFieldを構築します。
        /// </summary>
        /// <param name="format">設定したい形式を指定します。</param>
        public void AddRange(string format)
        {
            // The public method only forwards; a subclass that overrides AddRangeCore changes what
            // public callers get.
            AddRangeCore(format);
        }

        internal virtual void AddRangeCore(string format)
        {
            base.AddRange(TimeSpanFieldsBuilder.BuildFields(format));
        }

        /// <summary>
        /// TimeSpanInputFieldCollectionに情報を設定します。
        /// </summary>
        /// <param name="pattern">パターンを設定します。</param>
        /// <param name="decimalPlaces">小数部の桁数を設定します。</param>
        /// <param name="decimalPoint">小数点記号を設定します。</param>
        /// <param name="positivePrefix">正数の場合のプレフィックスを設定します。</param>
        /// <param name="positiveSuffix">正数の場合のサフィックスを設定します。</param>
        /// <param name="negativePrefix">負数の場合のプレフィックスを設定します。</param>
        /// <param name="negativeSuffix">負数の場合のサフィックスを設定します。</param>
        public void AddRange(string pattern,
            int decimalPlaces, char decimalPoint,
            string positivePrefix, string positiveSuffix,
            string negativePrefix, string negativeSuffix)
        {
            AddRangeCore(pattern, decimalPlaces, decimalPoint, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix);
        }

        internal virtual void AddRangeCore(string pattern,
            int decimalPlaces, char decimalPoint,
            string positivePrefix, string positiveSuffix,
            string negativePrefix, string negativeSuffix)
        {
            // The sign strings, decimal places and decimal point are passed to
            // TimeSpanFieldsBuilder unchanged; this class does not check them.
            base.AddRange(TimeSpanFieldsBuilder.BuildFields(pattern,
                decimalPlaces, decimalPoint,
                positivePrefix, positiveSuffix,
                negativePrefix, negativeSuffix));
        }
        #endregion

        #region プロテクテッドメソッド

        /// <summary>
        /// Runs after the base removal has finished, so the list already lacks the removed item.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);

            // Only TimeSpanInputField items are counted; other fields in the list do not affect
            // the check.
            List<TimeSpanInputField> results = this.FindAll<TimeSpanInputField>();
            // Example: with an hour field and a decimal field, removing the hour field leaves only
            // the decimal field, which is then removed too. If that nested Remove reaches this
            // method again, no input field is left and nothing more happens.
            if (results.Count == 1 && results[0].GetType() == typeof(TimeSpanDecimalField))
                this.Remove(results[0]);
        }

        protected override void OnValidateNewItems(object oldItem, object[] newItems)
        {
            base.OnValidateNewItems(oldItem, newItems);

            // The base validation runs first, then the type rules.
            this.ValidateNewItemsType(oldItem, newItems);
        }

        #endregion

        #region Internal Method
        internal virtual void ValidateNewItemsType(object oldItem, object[] newItems)
        {
            List<Type> addingTypes = new List<Type>();
            for (int i = 0; i < newItems.Length; i++)
            {
                // New items that are not TimeSpanInputField are not collected and pass without
                // checks.
                if (newItems[i] is TimeSpanInputField)
                    addingTypes.Add(newItems[i].GetType());
            }

            if (addingTypes.Count <= 0)
                return;

            // 未変更のFieldsと変更分のFieldのTypeが重複していないか確認
            List<Type> tempTypes = new List<Type>();
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                TimeSpanInputField field = this.InnerList[i] as TimeSpanInputField;
                // The item being replaced is left out by reference, so replacing a field with one
                // of the same type is allowed.
                if (field != null && field != oldItem)
                    tempTypes.Add(field.GetType());
            }

            // Each new type is checked against, then added to, tempTypes, so duplicates within one
            // batch throw too. Afterwards tempTypes holds every input type the collection would
            // have: adding a decimal field to an empty collection leaves one type and throws,
            // while adding it next to an hour field leaves two and passes.
            for (int i = 0; i < addingTypes.Count; i++)
            {
                Type field = addingTypes[i];
                if (tempTypes.Contains(field))
                    throw new InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", field.Name));
                else
                    tempTypes.Add(field);
            }

            // 変更の結果小数点フィールドのみになるならエラー
            if (tempTypes.Count == 1 && tempTypes[0] == typeof(TimeSpanDecimalField))
                throw new InvalidOperationException(SR.GetString("InvalidOperationException.CanNotAddTimeSpanDecimalField"));
        }

        #endregion
    }
}
