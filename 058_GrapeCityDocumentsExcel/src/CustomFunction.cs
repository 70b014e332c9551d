/*
 * Defines the public base for user-defined worksheet functions and adapts it to the engine's
 * FunctionCallInfo interface. The constructor turns each public Parameter into an Operand and
 * builds the OperandList that the engine reads as fixed arguments. At evaluation, EvaluateResult
 * reads each supplied argument into an object array according to its operand type. It then calls
 * the subclass's Evaluate with a CalcContextAdapter for the calling cell and converts the returned
 * object (scalar, 2-D array or CalcReference) back into an engine result. The number, text and
 * logical entry points build on EvaluateResult, while the reference and callback entry points
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Describes one argument of a custom function; every property is fixed at construction.
  /// </summary>
  public class Parameter
  {
    public string Name { get; private set; }

    public string Description { get; private set; }

    public FunctionValueType ValueType { get; private set; }

    public object DefaultValue { get; private set; }

    public bool AcceptReference { get; private set; }

    public bool AcceptCustomObjects { get; private set; }

    public Parameter(FunctionValueType valueType)
      : this(valueType, (object) null)
    {
    }

    public Parameter(FunctionValueType valueType, bool acceptReference)
      : this(valueType, (object) null, acceptReference)
    {
    }

    public Parameter(
      FunctionValueType valueType,
      bool acceptReference,
      bool acceptCustomObjects)
      : this((string) null, (string) null, valueType, (object) null, acceptReference, acceptCustomObjects)
    {
    }

    public Parameter(FunctionValueType valueType, object defaultValue)
      : this((string) null, (string) null, valueType, defaultValue)
    {
    }

    public Parameter(FunctionValueType valueType, object defaultValue, bool acceptReference)
      : this((string) null, (string) null, valueType, defaultValue, acceptReference)
    {
    }

    public Parameter(
      string name,
      string description,
      FunctionValueType valueType,
      object defaultValue)
      : this(name, description, valueType, defaultValue, false)
    {
    }

    /// <summary>
    /// This overload leaves AcceptCustomObjects false; only the six-argument constructor sets it.
    /// </summary>
    public Parameter(
      string name,
      string description,
      FunctionValueType valueType,
      object defaultValue,
      bool acceptReference)
    {
      this.Name = name;
      this.Description = description;
      this.ValueType = valueType;
      this.DefaultValue = defaultValue;
      this.AcceptReference = acceptReference;
    }

    public Parameter(
      string name,
      string description,
      FunctionValueType valueType,
      object defaultValue,
      bool acceptReference,
      bool acceptCustomObjects)
    {
      this.Name = name;
      this.Description = description;
      this.ValueType = valueType;
      this.DefaultValue = defaultValue;
      this.AcceptReference = acceptReference;
      this.AcceptCustomObjects = acceptCustomObjects;
    }
  }

  /// <summary>
  /// Gives Evaluate the calling cell: the worksheet behind the evaluation context and the cell's
  /// row and column position.
  /// </summary>
  internal class CalcContextAdapter : ICalcContext
  {
    private readonly EvalContext context;

    public IWorksheet Worksheet => ((object) ((Worksheet5) (object) this.context.Sheet).Owner as Worksheet3).Loader as IWorksheet;

    /// <summary>
    /// The row adds two engine offsets, while the column uses ColumnOffset alone.
    /// </summary>
    public int Row => this.context.RowOffset + this.context.ExtraRowOffset;

    public int Column => this.context.ColumnOffset;

    public CalcContextAdapter(EvalContext context) => this.context = context;
  }

  public abstract class CustomFunction : FunctionCallInfo
  {
    /// <summary>
    /// Also returned as the only entry of ParameterNames.
    /// </summary>
    internal string name;
    private readonly string description;
    /// <summary>
    /// Engine form of the declared result type. When it is Value (for Object or an unrecognized
    /// type), results may carry arbitrary objects instead of becoming #VALUE!.
    /// </summary>
    private readonly ArgumentValueFlags resultType;
    /// <summary>
    /// Never null after construction, because a null Parameter array yields an empty list.
    /// </summary>
    private readonly OperandList parameters;
    private bool isVolatile;

    public abstract object Evaluate(object[] arguments, ICalcContext context);

    private protected OperandList ParameterSet => this.parameters;

    /// <summary>
    /// Exposed to the engine as IsVolatile2, and it can still be changed after construction.
    /// </summary>
    public bool IsVolatile
    {
      get => this.isVolatile;
      set => this.isVolatile = value;
    }

    string[] FunctionCallInfo.ParameterNames => new string[1]{ this.name };

    bool FunctionCallInfo.IsArrayArgument => false;

    bool FunctionCallInfo.IsVolatile2 => this.isVolatile;

    ArgumentValueFlags FunctionCallInfo.ResultType => this.resultType;

    bool FunctionCallInfo.IsRangeResult => false;

    ArrayFormulaFlags FunctionCallInfo.ResultFormat => ArrayFormulaFlags.None;

    AxisKind FunctionCallInfo.ResultCategory => AxisKind.None;

    int FunctionCallInfo.ArgumentCount => 0;

    /// <summary>
    /// Counts the declared parameters; EvaluateArguments still reads any arguments past this count,
    /// as plain objects.
    /// </summary>
    int FunctionCallInfo.MaxArgumentCount => this.parameters == null ? 0 : this.parameters.Count;

    OperandList FunctionCallInfo.FixedArguments => this.parameters;

    bool FunctionCallInfo.IsLazy => false;

    bool FunctionCallInfo.IsSpecial => true;

    bool FunctionCallInfo.IsAsync => false;

    bool FunctionCallInfo.IsInlineResult => false;

    public CustomFunction(string name, FunctionValueType result)
      : this(name, result, (Parameter[]) null)
    {
    }

    public CustomFunction(string name, FunctionValueType result, Parameter[] parameters)
      : this(name, (string) null, result, parameters)
    {
    }

    public CustomFunction(
      string name,
      string description,
      FunctionValueType result,
      Parameter[] parameters)
    {
      // Only a null or empty name is rejected; both raise ArgumentNullException.
      if (string.IsNullOrEmpty(name))
        throw new ArgumentNullException(nameof (name));
      this.name = name;
      this.description = description;
      this.resultType = CustomFunction.ToResultType(result);
      List<Operand> operands = new List<Operand>();
      if (parameters != null)
      {
        foreach (Parameter parameter in parameters)
        {
          // Each Parameter becomes an Operand that carries its engine type, its default value and
          // its two acceptance flags.
          ArgumentValueFlags type = CustomFunction.ToArgumentType(parameter.ValueType);
          operands.Add(new Operand(type, parameter.DefaultValue, parameter.AcceptReference, parameter.AcceptCustomObjects));
        }
      }
      this.parameters = new OperandList(operands.ToArray());
    }

    /// <summary>
    /// Returns null for an index at or beyond the declared count, and when no parameters exist.
    /// </summary>
    Operand FunctionCallInfo.GetArgument(int index) => this.parameters != null && this.parameters.Count > 0 && index < this.parameters.Count ? this.parameters.Items[index] : (Operand) null;

    /// <summary>
    /// Maps a public value type to the engine flag that decides how EvaluateArguments reads the
    /// argument. For example, Boolean reads through GetLogicalAt and Variant through GetScalarAt,
    /// while Object and unknown types become Value, which falls through to a full evaluation of the
    /// argument.
    /// </summary>
    private static ArgumentValueFlags ToArgumentType(FunctionValueType valueType)
    {
      switch (valueType)
      {
        case FunctionValueType.Number:
          return ArgumentValueFlags.Number;
        case FunctionValueType.Text:
          return ArgumentValueFlags.Text;
        case FunctionValueType.Boolean:
          return ArgumentValueFlags.Logical;
        case FunctionValueType.Variant:
          return ArgumentValueFlags.Element;
        case FunctionValueType.Object:
          return ArgumentValueFlags.Value;
        default:
          return ArgumentValueFlags.Value;
      }
    }

    /// <summary>
    /// Same mapping for the result; a Value result type is what lets NormalizeValue pass
    /// non-primitive objects through.
    /// </summary>
    private static ArgumentValueFlags ToResultType(FunctionValueType valueType)
    {
      switch (valueType)
      {
        case FunctionValueType.Number:
          return ArgumentValueFlags.Number;
        case FunctionValueType.Text:
          return ArgumentValueFlags.Text;
        case FunctionValueType.Boolean:
          return ArgumentValueFlags.Logical;
        case FunctionValueType.Variant:
          return ArgumentValueFlags.Element;
        case FunctionValueType.Object:
          return ArgumentValueFlags.Value;
        default:
          return ArgumentValueFlags.Value;
      }
    }

    /// <summary>
    /// The result type is fixed, whatever the argument types are.
    /// </summary>
    ArgumentValueFlags FunctionCallInfo.ResolveResultType(ArgumentValueFlags[] argumentTypes) => ((FunctionCallInfo) this).ResultType;

    /// <summary>
    /// Synchronous functions are not driven through the callback path; AsyncCustomFunction
    /// re-implements this member.
    /// </summary>
    CalcReferenceBase FunctionCallInfo.EvaluateWithContext(EvalContext context, ArgumentReader reader, CalcCallback callback) => throw new NotSupportedException();

    /// <summary>
    /// Runs the function and wraps its return value. A returned CalcReference is unwrapped to its
    /// inner reference. A 2-D array becomes an area whose cells each pass through ToCalcValue, and
    /// an array with zero rows or columns leaves the range without an area. Anything else is
    /// normalized and stored as a number, text, logical value or error, or else boxed. For example,
    /// returning the int 5 gives OnNumber(5.0).
    /// </summary>
    CalcReferenceBase FunctionCallInfo.EvaluateResult(EvalContext context, ArgumentReader reader)
    {
      object obj = this.EvaluateArguments(context, reader);
      if (obj is CalcReference)
        return ((CalcReference) obj).Inner;
      // Only a Value result type keeps non-primitive objects; for any other type, NormalizeValue
      // turns them into #VALUE!.
      bool allowObjects = this.resultType == ArgumentValueFlags.Value;
      CalcRange result = new CalcRange(reader.Host, true);
      if (obj is object[,])
      {
        object[,] objArray = obj as object[,];
        int rowCount = objArray.GetLength(0);
        int columnCount = objArray.GetLength(1);
        if (rowCount > 0 && columnCount > 0)
        {
          CellMatrix matrix = new CellMatrix(rowCount, columnCount, default (CalcValue), ArrayOptions.Default, AllocationKind.None);
          for (int row = 0; row < rowCount; ++row)
          {
            for (int column = 0; column < columnCount; ++column)
              matrix[row, column] = CustomFunction.ToCalcValue(objArray[row, column], allowObjects);
          }
          result.OnArea(matrix);
        }
      }
      else
      {
        obj = CustomFunction.NormalizeValue(obj, allowObjects);
        if (obj is double num)
          result.OnNumber(num);
        else if (obj is string text)
          result.OnText(text);
        else if (obj is bool logical)
          result.OnLogical(logical);
        else if (obj is CalcError error)
          result.OnError(error);
        else
          result.SetBoxed(obj);
      }
      return (CalcReferenceBase) result;
    }

    /// <summary>
    /// Custom functions cannot yield cell references here. Because this is an iterator, #REF! is
    /// set on the context only when enumeration starts, and a single error reference is produced.
    /// </summary>
    IEnumerable<CellReference> FunctionCallInfo.EnumerateResults(EvalContext context, ArgumentReader reader)
    {
      context.Error = CalcError.Ref;
      yield return new CellReference()
      {
        Flags = ReferenceFlags.Error
      };
    }

    CalcValue FunctionCallInfo.EvaluateSafeValue(EvalContext context, ArgumentReader reader)
    {
      CalcReferenceBase result = ((FunctionCallInfo) this).EvaluateResult(context, reader);
      // A null result becomes an empty CalcValue; otherwise the range is evaluated to one value in
      // this context.
      return result == null ? new CalcValue() : result.Evaluate(context);
    }

    double FunctionCallInfo.EvaluateSafeNumber(EvalContext context, ArgumentReader reader)
    {
      // The number, text and logical variants share one pattern: evaluate to a single value,
      // convert it, and copy any conversion error onto the context while still returning the
      // converted value.
      CalcValue value = ((FunctionCallInfo) this).EvaluateSafeValue(context, reader);
      CalcError error = CalcError.None;
      double num = ValueConversion.ToNumber(value, ref error, reader.Settings, reader.Formatting);
      if (error != CalcError.None)
        context.Error = error;
      return num;
    }

    string FunctionCallInfo.EvaluateText(EvalContext context, ArgumentReader reader)
    {
      CalcValue value = ((FunctionCallInfo) this).EvaluateSafeValue(context, reader);
      CalcError error = CalcError.None;
      string str = ValueConversion.ToText(value, ref error, reader.Settings, reader.Formatting);
      if (error != CalcError.None)
        context.Error = error;
      return str;
    }

    bool FunctionCallInfo.EvaluateLogical(EvalContext context, ArgumentReader reader)
    {
      CalcValue value = ((FunctionCallInfo) this).EvaluateSafeValue(context, reader);
      CalcError error = CalcError.None;
      int num = ValueConversion.ToBool(value, ref error, reader.Settings) ? 1 : 0;
      if (error != CalcError.None)
        context.Error = error;
      return num != 0;
    }

    /// <summary>
    /// References come back only through EvaluateResult, when Evaluate returns a CalcReference.
    /// </summary>
    CalcReferenceBase FunctionCallInfo.EvaluateReference(EvalContext context, ArgumentReader reader) => throw new NotSupportedException();

    /// <summary>
    /// Builds the array that Evaluate receives, with one slot per supplied argument. Arguments past
    /// the declared parameters are evaluated and read as plain objects. For a declared parameter
    /// the reader reports as not pending, the operand's stored Value is used, converted from
    /// CalcValue when needed. Pending arguments are read by operand type. A slot stays null when
    /// evaluation returns no reference.
    /// </summary>
    private object EvaluateArguments(EvalContext context, ArgumentReader reader)
    {
      object[] objArray = new object[reader.Count];
      for (int index = 0; index < reader.Count; ++index)
      {
        if (index >= this.parameters.Items.Length)
        {
          CalcReferenceBase argument = reader.EvaluateAt(context, index);
          if (argument != null)
            objArray[index] = argument.GetObject();
        }
        else if (!reader.IsPending(index))
        {
          objArray[index] = this.parameters.Items[index].Value;
          if (objArray[index] is CalcValue)
            objArray[index] = ((CalcValue) objArray[index]).ToObject(reader.Settings);
        }
        else
        {
          // Each continue skips the generic evaluation below; the Text|Number case and any type
          // not listed, such as Value, fall through to it.
          switch (this.parameters.Items[index].Type)
          {
            case ArgumentValueFlags.Number:
              objArray[index] = reader.GetNumberAt(context, index);
              continue;
            case ArgumentValueFlags.Text:
              objArray[index] = reader.GetTextAt(context, index);
              continue;
            case ArgumentValueFlags.Logical:
              objArray[index] = reader.GetLogicalAt(context, index);
              continue;
            case ArgumentValueFlags.Element:
              objArray[index] = reader.GetScalarAt(context, index).ToObject(reader.Settings);
              continue;
            case ArgumentValueFlags.Text | ArgumentValueFlags.Number:
              break;
          }
          CalcReferenceBase argument = reader.EvaluateAt(context, index);
          if (argument != null)
          {
            Operand operand = this.parameters.Items[index];
            // An operand flagged IsOptional that receives a multi-area or plain reference gets a
            // CalcReference, so Evaluate can inspect its ranges. An IsDefault operand gets the raw
            // value, and any other operand gets the resolved object.
            if (operand.IsOptional && ((object) argument is MultiAreaReference || argument.RefKind == ReferenceKind2.Reference))
              objArray[index] = (object) new CalcReference(argument);
            else if (operand.IsDefault)
              objArray[index] = argument.GetRawValue();
            else
              objArray[index] = argument.GetObject();
          }
        }
      }
      // A new adapter is made on each call, so Evaluate sees the cell of this evaluation.
      return this.Evaluate(objArray, (ICalcContext) new CalcContextAdapter(context));
    }

    /// <summary>
    /// Any value that NormalizeValue leaves null or as a non-primitive object yields a default
    /// CalcValue, so array cells never hold boxed objects, even when allowObjects is true.
    /// </summary>
    private static CalcValue ToCalcValue(object value, bool allowObjects)
    {
      value = CustomFunction.NormalizeValue(value, allowObjects);
      CalcValue result = new CalcValue();
      if (value is double num)
        result.NumberValue = num;
      else if (value is string text)
        result.TextValue = text;
      else if (value is bool flag)
        result.LogicalValue = flag;
      else if (value is CalcError calcError)
        result.ErrorValue = calcError;
      return result;
    }

    /// <summary>
    /// Converts a .NET value into an engine primitive. double, string, bool, CalcError and null
    /// pass unchanged, and the other numeric types become double. A DateTime becomes a rounded date
    /// serial, a TimeSpan becomes its total days (36 hours gives 1.5), and a char becomes its code
    /// ('A' gives 65). Anything else survives only when allowObjects is true; otherwise it becomes
    /// CalcError.Value.
    /// </summary>
    private static object NormalizeValue(object value, bool allowObjects)
    {
      if (value is double || value is string || value is bool || value is CalcError || value == null)
        return value;
      if (value is int || value is short || value is sbyte || value is long || value is uint || value is ushort || value is byte || value is ulong || value is float || value is Decimal)
        return (object) Convert.ToDouble(value);
      if (value is DateTime)
        return (object) DateSerial.DateTimeToSerialRounded((DateTime) value);
      if (value is TimeSpan)
        return (object) ((TimeSpan) value).TotalDays;
      if (value is char)
        return (object) (double) (char) value;
      return !allowObjects ? (object) CalcError.Value : value;
    }

    /// <summary>
    /// Same conversion as EvaluateResult, but it takes the settings as a parameter instead of
    /// reading them from a reader, so it can run after evaluation, as AsyncCustomFunction's
    /// continuation does.
    /// </summary>
    private protected CalcReferenceBase ToCalcResult(object value, CalcContext2 settings)
    {
      if (value is CalcReference)
        return ((CalcReference) value).Inner;
      bool allowObjects = this.resultType == ArgumentValueFlags.Value;
      CalcRange result = new CalcRange(settings, true);
      if (value is object[,])
      {
        object[,] objArray = value as object[,];
        int rowCount = objArray.GetLength(0);
        int columnCount = objArray.GetLength(1);
        if (rowCount > 0 && columnCount > 0)
        {
          CellMatrix matrix = new CellMatrix(rowCount, columnCount, default (CalcValue), ArrayOptions.Default, AllocationKind.None);
          for (int row = 0; row < rowCount; ++row)
          {
            for (int column = 0; column < columnCount; ++column)
              matrix[row, column] = CustomFunction.ToCalcValue(objArray[row, column], allowObjects);
          }
          result.OnArea(matrix);
        }
      }
      else
      {
        value = CustomFunction.NormalizeValue(value, allowObjects);
        if (value is double num)
          result.OnNumber(num);
        else if (value is string text)
          result.OnText(text);
        else if (value is bool logical)
          result.OnLogical(logical);
        else if (value is CalcError error)
          result.OnError(error);
        else
          result.SetBoxed(value);
      }
      return (CalcReferenceBase) result;
    }

    string FunctionCallInfo.FormatResult(InvariantFormats formats) => (string) null;

    Task<object> FunctionCallInfo.EvaluateAsync(EvalContext context, ArgumentReader reader) => throw new NotSupportedException();
  }
}
