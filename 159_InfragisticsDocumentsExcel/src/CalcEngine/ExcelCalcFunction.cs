using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.CalcEngine
{
    /// <summary>
    /// A function a formula can call. The evaluator pushes the arguments on the number stack and
    /// calls <see cref="PerformEvaluation"/>, which checks their count and leaves the result there.
    /// </summary>
    public abstract class ExcelCalcFunction
    {
        public abstract string Name { get; }

        public abstract int MinArgs { get; }

        public abstract int MaxArgs { get; }

        protected abstract ExcelCalcValue Evaluate(ExcelCalcNumberStack numberStack, int argumentCount);

        /// <summary>True when an argument that is a region is handed over as the array of its values.</summary>
        public virtual bool CanParameterBeEnumerable(int parameterIndex)
        {
            return false;
        }

        protected internal virtual bool DoesParameterAllowIntermediateResultArray(int parameterIndex, bool isCreatedFromRegionReference)
        {
            return false;
        }

        internal void PerformEvaluationInternal(ExcelCalcNumberStack numberStack, int argumentCount)
        {
            this.PerformEvaluation(numberStack, argumentCount);
        }

        /// <summary>Pops the arguments, evaluates the function and pushes its result.</summary>
        internal void PerformEvaluation(ExcelCalcNumberStack numberStack, int argumentCount)
        {
            if (argumentCount < this.MinArgs || argumentCount > this.MaxArgs)
            {
                for (int i = 0; i < argumentCount; i++)
                    numberStack.Pop();

                numberStack.Push(new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value)));
                return;
            }

            int depth = numberStack.Count - argumentCount;
            ExcelCalcValue result;
            try
            {
                result = this.Evaluate(numberStack, argumentCount);
            }
            catch (UltraCalcErrorException e)
            {
                result = new ExcelCalcValue(e.Value);
            }
            catch (UltraCalcException)
            {
                result = new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
            }

            // A function that stopped early leaves arguments behind: they are not its result.
            while (numberStack.Count > depth)
                numberStack.Pop();

            numberStack.Push(result);
        }

        /// <summary>
        /// Pops the arguments, last first, into an array; arrays out of regions are expanded into
        /// their values when expandArrays is true.
        /// </summary>
        protected ExcelCalcValue[] GetArguments(ExcelCalcNumberStack numberStack, int argumentCount, bool expandArrays)
        {
            List<ExcelCalcValue> values = new List<ExcelCalcValue>();
            for (int i = 0; i < argumentCount; i++)
            {
                ExcelCalcValue value = numberStack.Pop();
                if (expandArrays && value.IsArray)
                {
                    ExcelCalcValue[] array = value.ToArray();
                    for (int j = array.Length - 1; j >= 0; j--)
                        values.Add(array[j]);
                }
                else
                {
                    values.Add(value);
                }
            }
            return values.ToArray();
        }

        /// <summary>
        /// Adds the single values of one value to the list: the cells of a referenced region row by
        /// row (leaving out hidden rows and columns when skipHiddenCells is set), the items of an
        /// array when expandArrays is set, or the value itself. Empty cells are left out when
        /// skipEmptyValues is set.
        /// </summary>
        internal static void GetArguments(List<ExcelCalcValue> arguments, ExcelCalcValue value, bool skipEmptyValues, bool skipHiddenCells, bool expandArrays)
        {
            if (value.IsReference)
            {
                FormulaUtilities.CalcEngine.IExcelCalcReference reference = value.ToReference();
                FormulaUtilities.CalcEngine.RegionCalcReferenceBase regionReference = reference as FormulaUtilities.CalcEngine.RegionCalcReferenceBase;
                if (regionReference != null && regionReference.Region != null && regionReference.Region.Worksheet != null)
                {
                    WorksheetRegion region = regionReference.Region;
                    Worksheet worksheet = region.Worksheet;
                    for (int rowIndex = region.FirstRow; rowIndex <= region.LastRow; rowIndex++)
                    {
                        WorksheetRow row = worksheet.Rows.GetIfCreated(rowIndex);
                        if (skipHiddenCells && row != null && row.Hidden)
                            continue;

                        for (int columnIndex = region.FirstColumn; columnIndex <= region.LastColumn; columnIndex++)
                        {
                            if (skipHiddenCells && worksheet.GetColumnBlock((short)columnIndex).Hidden)
                                continue;

                            object cellValue = row != null ? row.GetCellValue(columnIndex) : null;
                            if (cellValue == null && skipEmptyValues)
                                continue;

                            arguments.Add(CalcUtilities.CreateExcelCalcValue(cellValue));
                        }
                    }
                    return;
                }

                GetArguments(arguments, reference.Value, skipEmptyValues, skipHiddenCells, expandArrays);
                return;
            }

            if (expandArrays && value.IsArray)
            {
                foreach (ExcelCalcValue item in value.ToArray())
                {
                    if (skipEmptyValues && item.IsNull)
                        continue;

                    arguments.Add(item);
                }
                return;
            }

            if (skipEmptyValues && value.IsNull)
                return;

            arguments.Add(value);
        }

        /// <summary>Fills the list with the arguments in the order they were written.</summary>
        protected void GetArgumentsInOrder(List<ExcelCalcValue> arguments, ExcelCalcNumberStack numberStack, int argumentCount, bool expandArrays)
        {
            ExcelCalcValue[] values = this.GetArguments(numberStack, argumentCount, expandArrays);
            Array.Reverse(values);
            arguments.AddRange(values);
        }

        /// <summary>
        /// Pops the arguments into a list of numbers in written order. Text and booleans inside arrays
        /// are left out when skipStrings and skipBooleans are set; text given directly must read as a
        /// number. On an error the error is pushed back and false is returned.
        /// </summary>
        internal static bool PopArrayList(ExcelCalcNumberStack numberStack, int argumentCount, List<double> values, bool skipStrings, bool skipBooleans)
        {
            ExcelCalcValue[] arguments = new ExcelCalcValue[argumentCount];
            for (int i = argumentCount - 1; i >= 0; i--)
                arguments[i] = numberStack.Pop();

            foreach (ExcelCalcValue argument in arguments)
            {
                if (argument.IsArray)
                {
                    foreach (ExcelCalcValue item in argument.ToArray())
                    {
                        if (item.IsError)
                        {
                            numberStack.Push(item);
                            return false;
                        }
                        if (item.IsNull || (skipStrings && item.IsString) || (skipBooleans && item.IsBoolean))
                            continue;

                        double number;
                        if (item.ToDouble(out number))
                            values.Add(number);
                    }
                    continue;
                }

                if (argument.IsError)
                {
                    numberStack.Push(argument);
                    return false;
                }

                double value;
                if (!argument.ToDouble(out value))
                {
                    numberStack.Push(new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value)));
                    return false;
                }
                values.Add(value);
            }
            return true;
        }

        internal static Workbook GetWorkbook(ExcelCalcNumberStack numberStack)
        {
            return numberStack.Workbook;
        }
    }

    /// <summary>A function the library itself provides.</summary>
    internal abstract class BuiltInFunctionBase : ExcelCalcFunction
    {
    }
}
