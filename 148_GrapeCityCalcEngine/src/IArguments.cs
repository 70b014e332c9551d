/*
 * The argument list a function reads while it is evaluated: values by index, its evaluation
 * context, and element access into array arguments. It also holds a block of shared values
 * reserved by AllocSharedValue and released by DeallocSharedValue.
 */
namespace GrapeCity.CalcEngine
{
    public interface IArguments
    {
        IEvaluationContext EvaluationContext { get; }
        int Count { get; }
        IValue this[int index] { get; }
        /// <summary>
        /// Writes the element at row and column of argument index into the caller's result, rather
        /// than returning a new value.
        /// </summary>
        void GetArrayValue(int index, int row, int column, IPrimitiveValue result);
        int AllocSharedValue(int count);
        void DeallocSharedValue();
        int SharedValueIndex { get; }
    }
}
