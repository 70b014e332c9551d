/*
 * Holds the evaluation state for pivot calculated fields and calculated items as a stack of frames
 * in _calculatedItemDatas. Each Enter call pushes the current values and replaces them, and the
 * matching Exit call pops the top frame and restores them. Calculated-field frames and
 * calculated-item frames share the one stack, and each Exit restores only its own kind's values
 * from the top frame, so calls must pair in strict last-in-first-out order with matching kinds.
 * Expressions read the current frame through the properties and call IsCalculating to detect
 * reference cycles. The arithmetic overrides give a special result when both operands are empty.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.PivotTables.CalcEngine
{
    internal sealed class PivotTableEvaluationContext : EvaluationContext
    {
        private PivotCacheDefinition _pivotCache;
        /// <summary>
        /// Current intersected index array; only the first _intersectedCount entries are valid.
        /// </summary>
        private int[] _intersectedIndexes;
        private int _intersectedCount;
        private int _calculatingFieldIndex;
        private int _dataField;
        private ConsolidationFunction _function;

        private PivotCacheDefinition.CalculatedItemData _calculatedItemData;

        /// <summary>
        /// Saved frames; _size marks the top of the stack.
        /// </summary>
        private DynamicArray<ContextData> _calculatedItemDatas;

        private PivotCacheDefinition.ICalculatedFieldCalculationContext _calculatedFieldCalculationContext;

        /// <summary>
        /// Secondary calculated-item data, saved and restored along with each calculated-item
        /// frame.
        /// </summary>
        internal PivotCacheDefinition.CalculatedItemData CalculatedItemData2;

        internal PivotTableEvaluationContext(PivotCacheDefinition pivotCache)
            : base(null, GrapeCity.Spreadsheet.Localization.LanguagePackage.English)
        {
            _pivotCache = pivotCache;
            // The frame stack starts empty.
            _calculatedItemDatas = new DynamicArray<ContextData>(0);
        }

        internal int CalculatingFieldIndex { get { return _calculatingFieldIndex; } }

        internal PivotCacheDefinition.ICalculatedFieldCalculationContext CalculatedFieldCalculationContext => _calculatedFieldCalculationContext;

        internal void EnterCalculatedFieldContext(int calculatedFieldIndex, int[] intersectedIndexes, int intersectedCount, PivotCacheDefinition.ICalculatedFieldCalculationContext calculatedFieldCalculationContext = null)
        {
            // Pushed with the field-frame constructor, whose item members are zero or null; they
            // are never restored by ExitCalculatedFieldContext.
            _calculatedItemDatas.Add(new ContextData(_calculatingFieldIndex, _intersectedIndexes, _intersectedCount, _calculatedFieldCalculationContext));
            _calculatingFieldIndex = calculatedFieldIndex;
            _intersectedIndexes = intersectedIndexes;
            _intersectedCount = intersectedCount;
            _calculatedFieldCalculationContext = calculatedFieldCalculationContext;
        }

        internal void ExitCalculatedFieldContext()
        {
            // On an empty stack this does nothing, so an extra Exit call goes unnoticed.
            var index = _calculatedItemDatas._size - 1;
            if (index >= 0)
            {
                // Read by ref straight from the backing array; decrementing _size pops the frame
                // without clearing the slot.
                ref var data = ref _calculatedItemDatas._innerArray[index];
                _calculatingFieldIndex = data.CalculatingFieldIndex;
                _intersectedIndexes = data.IntersectedIndexes;
                _intersectedCount = data.IntersectedCount;
                _calculatedFieldCalculationContext = data.CalculatedFieldCalculationContext;
                _calculatedItemDatas._size--;
            }
        }

        internal void EnterCalculatedItemContext(int pivotDataField, ConsolidationFunction function, PivotCacheDefinition.CalculatedItemData calculatedItemData, PivotCacheDefinition.CalculatedItemData calculatedItemData2)
        {
            // Saves and replaces all four item values: data field, function, item data and
            // secondary data.
            _calculatedItemDatas.Add(new ContextData(_dataField, _function, _calculatedItemData, CalculatedItemData2));
            _dataField = pivotDataField;
            _function = function;
            _calculatedItemData = calculatedItemData;
            CalculatedItemData2 = calculatedItemData2; //range data
        }

        internal bool IsCalculating(PivotCacheDefinition.CalculatedItemData calculatedItemData)
        {
            // Scans saved frames from top to bottom, skipping field frames whose Data is null; the
            // current _calculatedItemData is not checked, only saved frames.
            for (int i = _calculatedItemDatas._size - 1; i >= 0; i--)
            {
                ref var data = ref _calculatedItemDatas._innerArray[i];
                var c = data.Data;
                if (c != null)
                {
                    if (c.CalculatedField == calculatedItemData.CalculatedField && c.ItemIndex == calculatedItemData.ItemIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the current data field and function and swaps only the item data.
        /// </summary>
        internal void EnterCalculatedItemContext(PivotCacheDefinition.CalculatedItemData calculatedItemData, PivotCacheDefinition.CalculatedItemData calculatedItemData2)
        {
            _calculatedItemDatas.Add(new ContextData(_dataField, _function, _calculatedItemData, CalculatedItemData2));
            _calculatedItemData = calculatedItemData;
            CalculatedItemData2 = calculatedItemData2; //range data
        }

        /// <summary>
        /// Changes the current item data object in place instead of replacing it, so
        /// _calculatedItemData must be non-null here.
        /// </summary>
        internal void EnterCalculatedItemContext(PivotCacheDefinition.ICalculatedItemOwner owner, PivotCacheField baseField, int cacheItemIndex)
        {
            _calculatedItemDatas.Add(new ContextData(_dataField, _function, _calculatedItemData, CalculatedItemData2));
            _calculatedItemData.CalculatedItemParent = owner;
            _calculatedItemData.CalculatedField = baseField;
            _calculatedItemData.ItemIndex = cacheItemIndex;
        }

        internal void ExitCalculatedItemContext()
        {
            var index = _calculatedItemDatas._size - 1;
            if (index >= 0)
            {
                ref var data = ref _calculatedItemDatas._innerArray[index];
                _dataField = data.DataField;
                _function = data.Function;
                _calculatedItemData = data.Data;
                CalculatedItemData2 = data.Data2;
                _calculatedItemDatas._size--;
            }
        }


        /// <summary>
        /// Two empty operands give an empty result rather than 0; when only one is empty, the base
        /// engine handles it.
        /// </summary>
        internal override void Add(Value operand1, Value operand2, ref CellValue result)
        {
            if (operand1._valueType == ValueType.None && operand2._valueType == ValueType.None) { result.Reset(); return; }
            base.Add(operand1, operand2, ref result);
        }

        internal override void Subtract(Value operand1, Value operand2, ref CellValue result)
        {
            if (operand1._valueType == ValueType.None && operand2._valueType == ValueType.None) { result.Reset(); return; }
            base.Subtract(operand1, operand2, ref result);
        }

        internal override void Multiply(Value operand1, Value operand2, ref CellValue result)
        {
            if (operand1._valueType == ValueType.None && operand2._valueType == ValueType.None) { result.Reset(); return; }
            base.Multiply(operand1, operand2, ref result);
        }

        internal override void Divide(Value operand1, Value operand2, ref CellValue result)
        {
            // Two empty operands give #DIV/0!.
            if (operand1._valueType == ValueType.None && operand2._valueType == ValueType.None) { result.SetValue(CalcError.Div0); return; }
            base.Divide(operand1, operand2, ref result);
        }

        internal PivotCacheDefinition PivotCache => _pivotCache;
        internal int[] IntersectedIndexes => _intersectedIndexes;
        internal int IntersectedCount => _intersectedCount;

        internal PivotCacheDefinition.CalculatedItemData CalculatedItemData => _calculatedItemData;

        internal int CacheDataFieldIndex => _dataField;
        internal ConsolidationFunction Function => _function;

        /// <summary>
        /// One frame type serves both kinds of Enter; each constructor fills its own kind's members
        /// and zeroes the rest.
        /// </summary>
        internal struct ContextData
        {
            public int DataField;
            public ConsolidationFunction Function;
            public PivotCacheDefinition.CalculatedItemData Data;
            public PivotCacheDefinition.CalculatedItemData Data2;

            public int[] IntersectedIndexes;
            public int IntersectedCount;

            public int CalculatingFieldIndex;
            public PivotCacheDefinition.ICalculatedFieldCalculationContext CalculatedFieldCalculationContext;

            public ContextData(int dataField, ConsolidationFunction function,
                PivotCacheDefinition.CalculatedItemData calculatedItemData,
                PivotCacheDefinition.CalculatedItemData calculatedItemData2)
            {
                IntersectedIndexes = null;
                IntersectedCount = 0;
                CalculatingFieldIndex = 0;
                CalculatedFieldCalculationContext = null;
                DataField = dataField;
                Function = function;
                Data = calculatedItemData;
                Data2 = calculatedItemData2;
            }

            public ContextData(int calculatedFieldIndex, int[] intersectedIndexes, int intersectedCount, PivotCacheDefinition.ICalculatedFieldCalculationContext calculatedFieldCalculationContext)
            {
                DataField = 0;
                Function = ConsolidationFunction.None;
                Data = null;
                Data2 = null;
                CalculatingFieldIndex = calculatedFieldIndex;
                IntersectedIndexes = intersectedIndexes;
                IntersectedCount = intersectedCount;
                CalculatedFieldCalculationContext = calculatedFieldCalculationContext;
            }
        }

    }
}
