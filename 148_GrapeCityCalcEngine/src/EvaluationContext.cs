/*
 * Holds the state a formula engine shares while it evaluates expressions, along with the numeric,
 * date, financial and statistical helpers that built-in functions call. EnterContext pushes a
 * ContextData snapshot, then resets the error, the flags, the reference source and the precedent
 * list for one formula. ExitContext pops that snapshot; the outermost exit also clears the
 * per-function caches and releases the range cache taken through CaptureCaching. Errors collect in
 * _calcError, and most helpers write it only while it is still None, return 0 on failure, flush
 * results smaller in magnitude than the smallest normal double to 0, and turn infinite or NaN
 * results into #NUM. Scratch Value objects come from a LIFO pool (AllocValue/DeallocValue), and
 * every range touched during evaluation is appended to PrecedentNodes so dependencies can be
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

using SCG = System.Globalization;


namespace GrapeCity.CalcEngine
{

  /// <summary>
  /// Represents a context for calculation engine 
  ///  to keep or share some object that are kept unnecessary after evaluation.
  /// </summary>
  internal class EvaluationContext : IEvaluationContext, IDisposable
  {

    public const bool IMPROVE_LOOKUP_SPEED = true;

    internal const int NO_PRECEDENT = -1;
    /// <summary>
    /// CleanPrecedentCache drops precedent arrays whose length reaches this size instead of keeping
    /// them for reuse, so one very large formula does not pin a big buffer for the rest of the
    /// session.
    /// </summary>
    internal const int PRECEDENT_CACHE_THRESHOLD = 3035;

    /// <summary>
    /// Shared across all instances and incremented by every constructor, then mixed into the random
    /// seed. Two contexts created in the same tick with equal hash codes still get different seeds.
    /// </summary>
    private static int RandomVersion;

    internal const int FETCH_LENGTH = 256;
    internal const int STRING_LIMITATION = 32767;
    /// <summary>
    /// Cos, Sin, Tan, Cot, Csc and Sec reject arguments whose magnitude is at or above this bound
    /// with #NUM. Mod applies the same bound to its quotient.
    /// </summary>
    internal const double INFINITIVE_TRIGONOMETRY_VALUE = 134217728d; // 2^27
    internal const int WEBSERVICE_TIMEOUT = 3000;

    internal const int TABLE_DATA_ROW = 1;
    internal const int TABLE_DATA_COLUMN = 2;

    /// <summary>
    /// An error code outside the ordinary values that marks an exhausted stack. Once it is stored,
    /// the Error setter and SetErrorDirect refuse to replace it; only the FullStack setter and
    /// direct field writes can clear it.
    /// </summary>
    internal const CalcError FullStackError = (CalcError)255;
    internal const CalcError ArrayFormulaNAError = (CalcError)254;
    /// <summary>
    /// Passed to every CalcHelper date conversion and validity check. It also selects the lower
    /// serial bounds used below: 1 or 0 when set, -657434 or -657435 when clear.
    /// </summary>
    internal bool ExcelDateTimeCompatible;
    /// <summary>
    /// True from construction. GetValue and GetValues force it to true around every read from a
    /// reference source and then restore the previous value. IsCalculatingArrayFormula reports it.
    /// </summary>
    internal bool _enableSpilledArray;
    internal bool _isCalculatingCseArrayFormula;
    /// <summary>
    /// Pool of reusable Value objects used as a stack; _lastValueIndex is the top slot in use, and
    /// -1 means the pool is empty.
    /// </summary>
    private Value[] _values;
    private int _lastValueIndex;
    /// <summary>
    /// Bump-allocated bool buffer; _boolArrayLength counts the slots handed out by AllocBoolArray
    /// and not yet released.
    /// </summary>
    private bool[] _boolArray;
    private int _boolArrayLength;
    /// <summary>
    /// Error of the current evaluation, where 0 means none. Helpers test for 0 before writing, so
    /// the first error wins; the value is saved per context by Backup and restored by ExitContext.
    /// </summary>
    internal CalcError _calcError;
    private protected bool _fullStack;
    /// <summary>
    /// Cleared when the outermost context exits.
    /// </summary>
    internal bool SpilledDynamicArray;
    /// <summary>
    /// Linear congruential generator behind Rand, seeded once in the constructor.
    /// </summary>
    private LcgRandom _random;
    /// <summary>
    /// Single reusable square array handed out by CreateIdentityValuesArray; every call overwrites
    /// and may resize it.
    /// </summary>
    private ArrayConstants _valuesArray;
    internal double _dblValue;
    /// <summary>
    /// Scratch segment that callers fill with numbers before calling GetPercentileQuartile or
    /// PercentRank; both sort it in place.
    /// </summary>
    internal DoubleArray _doubleArray;
    internal StringBuilder _stringBuilder;
    internal SharedData _sharedData;
    internal Value _firstArgumentValue;

    // !! ranging cache
    private Dictionary<RangeCache, RangeCache> _rangeCacheLookup;
    /// <summary>
    /// The dictionary above maps each RangeCache to itself, so lookups need a key object of the
    /// same type. This probe entry is reused for every lookup to avoid allocating a key per query.
    /// </summary>
    private RangeCache _rangeCacheLookupEntry;
    private bool _cachingEnabled;
    /// <summary>
    /// Nesting count of CaptureCaching calls. The cache is dropped or trimmed when ReleaseCaching
    /// brings it back to zero.
    /// </summary>
    private long _cachingLevel;
    private CacheOptions _cacheOptions;

    /// <summary>
    /// One-entry memos for TryConvertToDateTime and TryConvertToDouble. The text is compared by
    /// reference, and a null value records that the last conversion failed.
    /// </summary>
    private string _lastTryConvertToDateTimeText;
    private string _lastTryConvertToDoubleText;
    private double? _lastTryConvertToDateTimeValue;
    private double? _lastTryConvertToDoubleValue;

    /// <summary>
    /// One-entry memo for ParseCriteria, keyed by the identity of the criteria text.
    /// </summary>
    private string _lastCriteriaKey;
    private Criteria _lastCriteria;
    /// <summary>
    /// One slot per BuiltinFunction, indexed by the enum's integer value and filled lazily; the
    /// whole array is cleared when the outermost context exits.
    /// </summary>
    private FunctionCacheData[] _functionCacheDatas;

    /// <summary>
    /// Defined name being evaluated; StartEvaluatingDefinedName and FinishEvaluatingDefinedName
    /// save and restore it around nested names.
    /// </summary>
    internal IDefinedName _evaluatingDefinedName;
    internal bool _isInDefinedName;
    /// <summary>
    /// Toggled through AcceptUntrackedExternalCell and RestoreUntrackedExternalCell, which form a
    /// save/restore pair.
    /// </summary>
    private bool _acceptUntrackedExternalCell;
    internal bool _indexesWrappingEnabled;
    internal bool _isCalculatingSingleCellFormula;
    internal bool _isCalculatingCircularReferences;
    internal bool _detectingCircularReferences;
    internal bool _isCalculatingDataTableCell;
    internal StructuredReferenceThisRowMode _structuredReferenceThisRowMode;
    internal AsyncFunctionManager _asyncFunctionManager;
    /// <summary>
    /// Reference source of the formula now evaluated. GetValue falls back to it when the caller
    /// passes a null source, and a null reference source resolves to it when precedents are
    /// recorded.
    /// </summary>
    internal IReferenceSource _contextRefSource;
    internal int _contextRow;
    internal int _contextColumn;
    /// <summary>
    /// Position inside the array result being computed. GetContextualArrayItemRef reads array
    /// constants at these offsets, and EnterContext resets them to zero.
    /// </summary>
    internal int _arrayRowOffset;
    internal int _arrayColumnOffset;
    internal int _arrayRowCount;
    internal int _arrayColumnCount;

    /// <summary>
    /// Snapshots pushed by EnterContext; _contextStackCount is the number in use, and the array
    /// grows to 4 and then doubles.
    /// </summary>
    private ContextData[] _contextStack;
    internal int _contextStackCount;

    internal bool _gettingHyperlinkUrl;
    /// <summary>
    /// Only its nullness is read: SetEmptyCell produces an empty value while it is null and a zero
    /// otherwise.
    /// </summary>
    internal object _emptyCellEvaluatedValue;

    /// <summary>
    /// Precedents gathered for the current context. PrecedentNodeLength counts used slots, and
    /// PrecedentNodeArrayLength mirrors the array length, so every Array.Resize below assigns both
    /// in the same statement.
    /// </summary>
    internal PrecedentNode[] PrecedentNodes;
    internal int PrecedentNodeLength;
    internal int PrecedentNodeArrayLength;
    internal DynamicArray<PrecedentNode> SortedPrecedentNodes;
    internal bool _circularDetected;
    internal bool _continueIfCircular;

    /// <summary>
    /// The percent symbol is cached from the culture by the Culture setter and read by
    /// TryConvertToDouble.
    /// </summary>
    private SCG.CultureInfo _cultureInfo;
    private ICalcEngineLanguagePackage _languagePackage;
    private string _percentSymbol;

    internal bool _date1904;
    internal bool _preferCaching;

    /// <summary>
    /// Case-insensitive map from a bound name to its innermost value. Each value links to the
    /// binding it shadows through _overrideValue, which Push and Pop use as a stack.
    /// </summary>
    internal Dictionary<string, EvaluatedNameValue> _evaluatedNameValueDict;

    /// <summary>
    /// The base implementation returns 0 whatever the value; being virtual, it can be overridden by
    /// derived contexts.
    /// </summary>
    internal virtual double Sum(Value value)
    {
      return 0;
    }

    internal virtual double Today()
    {
      // Takes the floor of the current serial, keeping only the whole-day part. With _date1904
      // set, 1462 is subtracted first, just as Now does.
      return Math.Floor(_date1904 ? 
        CalcHelper.ToNumber(DateTime.Now.Ticks,ExcelDateTimeCompatible) - 1462 : 
        CalcHelper.ToNumber(DateTime.Now.Ticks, ExcelDateTimeCompatible));
    }

    internal double Int(double value)
    {
      // A ceiling that is approximately equal to the value wins over the floor, so a value such as
      // 2.9999999999999996 returns 3 instead of 2. A zero ceiling is excluded, so a tiny negative
      // such as -1e-20 still floors to -1.
      double def = Math.Ceiling(value);
      if (def != 0 && MathOptimizer.ApproxEqual(def, value))
        return def;
      else
        return Math.Floor(value);
    }

    internal double Ceiling(double number, double significance)
    {
      // The quotient is rounded up and then scaled back. For example, Ceiling(2.5, 1) gives 3, and
      // Ceiling(-2.5, -2) gives a quotient of 1.25, rounded to 2, times -2 to return -4.
      double result = MathOptimizer.Ceiling(number / significance);
      // The rounded quotient is scaled back only when it is at least 1 or the significance is
      // positive. Ceiling(2.5, -1) gives a quotient of -2.5 and a ceiling of -2, fails both tests
      // and ends in #NUM.
      if (result >= 1 || significance > 0)
      {
        result *= significance;

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          // Results smaller in magnitude than the smallest normal double are returned as exactly
          // 0.
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      // A zero number or significance never reports an error. For example, Ceiling(0, -1) has a
      // ceiling of 0, skips the scaling and returns 0 silently.
      if (number != 0 && significance != 0 && _calcError == 0)
        _calcError = CalcError.Number;
      return 0;
    }

    /// <summary>
    /// Copies a rectangular range into valuesArray, which must be at least as large as the range,
    /// using zero-based result coordinates and walking column by column. One pooled Value receives
    /// each cell, and the AllocValue here is balanced by the DeallocValue at the end.
    /// </summary>
    internal void GetValues(IReferenceSource source, ref RangeReference rangeRef, ArrayConstants valuesArray)
    {
      Value topLeft = AllocValue();

      // The flag is forced to true while reading so that GetValue sees spilled arrays. Both
      // branches perform the same loop; the else branch also restores the caller's setting
      // afterwards.
      bool tmpIgnoreArray = _enableSpilledArray;
      if(tmpIgnoreArray)
      {
        int column = rangeRef.Column;
        int column2 = rangeRef.Column2;

        for(int resultColumn = 0; column <= column2; column++, resultColumn++)
        {
          int row = rangeRef.Row;
          int row2 = rangeRef.Row2;

          for(int resultRow = 0; row <= row2; row++, resultRow++)
          {
            GetValue(source, row, column,topLeft, true);
            topLeft.AssignValue(this, ref valuesArray.GetArrayItemRef(resultRow,resultColumn),false, true);
          }
        }
      }
      else
      {
        _enableSpilledArray = true;

        int column = rangeRef.Column;
        int column2 = rangeRef.Column2;

        for(int resultColumn = 0; column <= column2; column++, resultColumn++)
        {
          int row = rangeRef.Row;
          int row2 = rangeRef.Row2;

          for(int resultRow = 0; row <= row2; row++, resultRow++)
          {
            GetValue(source, row, column,topLeft, true);
            topLeft.AssignValue(this, ref valuesArray.GetArrayItemRef(resultRow,resultColumn),false, true);
          }
        }

        _enableSpilledArray = tmpIgnoreArray;
      }

      DeallocValue();
    }

    internal double CeilingPrecise(double number, double significance)
    {
      // The sign of the significance is ignored. For example, CeilingPrecise(-4.3, 2) gives a
      // quotient of -2.15, a ceiling of -2 and a result of -4.
      significance = Math.Abs(significance);

      double result = MathOptimizer.Ceiling(number / significance);
      // A zero ceiling returns 0 directly, with no error. Only an overflow of the scaled result
      // reports #NUM.
      if (result != 0)
      {
        result *= significance;
        double num1;
        if ((num1 = Math.Abs(result)) <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
        else if (number != 0 && significance != 0 && _calcError == 0)
          _calcError = CalcError.Number;
      }
      return 0;
    }

    internal double FloorPrecise(double number, double significance)
    {
      // Mirrors CeilingPrecise with the floor. For example, FloorPrecise(-4.3, 2) gives a quotient
      // of -2.15, a floor of -3 and a result of -6; on overflow, 0 comes back without an error
      // being set.
      significance = Math.Abs(significance);

      double result = MathOptimizer.Floor(number / significance);
      if (result != 0)
      {
        result *= significance;
        double num1;
        if ((num1 = Math.Abs(result)) <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      return 0;
    }

    internal double Mod(double number, double divisor)
    {
      double q = number / divisor;

      // The result takes the sign of the divisor. For example, Mod(-3, 2) gives q = -1.5, a floor
      // of -2 and -3 - (-4) = 1.
      double result = number - Math.Floor(q) * divisor;
      double num1 = Math.Abs(result);

      // A quotient of 2^27 or more, including an infinite one from a zero divisor, is rejected.
      // NaN, as from Mod(0, 0), also fails the comparison and lands in the error branch.
      if (Math.Abs(q) < INFINITIVE_TRIGONOMETRY_VALUE && num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return result;
      }

      if (_calcError == 0)
        _calcError = (divisor == 0) ? CalcError.DivideByZero : CalcError.Number;
      
      return 0;
    }

    internal double Rand()
    {
      return _random.NextDouble();
    }

    internal virtual double Now()
    {
      // Whole days plus the time-of-day fraction. The 1904 adjustment is the same one Today uses.
      return _date1904 ?
        CalcHelper.ToNumber(DateTime.Now.Ticks, ExcelDateTimeCompatible) - 1462 :
        CalcHelper.ToNumber(DateTime.Now.Ticks, ExcelDateTimeCompatible);
    }

    internal double Power(double value, double power)
    {
      // The power is taken with the absolute exponent first; negative exponents are then handled
      // as a reciprocal. For example, Power(2, -3) computes 8 and returns 1/8.
      double result = MathOptimizer.Pow(value, Math.Abs(power));

      // NaN, as from a negative base with a fractional exponent, becomes #NUM.
      if (double.IsNaN(result)) //it does not checked double.outofrange here.
      {
        if (_calcError == 0)
          _calcError = CalcError.Number;

        return 0;
      }

      if (power <= 0)
      {
        if (power == 0)
        {
          // Any non-zero base raised to 0 gives 1, while 0 raised to 0 is #NUM.
          if (value != 0)
            return 1;

          if (_calcError == 0)
            _calcError = CalcError.Number;

          return 0;
        }

        // A zero base with a negative exponent would divide by zero, so it reports #DIV/0!.
        if (result == 0)
        {
          if (_calcError == 0)
            _calcError = CalcError.DivideByZero;

          return 0;
        }

        // When the positive-exponent result is too large to invert meaningfully, the signed
        // exponent is evaluated directly with Math.Pow.
        if (Math.Abs(result) < double.MaxValue)
          result = 1 / result;
        else
          result = Math.Pow(value, power);
      }

      double num = Math.Abs(result);

      if (num > double.MaxValue)
      {
        if (_calcError == 0)
          _calcError = CalcError.Number;

        return 0;
      }

      // An underflowed result is returned as 0 without any error.
      if (num < 2.2250738585072014E-308)
        return 0;

      return result;
    }

    internal double Radians(double number)
    {
      // Only underflow is checked here; multiplying by π/180 cannot push a finite input to
      // infinity.
      number = number * (Math.PI / 180);

      if (Math.Abs(number) < 2.2250738585072014E-308)
        return 0;

      return number;
    }

    internal double Degrees(double number)
    {
      // Multiplying by 180/π can overflow for very large inputs, and that overflow is reported as
      // #NUM.
      number = number * (180 / Math.PI);

      if (Math.Abs(number) <= double.MaxValue)
        return number;

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Exp(double number)
    {
      // Math.Exp never returns a negative number, so no absolute value is needed. For example,
      // Exp(710) overflows to infinity and gives #NUM, while Exp(-800) underflows and is flushed
      // to 0.
      number = Math.Exp(number);

      if (number <= double.MaxValue)
      {
        if (number < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Log10(double number)
    {
      // Log10(0) is negative infinity and a negative argument gives NaN; both fail the range test
      // and give #NUM. Log10(1) is 0 and is returned through the flush.
      number = Math.Log10(number);

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Log(double number)
    {
      // The same checks as Log10 apply, but with the natural logarithm.
      number = Math.Log(number);

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Log(double number, double @base)
    {
      // Math.Log with base 1 returns NaN, which is reported below as #DIV/0!; every other failure
      // becomes #NUM.
      number = Math.Log(number, @base);
      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 >= 2.2250738585072014E-308)
          return number;

        // A zero result, as for Log(1, 10), is valid unless the base is 0, in which case it falls
        // through to the error.
        if (@base != 0)
          return 0;
      }

      // default error type should be num!
      Error = (@base == 1) ? CalcError.DivideByZero : CalcError.Number; 

      // Unlike most helpers, this path goes through the Error setter, so an error recorded earlier
      // is kept.
      return 0;
    }

    internal double Sign(double number)
    {
      // NaN fails both comparisons and yields -1.
      if (number > 0)
        return 1;
      if (number >= 0)
        return 0;
      else
        return -1;
    }

    internal double Fact(double number)
    {
      // The fraction is dropped before the lookup, so Fact(5.9) returns the entry for 5. Only
      // indices 0 to 170 exist in the table, and anything else is #NUM.
      int n = (int)Math.Floor(number);

      if (n >= 0 && n < 171) 
        return MathOptimizer.FactorialPrecalculatedValues[n];

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double FactDouble(double number)
    {
      // Multiplies n, n-2, n-4 and so on while the factor stays above 1. For example, 7 gives
      // 7*5*3 = 105, 0 and 1 give 1, and a fractional input is truncated by the int cast.
      if (number >= 0 && number <= 300.999999999999)
      {
        double result = 1.0;

        for (int n = (int)number; n > 1; n -= 2)
          result *= n;

        return result;
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double Floor(double number, double significance)
    {
      // Floor(-2.5, -2) gives a quotient of 1.25, a floor of 1 and a result of -2. Floor(2.5, -2)
      // gives a floor of -2 with a negative significance, skips the scaling and ends in #NUM.
      double t = MathOptimizer.Floor(number / significance);

      if (t >= 0 || significance > 0)
      {
        t *= significance;
        double num1 = Math.Abs(t);
        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return t;
        }
      }

      // A zero number never errors. Otherwise a zero significance reports #DIV/0!, and any other
      // rejected case reports #NUM.
      if (number != 0 && _calcError == 0)
        _calcError = (significance == 0) ? CalcError.DivideByZero : CalcError.Number;

      return 0;
    }

    internal double Cos(double number)
    {
      // NaN or arguments of 2^27 or more in magnitude fall through to #NUM.
      if (Math.Abs(number) < INFINITIVE_TRIGONOMETRY_VALUE)
      {
        number = Math.Cos(number);

        if (Math.Abs(number) < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Cosh(double number)
    {
      // The hyperbolic cosine is at least 1, so only overflow to infinity matters; NaN input also
      // fails the comparison.
      number = Math.Cosh(number);

      if (number <= double.MaxValue)
      {
        if (number < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }


    internal double Sin(double number)
    {
      // The same 2^27 argument bound as Cos applies.
      if (Math.Abs(number) < INFINITIVE_TRIGONOMETRY_VALUE)
      {
        number = Math.Sin(number);

        if (Math.Abs(number) < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Sinh(double number)
    {
      // Overflow in either direction is caught through the absolute value.
      number = Math.Sinh(number);

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Tan(double number)
    {
      // The same 2^27 argument bound as Cos applies. An exact pole cannot occur with a double
      // argument, so only the bound and underflow are checked.
      if (Math.Abs(number) < INFINITIVE_TRIGONOMETRY_VALUE)
      {
        number = Math.Tan(number);

        if (Math.Abs(number) < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Tanh(double number)
    {
      // Tanh stays within -1 to 1, so in practice only NaN input reaches the error branch.
      number = Math.Tanh(number);

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }


    internal double Acos(double number)
    {
      // Arguments outside -1 to 1 make Math.Acos return NaN, which fails the comparison and
      // reports #NUM. Acos(1) is 0.
      number = Math.Acos(number);

      if (number <= double.MaxValue)
      {
        if (number < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Acosh(double number)
    {
      // Computed as ln(x + sqrt(x² - 1)) and restricted to x ≥ 1. A result above 360, which
      // includes the infinity that results when x² overflows, is rejected with #NUM.
      if (number >= 1)
      {
        number = Math.Log(number + Math.Sqrt(number * number - 1));

        if (number <= 360)
        {
          if (number < 2.2250738585072014E-308)
            return 0;

          return number;
        }
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Asin(double number)
    {
      // Inputs outside -1 to 1 give NaN and therefore #NUM.
      number = Math.Asin(number);

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Asinh(double number)
    {
      // Computed as ln(x + sqrt(x² + 1)). Results larger than 360 in magnitude are rejected with
      // #NUM.
      number = Math.Log(number + Math.Sqrt(number * number + 1));

      double num1 = Math.Abs(number);

      if (num1 <= 360) 
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Atan(double number)
    {
      // Atan is bounded by π/2, so only NaN input reaches the error.
      number = Math.Atan(number);

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Atan2(double xNumber, double yNumber)
    {
      // The arguments are swapped into Math.Atan2(y, x), because this function takes x first.
      double result = Math.Atan2(yNumber, xNumber);

      double num1 = Math.Abs(result);

      if (num1 <= double.MaxValue)
      {
        if (num1 >= 2.2250738585072014E-308)
          return result;

        // A zero angle is valid when x is non-zero, as for Atan2(1, 0). Both coordinates being
        // zero gives #DIV/0!.
        if (xNumber != 0)
          return 0;

        if (_calcError == 0)
          _calcError = CalcError.DivideByZero;
      }
      else if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Atanh(double number)
    {
      // Computed as ½·ln((1+x)/(1-x)). At x = 1 the ratio is infinite and beyond ±1 it is
      // negative, giving NaN; both cases report #NUM.
      number = 0.5 * Math.Log((1 + number) / (1 - number));

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Trunc(double number, double digitsCount)
    {
      // Digit counts of -309 or less truncate everything to 0. Counts of 325 or more leave the
      // number untouched, and anything between is cast to int, dropping its fraction.
      if (digitsCount <= -309)
        return 0;

      if (digitsCount < 325)
        MathOptimizer.Truncate(ref number, (int)digitsCount);

      return number;
    }

    internal double Round(double value, double decimalDigits)
    {
      // The digit count is truncated by CastToInt, which can record #NUM for huge values, and
      // capped at 17. The factor is 10 raised to its absolute value.
      int num = Math.Min(CastToInt(decimalDigits), 17);

      double factor = MathOptimizer.TenExponent(Math.Abs(num));

      double wholePart = 0;
      double rawRounded = value;

      // Negative digit counts scale down, round and scale back up. For example, Round(1234.5, -2)
      // gives 12.345, rounds to 12 and returns 1200.
      if (num < 0)
        value = value / factor;
      else if (num > 0)
      {
        value = value * factor;
        if (Double.IsInfinity(value))
        {
          wholePart = Math.Truncate(value);
          value = rawRounded - wholePart;
        }
      }

      // Halves round away from zero. For example, 2.5 becomes ApproxFloor(3.0) = 3, and -2.5
      // becomes ApproxCeiling(-3.0) = -3; values that are already integral skip this step.
      if (value != Math.Truncate(value))
      {
        if (value < 0)
          value = MathOptimizer.ApproxCeiling(value - 0.5);
        else
          value = MathOptimizer.ApproxFloor(value + 0.5);
      }

      if (num < 0)
        return value * factor;
      else if (num > 0)
        return wholePart + value / factor;
      else
        return value;
    }

    /// <summary>
    /// Errors go to the context argument, which need not be this instance.
    /// </summary>
    internal double RoundUporDown(EvaluationContext context, double number, double digits, bool isRoundUp)
    {
      if (digits > -309)
      {
        // Digit counts of 325 or more return the number unchanged. Counts of -309 or less return
        // 0, with #NUM only when rounding a non-zero number up.
        if (digits < 325)
        {
          int count = context.CastToInt(digits);
          return MathOptimizer.RoundUpOrDown(number, count, isRoundUp);
        }
        return number;// 2^ digits
      }
      else if (isRoundUp && number != 0)
      {
        context.Error = CalcError.Number;
        return 0;
      }

      return 0;
    }

    internal double MRound(double number, double multiple)
    {
      if (multiple != 0)
      {
        // A negative quotient means the number and the multiple have opposite signs, which is
        // rejected with #NUM. A zero multiple returns 0 without an error.
        double result = number / multiple;
        if (result < 0)
          this.Error = CalcError.Number;
        else
        {
          // The return value is discarded; the call is made only so that an infinite or NaN
          // quotient records #NUM before the check on the next line.
          this.ProcessNumber(result);
          if ((_calcError == 0) && (result >= 0))
            return this.ProcessNumber(this.Math_Floor(result, 0) * multiple);
        }
      }

      return 0;
    }

    /// <summary>
    /// Uses the same digit-range guard as Trunc: -309 or less gives 0, 325 or more leaves the
    /// number unchanged, and everything in between is passed to MathOptimizer.Floor.
    /// </summary>
    private double Math_Floor(double number, double digitsCount)
    {
      if (digitsCount > -309)
      {
        if (digitsCount < 325)
        {
          MathOptimizer.Floor(ref number, (int)digitsCount);
          return number;
        }
        return number; // 2^ digits
      }

      return 0;
    }

    internal double Fisher(double number)
    {
      // Computed as ½·ln((1+x)/(1-x)). x = 1 produces infinity and |x| > 1 produces NaN, both
      // reported as #NUM.
      number = Math.Log((number + 1) / (1 - number)) * 0.5;

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double FisherInv(double number)
    {
      number = Math.Exp(number * 2);

      // Computed as (e^{2y} - 1)/(e^{2y} + 1). For large y, for example y = 400, e^{800} is +∞ and
      // the quotient is ∞/∞ = NaN.
      double result = (number - 1) / (number + 1);
      double num1 = Math.Abs(result);

      // When the quotient is NaN only because the exponential overflowed, the lines below return
      // the limit 1 instead of an error.
      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return result;
      }

      //WORKAROUND
      if (number == double.PositiveInfinity)
        return 1;
      if (number == double.NegativeInfinity)
        return -1;
      //End Workaround

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Even(double number)
    {
      // Rounds away from zero to an even integer. For example, Even(3) gives ceil(1.5)·2 = 4,
      // Even(-1) gives ceil(0.5)·-2 = -2, and Even(0) gives 0.
      if (number <= 0)
        return (Math.Ceiling(number * -0.5) * -2);

      return (Math.Ceiling(number * 0.5) * 2);
    }

    internal double Odd(double number)
    {
      // Odd(2) gives ceil(0.5)·2 + 1 = 3. Inputs from 0 to 1 return 1, and Odd(-2) gives
      // ceil(1.5)·-2 + 1 = -3.
      if (number > 1)
        return (Math.Ceiling((number - 1) * 0.5) * 2 + 1);

      if (!(number < 0))
        return 1;
      return (Math.Ceiling((number - 1) * -0.5) * -2 + 1);
    }

    internal bool IsEven(double number)
    {
      // Only the integral part of the magnitude is tested. For example, 3.7 floors to 3 and is
      // odd, so the result is false.
      number = Math.Abs(number);

      if (number <= double.MaxValue)
      {
        // Zero, subnormal values and magnitudes above 1E+16, where every double is an integer too
        // large for this test, are all reported as even.
        if (number >= 2.2250738585072014E-308 && number <= 1E+16)
        {
          // Inside this range the floored value fits in a long, so bit 0 gives the parity.
          long integralPart = (long)Math.Floor(number);
          return (integralPart & 1) == 0;
        }

        // 2^ is even number
        return true;
      }

      // error
      Error = CalcError.Number;
      return false;
    }

    internal bool IsOdd(double number)
    {
      number = Math.Abs(number);

      // The exact mirror of IsEven: the same ranges, the opposite answers, and #NUM for infinity
      // or NaN.
      if (number <= double.MaxValue)
      {
        if (number >= 2.2250738585072014E-308 && number <= 1E+16)
        {
          long integralPart = (long)Math.Floor(number);
          return (integralPart & 1) != 0;
        }

        // 2^ is not odd number
        return false;
      }

      // error
      Error = CalcError.Number;
      return false;
    }

    internal double Permut(double number, double numberChosen)
    {
      // Both arguments are floored, then must survive the round trip through int; values that do
      // not fit fall through to #NUM.
      number = Math.Floor(number);
      int intnum = (int)number;

      if (intnum == number)
      {
        numberChosen = Math.Floor(numberChosen);
        int intNumberChosen = (int)numberChosen;

        if (intNumberChosen == numberChosen)
        {
          // numberChosen may be at most 171 and may not exceed number; 0 returns 1, and a negative
          // count ends in #NUM.
          if ((intNumberChosen <= 171) && (intnum >= intNumberChosen))
          {
            if (intNumberChosen > 0)
            {

              // For n below 171 with more than 12 chosen, the ratio of two table factorials is
              // used instead of the loop.
              if ((intnum < 171) && (intNumberChosen > 12))
              {
                //(factorial(intnum) / factorial(intnum-intNumberChosen)
                return (MathOptimizer.Factorial(intnum) / MathOptimizer.Factorial(intnum - intNumberChosen));
              }

              // Multiplies n·(n-1)·…·(n-k+1). For example, Permut(5, 3): total starts at 5, then
              // ×3 = 15, then ×4 = 60. Overflow to infinity fails the next test and gives #NUM.
              double total = (double)intnum;
              while (--intNumberChosen != 0)
              {
                total *= intnum - intNumberChosen;
              }
              if (total <= double.MaxValue)
                return total;
            }
            else if (intNumberChosen == 0)
              return 1;
          }
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double Combin(int number, int numberChosen)
    {
      double result = Distribution.Combination(number, numberChosen);

      double num1 = Math.Abs(result);

      // Unlike most helpers, a zero or subnormal result is treated as an error here rather than
      // flushed to 0.
      if (num1 <= double.MaxValue && num1 >= 2.2250738585072014E-308)
        return result;

      Error = CalcError.Number;

      return 0;
    }

    internal double CombinA(int number, int numberChosen)
    {
      // Evaluated as Combin(n + k - 1, n - 1). For example, CombinA(4, 3) becomes Combin(6, 3) =
      // 20. A count of 0 returns 1, and number 0 with a positive count is #NUM.
      if (number >= 0 && numberChosen >= 0)
      {
        if (numberChosen == 0)
          return 1;
        else if (number >= 1)
          return Combin(number + numberChosen - 1, number - 1);
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double Chidist(double x, long degrees)
    {
      // Degrees of freedom are capped at 10000000000. Both x and degrees are halved before being
      // passed to the regularized gamma.
      if (x >= 0 && degrees > 0 && degrees <= 10000000000)
      {
        double result = Distribution.RegularizedGamma(x * 0.5, degrees * 0.5);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double Chiinv(double x, long degrees)
    {
      if (x >= 0 && x <= 1 && degrees > 0 && degrees <= 10000000000)
      {
        // Passes the complement 1 - x, then doubles the result. InverseChiSquaredDistribution does
        // the same without the complement.
        double result = Distribution.ProbabilityDensity(1 - x, degrees * 0.5) * 2;

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double Confidence(double alpha, double stdev, int size)
    {
      if (alpha > 0 && alpha < 1 && stdev > 0 && size > 0)
      {
        // The negated CalculateProbability value for alpha/2 is scaled by the standard deviation
        // over the square root of the sample size.
        double result = -Distribution.CalculateProbability(alpha * 0.5) * stdev / Math.Sqrt(size);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double ConfidenceT(double alpha, double stdev, int size)
    {
      if (alpha > 0 && alpha < 1 && stdev > 0 && size > 1)
      {
        // Uses T_Inv_2T with size - 1 degrees of freedom; that call can record #NUM itself and
        // return 0.
        double result = T_Inv_2T(alpha, size - 1) * stdev / Math.Sqrt(size);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      // A sample of exactly 1 leaves no degrees of freedom and reports #DIV/0!; any other rejected
      // input reports #NUM.
      if (size == 1)
        Error = CalcError.DivideByZero;
      else
        Error = CalcError.Number;

      return 0;
    }

    internal double Expondist(double x, double lambda, bool cumulative)
    {
      if (x >= 0 && lambda > 0)
      {
        // The cumulative form is 1 - e^{-λx}, the density form λe^{-λx}. For example, x = 1 and λ
        // = 2 gives about 0.8647 cumulative.
        double result = cumulative ?
            (1 - Math.Exp((-lambda) * x)) :
            (Math.Exp((-lambda) * x) * lambda);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal int GetDay(double days)
    {
      // With _date1904 set, the serial is shifted by 1462 before conversion.
      if (CalcHelper.IsDateValid(days, _date1904, ExcelDateTimeCompatible))
      {
        if (_date1904)
          days += 1462;
        if (ExcelDateTimeCompatible)
        {
          // Serials below 61 are mapped by hand in compatible mode: 1 to 31 give the day directly,
          // and 32 to 60 give serial - 31, so 60 yields 29.
          if (days < 61)
            return (days < 32) ? (int)days : (int)days - 31;
          // Above that, the serial is converted to milliseconds, rounded and added to a fixed tick
          // base; the other mode uses DateTime.FromOADate.
          return new DateTime((((long)Math.Round(days * 86400000.0)) * 10000) + 599264352000000000).Day;
        }
        return DateTime.FromOADate(days).Day;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal int Month(double days)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(days, _date1904, excelDateTimeCompatible))
      {
        if (_date1904)
        {
          days += 1462;
        }
        // Serials below the mode's lowest date return month 1 instead of converting.
        double lowest = excelDateTimeCompatible ? 1 : -657434d;
        return (days >= lowest) ? CalcHelper.ToDate(days, Date1904, ExcelDateTimeCompatible).Month : 1;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal int Year(double days)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(days, _date1904, excelDateTimeCompatible))
      {
        if (_date1904)
        {
          days += 1462;
        }
        // In compatible mode serials below 1 report year 1900; in the other mode serials below
        // -657434 report year 100.
        if (excelDateTimeCompatible)
        {
          return (days < 1) ? 1900 : CalcHelper.ToDate(days, Date1904, ExcelDateTimeCompatible).Year;
        }
        return (days >= -657434d) ? CalcHelper.ToDate(days, Date1904, ExcelDateTimeCompatible).Year : 100;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal int Hour(double days)
    {
      if (CalcHelper.IsDateValid(days, _date1904, ExcelDateTimeCompatible)) 
      {
        // The serial is rounded to whole milliseconds first, so floating noise in the fraction
        // cannot lower the hour.
        double miliseconds = Math.Round(days * 86400000d, MidpointRounding.AwayFromZero);
        double hours = miliseconds / (60 * 60e3);

        {
          double seconds = (miliseconds / 1000) % 60;

          // A seconds part of 59.5 or more in the last minute of an hour rolls the hour forward.
          // For example, 10:59:59.6 gives about 10.99989 hours, the test adds 1 and 11 is
          // returned.
          if (seconds >= 59.5)
          {
            double minutes = miliseconds / 60e3; //1 minute =  60000 miliseconds
            if (minutes % 60 >= 59)
              hours++;
          }
        }
        // The modulo by 24 discards the whole days carried in the serial.
        return (int)(hours % 24);
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal int Minute(double days)
    {
      if (CalcHelper.IsDateValid(days, _date1904, ExcelDateTimeCompatible)) 
      {
        double miliseconds = Math.Round(days * 86400000d, MidpointRounding.AwayFromZero);

        // Despite its name, this holds the seconds within the current minute. At 59.5 or more a
        // minute is added, so 10:30:59.6 reports 31.
        double minutes = (miliseconds / 1000) % 60;

        double intermediateResult = (minutes >= 59.5) ?
            ((miliseconds / 60e3) + 1) :
            (miliseconds / 60e3);

        return (int)(intermediateResult % 60);
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal int Second(double days)
    {
      if (CalcHelper.IsDateValid(days, _date1904, ExcelDateTimeCompatible)) 
      {
        double miliseconds = Math.Round(days * 86400000d, MidpointRounding.AwayFromZero);

        // Seconds are rounded away from zero and wrapped, so 59.5 becomes 60 and then 0.
        return (int)(Math.Round((miliseconds / 1000) % 60, MidpointRounding.AwayFromZero) % 60);
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal int GetWeekday(double days, int type)
    {
      if (CalcHelper.IsDateValid(days, _date1904, ExcelDateTimeCompatible))
      {
        if (_date1904)
          days += 1462;

        // In compatible mode the serial modulo 7 is used directly. The other mode moves
        // non-positive serials into 1 to 7: 0 gives 7 and -1 gives 6.
        int day = ExcelDateTimeCompatible ? 
          ((int)days % 7) : 
          (((int)days > 0) ? ((int)days % 7) : ((int)days % 7 + 7));

        switch (type)
        {
          case 2:
          case 11:
            // Types 2 and 11 number Monday-first weeks from 1 to 7. For example, day 3 gives (8 %
            // 7) + 1 = 2.
            return ((day + 5) % 7) + 1;

          case 3:
            // Type 3 returns 0 to 6 instead of 1 to 7.
            return (day + 5) % 7;

          case 12:
          case 13:
          case 14:
          case 15:
          case 16:
            // Types 12 to 16 shift the week start by type - 10 days; results of 0 or less are
            // lifted by 7 to stay in 1 to 7.
            day -= type - 10;
            day %= 7;

            if (day > 0)
              return day;

            return day + 7;

          default:
            // Type 1 and every type not listed map a remainder of 0 to 7.
            if (day != 0)
              return day;
            return 7;
        }
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    // excel function here is bit different from cosecant function in math
    internal double Acot(double number)
    {
      // asin(1/√(1+x²)) lies in (0, π/2]. For x ≤ 0 it is reflected to π minus that angle, keeping
      // the result in (0, π). For example, Acot(0) = π/2 and Acot(-1) = 3π/4.
      double result = Math.Asin(1 / Math.Sqrt(1 + number * number));

      if (number <= 0)
        result = Math.PI - result;

      double num1 = Math.Abs(result);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return result;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Acoth(double number)
    {
      // Requires |x| > 1 and computes ½·ln((x+1)/(x-1)); inputs from -1 to 1 report #NUM.
      if (Math.Abs(number) > 1)
      {
        double result = Math.Log((number + 1) / (number - 1)) / 2;

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Cot(double number)
    {
      // Cot(0) is reported as #DIV/0! before any division takes place.
      if (number == 0)
      {
        if (_calcError == 0)
          _calcError = CalcError.DivideByZero;
      }
      else
      {
        // The same 2^27 argument bound as Tan applies, and larger arguments report #NUM.
        if (Math.Abs(number) < INFINITIVE_TRIGONOMETRY_VALUE)
        {
          double result = 1 / Math.Tan(number);

          double num1 = Math.Abs(result);

          if (num1 <= double.MaxValue)
          {
            if (num1 < 2.2250738585072014E-308)
              return 0;

            return result;
          }
        }

        if (_calcError == 0)
          _calcError = CalcError.Number;
      }
      return 0;
    }

    internal double Coth(double number)
    {
      // Tanh(0) is 0, so zero is rejected up front as #DIV/0!.
      if (number == 0)
      {
        if (_calcError == 0)
          _calcError = CalcError.DivideByZero;
      }
      else
      {
        double result = 1 / Math.Tanh(number);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }

        if (_calcError == 0)
          _calcError = CalcError.Number;
      }
      return 0;
    }

    // excel function here is bit different from semi-chord function in math
    internal double Csc(double number)
    {
      // A remainder of exactly 0, as for 0 or Math.PI itself, makes the sine zero in exact
      // arithmetic and is reported as #DIV/0!.
      if (number % Math.PI == 0)
      {
        if (_calcError == 0)
          _calcError = CalcError.DivideByZero;
      }
      else
      {
        // Same 2^27 bound as Sin.
        if (Math.Abs(number) < INFINITIVE_TRIGONOMETRY_VALUE)
        {
          double result = 1 / Math.Sin(number);

          double num1 = Math.Abs(result);

          if (num1 <= double.MaxValue)
          {
            if (num1 < 2.2250738585072014E-308)
              return 0;

            return result;
          }
        }

        if (_calcError == 0)
          _calcError = CalcError.Number;
      }
      return 0;
    }

    internal double Csch(double number)
    {
      double result = Math.Sinh(number);

      // A zero sinh, which comes from a zero input, goes through the Error setter as #DIV/0!.
      if (result == 0)
      {
        Error = CalcError.DivideByZero;
        return 0;
      }

      // Very large inputs make sinh infinite, so the reciprocal is 0 and is returned as 0 rather
      // than as an error.
      double inverseOfCscch = 1 / result;

      double num2 = Math.Abs(inverseOfCscch);

      if (num2 <= double.MaxValue)
      {
        if (num2 < 2.2250738585072014E-308)
          return 0;

        return inverseOfCscch;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal double Sec(double number)
    {
      if ((number / (2d * Math.PI)) % 2 == 1)
      {
        if (_calcError == 0)
          _calcError = CalcError.DivideByZero;
      }
      else
      {
        // Arguments of 2^27 or more in magnitude are rejected with #NUM, as in Cos.
        if (Math.Abs(number) < INFINITIVE_TRIGONOMETRY_VALUE)
        {
          double result = 1 / Math.Cos(number);

          double num1 = Math.Abs(result);

          if (num1 <= double.MaxValue)
          {
            if (num1 < 2.2250738585072014E-308)
              return 0;

            return result;
          }
        }

        if (_calcError == 0)
          _calcError = CalcError.Number;
      }
      return 0;
    }

    internal double Sech(double number)
    {
      // Cosh overflows to infinity for large inputs, so the reciprocal becomes 0 and is returned
      // as 0.
      double result = 1 / Math.Cosh(number);

      double num1 = Math.Abs(result);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return result;
      }

      if (_calcError == 0)
        _calcError = CalcError.Number;

      return 0;
    }

    internal int Unicode(string text)
    {
      // Only the first character, or the first surrogate pair, of the text is examined.
      if (string.IsNullOrEmpty(text))
      {
        Error = CalcError.Value;
        return 0;
      }

      char c2 = text[0];

      // A high surrogate needs a following character; a lone one at the end of the text is
      // #VALUE!.
      if (c2 >= 0xD800 && c2 <= 0xDBFF)
      {
        if (text.Length == 1)
        {
          this.Error = CalcError.Value;
          return 0;
        }

        char highSurrogate = c2;
        char lowSurrogate = text[1];

        if (lowSurrogate < 0xDC00 || lowSurrogate > 0xDFFF)
        {
          return 1;
        }

        // Code page 12000 is UTF-32 in .NET. The four encoded bytes of a valid pair are read back
        // as one Int32 code point.
        Encoding encoding = Encoding.GetEncoding(12000);
        byte[] utf32Bytes = encoding.GetBytes(new char[] { highSurrogate, lowSurrogate }, 0, 2);
        return Math.Abs(BitConverter.ToInt32(utf32Bytes, 0));
      }

      Encoding encoding1 = Encoding.GetEncoding(12000);

      // A lone low surrogate is moved down by 0xD800 into an ordinary character the encoder
      // accepts, then moved back. For example, 0xDC00 encodes 0x0400 and returns 0x0400 + 0xD800 =
      // 0xDC00.
      if (c2 >= 0xDC00 && c2 <= 0xDFFF)
      {
        return Math.Abs(BitConverter.ToInt32(encoding1.GetBytes(new char[] { (char)(c2 - 0xD800) }, 0, 1), 0)) + 0xD800;
      }

      return Math.Abs(BitConverter.ToInt32(encoding1.GetBytes(new char[] { c2 }, 0, 1), 0));
    }

    internal string Unichar(int number)
    {
      // Valid inputs are 1 to 0x10FFFF; zero, negatives and larger values give #VALUE!.
      if (number <= 0 || number > 0x10ffff)
      {
        this.Error = CalcError.Value;
        return "";
      }

      // The surrogate range itself has no character and reports #N/A.
      if (number >= 0xD800 && number <= 0xDFFF)
      {
        this.Error = CalcError.NotAvailable;
        return "";
      }

      if (number < 0x10000)
        return ((char)number).ToString();

      // Supplementary code points are split into a surrogate pair. For example, 0x1F600 minus
      // 0x10000 is 0xF600; the top ten bits, 0x3D, give 0xD83D and the low ten bits, 0x200, give
      // 0xDE00.
      number -= 0x10000;

      return new string(new char[] {
        (char)((number >> 10) + 0xD800),
        (char)((number & 0x3FF) + 0xDC00)
      });
    }

    internal double Phi(double number)
    {
      // No domain check is needed; only a non-finite result becomes #NUM.
      number = Distribution.GetDensityStandartNormalDistribution(number);

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double PermutationA(double number, double chosen)
    {
      // Both arguments must lie in [0, int.MaxValue) and are truncated before the power. For
      // example, PermutationA(3, 2) = 9, and PermutationA(n, 0) = 1.
      if (number >= 0 && number < 2147483647 && chosen >= 0 && chosen < 2147483647)
      {
        number = Math.Pow(Math.Truncate(number), Math.Truncate(chosen));

        double num1 = Math.Abs(number);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return number;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double PDuration(double rate, double pv, double fv)
    {
      if (rate > 0 && pv > 0 && fv > 0)
      {
        // Computed as (ln fv - ln pv)/ln(1 + rate). For example, rate 0.025, pv 2000 and fv 2200
        // give ln 1.1 / ln 1.025, about 3.86.
        double result = (Math.Log(fv) - Math.Log(pv)) / Math.Log(1 + rate);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }

        // An infinite or NaN result reports #DIV/0!, as when the rate is so small that ln(1 +
        // rate) evaluates to 0.
        Error = CalcError.DivideByZero;
      }
      else
        Error = CalcError.Number;

      return 0;
    }

    internal double Gamma(double number)
    {
      // Positive inputs use exp of GammaLn directly.
      if (number > 0)
        number = Math.Exp(Distribution.GammaLn(number));
      else
      {
        // Non-positive inputs are split into an integer part and a negative fraction. For example,
        // -2.5 gives integralPart 2 and duoPart -0.5.
        int integralPart = (int)Math.Abs(number);

        double duoPart = number + integralPart;

        // Zero and negative integers leave no fraction and go straight to #NUM.
        if (duoPart == 0) goto ERROR_NUM;

        // The sign alternates with (-1)^(integralPart - 1), and the magnitude combines three
        // GammaLn evaluations built from the fraction.
        number = Math.Pow(-1, integralPart - 1) *
        Math.Exp(Distribution.GammaLn(-duoPart)) *
        Math.Exp(Distribution.GammaLn(1 + duoPart)) /
        Math.Exp(Distribution.GammaLn(integralPart + 1 - duoPart));
      }

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

    ERROR_NUM:
      Error = CalcError.Number;

      return 0;
    }

    internal double GammaLn_Precise(double x)
    {
      // Non-positive input, or a non-finite Lanczos result, is #NUM.
      if (x > 0)
      {
        double result = Distribution.Lanczos(x);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double Gauss(double number)
    {
      // The cumulative normal value minus 0.5, so Gauss(0) returns 0 through the flush.
      number = Distribution.NormDistCumulative(number) - 0.5;

      double num1 = Math.Abs(number);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return number;
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double RRI(double nper, double pv, double fv)
    {
      if (nper > 0 && pv > 0 && fv >= 0)
      {
        // Computed as (fv/pv)^(1/nper) - 1. For example, 10 periods from 100 to 200 give 2^0.1 -
        // 1, about 0.0718, and fv = 0 gives -1.
        nper = Math.Pow(fv / pv, 1 / nper) - 1;

        double num1 = Math.Abs(nper);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return nper;
        }
      }

      Error = CalcError.Number; 

      return 0;
    }

    internal double IsoWeeknum(double number)
    {
      // ConvertToDate records #NUM for an invalid serial. The check below also returns 0 when any
      // earlier error is already set.
      DateTime date = ConvertToDate(number);

      if (_calcError == 0)
      {
        if (ExcelDateTimeCompatible)
        {
          // In compatible mode, dates up to LotusErrorDate are moved back one day before the week
          // is counted.
          if (date <= CalcHelper.LotusErrorDate)
          {
            date = date.AddDays(-1);
          }
        }

        int year;

        if ((year = date.Year) == 1900)
        {
          // The first 300 years of the Gregorian calendar(from 00:00:00 on January 1,1900 through 
          // 00:00:00 on January 1,2200) form a repeating cycle of 146,100 days(400 years)
          year += 400;
          // Rebuilding the date from year, month and day drops its time part. Shifting by 400
          // years keeps the weekdays the same in the Gregorian cycle.
          date = new DateTime(year, date.Month, date.Day);
        }
        else if (year == 9999)
        {
          // maximum year in .net
          year -= 400;
          // Moving 9999 back 400 years keeps year + 1, passed to GetFirstMondayOfISOYear below,
          // inside DateTime's range, where year 10000 would throw.
          date = new DateTime(year, date.Month, date.Day);
        }

        // A date before 29 December cannot belong to next year's week 1, so the candidate ISO year
        // drops by one and the first check below tests the date's own year.
        if (date < new DateTime(year, 12, 29))
          year--;

        DateTime firstWeekOfCurrentYear = GetFirstMondayOfISOYear(year + 1);

        // If the date falls before that year's first ISO Monday, counting starts from the previous
        // ISO year instead.
        if (date < firstWeekOfCurrentYear)
          firstWeekOfCurrentYear = GetFirstMondayOfISOYear(year);

        // Whole weeks since the start Monday, plus one. When 4 January is a Friday, a Friday 1
        // January falls before that year's Monday of 4 January and is counted from the prior ISO
        // year.
        return (((date - firstWeekOfCurrentYear).Days) / (int)7) + 1;
      }
      return 0;
    }

    private DateTime GetFirstMondayOfISOYear(int isoYear)
    {
      // 4 January always lies in ISO week 1, so the Monday on or before it starts the ISO year.
      DateTime firstThursday = new DateTime(isoYear, 1, 4);
      int dayOfWeek = (int)firstThursday.DayOfWeek;
      // DayOfWeek numbers Sunday as 0; mapping it to 7 makes AddDays(1 - dayOfWeek) step back six
      // days to Monday instead of forward one.
      if (dayOfWeek == 0)
        dayOfWeek = 7; // Sunday

      return firstThursday.AddDays(1 - dayOfWeek);
    }

    internal double Binom_Dist(int number_s, int trials, double probability, bool cumulative)
    {
      // No input validation is done here; only a non-finite result becomes #NUM.
      double result = cumulative ?
          Distribution.BinomialCumulative(number_s, trials, probability) :
          Distribution.Binomial(number_s, trials, probability);

      double num1 = Math.Abs(result);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return result;
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double T_Dist(double x, long deg_freedom, bool cumulative)
    {
      if (deg_freedom > 0)
      {
        double num = Math.Abs(x);
        double result;

        if (cumulative)
        {
          result = Distribution.StudentLeftTailedTDistributionCumulative(x, deg_freedom);

          // The cumulative value is complemented for negative x.
          if (x < 0) result = 1 - result;
        }
        else
          result = Distribution.StudentLeftTailedTDistribution(x, deg_freedom);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      // Zero degrees of freedom report #DIV/0! for the density and #NUM for the cumulative form;
      // negative degrees report #NUM.
      if (deg_freedom == 0)
      {
        if (!cumulative)
          Error = CalcError.DivideByZero;
        else
          Error = CalcError.Number;
      }
      else
        Error = CalcError.Number;

      return 0;
    }

    internal double T_Inv_2T(double probability, int deg_freedom)
    {
      if (probability >= 0 && probability <= 1 && deg_freedom > 0)
      {
        // The inverse beta with shape parameters (df/2, 0.5) is converted to a t value as
        // √(df·(1-b)/b).
        double result = Distribution.InverseBetaCumulative(probability, deg_freedom * 0.5, 0.5);

        result = Math.Sqrt(((double)deg_freedom) - (deg_freedom * result)) /
                 Math.Sqrt(result);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }

        // When the conversion gives a non-finite value, the input is forgiven only at probability
        // exactly 1, which yields 0; otherwise the result is #NUM.
        if (probability == 1)
          return 0;
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double T_Dist_2T(double probability, long deg_freedom)
    {
      if (probability >= 0 && deg_freedom > 0)
      {
        // The first argument is passed on as the x value, with 2 tails.
        double result = Distribution.TailedStudentTDistribution(probability, deg_freedom, 2);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double Beta_Inv(double probability, double alpha, double beta,
        double lowerBound, double upperBound)
    {
      if (alpha > 0 && beta > 0 && probability > 0 && probability <= 1 && upperBound > lowerBound)
      {
        double result = Distribution.InverseBetaCumulative(probability, alpha, beta);
        // Scales the unit-interval inverse onto [lowerBound, upperBound]. For example, 0.25 with
        // bounds 10 and 30 gives 15.
        result = (result * (upperBound - lowerBound)) + lowerBound;

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    /// <summary>
    /// Hook with an empty base implementation; the source reference passes through unchanged.
    /// </summary>
    internal virtual void ReflectActualReferenceSource(ref IReferenceSource source)
    {
    }

    internal double Beta_Dist(double x, double alpha, double beta, bool
        cumulative, double lowerBound, double upperBound)
    {
      if (alpha > 0 && beta > 0 && lowerBound < upperBound)
      {
        // x is normalized into the unit interval first. For example, 15 with bounds 10 and 30
        // gives 0.25, and values outside the bounds report #NUM.
        x = (x - lowerBound) / (upperBound - lowerBound);
        if (x >= 0 && x <= 1)
        {
          double result = cumulative ?
              Distribution.BetaDistributionCumulative(x, alpha, beta) :
              Distribution.BetaDistribution(x, alpha, beta, lowerBound, upperBound);

          double num1 = Math.Abs(result);

          if (num1 <= double.MaxValue)
          {
            if (num1 < 2.2250738585072014E-308)
              return 0;

            return result;
          }
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double ChiSquaredDistributionCumulative(double x, long deg_freedom)
    {
      if (x >= 0 && deg_freedom > 0 && deg_freedom <= 10000000000)
      {
        // The arguments are halved before the InverseRegularizedGamma call, with degrees capped at
        // 10000000000 as in Chidist.
        double result = Distribution.InverseRegularizedGamma(0.5 * x, 0.5 * deg_freedom);

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double ChiSquaredDistribution(double x, long deg_freedom)
    {
      if (x >= 0 && deg_freedom > 0 && deg_freedom <= 10000000000)
      {
        double result = 0;

        // Small cases use the closed-form density through this class's Exp and Power, which can
        // record errors of their own. The Log10 test keeps x^(df/2-1) finite; for example, x = 300
        // with df = 40 gives about 99.1.
        if (deg_freedom <= 100 && x <= 300 && (Math.Log10(x) * deg_freedom) <= 100)
          result = (Exp(-x / 2) * Power(x, (deg_freedom / 2d) - 1)) /
                     (Power(2, deg_freedom / 2d) * Distribution.Factorial(deg_freedom / 2.0));
        else
          result = Math.Exp(
              -x / 2 +
              Math.Log(x) * ((double)deg_freedom / 2 - 1) -
              (Math.Log(2.0) * ((double)deg_freedom / 2) + GammaLn_Precise((double)deg_freedom / 2))
              );

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double InverseChiSquaredDistribution(double probability, long deg_freedom)
    {
      if (probability >= 0 && probability <= 1 && deg_freedom > 0 && deg_freedom <= 10000000000)
      {
        // Like Chiinv but without the complement of the probability.
        double result = Distribution.ProbabilityDensity(probability, 0.5 * deg_freedom) * 2;

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double GetPercentileQuartile(double k, bool quartile, bool exclusive)
    {
      // Works on the segment callers left in _doubleArray; an empty segment ends in #NUM.
      int length = _doubleArray.SegmentLength;

      if (length != 0)
      {
        _doubleArray.Sort();
        // For quartiles, k is truncated to an integer from 0 to 4 and scaled by 0.25, so 2.7
        // becomes 0.5.
        if (quartile && k >= 0 && k <= 4)
          k = CastToInt(k) * .25;

        if (k >= 0 && k <= 1)
        {
          double result;
          int count, index;
          count = length - 1;

          // The exclusive rank is k·(n+1) - 1 and the inclusive rank is k·(n-1). For example, an
          // exclusive k of 0.1 with n = 5 gives -0.4, which floors to -1, fails the range test and
          // reports #NUM.
          if (exclusive)
          {
            k *= (length + 1);
            k--;
          }
          else
            k *= count;

          result = Math.Floor(k); // should floor works here?
          index = (int)result;

          // Interpolates between neighbouring sorted values. For example, values 1 to 5 with
          // inclusive k = 0.3 give rank 1.2 and 2 + (3 - 2)·0.2 = 2.2.
          if (result >= 0 && result < count)
          {
            double frac = k - result;

            //WORKAROUND
            if (frac <= (k * 0.0000000000000002220446049250313)) // double.epsilon*0.01 (1E-16 lead to forecasting error)					
              return _doubleArray.Values[index + _doubleArray.StartIndex];
            //END WORKAROUND

            index += _doubleArray.StartIndex;

            // StartIndex is added because the segment need not begin at index 0 of Values.
            return _doubleArray.Values[index] + (_doubleArray.Values[index + 1] - _doubleArray.Values[index]) * frac;
          }
          // index == count
          else if (index == count && MathOptimizer.ApproxEqual(k, result)) // Approximate Compare deals with rounding error
          {
            // A rank equal to the last index, as for inclusive k = 1, returns the maximum when k
            // matches it within rounding.
            return _doubleArray.Values[index + _doubleArray.StartIndex];
          }
        }
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double PercentRank(double value, int significance, bool exclusive)
    {
      int length = _doubleArray.SegmentLength;

      // Needs a non-empty segment and positive significance; otherwise the result is #N/A.
      if (length > 0 && significance > 0)
      {
        _doubleArray.Sort();

        double[] values = _doubleArray.Values;
        int start = _doubleArray.StartIndex;
        int tail = start + length;

        int high = tail - 1;
        int low = start;
        int mid = (low + high) >> 1;

        // Binary search for the first sorted element not less than value: it stops once
        // values[mid] ≥ value and the previous element is smaller, so among duplicates the lowest
        // index wins. A value above every element leaves mid on the last index.
        while (low != high)
        {
          if (value > values[mid])
            low = mid + 1;
          else
          {
            if (mid == low || value > values[mid - 1])
              break;

            high = mid - 1;
          }

          mid = (low + high) >> 1;
        }

        if (exclusive)
        {
          // An exact match in the exclusive form ranks as (position + 1)/(n + 1), and a
          // single-element segment returns 1.
          if (value == values[mid])
            value = length == 1 ? 1 : ((double)(mid - start + 1) / (length + 1));

          else if (value < values[mid] && mid > start && value > values[mid - 1])
            value = ((double)(mid - start - 1) +
                (value - values[mid - 1]) / (values[mid] - values[mid - 1]) + 1)
                 / (length + 1);

          else goto one_cell;
        }
        else
        {
          // An exact match in the inclusive form ranks as position/(n - 1). The last element
          // returns 1 directly, which also avoids dividing by zero when n = 1.
          if (value == values[mid])
          {
            if (mid + 1 == tail)
              value = 1;
            else
              value = (double)(mid - start) / (length - 1);
          }
          else if (value < values[mid] && mid > start && value > values[mid - 1])
            value = (double)(mid - start - 1 + (value - values[mid - 1]) /
                (values[mid] - values[mid - 1]))
                / (length - 1);
          else goto one_cell;
        }

        // Truncates to the given number of digits rather than rounding. For example, values 1 to 5
        // with value 2.5 rank (1 + 0.5)/4 = 0.375, and significance 3 gives 375 and then 0.375
        // back; significance above 20 skips truncation.
        if (significance <= 20)
        {
          MathOptimizer.MultiplyBy10Exp(ref value, significance);

          // The exclusive result is rounded to one decimal at the scaled size before flooring, so
          // a product like 374.99999 is not cut down to 374.
          if (exclusive)
            value = Math.Round(value, 1);

          value = Math.Floor(value);
          MathOptimizer.MultiplyBy10Exp(ref value, -significance);
        }

        return value;
      }

    one_cell:
      Error = CalcError.NotAvailable;

      return 0;
    }

    internal double FDist(double x, double numeratorDegrees, double denominatorDegrees)
    {
      // Both degree counts must lie between 1 and 10000000000.
      if (numeratorDegrees >= 1 && numeratorDegrees <= 10000000000 && denominatorDegrees >= 1 && denominatorDegrees <= 10000000000)
      {
        // The beta argument is d2/(d2 + d1·x), with shapes d2/2 and d1/2.
        x = Distribution.BetaDistributionCumulative(
            denominatorDegrees / (denominatorDegrees + numeratorDegrees * x),
            denominatorDegrees * .5, numeratorDegrees * .5);

        double num1 = Math.Abs(x);
        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return x;
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double DollarFr(double decimal_dollar, double fraction)
    {
      double num1 = decimal_dollar;

      decimal_dollar = Math.Truncate(decimal_dollar);
      num1 -= decimal_dollar;

      // The denominator is floored; 0 reports #DIV/0! and negative values report #NUM.
      fraction = Math.Floor(fraction);

      if (fraction == 0)
      {
        Error = CalcError.DivideByZero;
        return 0;
      }

      if (fraction > 0)
      {
        // The fractional part is rescaled by denominator/10^digits. For example, DollarFr(1.125,
        // 16) gives two digits and 0.125·16/100 = 0.02, so 1.02.
        int deg = (int)Math.Ceiling(Math.Log10(fraction));

        num1 = num1 * fraction / (MathOptimizer.TenExponent(deg)) + decimal_dollar;

        double num2 = Math.Abs(num1);

        if (num2 <= double.MaxValue)
        {
          if (num2 < 2.2250738585072014E-308)
            return 0;

          return num1;
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double DollarDe(double fractional_dollar, double fraction)
    {
      double num1 = fractional_dollar;

      fractional_dollar = Math.Truncate(fractional_dollar);
      num1 -= fractional_dollar;
      fraction = Math.Floor(fraction);

      if (fraction == 0)
      {
        Error = CalcError.DivideByZero;
        return 0;
      }

      if (fraction > 0)
      {
        // The inverse of DollarFr. For example, DollarDe(1.02, 16) gives 100·0.02/16 = 0.125, so
        // 1.125.
        int deg = (int)Math.Ceiling(Math.Log10(fraction));

        num1 = (MathOptimizer.TenExponent(deg) * num1) / (fraction) + fractional_dollar;

        double num2 = Math.Abs(num1);

        if (num2 <= double.MaxValue)
        {
          if (num2 < 2.2250738585072014E-308)
            return 0;

          return num1;
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    public double Coupncd(int settlement, int maturity, int frequency, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
        settlement < maturity)
      {
        // Only annual, semiannual and quarterly frequencies and bases 0 to 4 are accepted.
        if (frequency == 1 || frequency == 2 || frequency == 4)
        {
          if (basis >= 0 && basis <= 4)
          {
            int Couppcd = this.Couppcd(settlement, maturity, frequency);
            int iCoupncdMonth, iCoupncdYear;

            // When there is no previous coupon, which happens only for settlement serial 0, the
            // next coupon month is 12/frequency - 1 of year 1900.
            if (Couppcd == 0)
            {
              iCoupncdMonth = 12 / frequency - 1;
              iCoupncdYear = 1900;
            }
            else
            {
              DateTime pcd1 = CalcHelper.ToDate(Couppcd, Date1904, ExcelDateTimeCompatible);
              // Adds one coupon period of 12/frequency months. For example, a previous coupon in
              // month 9 with frequency 2 moves to month 15, which becomes month 3 of the next
              // year.
              iCoupncdMonth = pcd1.Month + (12 / frequency);
              iCoupncdYear = pcd1.Year;

              if (iCoupncdMonth > 12)
              {
                iCoupncdMonth -= 12;
                iCoupncdYear++;
              }
            }

            DateTime Date2 = CalcHelper.ToDate(maturity, Date1904, ExcelDateTimeCompatible);
            int maturityDay = Date2.Day;
            int maturityDaysInMonth = CalcHelper.GetDaysInMonth(Date2.Year, Date2.Month);
            int DaysInMonth = CalcHelper.GetDaysInMonth(iCoupncdYear, iCoupncdMonth);

            // The coupon keeps the maturity day, clamped to the target month. A maturity on the
            // last day of its month pins every coupon to a month end.
            if (Date2.Day == maturityDaysInMonth || maturityDay > DaysInMonth)
              maturityDay = DaysInMonth;

            int ret = CalcHelper.GetDaysFromBaseDate(iCoupncdYear, iCoupncdMonth, maturityDay, Date1904, false, excelDateTimeCompatible);

            // A result below the mode's lowest serial records #NUM, but the serial is still
            // returned.
            if (ret < (excelDateTimeCompatible ? 0 : -657435d))
              Error = CalcError.Number;

            return ProcessNumber(ret);
          }
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double Coupdaysnc(int settlement, int maturity, int frequency, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
        settlement < maturity)
      {
        if (frequency == 1 || frequency == 2 || frequency == 4)
        {
          if (basis >= 0 && basis <= 4)
          {
            double retVal;
            // Bases 0 and 4 count days on a 30/360 calendar between settlement and the next
            // coupon; other bases take the actual difference in serials.
            switch (basis)
            {
              case 0:
              case 4:
                {
                  /* next coupon date */
                  int daysToCoupncd = (int)Coupncd(settlement, maturity, frequency, basis);

                  // The previous coupon is needed only for the US 31st rule below.
                  int Couppcd = this.Couppcd(settlement, maturity, frequency);
                  DateTime ComputedSettlement = CalcHelper.ToDate(settlement, _date1904, ExcelDateTimeCompatible);
                  DateTime ComputedPCD = CalcHelper.ToDate(daysToCoupncd, _date1904, ExcelDateTimeCompatible);

                  int iSettlementDay = ComputedSettlement.Day;
                  int iSettlementmonth = ComputedSettlement.Month;
                  int iSettlementyear = ComputedSettlement.Year;
                  int iPcdday = ComputedPCD.Day;
                  int iPcdmonth = ComputedPCD.Month;
                  int iPcdyear = ComputedPCD.Year;

                  // Whole months between settlement and the next coupon, with years folded in.
                  int months = (iPcdmonth - iSettlementmonth) + (12 * (iPcdyear - iSettlementyear));
                  retVal = 0;

                  /******************************/
                  if (basis == 0)
                  {
                    /* Day convention US*/
                    if (iSettlementDay == 31) {
                      // A settlement on the 31st counts as day 30 when it is on or one day after
                      // the previous coupon; otherwise it rolls to the 1st of the next month, and
                      // the month gap is recomputed.
                      if((settlement==Couppcd) || (settlement==(Couppcd+1))) 
                        iSettlementDay = 30; /* special convertion*/
                      else
                      {
                        iSettlementDay = 1;
                        iSettlementmonth ++;
                        if(iSettlementmonth>12)
                        {
                          iSettlementmonth-=12;
                          iSettlementyear ++;
                        }
                        months=(iPcdmonth-iSettlementmonth)+(12*(iPcdyear-iSettlementyear));       
                      }
                    }

                    // Within one month the count is the day difference, except that a coupon on
                    // the month's last day counts as day 30.
                    if (months == 0)
                      retVal = (iPcdday == CalcHelper.GetDaysInMonth(iPcdyear,iPcdmonth)) ?
                          30 - iSettlementDay  : //DD
                          iPcdday - iSettlementDay; //DD
                    else
                    {
                      // Across months the count is (30 - settlement day) + 30 per full month
                      // between + the coupon day. A settlement on the last day of February that
                      // equals the previous coupon contributes 0 for its own month.
                      if((iSettlementmonth==2) && 
                          (CalcHelper.GetDaysInMonth(iSettlementyear,iSettlementmonth)==iSettlementDay) &&
                          (settlement==Couppcd))
                        retVal=0.0;
                      else
                        retVal=30-iSettlementDay;

                      retVal+=((months-1)*30.0);

                      retVal += ((iPcdday == CalcHelper.GetDaysInMonth(iPcdyear, iPcdmonth)) ?
                          30.0 : 
                          iPcdday);
                    }
                  }
                    /******************************/
                  else
                  {
                    /* Day convention Euro*/
                    if(iSettlementDay==31) iSettlementDay=30;
                    // Both days are capped at 30. For example, basis 4 with settlement on the 15th
                    // and a coupon two months later on the 15th gives 15 + 30 + 15 = 60.
                    if(iPcdday==31) iPcdday=30;

                    if(months==0) retVal=iPcdday-iSettlementDay; /* DD*/
                    else
                    {
                      retVal=30-iSettlementDay; /* DD*/
                      retVal+=((months-1)*30.0);
                      retVal+=iPcdday;
                    }
                  }
                  break;
                }
              default:
                {
                  retVal = Coupncd(settlement, maturity, frequency, basis) - settlement;
                  break;
                }
            }
            return ProcessNumber(retVal);
          }
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal int Couppcd(int settlement, int maturity, int frequency)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;
      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) && (settlement < maturity))
      {
        if ((frequency == 1) || (frequency == 2) || (frequency == 4))
        {
          // Serial 0 returns 0, and callers such as Coupncd treat 0 as having no previous coupon.
          if (settlement == 0)
            return 0;
          DateTime dateSettlement = CalcHelper.ToDate(settlement, _date1904, ExcelDateTimeCompatible);
          int iSettlementMonth = dateSettlement.Month;
          int iSettlementYear = dateSettlement.Year;
          int iSettlementDay = dateSettlement.Day;
          DateTime dateMaturity = CalcHelper.ToDate(maturity, _date1904, ExcelDateTimeCompatible);
          int iMaturityDay = dateMaturity.Day;
          int iMaturityMonth = dateMaturity.Month;
          int iMaturityYear = dateMaturity.Year;
          // The first candidate takes the maturity's month and day in the settlement's year, with
          // the day clamped to the month length.
          int iPcdDay = iMaturityDay;
          int iPcdYear = iSettlementYear;
          int iPcdMonth = iMaturityMonth;
          int iPcdDaysInMonth = CalcHelper.GetDaysInMonth(iPcdYear, iPcdMonth);
          if (iPcdDay > iPcdDaysInMonth)
            iPcdDay = iPcdDaysInMonth;
          int iPcdDate = CalcHelper.GetDaysFromBaseDate(iPcdYear, iPcdMonth, iPcdDay, _date1904, false, excelDateTimeCompatible);
          double minDate = (excelDateTimeCompatible ? 0d : -657435d);
          if (iPcdDate < minDate)
          {
            Error = CalcError.Number;
            return 0;
          }
          // A candidate after settlement moves back one year. Below the lowest supported year it
          // becomes serial 0 instead of a real date.
          if (iPcdDate > settlement)
          {
            iPcdYear--;
            iPcdDaysInMonth = CalcHelper.GetDaysInMonth(iPcdYear, iPcdMonth);
            if (iPcdDay > iPcdDaysInMonth)
              iPcdDay = iPcdDaysInMonth;
            int lowest = excelDateTimeCompatible ? 1900 : 100;
            if (iPcdYear < lowest)
            {
              iPcdDay = 0;
              iPcdMonth = 1;
              iPcdYear = lowest;
              iPcdDate = 0;
            }
            else
              iPcdDate = CalcHelper.GetDaysFromBaseDate(iPcdYear, iPcdMonth, iPcdDay, _date1904, false, excelDateTimeCompatible);
            if (iPcdDate < minDate)
            {
              Error = CalcError.Number;
              return 0;
            }
          }
          // Whole coupon periods between the candidate and settlement are added at once. For
          // example, maturity on the 15th of month 11, frequency 2 and settlement on the 10th of
          // month 5 give a candidate in month 11 of the prior year, six months, one coupon, and
          // month 5.
          int months = (iSettlementMonth - iPcdMonth) + (12 * (iSettlementYear - iPcdYear));
          int nCoupon = (months * frequency) / 12;
          iPcdMonth += ((nCoupon * 12) / frequency);
          if (iPcdMonth > 12)
          {
            iPcdYear++;
            iPcdMonth -= 12;
          }
          iPcdDaysInMonth = CalcHelper.GetDaysInMonth(iPcdYear, iPcdMonth);
          if (iPcdDay > iPcdDaysInMonth)
            iPcdDay = iPcdDaysInMonth;
          int pcdtot = CalcHelper.GetDaysFromBaseDate(iPcdYear, iPcdMonth, iPcdDay, _date1904, false, excelDateTimeCompatible);
          if (pcdtot < minDate)
          {
            Error = CalcError.Number;
            return 0;
          }
          int toty = dateMaturity.Year;
          int lastMonthDay = CalcHelper.GetDaysInMonth(toty, dateMaturity.Month);
          // Steps back 12/frequency months while the candidate is in settlement's month on a later
          // day. Continuing the example, the 15th of month 5 is after the 10th, so it steps to the
          // 15th of month 11 of the prior year and returns that.
          while (true)
          {
            iPcdDaysInMonth = CalcHelper.GetDaysInMonth(iPcdYear, iPcdMonth);
            // A maturity on a month end keeps every candidate on the last day of its month.
            if (dateMaturity.Day == lastMonthDay || iPcdDay > iPcdDaysInMonth)
              iPcdDay = iPcdDaysInMonth;
            if ((iSettlementMonth != iPcdMonth) || (iSettlementYear != iPcdYear) || (iSettlementDay >= iPcdDay))
            {
              int ret = CalcHelper.GetDaysFromBaseDate(iPcdYear, iPcdMonth, iPcdDay, _date1904, false, excelDateTimeCompatible);
              if (ret >= minDate)
                return ret;
              Error = CalcError.Number;
              return 0;
            }
            iPcdMonth -= (12 / frequency);
            if (iPcdMonth < 1)
            {
              iPcdMonth += 12;
              iPcdYear--;
            }
            iPcdDay = iMaturityDay;
            iPcdDaysInMonth = CalcHelper.GetDaysInMonth(iPcdYear, iPcdMonth);
            // After each step, the maturity day is restored and clamped again, so an earlier clamp
            // to a shorter month does not carry over.
            if (iPcdDay > iPcdDaysInMonth || iMaturityDay == CalcHelper.GetDaysInMonth(iMaturityYear, iMaturityMonth))
              iPcdDay = iPcdDaysInMonth;
          }
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    internal double Coupnum(int settlement, int maturity, int frequency, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
        settlement < maturity)
      {
        if (frequency == 1 || frequency == 2 || frequency == 4)
        {
          // Zero serials are rejected here, although Couppcd itself would accept settlement 0.
          if (basis >= 0 && basis <= 4 && settlement != 0 && maturity != 0)
          {
            int cupPcd = Couppcd(settlement, maturity, frequency);

            DateTime matValue = CalcHelper.ToDate(maturity, Date1904, ExcelDateTimeCompatible);
            int y12 = matValue.Year;
            int m12 = matValue.Month;

            matValue = CalcHelper.ToDate(cupPcd, Date1904, ExcelDateTimeCompatible);

            int yearCalcResult = y12 - matValue.Year;
            int monthCalcResult =  m12 - matValue.Month;

            // Months from the previous coupon to maturity times frequency over 12. For example, 24
            // months with frequency 2 gives 4.
            int coupNumCalcResult = (12 * yearCalcResult + monthCalcResult) * frequency / 12;

            return ProcessNumber(coupNumCalcResult);
          }
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double Coupdays(int settlement, int maturity, int frequency, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
        settlement < maturity)
      {
        if (frequency == 1 || frequency == 2 || frequency == 4)
        {
          if (basis >= 0 && basis <= 4)
          {
            double temp;

            // Basis 1 measures the actual days between the surrounding coupons; basis 3 uses
            // 365/frequency and the rest 360/frequency, so frequency 4 on basis 0 gives 90.
            if (basis == 1) //Actual/ActualyN
            {
              temp = Coupncd(settlement, maturity, frequency, basis) -
                     Couppcd(settlement, maturity, frequency);
            }
            else if (basis == 3)
            {
              temp = 365.0 / frequency;
            }
            else
            {
              temp = 360.0 / frequency;
            }

            return ProcessNumber(temp);
          }
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    public double Coupdaybs(int settlement, int maturity, int frequency, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
        settlement < maturity)
      {
        if (frequency == 1 || frequency == 2 || frequency == 4)
        {
          if (basis >= 0 && basis <= 4)
          {
            // Serial 0 returns 0 before Couppcd is consulted.
            if (settlement == 0)
              return 0;

            int result = 0;
            int Couppcd = this.Couppcd(settlement, maturity, frequency);

            switch (basis)
            {
              // 0 30/360 , 4 : 30/360 European
              case 0:
              case 4: // On 30/360
                {
                  // The European form of Days360 is used for basis 4 and the US form for basis 0.
                  result = (int)(Days360(Couppcd, settlement, (basis == 4)));

                  DateTime maturityDate;

                  // Basis 0 annual bonds maturing on or after 28 February with settlement on a
                  // 31st get one extra day.
                  if (basis == 0 && frequency == 1 &&
                    (maturityDate = (CalcHelper.ToDate(maturity, _date1904, ExcelDateTimeCompatible))).Month == 2 &&
                    maturityDate.Day >= 28 &&
                    (CalcHelper.ToDate(settlement, _date1904, ExcelDateTimeCompatible)).Day == 31)
                  {
                    result++;
                  }
                  // A negative 30/360 count is clamped to 0.
                  if (result < 0)
                    result = 0;
                  break;
                }
              default:
                {
                  // The other bases count actual days since the previous coupon.
                  result = (settlement - Couppcd);
                  break;
                }
            }

            return ProcessNumber(result);
          }
        }
      }
      Error = CalcError.Number;
      return 0;
    }

    private int DaysBetweenBasis(int from, int to, int basis)
    {
      int direction;

      // The dates are put in ascending order, and the sign is kept in direction.
      if (from > to)
      {
        Utils.Swap(ref from, ref to);
        direction = -1;
      }
      else
        direction = 1;

      switch (basis)
      {
        case 1:
        case 2:
        case 3://no need to use direction here
          // Bases 1 to 3 return the actual day difference after the swap, without the sign, so the
          // result is never negative.
          return to - from;
        case 4:
          return direction * Days_Between_BASIS_30E_360(from, to);
        case 5:
          return direction * Days_Between_BASIS_30Ep_360(from, to);
        case 6:
          return direction * Days_Between_BASIS_MSRB_30_360_SYM(from, to);
        case 0:
        // Basis 0 and any value not listed, including negatives, use the US NASD 30/360 rule.
        default:
          return direction * Days_Between_BASIS_US_NASD_30_360(from, to);
      }
    }

    private int Days_Between_BASIS_30E_360(int fromSerial, int toSerial)
    {
      DateTime from = CalcHelper.ToDate(fromSerial, _date1904, ExcelDateTimeCompatible);
      DateTime to = CalcHelper.ToDate(toSerial, _date1904, ExcelDateTimeCompatible);

      int yearDifference = from.Year;
      int monthdifference = from.Month;
      int fromDay = from.Day;

      int toYear = to.Year;
      int monthto = to.Month;
      int toDay = to.Day;

      // Under 30E/360 every 31st counts as the 30th. For example, from the 31st of month 1 to the
      // 31st of month 3 of the same year gives 2·30 + 0 = 60.
      if (fromDay == 31)
        fromDay = 30;

      if (toDay == 31)
        toDay = 30;

      return (((toYear - yearDifference) * 360) + ((monthto - monthdifference) * 30) + (toDay - fromDay));
    }

    private int Days_Between_BASIS_30Ep_360(int fromSerial, int toSerial)
    {
      DateTime from = CalcHelper.ToDate(fromSerial, _date1904, ExcelDateTimeCompatible);
      DateTime to = CalcHelper.ToDate(toSerial, _date1904, ExcelDateTimeCompatible);

      int yearDifference = from.Year;
      int monthdifference = from.Month;
      int fromDay = from.Day;

      int toYear = to.Year;
      int monthto = to.Month;
      int toDay = to.Day;

      if (fromDay == 31)
        fromDay = 30;

      // Here a closing 31st rolls to the 1st of the next month rather than capping. For example,
      // from the 15th to the 31st of month 1 gives month 2, day 1, so 30 + (1 - 15) = 16.
      if (toDay == 31)
      {
        toDay = 1;
        monthto++;
      }

      return (((toYear - yearDifference) * 360) + ((monthto - monthdifference) * 30) + (toDay - fromDay));
    }

    private int Days_Between_BASIS_MSRB_30_360_SYM(int fromSerial, int toSerial)
    {
      DateTime from = CalcHelper.ToDate(fromSerial, _date1904, ExcelDateTimeCompatible);
      DateTime to = CalcHelper.ToDate(toSerial, _date1904, ExcelDateTimeCompatible);

      int yearDifference = from.Year;
      int monthdifference = from.Month;
      int fromDay = from.Day;

      int toYear = to.Year;
      int monthto = to.Month;
      int toDay = to.Day;

      //This block is called EOMonthRule(MSRB) in matlab
      //from -> to
      //02/28/X -> 02/30/X
      //02/31/X -> 03/01/X
      //02/yy/X -> 02/30/X
      //yy/28/X -> yy/30/X
      //yy/29/X -> yy/30/X
      if (monthdifference == 2 && IsLastDayOfMonth(from))
        fromDay = 30;

      // Both February month ends become day 30 before the 31st rules run.
      if (monthto == 2 && IsLastDayOfMonth(to))
        toDay = 30;

      // A closing 31st is capped only when the start day is already 30 or 31. The start day's own
      // cap comes after, so a start on the 31st still satisfies the test.
      if (toDay == 31 && fromDay >= 30)
        toDay = 30;

      if (fromDay == 31)
        fromDay = 30;

      return (((toYear - yearDifference) * 360) + ((monthto - monthdifference) * 30) + (toDay - fromDay));
    }

    private int Days_Between_BASIS_US_NASD_30_360(int fromSerial, int toSerial)
    {
      DateTime from = CalcHelper.ToDate(fromSerial, _date1904, ExcelDateTimeCompatible);
      DateTime to = CalcHelper.ToDate(toSerial, _date1904, ExcelDateTimeCompatible);

      int yearDifference = from.Year;
      int monthDifference = from.Month;
      int fromDay = from.Day;

      int toYear = to.Year;
      int monthTo = to.Month;
      int toDay = to.Day;

      //This block is called V2003 in matlab
      //SIA - 003
      //if the starting date of a month is the last day of February, 
      //the 30/360 calcuation is adjusted as stated below. 
      bool isFromDayLastFeb = (monthDifference == 2 && IsLastDayOfMonth(from));
      // A closing February month end becomes day 30 only when the start is also a February month
      // end.
      bool isToDayLastFeb = (monthTo == 2 && IsLastDayOfMonth(to));

      if (isFromDayLastFeb && isToDayLastFeb)
        toDay = 30;

      if (isFromDayLastFeb)
        fromDay = 30;

      //SIA - 001
      if (toDay == 31 && fromDay >= 30)
        toDay = 30;

      if (fromDay == 31)
        fromDay = 30;

      // For example, from the last day of a non-leap February to 31 March: the start becomes 30
      // and the end, 31 with a start of 30 or more, becomes 30, giving 30 + 0 = 30.
      return (((toYear - yearDifference) * 360) + ((monthTo - monthDifference) * 30) + (toDay - fromDay));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool IsLastDayOfMonth(DateTime from)
    {
      // Compares the day against DateTime.DaysInMonth for that year and month.
      return DateTime.DaysInMonth(from.Year, from.Month) == from.Day;
    }

    internal double Duration(int settlement, int maturity, double coupon, double yld, int frequency, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;
      bool date1904 = _date1904;

      if (CalcHelper.IsDateValid(settlement, date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(maturity, date1904, excelDateTimeCompatible) &&
        settlement < maturity && coupon >= 0 && yld >= 0)
      {
        if (frequency == 1 || frequency == 2 || frequency == 4)
        {
          if (basis >= 0 && basis <= 4)
          {
            // Needs the coupon count, the days per period, and the previous coupon serial, from
            // which the days already elapsed in the current period are counted on the same basis.
            int num1 = (int)Coupnum(settlement, maturity, frequency, basis);
            double num2 = Coupdays(settlement, maturity, frequency, basis);
            int num3 = Couppcd(settlement, maturity, frequency);

            double num4 = DaysBetweenBasis(num3, settlement, basis);

            if (basis == 0) //US 30/360
            {
              // The adjustment below adds a day when the previous coupon is a February month end
              // and settlement falls on a 31st.
              DateTime pcd = DateTime.FromOADate(num3);

              if (pcd.Month == 2 && IsLastDayOfMonth(pcd))
              {
                if (CalcHelper.ToDate(settlement, date1904, excelDateTimeCompatible).Day == 31)
                  num4++;
              }
            }

            // num6 is the fraction of the current period still to run; every cash flow time is
            // measured from settlement in periods.
            double num5 = num2 - num4;
            double num6 = num5 / num2;
            // The redemption of 100 is discounted over (coupons - 1) + num6 periods and weighted
            // by that time.
            double num7 = 100 / MathOptimizer.Pow(1 + yld / frequency, (num1 - 1d) + num6);
            double num8 = num7 * (((num1 - 1d) + num6));

            // Each coupon of 100·coupon/frequency is discounted at index + num6 periods; the
            // weighted sum over the price sum gives periods, and dividing by frequency converts to
            // years.
            for (int index = 0; index < num1; ++index)
            {
              double num9 = (double)index + num6;
              double num10 = 100 * coupon / (frequency * MathOptimizer.Pow(1 + yld / frequency, num9));
              num7 += num10;
              num8 += num10 * num9;
            }

            return num8 / num7 / frequency;
          }
        }
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double Effect(double nominal_rate, double npery)
    {
      if (nominal_rate > 0)
      {
        // Periods per year are floored and must be at least 1.
        npery = Math.Floor(npery);

        if (npery >= 1)
        {
          // Computed as (1 + r/n)^n - 1. For example, 0.0525 with n = 4 gives about 0.05354.
          npery = MathOptimizer.Pow(1 + nominal_rate / npery, npery) - 1;

          double num1 = Math.Abs(npery);

          if (num1 <= double.MaxValue)
          {
            if (num1 < 2.2250738585072014E-308)
              return 0;

            return npery;
          }
        }
      }

      Error = CalcError.Number;

      return 0;
    }

    private double FinancialAdd(double pv, double fv)
    {
      double result = pv + fv;
      double num1 = Math.Abs(result);

      // Returns the sum of the two arguments, but treats a zero or subnormal sum as 0.
      if (num1 <= double.MaxValue)
      {
        // If the sum's exponent falls more than 49 below the first argument's, the result is
        // treated as cancellation residue and becomes 0. A zero operand skips that test.
        if (num1 >= 2.2250738585072014E-308 &&
            (pv == 0 || fv == 0 ||
            MathOptimizer.ExtractExponent(ref result) - MathOptimizer.ExtractExponent(ref pv) >= -49))
          return result;
      }
      else
        Error = CalcError.Number;

      return 0;
    }

    internal double Pmt(double rate, double nper, double pv, double fv, double type)
    {
      double denominator, numerator;

      if (rate != 0)
      {
        // result is (1 + rate)^nper.
        double result = MathOptimizer.Pow(rate + 1, nper);
        // If that growth factor overflows, the limiting payment is used: -rate·pv, or -rate·pv/(1
        // + rate) when payments fall at the start of the period.
        if (CoreRT.IsInfinityOrNaN(result))
        {
          denominator = 1;
          if (type == 0)
            numerator = (-rate) * pv;
          else
          {
            numerator = (-(rate * pv)) / (1 + rate);
          }
        }
        else
        {
          // Any non-zero type counts as payment at period start. For example, rate 0.1, 2 periods,
          // pv 100 and type 0 give 0.1·121/(1 - 1.21), about -57.619.
          if (type == 0)
            denominator = 1 - result;
          else
            denominator = (1 + rate) * (1 - result);

          numerator = rate * (FinancialAdd(fv, (pv * result)));
        }
      }
      else
      {
        // With a zero rate the payment is -(pv + fv)/nper; nper 0 then reaches the #DIV/0! check
        // below.
        denominator = nper;
        numerator = -(FinancialAdd(pv, fv));
      }

      if (denominator == 0)
      {
        Error = CalcError.DivideByZero;
        return 0;
      }

      // A negligible numerator returns 0 without an error.
      if (Math.Abs(numerator) >= 2.2250738585072014E-308)
      {
        double payment = (numerator  / denominator);
        double num1 = Math.Abs(payment);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return payment;
        }

        Error = CalcError.Number;
      }

      return 0;
    }

    internal double CumIpmt(double rate, double nper, double pv, double start_period, double end_period, double type)
    {
      // nper, start, end and type are truncated to int before validation.
      int nInt = (int)nper;

      int iStart, iEnd;

      iStart = (int)start_period;
      iEnd = (int)end_period;

      int actype = (int)type;

      // Requires a positive rate, periods and pv, 1 ≤ start ≤ end ≤ nper, and type 0 or 1.
      if (rate > 0 && nInt > 0 && pv > 0 && iStart >= 1 && iEnd >= iStart && type >= 0 && actype <= 1 && iEnd <= nInt)
      {
        double payment = Pmt(rate, nInt, pv, 0, actype);

        // Continues only if Pmt did not record an error.
        if (_calcError == 0)
        {
          double cumInterest = 0;

          // Walks the amortisation table, adding interest for the periods from start to end. With
          // type 1 the first period carries no interest.
          double interest = (actype == 1) ? 0 : (-pv * rate);

          pv += payment - interest;

          if (1 >= iStart)
            cumInterest += interest;

          // For example, rate 0.1, 2 periods and pv 100 give payment -57.619. Period 1 has
          // interest -10, leaving 52.381; period 2 has -5.238, for a total of -15.238.
          for (int period = 2; period <= iEnd; period++)
          {
            interest = -pv * rate;
            pv += payment - interest;

            if (period >= iStart)
              cumInterest += interest;
          }

          return ProcessNumber(cumInterest);
        }
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double CumPrinc(double rate, double nper, double pv, double start_period, double end_period, double type)
    {
      int nInt = (int)nper;

      int iStart, iEnd;

      iStart = (int)start_period;
      iEnd = (int)end_period;

      int actype = (int)type;

      // Unlike CumIpmt, the end check compares end_period against the untruncated nper.
      if (rate > 0 && nInt > 0 && pv > 0 && iStart >= 1 && iEnd >= iStart && type >= 0 && actype <= 1 && end_period <= nper)
      {
        double payment = Pmt(rate, nInt, pv, 0, actype);

        if (_calcError == 0)
        {
          double cumPrincipal = 0;

          // Principal is the payment minus the period's interest. Continuing the CumIpmt example,
          // -47.619 and -52.381 sum to -100 over both periods.
          for (int period = 1; period <= iEnd; period++)
          {
            double interest = (actype == 1 && period == 1) ? 0 : (-pv * rate);
            double Principal = payment - interest;

            pv += Principal;

            if (period >= iStart)
              cumPrincipal += Principal;
          }

          return ProcessNumber(cumPrincipal);
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double LogNorm_Dist(double x, double mean, double standard_dev, bool cumulative)
    {
      if (x > 0 && standard_dev > 0)
      {
        // The cumulative form passes (ln x - mean)/sd to the standard normal CDF; the density is
        // the lognormal formula written out.
        double result = cumulative ?
            Distribution.StandardNormalCumulativeDistribution((Math.Log(x) - mean) / standard_dev) :
            (1 / Math.Sqrt(2 * Math.PI * x * x * standard_dev * standard_dev)) *
                Math.Exp((-0.5) * (Math.Pow((Math.Log(x) - mean) / standard_dev, 2)));

        double num1 = Math.Abs(result);

        if (num1 <= double.MaxValue)
        {
          if (num1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double Norm_S_Dist(double z, bool cumulative)
    {
      // No range check is done, and errors are not flushed.
      if (!cumulative)
        return Distribution.GetDensityStandartNormalDistribution(z);
      else
        return Distribution.StandardNormalCumulativeDistribution(z);
    }

    internal double Days360(double start_date, double end_date, bool isEuropeanMethod)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;
      if (CalcHelper.IsDateValid(start_date, _date1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(end_date, _date1904, excelDateTimeCompatible))
      {
        int month1, day1, year1, maxday2, month2, year2, day2;

        // Months and days are held zero-based. A day at or past maxday2 becomes 29, so the 31st,
        // and in the US method the last day of February, counts as the 30th.
        if (start_date != 0)
        {
          DateTime date = CalcHelper.ToDate(start_date, _date1904, ExcelDateTimeCompatible);
          month1 = date.Month - 1;
          day1 = date.Day - 1;
          year1 = date.Year;
          maxday2 = (month1 == 1) && !isEuropeanMethod ? (CalcHelper.IsLeapYearExcelCompatible(year1) ? 28 : 27) : 29;
          if (day1 >= maxday2)
            day1 = 29;
        }
        else
        {
          // Serial 0 counts as day -1 of January 1900, one day before the 1st.
          month1 = 0;
          day1 = -1;
          year1 = 1900;
          maxday2 = (month1 == 1) && !isEuropeanMethod ? CalcHelper.IsLeapYearExcelCompatible(year1) ? 28 : 27 : 29;
        }

        if (end_date != 0)
        {
          DateTime date = CalcHelper.ToDate(end_date, _date1904, ExcelDateTimeCompatible);

          month2 = date.Month - 1;
          day2 = date.Day - 1;
          year2 = date.Year;
          // A closing 31st counts as the 30th only when the start was already capped or the
          // European method applies. For example, the 31st of month 1 to the 31st of month 3 gives
          // 2·30 = 60.
          if (day2 > 29 && (day1 >= maxday2 || isEuropeanMethod))
            day2 = 29;
        }
        else
        {
          month2 = 0;
          day2 = -1;
          year2 = 1900;
        }

        // Each date becomes year·360 + month·30 + day, and the difference is returned.
        return (year2 * 360 + month2 * 30 + day2) - (year1 * 360 + month1 * 30 + day1);
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double YearFrac(int start_date, int end_date, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(start_date, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(end_date, _date1904, excelDateTimeCompatible))
      {
        if (basis >= 0 && basis <= 4)
        {
          int month1, day1, year1, month2, day2, year2;

          // The two dates are swapped if needed, so the result never depends on argument order.
          if (start_date > end_date)
          {
            int modifier;
            modifier = start_date;
            start_date = end_date;
            end_date = modifier;
          }

          double result = 0;

          switch (basis)
          {
            case 0://US INDEPENDENT
              {
                DateTime date0 = CalcHelper.ToDate(start_date, _date1904, ExcelDateTimeCompatible);
                month1 = date0.Month;
                day1 = date0.Day;
                year1 = date0.Year;

                date0 = CalcHelper.ToDate(end_date, _date1904, ExcelDateTimeCompatible);
                month2 = date0.Month;
                day2 = date0.Day;
                year2 = date0.Year;

                // A start on the last day of February gets special treatment: a closing 31st is
                // kept at 31 against a start of 30, and two February month ends count as equal
                // days.
                if (month1 == 2 && day1 == CalcHelper.GetDaysInMonth(year1, month1))
                {
                  if (day2 == 31)
                  {
                    day1 = 30;
                    result = ((double)(year2 - year1) * 360 + (month2 - month1) * 30 + day2 - day1) / 360;
                  }
                  else if (month2 == 2 && day2 == CalcHelper.GetDaysInMonth(year2, month2))
                  {
                    day1 = 30;
                    result = ((double)(year2 - year1) * 360 + (month2 - month1) * 30 + 30 - day1) / 360;
                  }
                  else
                  {
                    int larg = month1 == 2 ? (CalcHelper.IsLeapYearExcelCompatible(year1) ? 29 : 28) : 30;

                    if (day1 >= larg)
                      day1 = 30;
                    if (day2 > 30 && day1 >= larg)
                      day2 = 30;

                    double counted = ((double)(year2 - year1) * 360 + (month2 - month1) * 30 + day2 - day1);

                    result = counted / 360.0;
                  }
                }
                else
                {
                  // Ordinary starts use the usual 30/360 caps: a start at or beyond 30, or beyond
                  // the end of February, becomes 30, and then a closing 31st becomes 30 too.
                  int larg = month1 == 2 ? (CalcHelper.IsLeapYearExcelCompatible(year1) ? 29 : 28) : 30;

                  if (day1 >= larg)
                    day1 = 30;
                  if (day2 > 30 && day1 >= larg)
                    day2 = 30;

                  double counted = ((double)(year2 - year1) * 360 + (month2 - month1) * 30 + day2 - day1);

                  result = counted / 360.0;
                }
                break;
              }
            case 1://ACTUAL ACTUAL
              {

                double
                    divisor = 365;

                int days = end_date - start_date;

                DateTime date = CalcHelper.ToDate(start_date, _date1904, ExcelDateTimeCompatible);
                year1 = date.Year;
                month1 = date.Month;

                date = CalcHelper.ToDate(end_date, _date1904, ExcelDateTimeCompatible);
                year2 = date.Year;

                // Dates within one year divide by that year's length.
                if (year1 != year2)
                {
                  if (year1 + 1 == year2)
                  {
                    // For adjacent years containing a leap year, the divisor is 365, 366 or 365.5,
                    // depending on whether the span exceeds a year and which side of February it
                    // covers.
                    if (CalcHelper.IsLeapYearExcelCompatible(year1))
                    {
                      if (days > 365 && (days != 366 || date.Month >= 3))
                      {
                        divisor = 365.5;
                      }
                      else if (month1 >= 3)
                        divisor = 365;
                      else
                        divisor = 366;
                    }
                    else if (CalcHelper.IsLeapYearExcelCompatible(year2))
                    {
                      if (days > 365 && (days != 366 || month1 < 3))
                      {
                        divisor = 365.5;
                      }
                      else if ((month2 = date.Month) > 2 || (month2 == 2 && date.Day == 29))
                        divisor = 366;
                      else
                        divisor = 365;
                    }
                  }
                  else
                  {
                    // Spans over more than two calendar years divide by 365 plus the share of leap
                    // years. For example, four years with one leap year give 365.25.
                    double sum = 0;
                    double nbYear = 0;
                    for (int i = year1; i <= year2; i++)
                    {
                      ++nbYear;
                      if (CalcHelper.IsLeapYearExcelCompatible(i))
                        sum++;
                    }
                    divisor = 365.0 + (sum / nbYear);
                  }
                }
                else
                {
                  divisor = CalcHelper.IsLeapYearExcelCompatible(year1) ? 366 : 365;
                }

                result = days / divisor;
                break;
              }

            case 2: //ACTUAL 360
              {
                result = ((double)(int)(end_date - start_date)) / (double)(360);
                break;
              }

            case 3: //ACTUAL 365
              {
                result = ((double)(int)(end_date - start_date)) / 365.0;
                break;
              }

            case 4: //Days360
              {
                // Basis 4 uses the European Days360 count over 360.
                result = Days360(start_date, end_date, true) / 360.0;
                break;
              }
          }
          return ProcessNumber(result);
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double AMorDeGrc(double cost, int date_purchased,
        int first_period, double salvage, int period, double rate, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(date_purchased, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(first_period, _date1904, excelDateTimeCompatible) &&
        first_period >= date_purchased && rate > 0 && cost > 0 && salvage >= 0 && period >= 0 &&
        cost >= salvage && basis >= 0 && basis <= 4 && basis != 2)
      {
        // The asset life is the reciprocal of the rate. Lives below 2 are rejected.
        double life = 1 / rate;
        if (life >= 2)
        {
          DateTime date = CalcHelper.ToDate(date_purchased, _date1904, ExcelDateTimeCompatible);

          // The rate is multiplied by a coefficient that depends on the life: above 6 by 2.5, 5 to
          // 6 by 2, 3 to 4 by 1.5 and 2 to 3 unchanged. Lives strictly between 4 and 5 report
          // #NUM.
          if (life > 6)
            rate *= 2.5;
          else if (life >= 5)
            rate *= 2;
          else if (life > 4)
            goto FAIL_NUM;
          else if (life >= 3)
            rate *= 1.5;

          // The first period is prorated by the year fraction from purchase to the end of the
          // first period. Basis 1 instead divides the actual days by the length of the purchase
          // year.
          double yearFraction = YearFrac(date_purchased, first_period, basis);

          if (basis == 1)
            yearFraction = (first_period - date_purchased) / (CalcHelper.IsLeapYearExcelCompatible(date.Year) ? 366.0 : 365.0);

          double temp = yearFraction <= 0 ? 0 : Math.Round(yearFraction * cost * rate, MidpointRounding.AwayFromZero);

          cost -= temp;

          // The period numbers at which the scheme switches to half the remaining cost, and then
          // to all of it. They sit one earlier when the first period's fraction has no whole year.
          int rem = (int)life - ((int)yearFraction == 0 ? 2 : 1);
          int i = rem + 1;

          // Period 0 returns the prorated first amount. Each later period depreciates rate·cost
          // except those two switching points, rounding to whole units.
          for (int x = 0; x != period; x++)
          {
            if (x == rem)
              temp = 0.5 * cost;
            else if (x == i)
              temp = cost;
            else temp = rate * cost;

            temp = Math.Round(temp, MidpointRounding.AwayFromZero);

            // Once the remaining cost is below salvage the depreciation is 0.
            if (cost < salvage)
              return 0;

            cost -= temp;
          }

          return ProcessNumber(temp);
        }
      }

    FAIL_NUM:

      Error = CalcError.Number;
      return 0;
    }

    internal double ACCRINT(int issue, int first_interest, int settlement, double rate,
        double par, int frequency, int basis, bool calc_method)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      int firstInt = first_interest;

      if (CalcHelper.IsDateValid(issue, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(first_interest, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) && issue != 0 && firstInt != 0 && settlement != 0 &&
          issue < settlement && rate > 0 && par > 0)
      {
        if (frequency == 1 || frequency == 2 || frequency == 4)
        {
          if (basis >= 0 && basis <= 4)
          {
            // When settlement is after the first interest date, that date is replaced by its month
            // and day in the settlement's year, moved a year later if that is still before
            // settlement.
            if (settlement > firstInt)
            {
              DateTime firstPassed, settlementDate;
              int currentYear;

              firstPassed = CalcHelper.ToDate(firstInt, _date1904, ExcelDateTimeCompatible);
              settlementDate = CalcHelper.ToDate(settlement, _date1904, ExcelDateTimeCompatible);

              currentYear = firstPassed.Year;
              double minDate = excelDateTimeCompatible ? 0 : -657435d;

              int ret = CalcHelper.GetDaysFromBaseDate(settlementDate.Year, firstPassed.Month, firstPassed.Day, _date1904, false, excelDateTimeCompatible);
              if (ret < minDate)
              {
                Error = CalcError.Number;
                return 0;
              }

              firstPassed = CalcHelper.ToDate(ret, _date1904, ExcelDateTimeCompatible);
              if ((firstPassed.Month < settlementDate.Month) ||
                  (firstPassed.Month == settlementDate.Month && firstPassed.Day < settlementDate.Day))
              {
                //Add one year!
                ret = CalcHelper.GetDaysFromBaseDate(settlementDate.Year + 1, firstPassed.Month, firstPassed.Day, _date1904, false, excelDateTimeCompatible);
                if (ret < minDate)
                {
                  Error = CalcError.Number;
                  return 0;
                }
                firstPassed = CalcHelper.ToDate(ret, _date1904, ExcelDateTimeCompatible);
              }

              // A first interest date of 29 February in a leap year moves forward until it lands
              // in a leap year again.
              if (firstPassed.Month == 2 && firstPassed.Day == 29 && CalcHelper.IsLeapYearExcelCompatible(currentYear))
              {
                while (!CalcHelper.IsLeapYearExcelCompatible(firstPassed.Year))
                {
                  ret = CalcHelper.GetDaysFromBaseDate(firstPassed.Year + 1, firstPassed.Month, firstPassed.Day, _date1904, false, excelDateTimeCompatible);
                  if (ret < minDate)
                  {
                    Error = CalcError.Number;
                    return 0;
                  }
                  firstPassed = CalcHelper.ToDate(ret, _date1904, ExcelDateTimeCompatible);
                }
              }

              firstInt = CalcHelper.GetDaysFromBaseDate(firstPassed.Year, firstPassed.Month, firstPassed.Day, _date1904, false, excelDateTimeCompatible);
              if (firstInt < 0)
              {
                Error = CalcError.Number;
                return 0;
              }
            }

            // Any error already recorded, including one from before this call, returns 0.
            if (Error != 0)
              return 0;

            if (issue == 1)
              return 0;

            double totDays = 0;
            int settleCoupNcd, settleCoupPsd;
            settleCoupPsd = issue;
            // Starting from issue, each pass below takes a coupon period and adds the accrued
            // fraction of it, reckon/coupDays, until the period start reaches settlement.
            settleCoupNcd = Couppcd(issue, firstInt, frequency);
            if (settleCoupNcd == 0)
              return 0;

            while (settleCoupNcd < settlement)
            {
              double coupDays = Coupdays(settleCoupNcd, firstInt, frequency, basis);
              int tempcoupncd = (int)Coupncd(settleCoupPsd, firstInt, frequency, basis);

              if (Error != 0)
                return 0;

              double reckon;

              // The accrued days depend on where settlement and issue fall relative to the
              // period's boundaries. A period cut by settlement uses Coupdaybs, and whole periods
              // use the full coupon days on bases 0 and 4.
              if (settleCoupNcd < settleCoupPsd)
              {
                if (settlement < tempcoupncd)
                {
                  reckon = Coupdaysnc(settleCoupPsd, firstInt, frequency, basis) -
                      Coupdaysnc(settlement, firstInt, frequency, basis);
                }
                else
                {
                  reckon = Coupdaysnc(settleCoupPsd, firstInt, frequency, basis);
                }
              }
              else if (tempcoupncd > settlement)
              {
                reckon = Coupdaybs(settlement, firstInt, frequency, basis);
              }
              else if (((basis != 1) && (basis != 2) && (basis != 3)) || ((tempcoupncd != settlement) && calc_method))
              {
                reckon = coupDays;
              }
              else
              {
                reckon = Coupdaysnc(settleCoupPsd, firstInt, frequency, basis);
              }

              totDays += (reckon / coupDays);
              settleCoupNcd = tempcoupncd;
              settleCoupPsd = settleCoupNcd;
            }

            // The accrued total is par·rate/frequency times the summed period fractions.
            return ProcessNumber(par * (rate / frequency) * totDays);
          }
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double AccrIntM(int issue, int settlement, double rate, double par, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(issue, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          settlement != 0 && issue <= settlement && rate > 0 && par > 0 && basis >= 0 && basis <= 4)
      {
        // Interest is rate·par times the year fraction from issue to settlement; settlement serial
        // 0 is rejected.
        return ProcessNumber(rate * par * YearFrac(issue, settlement, basis));
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double AMORLINC(double cost, int date_purchased,
        int first_period, double salvage, int period, double rate, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(date_purchased, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(first_period, _date1904, excelDateTimeCompatible) &&
        first_period >= date_purchased && rate > 0 && cost > 0 && salvage >= 0 && period >= 0 &&
        cost >= salvage && basis >= 0 && basis <= 4 && basis != 2)
      {
        DateTime date = CalcHelper.ToDate(date_purchased, _date1904, ExcelDateTimeCompatible);

        double purchase = cost;

        // The year fraction gives the prorated first-period depreciation. Basis 1 divides the
        // actual days by the length of the purchase year, as in AMorDeGrc.
        double yearFraction = YearFrac(date_purchased, first_period, basis);

        if (basis == 1)
          yearFraction = (first_period - date_purchased) / (CalcHelper.IsLeapYearExcelCompatible(date.Year) ? 366.0 : 365.0);

        double temp = yearFraction * rate * cost;
        double result;
        if (period == 0)
          result = temp;
        else
        {
          double Fixerday = cost * rate;

          // Counts how many full periods of cost·rate fit in the depreciable amount left after the
          // first period. For example, cost 1000, salvage 100, rate 0.2 and a fraction of 0.5 give
          // 100 first, then floor(800/200) = 4 full periods of 200.
          int Fixer = (int)Math.Floor((cost - salvage - temp) / Fixerday);

          if (period <= Fixer)
          {
            double rem = (cost - salvage - temp) / (Fixerday);

            result = Fixerday * (rem < 1 ? rem : 1);
          }
          else if (period == Fixer + 1)
          {
            // The period after the full ones takes whatever remains, 0 in the example above; all
            // later periods give 0.
            double remainder = cost - salvage;
            result = remainder - Fixerday * Fixer - temp;
          }
          else
            result = 0;
        }

        return ProcessNumber(result);
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double INTRATE(int settlement, int maturity, double investment, double redemption, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
        CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          settlement < maturity && investment > 0 && redemption > 0 && basis >= 0 && basis <= 4)
      {
        double fraction = YearFrac(settlement, maturity, basis);

        // For example, investment 1000 redeemed at 1014.42 after a quarter year gives 0.01442/0.25
        // = 0.05768.
        return ProcessNumber((redemption - investment) / investment / fraction);
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double SQRTPI(double number)
    {
      // The upper bound keeps number·π finite.
      if (number >= 0 && number <= double.MaxValue / Math.PI)
        return Math.Sqrt(number * Math.PI);

      Error = CalcError.Number;
      return 0;
    }

    internal double NOMINAL(double effect_rate, double npery)
    {
      npery = Math.Floor(npery);

      // The inverse of Effect: n·((1 + e)^(1/n) - 1), with n floored first.
      if (effect_rate > 0 && npery >= 1)
        return ProcessNumber(npery * (MathOptimizer.Pow(effect_rate + 1, (1 / npery)) - 1));

      Error = CalcError.Number;
      return 0;
    }

    internal double PRICEDISC(int settlement, int maturity, double discount, double redemption, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (
          CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          settlement < maturity && discount > 0 && redemption > 0 && basis >= 0 && basis <= 4)
      {
        double fraction = YearFrac(settlement, maturity, basis);

        // For example, redemption 100, discount 0.05 and half a year give 97.5.
        return ProcessNumber(redemption - discount * redemption * fraction);
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double PRICEMAT(int settlement, int maturity, int issue, double rate, double yld, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;
      if (
          CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(issue, _date1904, excelDateTimeCompatible) &&
          settlement < maturity && (issue < settlement && rate >= 0 && yld >= 0 && basis >= 0 && basis <= 4))
      {
        // Both fractions are measured from issue; their difference is the span from settlement to
        // maturity.
        double firstFraction = YearFrac(issue, maturity, basis);
        double secondFraction = YearFrac(issue, settlement, basis);
        double yearFraction = firstFraction - secondFraction;

        return ProcessNumber(((100 + firstFraction * rate * 100) / (1 + yearFraction * yld)) -
               secondFraction * rate * 100);
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double YIELDMAT(int settlement, int maturity, int issue, double rate, double pr, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (
          CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(issue, _date1904, excelDateTimeCompatible) &&
          settlement < maturity && (issue < settlement && rate >= 0 && pr > 0 && basis >= 0 && basis <= 4))
      {
        // Uses the same two issue-based fractions as PRICEMAT.
        double firstFaction = YearFrac(issue, maturity, basis);
        double secondFaction = YearFrac(issue, settlement, basis);
        double yearFraction = firstFaction - secondFaction;

        return ProcessNumber(1 / yearFraction * (((100 + firstFaction * rate * 100) /
            (pr + secondFaction * rate * 100)) - 1));
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double YIELDDISC(int settlement, int maturity, double pr, double redemption, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;
      if (
          CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          settlement < maturity && pr > 0 && redemption > 0 && basis >= 0 && basis <= 4)
      {
        double fraction = YearFrac(settlement, maturity, basis);

        return ProcessNumber((redemption - pr) / (pr) / fraction);
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double DISC(int settlement, int maturity, double pr, double redemption, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (
          CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          settlement < maturity && pr > 0 && redemption > 0 && basis >= 0 && basis <= 4)
      {
        double fraction = YearFrac(settlement, maturity, basis);

        return ProcessNumber((redemption - pr) / (redemption) / fraction);
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double TBILLEQ(double settlement, double maturity, double discount)
    {
      // Serials are floored, and the span may not exceed one actual/actual year.
      settlement = Math.Floor(settlement);
      maturity = Math.Floor(maturity);

      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) && CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          discount > 0 && settlement <= maturity && YearFrac((int)settlement, (int)maturity, 1) <= 1d)
      {
        double difference = maturity - settlement;
        // Spans of up to 182 days use the simple formula. For example, discount 0.0914 over 120
        // days gives 33.361/349.032, about 0.09558.
        if (difference <= 182)
        {
          double firstResult = ProcessNumber(365 * discount / (360 - discount * (maturity - settlement)));
          if (firstResult >= 0)
            return firstResult;
        }
        else
        {
          // Longer spans solve a quadratic; a negative root falls through to #NUM.
          double dur = difference / 365;
          double tmpVar = discount * difference, secondResult;

          if ((secondResult = (((-dur) + Math.Sqrt(dur * dur - (2 * dur - 1) * (tmpVar / (tmpVar - 360))))) / (dur - 0.5)) >= 0)
            return ProcessNumber(secondResult);
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double TBILLPRICE(double settlement, double maturity, double discount)
    {
      settlement = Math.Floor(settlement);
      maturity = Math.Floor(maturity);

      bool excelDateTimeCompatible = ExcelDateTimeCompatible;
      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) && discount > 0 && settlement <= maturity &&
          YearFrac((int)settlement, (int)maturity, 1) <= 1)
      {
        // For example, discount 0.09 over 90 days gives 100·(1 - 0.0225) = 97.75. A non-positive
        // price is #NUM.
        double result = 100 * (1 - discount * (maturity - settlement) / 360d);

        if (result > 0)
          return ProcessNumber(result);
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double TBILLYIELD(double settlement, double maturity, double pr)
    {

      settlement = Math.Floor(settlement);
      maturity = Math.Floor(maturity);

      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          pr > 0 && settlement <= maturity && YearFrac((int)settlement, (int)maturity, 1) <= 1)
      {
        // When settlement equals maturity the day count is 0, so the result is infinite and
        // ProcessNumber reports #NUM.
        return ProcessNumber((100 - pr) / pr * (360 / (maturity - settlement)));
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double RECEIVED(int settlement, int maturity, double investment, double discount, int basis)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      if (CalcHelper.IsDateValid(settlement, _date1904, excelDateTimeCompatible) &&
          CalcHelper.IsDateValid(maturity, _date1904, excelDateTimeCompatible) &&
          settlement < maturity && investment > 0 && discount > 0 && basis >= 0 && basis <= 4)
      {
        double fraction = YearFrac(settlement, maturity, basis);
        double temp = fraction * discount;

        // A discount that would consume the whole amount is rejected with #NUM.
        if (temp < 1)
          return ProcessNumber(investment / (1 - temp));
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double QUOTIENT(double numerator, double denominator)
    {
      if (denominator != 0)
      {
        double result = numerator / denominator;

        // The quotient is truncated toward zero. For example, -7/2 gives -3.5, which becomes -3.
        if (result >= 0)
          return ProcessNumber(Math.Floor(result));
        else
          return ProcessNumber(Math.Ceiling(result));
      }
      else
      {
        Error = CalcError.DivideByZero;
        return 0;
      }
    }

    internal double SERIESSUM(double x, double n, double m, Value coefficients)
    {
      // x = 0 returns 0 with no sum, and reports #NUM only when n is not positive.
      if (x == 0)
      {
        if (n <= 0)
          Error = CalcError.Number; // error

        return 0;
      }

      double s = 0;

      int columnCount = 1, rowCount = 1;

      // Starting from 1×1, the coefficient value reports its own array dimensions.
      coefficients.UpdateArrayDimensions(this, ref rowCount, ref columnCount);

      int length = rowCount * columnCount;

      // A single coefficient gives value·x^n. A negative x with a fractional n gives 0.
      if (length == 1)
      {
        double value = coefficients.GetOneCellAvailableNumberExceptLogical(this);

        if (x < 0 && Math.IEEERemainder(n, 1) != 0)
          s = 0;
        else
          s += value * MathOptimizer.Pow(x, n);

        return ProcessNumber(s);
      }

      // One pooled Value holds each array item; the goto below still reaches DeallocValue, keeping
      // the pool balanced.
      Value keeper = AllocValue();

      // Walks the coefficients row by row. Each numeric, date or time item adds coef·x^n and
      // raises n by m, while empty items are skipped without advancing n. For example, x = 2, n =
      // 1, m = 1 and {1, 2, 3} give 2 + 8 + 24 = 34.
      for (int i = 0; i < rowCount; ++i)
      {
        if (Error != 0) //coefficients default value is REAL so no need to object value control here.
          break;

        bool excelDateTimeCompatible = ExcelDateTimeCompatible;

        for (int k = 0; k < columnCount; ++k)
        {
          coefficients.GetArrayItem(this, i, k, keeper, false);

          if (x < 0 && Math.IEEERemainder(n, 1) != 0)
            s = 0;
          else
            switch (keeper._valueType)
            {
              case ValueType.Empty: break;

              case ValueType.Number: s += keeper._number * MathOptimizer.Pow(x, n); n += m; break;
              case ValueType.DateTime: s += CalcHelper.ToNumber(keeper._date, _date1904, excelDateTimeCompatible) * MathOptimizer.Pow(x, n); n += m; break;
              case ValueType.TimeSpan: s += CalcHelper.ToNumber(keeper._timeSpan) * MathOptimizer.Pow(x, n); n += m; break;
              // Any other item type reports #VALUE! and stops the sum.
              default:
                Error = CalcError.Value;
                goto Cleaning;
            }
        }
      }

      Cleaning:

      DeallocValue();

      return ProcessNumber(s);
    }

    internal double WEEKNUM(double serial_number, int return_type)
    {
      bool excelDateTimeCompatible = ExcelDateTimeCompatible;

      // A pending error skips the calculation and reports #NUM.
      if (_calcError == 0 && CalcHelper.IsDateValid(serial_number, _date1904, excelDateTimeCompatible))
      {
        // Accepted return types are 1, 2, 11 to 17 and 21.
        if ((return_type >= 1 && return_type <= 2) || (return_type >= 11 && return_type <= 17) || return_type == 21)
        {
          int result;

          if (serial_number < (ExcelDateTimeCompatible ? 1 : -657434d))
            result = 0;
          else
          {
            // yearDay is the serial of 1 January of the date's year, and diffDay is the 1-based
            // day of the year.
            int yearDay = CalcHelper.GetDaysFromBaseDate(CalcHelper.ToDate(serial_number,
                    _date1904, ExcelDateTimeCompatible).Year, 1, 1, _date1904, false, excelDateTimeCompatible);

            int diffDay = (int)serial_number - yearDay + 1;
            int remip;

            result = MathOptimizer.DivRem(diffDay, 7, out remip);

            // A partial week is added depending on which weekday 1 January falls on; type 21 is
            // looked up as type 2.
            if (remip != 0)
            {
              if (return_type == 21)
                return_type = 2;

              int result1 = GetWeekday(yearDay, return_type);
              if (result1 != 1)
              {
                // 8 - weekday is the length of the first partial week. For example, type 1 with 1
                // January on weekday 7 and day 10 gives 1 full week remainder 3 > 1, so 1 + 2 = 3.
                result1 = 8 - result1;
                result += remip > result1 ? 2 : 1;
              }
              else
                result++;
            }
          }

          return ProcessNumber(result);
        }
      }

      Error = CalcError.Number;
      return 0;
    }

    internal double NegBinomDist(int f, double s, double probability)
    {
      if (f >= 0 && s > 0 && probability > 0 && probability < 1)
      {
        double result;
        // p^s is the success-power factor of the probability.
        double factorial = MathOptimizer.Pow(probability, s);

        double probReversal = 1 - probability;

        // When the combined power underflows to 0, the result is returned as 0 immediately.
        double powered = MathOptimizer.Pow(probReversal, f) * factorial;

        //WORKAROUND
        if (powered == 0)
        {
          return 0;
        }
        //End WORKAROUND

        double result1;

        // Small cases use table factorials for (f+s-1)!/((s-1)!·f!); s is truncated to int here.
        // For example, f = 2, s = 3 and p = 0.5 give 6·0.5^5 = 0.1875.
        if ((f + s) <= 171)
          result = MathOptimizer.Factorial(f + (int)s - 1) / MathOptimizer.Factorial((int)s - 1) / MathOptimizer.Factorial(f) * powered;
        else
        {
          // Larger cases build the coefficient term by term, multiplying by (i+s)/(i+1)·(1-p), so
          // no factorial overflows.
          result1 = factorial;
          for (int i = 0; i < f; i++)
          {
            result1 *= ((i + s) / (i + 1)) * probReversal;
          }

          result = result1;
        }

        result1 = Math.Abs(result);

        if (result1 <= double.MaxValue)
        {
          if (result1 < 2.2250738585072014E-308)
            return 0;

          return result;
        }
      }

      Error = CalcError.Number;

      return 0;
    }

    internal double NEGBINOM_DIST(int number_f, double number_s, double probability_s, bool cumulative)
    {
      if (number_f >= 0 && number_s > 0 && probability_s > 0 && probability_s < 1)
      {
        // The cumulative form uses the regularized beta with (p, s, f + 1); the density delegates
        // to NegBinomDist.
        if (cumulative)
          return ProcessNumber(
            Distribution.BetaDistributionCumulative(
            probability_s,
            number_s, number_f + 1));
        else
          return NegBinomDist(number_f, number_s, probability_s);
      }

      Error = CalcError.Number;

      return 0;
    }

    public void ParseCriteria(Value result3, ref Criteria criteria)
    {
    GO_NEXT:
      switch (result3._valueType)
      {
        case ValueType.Text:
          string key = result3._text;

          // Text criteria are cached by string identity. An equal string held in another instance
          // is parsed again.
          if (ReferenceEquals(key, _lastCriteriaKey))
          {
            criteria = _lastCriteria;
            return;
          }
          criteria._stringComparison = StringComparison.CurrentCultureIgnoreCase;

          criteria.Parse(this, key, Criteria.DefaultOperator.Equals);

          _lastCriteriaKey = key;
          _lastCriteria = criteria;
          break;
        case ValueType.Number:
          criteria.Operator = CriteriaOperatorType.Equals;
          criteria.NotNullValue.SetValue(result3._number);
          break;
        case ValueType.ValuesArray:
        // References and arrays are read down to a value, and the switch runs again on the result.
        case ValueType.Reference:
        case ValueType.AdjustableReference:

          result3.ReadValueFromNonPrimitive(this);
          goto GO_NEXT;
        default:
          criteria._stringComparison = StringComparison.CurrentCultureIgnoreCase;

          criteria.Parse(result3, this, Criteria.DefaultOperator.Equals);

          break;
      }
    }

    internal void CaptureCaching()
    {
      // Each capture must be matched by one ReleaseCaching.
      _cachingLevel++;
    }

    internal void ReleaseCaching()
    {
      // At level zero the whole lookup is dropped, unless the cache mode is aggressive.
      if (--_cachingLevel == 0)
      {
        if (_cacheOptions != CacheOptions.Aggressive)
        {
          _rangeCacheLookup = null;
          _rangeCacheLookupEntry = null;
        }
        else
        {
          // release temporary cache
          if (_rangeCacheLookup != null)
          {
            // In aggressive mode temporary entries are collected first and removed after the loop,
            // since a Dictionary cannot be modified while it is enumerated; the other entries get
            // Release and stay cached.
            List<RangeCache> disposables = null;
            foreach (RangeCache cache in _rangeCacheLookup.Values)
            {
              if (cache.IsTemporary)
              {
                if (disposables == null)
                  disposables = new List<RangeCache>();
                disposables.Add(cache);
              }
              else
              {
                cache.Release();
              }
            }

            if (disposables != null)
            {
              for (int i = 0, count = disposables.Count; i < count; i++)
              {
                _rangeCacheLookup.Remove(disposables[i]);
              }
            }
          }
        }
      }
    }

    public bool CachingEnabled
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get { return _cachingEnabled; }
      private set
      {
        // Disabling also throws away any cached ranges.
        if (!(_cachingEnabled = value))
        {
          _rangeCacheLookup = null;
          _rangeCacheLookupEntry = null;
        }
      }
    }

    public RangeCache GetRangeCache(Value value)
    {
      // The value is resolved to its accessible range and source, then handed to the coordinate
      // overload.
      RangeReference range = value.GetAccessibleReference(this);
      return GetRangeCache(
          value.GetReferenceSource(this, 0),
          range.Row, range.Column, range.Row2, range.Column2);
    }

    public RangeCache GetRangeCache(IReferenceSource source, int row, int column, int row2, int column2)
    {
      // Creates non-temporary entries and honours the current context's caching preference.
      return GetRangeCache(source, row, column, row2, column2, false, _preferCaching);
    }

    internal RangeCache GetRangeCache(IReferenceSource source, int row, int column,
        int row2, int column2, bool temporary, bool preferCaching)
    {
      // Without an active CaptureCaching level nothing is cached, and null is returned.
      if (_cachingLevel != 0)
      {
        RangeCache cache;
        Dictionary<RangeCache, RangeCache> lookup;

        // query existed
        if ((lookup = _rangeCacheLookup) != null)
        {
          // The shared probe gets the requested source and bounds; the dictionary compares it
          // using RangeCache's own equality and hashing.
          RangeCache temp;
          if ((temp = _rangeCacheLookupEntry) == null)
            temp = _rangeCacheLookupEntry = new RangeCache();

          temp.SetData(source, row, column, row2, column2);

          if (lookup.TryGetValue(temp, out cache))
            return cache;
        }
        else
        {
          // The dictionary is created on first use, but only when the caller prefers caching;
          // otherwise null is returned.
          if (!preferCaching)
            return null;
          _rangeCacheLookup = lookup = new Dictionary<RangeCache, RangeCache>();
        }

        cache = CreateRangeCache(source, row, column, row2, column2);
        // Temporary entries are the ones an aggressive ReleaseCaching removes instead of keeping.
        cache.IsTemporary = temporary;
        lookup.Add(cache, cache);
        return cache;
      }
      return null;
    }

    /// <summary>
    /// Factory hook used for every new cache entry, so derived contexts can supply their own
    /// RangeCache type.
    /// </summary>
    protected virtual RangeCache CreateRangeCache(IReferenceSource source, int row, int column, int row2, int column2)
    {
      return new RangeCache(source, row, column, row2, column2);
    }

    bool IEvaluationContext.ExcelDateTimeCompatible
    {
      get
      {
        return ExcelDateTimeCompatible;
      }
    }

    internal bool FullStack
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      get
      {
        return _fullStack;
      }
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      set
      {
        // Setting true stores FullStackError, which the Error setter and SetErrorDirect will not
        // overwrite. Setting false resets the error to None as well.
        if (value)
        {
          _fullStack = true;
          _calcError = FullStackError;
        }
        else
        {
          _fullStack = false;
          _calcError = CalcError.None;
        }
      }
    }

    internal bool IsCalculatingArrayFormula
    {
      // True while either spilled arrays are enabled or a CSE array formula is being calculated.
      get { return _enableSpilledArray || _isCalculatingCseArrayFormula; }
    }

    /// <summary>
    /// Snapshot of the per-formula fields that Backup saves on EnterContext and ExitContext
    /// restores.
    /// </summary>
    private struct ContextData
    {
      public IReferenceSource ReferenceSource;
      public int ContextRow;
      public int ContextColumn;
      public CalcError Error;
      internal bool IsInDefinedName;
      internal bool IndexesWrappingEnabled;
      internal bool IsCalculatingSingleCellFormula;
      internal bool IsCalculatingCseArrayFormula;
      internal bool IsDate1904;
      internal WorkbookCompatibility Compatibility;
      internal bool PreferCaching;
      internal int ArrayRowOffset;
      internal int ArrayColumnOffset;
      internal PrecedentNode[] PrecedentNodes;
      internal int PrecedentNodeLength;
      internal int PrecedentNodeArrayLength;
      internal bool CircularDetected;
    }

    internal EvaluationContext(IAsyncFunctionManager asyncFunctionContainer, _ICalcEngineLanguagePackage languagePackage)
    {
      // The shared empty arrays make each first allocation take its growth path.
      _lastValueIndex = -1;
      _values = EmptyArray<Value>.Instance;
      _boolArray = EmptyArray<bool>.Instance;
      _contextStack = EmptyArray<ContextData>.Instance;
      _random = new LcgRandom();
      // The seed mixes tick count, this instance's hash code and the static counter.
      _random.SetSeed(MathOptimizer.ComputeHash(Environment.TickCount, GetHashCode(), RandomVersion++));

      _doubleArray = new DoubleArray(16);
      _stringBuilder = new StringBuilder();
      _asyncFunctionManager = new AsyncFunctionManager(asyncFunctionContainer);
      PrecedentNodes = EmptyArray<PrecedentNode>.Instance;
      SortedPrecedentNodes = new DynamicArray<PrecedentNode>(0);
      // Assigned through the property so that _percentSymbol is initialized before
      // TryConvertToDouble reads it.
      Culture = SCG.CultureInfo.CurrentCulture;

      _languagePackage = languagePackage;
      _enableSpilledArray = true;
      _evaluatedNameValueDict = new Dictionary<string, EvaluatedNameValue>(32, StringComparer.OrdinalIgnoreCase);
      // Indexed by BuiltinFunction values in AcquireFunctionCacheData, so it must be longer than
      // the largest value used.
      _functionCacheDatas = new FunctionCacheData[653];

      Compatibility = WorkbookCompatibility.Version1;
    }

    internal FunctionCacheData AcquireFunctionCacheData(BuiltinFunction function)
    {
      // Created on first request and reused until ResetFunctionCacheData runs on the outermost
      // ExitContext.
      FunctionCacheData results = _functionCacheDatas[(int)function];
      if (results == null)
      {
        results = new FunctionCacheData();
        _functionCacheDatas[(int)function] = results;
      }

      return results;
    }

    internal void ResetFunctionCacheData()
    {
      // Clearing nulls every slot, so the next acquire creates a fresh instance.
      System.Array.Clear(_functionCacheDatas, 0, _functionCacheDatas.Length);
    }

    internal bool IsAcceptedUntrackedExternalCell
    {
      // Evaluation inside a defined name also counts as accepting untracked external cells.
      get { return _acceptUntrackedExternalCell || _isInDefinedName; }
    }

    internal bool AcceptUntrackedExternalCell()
    {
      // Returns the previous flag so the caller can pass it to RestoreUntrackedExternalCell
      // afterwards.
      bool result = _acceptUntrackedExternalCell;

      _acceptUntrackedExternalCell = true;

      return result;
    }

    internal void RestoreUntrackedExternalCell(bool state)
    {
      _acceptUntrackedExternalCell = state;
    }

    public WorkbookCompatibility Compatibility
    {
      get;
      // Set from the reference source by EnterContext and restored by ExitContext.
      private set;
    }

    public ICalcEngineLanguagePackage LanguagePackage
    {
      get { return _languagePackage; }
      internal set { _languagePackage = value; }
    }

    /// <summary>
    /// Empty in the base class.
    /// </summary>
    internal virtual void SynchronizeOptions()
    {
    }

    internal void CleanPrecedentCache()
    {
      // Oversized arrays are released rather than kept for reuse; the logical length is always
      // reset to 0.
      if (PrecedentNodes.Length >= PRECEDENT_CACHE_THRESHOLD)
      {
        PrecedentNodes = EmptyArray<PrecedentNode>.Instance;
        PrecedentNodeArrayLength = 0;
      }
      if (SortedPrecedentNodes._innerArray.Length > PRECEDENT_CACHE_THRESHOLD)
        SortedPrecedentNodes._innerArray = EmptyArray<PrecedentNode>.Instance;

      PrecedentNodeLength = 0;
    }

    internal virtual FormulaEngine GetFormulaEngine()
    {
      // The base context returns FormulaEngine.DefaultInternal.
      return FormulaEngine.DefaultInternal;
    }

    public bool Date1904
    {
      get { return _date1904; }
    }

    /// <summary>
    /// Both number-gathering hooks do nothing in the base class.
    /// </summary>
    protected internal virtual void AddNumbers(IValue value, ref GettingNumberOptions options)
    {
    }

    protected internal virtual void AddNumbersWithRepeatCount(IValue value, ref GettingNumberOptions options)
    {
    }

    internal int LastValueIndex
    {
      get { return _lastValueIndex; }
    }

    public int MaximumRowCount
    {
      // The base context imposes no row or column limit beyond int.MaxValue.
      get { return int.MaxValue; }
    }

    public int MaximumColumnCount
    {
      get { return int.MaxValue; }
    }

    internal virtual SCG.CultureInfo Culture
    {
      get { return _cultureInfo; }
      set
      {
        // The percent symbol is re-read only when the culture changes. A null culture cannot be
        // set, because reading NumberFormat would throw.
        if (_cultureInfo != value)
        {
          _cultureInfo = value;
          _percentSymbol = _cultureInfo.NumberFormat.PercentSymbol;
        }
      }
    }

    public CalcError Error
    {
      get { return _calcError; }
      set
      {
        // First error wins. While no error is set, any value is stored; FullStackError is never
        // replaced; any other stored error yields only to a reset to None. For example, #DIV/0!
        // followed by an attempted #NUM stays #DIV/0!.
        switch (_calcError)
        {
          case CalcError.None: _calcError = value; break;
          case FullStackError: break;
          default:

            if (value == 0)
              _calcError = CalcError.None;

            break;
        }
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal void SetErrorDirect(CalcError calcError)
    {
      // Overwrites whatever error is stored, except FullStackError.
      if (_calcError != FullStackError)
        _calcError = calcError;
    }

    /// <summary>
    /// The explicit interface members below expose the current context position and array window
    /// read-only.
    /// </summary>
    int IEvaluationContext.ContextRow
    {
      get { return _contextRow; }
    }

    int IEvaluationContext.ContextColumn
    {
      get { return _contextColumn; }
    }

    int IEvaluationContext.ArrayRowOffset
    {
      get { return _arrayRowOffset; }
    }

    int IEvaluationContext.ArrayColumnOffset
    {
      get { return _arrayColumnOffset; }
    }

    int IEvaluationContext.ArrayRowCount
    {
      get { return _arrayRowCount; }
    }

    int IEvaluationContext.ArrayColumnCount
    {
      get { return _arrayColumnCount; }
    }

    IReferenceSource IEvaluationContext.ReferenceSource
    {
      get { return _contextRefSource; }
    }

    internal Value[] Values
    {
      get { return _values; }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Backup(ref ContextData contextData)
    {
      // Everything EnterContext is about to reset is copied here, including the current precedent
      // array, so the outer formula's list survives nested evaluation.
      contextData.ReferenceSource = _contextRefSource;
      contextData.ContextRow = _contextRow;
      contextData.ContextColumn = _contextColumn;
      contextData.Error = _calcError;
      contextData.IsCalculatingSingleCellFormula = _isCalculatingSingleCellFormula;
      contextData.IsInDefinedName = _isInDefinedName;
      contextData.IndexesWrappingEnabled = _indexesWrappingEnabled;
      contextData.IsCalculatingCseArrayFormula = _isCalculatingCseArrayFormula;
      contextData.IsDate1904 = _date1904;
      contextData.Compatibility = Compatibility;
      contextData.PreferCaching = _preferCaching;

      contextData.ArrayRowOffset = _arrayRowOffset;
      contextData.ArrayColumnOffset = _arrayColumnOffset;

      contextData.PrecedentNodeArrayLength = PrecedentNodeArrayLength;
      contextData.PrecedentNodeLength = PrecedentNodeLength;
      contextData.PrecedentNodes = PrecedentNodes;
      contextData.CircularDetected = _circularDetected;
    }

    void IEvaluationContext.EnterContext(IReferenceSource source, int contextRow, int contextColumn)
    {
      // Interface callers always get the default caching preference.
      EnterContext(source, contextRow, contextColumn);
    }

    public void EnterContext(IReferenceSource source, int contextRow, int contextColumn, bool preferCaching = true)
    {
      int index = _contextStackCount;

      // Only the outermost entry turns caching on and captures a level, and only when the cache
      // mode is not Off.
      if ((preferCaching && index == 0) && _cacheOptions != CacheOptions.Off)
      {
        CachingEnabled = true;
        CaptureCaching();
      }

      // The stack starts at 4 slots and doubles.
      if (index == _contextStack.Length)
        Array.Resize(ref _contextStack, index == 0 ? 4 : index << 1);

      Backup(ref _contextStack[index]);

      _contextStackCount = index + 1;

      // Circular-reference detection is switched on unless circular references are already being
      // calculated.
      if (!_isCalculatingCircularReferences)
        _detectingCircularReferences = true;

      _calcError = CalcError.None;

      _isCalculatingCseArrayFormula =
          _isCalculatingSingleCellFormula =
          _isInDefinedName =
          _indexesWrappingEnabled = false;

      _arrayRowOffset = _arrayColumnOffset = 0;

      // A null source falls back to the 1900 date system and Version1 compatibility.
      if (source != null)
      {
        _contextRefSource = source;
        _date1904 = source.Date1904;
        Compatibility = source.Compatibility;
      }
      else
      {
        _contextRefSource = null;
        _date1904 = false;
        Compatibility = WorkbookCompatibility.Version1;
      }

      _preferCaching = preferCaching;
      _contextRow = contextRow;
      _contextColumn = contextColumn;

      // Each context collects its own precedents in a fresh list; ExitContext restores the outer
      // one.
      PrecedentNodeArrayLength = PrecedentNodeLength = 0;
      PrecedentNodes = EmptyArray<PrecedentNode>.Instance;
      _circularDetected = false;
    }

    /// <summary>
    /// Resets the same per-formula state as EnterContext without pushing a snapshot or touching
    /// caching, the date system or compatibility, so nothing restores the previous values.
    /// </summary>
    internal void EnterContextless(IReferenceSource source, int contextRow, int contextColumn)
    {
      _calcError = CalcError.None;

      _isCalculatingCseArrayFormula =
          _isCalculatingSingleCellFormula =
          _isInDefinedName =
          _indexesWrappingEnabled = false;

      _arrayRowOffset = _arrayColumnOffset = 0;

      _contextRefSource = source;
      _contextRow = contextRow;
      _contextColumn = contextColumn;

      PrecedentNodeArrayLength = PrecedentNodeLength = 0;
      PrecedentNodes = EmptyArray<PrecedentNode>.Instance;
      _circularDetected = false;
    }

    void IEvaluationContext.ExitContext()
    {
      ExitContext();
    }

    /// <summary>
    /// Must match an earlier EnterContext; with an empty stack the index is -1 and the array access
    /// throws. preferCaching should match the outermost EnterContext so that capture and release
    /// stay balanced.
    /// </summary>
    public void ExitContext(bool preferCaching = true)
    {
      int index = _contextStackCount - 1;

      // Leaving the outermost context clears the spill flag, circular detection and the function
      // caches.
      if (index == 0) // just before completion.
      {
        SpilledDynamicArray = false;
        _detectingCircularReferences = false;
        ResetFunctionCacheData();
        if (preferCaching && _cachingEnabled)
        {
          // The field is cleared directly, not through the property, so ReleaseCaching decides
          // whether the cached ranges are dropped or kept.
          _cachingEnabled = false;
          ReleaseCaching();
        }
      }

      _contextStackCount = index;
      ref ContextData contextData = ref _contextStack[index];

      _contextRefSource = contextData.ReferenceSource;
      _contextRow = contextData.ContextRow;
      _contextColumn = contextData.ContextColumn;
      _calcError = contextData.Error;

      _isCalculatingSingleCellFormula = contextData.IsCalculatingSingleCellFormula;
      _isInDefinedName = contextData.IsInDefinedName;
      _indexesWrappingEnabled = contextData.IndexesWrappingEnabled;
      _isCalculatingCseArrayFormula = contextData.IsCalculatingCseArrayFormula;
      _date1904 = contextData.IsDate1904;
      Compatibility = contextData.Compatibility;
      _preferCaching = contextData.PreferCaching;

      _arrayRowOffset = contextData.ArrayRowOffset;
      _arrayColumnOffset = contextData.ArrayColumnOffset;

      PrecedentNodeArrayLength = contextData.PrecedentNodeArrayLength;
      PrecedentNodeLength = contextData.PrecedentNodeLength;
      PrecedentNodes = contextData.PrecedentNodes;

      _circularDetected = contextData.CircularDetected;

      // The slot's reference to the precedent array is cleared so the stack does not keep it
      // alive.
      contextData.PrecedentNodeArrayLength = 0;
      contextData.PrecedentNodes = EmptyArray<PrecedentNode>.Instance;
    }

    internal virtual IReferenceSource GetReferenceSource(int sheetIndex)
    {
      // The base context resolves no sheet index.
      return null;
    }

    internal bool RequestSingleCellEvaluating()
    {
      // Returns the previous flag so it can be restored later, as FinishEvaluatingDefinedName
      // does.
      bool result = _isCalculatingSingleCellFormula;
      _isCalculatingSingleCellFormula = true;
      return result;
    }

    IValue IEvaluationContext.AllocValue()
    {
      return AllocValue();
    }

    IValue IEvaluationContext.GetValue(int index)
    {
      return GetValue(index);
    }

    void IEvaluationContext.Evaluate(Expression expression, IValue result)
    {
      // The result must be a Value, because the cast is unchecked.
      expression.EvaluateCore(this, (Value)result, true);
    }

    internal Value AllocValue()
    {
      // Pooled objects are reused without being reset, so a caller must overwrite the contents;
      // releases must be in LIFO order through DeallocValue.
      int index = ++_lastValueIndex;

      // Growth is 16 on first use, then 1.5 times up to 1024 slots, then 512 more each time. For
      // example, a full 16-slot pool grows to 24.
      if (index == _values.Length)
      {
        int dimenstions = _lastValueIndex;
        if (dimenstions == 0)
          dimenstions = 16;
        else
          dimenstions = dimenstions <= 1024 ?
              (dimenstions >> 1) + dimenstions :
              dimenstions + 512;

        Array.Resize(ref _values, dimenstions);
        for (int i = _lastValueIndex; i < dimenstions; i++)
          _values[i] = new Value();
      }

      return _values[_lastValueIndex];
    }

    internal bool[] AllocBoolArray(int length, out int startIndex)
    {
      // The whole shared buffer is returned, and the caller owns slots startIndex to startIndex +
      // length - 1.
      startIndex = _boolArrayLength;

      // Growth replaces the array, so a reference returned by an earlier call no longer sees
      // writes made through later ones.
      if ((_boolArrayLength += length) >= _boolArray.Length)
        Array.Resize(ref _boolArray, Math.Max(32, _boolArrayLength << 1));

      return _boolArray;
    }

    internal void DeallocBoolArray(int length)
    {
      // Releases must mirror allocations in reverse order.
      _boolArrayLength -= length;
    }

    public int AllocValue(int count)
    {
      // Reserves count consecutive slots and returns the first index. For example, an empty pool
      // with count 3 grows to 16 and returns 0, leaving _lastValueIndex at 2.
      int lastIndex = _lastValueIndex + count;
      int previousLength;
      int dimenstions;

      if (lastIndex >= (previousLength = _values.Length))
      {
        dimenstions = _values.Length;
        if (dimenstions == 0)
          dimenstions = Math.Max(16, count);
        else
          dimenstions = Math.Max(lastIndex + 1,
              dimenstions <= 1024 ?
                  (dimenstions >> 1) + dimenstions :
                  dimenstions + 512);

        Array.Resize(ref _values, dimenstions);

        for (int i = previousLength; i < dimenstions; i++)
          _values[i] = new Value();
      }
      int index = _lastValueIndex + 1;
      _lastValueIndex = lastIndex;
      return index;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DeallocValue()
    {
      _lastValueIndex--;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void DeallocValue(int count)
    {
      _lastValueIndex -= count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal Value GetValue(int index)
    {
      return _values[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool TryConvertToDouble(string text, ref double dblValue)
    {
      // Parses with the context's culture.
      return TryConvertToDouble(text, _cultureInfo, ref dblValue);
    }

    internal bool TryConvertToDouble(string text, SCG.CultureInfo cultureInfo, ref double dblValue)
    {
      // The memo compares the text by reference only, not by culture, so a repeated string
      // instance returns the earlier answer even under another culture.
      if (ReferenceEquals(text, _lastTryConvertToDoubleText))
      {
        if (_lastTryConvertToDoubleValue.HasValue)
        {
          dblValue = _lastTryConvertToDoubleValue.Value;
          return true;
        }
        else
        {
          return false;
        }
      }

      _lastTryConvertToDoubleText = text;

      // either slow or fast path (e.g. no thousand separators)
      int length = text.Length, scale;
      bool isNegative;

      if (length > 0)
      {
        char c = text[0];

        // clearly unconvertable
        switch (char.GetUnicodeCategory(c))
        {
          // Text starting with a letter is rejected without further parsing.
          case SCG.UnicodeCategory.UppercaseLetter:
          case SCG.UnicodeCategory.LowercaseLetter:
          case SCG.UnicodeCategory.TitlecaseLetter:
          case SCG.UnicodeCategory.ModifierLetter:
          case SCG.UnicodeCategory.OtherLetter:
          case SCG.UnicodeCategory.LetterNumber:
            _lastTryConvertToDoubleValue = null;
            return false;
        }

        // An outer pair of parentheses marks an accounting-style negative. The parentheses are
        // stripped, and an explicit sign inside them is rejected.
        isNegative = (c == '(') && (text[length - 1] == ')');

        NumberStyles styles;
        if (isNegative)
        {
          styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                             NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
                             NumberStyles.AllowThousands | NumberStyles.AllowExponent |
                             NumberStyles.AllowCurrencySymbol;

          // For example, "(12)" leaves length 2, and the first non-space is at index 1, so the
          // substring is "12"; spaces before the closing parenthesis are left to
          // AllowTrailingWhite.
          length -= 2;

          if (length <= 0)
            goto INVALID_NUMBER;

          // find the first non space after '('
          int temp = 1;
          for (; temp <= length; temp++)
          {
            if (!char.IsWhiteSpace(text, temp)) break;
          }

          if (temp > length)
            goto INVALID_NUMBER;

          char firstChar = text[temp]; // extract the first letter excluding whitespace
          if (firstChar == '+' || firstChar == '-')
            goto INVALID_NUMBER;

          length -= temp - 1;

          text = text.Substring(temp, length);
        }
        else
        {
          styles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                             NumberStyles.AllowLeadingSign | NumberStyles.AllowParentheses |
                             NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands |
                             NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;
        }

        // late
        scale = 1;
        int currentPosition = length - 1;
        bool isThereEndingPercent = false, isThereStartingPercent = false;

        string percentSymbol = _percentSymbol;
        int percentSymbolLength = percentSymbol.Length;

        // Trailing percent symbols are stripped one by one, each multiplying scale by 100. For
        // example, "12.5%" divides the parsed 12.5 by 100 to get 0.125.
        currentPosition -= percentSymbolLength - 1;

        while (currentPosition >= 0 && string.Compare(text, currentPosition, percentSymbol, 0,
                   percentSymbolLength, StringComparison.Ordinal) == 0)
        {
          scale *= 100;
          length = currentPosition;
          currentPosition -= percentSymbolLength;
          isThereEndingPercent = true;
        }

        currentPosition = 0;

        while (currentPosition <= length - percentSymbolLength && string.Compare(text, currentPosition,
                   percentSymbol, 0, percentSymbolLength, StringComparison.OrdinalIgnoreCase) == 0)
        {
          // A leading percent symbol is allowed only when there was no trailing one.
          if (isThereEndingPercent) // false = assume the original data's correct, % after a number, isnt percent value
            goto INVALID_NUMBER;

          scale *= 100;
          length -= percentSymbolLength;
          currentPosition += percentSymbolLength;
          isThereStartingPercent = true;
        }

        if (length > 0)
        {
          if (isThereStartingPercent || isThereEndingPercent)
            text = text.Substring(currentPosition, length);

          int indexThreeByteCurrency;
          currentPosition = length - 1;

          // One trailing euro sign, with spaces before it, is removed. A second euro sign anywhere
          // earlier makes the text invalid.
          if (currentPosition >= 0 && text[currentPosition] == '€')
          {
            do
            {
              indexThreeByteCurrency = currentPosition - 1;
              currentPosition = indexThreeByteCurrency;
            }
            while (indexThreeByteCurrency >= 0 && char.IsWhiteSpace(text, currentPosition));

            if (currentPosition >= 0)
            {
              if (text.IndexOf('€', 0, currentPosition + 1) >= 0)
                goto INVALID_NUMBER;

              text = text.Substring(0, currentPosition + 1);

              length = text.Length;
            }
          }

          // trailing currency symbols are rejected, trailing spaces are skipped
          while (currentPosition >= 0)
          {
            // Any other trailing currency symbol in this set makes the text invalid.
            char currencyPosition = text[currentPosition];
            switch (currencyPosition)
            {
              case '$':
              case '¢':
              case '£':
              case '¥':
                goto INVALID_NUMBER;
              case ' ':
              case '\xA0':
                currentPosition--;
                break;
              default:
                goto PARSE;
            }
          }

          // check CultureInfo.NumberFormat.CurrencySymbol

          string currencySymbol = cultureInfo.NumberFormat.CurrencySymbol;

          // A culture currency symbol that is longer or unlisted must be followed by something
          // other than spaces; text that ends with it is invalid.
          if (currencySymbol.Length > 1 || (currencySymbol[0] != '$' && currencySymbol[0] != '€'
                   && currencySymbol[0] != '¥' && currencySymbol[0] != '£' && currencySymbol[0] != '¢'))
          {
            currentPosition = text.LastIndexOf(currencySymbol, StringComparison.OrdinalIgnoreCase);
            if (currentPosition >= 0)
            {
              currentPosition += currencySymbol.Length;
              while (currentPosition < length)
              {
                char currencyPosition = text[currentPosition++];
                if (currencyPosition != ' ' && currencyPosition != '\xa0')
                  goto PARSE;
              }
              goto INVALID_NUMBER;
            }
          }

          // First attempt: the standard .NET parse, with the percent scaling applied afterwards.
          PARSE:
          if (double.TryParse(text, styles, cultureInfo, out dblValue))
          {
            dblValue /= scale;
            goto VALID_NUMBER;
          }

          // known, fails
          currentPosition = 0;
          // Leading spaces, dollar signs and no-break spaces are skipped before the fallbacks
          // below.
          for (; currentPosition < length; currentPosition++)
          {
            switch (text[currentPosition])
            {
              case ' ':
              case '$':
              case '\xa0':
                continue;
            }

            length -= currentPosition;

            if (length == 0)
              goto INVALID_NUMBER;
            if (currentPosition == 0)
              goto COMPLEX;

            text = text.Substring(currentPosition, length);
            goto COMPLEX;
          }

          if (currentPosition >= length)
            goto INVALID_NUMBER;
          if (currentPosition != 0)
            text = text.Substring(currentPosition);

          // maybe check the separator?
          COMPLEX:

          // fix any discrepancy in numbers
          string textData = text;
          // Second attempt: remove the group separators, unless the text starts with one.
          var numberFormatInfo = cultureInfo.NumberFormat;
          string numberGroupSeparator = numberFormatInfo.NumberGroupSeparator;

          if (!string.IsNullOrEmpty(numberGroupSeparator) && numberGroupSeparator != numberFormatInfo.NumberDecimalSeparator)
          {
            if (textData.StartsWith(numberGroupSeparator, StringComparison.Ordinal))
              goto INVALID_NUMBER;

            textData = textData.Replace(numberGroupSeparator, "");

            if (double.TryParse(textData, styles, cultureInfo, out dblValue))
            {
              dblValue /= scale;
              goto VALID_NUMBER;
            }
          }

          // Third attempt: read a '.' as the culture's decimal separator.
          if (numberFormatInfo.NumberDecimalSeparator != ".") // fix .NET's defective decimal separator parsing
          {
            textData = textData.Replace(".", numberFormatInfo.NumberDecimalSeparator);
            if (double.TryParse(textData, styles, cultureInfo, out dblValue))
            {
              dblValue /= scale;
              goto VALID_NUMBER;
            }
          }

          // check fractions
          if (TryParseFraction(text, numberGroupSeparator[0], cultureInfo.NumberFormat.CurrencySymbol[0],
                           true, out ulong integer, out ulong denominator, out ulong numerator, out isNegative))
          {
            // Last attempt: mixed fractions. The whole part is added unless it equals
            // ulong.MaxValue, which marks its absence. For example, "-1 1/2" gives 0.5 + 1, which
            // is then negated below.
            dblValue = (double)numerator / denominator;

            if (integer != ulong.MaxValue)
              dblValue += integer;
            goto VALID_NUMBER;
          }
        }
      }

      // The failure is memoized as null, so the same string instance fails immediately next time.
      INVALID_NUMBER:
      _lastTryConvertToDoubleValue = null;
      return false;

      // A parenthesized text whose inner value is already negative is rejected; otherwise the
      // value is negated.
      VALID_NUMBER:
      if (isNegative)
      {
        if (dblValue < 0)
          goto INVALID_NUMBER;

        dblValue = -dblValue;
      }

      _lastTryConvertToDoubleValue = dblValue;
      return true;
    }

    // must support: "1 0/7", "1 0/1", "1 10/2", "7", "1 (1/2)", "1 (1/2
    internal static bool TryParseFraction(string text, char groupSeparator, char currencySymbol, bool requireIntegral, out ulong integer, out ulong denominator,
       out ulong numerator, out bool isNegative)
    {
      // Character tests work on the unsigned value of char - '0', so digits are 0 to 9 and other
      // characters wrap to large numbers: space is 0xFFFFFFF0 and '/' is uint.MaxValue.
      uint digit;

      bool havePeriod = false;

      isNegative = false;

      int length = text.Length;

      // too short to hold a fraction
      if ((length < 3) || (requireIntegral && length < 4))
      {
        // requireIntegral only raises the minimum length to 4 characters.
        integer = denominator = numerator = 0;
        return false;
      }

      ulong result;
      int currentPosition;

      // A leading currency symbol and the spaces after it are skipped.
      if (text[0] == currencySymbol || text[0] == '$')
      {
        currentPosition = 1;
        while (CoreRT.IsWhiteSpace(text[currentPosition]))
          currentPosition++;
      }
      else
        currentPosition = 0;

      // The group separator in the same offset form; inside the whole-number part it is skipped
      // rather than ending the number.
      uint fc = (uint)groupSeparator - '0';
      digit = (uint)text[currentPosition] - '0';

      // leading sign and parentheses
      while (true)
      {
        // havePeriod records that a sign or opening parenthesis was already consumed, so a second
        // one is an error. An opening parenthesis also pulls the closing one off the end by
        // shortening length.
        switch (digit)
        {
          case 0xFFFFFFF8: // (
            if (havePeriod || text[--length] != ')')
              goto Error;
            isNegative = true;
            havePeriod = true;
            break;
          case 0xFFFFFFFD: // - start of negative numbers
            if (havePeriod)
              goto Error;
            isNegative = true;
            havePeriod = true;
            if (text[currentPosition + 1] != '(')
              break;
            if (text[--length] != ')')
              goto Error;
            currentPosition += 2;
            goto spaceFindFromPosition;
          case 0xFFFFFFFB: // +
            if (havePeriod)
              goto Error;
            havePeriod = true;
            break;
          default:
            goto ParseNumber;
        }

        currentPosition++;
        spaceFindFromPosition:

        digit = (uint)text[currentPosition] - '0';

        // clear space characters
        while (digit == 0xFFFFFFF0 && ++currentPosition != length)
          digit = (uint)text[currentPosition] - '0';

        // Text holding nothing but a sign and spaces is rejected.
        if (currentPosition == length)
          goto Error;
      }

      ParseNumber:
      // normal flow
      if (digit <= 9) // digit
      {
        // The first run of digits is read. The cap keeps result·10 + 9 below ulong.MaxValue on the
        // next step.
        result = digit;
        while (++currentPosition != length)
        {
          digit = (uint)text[currentPosition] - '0';

          if (digit <= 9)
          {
            result = result * 10 + digit;
            if (result <= 1844674407370955160)
              continue;
            else
              goto Error;
          }
          else if (digit != fc) // group separators are skipped
            break;
        }

        if (currentPosition < length)
        {
          if (digit == 0xFFFFFFF0) // removing blank spaces
            while (digit == 0xFFFFFFF0 && ++currentPosition != length)
              digit = (uint)text[currentPosition] - '0';
        }

        // A plain number without a fraction is reported as failure, leaving it to the other
        // parsers.
        if (currentPosition == length) // all numbers, no fractions
        {
          denominator = integer = numerator = 0;
          return false;
        }

        // class 2, mandatory fraction
        if (digit <= 9)
        {
          // A second run of digits means the first one was the whole part.
          integer = result;

          result = digit;

          while (++currentPosition != length)
          {
            digit = (uint)text[currentPosition] - '0';
            if (digit > 9)
              break;

            result = result * 10 + digit;
            if (result > 1844674407370955160)
              goto Error;
          }

          if (currentPosition < length)
          {
            if (digit == 0xFFFFFFF0) // removing blank spaces
              while (digit == 0xFFFFFFF0 && ++currentPosition != length)
                digit = (uint)text[currentPosition] - '0';
          }

          if (currentPosition == length)
            goto Error;
        }
        // class 1, no integral part
        else
          integer = ulong.MaxValue;

        // After a '/', the denominator digits must run to the end of the text, and a zero
        // denominator fails.
        if ((digit == uint.MaxValue) && (currentPosition + 1 < length)) // '/'
        {
          numerator = result;

          digit = (uint)text[++currentPosition] - '0';
          while (digit == 0xFFFFFFF0 && ++currentPosition != length)
            digit = (uint)text[currentPosition] - '0';

          if (digit <= 9)
          {
            result = digit;
            while (++currentPosition != length)
            {
              digit = (uint)text[currentPosition] - '0';
              if (digit > 9)
                break;

              result = result * 10 + digit;
              if (result > 1844674407370955160)
                goto Error;
            }

            if (currentPosition < length)
            {
              if (digit == 0xFFFFFFF0) // removing blank spaces
                while (digit == 0xFFFFFFF0 && ++currentPosition != length)
                  digit = (uint)text[currentPosition] - '0';
            }

            // class 3, complete fraction
            if (currentPosition == length)
              return (denominator = result) != 0;
          }
        }
      }

      // Every failure path clears all three outputs.
      Error:
      denominator = integer = numerator = 0;
      return false;
    }

    internal bool ConvertToBoolean(string text)
    {
      // Case-insensitive match against the built-in TRUE and FALSE strings; anything else records
      // #VALUE! and returns false.
      if (string.Equals(text, BuiltInDatas.TRUE, StringComparison.OrdinalIgnoreCase))
        return true;
      if (string.Equals(text, BuiltInDatas.FALSE, StringComparison.OrdinalIgnoreCase))
        return false;

      if (_calcError == 0)
        _calcError = CalcError.Value;

      return false;
    }

    internal void AssignValue(ArrayConstants valuesArray, PrimitiveValue target)
    {
      // The array item is read at the current array offsets.
      ref CellValue value = ref GetContextualArrayItemRef(valuesArray, _arrayRowOffset, _arrayColumnOffset);
      if (value.IsValid())
      {
        // A missing item stores #N/A in the target even if an earlier error keeps the recorded
        // one, because the assignment expression yields the value assigned.
        target.SetValue(ref value);
      }
      else
        target.SetValue(Error = CalcError.NotAvailable);
    }

    internal void AssignValue(ArrayConstants valuesArray, ref CellValue target)
    {
      ref CellValue value = ref GetContextualArrayItemRef(valuesArray, _arrayRowOffset, _arrayColumnOffset);
      if (value.IsValid())
      {
        target = value;
      }
      else
        target.SetValue(Error = CalcError.NotAvailable);
    }

    /// <summary>
    /// Same as above, but at explicit offsets.
    /// </summary>
    internal void AssignValue(ArrayConstants valuesArray, PrimitiveValue target, int rowOffset, int columnOffset)
    {
      ref CellValue value = ref GetContextualArrayItemRef(valuesArray, rowOffset, columnOffset);
      if (value.IsValid())
      {
        target.SetValue(ref value);
      }
      else
        target.SetValue(Error = CalcError.NotAvailable);
    }

    private ref CellValue GetContextualArrayItemRef(ArrayConstants valuesArray, int rowOffset, int columnOffset)
    {
      // "=SUM({1;2}*{3,4})" => it should calculate sum of 1*3, 2*4
      int finalRowOffset = valuesArray._rowCount == 1 ? 0 : rowOffset;
      // A single row or column is broadcast. For example, a 1×3 array read at row 2, column 1 uses
      // row 0, column 1.
      int finalColumnOffset = valuesArray._columnCount == 1 ? 0 : columnOffset;

      // An offset outside the array records #N/A and returns a reference to the shared invalid
      // cell, which callers only test with IsValid.
      if ((finalRowOffset >= valuesArray._rowCount) || (finalColumnOffset >= valuesArray._columnCount))
      {
        if (_calcError == 0)
          _calcError = CalcError.NotAvailable;
        return ref CellValue.InvalidInternal;
      }

      return ref valuesArray.GetArrayItemRef(finalRowOffset, finalColumnOffset);
    }

    internal virtual void GetDataTableValue(IReferenceSource source, int row, int column, Value result,
        bool dataTableRow, bool dataTableColumn)
    {
      // The base context ignores the data-table flags and reads the cell directly.
      GetValue(source, row, column, result, true);
    }

    internal virtual void GetValue(IReferenceSource source, int row, int column, Value result,
        bool directValue = false)
    {
      bool tmpIgnoreArray = _enableSpilledArray;

      // A null source means the context's own sheet; with no context sheet either, the result is
      // zero.
      if (source == null)
      {
        if ((source = _contextRefSource) != null)
        {
          // The spilled-array flag is forced on for the read and restored afterwards, exactly as
          // in GetValues.
          if (_enableSpilledArray)
          {
            source.GetValue(this, row, column, result);
          }
          else
          {
            _enableSpilledArray = true;
            source.GetValue(this, row, column, result);
            _enableSpilledArray = tmpIgnoreArray;
          }
        }
        else
          result.SetZero();
      }
      else
      {
        if (_enableSpilledArray)
        {
          source.GetValue(this, row, column, result);
        }
        else
        {
          _enableSpilledArray = true;
          source.GetValue(this, row, column, result);
          _enableSpilledArray = tmpIgnoreArray;
        }
      }
    }

    internal virtual void GetValue(IReferenceSource source, int row, int column, ref CellValue result)
    {
      // Same routing as the overload above, but writing into a CellValue.
      bool tmpIgnoreArray = _enableSpilledArray;

      if (source == null)
      {
        if ((source = _contextRefSource) != null)
        {
          if (_enableSpilledArray)
          {
            source.GetValue(this, row, column, ref result);
          }
          else
          {
            _enableSpilledArray = true;
            source.GetValue(this, row, column, ref result);
            _enableSpilledArray = tmpIgnoreArray;
          }
        }
        else
          result.SetZero();
      }
      else
      {
        if (_enableSpilledArray)
        {
          source.GetValue(this, row, column, ref result);
        }
        else
        {
          _enableSpilledArray = true;
          source.GetValue(this, row, column, ref result);
          _enableSpilledArray = tmpIgnoreArray;
        }
      }
    }

    internal DateTime ConvertToDate(double value)
    {
      // An invalid serial records #NUM and returns DateTime.MinValue; callers must check the
      // error.
      if (CalcHelper.IsDateValid(value, _date1904, ExcelDateTimeCompatible))
        return CalcHelper.ToDate(value, _date1904, ExcelDateTimeCompatible);

      Error = CalcError.Number;
      return DateTime.MinValue;
    }

    internal ArrayConstants CreateIdentityValuesArray(int dimension)
    {
      if (_valuesArray == null)
      {
        _valuesArray = new ArrayConstants(dimension, dimension);
      }
      else if (_valuesArray._rowCount != dimension ||
              _valuesArray._columnCount != dimension)
      {
        // The single shared array is resized to the requested square, so any earlier result is
        // overwritten.
        _valuesArray.Resize(dimension, dimension);
      }

      // array initialize loop
      CellValue[] values = _valuesArray.GetArrayItems();
      int length = values.Length;
      dimension++;
      // Every cell is set to 0, then every (dimension + 1)-th flat index is set to 1, which lands
      // on the diagonal of a square. For example, dimension 3 sets indices 0, 4 and 8.
      for (int i = 0; i < length; i++)
        values[i].SetValue(0);

      for (int i = 0; i < length; i += dimension)
        values[i]._number = 1;

      return _valuesArray;
    }

    internal virtual bool TryConvertToDateTime(string text, ref double dblValue)
    {
      // Memoized by string identity, like TryConvertToDouble.
      if (ReferenceEquals(text, _lastTryConvertToDateTimeText))
      {
        if (_lastTryConvertToDateTimeValue.HasValue)
        {
          dblValue = _lastTryConvertToDateTimeValue.Value;
          return true;
        }
        else
        {
          return false;
        }
      }

      _lastTryConvertToDateTimeText = text;

      if (DateTime.TryParse(text, _cultureInfo,
          DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault,
          out DateTime dateTime))
      {
        long ticks = dateTime.Ticks;
        // With NoCurrentDateDefault, time-only text parses onto DateTime.MinValue's day, so ticks
        // below one day mean a pure time, returned as a day fraction.
        if (ticks < TimeSpan.TicksPerMillisecond * 1000L * 3600L * 24L)
        {
          dblValue = CalcHelper.ToNumber(dateTime.TimeOfDay);
          _lastTryConvertToDateTimeValue = dblValue;
          return true;
        }

        dblValue = CalcHelper.ToNumber(ticks, ExcelDateTimeCompatible);
        // The serial is validated in the 1900 system before the 1904 shift, then rounded to 15
        // decimals.
        if (CalcHelper.IsDateValid(dblValue, false, ExcelDateTimeCompatible))
        {
          if (_date1904)
            dblValue = Math.Round(dblValue - 1462, 15, MidpointRounding.AwayFromZero);
          else
            dblValue = Math.Round(dblValue, 15, MidpointRounding.AwayFromZero);
          _lastTryConvertToDateTimeValue = dblValue;
          return true;
        }
      }

      _lastTryConvertToDateTimeValue = null;
      return false;
    }

    internal string ConvertToString(double value)
    {
      // Uses the context culture.
      return CalcHelper.ConvertToString(value, _cultureInfo);
    }

    /// <summary>
    /// The default Format overloads use .NET formatting with the context culture; derived contexts
    /// can override them.
    /// </summary>
    internal virtual string Format(double value, string format)
    {
      return value.ToString(format, Culture);
    }

    internal virtual string Format(TimeSpan value, string format)
    {
      return value.ToString(format, Culture);
    }

    internal virtual string Format(DateTime value, string format)
    {
      return value.ToString(format, Culture);
    }

    internal virtual string Format(double value)
    {
      return value.ToString(Culture);
    }

    internal virtual string Format(TimeSpan value)
    {
      return value.ToString(null, Culture);
    }

    internal virtual string Format(DateTime value)
    {
      return value.ToString(Culture);
    }

    internal virtual string Format(string value, string format)
    {
      // The base implementation returns text unchanged, ignoring the format.
      return value;
    }

    internal string Format(object value)
    {
      // Rich values are turned into their object form and formatted as a CellValue.
      if (value is IRichValueArraySupport richValue)
      {
        CellValue temp = default;
        temp.SetValue(BuiltInFunctions.SingleFunctionExpression.GetObject(this, richValue));

        return Format(ref temp);
      }
      else if (value is IFormattedCellValue cellValue)
      {
        // Already formatted text is returned as is; otherwise the basic value is formatted with
        // the cell's format according to its type.
        if (cellValue is IFormattedCellValue2 formattedValue)
          return formattedValue.FormattedText;

        IReadonlyPrimitiveValue basicValue = cellValue.BasicValue;
        switch (basicValue.ValueType)
        {
          case PrimitiveValueType.Text:
            return Format(basicValue.GetText(this), cellValue.Format);
          case PrimitiveValueType.Number:
            return Format(basicValue.GetNumber(this), cellValue.Format);
          case PrimitiveValueType.DateTime:
            return Format(basicValue.GetDate(this), cellValue.Format);
          case PrimitiveValueType.TimeSpan:
            return Format(basicValue.GetTime(this), cellValue.Format);
          default:
            return Format(basicValue.GetObject(this));
        }
      }
      else if (value is IReadonlyPrimitiveValue basicValue)
      {
        switch (basicValue.ValueType)
        {
          case PrimitiveValueType.Number:
            return Format(basicValue.GetNumber(this));
          case PrimitiveValueType.DateTime:
            return Format(basicValue.GetDate(this));
          case PrimitiveValueType.Empty:
            return "";
          case PrimitiveValueType.Error:
            // Error codes are turned into text through FormulaEngine.ERROR_2_STRING_MAP, indexed
            // by the error's integer value.
            return FormulaEngine.ERROR_2_STRING_MAP[(int)basicValue.GetError(this)];
          case PrimitiveValueType.Logical:
            return basicValue.GetLogical(this) ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
          case PrimitiveValueType.Text:
            return basicValue.GetText(this);
          case PrimitiveValueType.TimeSpan:
            return Format(basicValue.GetTime(this));
          default:
            return basicValue.GetText(this);
        }
      }

      // Anything else falls back to ToString.
      return value.ToString();
    }

    internal string Format(ref CellValue value)
    {
      switch (value._valueType)
      {
        case ValueType.Empty: return "";
        case ValueType.Error: return FormulaEngine.ERROR_2_STRING_MAP[(int)value._error];
        case ValueType.Logical: return value._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;
        case ValueType.Text: return value._text;
        case ValueType.Number: return Format(value._number);
        case ValueType.DateTime: return Format(value._date);
        case ValueType.TimeSpan: return Format(value._timeSpan);
        case ValueType.Object: return Format(value._obj);
      }

      // An unknown value type records #VALUE! and returns null.
      Error = CalcError.Value; return null;
    }

    internal void SwapArrayOffsets()
    {
      // Exchanges row and column offsets; calling it twice restores them.
      int temp = _arrayColumnOffset;
      _arrayColumnOffset = _arrayRowOffset;
      _arrayRowOffset = temp;
    }

    internal bool IsValidReference(ref CellReference cellRef)
    {
      // Indices must be non-negative and, when there is a context sheet, inside its row and column
      // counts.
      return (cellRef._row >= 0 && cellRef._column >= 0) &&
          (_contextRefSource == null || (_contextRefSource.ColumnCount > cellRef._column &&
          _contextRefSource.RowCount > cellRef._row));
    }

    internal bool IsValidReference(ref RangeReference rangeRef, IReferenceSource source)
    {
      // A null source falls back to the context sheet; with neither, any index is accepted.
      if (source == null)
        source = _contextRefSource;

      // without any reference source every index is accepted
      int sourceRowCount = source == null ? int.MaxValue : source.RowCount;
      int sourceColumnCount = source == null ? int.MaxValue : source.ColumnCount;

      int bottomRightRow = rangeRef._bottomRight._row;

      // A bottom row of int.MaxValue marks an open-ended range.
      if (bottomRightRow == int.MaxValue)
      {
        int topLeftRow = rangeRef._topLeft._row;

        // A top row of -1 is accepted only when the row is not flagged RowRelative, and then only
        // the column is range-checked.
        if (topLeftRow == -1)
        {
          // 1:1048576 // also allows abs rel
          if ((rangeRef._topLeft._relation & CellRelation.RowRelative) == 0)
          {
            int topLeftColumn = rangeRef._topLeft._column;
            return topLeftColumn >= 0 && topLeftColumn < sourceColumnCount;
          }
          return false;
        }
        else if (topLeftRow >= 0 && topLeftRow < sourceRowCount)
        {
          int topLeftColumn = rangeRef._topLeft._column;
          // A top column of -1 is likewise accepted only without the ColumnRelative flag.
          if (topLeftColumn == -1)
          {
            // B:XFD // also allows abs rel
            return (rangeRef._topLeft._relation & CellRelation.ColumnRelative) == 0;
          }

          return topLeftColumn >= 0 && topLeftColumn < sourceColumnCount;
        }

        return false;
      }

      // row minus missing
      int topLeftRowTest = rangeRef._topLeft._row;

      // For bounded ranges, a top row of -1 again requires an absolute row, and both columns are
      // checked against the sheet.
      if (topLeftRowTest == -1)
      {
        // ($)4:8
        if ((rangeRef._topLeft._relation & CellRelation.RowRelative) == 0)
        {
          int topLeftColumn = rangeRef._topLeft._column;

          if (topLeftColumn >= 0 && topLeftColumn < sourceColumnCount)
          {
            int bottomRightColumn = rangeRef._bottomRight._column;

            if (bottomRightColumn >= 0)
            {
              return bottomRightColumn < sourceColumnCount;
            }
          }
          return false;
        }

        // #NO LEFT
        return false;
      }
      else if ((topLeftRowTest >= 0 && topLeftRowTest < sourceRowCount) &&
        (bottomRightRow >= 0 && bottomRightRow < sourceRowCount))
      {
        // With both rows in range, the column rules mirror the open-ended case.
        int topLeftColumn = rangeRef._topLeft._column;

        if (topLeftColumn == -1)
        {
          // ($)A:ZZ ($ abs, no $ rel)
          return (rangeRef._topLeft._relation & CellRelation.ColumnRelative) == 0;
        }

        if (topLeftColumn >= 0 && topLeftColumn < sourceColumnCount)
        {
          int bottomRightColumn = rangeRef._bottomRight._column;

          if (bottomRightColumn >= 0)
          {
            return bottomRightColumn < sourceColumnCount;
          }
        }
        return false;
      }

      return false;
    }

    internal bool ProcessReference(ref RangeReference rangeRef, IReferenceSource source)
    {
      // scans and fixes all situation e.g (B1:A1) which is illegal
      // please do legal reference checking here as well

      if (rangeRef._topLeft._row > rangeRef._bottomRight._row)
      {
        // Corners given in reverse order are swapped in place, before validation, so the caller's
        // range is normalized.
        int temp = rangeRef._topLeft._row;
        rangeRef._topLeft._row = rangeRef._bottomRight._row;
        rangeRef._bottomRight._row = temp;
      }

      if (rangeRef._topLeft._column > rangeRef._bottomRight._column)
      {
        int temp = rangeRef._topLeft._column;
        rangeRef._topLeft._column = rangeRef._bottomRight._column;
        rangeRef._bottomRight._column = temp;
      }

      // Each axis is valid either as -1 without the relative flag, or as an ordered pair inside
      // the source when there is one.
      return ((rangeRef._topLeft._row == -1 && (rangeRef._topLeft._relation & CellRelation.RowRelative) == 0) ||
              (rangeRef._topLeft._row >= 0 && rangeRef._bottomRight._row >= rangeRef._topLeft._row &&
              (source == null || source.RowCount > rangeRef._bottomRight._row))) &&
          ((rangeRef._topLeft._column == -1 && (rangeRef._topLeft._relation & CellRelation.ColumnRelative) == 0) ||
          (rangeRef._topLeft._column >= 0 && rangeRef._bottomRight._column >= rangeRef._topLeft._column &&
              (source == null || source.ColumnCount > rangeRef._bottomRight._column)));
    }

    internal bool IsValidReference(RangeReference[] rangeRefs, int length, IReferenceSource source)
    {
      // Note that Row indices doesnt support relative reference as in the ref class, cos' it will be added programmatically.

      if (source == null)
        source = _contextRefSource;

      // Unlike the single-range check, -1 indices are not accepted. A source is required, either
      // passed in or taken from the context, because its counts are read unconditionally.
      for (int i = 0; i < length; i++)
      {
        RangeReference rangeRef = rangeRefs[i];

        if (rangeRef._topLeft._row < 0 || rangeRef._topLeft._column < 0
            || rangeRef._bottomRight._row < rangeRef._topLeft._row ||
            rangeRef._bottomRight._column < rangeRef._topLeft._column
            || source.ColumnCount <= rangeRef._bottomRight._column ||
            source.RowCount <= rangeRef._bottomRight._row)
          return false;
      }
      return true;
    }

    internal int ApproximateToInt(double value)
    {
      // Integral values return directly.
      int number = (int)value;

      if (number == value)
        return number;

      if (value >= 0)
      {
        // Non-integral values are nudged 1e-7 away from zero before truncation. For example,
        // 2.99999999 becomes 3.00000009 and then 3.
        value += 0.0000001;

        // Values at or beyond the int range report #NUM.
        if (value >= int.MaxValue)
        {
          if (_calcError == 0)
            _calcError = CalcError.Number;

          return 0;
        }
      }
      else
      {
        value -= 0.0000001;
        if (value <= int.MinValue)
        {
          if (_calcError == 0)
            _calcError = CalcError.Number;

          return 0;
        }
      }

      return (int)value;
    }

    /// <summary>
    /// Converts double to type int. The fractional part of given number is ignored.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int CastToInt(double value)
    {
      // Truncates toward zero, so 2.9 gives 2 and -2.9 gives -2. Out-of-range values report #NUM
      // and 0, while exactly int.MinValue passes because it converts without change.
      int temp = (int)value;

      if (temp != value)
      {
        if (value <= int.MinValue)
        {
          if (_calcError == 0)
            _calcError = CalcError.Number;
          return 0;
        }

        if (value >= int.MaxValue)
        {
          if (_calcError == 0)
            _calcError = CalcError.Number;
          return 0;
        }
      }
      return temp;
    }

    /// <summary>
    /// Converts double to type long. The fractional part of given number is ignored.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public long CastToLong(double value)
    {
      // Same rules as CastToInt, over the long range.
      long val = (long)value;

      if (val != value)
      {
        if (value <= long.MinValue)
        {
          if (_calcError == 0)
            _calcError = CalcError.Number;
          return 0;
        }
        if (value >= long.MaxValue)
        {
          if (_calcError == 0)
            _calcError = CalcError.Number;
          return 0;
        }
      }
      return (long)val;
    }

    internal long CastToLongLossless(double value)
    {
      // Any fractional part is an error. For example, 3.5 reports #NUM and returns 0.
      long temp = (long)value;

      if (temp != value)
      {
        if (_calcError == 0)
          _calcError = CalcError.Number;
        return 0;
      }

      return temp;
    }

    // for time saving
    internal double ProcessNumber(double value)
    {
      // The common tail of the numeric helpers: infinity or NaN records #NUM through the
      // first-error-wins setter, and subnormal values become 0.
      double num1 = Math.Abs(value);

      if (num1 <= double.MaxValue)
      {
        if (num1 < 2.2250738585072014E-308)
          return 0;

        return value;
      }

      Error = CalcError.Number;

      return 0;
    }

    internal void MarkPrecedentsAsAffectNoData(int startIndex)
    {
      // Callers note PrecedentNodeLength before evaluating something, then flag every node
      // appended since that index.
      for (int len = PrecedentNodeLength; startIndex < len; startIndex++)
      {
        PrecedentNodes[startIndex].Flags |= PrecedentFlags.AffectNoData;
      }
    }

    internal void MarkPrecedentsAsReferenceOnlyIfPossible(int startIndex)
    {
      for (int len = PrecedentNodeLength; startIndex < len; startIndex++)
      {
        // Nodes flagged AffectToDependencies or AnchorCell are left unchanged.
        if ((PrecedentNodes[startIndex].Flags & (PrecedentFlags.AffectToDependencies | PrecedentFlags.AnchorCell)) == 0)
          PrecedentNodes[startIndex].Flags |= PrecedentFlags.ReferenceOnly;
      }
    }

    internal void MarkPrecedents(int startIndex, PrecedentFlags attributes)
    {
      for (int len = PrecedentNodeLength; startIndex < len; startIndex++)
      {
        PrecedentNodes[startIndex].Flags |= attributes;
      }
    }

    internal void UseAbsolutePrecedent(int index)
    {
      // Replaces the relative flag with the absolute one, keeping the other flags.
      PrecedentNodes[index].Flags =
          (PrecedentNodes[index].Flags & (~PrecedentFlags.RelativeReference)) | PrecedentFlags.AbsoluteReference;
    }

    internal void MarkPrecedents(int index, int index2Exclusive, PrecedentFlags attributes)
    {
      // Only indices from index up to index2Exclusive - 1 are flagged.
      while (index < index2Exclusive)
      {
        PrecedentNodes[index].Flags |= attributes;
        index++;
      }
    }

    internal void AppendPrecedent(IComparable source)
    {
      int index = PrecedentNodeLength;

      // The array grows by doubling from a minimum of 16, and the tracked capacity is updated in
      // the same statement.
      if (index == PrecedentNodeArrayLength)
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));

      PrecedentNodeLength = index + 1;
      PrecedentNodes[index].Source = source;
    }

    internal void AppendAdjustableAbsolutePrecedent__(IReferenceSource refSource, int row, int column,
                int row2, int column2)
    {
      int index = PrecedentNodeLength;

      if (index == PrecedentNodeArrayLength)
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));

      PrecedentNodeLength = index + 1;

      // A negative row means whole columns and a negative column means whole rows; the missing
      // dimension becomes 0 to int.MaxValue.
      if (row < 0)
      {
        if (column < 0)
        {
          PrecedentNodes[index].SetValues(0, 0, int.MaxValue, int.MaxValue, refSource,
                  PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
        }
        else
        {
          PrecedentNodes[index].SetValues(0, column, int.MaxValue, column2, refSource,
                  PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
        }
      }
      else if (column < 0)
      {
        PrecedentNodes[index].SetValues(row, 0, row2, int.MaxValue, refSource,
                PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
      }
      else
      {
        PrecedentNodes[index].SetValues(row, column, row2, column2, refSource,
               PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
      }
    }

    internal void AppendAdjustableRelativePrecedent__(IReferenceSource refSource, int row, int column,
                int row2, int column2)
    {
      int index = PrecedentNodeLength;

      if (index == PrecedentNodeArrayLength)
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));

      PrecedentNodeLength = index + 1;

      // Whole-column ranges (row < 0) are flagged AbsoluteReference here too; only row-bounded
      // ranges get RelativeReference.
      if (row < 0)
      {
        if (column < 0)
        {
          PrecedentNodes[index].SetValues(0, 0, int.MaxValue, int.MaxValue, refSource,
                         PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
        }
        else
        {
          PrecedentNodes[index].SetValues(0, column, int.MaxValue, column2, refSource,
                          PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
        }
      }
      else if (column < 0)
      {
        PrecedentNodes[index].SetValues(row, 0, row2, int.MaxValue, refSource,
                PrecedentFlags.RelativeReference | PrecedentFlags.Adjustable);
      }
      else
      {
        PrecedentNodes[index].SetValues(row, column, row2, column2, refSource,
                  PrecedentFlags.RelativeReference | PrecedentFlags.Adjustable);
      }
    }

    internal void AppendAdjustablePrecedent__(IReferenceSource refSource, int row, int column,
                int row2, int column2)
    {
      int index = PrecedentNodeLength;

      if (index == PrecedentNodeArrayLength)
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));

      PrecedentNodeLength = index + 1;

      // Whole-column ranges get AbsoluteReference; all others carry only the Adjustable flag.
      if (row < 0)
      {
        if (column < 0)
        {
          PrecedentNodes[index].SetValues(0, 0, int.MaxValue, int.MaxValue, refSource,
                  PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
        }
        else
        {
          PrecedentNodes[index].SetValues(0, column, int.MaxValue, column2, refSource,
                  PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
        }
      }
      else if (column < 0)
      {
        PrecedentNodes[index].SetValues(row, 0, row2, int.MaxValue, refSource, PrecedentFlags.Adjustable);
      }
      else
      {
        PrecedentNodes[index].SetValues(row, column, row2, column2, refSource, PrecedentFlags.Adjustable);
      }
    }

    internal void AppendPrecedent(IReferenceSource refSource, int row, int column, int row2, int column2)
    {
      if (PrecedentNodeLength == PrecedentNodeArrayLength)
      {
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
      }

      // Whole-column ranges are absolute, and everything else gets no relation flag.
      if (row < 0)
      {
        if (column < 0)
        {
          PrecedentNodes[PrecedentNodeLength++].SetValues(0, 0, int.MaxValue,
              int.MaxValue, refSource, PrecedentFlags.AbsoluteReference);
        }
        else
        {
          PrecedentNodes[PrecedentNodeLength++].SetValues(0, column, int.MaxValue, column2,
              refSource, PrecedentFlags.AbsoluteReference);
        }
      }
      else if (column < 0)
      {
        PrecedentNodes[PrecedentNodeLength++].SetValues(row, 0, row2, int.MaxValue,
               refSource, PrecedentFlags.None);
      }
      else
      {
        PrecedentNodes[PrecedentNodeLength++].SetValues(row, column, row2, column2,
               refSource, PrecedentFlags.None);
      }
    }

    internal void AppendPrecedent(IReferenceSource refSource, int row, int column, int row2, int column2,
        PrecedentFlags flags)
    {
      if (PrecedentNodeLength == PrecedentNodeArrayLength)
      {
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
      }

      // The flags are stored as given, and negative indices are not expanded.
      PrecedentNodes[PrecedentNodeLength++].SetValues(row, column, row2, column2,
              refSource, flags);
    }

    internal void AppendCellPrecedent(IReferenceSource refSource, int row, int column,
        PrecedentFlags flags = PrecedentFlags.None)
    {
      if (PrecedentNodeLength == PrecedentNodeArrayLength)
      {
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
      }
      // A single cell is stored as a one-cell range.
      PrecedentNodes[PrecedentNodeLength++].SetValues(row, column, row, column,
            refSource, flags);
    }

    internal void RemovePrecedent(int index)
    {
      // Later nodes shift left one place, so order is kept; index must be below
      // PrecedentNodeLength.
      int temp = PrecedentNodeLength, lastIndex = temp - 1;

      if (index != lastIndex)
        Array.Copy(PrecedentNodes, index + 1, PrecedentNodes, index, lastIndex - index);
      PrecedentNodeLength = lastIndex;
    }

    /// <summary>
    /// The single-cell adjustable variants store a one-cell range with fixed flags, without
    /// checking for negative indices.
    /// </summary>
    internal void AppendAdjustableRelativePrecedent__(IReferenceSource refSource, int row, int column)
    {
      if (PrecedentNodeLength == PrecedentNodeArrayLength)
      {
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
      }

      PrecedentNodes[PrecedentNodeLength++].SetValues(row, column, row, column, refSource,
            PrecedentFlags.RelativeReference | PrecedentFlags.Adjustable);
    }

    internal void AppendAdjustablePrecedent__(IReferenceSource refSource, int row, int column)
    {
      if (PrecedentNodeLength == PrecedentNodeArrayLength)
      {
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
      }

      PrecedentNodes[PrecedentNodeLength++].SetValues(row, column, row, column, refSource
         , PrecedentFlags.Adjustable);
    }

    internal void AppendAdjustableAbsolutePrecedent__(IReferenceSource refSource, int row, int column)
    {
      if (PrecedentNodeLength == PrecedentNodeArrayLength)
      {
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
      }

      PrecedentNodes[PrecedentNodeLength++].SetValues(row, column, row, column, refSource,
              PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal int AddPrecedentNode()
    {
      int arrayLength = PrecedentNodeArrayLength;
      int index = PrecedentNodeLength;

      // Reserves a slot and returns its index; the caller fills the node in.
      if (index == arrayLength)
        Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(arrayLength << 1, 16));

      PrecedentNodeLength = index + 1;

      return index;
    }

    internal void AppendPrecedent(Value result)
    {
      switch (result._valueType)
      {
        // Plain references record whole-column ranges as absolute; a missing reference source
        // means the context sheet.
        case ValueType.Reference:
          if (PrecedentNodeLength == PrecedentNodeArrayLength)
          {
            Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
          }

          if (result._row < 0)
          {
            if (result._column < 0)
            {
              PrecedentNodes[PrecedentNodeLength++].SetValues(0, 0, int.MaxValue, int.MaxValue,
                      result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference);
            }
            else
            {
              PrecedentNodes[PrecedentNodeLength++].SetValues(0, result._column, int.MaxValue,
                  result._column2, result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference);
            }
          }
          else if (result._column < 0)
          {
            PrecedentNodes[PrecedentNodeLength++].SetValues(result._row, 0, result._row2,
                int.MaxValue, result._refSource ?? _contextRefSource, PrecedentFlags.None);
          }
          else
          {
            PrecedentNodes[PrecedentNodeLength++].SetValues(result._row, result._column,
              result._row2, result._column2, result._refSource ?? _contextRefSource, PrecedentFlags.None);
          }
          break;
        // Adjustable references add the Adjustable flag to the same layout.
        case ValueType.AdjustableReference:
          if (PrecedentNodeLength == PrecedentNodeArrayLength)
          {
            Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
          }

          if (result._row < 0)
          {
            if (result._column < 0)
            {
              PrecedentNodes[PrecedentNodeLength++].SetValues(0, 0, int.MaxValue, int.MaxValue,
                  result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
            }
            else
            {
              PrecedentNodes[PrecedentNodeLength++].SetValues(0, result._column, int.MaxValue,
                  result._column2, result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference | PrecedentFlags.Adjustable);
            }
          }
          else if (result._column < 0)
          {
            PrecedentNodes[PrecedentNodeLength++].SetValues(result._row, 0, result._row2,
                int.MaxValue, result._refSource ?? _contextRefSource, PrecedentFlags.Adjustable);
          }
          else
          {
            PrecedentNodes[PrecedentNodeLength++].SetValues(result._row, result._column,
              result._row2, result._column2, result._refSource ?? _contextRefSource, PrecedentFlags.Adjustable);
          }
          break;
        case ValueType.MultiReference:
          {
            int length = result._rangeRefCount;

            // Room for every range is reserved before the loop. Each range is stored separately
            // with the value's common source.
            if ((PrecedentNodeLength + length) >= PrecedentNodeArrayLength)
            {
              Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, PrecedentNodeLength + length + 1));
            }

            IReferenceSource source = result._refSource ?? _contextRefSource;

            for (int i = 0; i < length; i++)
            {
              RangeReference rangeRef = result._rangeReferences[i];

              if (rangeRef._topLeft._row < 0)
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(0, rangeRef._topLeft._column,
                  int.MaxValue, rangeRef._bottomRight._column, source, PrecedentFlags.None);
              }
              else if (rangeRef._topLeft._column < 0)
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(rangeRef._topLeft._row, 0,
                  rangeRef._bottomRight._row, int.MaxValue, source, PrecedentFlags.None);
              }
              else
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(rangeRef._topLeft._row,
                  rangeRef._topLeft._column, rangeRef._bottomRight._row, rangeRef._bottomRight._column
                  , source, PrecedentFlags.None);
              }
            }

            break;
          }
        // One node is added per sheet from Start3DReferenceIndex to End3DReferenceIndex inclusive,
        // each resolved through the value. For example, indices 2 to 4 add 3 nodes.
        case ValueType.Reference3D:
          {
            int startIndex = result.Start3DReferenceIndex;

            int workbookPageLength = result.End3DReferenceIndex - startIndex;

            // The capacity check covers all sheets at once, since the loops below write without
            // checking.
            if ((PrecedentNodeLength + workbookPageLength) >= PrecedentNodeArrayLength)
            {
              Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, PrecedentNodeLength + workbookPageLength + 1));
            }

            RangeReference rangeReference = result._rangeReferences[0];

            if (rangeReference._topLeft._row < 0)
            {
              int column = rangeReference._topLeft._column;
              int column2 = rangeReference._bottomRight._column;

              int boundReference = startIndex + workbookPageLength;

              do
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(0, column,
                  int.MaxValue, column2, result.GetReferenceSource(this, startIndex), PrecedentFlags.None);
              }
              while (++startIndex <= boundReference);
            }
            else if (rangeReference._topLeft._column < 0)
            {
              int row = rangeReference._topLeft._row;
              int row2 = rangeReference._bottomRight._row;

              int boundReference = startIndex + workbookPageLength;

              do
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(row, 0,
                    row2, int.MaxValue, result.GetReferenceSource(this, startIndex), PrecedentFlags.None);
              }
              while (++startIndex <= boundReference);
            }
            else
            {
              int row = rangeReference._topLeft._row;

              int row2 = rangeReference._bottomRight._row;

              int boundReference = startIndex + workbookPageLength;

              {
                int column = rangeReference._topLeft._column;

                int column2 = rangeReference._bottomRight._column;

                do
                {
                  PrecedentNodes[PrecedentNodeLength++].SetValues(row,
                      column, row2, column2, result.GetReferenceSource(this, startIndex), PrecedentFlags.None);
                }
                while (++startIndex <= boundReference);
              }
            }
          }
          break;
      }
    }

    /// <summary>
    /// Every node is flagged AbsoluteReference whatever the reference kind.
    /// </summary>
    internal void AppendAbsolutePrecedent(Value result)
    {
      switch (result._valueType)
      {
        case ValueType.Reference:
        case ValueType.AdjustableReference:
          {
            if (PrecedentNodeLength == PrecedentNodeArrayLength)
            {
              Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, 16));
            }

            if (result._row < 0)
            {
              if (result._column < 0)
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(0, 0, int.MaxValue, int.MaxValue,
                        result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference);
              }
              else
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(0, result._column, int.MaxValue,
                    result._column2, result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference);
              }
            }
            else if (result._column < 0)
            {
              PrecedentNodes[PrecedentNodeLength++].SetValues(result._row, 0, result._row2,
                  int.MaxValue, result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference);
            }
            else
            {
              PrecedentNodes[PrecedentNodeLength++].SetValues(result._row, result._column,
                result._row2, result._column2, result._refSource ?? _contextRefSource, PrecedentFlags.AbsoluteReference);
            }
            break;
          }
        case ValueType.MultiReference:
          {
            int length = result._rangeRefCount;

            if ((PrecedentNodeLength + length) >= PrecedentNodeArrayLength)
            {
              Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, PrecedentNodeLength + length + 1));
            }

            IReferenceSource source = result._refSource ?? _contextRefSource;

            for (int i = 0; i < length; i++)
            {
              RangeReference rangeRef = result._rangeReferences[i];

              if (rangeRef._topLeft._row < 0)
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(0, rangeRef._topLeft._column,
                int.MaxValue, rangeRef._bottomRight._column, source, PrecedentFlags.AbsoluteReference);
              }
              else if (rangeRef._topLeft._column < 0)
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(rangeRef._topLeft._row, 0,
                rangeRef._bottomRight._row, int.MaxValue, source, PrecedentFlags.AbsoluteReference);
              }
              else
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(rangeRef._topLeft._row, rangeRef._topLeft._column,
              rangeRef._bottomRight._row, rangeRef._bottomRight._column, source, PrecedentFlags.AbsoluteReference);
              }
            }
            break;
          }
        // Here sheets are resolved through this context's GetReferenceSource rather than through
        // the value; the base context returns null for them.
        case ValueType.Reference3D:
          {
            int startIndex = result.Start3DReferenceIndex;

            int workbookPageLength = result.End3DReferenceIndex - startIndex;

            if ((PrecedentNodeLength + workbookPageLength) >= PrecedentNodeArrayLength)
            {
              Array.Resize(ref PrecedentNodes, PrecedentNodeArrayLength = Math.Max(PrecedentNodeArrayLength << 1, PrecedentNodeLength + workbookPageLength + 1));
            }

            RangeReference rangeReference = result._rangeReferences[0];

            if (rangeReference._topLeft._row < 0)
            {
              int column = rangeReference._topLeft._column;
              int column2 = rangeReference._bottomRight._column;
              int boundReference = startIndex + workbookPageLength;

              do
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(0, column, int.MaxValue, column2,
                    GetReferenceSource(startIndex), PrecedentFlags.AbsoluteReference);
              }
              while (++startIndex <= boundReference);
            }
            else if (rangeReference._topLeft._column < 0)
            {
              int row = rangeReference._topLeft._row;
              int row2 = rangeReference._bottomRight._row;
              int boundReference = startIndex + workbookPageLength;
              do
              {
                PrecedentNodes[PrecedentNodeLength++].SetValues(row, 0, row2, int.MaxValue,
                    GetReferenceSource(startIndex), PrecedentFlags.AbsoluteReference);
              }
              while (++startIndex <= boundReference);
            }
            else
            {
              int row = rangeReference._topLeft._row;
              int row2 = rangeReference._bottomRight._row;

              int boundReference = startIndex + workbookPageLength;

              {
                int column = rangeReference._topLeft._column;
                int column2 = rangeReference._bottomRight._column;

                do
                {
                  PrecedentNodes[PrecedentNodeLength++].SetValues(row,
                      column, row2, column2, GetReferenceSource(startIndex), PrecedentFlags.AbsoluteReference);
                }
                while (++startIndex <= boundReference);
              }
            }
          }
          break;
      }
    }

    internal bool CanConvertToDouble(string text)
    {
      // Note that this method would return false for an integer string with the last delimiter. 
      // ex. CanConvertToDouble('1,000,') = false
      double value;

      // Accepts anything .NET reads with NumberStyles.Any in the context culture.
      if (double.TryParse(text, NumberStyles.Any, _cultureInfo, out value))
        return true;

      DateTime dateTime;
      // Otherwise the text must parse as a date whose serial is valid in the 1900 system.
      if (DateTime.TryParse(text, _cultureInfo,
          DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite, out dateTime))
      {
        double dateTimeValue = CalcHelper.ToNumber(dateTime, _date1904, ExcelDateTimeCompatible);
        return CalcHelper.IsDateValid(dateTimeValue, false, ExcelDateTimeCompatible);
      }

      return false;
    }

    public void Dispose()
    {
      Dispose(true);
      // Follows the standard dispose pattern.
      GC.SuppressFinalize(this);
    }

    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The manager is nulled after disposal, so a second Dispose does nothing.
        if (_asyncFunctionManager != null)
        {
          _asyncFunctionManager.Dispose();
          _asyncFunctionManager = null;
        }
      }
    }

    /// <summary>
    /// Gets or sets how the calculation engine should cache while evaluating.
    /// </summary>
    public virtual CacheOptions CacheOptions
    {
      get { return _cacheOptions; }
      set
      {
        // The new value is stored, then masked with CacheOptions.Aggressive to choose the branch.
        switch ((_cacheOptions = value) & CacheOptions.Aggressive)
        {
          // reset the cache if the expression is current evaluation
          case CacheOptions.On:
            // On enables caching only while a context is active. It goes through the property, so
            // disabling drops cached ranges.
            CachingEnabled = _contextStackCount > 0;
            break;

          // keep the cache state
          case CacheOptions.Aggressive:
            // Aggressive sets the field directly, so cached ranges are kept.
            _cachingEnabled = true;
            break;

          default:
            // Any other mode disables caching only when no context is active.
            if (_contextStackCount == 0)
              CachingEnabled = false;

            break;
        }
      }
    }

    internal virtual BufferLoader CreateBufferLoader(Value value, bool emptyAsZero = false)
    {
      // The base context supplies no buffer loader.
      return null;
    }

    internal void SetEmptyCell(Value value)
    {
      // A null marker produces an empty value; any non-null marker produces zero.
      if (_emptyCellEvaluatedValue == null)
        value.Reset();
      else
        value.SetZero();
    }

    internal void SetEmptyCell(ref CellValue value)
    {
      if (_emptyCellEvaluatedValue == null)
        value.Reset();
      else
        value.SetZero();
    }

    internal virtual Expression SetExplicitReferenceSource(Expression expression, IReferenceSource defaultRefSource,
              ICalcWorksheet scopedWorksheet, FormulaEngine engine)
    {
      // The base context returns the expression unchanged.
      return expression;
    }

    internal void StartEvaluatingDefinedName(IDefinedName definedName, out IDefinedName prevDefinedName,
        out bool isInDefinedName, out bool isIndexWrapping, out bool isSingleCellFormula)
    {
      // The outputs capture the previous state, which must be handed back to
      // FinishEvaluatingDefinedName, with prevDefinedName as its definedName.
      isInDefinedName = _isInDefinedName;
      isIndexWrapping = _indexesWrappingEnabled;
      isSingleCellFormula = RequestSingleCellEvaluating();

      prevDefinedName = _evaluatingDefinedName;
      _evaluatingDefinedName = definedName;
      _isInDefinedName = true;
      _indexesWrappingEnabled = true;
    }

    internal void FinishEvaluatingDefinedName(IDefinedName definedName, bool isInDefinedName, bool isIndexWrapping,
       bool isSingleCellFormula)
    {
      _isCalculatingSingleCellFormula = isSingleCellFormula;
      _indexesWrappingEnabled = isIndexWrapping;
      _isInDefinedName = isInDefinedName;
      // Restores whatever name is passed in, so callers pass back the saved previous name.
      _evaluatingDefinedName = definedName;
    }

    public virtual bool RequireTrackingSpilledValues
    {
      // The base context never requires tracking spilled values.
      get { return false; }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal bool TryGetEvaluatedValue(string name, out EvaluatedNameValue value)
    {
      // Name lookup ignores case.
      return _evaluatedNameValueDict.TryGetValue(name, out value);
    }

    internal void Push(EvaluatedNameValue value)
    {
      Dictionary<string, EvaluatedNameValue> nameValueMap = _evaluatedNameValueDict;
      EvaluatedNameValue currentValue;

      // A binding for an existing name shadows it; Override links the older value so that Pop can
      // bring it back.
      if (nameValueMap.TryGetValue(value._name, out currentValue))
      {
        value.Override(currentValue);
        nameValueMap[value._name] = value;
      }
      else
      {
        nameValueMap.Add(value._name, value);
      }
    }

    internal void Pop(string evaluatedName)
    {
      Dictionary<string, EvaluatedNameValue> nameValueMap = _evaluatedNameValueDict;
      EvaluatedNameValue currentValue;

      // Popping restores the shadowed binding, or removes the name when none remains.
      if (nameValueMap.TryGetValue(evaluatedName, out currentValue))
      {
        EvaluatedNameValue nextValue;
        if ((nextValue = currentValue._overrideValue) != null)
          nameValueMap[evaluatedName] = nextValue;
        else
          nameValueMap.Remove(evaluatedName);
      }
      else
      {
        // Popping an unbound name records #CALC!.
        Error = CalcError.Calc;
      }
    }

    public void Evaluate(IDelegate @delegate, IValue result)
    {
      // Both casts are unchecked, so the arguments must be a DelegateValue and a Value.
      DelegateValue delegateValue = (DelegateValue)@delegate;
      Evaluate(delegateValue, (Value)result, delegateValue._rebuild);
    }

    internal void Evaluate(DelegateValue delegateValue, Value result, bool rebuild)
    {
      if (delegateValue._workbook != null)
      {
        // relative space thing
        ICalcWorksheet refSubject = _contextRefSource as ICalcWorksheet;

        // A delegate from another workbook cannot run inside a worksheet context and reports #N/A,
        // before any parameters are pushed.
        if (refSubject != null && delegateValue._workbook != refSubject.Workbook)
        {

          Error = CalcError.NotAvailable;
          return;
        }
      }

      delegateValue.PushParameters(this);

      EvaluatedNameValue[] parameters = delegateValue._parameters;
      int parameterLength = parameters == null ? 0 : parameters.Length;

      // Parameters are bound by name for the duration of the call and unbound afterwards.
      for (int i = 0; i < parameterLength; i++)
        Push(parameters[i]);

      bool prevIndexWrapping = _indexesWrappingEnabled;
      // The delegate's own index-wrapping setting applies only during its evaluation.
      _indexesWrappingEnabled = delegateValue._indexesWrappingEnabled;

      delegateValue.EvaluateDelegate(this, result, rebuild);

      _indexesWrappingEnabled = prevIndexWrapping;

      // A delegate result reads the bindings through PeekParameters while they are still pushed.
      if (result._valueType == ValueType.Delegate)
        result._delegate.PeekParameters(this);

      for (int i = 0; i < parameterLength; i++)
        Pop(parameters[i]._name);

      delegateValue.PopParameters(this);
    }

    internal virtual ArrayConstants GetValueArray(Value value)
    {
      // Only array values carry an array here; all other kinds give null.
      switch (value._valueType)
      {
        case ValueType.ValuesArray:
          return value._valuesArray;
      }

      return null;
    }

    internal virtual void Subtract(Value operand1, Value operand2, ref CellValue result)
    {
      // The operators convert both operands to numbers through GetNumber and store the result
      // through SetValue with this context.
      result.SetValue(this, operand1.GetNumber(this) - operand2.GetNumber(this));
    }

    internal virtual void Add(Value operand1, Value operand2, ref CellValue result)
    {
      result.SetValue(this, operand1.GetNumber(this) + operand2.GetNumber(this));
    }

    internal virtual void Multiply(Value operand1, Value operand2, ref CellValue result)
    {
      result.SetValue(this, operand1.GetNumber(this) * operand2.GetNumber(this));
    }

    internal virtual void Divide(Value operand1, Value operand2, ref CellValue result)
    {
      double operand1Data = operand1.GetNumber(this);
      double operand2Data = operand2.GetNumber(this);

      // Division by zero records #DIV/0! and leaves the result untouched.
      if (operand2Data == 0)
      {
        Error = CalcError.DivideByZero;
        return;
      }

      result.SetValue(this, operand1Data / operand2Data);
    }
  }
}
