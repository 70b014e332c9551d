/*
 * Wraps a cell value and its extra arguments into a VisualizationData object so a visualizer can
 * render the cell, and supplies cell data types that report text, numbers or an opaque custom
 * value to the engine. VisualFunction.EvaluateCore is the entry point: an override of Evaluate may
 * write the result itself, otherwise argument 0 becomes the main value and later arguments become
 * parameters. An error left pending in the evaluation context is moved into the value being built
 * and then cleared, so it is consumed once. VisualizationData exposes the parameters as its own
 * read-only list and, on Dispose, releases a disposable custom main value.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class VisualFunction : Function
    {
        /// <summary>
        /// Copied onto any VisualizationData an Evaluate override returns, and passed to each
        /// VisualizationData that EvaluateCore builds.
        /// </summary>
        internal IFunctionVisualizer Visualizer;
        /// <summary>
        /// The registered name is upper-cased and, unless appendPrefix is false, prefixed with
        /// "VF.", so "bar" becomes "VF.BAR"; CompNameSpace is always added to the given attributes.
        /// </summary>
        public VisualFunction(string visualizerName, int minArgs, int maxArgs, FunctionAttributes attributes, IFunctionVisualizer visualizer, bool appendPrefix = true)
            : base(appendPrefix ? "VF." + visualizerName.ToUpperInvariant() : visualizerName.ToUpperInvariant(), minArgs, maxArgs, attributes | FunctionAttributes.CompNameSpace)
        {
            Visualizer = visualizer;
        }
        /// <summary>
        /// Override hook: returning true means the result has already been written and the default
        /// wrapping into VisualizationData is skipped.
        /// </summary>
        protected internal virtual bool Evaluate(IArguments arguments, IValue result) => false;
        /// <summary>
        /// Writes argument 0 into result, resolving cached or other non-primitive values into their
        /// primitive form.
        /// </summary>
        protected virtual void EvaluateCellValue(IArguments arguments, IValue result)
        {
            var evaluationContext = ((EvaluationContext)arguments.EvaluationContext);
            var argVal = (Value)arguments[0];
            // A pending context error takes the place of the value and is reset so it does not
            // carry over to the next argument.
            if (evaluationContext._calcError != CalcError.None)
            {
                result.SetValue(evaluationContext._calcError);
                evaluationContext._calcError = CalcError.None;
                return;
            }
            var res = (Value)result;
            res.SetValue(evaluationContext, argVal);
            // Value types ordered at or after CachedObject are non-primitive and are read out into
            // a plain value here.
            if ((int)res._valueType >= (int)ValueType.CachedObject)
            {
                res.ReadValueFromNonPrimitive(evaluationContext, true);
            }


        }
        internal override void EvaluateCore(Arguments a, Value b)
        {
            if (IsAttached)
            {
                if (Evaluate(a, b))
                {
                    // Only a custom value holding VisualizationData gets this function's
                    // visualizer; any other result is left as the override wrote it.
                    if (b._valueType == ValueType.CustomValue)
                    {

                        if (b._obj is VisualizationData visualizationData)
                        {
                            visualizationData.DataVisualizer = Visualizer;
                        }
                    }
                }
                else
                {
                    var context = a.EvaluationContext;
                    // Argument 0 is the cell value, so a call with three arguments yields two
                    // parameters.
                    var paramsCount = a.Count - 1;
                    // With no arguments the result is filled directly by EvaluateCellValue,
                    // without a VisualizationData wrapper.
                    if (paramsCount < 0)
                    {
                        EvaluateCellValue(a, b);
                        return;
                    }
                    var value = new Value();
                    EvaluateCellValue(a, value);
                    // An error set in the context while reading the main value becomes the whole
                    // result instead of a VisualizationData, and is cleared.
                    if (context.Error != CalcError.None)
                    {
                        b.SetValue(context.Error);
                        context.Error = CalcError.None;
                        return;
                    }
                    Value[] paramValues;
                    // Visualizers marked INotSupportedParams get null for the parameters, not an
                    // empty array. The argument at index 0 is the cell value and is not collected
                    // as a parameter.
                    if (Visualizer is INotSupportedParams)
                    {
                        paramValues = null;
                    }
                    else
                    {
                        paramValues = new Value[paramsCount];
                        for (int i = 0; i < paramsCount; i++)
                        {
                            // Parameter i comes from argument i + 1; a pending context error
                            // replaces just that parameter rather than failing the call, and is
                            // then cleared.
                            var param = a.GetArgument(i + 1);
                            var paramValue = new Value();
                            if (context._calcError != CalcError.None)
                            {
                                paramValue.SetValue(context._calcError);
                                context._calcError = CalcError.None;
                            }
                            else
                            {
                                paramValue.SetValue(context, param);
                            }
                            paramValues[i] = paramValue;
                        }
                    }
                    // The result carries the cell value, the parameters and the visualizer
                    // together as one custom value.
                    var visualizationData = new VisualizationData(Visualizer, value, paramValues);
                    b.SetCustomValue(visualizationData);

                }
            }
            else
            {
                // A function that is not attached reports NotAvailable instead of producing a
                // value.
                a.EvaluationContext.Error = CalcError.NotAvailable;
            }
        }

        /// <summary>
        /// Sizes the array result as the largest height and the largest width over all arguments
        /// not marked as array parameters, starting from 1 by 1; for example, a 3x1 and a 1x4
        /// argument give 3 rows by 4 columns. It never reports failure.
        /// </summary>
        protected internal override bool CalculateFormulaArrayDimensions(IArguments arguments, out int rowCount, out int columnCount)
        {
            rowCount = columnCount = 1;
            var cnt = arguments.Count;
            if (cnt != 0)
            {
                var evaluationContext = (IEvaluationContext)arguments.EvaluationContext;
                for (int i = 0; i < cnt; ++i)
                {
                    if (!IsArrayParameter(i))
                    {
                        int currentHeight, currentWidth;
                        GetFormulaArrayDimensions(evaluationContext, arguments[i], out currentHeight, out currentWidth);
                        if (rowCount < currentHeight) rowCount = currentHeight;
                        if (columnCount < currentWidth) columnCount = currentWidth;
                    }
                }
            }
            return true;
        }
    }

}

namespace GrapeCity.CalcEngine
{
    public sealed class VisualizationData : IReadOnlyList<IValue>, IDisposable, IIndirectCellValue
    {
        internal IFunctionVisualizer DataVisualizer;
        internal Value MainValue;
        private Value[] _parameters;

        /// <summary>
        /// Stores the values as given; EvaluateCore passes null parameters for visualizers marked
        /// INotSupportedParams.
        /// </summary>
        internal VisualizationData(IFunctionVisualizer visualizer, Value value, params Value[] parameters)
        {
            DataVisualizer = visualizer;
            MainValue = value;
            _parameters = parameters;
        }
        /// <summary>
        /// Builds data from outside the engine: the object becomes the main value and each of the
        /// parameterCount slots starts as a fresh empty Value.
        /// </summary>
        public VisualizationData(object value, int parameterCount = 0)
        {
            MainValue = new Value();
            MainValue.SetValue(value, true);
            // Zero parameters share one empty array instead of allocating a new one.
            if (parameterCount == 0)
            {
                _parameters = EmptyArray<Value>.Instance;
            }
            else
            {
                var parameters = new Value[parameterCount];
                for (int i = 0; i < parameterCount; i++)
                {
                    parameters[i] = new Value();
                }
                _parameters = parameters;
            }
        }
        /// <summary>
        /// Parameters returns this object, so the indexer, Count and enumerators below all read
        /// _parameters.
        /// </summary>
        public IReadOnlyList<IValue> Parameters => this;
        IValue IReadOnlyList<IValue>.this[int index] => _parameters[index];

        public IValue Value => MainValue;

        int IReadOnlyCollection<IValue>.Count => _parameters.Length;

        IEnumerator<IValue> IEnumerable<IValue>.GetEnumerator()
        {
            var parameters = _parameters;
            for (int i = 0; i < parameters.Length; i++)
            {
                yield return parameters[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _parameters.GetEnumerator();

        /// <summary>
        /// Converts to empty text rather than describing the main value.
        /// </summary>
        public override string ToString() => "";
        #region IDisposable

        private bool _isDisposed = false;
        /// <summary>
        /// The body runs once; later calls do nothing because _isDisposed is already set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Dispose other resources
                    var v = MainValue;
                    if (v != null)
                    {
                        // Only a main value of custom type whose object implements IDisposable is
                        // disposed.
                        if (v._valueType == ValueType.CustomValue)
                        {
                            if (v._obj is IDisposable disposable)
                            {
                                disposable.Dispose();
                            }
                        }

                        // After disposal MainValue is null, so Value and
                        // IIndirectCellValue.GetValue see null.
                        MainValue = null;
                    }
                }
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region IIndirectCellValue
        /// <summary>
        /// Lets the engine read the cell as its main value, so the visualization wrapper stays out
        /// of calculations.
        /// </summary>
        void IIndirectCellValue.GetValue(IPrimitiveValue value)
        {
            ((PrimitiveValue)value).SetValue(MainValue);
        }
        #endregion
    }
}
namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Represents the base class for any data in CellRange and ExtendedCellRange. 
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public abstract class GenericCellData<T> : IReadonlyPrimitiveValue, ICellValue
    {
        T _value;

        private protected GenericCellData(T value)
        {
            Value = value;
        }

        public T Value
        {
            get
            {
                return _value;
            }
            private set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Base behaviour for every getter: report a custom value, return a default (MinValue,
        /// false, NaN or null) and, when checkArray is set and a context is given, flag OutOfValue.
        /// </summary>
        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => PrimitiveValueType.CustomValue;
        DateTime IReadonlyPrimitiveValue.GetDate(IEvaluationContext context, bool checkArray) { if (checkArray && context != null) context.Error = CalcError.OutOfValue; return DateTime.MinValue; }

        /// <summary>
        /// Reports OutOfValue regardless of the context passed.
        /// </summary>
        CalcError IReadonlyPrimitiveValue.GetError(IEvaluationContext context) { return CalcError.OutOfValue; }

        bool IReadonlyPrimitiveValue.GetLogical(IEvaluationContext context, bool checkArray) { if (checkArray && context != null) context.Error = CalcError.OutOfValue; return false; }

        double IReadonlyPrimitiveValue.GetNumber(IEvaluationContext context, bool checkArray) { if (checkArray && context != null) context.Error = CalcError.OutOfValue; return double.NaN; }

        object IReadonlyPrimitiveValue.GetObject(IEvaluationContext context, bool checkArray) { if (checkArray && context != null) context.Error = CalcError.OutOfValue; return null; }

        string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool checkArray) { if (checkArray && context != null) context.Error = CalcError.OutOfValue; return null; }

        TimeSpan IReadonlyPrimitiveValue.GetTime(IEvaluationContext context, bool checkArray) { if (checkArray && context != null) context.Error = CalcError.OutOfValue; return TimeSpan.MinValue; }


        public override string ToString() => "";
    }

    /// <summary>
    /// Represents a text data in CellRange and ExtendedCellRange. 
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class TextCellData : GenericCellData<string>, IReadonlyPrimitiveValue
    {
        /// <summary>
        /// Re-implements IReadonlyPrimitiveValue so its ValueType and GetText replace the base
        /// ones; the other getters still come from GenericCellData.
        /// </summary>
        public TextCellData(string value) : base(value) { }

        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => PrimitiveValueType.ConcreteText;

        /// <summary>
        /// Returns the text without setting any context error, whatever checkArray is.
        /// </summary>
        string IReadonlyPrimitiveValue.GetText(IEvaluationContext context, bool checkArray) { return Value; }
    }

    /// <summary>
    /// Represents a number data in CellRange and ExtendedCellRange. 
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class NumberCellData : GenericCellData<double>, IReadonlyPrimitiveValue
    {
        /// <summary>
        /// Same pattern as TextCellData: only ValueType and GetNumber are replaced, so asking this
        /// data for text still yields null.
        /// </summary>
        public NumberCellData(double value) : base(value) { }

        PrimitiveValueType IReadonlyPrimitiveValue.ValueType => PrimitiveValueType.Number;

        double IReadonlyPrimitiveValue.GetNumber(IEvaluationContext context, bool checkArray) { return Value; }
    }
}
#pragma warning restore CS1591
