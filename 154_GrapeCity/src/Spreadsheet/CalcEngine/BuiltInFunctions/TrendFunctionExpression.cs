/*
 * Fits least-squares values to known y and returns the fitted y at new x points, in the manner of
 * the spreadsheet TREND(known_y, known_x, new_x, const) function. EvaluateCore and EvaluateRebuild
 * both go through EvaluateCoreInternal, which switches to single-cell evaluation, allocates a
 * scratch value for known y and calls EvaluateTrend. EvaluateTrend evaluates the arguments in
 * order, reusing result as scratch for known_x, new_x and const, checks their shapes and converts
 * them to double[,] with MmultFunctionExpression.InitializeArrays. It then picks
 * CalculateTrendwithMultiArray, one slope over equal-shaped grids, or
 * CalculateTrendwithSingleArray, normal equations for a y vector against several x variables; both
 * write an array into result.
 */
using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class TrendFunctionExpression : MultiArgumentsFunctionExpression
    {
        public TrendFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// No argument is reduced to a single cell, and IsAlwaysEvaluatedAsArrayFormula puts every
        /// argument in array-formula mode.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;

        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex) => true;

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// rebuild selects EvaluateRebuild instead of EvaluateCore for every argument evaluated
        /// below.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild) 
        {
            // The previous single-cell flag is restored after EvaluateTrend, and the scratch knowY
            // is released by the matching DeallocValue, which also runs after every early return
            // inside EvaluateTrend.
            bool isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();

            var knowY = context.AllocValue();
            EvaluateTrend(context, knowY, result, rebuild);

            context.DeallocValue();
            context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
        }

        private void EvaluateTrend(EvaluationContext context, Value knowY, Value result, bool rebuild)
        {
            if (rebuild)
            {
                _arguments[0].EvaluateRebuild(context, knowY);
            }
            else
            {
                // Known y is evaluated with spilling allowed into its own scratch value.
                _arguments[0].EvaluateCore(context, knowY, true);
            }

            int rowKnown, columnKnown;bool process2;
            // Arrays report their row and column counts; process2 records that known y is an array
            // with no pending error, which enables the shape check against known_x later. Any
            // other non-blank scalar counts as 1 × 1 without that check.
            switch (knowY._valueType)
            {
                case ValueType.Error:
                    context.Error = knowY._error;
                    return;
                case ValueType.Arguments:
                    context.Error = CalcError.NotAvailableValue;
                    return;
                case ValueType.ArrayConstants:
                case ValueType.AreaArray:
                case ValueType.SpilledArray:
                    rowKnown = knowY.GetRowCount(context, false);
                    columnKnown = knowY.GetColumnCount(context);
                    process2 = context._calcError == CalcError.None;
                    break;
                case ValueType.Blank:
                case ValueType.Reference:
                    context.Error = CalcError.NotApplicable;
                    return;
                default:
                    rowKnown = 1;
                    columnKnown = 1;
                    process2 = false;
                    break;
            }

            // flag is true when known_x was supplied.
            bool flag = _arguments.Length >= 2;
            int rowKnowX, columnKnowX;
            if (flag)
            {
                // The pending error is cleared while known_x is evaluated; if one was pending
                // before, it replaces any error raised here, otherwise the new one is kept.
                CalcError oldError = context._calcError;
                context._calcError = CalcError.None;
                if (rebuild)
                {
                    _arguments[1].EvaluateRebuild(context, result);
                }
                else
                {
                    _arguments[1].EvaluateCore(context, result, true);
                }
                if (oldError != CalcError.None)
                {
                    context._calcError = oldError;
                }
                switch (result._valueType)
                {
                    case ValueType.Error:
                        context.Error = result._error;
                        return;
                    case ValueType.Arguments:
                        context.Error = CalcError.NotAvailableValue;
                        return;
                    case ValueType.Reference:
                        // A reference is measured only when its start and end 3D reference indexes
                        // are equal; otherwise NotApplicable.
                        if (result.Start3DReferenceIndex == result.End3DReferenceIndex)
                        {
                            rowKnowX = result.GetRowCount(context, false);
                            columnKnowX = result.GetColumnCount(context);
                        }
                        else
                        {
                            context.Error = CalcError.NotApplicable;
                            return;
                        }
                        break;                    
                    case ValueType.ArrayConstants:
                    case ValueType.AreaArray:
                    case ValueType.SpilledArray:
                        rowKnowX = result.GetRowCount(context, false);
                        columnKnowX = result.GetColumnCount(context);
                        break;
                    // A blank known_x takes the shape of known y.
                    case ValueType.Blank:
                        rowKnowX = rowKnown;
                        columnKnowX = columnKnown;
                        break;
                    default:
                        rowKnowX = 1;
                        columnKnowX = 1;
                        break;
                }

                // When known y is an error-free array, known_x must have exactly its shape: y 3 ×
                // 1 with x 2 × 1 gives NotAvailableValue here.
                if (process2)
                {
                    if (rowKnown != rowKnowX || columnKnown != columnKnowX)
                    {
                        context._calcError = CalcError.NotAvailableValue;
                        return;
                    }
                }
            }
            else
            {
                // Without known_x the sizes copy known y and knowX2D stays null, so GetValue
                // supplies 1, 2, 3, … in row-major order.
                rowKnowX = rowKnown;
                columnKnowX = columnKnown;
            }

            // Any error raised while converting known y to numbers is reported as NotApplicable,
            // and nothing further is computed.
            var knowY2D=MmultFunctionExpression.InitializeArrays(rowKnown, columnKnown, knowY, context, GettingNumberOptions.Default);
            if (context._calcError != CalcError.None)
            {
                context._calcError = CalcError.NotApplicable;
            }
            else
            {
                // known_x must be converted here, before result is overwritten by new_x below; it
                // stays null when known_x is absent.
                double[,] knowX2D = flag ? MmultFunctionExpression.InitializeArrays(rowKnowX, columnKnowX, result, context, GettingNumberOptions.Default) : null;
                int rowNewX, columnNewX;
                double[,] newX2D;
                bool constant;
                if (_arguments.Length >= 3)
                {                    
                    if (rebuild)
                    {
                        _arguments[2].EvaluateRebuild(context, result);
                    }
                    else
                    {
                        _arguments[2].EvaluateCore(context, result, true);
                    }
                    switch (result._valueType)
                    {
                        case ValueType.Error:
                            context.Error = result._error;
                            return;
                        case ValueType.Arguments:
                            context.Error = CalcError.NotAvailableValue;
                            return;
                        case ValueType.Reference:
                            // Same reference rule as for known_x.
                            if (result.Start3DReferenceIndex == result.End3DReferenceIndex)
                            {
                                rowNewX = result.GetRowCount(context, false);
                                columnNewX = result.GetColumnCount(context);
                            }
                            else
                            {
                                context.Error = CalcError.NotApplicable;
                                return;
                            }
                            break;
                        
                        case ValueType.ArrayConstants:
                        case ValueType.AreaArray:
                        case ValueType.SpilledArray:
                            rowNewX = result.GetRowCount(context, false);
                            columnNewX = result.GetColumnCount(context);
                            break;
                        case ValueType.Blank:
                            rowNewX = rowKnowX;
                            columnNewX = columnKnowX;
                            // A blank new x takes the values of known x.
                            newX2D = knowX2D;
                            break;
                        default:
                            rowNewX = 1;
                            columnNewX = 1;
                            break;
                    }
                    
                    var options = GettingNumberOptions.Default;
                    options.AllowText = true;
                    // A blank new_x reuses the known x array; otherwise new_x is converted with
                    // AllowText set, unlike known y and known x.
                    newX2D = result._valueType == ValueType.Blank ? knowX2D : MmultFunctionExpression.InitializeArrays(rowNewX, columnNewX, result, context, options);
                    if (_arguments.Length == 4)
                    {
                        if (rebuild)
                        {
                            _arguments[3].EvaluateRebuild(context, result);
                        }
                        else
                        {
                            _arguments[3].EvaluateCore(context, result, true);
                        }
                        // A blank const or one whose logical value is true keeps the intercept;
                        // false forces the fit through the origin. Omitted const and omitted new_x
                        // both mean true.
                        constant = result._valueType == ValueType.Blank || result.GetLogical(context, true);
                    }
                    else
                    {
                        constant = true;
                    }
                }
                else
                {
                    // Without new_x the fit is evaluated at the known x values.
                    rowNewX = rowKnowX;
                    columnNewX = columnKnowX;
                    newX2D = knowX2D;
                    constant = true;
                }

                // Continues only when reading new_x and const raised no error.
                if (context.Error == CalcError.None)
                {
                    // A single known y with an intercept returns that y itself as a scalar.
                    if ((rowKnown == 1 && columnKnown == 1) && constant)
                    {
                        result.SetValue(knowY2D[0, 0]);
                    }
                    else
                    {
                        // Known y must be a single column or a single row whose length matches
                        // known x.
                        bool something = context._enableSpilledArray ? 
                            (columnKnown == 1 && rowKnown == rowKnowX) || (rowKnown == 1 && columnKnown == columnKnowX) : 
                            (columnKnown == 1 && rowKnown == rowKnowX) || (rowKnown == 1 && columnKnown == columnKnowX);

                        // The multi-variable solver takes a y column whose length matches the rows
                        // of known x, or a y row whose length matches its columns. It returns
                        // false when the normal equations are singular, reported as
                        // NotEnoughInformation.
                        if (something)
                        {
                            if (!CalculateTrendwithSingleArray(rowKnowX, columnKnowX, rowKnown, columnKnown, rowNewX, columnNewX, knowX2D, knowY2D, newX2D, constant, result))
                            {
                                context.Error = CalcError.NotEnoughInformation;
                            }
                        }
                        else if (rowKnown == rowKnowX && columnKnown == columnKnowX)
                        {
                            // Otherwise y and x grids of equal shape are fitted cell by cell with
                            // one slope; any other pairing gives NotAvailableValue.
                            CalculateTrendwithMultiArray(rowKnowX, columnKnowX, rowNewX, columnNewX, knowX2D, knowY2D, newX2D, constant, result);
                        }
                        else
                        {
                            context.Error = CalcError.NotAvailableValue;
                        }
                    }
                    
                }
            }
        }

        /// <summary>
        /// Single-variable fit over all cells: num is the cell count, num2 Σx, num3 Σx², num4 Σy,
        /// num6 Σxy. With an intercept, slope = (nΣxy − ΣxΣy) / (nΣx² − (Σx)²) and intercept =
        /// (ΣyΣx² − ΣxΣxy) / (same); without, slope = Σxy / Σx² and intercept 0. Example: x
        /// [[1,2],[3,4]], y [[3,5],[7,9]] give n 4, Σx 10, Σx² 30, Σy 24, Σxy 70, slope 40 / 20 = 2
        /// and intercept 20 / 20 = 1.
        /// </summary>
        internal void CalculateTrendwithMultiArray(int rowKnowX, int columnKnowX, int rowNewX, int columnNewX, double[,] knowX, double[,] knowY, double[,] newX, bool constant, Value result)
        {
            double num = (double)(rowKnowX * columnKnowX);
            double num2 = 0.0;
            double num3 = 0.0;
            double num4 = 0.0;
            double num5 = 0.0;
            double num6 = 0.0;

            for (int i = 0; i < rowKnowX; i++)
            {
                for (int j = 0; j < columnKnowX; j++)
                {
                    // GetValue yields 1, 2, 3, … here when knowX is null.
                    double value = GetValue(i, j, knowX, columnKnowX);
                    double value2 = knowY[i, j];
                    num2 += value;
                    num3 += value * value;
                    num4 += value2;
                    num5 += value2 * value2;
                    num6 += value * value2;
                }
            }

            double num8, num9;
            if (constant)
            {
                num8 = (num * num6 - num2 * num4) / (num * num3 - num2 * num2);
                num9 = (num4 * num3 - num2 * num6) / (num * num3 - num2 * num2);
            }
            else
            {
                num8 = num6 / num3;
                num9 = 0.0;
            }

            // The output takes new x's shape and is filled row by row with slope * x + intercept.
            var resultArray = result.CreateValuesArray(rowNewX, columnNewX);
            var items = resultArray.GetArrayItems();
            int index = 0;
            for (int i = 0; i < rowNewX; i++)
            {
                for (int j = 0; j < columnNewX; j++)
                {
                    double value = GetValue(i, j, newX, columnNewX);
                    items[index++].SetValue(num8 * value + num9);
                }
            }
            result.SetValue(resultArray);

        }
        /// <summary>
        /// Multi-variable least squares by Gauss–Jordan elimination on the normal equations. num is
        /// the number of observations and num2 the number of x variables; knowx is rearranged so
        /// each of its rows is one observation.
        /// </summary>
        internal bool CalculateTrendwithSingleArray(int rowKnowX, int columnKnowX, int rowKnowY, int columnKnowY, int rowNewX, int columnNewX, double[,] knowX, double[,] knowY, double[,] newX, bool constant, Value result)
        {
            int num;
            int num2;
            double[] array;
            double[,] knowx;
            // y is a column: observation j is row j of known x, one variable per column.
            if (columnKnowY == 1)
            {
                num = rowKnowX;
                num2 = columnKnowX;
                knowx= new double[num, num2];
                array = new double[num];
                for (int i = 0; i < num; i++)
                {
                    array[i] = knowY[i, 0];
                }

                for (int j = 0; j < num; j++)
                {
                    for (int k = 0; k < num2; k++)
                    {
                        knowx[j, k] = GetValue(j, k, knowX, columnKnowX);
                    }
                }
            }
            else
            {
                // y is a row: observation m is column m of known x, one variable per row, hence
                // GetValue(n, m, ...).
                num = columnKnowX;
                num2 = rowKnowX;
                knowx = new double[num, num2];
                array = new double[num];
                for (int l = 0; l < num; l++)
                {
                    array[l] = knowY[0, l];
                }

                for (int m = 0; m < num; m++)
                {
                    for (int n = 0; n < num2; n++)
                    {
                        knowx[m, n] = GetValue(n, m, knowX, columnKnowX);
                    }
                }
            }

            // array3 is the augmented normal-equation matrix, (num2 + 1) × (num2 + 2); index 0
            // stands for the intercept and the last column for the right-hand side. Row 0 gets Σy
            // and each Σx_k, the inner block Σx_i·x_k, the last column Σx_k·y, and [0, 0] the
            // observation count after the loop.
            var array3 = new double[num2 + 1, num2 + 2];
            for (int num3 = 0; num3 < num; num3++)
            {
                array3[0, num2 + 1] += array[num3];
                for (int num4 = 0; num4 < num2; num4++)
                {
                    array3[0, num4 + 1] += knowx[num3, num4];
                    // The mirror into column 0 is rewritten on each observation, so it holds the
                    // full sum once the loop ends.
                    array3[num4 + 1, 0] = array3[0, num4 + 1];
                    array3[num4 + 1, num2 + 1] += knowx[num3, num4] * array[num3];
                    for (int num5 = num4; num5 < num2; num5++)
                    {
                        array3[num5 + 1, num4 + 1] += knowx[num3, num4] * knowx[num3, num5];
                        // Only one triangle is accumulated; each update is copied to its
                        // transposed cell.
                        array3[num4 + 1, num5 + 1] = array3[num5 + 1, num4 + 1];
                    }
                }
            }

            array3[0, 0] = num;
            double num6;
            // With an intercept all num2 + 1 unknowns are solved. A zero pivot is swapped with the
            // first lower row holding a nonzero entry in that column; if there is none the system
            // is singular and false is returned.
            if (constant)
            {
                for (int num7 = 0; num7 < num2 + 1; num7++)
                {
                    if (array3[num7, num7] == 0.0)
                    {
                        bool flag = false;
                        for (int num8 = num7 + 1; !flag && num8 < num2 + 1; num8++)
                        {
                            if (array3[num8, num7] != 0.0)
                            {
                                for (int num9 = 0; num9 < num2 + 2; num9++)
                                {
                                    double num10 = array3[num7, num9];
                                    array3[num7, num9] = array3[num8, num9];
                                    array3[num8, num9] = num10;
                                }
                                flag = true;
                            }
                        }
                        if (!flag)
                        {
                            return false;
                        }
                    }
                    // Scale the pivot row to 1, then subtract multiples of it from every other row
                    // to clear the pivot column.
                    num6 = 1.0 / array3[num7, num7];
                    for (int num11 = 0; num11 < num2 + 2; num11++)
                    {
                        array3[num7, num11] *= num6;
                    }

                    for (int num12 = 0; num12 < num2 + 1; num12++)
                    {
                        if (num12 != num7)
                        {
                            num6 = 0.0 - array3[num12,num7];
                            for (int num13 = 0; num13 < num2 + 2; num13++)
                            {
                                array3[num12,num13] += num6 * array3[num7, num13];
                            }
                        }
                    }
                }
            }
            else
            {
                // Without an intercept row and column 0 are left out, so only the num2
                // coefficients over columns 1 to num2 + 1 are solved, and the intercept slot
                // array3[0, num2 + 1] is set to 0.
                for (int num14 = 1; num14 < num2 + 1; num14++)
                {
                    if (array3[num14, num14] == 0.0)
                    {
                        bool flag2 = false;
                        for (int num15 = num14 + 1; !flag2 && num15 < num2 + 1; num15++)
                        {
                            if (array3[num15, num14] != 0.0)
                            {
                                for (int num16 = 0; num16 < num2 + 2; num16++)
                                {
                                    double num17 = array3[num14, num16];
                                    array3[num14, num16] = array3[num15, num16];
                                    array3[num15, num16] = num17;
                                }
                                flag2 = true;
                            }
                        }
                        if (!flag2)
                        {
                            return false;
                        }
                    }
                    num6 = 1.0 / array3[num14, num14];
                    for (int num18 = 1; num18 < num2 + 2; num18++)
                    {
                        array3[num14, num18] *= num6;
                    }

                    for (int num19 = 1; num19 < num2 + 1; num19++)
                    {
                        if (num19 != num14)
                        {
                            num6 = 0.0 - array3[num19, num14];
                            for (int num20 = 1; num20 < num2 + 2; num20++)
                            {
                                array3[num19, num20] += num6 * array3[num14, num20];
                            }
                        }
                    }
                    array3[0, num2 + 1] = 0.0;
                }
            }

            // Column num2 + 1 now holds the intercept in row 0 and the coefficient of variable k
            // in row k + 1; each output is intercept + Σ coefficient · new x. Example: y 2, 4, 6
            // with no known x uses x 1, 2, 3, giving rows [3, 6 | 12] and [6, 14 | 28], intercept
            // 0, slope 2 and outputs 2, 4, 6.
            if (columnKnowY == 1)
            {
                // y column: one output per row of new x, variable k read from column k.
                var resultArray = result.CreateValuesArray(rowNewX, 1);
                var items = resultArray.GetArrayItems();
                int index = 0;
                for (int num21 = 0; num21 < rowNewX; num21++)
                {
                    double num22 = array3[0, num2 + 1];
                    for (int num23 = 0; num23 < num2; num23++)
                    {
                        num22 += array3[num23 + 1, num2 + 1] * GetValue(num21, num23, newX, columnNewX);
                    }
                    items[index].SetValue(num22);
                    index++;
                }
                result.SetValue(resultArray);
                return true;
            }
            else
            {
                // y row: one output per column of new x, variable k read from row k.
                var resultArray = result.CreateValuesArray(1, columnNewX);
                var items = resultArray.GetArrayItems();
                int index = 0;
                for (int num24 = 0; num24 < columnNewX; num24++)
                {
                    double num25 = array3[0, num2 + 1];
                    for (int num26 = 0; num26 < num2; num26++)
                    {
                        num25 += array3[num26 + 1, num2 + 1] * GetValue(num26, num24, newX, columnNewX);
                    }
                    items[index].SetValue(num25);
                    index++;
                }
                result.SetValue(resultArray);
                return true;
            }
        }

        /// <summary>
        /// Returns array[row, column], or when array is null the 1-based row-major position: row 1,
        /// column 0 with 3 columns gives 4. This supplies the default x values 1, 2, 3, ….
        /// </summary>
        internal double GetValue(int row, int column, double[,] array, int columnCount)
        {
            if (array == null)
            {
                return (double)(row * columnCount + column + 1);
            }
            else
            {
                return array[row, column];
            }
        }

        internal override ExpressionFlags GuessReturnTypeCore()
        {
            // The result may be a single value or an array and bypasses implicit intersection.
            ExpressionFlags returnType = ExpressionFlags.NoImplicitIntersection | ExpressionFlags.SingleAllowed | ExpressionFlags.ArrayAllowed;
            return returnType;
        }
    }
}
