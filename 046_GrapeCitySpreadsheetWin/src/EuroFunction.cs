/*
 * Implements a spreadsheet function named EURO that maps a currency code to how many units of that
 * currency equal one euro, or to #NUM! when the code is unknown. Evaluate reads the argument as
 * text and hands it to one_euro, which looks up a fixed rate. The serialization members store no
 * data, and restoring an instance simply runs the parameterless constructor.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.Spreadsheet.Win;

// the formula engine's CalcEngine (148), which GrapeCity.Spreadsheet.CalcEngine would hide here
using CalcEngine = GrapeCity.CalcEngine;

#region Euro

[Serializable]
public sealed class EuroFunction : CalcEngine.Function, ISerializable
{
    public EuroFunction()
        : base("EURO", 1, 1, (CalcEngine.FunctionAttributes)576460752303423488L)
    {
    }
    //Only for file serialization.
    internal EuroFunction(SerializationInfo info, StreamingContext context)
        : this()
    {
    }
    /// <summary>
    /// The first argument is read as text. A negative rate from one_euro means the code is unknown
    /// and becomes the #NUM! error.
    /// </summary>
    protected internal override void Evaluate(CalcEngine.IArguments arguments, CalcEngine.IValue result)
    {
        CalcEngine.IEvaluationContext context = arguments.EvaluationContext;
        var str = ((CalcEngine.IReadonlyPrimitiveValue)arguments[0]).GetText(context, true);
        // Keeps the full official rate, so DEM gives 1.95583 and IEP gives 0.787564.
        var num = one_euro(str, 15);
        if (num >= 0.0)
            ((CalcEngine.IPrimitiveValue)result).SetValue(context, num);
        else
            ((CalcEngine.IPrimitiveValue)result).SetValue(CalcEngine.CalcError.Num);
    }

    /// <summary>
    /// The switch on the first character narrows the candidates, and then the first three
    /// characters are compared, case-sensitively, in the current culture. "DEMX" therefore matches
    /// DEM, while "dem", "DE" or an empty string give -1. The rate is rounded to prec decimals: at
    /// 15 the rates are unchanged, and at 2 DEM gives 1.96. A prec outside 0..15 makes Math.Round
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    internal static double one_euro(string str, int prec)
    {
        if (string.IsNullOrEmpty(str))
            return -1;

        switch (str[0])
        {
            case 'A':
                if (String.Compare("ATS", 0, str, 0, 3) == 0)
                    return Math.Round(13.7603, prec);
                break;
            case 'B':
                if (String.Compare("BEF", 0, str, 0, 3) == 0)
                    return Math.Round(40.3399, prec);
                break;
            case 'D':
                if (String.Compare("DEM", 0, str, 0, 3) == 0)
                    return Math.Round(1.95583, prec);
                break;
            case 'E':
                if (String.Compare("ESP", 0, str, 0, 3) == 0)
                    return Math.Round(166.386, prec);
                else if (String.Compare("EUR", 0, str, 0, 3) == 0)
                    return Math.Round(1.0, prec);
                break;
            case 'F':
                if (String.Compare("FIM", 0, str, 0, 3) == 0)
                    return Math.Round(5.94573, prec);
                else if (String.Compare("FRF", 0, str, 0, 3) == 0)
                    return Math.Round(6.55957, prec);
                break;
            case 'G':
                if (String.Compare("GRD", 0, str, 0, 3) == 0)
                    return Math.Round(340.75, prec);
                break;
            case 'I':
                if (String.Compare("IEP", 0, str, 0, 3) == 0)
                    return Math.Round(0.787564, prec);
                else if (String.Compare("ITL", 0, str, 0, 3) == 0)
                    return Math.Round(1936.27, prec);
                break;
            case 'L':
                // Both LUX and LUF are accepted, and both use the same rate as BEF.
                if (String.Compare("LUX", 0, str, 0, 3) == 0 || String.Compare("LUF", 0, str, 0, 3) == 0)
                    return Math.Round(40.3399, prec);
                break;
            case 'N':
                if (String.Compare("NLG", 0, str, 0, 3) == 0)
                    return Math.Round(2.20371, prec);
                break;
            case 'P':
                if (String.Compare("PTE", 0, str, 0, 3) == 0)
                    return Math.Round(200.482, prec);
                break;
        }

        return -1;
    }

    #region ISerializable Members

    /// <summary>
    /// Nothing is written, since the function has no state. The serialization constructor rebuilds
    /// an instance through the parameterless constructor.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }

    #endregion ISerializable Members
}

#endregion
