/*
 * Evaluates a reference to one item of a pivot cache field inside a calculated-item formula,
 * giving the aggregate for that item within the cell being computed. EvaluateCore reads the
 * current frame from PivotTableEvaluationContext: the calculated item in progress, its owner, and
 * the index sets that describe the target cell. When the referenced item is itself a calculated
 * item, it pushes a frame, asks the cache for that item's value and pops the frame again.
 * Otherwise it intersects the referenced item's index set with the cell's and totals the data
 * field over that intersection. A negative item index, a missing index set or a reference cycle
 * yields #REF!.
 */
using System;
using GrapeCity.Spreadsheet.Localization;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.PivotTables.CalcEngine
{
    /// <summary>
    /// A leaf expression: it has no children, equality is by reference, and Clone returns the same
    /// instance.
    /// </summary>
    internal class PivotCalculatedItemExpression : Expression
    {
        private int _cacheFieldIndex;
        /// <summary>
        /// Holds a relative offset, a cache item index or an owner item index, depending on
        /// _isRelative and _isCacheItemIndex.
        /// </summary>
        private int _itemIndex;
        private bool _isCacheItemIndex;
        private bool _isRelative;
        private bool _showItemName;
        private bool _quote;

        /// <summary>
        /// Private; instances come from FromRelative or FromAbsolute.
        /// </summary>
        private PivotCalculatedItemExpression(int cacheFieldIndex, int itemIndex, bool isRelative, bool showItemName = false, bool quote = false)
            :base(ExpressionTypes.PivotCalculatedItemExpression, ExpressionFlags.PivotStructuredExpression)
        {
            _cacheFieldIndex = cacheFieldIndex;
            _itemIndex = itemIndex;
            _isRelative = isRelative;
            _showItemName = showItemName;
        }

        internal static PivotCalculatedItemExpression FromRelative(int cacheFieldIndex, int itemIndex, bool showItemName, bool quote)
        {
            return new PivotCalculatedItemExpression(cacheFieldIndex, itemIndex, true, showItemName, quote);
        }

        /// <summary>
        /// Also records whether _itemIndex is a cache item index, which is mapped to the owner's
        /// numbering at evaluation time.
        /// </summary>
        internal static PivotCalculatedItemExpression FromAbsolute(int cacheFieldIndex, int itemIndex, bool isCacheItemIndex, bool showItemName, bool quote)
        {
            var expression = new PivotCalculatedItemExpression(cacheFieldIndex, itemIndex, false, showItemName, quote);
            expression._isCacheItemIndex = isCacheItemIndex;
            return expression;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling = true)
        {
            // When the context already carries an error, nothing is evaluated and result is left
            // untouched.
            if (context.Error == CalcError.None)
            {
                var cxt = (PivotTableEvaluationContext)context;

                var cache = cxt.PivotCache;
                var baseOwner = cxt.CalculatedItemData.CalculatedItemParent;

                // A relative offset of -1 while computing item 3 gives item 2; a cache item index
                // goes through GetItemIndexFromCacheItemIndex; other absolute indexes are used as
                // they are.
                int itemIndex = _isRelative ? cxt.CalculatedItemData.ItemIndex + _itemIndex : _isCacheItemIndex ? baseOwner.GetItemIndexFromCacheItemIndex(_itemIndex) : _itemIndex;


                // For example, a relative offset of -1 while computing item 0 gives -1, which
                // becomes #REF!.
                if (itemIndex < 0) { result.SetValue(CalcError.Reference); context.Error = CalcError.Reference; return; }

                //計算フィールドアイテムを参照
                if (baseOwner != null && baseOwner.IsCalculatedItem(cache, itemIndex, true))
                {
                    //計算アイテムの場合は、計算アイテムの参照先（計算アイテムの計算に使っている別のアイテム）で計算する

                    var calcContext = cxt.CalculatedItemData.Clone();
                    // The clone points at the referenced item, marked as an original item with no
                    // calculated-item index.
                    calcContext.ItemIndex = itemIndex;
                    calcContext.IsOriginalItem = true;
                    calcContext.CalculatedItemIndex = -1;

                    //計算フィールドアイテムを参照
                    if (cxt.IsCalculating(calcContext))
                    {
                        // Cycle guard: if a saved frame already holds the same CalculatedField and
                        // ItemIndex, the reference loops back, so the result is #REF! and no
                        // recursion happens.
                        result.SetValue(CalcError.Reference);
                        context.Error = CalcError.Reference;
                        return;
                    }

                    //計算フィールドの集計値の再計算を行う場合、計算フィールドの計算アイテムの値を変更する
                    cxt.EnterCalculatedItemContext(calcContext, cxt.CalculatedItemData2); //計算フィールドへの参照の場合は計算アイテム情報の交差条件は保持しない

                    // Converts the owner's item index into the cache item index that
                    // GetCalculatedItemValue expects.
                    var itemCacheItemIndex =
                    (baseOwner == null || itemIndex < 0) ? itemIndex :
                      baseOwner.GetCacheItemIndex(itemIndex, true);

                    var findValue = cache.GetCalculatedItemValue(cxt.Function, cxt.CalculatedItemData.CalculatedField, itemCacheItemIndex,
                        baseOwner, -1, cxt.CalculatedItemData.IntersectIndexBitmap);

                    // An empty cached value counts as 0.
                    if (findValue.Type == PivotValueType.Empty)
                    {
                        PivotCacheFieldExpression.SetEvaluatedValue(cxt, new PivotValue(0d), result);
                    }
                    else
                    {
                        PivotCacheFieldExpression.SetEvaluatedValue(cxt, findValue, result);
                    }

                    // Pops the frame pushed above; any early return added between the push and
                    // this line would leave the context stack unbalanced.
                    cxt.ExitCalculatedItemContext();
                    return;

                }
                else
                {
                    //計算フィールドの計算アイテム以外のアイテムを参照

                    //参照されているフィールド及びアイテムの持つインデックスとの交差条件を取得する

                    DynamicArray<int> itemIndexes;


                    // Without an owner the index set stays the default, empty array.
                    if (baseOwner == null)
                    {
                        itemIndexes = default(DynamicArray<int>);
                    }
                    else if (baseOwner.TryGetIndexBitmap(cache, itemIndex, true, out itemIndexes))
                    {
                        // Narrows the referenced item's index set to the current item path.
                        var findItemPathIndexBitmap = cxt.CalculatedItemData.ItemPathIndexBitmap;
                        int[] intersectArray = ArrayHelper.Intersect(itemIndexes._innerArray, itemIndexes._size, findItemPathIndexBitmap._innerArray, findItemPathIndexBitmap._size, out int intersectCount);
                        itemIndexes = new DynamicArray<int>(intersectArray, intersectCount);
                    }
                    else
                    {
                        // An item with no index set cannot be located, so #REF! is returned.
                        result.SetValue(CalcError.Reference);
                        context.Error = CalcError.Reference;
                        return;
                    }

                    // When a parent calculated item is active, the value is computed through that
                    // parent with its path narrowed by this reference.
                    PivotCacheDefinition.CalculatedItemData calculatedItemData = cxt.CalculatedItemData.ParentCalculatedItemData;
                    if (calculatedItemData != null)
                    {
                        //計算アイテムの場合は参照先で計算する場合
                        var calculatedFieldIntersect = calculatedItemData.ItemPathIndexBitmap;
                        // An unset parent path takes these indexes directly; otherwise the two
                        // sets are intersected.
                        if (calculatedFieldIntersect._innerArray == null)
                        {
                            calculatedItemData.ItemPathIndexBitmap = itemIndexes;
                        }
                        else
                        {
                            int[] items = ArrayHelper.Intersect(itemIndexes._innerArray, itemIndexes._size, calculatedFieldIntersect._innerArray, calculatedFieldIntersect._size, out int intersectCount);
                            calculatedItemData.ItemPathIndexBitmap = new DynamicArray<int>(items, intersectCount);
                        }

                        cxt.EnterCalculatedItemContext(calculatedItemData, cxt.CalculatedItemData2);

                        var itemValue = cache.GetCalculatedItemValueCore(calculatedItemData, cxt.Function);

                        cxt.ExitCalculatedItemContext();

                        PivotCacheFieldExpression.SetEvaluatedValue(cxt, itemValue, result);

                        // Restores the parent's earlier path, so this reference's narrowing does
                        // not carry into later references in the same formula.
                        calculatedItemData.ItemPathIndexBitmap = calculatedFieldIntersect;

                        //この計算アイテム計算にて条件として使った
                        //itemIndexesは アイテム自身のインデックスと親の計算アイテム情報との交差だけなので、
                        // 先祖側の計算アイテムの条件は含まれていません。

                        //計算アイテムの計算時、先祖側の計算アイテムの情報と、この計算中に新たに追加した条件を交差演算して最終決定し、計算しています。

                    }
                    else
                    {
                        //通常のアイテムの場合

                        var groupCalrIntersectData2 = cxt.CalculatedItemData2;
                        if (groupCalrIntersectData2 != null)
                        {
                            //計算フィールドからの参照の場合
                            PivotCacheDefinition.ICalculatedItemOwner owner = groupCalrIntersectData2.CalculatedItemParent;
                            // The cross-reference path is taken only when the secondary item data
                            // points at a calculated item.
                            if (owner.IsCalculatedItem(cache, groupCalrIntersectData2.ItemIndex, groupCalrIntersectData2.IsOriginalItem))
                            {
                                //計算フィールドからの参照の場合
                                //計算アイテムを参照する場合は参照先のアイテム、それ以外の場合は計算アイテム定義されているアイテムそのものと計算をする

                                //対象セルを示す集計値計算を行い、返す、
                                //設定されている計算フィールドの計算式ではなく、計算フィールドの持つ計算アイテムの計算式で集計値を計算する

                                var targetItemIndex = cxt.CalculatedItemData2.ItemIndex;
                                var dataField = cxt.CacheDataFieldIndex;
                                var function = cxt.Function;
                                // The clone carries the narrowed index set as its intersection,
                                // and a full frame is pushed with no secondary item data.
                                var itemData = cxt.CalculatedItemData2.Clone();
                                itemData.IntersectIndexBitmap = itemIndexes;
                                cxt.EnterCalculatedItemContext(dataField, function, itemData, null);
                                var itemValue = cache.GetCalculatedItemValue(function, itemData.CalculatedField, targetItemIndex, owner, -1, itemIndexes);
                                PivotCacheFieldExpression.SetEvaluatedValue(cxt, itemValue, result);
                                cxt.ExitCalculatedItemContext();
                                return;
                            }
                        }

                        //対象セルを示す集計値計算を行い、返す
                        DynamicArray<int> targetCellIndexes = cxt.CalculatedItemData.IntersectIndexBitmap;
                        // Intersects the referenced item's indexes with the target cell's indexes.
                        int[] intercepItems = ArrayHelper.Intersect(itemIndexes._innerArray, itemIndexes._size, targetCellIndexes._innerArray, targetCellIndexes._size, out int intersectCount2);
                        // A non-null but empty intersection gives 0 without aggregating; a null
                        // array still goes to CalculateTotal.
                        if (intersectCount2 == 0 && intercepItems != null)
                        {
                            result.SetValue(0d);
                            return;
                        }
                        PivotValue calcValue = PivotTableHelper.CalculateTotal(cxt.PivotCache, cxt.CacheDataFieldIndex, cxt.Function, intercepItems, intersectCount2);
                        PivotCacheFieldExpression.SetEvaluatedValue(cxt, calcValue, result);
                    }
                }
            }
        }

        /// <summary>
        /// No sub-expressions, so GetExpression returns null and SetExpression ignores its input.
        /// </summary>
        protected internal override int ExpressionCount { get { return 0; } }
        public override bool Equals(Expression other)
        {
            return (object)other == (object)this;
        }
        protected internal override Expression Clone(GrapeCity.CalcEngine.FormulaEngine engine) { return this; }
        protected internal override Expression GetExpression(int index) { return null; }
        protected internal override void SetExpression(int index, Expression expression) { }
    }
}
