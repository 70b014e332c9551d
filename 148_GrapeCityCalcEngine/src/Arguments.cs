/*
 * Gives a function a view of its arguments, which are a run of consecutive values on the
 * evaluation context's value stack, from _firstValueIndex for Count entries. Reading an argument
 * returns either the stack value itself or, for array-like values, a separate Value built from it.
 * A function may also reserve one block of shared scratch values on the same stack.
 * AllocSharedValue reserves and resets it; it returns -1 if a block is already held, until
 * DeallocSharedValue frees the block.
 */
namespace GrapeCity.CalcEngine
{
    internal class Arguments : IArguments
    {
        /// <summary>
        /// Stack position of argument 0. Argument i lives at _firstValueIndex + i.
        /// </summary>
        internal int _firstValueIndex;
        private int _count;
        internal int _sharedIndex;
        /// <summary>
        /// Size of the shared scratch block; 0 means none is held. _sharedIndex keeps the block's
        /// start once one has been reserved, and starts at -1.
        /// </summary>
        internal int _sharedCount;

        public Arguments(EvaluationContext context, int startIndex, int count)
        {
            _sharedIndex = -1;
            _sharedCount = 0;

            this.EvaluationContext = context;

            _firstValueIndex = startIndex;
            _count = count;

            // Adjustable references among the arguments are turned into plain references in place
            // on the context's stack, so the function being called sees only Reference values.
            int end = startIndex + count;
            for (; startIndex < end; startIndex++)
            {
                Value val = context.GetValue(startIndex);
                if (val._valueType == ValueType.AdjustableReference)
                    val._valueType = ValueType.Reference;
            }
        }

        public int SharedValueIndex => _sharedIndex;

        /// <summary>
        /// Reserves count values on the context stack and resets each one, returning the first
        /// index. While a block is held, further calls return -1 and reserve nothing.
        /// </summary>
        public int AllocSharedValue(int count)
        {
            if (_sharedCount == 0)
            {
                EvaluationContext context = this.EvaluationContext;
                int index = context.AllocValue(_sharedCount = count);
                int end = index + count;
                for (int i = index; i < end; i++)
                    context.GetValue(i).Reset();

                return _sharedIndex = index;
            }

            return -1;
        }

        /// <summary>
        /// Frees the shared block's stack values, if one is held, and allows a new block to be
        /// reserved.
        /// </summary>
        public void DeallocSharedValue()
        {
            if (_sharedCount > 0)
            {
                this.EvaluationContext.DeallocValue(_sharedCount);
                _sharedCount = 0;
            }
        }

        IEvaluationContext IArguments.EvaluationContext => this.EvaluationContext;

        public EvaluationContext EvaluationContext { get; }

        public IValue this[int index] => this.GetArgument(index);

        /// <summary>
        /// An index at or past Count gives Value.Empty instead of reading beyond the arguments.
        /// </summary>
        internal Value GetArgument(int index)
        {
            if (index >= _count)
                return Value.Empty;

            Value argument = this.EvaluationContext.GetValue(index + _firstValueIndex);
            switch (argument._valueType)
            {
                case ValueType.ValuesArray:
                case ValueType.SingleCells:
                case ValueType.SingleCellsRebuild:

                    // Values-array and single-cells argument values are copied into a new Value
                    // built from the stack entry, along with the single-cells flag. Other kinds
                    // return the stack entry itself, so changing them changes the stack.
                    Value evaluated = new Value();
                    evaluated.IsSingleCellsEvaluating = argument.IsSingleCellsEvaluating;
                    evaluated.SetValue(this.EvaluationContext, argument);
                    return evaluated;

                default: return argument;
            }
        }

        /// <summary>
        /// Copies one element of an array argument into result. If the argument is not a values
        /// array, result is reset instead.
        /// </summary>
        public void GetArrayValue(int index, int row, int column, IPrimitiveValue result)
        {
            Value value = this.EvaluationContext.GetValue(index + _firstValueIndex);
            if (value._valueType != ValueType.ValuesArray)
            {
                result.Reset();
                return;
            }

            ((PrimitiveValue)result).SetValue(ref value.GetValuesArray().GetArrayItemRef(row, column));
        }

        /// <exclude/>
        public int Count => _count;
    }
}
