using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.CalcEngine
{
    /// <summary>Which argument values a list-taking function counts.</summary>
    [Flags]
    internal enum CalcArgumentFlags
    {
        /// <summary>Numbers count; text and booleans inside regions are skipped.</summary>
        Normal = 0,
    }

    /// <summary>Shared argument handling and statistics of the built-in functions.</summary>
    internal static class CalcFunctionUtilities
    {
        [ThreadStatic]
        private static Stack<List<ExcelCalcValue>> valueListCache;

        internal static ExcelCalcValue CalculateOneNumber(ExcelCalcNumberStack numberStack, bool allowBooleans, Func<double, ExcelCalcValue> calculate)
        {
            double[] numbers;
            ExcelCalcValue error = PopNumbers(numberStack, 1, allowBooleans, out numbers);
            return error ?? calculate(numbers[0]);
        }

        internal static ExcelCalcValue CalculateTwoNumbers(ExcelCalcNumberStack numberStack, bool allowBooleans, Func<double, double, ExcelCalcValue> calculate)
        {
            double[] numbers;
            ExcelCalcValue error = PopNumbers(numberStack, 2, allowBooleans, out numbers);
            return error ?? calculate(numbers[0], numbers[1]);
        }

        internal static ExcelCalcValue CalculateThreeNumbers(ExcelCalcNumberStack numberStack, bool allowBooleans, Func<double, double, double, ExcelCalcValue> calculate)
        {
            double[] numbers;
            ExcelCalcValue error = PopNumbers(numberStack, 3, allowBooleans, out numbers);
            return error ?? calculate(numbers[0], numbers[1], numbers[2]);
        }

        /// <summary>Collects the numbers of all arguments, regions flattened, and hands them to calculate.</summary>
        internal static ExcelCalcValue Calculate(ExcelCalcNumberStack numberStack, int argumentCount, CalcArgumentFlags flags, Func<List<double>, ExcelCalcValue> calculate)
        {
            List<double> values = new List<double>();
            if (!ExcelCalcFunction.PopArrayList(numberStack, argumentCount, values, true, true))
                return numberStack.Pop();

            return calculate(values);
        }

        // Pops count arguments into numbers in written order; the first error met, in that order, is returned.
        private static ExcelCalcValue PopNumbers(ExcelCalcNumberStack numberStack, int count, bool allowBooleans, out double[] numbers)
        {
            ExcelCalcValue[] arguments = new ExcelCalcValue[count];
            for (int i = count - 1; i >= 0; i--)
                arguments[i] = numberStack.Pop();

            numbers = new double[count];
            for (int i = 0; i < count; i++)
            {
                ExcelCalcValue argument = arguments[i];
                if (argument.IsError)
                    return new ExcelCalcValue(argument.ToErrorValue());

                if ((argument.IsBoolean && !allowBooleans) || argument.IsArray || !argument.ToDouble(out numbers[i]))
                    return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
            }
            return null;
        }

        internal static double Sum(List<double> values)
        {
            double sum = 0;
            foreach (double value in values)
                sum += value;
            return sum;
        }

        internal static double Mean(int count, double sum)
        {
            return sum / count;
        }

        internal static double DevSq(List<double> values)
        {
            return DevSq(values, Mean(values.Count, Sum(values)));
        }

        internal static double DevSq(List<double> values, double mean)
        {
            double sum = 0;
            foreach (double value in values)
                sum += (value - mean) * (value - mean);
            return sum;
        }

        internal static double Var(List<double> values, bool isSamplePopulation)
        {
            return DevSq(values) / (isSamplePopulation ? values.Count - 1 : values.Count);
        }

        internal static double StDev(double devSq, int count, bool isSamplePopulation)
        {
            return Math.Sqrt(devSq / (isSamplePopulation ? count - 1 : count));
        }

        internal static List<ExcelCalcValue> GetValueList(int capacity)
        {
            if (valueListCache != null && valueListCache.Count > 0)
                return valueListCache.Pop();

            return new List<ExcelCalcValue>(capacity);
        }

        internal static void CacheValueList(List<ExcelCalcValue> list)
        {
            list.Clear();
            if (valueListCache == null)
                valueListCache = new Stack<List<ExcelCalcValue>>();
            valueListCache.Push(list);
        }
    }
}
