/*
 * Fits a least-squares line or plane for a spreadsheet LINEST call. It evaluates up to four
 * arguments in order (known Y, optional known X, intercept flag, statistics flag), turns Y and X
 * into double grids through MmultFunctionExpression.InitializeArrays, and checks that their shapes
 * agree. One path fits a single slope over every cell when X and Y share a shape. Another solves
 * the normal equations by Gauss-Jordan elimination when Y is one row or column and X holds several
 * variables. Each argument is evaluated into the same result Value, so each must be read before
 * the next one overwrites it.
 */
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class LINESTFunctionExpression : GrapeCity.CalcEngine.MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// Arguments are stored by the base class and read by index in EvaluateLinest: 0 is known
        /// Y, 1 known X, 2 the intercept flag and 3 the statistics flag.
        /// </summary>
        public LINESTFunctionExpression(GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.Expression[] args)
          : base(function, args)
        {
        }

        /// <summary>
        /// Answers false for every argument index; EvaluateLinest reads row and column counts from
        /// each Y and X argument as a whole range or array.
        /// </summary>
        internal override bool IsSingleCellAllowable(GrapeCity.CalcEngine.EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        /// <summary>
        /// False for every argument index, like the other two overrides here, so no argument gets
        /// single-value treatment.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Implicit intersection would shrink a range to one cell and break the shape checks in
        /// EvaluateLinest, so every index answers false.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// allowSpilling is not passed on; arguments are always evaluated with spilling allowed
        /// inside EvaluateLinest.
        /// </summary>
        internal override void EvaluateCore(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// The single-cell evaluating flag is switched on for the whole fit and then put back.
        /// EvaluateLinest reports failures by setting context.Error and returning, so the restore
        /// line runs after every early return.
        /// </summary>
        private void EvaluateCoreInternal(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result, bool rebuild)
        {
            var savedSingleCellEvaluating = context.RequestSingleCellEvaluating();
            EvaluateLinest(context, result, rebuild);
            context._isCalculatingSingleCellFormula = savedSingleCellEvaluating;
        }

        /// <summary>
        /// result serves as scratch for each argument and also receives the final array or scalar.
        /// Failures are reported through context.Error, not by exceptions.
        /// </summary>
        private void EvaluateLinest(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value result, bool rebuild)
        {
            //Get knownY
            if (rebuild)
                _arguments[0].EvaluateRebuild(context, result);
            else
                _arguments[0].EvaluateCore(context, result, true);

            int countYRow;
            int countYColumn;
            double[,] knownY;

            // Only array-like Y values have a real shape. A scalar counts as a 1×1 grid. A union
            // gives #REF!, and a missing or 3D Y gives #VALUE!. An error value returns at once,
            // leaving the error in result.
            switch (result._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.ReferenceUnion:
                    context.Error = CalcError.Ref;
                    return;
                case GrapeCity.CalcEngine.ValueType.ArrayData:
                case GrapeCity.CalcEngine.ValueType.Reference:
                case GrapeCity.CalcEngine.ValueType.ReferenceString:
                    countYRow = result.GetRowCount(context, false);
                    countYColumn = result.GetColumnCount(context);
                    break;
                case GrapeCity.CalcEngine.ValueType.Missing:
                case GrapeCity.CalcEngine.ValueType.Reference3D:
                    context.Error = CalcError.Value;
                    return;
                case GrapeCity.CalcEngine.ValueType.Error:
                    return;
                default:
                    countYRow = 1;
                    countYColumn = 1;
                    break;
            }

            // GetRowCount or GetColumnCount may have set an error, and a failed shape must not
            // reach the conversion.
            if (context.Error != CalcError.None)
                return;

            // Y must be copied out now because evaluating X below overwrites result.
            knownY = MmultFunctionExpression.InitializeArrays(countYRow, countYColumn, result, context, GettingNumberOptions.Default);

            int countXRow;
            int countXColumn;
            double[,] knownX;

            if (_arguments.Length >= 2)
            {
                if (rebuild)
                    _arguments[1].EvaluateRebuild(context, result);
                else
                    _arguments[1].EvaluateCore(context, result, true);

                switch (result._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        return;
                    case GrapeCity.CalcEngine.ValueType.ReferenceUnion:
                        context.Error = CalcError.Ref;
                        return;
                    case GrapeCity.CalcEngine.ValueType.Reference3D:
                        // A 3D reference is accepted for X only when it spans one sheet, meaning
                        // its start and end indexes match.
                        if (result.Start3DReferenceIndex != result.End3DReferenceIndex)
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                        countXRow = result.GetRowCount(context, false);
                        countXColumn = result.GetColumnCount(context);
                        break;
                    case GrapeCity.CalcEngine.ValueType.ArrayData:
                    case GrapeCity.CalcEngine.ValueType.Reference:
                    case GrapeCity.CalcEngine.ValueType.ReferenceString:
                        countXRow = result.GetRowCount(context, false);
                        countXColumn = result.GetColumnCount(context);
                        break;
                    // An omitted X takes Y's shape, and its grid is filled with the sequence 1, 2,
                    // 3, …, the same values GetValue gives for a null X.
                    case GrapeCity.CalcEngine.ValueType.Empty:
                    case GrapeCity.CalcEngine.ValueType.Missing:
                        countXRow = countYRow;
                        countXColumn = countYColumn;
                        break;
                    default:
                        countXRow = 1;
                        countXColumn = 1;
                        break;
                }

                if (context._calcError != CalcError.None)
                    return;

                // If X converts badly and came from a reference, the error is replaced by #REF!;
                // other value types keep their original error.
                knownX = MmultFunctionExpression.InitializeArrays(countXRow, countXColumn, result, context, GettingNumberOptions.Default);
                if (context._calcError != CalcError.None)
                {
                    switch (result._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Reference:
                        case GrapeCity.CalcEngine.ValueType.ReferenceString:
                            context._calcError = CalcError.Ref;
                            break;
                    }
                    return;
                }
            }
            else
            {
                // knownX stays null for an omitted X. GetValue then supplies 1, 2, 3, … wherever X
                // is read.
                countXRow = countYRow;
                countXColumn = countYColumn;
                knownX = null;
            }

            bool constant;
            bool stats;
            if (_arguments.Length >= 3)
            {
                if (rebuild)
                    _arguments[2].EvaluateRebuild(context, result);
                else
                    _arguments[2].EvaluateCore(context, result, true);

                // A missing intercept flag means true and a missing statistics flag means false,
                // matching the defaults used when the arguments are absent.
                switch (result._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        return;
                    case GrapeCity.CalcEngine.ValueType.Missing:
                        constant = true;
                        break;
                    default:
                        constant = result.GetLogical(context, true);
                        break;
                }

                if (_arguments.Length == 4)
                {
                    if (rebuild)
                        _arguments[3].EvaluateRebuild(context, result);
                    else
                        _arguments[3].EvaluateCore(context, result, true);

                    switch (result._valueType)
                    {
                        case GrapeCity.CalcEngine.ValueType.Error:
                            return;
                        case GrapeCity.CalcEngine.ValueType.Missing:
                            stats = false;
                            break;
                        default:
                            stats = result.GetLogical(context, true);
                            break;
                    }
                }
                else
                {
                    stats = false;
                }
            }
            else
            {
                constant = true;
                stats = false;
            }

            // Any error left by GetLogical on a non-logical flag becomes #VALUE!. Every Y
            // dimension larger than 1 must equal X's. For example, Y 5×1 with X 5×3 passes, while
            // Y 5×1 with X 4×3 gives #REF!.
            if (context.Error != CalcError.None)
                context.SetErrorDirect(CalcError.Value);
            else if (((countYRow != 1) && (countXRow != countYRow)) || ((countYColumn != 1) && (countXColumn != countYColumn)))
                context.Error = CalcError.Ref;
            else if (countYRow == 1 && countYColumn == 1 && constant)
                result.SetValue(0d);
            else
            {
                // With statistics the output has five rows (coefficients, standard errors, r² and
                // sey, F and degrees of freedom, and the sums of squares); otherwise it has one
                // row.
                int arrayResultRow = stats ? 5 : 1;

                // Same-shape X and Y give a one-variable fit with two output columns, slope then
                // intercept. A no-intercept fit with statistics is excluded here, so
                // CalculateLinestMultiArray only computes statistics with an intercept.
                if ((countYRow == countXRow) && (countYColumn == countXColumn) && (constant || !stats))
                {
                    var arrayResult = result.CreateValuesArray(arrayResultRow, 2);
                    CalculateLinestMultiArray(countXRow, countXColumn, knownX, knownY, countYColumn, constant, stats, context, ref arrayResult);

                    if (arrayResult == null)
                        context.Error = CalcError.Na;
                    else
                        result.SetValue(arrayResult);
                }
                else if (((countYColumn == 1) && (countYRow == countXRow)) || ((countYRow == 1) && (countYColumn == countXColumn)))
                {
                    // The width is one column per variable plus the intercept. For example, Y 10×1
                    // with X 10×3 gives 4 columns.
                    var arrayResult = result.CreateValuesArray(arrayResultRow, (countYColumn == 1) ? (countXColumn + 1) : (countXRow + 1));
                    CalculateLinestwithSingleArray(countXRow, countXColumn, countYColumn, knownX, knownY, constant, stats, context, ref arrayResult);

                    if (arrayResult == null)
                        context.Error = CalcError.Na;
                    else
                        result.SetValue(arrayResult);
                }
                else
                    context.Error = CalcError.Na;
            }
        }

        /// <summary>
        /// Builds the augmented normal equations [XᵀX | Xᵀy], with index 0 for the intercept, and
        /// reduces them by Gauss-Jordan elimination so the last column ends up holding the
        /// coefficients. When statistics are requested, the same row operations are applied to an
        /// identity matrix, which turns it into (XᵀX)⁻¹ for the standard errors.
        /// </summary>
        private void CalculateLinestwithSingleArray(int rowKnowX, int columnKnowX, int columnKnowY, double[,] knowX, double[,] knowY, bool constant, bool stats, GrapeCity.CalcEngine.EvaluationContext context, ref ArrayConstants arrayResult)
        {
            double[,] mergematrix;
            double[] yValue;
            double[,] xValue;
            int count;
            int countVar;

            // When Y is a column, each X row is one observation and each X column one variable.
            // When Y is a row, the roles swap: X columns are observations and X rows are
            // variables.
            if (columnKnowY == 1)
            {
                count = rowKnowX;
                countVar = columnKnowX;

                xValue = new double[count, countVar];
                yValue = new double[count];

                for (int j = 0; j < count; j++)
                    yValue[j] = knowY[j, 0];
                for (int i = 0; i < count; i++)
                    for (int j = 0; j < countVar; j++)
                        xValue[i, j] = GetValue(i, j, knowX, columnKnowX);
            }
            else
            {
                count = columnKnowX;
                countVar = rowKnowX;

                xValue = new double[count, countVar];
                yValue = new double[count];

                for (int j = 0; j < count; j++)
                    yValue[j] = knowY[0, j];
                for (int i = 0; i < count; i++)
                    for (int j = 0; j < countVar; j++)
                        xValue[i, j] = GetValue(j, i, knowX, columnKnowX);
            }

            // The matrix is (countVar+1) rows by (countVar+2) columns. Column 0 and row 0 belong
            // to the intercept, and the last column is the right-hand side: Σy in row 0 and Σxⱼy
            // in row j+1.
            mergematrix = new double[countVar + 1, countVar + 2];
            // RMS keeps an untouched copy of the right-hand side (RMS[0]=Σy, RMS[j+1]=Σxⱼy) plus
            // Σy² in its last slot, because elimination overwrites mergematrix's last column. The
            // sums of squares are built from it later.
            double[] RMS = new double[countVar + 2];
            double[,] stat = stats ? new double[countVar + 1, countVar + 1] : null;

            for (int i = 0; i < count; i++)
            {
                RMS[countVar + 1] = RMS[countVar + 1] + yValue[i] * yValue[i];

                mergematrix[0, countVar + 1] = mergematrix[0, countVar + 1] + yValue[i];
                RMS[0] = mergematrix[0, countVar + 1];

                for (int j = 0; j < countVar; j++)
                {
                    mergematrix[0, j + 1] = mergematrix[0, j + 1] + xValue[i, j];
                    mergematrix[j + 1, 0] = mergematrix[0, j + 1];

                    mergematrix[j + 1, countVar + 1] = mergematrix[j + 1, countVar + 1] + xValue[i, j] * yValue[i];
                    RMS[j + 1] = mergematrix[j + 1, countVar + 1];

                    // Starting k at j visits each product xⱼxₖ once and mirrors it, so XᵀX stays
                    // symmetric.
                    for (int k = j; k < countVar; k++)
                    {
                        mergematrix[k + 1, j + 1] = mergematrix[k + 1, j + 1] + xValue[i, j] * xValue[i, k];
                        mergematrix[j + 1, k + 1] = mergematrix[k + 1, j + 1];
                    }
                }
            }

            // The intercept's own entry is Σ1·1, which is the observation count.
            mergematrix[0, 0] = (double)count;
            // The identity is seeded only when statistics are on, since stat is null otherwise.
            var j1 = stats ? countVar + 1 : 1;

            for (int i3 = 0; i3 < j1; i3++)
                if (stat != null)
                    stat[i3, i3] = 1;
            // With an intercept, all countVar+1 rows take part, including the intercept row.
            if (constant)
            {
                for (int i1 = 0; i1 < (countVar + 1); i1++)
                {
                    // A zero pivot is swapped with the first later row that has a nonzero entry in
                    // the same column, and stat gets the same swap. If no such row exists the
                    // system is singular and the result is #NUM!.
                    if (mergematrix[i1, i1] == 0)
                    {
                        var swapDone = false;
                        for (int j11 = i1 + 1; !swapDone && (j11 < (countVar + 1)); j11++)
                        {
                            if (mergematrix[j11, i1] != 0)
                            {
                                for (int j12 = 0; j12 < (countVar + 2); j12++)
                                {
                                    double SaveNumber = mergematrix[i1, j12];
                                    mergematrix[i1, j12] = mergematrix[j11, j12];
                                    mergematrix[j11, j12] = SaveNumber;
                                }

                                if (stat != null)
                                    for (int j12 = 0; j12 < (countVar + 1); j12++)
                                    {
                                        double SaveNumber = stat[i1, j12];
                                        stat[i1, j12] = stat[j11, j12];
                                        stat[j11, j12] = SaveNumber;
                                    }

                                swapDone = true;
                            }
                        }
                        if (!swapDone)
                        {
                            context.Error = CalcError.Num;
                            return;
                        }
                    }
                    // The pivot row is normalised, and the column is then cleared from every other
                    // row, above as well as below. This leaves the identity on the left and the
                    // solution on the right.
                    var DivideByNumber = 1 / mergematrix[i1, i1];

                    for (int j11 = 0; j11 < (countVar + 2); j11++)
                        mergematrix[i1, j11] = mergematrix[i1, j11] * DivideByNumber;

                    if (stat != null)
                    {
                        for (int j11 = 0; j11 < (countVar + 1); j11++)
                            stat[i1, j11] = stat[i1, j11] * DivideByNumber;
                    }

                    for (int j11 = 0; j11 < (countVar + 1); j11++)
                        if (j11 != i1)
                        {
                            DivideByNumber = -mergematrix[j11, i1];
                            for (int j12 = 0; j12 < (countVar + 2); j12++)
                                mergematrix[j11, j12] = mergematrix[j11, j12] + DivideByNumber * mergematrix[i1, j12];
                            if (stat != null)
                                for (int j12 = 0; j12 < (countVar + 1); j12++)
                                    stat[j11, j12] = stat[j11, j12] + DivideByNumber * stat[i1, j12];
                        }
                }
            }
            else
            {
                // Without an intercept, row and column 0 are skipped: every loop starts at 1, so
                // the intercept never enters the solve.
                for (int i1 = 1; i1 < (countVar + 1); i1++)
                {
                    // Unlike the intercept case, a zero pivot with no usable row does not raise an
                    // error. That row is zeroed, which gives its variable a coefficient of 0.
                    bool rowValuesZero = mergematrix[i1, i1] == 0;
                    if (rowValuesZero)
                    {
                        for (int i11 = i1 + 1; i11 < (countVar + 1); i11++)
                        {
                            if (mergematrix[i11, i1] != 0)
                            {
                                for (int i12 = 0; i12 < (countVar + 2); i12++)
                                {
                                    var SaveNumber = mergematrix[i1, i12];
                                    mergematrix[i1, i12] = mergematrix[i11, i12];
                                    mergematrix[i11, i12] = SaveNumber;
                                }
                                if (stat != null)
                                    for (int i12 = 0; i12 < (countVar + 1); i12++)
                                    {
                                        double SaveNumber = stat[i1, i12];
                                        stat[i1, i12] = stat[i11, i12];
                                        stat[i11, i12] = SaveNumber;
                                    }
                                rowValuesZero = false;
                                break;
                            }
                        }
                    }
                    // When rowValuesZero is still true, this reciprocal is infinite but goes
                    // unused, because the zeroing branch is taken.
                    var DivideByNumber = 1 / mergematrix[i1, i1];

                    if (rowValuesZero)
                    {
                        for (int i11 = 1; i11 < (countVar + 2); i11++)
                            mergematrix[i1, i11] = 0;
                        if (stat != null)
                            for (int i11 = 1; i11 < (countVar + 1); i11++)
                                stat[i1, i11] = 0;
                    }
                    else
                    {
                        for (int i11 = 1; i11 < (countVar + 2); i11++)
                            mergematrix[i1, i11] = mergematrix[i1, i11] * DivideByNumber;

                        if (stat != null)
                            for (int i11 = 1; i11 < (countVar + 1); i11++)
                                stat[i1, i11] = stat[i1, i11] * DivideByNumber;
                    }

                    for (int i11 = 1; i11 < (countVar + 1); i11++)
                        if (i11 != i1)
                        {
                            DivideByNumber = -mergematrix[i11, i1];
                            for (int i12 = 1; i12 < countVar + 2; i12++)
                                mergematrix[i11, i12] = mergematrix[i11, i12] + DivideByNumber * mergematrix[i1, i12];
                            if (stat != null)
                                for (int i12 = 1; i12 < countVar + 1; i12++)
                                    stat[i11, i12] = stat[i11, i12] + DivideByNumber * stat[i1, i12];
                        }

                    // Forces the intercept solution to 0, so it is written out as b = 0.
                    mergematrix[0, (countVar + 1)] = 0;
                }
            }

            // Coefficients are written in reverse. With two variables, column 0 holds m₂, column 1
            // holds m₁ and column 2 holds the intercept.
            for (int i = 0; i < (countVar + 1); i++)
                arrayResult.GetArrayItemRef(0, i).SetValue(mergematrix[countVar - i, countVar + 1]);

            if (stats)
            {
                double accum, sReg;
                // Total sum of squares about the mean is Σy² − (Σy)²/n. For example, y = 2, 4, 6
                // gives 56 − 144/3 = 8. Without an intercept the total is the uncentered Σy².
                double sLineStandardError = constant ? RMS[countVar + 1] - (RMS[0] * RMS[0] / count) : RMS[countVar + 1];
                // The residual sum of squares is found as y·y − Σβᵢ(Xᵀy)ᵢ, using the solved
                // coefficients and the saved RMS sums.
                accum = RMS[countVar + 1];

                for (int i2 = 0; i2 < countVar + 1; i2++)
                    accum = accum - mergematrix[i2, countVar + 1] * RMS[i2];
                // The regression sum of squares is whatever part of the total the residual leaves
                // over.
                sReg = sLineStandardError - accum;

                // A zero total, such as every y equal when there is an intercept, makes r²
                // undefined. In that case the row-4 sums are not written.
                if (sLineStandardError == 0)
                    arrayResult.GetArrayItemRef(2, 0).SetValue(CalcError.Num);
                else
                {
                    arrayResult.GetArrayItemRef(2, 0).SetValue(sReg / sLineStandardError);
                    arrayResult.GetArrayItemRef(4, 0).SetValue(sReg);
                    arrayResult.GetArrayItemRef(4, 1).SetValue(accum);
                }

                if (constant)
                {
                    // Degrees of freedom are n − k − 1. When there are none, every standard error
                    // and sey become #NUM!.
                    if (count - countVar - 1 == 0)
                    {
                        arrayResult.GetArrayItemRef(2, 1).SetValue(CalcError.Num);
                        for (int i3 = 0; i3 < countVar + 1; i3++)
                            arrayResult.GetArrayItemRef(1, i3).SetValue(CalcError.Num);
                    }
                    else
                    {
                        // This is the residual variance. Each coefficient's standard error is
                        // √(variance × (XᵀX)⁻¹ᵢᵢ), written in the same reversed order as the
                        // coefficients.
                        var seSum = accum / (count - countVar - 1.0);
                        for (int i4 = 0; i4 < countVar + 1; i4++)
                            arrayResult.GetArrayItemRef(1, countVar - i4).SetValue(Math.Sqrt(seSum * stat[i4, i4]));
                        arrayResult.GetArrayItemRef(2, 1).SetValue(Math.Sqrt(seSum));
                    }
                    if (accum == 0)
                        arrayResult.GetArrayItemRef(3, 0).SetValue(CalcError.Num);
                    else
                    {
                        // F = df·SSreg/(SSresid·k). For example, n = 5 and k = 1 give df = 3, and
                        // with SSreg = 8 and SSresid = 2, F = 3·8/(2·1) = 12.
                        arrayResult.GetArrayItemRef(3, 0).SetValue((count - countVar - 1) * sReg / (accum * countVar));
                        arrayResult.GetArrayItemRef(3, 1).SetValue((double)(count - countVar - 1));
                    }
                }
                else
                {
                    // Without an intercept, the degrees of freedom are n − k.
                    if (count - countVar == 0)
                    {
                        for (int i31 = 0; i31 < countVar + 1; i31++)
                            arrayResult.GetArrayItemRef(1, i31).SetValue(CalcError.Num);
                        arrayResult.GetArrayItemRef(2, 1).SetValue(CalcError.Num);
                    }
                    else
                    {
                        var seSum1 = accum / (count - countVar);
                        // There is no fitted intercept, so it has no standard error and #N/A is
                        // written in its place.
                        arrayResult.GetArrayItemRef(1, countVar).SetValue(CalcError.Na);

                        for (int i4 = 1; i4 < (countVar + 1); i4++)
                            arrayResult.GetArrayItemRef(1, countVar - i4).SetValue(Math.Sqrt(seSum1 * stat[i4, i4]));

                        arrayResult.GetArrayItemRef(2, 1).SetValue(Math.Sqrt(seSum1));
                    }
                    if (accum == 0)
                        arrayResult.GetArrayItemRef(3, 0).SetValue(CalcError.Num);
                    else
                        arrayResult.GetArrayItemRef(3, 0).SetValue((count - countVar) * sReg / (accum * countVar));
                    arrayResult.GetArrayItemRef(3, 1).SetValue((double)(count - countVar));
                }

                // Rows 2–4 use only the first two columns, so any wider output gets #N/A in the
                // columns that follow.
                for (int i4 = 2; i4 < 5; i4++)
                    for (int i3 = 2; i3 < countVar + 1; i3++)
                        arrayResult.GetArrayItemRef(i4, i3).SetValue(CalcError.Na);
            }
        }

        /// <summary>
        /// Treats every cell of the matching X and Y grids as one observation of a single variable,
        /// so n is rows × columns. Slope and intercept come from closed-form sums, with no matrix
        /// solve. Reading Y through GetValue passes X's column count, which is also Y's here.
        /// </summary>
        private void CalculateLinestMultiArray(int rowKnowX, int columnKnowX, double[,] knowX, double[,] knowY, int columnKnowY, bool constant, bool stats, EvaluationContext context, ref ArrayConstants arrayResult)
        {
            double n = (double)rowKnowX * columnKnowX;
            double sumX = 0, sumXSquared = 0, sumY = 0, sumYSquared = 0, sumXY = 0;
            double a, b;

            for (int a1 = 0; a1 < rowKnowX; a1++)
            {
                for (int a2 = 0; a2 < columnKnowX; a2++)
                {
                    var xValue = GetValue(a1, a2, knowX, columnKnowX);
                    var yValue = GetValue(a1, a2, knowY, columnKnowX);
                    sumX += xValue;
                    sumXSquared += xValue * xValue;
                    sumY += yValue;
                    sumYSquared += yValue * yValue;
                    sumXY += xValue * yValue;
                }
            }

            if (constant)
            {
                // As an example, x = 1, 2, 3 and y = 2, 4, 6 give n = 3, Σx = 6, Σx² = 14, Σy = 12
                // and Σxy = 28. The slope is (84−72)/(42−36) = 2 and the intercept is (168−168)/6
                // = 0.
                a = ((n * sumXY) - (sumX * sumY)) / ((n * sumXSquared) - (sumX * sumX));
                b = ((sumY * sumXSquared) - (sumX * sumXY)) / ((n * sumXSquared) - (sumX * sumX));
            }
            else
            {
                // Forcing the line through the origin leaves the slope as Σxy/Σx².
                a = sumXY / sumXSquared;
                b = 0;
            }

            arrayResult.GetArrayItemRef(0, 0).SetValue(a);
            arrayResult.GetArrayItemRef(0, 1).SetValue(b);

            if (stats)
            {
                // sSquared and seSquared are n times the centred sums of squares of x and y, and
                // sse is n times their cross-product. ssr is the residual sum of squares. In the
                // example above these are 6, 24 and 12, ssr = 56−0−56 = 0, and r² = 144/(6·24) =
                // 1.
                var sSquared = (n * sumXSquared) - (sumX * sumX);
                var seSquared = (n * sumYSquared) - (sumY * sumY);
                var sse = (n * sumXY) - (sumX * sumY);
                var ssr = sumYSquared - (b * sumY) - (a * sumXY);
                var r2 = (sse * sse) / (sSquared * seSquared);

                // Fewer than three points leave n − 2 ≤ 0 degrees of freedom, so the standard
                // errors and F become #NUM!.
                if (n < 3)
                {
                    arrayResult.GetArrayItemRef(1, 0).SetValue(CalcError.Num);
                    arrayResult.GetArrayItemRef(1, 1).SetValue(CalcError.Num);
                    arrayResult.GetArrayItemRef(2, 1).SetValue(CalcError.Num);
                    arrayResult.GetArrayItemRef(3, 0).SetValue(CalcError.Num);
                }
                else
                {
                    arrayResult.GetArrayItemRef(1, 0).SetValue(Math.Sqrt((ssr * n) / (sSquared * (n - 2))));
                    arrayResult.GetArrayItemRef(1, 1).SetValue(Math.Sqrt((ssr * sumXSquared) / (sSquared * (n - 2))));
                    arrayResult.GetArrayItemRef(2, 1).SetValue(Math.Sqrt((seSquared - ((sse * sse) / sSquared)) / (n * (n - 2))));
                    // In the example, r² = 1 takes this #NUM! branch.
                    if (r2 == 1) //When r2 equals 1, F is undefined
                        arrayResult.GetArrayItemRef(3, 0).SetValue(CalcError.Num);
                    else
                        arrayResult.GetArrayItemRef(3, 0).SetValue((r2 * (n - 2)) / (1 - r2)); //F-Value
                }
                arrayResult.GetArrayItemRef(2, 0).SetValue(r2);
                arrayResult.GetArrayItemRef(3, 1).SetValue(n - 2);
                // (seSquared/n) − ssr is the total sum of squares minus the residual, which is the
                // regression sum of squares. The example gives 24/3 − 0 = 8.
                arrayResult.GetArrayItemRef(4, 0).SetValue((seSquared / n) - ssr);
                arrayResult.GetArrayItemRef(4, 1).SetValue(ssr);
            }
        }

        /// <summary>
        /// A null array stands for an omitted X and yields a 1-based row-major sequence. For
        /// example, with columnCount 3, row 1 and column 2 give 1·3 + 2 + 1 = 6.
        /// </summary>
        internal double GetValue(int row, int column, double[,] array, int columnCount)
        {
            return array == null ? (row * columnCount) + column + 1 : array[row, column];
        }
    }
}
