/*
 * Turns expression text into a tree of ExpressionInfo nodes and infers a coarse result type for
 * each node. Parse decides whether the text is an expression (a leading '=') or a plain value.
 * Expressions go through Scanner and Parser, and GenerateExpressionInfo walks the resulting syntax
 * tree bottom-up, handing each node kind to a builder that creates constant, identifier, function,
 * new, cast or compound nodes. Operator result types come from DetermineResultType and its lookup
 * tables. Syntax and type errors are not thrown: they are recorded in each node's error array,
 * copied up to parent nodes by several builders, traced, and exposed through Validate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions.Parser;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Arguments;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Names;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.TypeNames;

namespace GrapeCity.Enterprise.Data.Expressions
{

 /// <summary>
 /// Implements the structure for an expression or value.
 /// 
 /// If a value has been set, the value will be used in the expression.
 /// </summary>
 [Serializable]
 [TypeConverter( typeof( ExpressionInfo.ExpressionInfoConverter ) )]
 public abstract class ExpressionInfo : IComparable
 {
  #region Fields

  /// <summary>
  /// Shared by all instances, and SetErrorInfo writes one Error event here for each recorded
  /// problem. SourceLevels.All lets every event level pass the source's own filter.
  /// </summary>
  static TraceSource _trace = new TraceSource( "ExpressionInfo", SourceLevels.All );

  /// <summary>
  /// Exact, case-sensitive text that Parse's default branch maps to the shared InheritString
  /// instance.
  /// </summary>
  const string InheritedValue = "Inherit";
  /// <summary>
  /// Holds the expression text without its leading '='. The constructor turns null into an empty
  /// string.
  /// </summary>
  string _expression;
  /// <summary>
  /// Null until the first error is recorded. Errors accumulate in order, and both SetErrorInfo and
  /// AddErrors assign a new array instead of changing the old one.
  /// </summary>
  ValidationResults.ErrorInformation[] _errors;

  /// <summary>
  /// Fixed at construction. Because it is readonly, a node whose type is learned later has to be
  /// rebuilt rather than updated, as CreateExpressionInfoFromBinaryOperator does.
  /// </summary>
  readonly ExpressionResultType _resultType;

  /// <summary>
  /// Parse's default branch returns this one object for the literal text 'Inherit', so every such
  /// parse yields the same instance.
  /// </summary>
  internal static readonly ConstantExpressionInfo InheritString = new ConstantExpressionInfo( InheritedValue, InheritedValue, ExpressionResultType.String, false );
  /// <summary>
  /// Returned for null or empty input and by some builders when nothing else applies; IsEmptyString
  /// checks against it.
  /// </summary>
  public static readonly ExpressionInfo EmptyString = ConstantExpressionInfo.EmptyString;

  /// <summary>
  /// Result type of the Plus operator, indexed as [(int)left][(int)right]. Each table is 9 by 9, so
  /// operand types need enum values 0 through 8 or the lookup throws IndexOutOfRangeException. For
  /// example, left value 1 with right value 4 gives Float. In every table the last row and the last
  /// column are all Error. Unlike the other tables, this one has String cells, such as [0][0] and
  /// [0][3].
  /// </summary>
  static ExpressionResultType[][] PlusExpressionResults =
  {
   new[] { ExpressionResultType.String, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.String, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.String, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.String, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Float, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error }
  };

  /// <summary>
  /// Used for Divide and Power. Compared with ArithExpressionResults, the numeric cells give Float
  /// where that table gives Integer: [1][1] is Float here but Integer there.
  /// </summary>
  static ExpressionResultType[][] DivPowExpressionResults =
  {
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Float, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Float, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Float, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error }
  };

  /// <summary>
  /// Used for Minus, Multiply and Modulus. Row 3 is all Error, so a left operand of value 3 is
  /// rejected for these operators, while row 3 of PlusExpressionResults still allows it with some
  /// right types.
  /// </summary>
  static ExpressionResultType[][] ArithExpressionResults =
  {
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Float, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Float, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error }
  };

  /// <summary>
  /// Used for IntegralDivide. Cells that are Float in ArithExpressionResults, such as [1][4] and
  /// [4][4], are Integer here.
  /// </summary>
  static ExpressionResultType[][] DivIntExpressionResults =
  {
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error }
  };

  /// <summary>
  /// Used for Or, And and Xor. Only cell [1][1] gives Boolean. The other known numeric pairs give
  /// Integer, so mixing value 1 with value 2 or 4 falls back to Integer.
  /// </summary>
  static ExpressionResultType[][] LogicalExpressionResults =
  {
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Boolean, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Integer, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Integer, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Error, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.Variant, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error },
   new[] { ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error, ExpressionResultType.Error }
  };

  #endregion

  /// <summary>
  /// Runs once before the type is first used, so the trace source is wired up before any
  /// SetErrorInfo call.
  /// </summary>
  static ExpressionInfo()
  {
   // Copies the listeners registered on Trace at this moment into the trace source. Listeners
   // added to Trace later are not picked up.
   _trace.Listeners.AddRange( Trace.Listeners );
  }

  #region Constructors

  /// <summary>
  /// Only derived node types construct instances, and the result type cannot change afterwards.
  /// </summary>
  protected ExpressionInfo( string expression, ExpressionResultType resultType )
  {
   // Null becomes empty so Equals, GetHashCode and ToString can use the text without null checks.
   _expression = expression ?? string.Empty;
   _resultType = resultType;
  }

  #endregion

  #region Properties

  /// <summary>
  ///  Expression string.
  /// </summary>
  public string Expression
  {
   get => _expression;
   // Lets derived types replace the text after construction. Equality and hashing read it live, so
   // changing it on a node used as a dictionary key changes that node's hash.
   protected set => _expression = value;
  }

  /// <summary>
  /// The result type of the expression.
  /// </summary>
  public ExpressionResultType ResultType => _resultType;

  #endregion

  #region Methods

  /// <summary>
  /// Returns a collection of child expressions for this expression.
  /// </summary>
  /// <returns>A collection of child expressions for this expression.</returns>
  public virtual IEnumerable<ExpressionInfo> Children()
  {
   // The base returns an empty sequence so callers can walk any node the same way; overriding
   // types return their sub-nodes.
   return Enumerable.Empty<ExpressionInfo>();
  }

  /// <summary>
  /// Validates the expression.
  /// </summary>
  /// <returns>Validation results that contain warnings or errors.</returns>
  public ValidationResults Validate()
  {
   // Wraps the recorded errors in a new ValidationResults on each call. When there are none, the
   // shared Valid result is returned.
   return _errors != null && _errors.Length > 0 ?
    new ValidationResults( _errors ) :
    ValidationResults.Valid;
  }

  #endregion

  /// <summary>
  /// True when no error has been recorded on this node or copied up to it from a child.
  /// </summary>
  private bool IsValid => _errors == null || _errors.Length == 0;

  /// <summary>
  /// Appends one error and traces it. The array grows by one element per call, and the old entries
  /// are copied each time.
  /// </summary>
  internal void SetErrorInfo( string errorMessage, Span errorSpan )
  {
   // The first error starts a one-element array.
   if ( _errors == null )
    _errors = new[] { new ValidationResults.ErrorInformation( errorMessage, errorSpan ) };
   else
   {
    var newErrors = new ValidationResults.ErrorInformation[_errors.Length + 1];
    _errors.CopyTo( newErrors, 0 );
    newErrors[_errors.Length] = new ValidationResults.ErrorInformation( errorMessage, errorSpan );
    _errors = newErrors;
   }

   // Traces every recorded error, including errors set on child nodes that AddErrors later copies
   // upward; AddErrors itself does not trace.
   _trace.TraceEvent( TraceEventType.Error, 0, $"Error in expression '{Expression}': {errorMessage} at {errorSpan}" );
  }

  /// <summary>
  /// Copies errors already recorded elsewhere, usually on a child node, onto this node without
  /// tracing them again. ToArray enumerates the source sequence immediately.
  /// </summary>
  void AddErrors( IEnumerable<ValidationResults.ErrorInformation> errors )
  {
   _errors = _errors == null ? errors.ToArray() : _errors.Concat( errors ).ToArray();
  }

  /// <summary>
  /// Returns a textual representation of an expression.
  /// </summary>
  public override string ToString()
  {
   // Prefixes '=' for expressions, so passing the result back to Parse takes the expression branch
   // again. Plain values return their bare text.
   return IsExpression ? "=" + Expression : Expression;
  }

  /// <summary>
  /// An alias for Parse.
  /// </summary>
  [EditorBrowsable( EditorBrowsableState.Never )]
  public static ExpressionInfo FromString( string expressionString ) =>
   Parse( expressionString );

  /// <summary>
  /// Creates a constant expression from an object.
  /// </summary>
  /// <param name="value">The value to use to create the constant object.</param>
  /// <returns>An ExpressionInfo object from value.</returns>
  [EditorBrowsable( EditorBrowsableState.Never )]
  public static ExpressionInfo Constant( object value )
  {
   // Null yields the shared empty-string node rather than a node holding a null value.
   if ( value == null )
    return EmptyString;

   // Only string, int, float, double and bool get a specific type. Long, decimal, DateTime and
   // every other type fall back to Variant.
   ExpressionResultType type = value is string ?
    ExpressionResultType.String :
    value is int ?
     ExpressionResultType.Integer :
     value is float || value is double ?
      ExpressionResultType.Float :
      value is bool ?
      ExpressionResultType.Boolean :
      ExpressionResultType.Variant;

   // The text passed is empty; the object itself is carried as the constant's value.
   return new ConstantExpressionInfo( string.Empty, value, type, true );
  }

  /// <summary>
  /// Creates a new ExpressionInfo object from a literal expression string.
  /// </summary>
  /// <param name="expressionString">The string to parse.</param>
  /// <returns>An ExpressionInfo object representing the literal expression.</returns>
  public static ExpressionInfo Parse( string expressionString ) => Parse( expressionString, ExpressionResultType.String );

  /// <summary>
  /// Creates a new ExpressionInfo object from a literal expression string.
  /// </summary>
  /// <param name="expressionString">The string to parse.</param>
  /// <param name="subType">The sub type for the expression.</param>
  /// <returns>An ExpressionInfo object representing the literal expression.</returns>
  public static ExpressionInfo Parse( string expressionString, ExpressionResultType subType )
  {
   // Null is treated like empty input and returns EmptyString before any sub type handling.
   if ( expressionString == null )
    return EmptyString;

   // Only leading whitespace is removed here, so ' =a' is still recognized as an expression.
   string workingExpression = expressionString.TrimStart();
   // A leading '=' is what makes the text an expression. Anything else is a plain value, handled
   // by the switch below.
   if ( !string.IsNullOrEmpty( workingExpression ) && workingExpression[0] == '=' )
   {
    // Drops the '=' so the scanner sees only the expression body.
    workingExpression = workingExpression.Substring( 1 );
    // As the scanner cant handle this at the moment remove all linefeeds
    workingExpression = workingExpression.Replace( "\n", "" );
    workingExpression = workingExpression.Replace( "\r", "" );
    // Tabs become spaces rather than being removed, so tokens separated only by a tab stay
    // separate.
    workingExpression = workingExpression.Replace( "\t", " " );
    // The column-based substrings the builders take later index into this exact single-line
    // string, so this is the text passed on as originalExpression.
    workingExpression = workingExpression.Trim();

    // Only OverflowException is caught. The InvalidOperationException that GenerateExpressionInfo
    // throws for an unknown node kind reaches the caller.
    try
    {
     var errors = new ArrayList();
     //We have an expression to parse
     using ( var sourceLines = new Scanner( workingExpression ) )
     {
      var eParser = new Parser.Parser();
      // Parses a single expression from the scanner. Text after it is left unconsumed, and the
      // span check below detects that.
      Expression mainExpression = eParser.ParseExpression( sourceLines, errors );
      // Check to see if the main expression is the entire expression.
      if ( mainExpression.Span.Finish.Index < workingExpression.Trim().Length )
      {
       // Trailing text the parser could not consume turns the whole input into a Variant error
       // node with a null value. The error span covers every character of the working string.
       var infoResult = new ConstantExpressionInfo( workingExpression, null, ExpressionResultType.Variant, true );
       infoResult.SetErrorInfo( "Error parsing expression: Unable to parse entire string.",
        new Span( new Location( 1, 1, 1 ), new Location( 1, 1, workingExpression.Length ) ) );
       return infoResult;
      }

      // The whole string was consumed. The syntax tree is converted, and the text is passed along
      // so each node can cut out its own source piece.
      return GenerateExpressionInfo( mainExpression, workingExpression );
     }
    }
    catch ( OverflowException ovErr )
    {
     // An overflow during scanning, parsing or conversion ends here. The text is recognized again
     // as a constant, and the overflow message is attached to that node.
     ConstantExpressionInfo infoResult = ConstantExpressionInfo.Recognize( workingExpression, true );
     infoResult.SetErrorInfo( "Error parsing expression: " + ovErr.Message, new Span( new Location( 1, 1, 1 ), new Location( 1, 1, workingExpression.Length ) ) );
     return infoResult;
    }
   }

   // Non-expression text is typed by the requested sub type. Boolean, Integer and Variant use the
   // left-trimmed text, while Float, DateTime and the default branch use the original
   // expressionString.
   switch ( subType )
   {
    case ExpressionResultType.Boolean:
    case ExpressionResultType.Integer:
    case ExpressionResultType.Variant:
     {
      // Recognize infers the constant's own type from the text.
      ConstantExpressionInfo e = ConstantExpressionInfo.Recognize( workingExpression, false );
      // Variant accepts whatever Recognize found. Boolean and Integer require an exact match.
      if ( subType != ExpressionResultType.Variant && e.ResultType != subType )
      {
       // The mismatch error is recorded on a second, freshly recognized node, and that node is
       // returned instead of e.
       ExpressionInfo expressionInfo = ConstantExpressionInfo.Recognize( workingExpression, false );
       expressionInfo.SetErrorInfo( "Error parsing expression: sub type of " + subType + " does not match actual result type of " + e.ResultType + ".",
        new Span( new Location( 1, 1, 1 ), new Location( 1, 1, workingExpression.Length ) ) );
       return expressionInfo;
      }
      return e;
     }
    case ExpressionResultType.Float:
     {
      // Only an empty string returns EmptyString here. Whitespace-only text goes on to TryParse,
      // fails, and becomes a String node.
      if ( string.IsNullOrEmpty( expressionString ) )
       return EmptyString;

      //Convert any decimal separators to the invariant culture format (decimal separator)
      if ( float.TryParse( expressionString.Replace( ",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator ), NumberStyles.Float, CultureInfo.InvariantCulture, out float newdouble ) )
       return new ConstantExpressionInfo( expressionString, newdouble, ExpressionResultType.Float, false );

      // Text that is not a number is kept as a String constant instead of being reported as an
      // error. Because every comma becomes the invariant '.', '1,5' parses as 1.5, but '1,000.5'
      // becomes '1.000.5', fails, and ends up here as a String.
      return new ConstantExpressionInfo( expressionString, expressionString, ExpressionResultType.String, false );
     }
    case ExpressionResultType.DateTime:
     {
      if ( string.IsNullOrEmpty( expressionString ) )
       return EmptyString;

      // DateTime.TryParse without a provider uses the current culture's formats, so the same text
      // can give a DateTime on one machine and a String on another.
      if ( DateTime.TryParse( expressionString, out var newdate ) )
       return new ConstantExpressionInfo( expressionString, newdate, ExpressionResultType.DateTime, false );

      return new ConstantExpressionInfo( expressionString, expressionString, ExpressionResultType.String, false );
     }
    default:
     // Covers String and every sub type not listed above. Empty input gives EmptyString.
     if ( string.IsNullOrEmpty( expressionString ) )
      return EmptyString;

     // Case-sensitive and untrimmed, so only exactly 'Inherit' maps to the shared node; 'inherit'
     // or ' Inherit' become ordinary strings.
     if ( expressionString.Equals( InheritedValue ) )
      return InheritString;

     // Any other text becomes a string constant whose text and value are the same.
     return new ConstantExpressionInfo( expressionString, expressionString, ExpressionResultType.String, false );
   }
  }

  /// <summary>
  /// Implicit conversion from an ExpressionInfo to string.
  /// </summary>
  /// <param name="expression">The ExpressionInfo object to implement the implicit conversion on.</param>
  /// <returns>A string representing the expression.</returns>
  public static implicit operator string( ExpressionInfo expression )
  {
   // Casting to object makes this a reference check and avoids the overloaded == operator. Null
   // converts to an empty string; any other node converts through ToString, which adds '=' for
   // expressions.
   return (object)expression != null ? expression.ToString() : string.Empty;
  }

  /// <summary>
  /// Implicit conversion from a string to an ExpressionInfo
  /// </summary>
  /// <param name="expressionString">The string to convert to an expression.</param>
  /// <returns>An ExpressionInfo that repesents the string.</returns>
  public static implicit operator ExpressionInfo( string expressionString )
  {
   // Goes through Parse with the String sub type, so 'abc' becomes a string constant and '=abc' an
   // identifier expression.
   return FromString( expressionString );
  }

  /// <summary>
  /// Returns if the ExpressionInfo object is a constant value.
  /// </summary>
  public virtual bool IsConstant => false;

  /// <summary>
  /// Returns if the ExpressionInfo object is an expression.
  /// </summary>
  public virtual bool IsExpression => true;

  #region Parsing

  /// <summary>
  /// Converts one parser node into an ExpressionInfo, recursing into operands. A missing or bad
  /// node becomes a Variant constant with a null value that carries 'Syntax Error In Expression.'.
  /// These checks run before the kind tests, so no node is built from a bad node of a known kind.
  /// </summary>
  internal static ExpressionInfo GenerateExpressionInfo( Expression expression, string originalExpression )
  {
   if ( expression == null )
   {
    var errorResult = new ConstantExpressionInfo( originalExpression, null, ExpressionResultType.Variant, true );
    // There is no node, so there is no position to report, and Span.Empty is attached.
    errorResult.SetErrorInfo( "Syntax Error In Expression.", Span.Empty );
    return errorResult;
   }

   if ( expression.IsBad )
   {
    var errorResult = new ConstantExpressionInfo( originalExpression, null, ExpressionResultType.Variant, true );
    errorResult.SetErrorInfo( "Syntax Error In Expression.", expression.Span );
    return errorResult;
   }

   // The kind tests run in this order, and the first match wins.
   if ( expression is SimpleNameExpression )
    return CreateExpressionInfoFromSimpleName( expression, originalExpression );

   if ( expression is LiteralExpression )
    return CreateExpressionInfoFromLiteral( expression, originalExpression );

   if ( expression is BinaryOperatorExpression )
    return CreateExpressionInfoFromBinaryOperator( (BinaryOperatorExpression)expression, originalExpression );

   if ( expression is UnaryOperatorExpression )
    return CreateExpressionInfoFromUnaryOperator( expression, originalExpression );

   // Parentheses produce no node of their own; the inner operand is returned directly. Its source
   // piece comes from the operand's span, so it does not include the parentheses.
   if ( expression is ParentheticalExpression parenExpr )
    return GenerateExpressionInfo( parenExpr.Operand, originalExpression );

   if ( expression is QualifiedExpression )
    return CreateExpressionInfoFromQualified( expression, originalExpression );

   if ( expression is DictionaryLookupExpression )
    return CreateExpressionInfoFromDictionaryLookup( expression, originalExpression );

   if ( expression is CallOrIndexExpression )
    return CreateExpressionInfoFromCallOrIndex( expression, originalExpression );

   if ( expression is NothingExpression )
    return NothingExpressionInfo.Create();

   if ( expression is IntrinsicCastExpression )
    return CreateExpressionInfoFromIntrinsicCastExpression( expression, originalExpression );

   if ( expression is NewExpression )
    return CreateExpressionInfoFromNew( expression, originalExpression );

   if ( expression is TypeReferenceExpression )
    return CreateExpressionInfoFromTypeReference( expression, originalExpression );

   if ( expression is InstanceExpression )
    return CreateExpressionInfoFromInstanceReference( expression, originalExpression );

   // A node of the BadExpression syntax type that did not report IsBad still becomes an error node
   // here.
   if ( expression.Type == SyntaxNodeType.BadExpression )
   {
    var errorResult = new ConstantExpressionInfo( originalExpression, null, ExpressionResultType.Variant, true );
    errorResult.SetErrorInfo( "Syntax Error In Expression.", expression.Span );
    return errorResult;
   }

   // Any other node kind is unsupported and throws. Parse does not catch this exception.
   throw new InvalidOperationException( string.Format( "Invalid expression: '{0}'.", expression ) );
  }

  /// <summary>
  /// Builds one node per argument, in order. A null entry becomes a Nothing node, so the array
  /// length always equals arguments.Count and argument positions are kept.
  /// </summary>
  internal static ExpressionInfo[] CreateExpressionInfoArguments( ArgumentCollection arguments, string originalExpression )
  {
   var size = arguments.Count;
   var retVal = new ExpressionInfo[size];
   for ( int i = 0; i < size; i++ )
    retVal[i] = arguments[i] == null ? NothingExpressionInfo.Create() : GenerateExpressionInfo( arguments[i].Expression, originalExpression );

   return retVal;
  }

  /// <summary>
  /// Each builder cuts its source piece from the original string using 1-based columns: start index
  /// Start.Column - 1, length Finish.Column - Start.Column, then trimmed. With Start.Column 3 and
  /// Finish.Column 7, this takes the four characters at indexes 2 to 5.
  /// </summary>
  private static ExpressionInfo CreateExpressionInfoFromSimpleName( Expression expression, string originalExpression )
  {
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( expression.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   var simpleNameExpression = expression as SimpleNameExpression;
   // A bare name becomes a Variant identifier, since its type is known only at evaluation.
   return new IdentifierExpressionInfo( sourcePiece, ExpressionResultType.Variant, simpleNameExpression.Name.Name );
  }

  private static ExpressionInfo CreateExpressionInfoFromTypeReference( Expression expression, string originalExpression )
  {
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( expression.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   var typeRefExpr = expression as TypeReferenceExpression;
   // The enum member name becomes the identifier, so IntrinsicType.Integer gives 'Integer'. The
   // cast to IntrinsicTypeName throws if the type name is of another kind.
   return new IdentifierExpressionInfo( sourcePiece, ExpressionResultType.Variant, Enum.GetName( typeof( IntrinsicType ), ( (IntrinsicTypeName)typeRefExpr.TypeName ).IntrinsicType ) );
  }

  private static ExpressionInfo CreateExpressionInfoFromInstanceReference( Expression expression, string originalExpression )
  {
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( expression.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   var instanceExpresion = expression as InstanceExpression;
   // Only the Me instance maps to an identifier. Every other instance kind becomes EmptyString.
   if ( instanceExpresion.InstanceType == InstanceType.Me )
    return new IdentifierExpressionInfo( sourcePiece, ExpressionResultType.Variant, "Me" );
   return ExpressionInfo.EmptyString;
  }

  private static ExpressionInfo CreateExpressionInfoFromIntrinsicCastExpression( Expression expression, string originalExpression )
  {
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( expression.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   var castExpression = expression as IntrinsicCastExpression;
   // The cast's target type sets the node's result type, whatever the operand's type is.
   var resultType = ConvertIntrinsicType( castExpression.IntrinsicType );
   // The operand is converted recursively. Its errors stay on the operand node and are not copied
   // onto the cast node here.
   return new IntrinsicCastExpressionInfo( sourcePiece, GenerateExpressionInfo( castExpression.Operand, originalExpression ), resultType, castExpression.IntrinsicType );
  }

  /// <summary>
  /// Maps parser intrinsic types onto the coarse result types. Byte and Char map to String, and any
  /// type not listed maps to Variant.
  /// </summary>
  private static ExpressionResultType ConvertIntrinsicType( IntrinsicType intrinsicType )
  {
   var resultType = ExpressionResultType.Variant;
   switch ( intrinsicType )
   {
    case IntrinsicType.Boolean:
     resultType = ExpressionResultType.Boolean;
     break;

    case IntrinsicType.Date:
     resultType = ExpressionResultType.DateTime;
     break;

    case IntrinsicType.Short:
    case IntrinsicType.Integer:
    case IntrinsicType.Long:
     resultType = ExpressionResultType.Integer;
     break;

    case IntrinsicType.Decimal:
    case IntrinsicType.Single:
    case IntrinsicType.Double:
     resultType = ExpressionResultType.Float;
     break;

    case IntrinsicType.Byte:
    case IntrinsicType.Char:
    case IntrinsicType.String:
     resultType = ExpressionResultType.String;
     break;

    default:
     resultType = ExpressionResultType.Variant;
     break;
   }

   return resultType;
  }

  /// <summary>
  /// Integer and floating literals are recognized again from their source text, while the other
  /// literal kinds take the value the parser already produced. A literal kind not listed here
  /// yields EmptyString.
  /// </summary>
  private static ExpressionInfo CreateExpressionInfoFromLiteral( Expression expression, string originalExpression )
  {
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( expression.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();

   if ( expression is IntegerLiteralExpression )
    return ConstantExpressionInfo.Recognize( sourcePiece, true );
   if ( expression is StringLiteralExpression )
    return new ConstantExpressionInfo( sourcePiece, ( (StringLiteralExpression)expression ).Literal, ExpressionResultType.String, true );
   if ( expression is CharacterLiteralExpression )
    return new ConstantExpressionInfo( sourcePiece, ( (CharacterLiteralExpression)expression ).Literal, ExpressionResultType.String, true );
   if ( expression is FloatingPointLiteralExpression )
    return ConstantExpressionInfo.Recognize( sourcePiece, true );
   if ( expression is DecimalLiteralExpression )
    return new ConstantExpressionInfo( sourcePiece, ( (DecimalLiteralExpression)expression ).Literal, ExpressionResultType.Float, true );
   if ( expression is BooleanLiteralExpression )
    return new ConstantExpressionInfo( sourcePiece, ( (BooleanLiteralExpression)expression ).Literal, ExpressionResultType.Boolean, true );
   if ( expression is DateLiteralExpression )
    return new ConstantExpressionInfo( sourcePiece, ( (DateLiteralExpression)expression ).Literal, ExpressionResultType.DateTime, true );

   return ConstantExpressionInfo.EmptyString;
  }

  /// <summary>
  /// Builds a compound node with no left operand. The operand is converted first, and
  /// DetermineResultType then types the operator from that operand. ExpressionResultType.Binary
  /// only fills the left slot, which the unary cases do not read.
  /// </summary>
  private static ExpressionInfo CreateExpressionInfoFromUnaryOperator( Expression expression, string originalExpression )
  {
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( expression.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   var unaryExpression = expression as UnaryOperatorExpression;
   var unEx = GenerateExpressionInfo( unaryExpression.Operand, originalExpression );

   // Starts empty rather than null, so the check below uses IsNullOrEmpty.
   string message = string.Empty;
   bool leftOperandInError = false;
   // For UnaryPlus or Negate on a DateTime operand, the switch sets a message and breaks, and the
   // tail returns String because neither side is Variant.
   ExpressionResultType type = DetermineResultType( ExpressionResultType.Binary, unEx.ResultType, unaryExpression.Operator, ref message, ref leftOperandInError );

   // The error is recorded on the operand node with the operand's span, then copied up below.
   if ( !string.IsNullOrEmpty( message ) )
    unEx.SetErrorInfo( message, unaryExpression.Operand.Span );

   var unaryExpr = new CompoundExpressionInfo( sourcePiece, type, null, unEx, unaryExpression.Operator );
   // Copies every operand error, including one just set, onto the compound node so the root
   // reports it.
   if ( !unEx.IsValid )
    unaryExpr.AddErrors( unEx._errors );

   return unaryExpr;
  }

  /// <summary>
  /// Builds a two-operand node bottom-up. If a child has errors, type inference stops and the node
  /// is returned as Variant, with the children's errors copied onto it. Otherwise
  /// DetermineResultType picks the type or produces an error message.
  /// </summary>
  private static ExpressionInfo CreateExpressionInfoFromBinaryOperator( BinaryOperatorExpression expression, string originalExpression )
  {
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( expression.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();

   // Null means no error. DetermineResultType sets it only on failure, and its shift case depends
   // on it starting null.
   string message = null;
   // Starts true. The table-driven operators never change it, so their errors are attached to the
   // left operand.
   bool leftOperandInError = true;

   //First generate the two operands. This goes down one level in the tree.
   ExpressionInfo leftOperand = GenerateExpressionInfo( expression.LeftOperand, originalExpression );
   ExpressionInfo rightOperand = GenerateExpressionInfo( expression.RightOperand, originalExpression );

   //Setup variables for errors.
   bool goodness = false;
   // Errors for missing operands and type mismatches point at the whole binary expression.
   Span errorSpan = expression.Span;

   //Create the compound expr and start setting errors.
   CompoundExpressionInfo compoundExprInfo = new CompoundExpressionInfo( sourcePiece, ExpressionResultType.Variant, leftOperand, rightOperand, expression.Operator );

   //Check to see if we have any left or right Expressions on this level. If we do, how are they valid?
   if ( leftOperand != null )
   {
    if ( !leftOperand.IsValid )
    {
     // goodness becomes true when any operand is bad or missing, and it then ends the method
     // early.
     goodness = true;
     compoundExprInfo.AddErrors( leftOperand._errors );
    }
   }
   else
   {
    // A missing operand is reported on the compound node itself.
    goodness = true;
    compoundExprInfo.SetErrorInfo( "Expression Expected", errorSpan );
   }

   if ( rightOperand != null )
   {
    if ( !rightOperand.IsValid )
    {
     goodness = true;
     compoundExprInfo.AddErrors( rightOperand._errors );
    }
   }
   else
   {
    goodness = true;
    compoundExprInfo.SetErrorInfo( "Expression Expected", errorSpan );
   }

   //If we have either errors on the sub left or right expression or did not generate
   //good left or right operands, return the expression that contains the bad ones.
   if ( goodness )
    return compoundExprInfo;

   // Both operands are valid here, so their result types can be combined.
   ExpressionResultType type = DetermineResultType(
     leftOperand.ResultType, rightOperand.ResultType,
    expression.Operator, ref message, ref leftOperandInError );

   // A message can come with a non-Error result, as with Is, so the message, not the type, decides
   // failure.
   if ( message != null )
   {
    // The error is recorded twice: on the operand being blamed, with that operand's span, and on
    // the compound node with the whole span. The compound's list holds only its own copy, because
    // the operand's errors were checked before this point. Both calls trace.
    if ( leftOperandInError )
     leftOperand.SetErrorInfo( message, expression.LeftOperand.Span );
    else
     rightOperand.SetErrorInfo( message, expression.RightOperand.Span );

    compoundExprInfo.SetErrorInfo( message, errorSpan );

    // The failing node keeps the Variant type it was created with.
    return compoundExprInfo;
   }

   // A fresh node is built because ResultType is readonly, and the first compound node is
   // discarded. For example, Concatenate gives String whatever the operand types are.
   return new CompoundExpressionInfo( sourcePiece, type, leftOperand, rightOperand, expression.Operator );
  }

  private static ExpressionInfo CreateExpressionInfoFromQualified( Expression expression, string originalExpression )
  {
   var qualifiedE = expression as QualifiedExpression;
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( qualifiedE.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( qualifiedE.Span.Finish.Column - qualifiedE.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   // The qualifier is converted recursively, and the name on the right becomes the member name of
   // the identifier.
   var qualifier = GenerateExpressionInfo( qualifiedE.Qualifier, originalExpression );
   return new IdentifierExpressionInfo( sourcePiece, ExpressionResultType.Variant, qualifier, qualifiedE.Name.Name );
  }

  /// <summary>
  /// Represented as a function node with an empty name, the converted qualifier, and one argument:
  /// the looked-up name passed through Parse. Without '=', Parse gives a String constant of the
  /// name, EmptyString for an empty name, or the shared InheritString for 'Inherit'.
  /// </summary>
  private static ExpressionInfo CreateExpressionInfoFromDictionaryLookup( Expression expression, string originalExpression )
  {
   var dictionaryE = expression as DictionaryLookupExpression;
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( dictionaryE.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( dictionaryE.Span.Finish.Column - dictionaryE.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   var qualifier = GenerateExpressionInfo( dictionaryE.Qualifier, originalExpression );
   return new FunctionExpressionInfo( sourcePiece, ExpressionResultType.Variant, qualifier, "", new[] { Parse( dictionaryE.Name.Name ) } );
  }

  private static ExpressionInfo CreateExpressionInfoFromNew( Expression expression, string originalExpression )
  {
   var newE = expression as NewExpression;
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( newE.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( newE.Span.Finish.Column - newE.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();

   // Stays null when the target is neither a named nor an intrinsic type name.
   string name = null;
   ExpressionResultType returnType = ExpressionResultType.Variant;

   if ( newE.Target is NamedTypeName nameTarget )
   {
    Name localName = nameTarget.Name;
    if ( localName is QualifiedName )
    {
     // Walks a qualified name from its rightmost part leftward, prepending each part with a dot.
     // For A.B.C the loop gives 'C' and then 'B.C', and the final simple name makes 'A.B.C'.
     while ( localName is QualifiedName qualName )
     {
      if ( !string.IsNullOrEmpty( name ) )
       name = "." + name;
      name = qualName.Name.Name + name;

      localName = qualName.Qualifier;
     }

     if ( localName is SimpleName simpleName )
     {
      if ( !string.IsNullOrEmpty( name ) )
       name = "." + name;
      name = simpleName.Name + name;
     }
    }
    else
    {
     var sName = localName as SimpleName;
     if ( sName != null )
      name = sName.Name;
    }
   }
   else if ( newE.Target is IntrinsicTypeName intrinsicName )
   {
    // For an intrinsic target, the enum member name is the type name and the result type is
    // mapped. Named types stay Variant.
    name = Enum.GetName( typeof( IntrinsicType ), intrinsicName.IntrinsicType );
    returnType = ConvertIntrinsicType( intrinsicName.IntrinsicType );
   }

   ExpressionInfo[] arguments;
   // Without an argument list, the node gets an empty array rather than null.
   if ( newE.Arguments != null )
   {
    int size = newE.Arguments.Count;
    arguments = new ExpressionInfo[size];
    for ( int i = 0; i < size; i++ )
     arguments[i] = GenerateExpressionInfo( newE.Arguments[i].Expression, originalExpression );
   }
   else
    arguments = new ExpressionInfo[0];

   return new NewExpressionInfo( sourcePiece, returnType, name, arguments );
  }

  /// <summary>
  /// Builds a function or indexer node. The name comes from a simple or qualified target. A
  /// dictionary-lookup target becomes the qualifier with a null name, and any other target leaves
  /// both null.
  /// </summary>
  private static ExpressionInfo CreateExpressionInfoFromCallOrIndex( Expression expression, string originalExpression )
  {
   var callOrIndexE = expression as CallOrIndexExpression;
   string sourcePiece = originalExpression.Substring( Convert.ToInt32( callOrIndexE.Span.Start.Column, CultureInfo.InvariantCulture ) - 1, Convert.ToInt32( callOrIndexE.Span.Finish.Column - callOrIndexE.Span.Start.Column, CultureInfo.InvariantCulture ) ).Trim();
   string name = null;
   string error = null;
   Span errorSpan = default( Span );
   ExpressionInfo qualifier = null;

   if ( callOrIndexE.TargetExpression is SimpleNameExpression simpleName )
    name = simpleName.Name.Name;
   else if ( callOrIndexE.TargetExpression is QualifiedExpression qualifiedE )
   {
    name = qualifiedE.Name.Name;
    qualifier = GenerateExpressionInfo( qualifiedE.Qualifier, originalExpression );
   }
   else if ( callOrIndexE.TargetExpression is DictionaryLookupExpression )
    qualifier = GenerateExpressionInfo( callOrIndexE.TargetExpression, originalExpression );

   if ( error != null )
   {
    var errorResult = ConstantExpressionInfo.Recognize( sourcePiece, true );
    errorResult.SetErrorInfo( error, errorSpan );
    return errorResult;
   }

   FunctionExpressionInfo funEx =
     new FunctionExpressionInfo( sourcePiece, ExpressionResultType.Variant, qualifier, name,
      CreateExpressionInfoArguments( callOrIndexE.Arguments, originalExpression ) );

   // Errors already stored on argument nodes are recorded again on the function node, in argument
   // order, and SetErrorInfo traces each one again, so the root reports them.
   foreach ( var validationResult in funEx.Arguments.Select( argument => argument.Validate() ).Where( result => !result.IsValid ).SelectMany( result => result.ErrorDetails ) )
    funEx.SetErrorInfo( validationResult.ErrorMessage, validationResult.ErrorSpan );

   return funEx;
  }

  /// <summary>
  /// Infers an operator's result type from its operand types. On failure it sets message and, for
  /// some operators, which operand to blame. Callers must check message, because a non-Error type
  /// can come back with one.
  /// </summary>
  internal static ExpressionResultType DetermineResultType( ExpressionResultType leftResult, ExpressionResultType rightResult, OperatorType operatorType, ref string message, ref bool leftOperandInError )
  {
   switch ( operatorType )
   {
    // Unary plus and negation keep Integer and Float. Boolean becomes Integer, and String or Variant
    // becomes Variant because its value is known only when it runs.
    case OperatorType.UnaryPlus:
    case OperatorType.Negate:
     if ( rightResult == ExpressionResultType.Integer || rightResult == ExpressionResultType.Float )
      return rightResult;
     if ( rightResult == ExpressionResultType.Boolean )
      return ExpressionResultType.Integer;
     if ( rightResult == ExpressionResultType.String || rightResult == ExpressionResultType.Variant )
      return ExpressionResultType.Variant;
     message = "Operand must be of type integer or float";
     leftOperandInError = false;
     // Breaking out lets the tail decide the type: String, unless either side is Variant.
     break;
    // Plus uses its own table, which contains String results that the other arithmetic tables
    // lack.
    case OperatorType.Plus:
     {
      var result = PlusExpressionResults[(int)leftResult][(int)rightResult];
      if ( result == ExpressionResultType.Error )
       message = "Operator is not valid for type " + leftResult + " and " + rightResult;

      return result;
     }
    case OperatorType.Minus:
    case OperatorType.Multiply:
    case OperatorType.Modulus:
     {
      var result = ArithExpressionResults[(int)leftResult][(int)rightResult];
      if ( result == ExpressionResultType.Error )
       message = "Operator is not valid for type " + leftResult + " and " + rightResult;

      return result;
     }

    case OperatorType.Divide:
    case OperatorType.Power:
     {
      var result = DivPowExpressionResults[(int)leftResult][(int)rightResult];
      if ( result == ExpressionResultType.Error )
       message = "Operator is not valid for type " + leftResult + " and " + rightResult;

      return result;
     }
    case OperatorType.IntegralDivide:
     {
      var result = DivIntExpressionResults[(int)leftResult][(int)rightResult];
      if ( result == ExpressionResultType.Error )
       message = "Operator is not valid for type " + leftResult + " and " + rightResult;

      return result;
     }
    // Comparisons: Variant on either side gives Variant, and equal types give Boolean. For other
    // pairs, a DateTime side is an error, a String side gives Variant, and the rest, such as
    // Integer with Float, give Boolean.
    case OperatorType.Equals:
    case OperatorType.NotEquals:
    case OperatorType.LessThan:
    case OperatorType.LessThanEquals:
    case OperatorType.GreaterThan:
    case OperatorType.GreaterThanEquals:
     if ( leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant )
      return ExpressionResultType.Variant;

     if ( leftResult == rightResult )
      return ExpressionResultType.Boolean;

     if ( leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime )
     {
      message = "Operator is not valid for type " + leftResult + " and " + rightResult;
      leftOperandInError = true;
      return ExpressionResultType.Error;
     }

     if ( leftResult == ExpressionResultType.String || rightResult == ExpressionResultType.String )
      return ExpressionResultType.Variant;

     return ExpressionResultType.Boolean;

    // Each side that is not String, Variant or VariantArray appends its own message. string.Concat
    // treats the initial null as empty, so two bad sides produce both texts joined. Boolean is
    // returned even then, so the caller sees the error only through message.
    case OperatorType.Is:
     if ( leftResult != ExpressionResultType.String && leftResult != ExpressionResultType.Variant && leftResult != ExpressionResultType.VariantArray )
     {
      message = string.Concat( message, string.Format( "'Is' requires operands that have reference types, but this operand has the value type '{0}'.", leftResult ) );
      // Only the left check sets the blame flag. If only the right side fails, the flag keeps the
      // caller's value, which is true when called from CreateExpressionInfoFromBinaryOperator.
      leftOperandInError = true;
     }
     if ( rightResult != ExpressionResultType.String && rightResult != ExpressionResultType.Variant && rightResult != ExpressionResultType.VariantArray )
     {
      message = string.Concat( message, string.Format( "'Is' requires operands that have reference types, but this operand has the value type '{0}'.", rightResult ) );
     }

     return ExpressionResultType.Boolean;

    case OperatorType.Like:

     if ( leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant )
      return ExpressionResultType.Variant;

     if ( leftResult == ExpressionResultType.String && rightResult == ExpressionResultType.String )
      return ExpressionResultType.Boolean;

     // Blames the left side when it is the one that is not String, otherwise the right.
     message = "Both arguments must be of type string";
     leftOperandInError = leftResult != ExpressionResultType.String;
     return ExpressionResultType.Error;

    // Concatenation accepts any operand types and always yields String.
    case OperatorType.Concatenate:
     return ExpressionResultType.String;

    // Not keeps Boolean, turns Integer or Float into Integer, and gives Variant for String or
    // Variant. Other types fall through to the tail.
    case OperatorType.Not:
     if ( rightResult == ExpressionResultType.Boolean )
      return ExpressionResultType.Boolean;
     if ( rightResult == ExpressionResultType.Integer || rightResult == ExpressionResultType.Float )
      return ExpressionResultType.Integer;
     if ( rightResult == ExpressionResultType.String || rightResult == ExpressionResultType.Variant )
      return ExpressionResultType.Variant;
     message = "Operand type be either of type boolean or integer or float.";
     leftOperandInError = false;
     break;
    case OperatorType.Or:
    case OperatorType.And:
    case OperatorType.Xor:
     {
      var result = LogicalExpressionResults[(int)leftResult][(int)rightResult];
      if ( result == ExpressionResultType.Error )
       message = "Operator is not valid for type " + leftResult + " and " + rightResult;

      return result;
     }
    // Variant on either side gives Variant, and a DateTime side is an error. Otherwise a String
    // side gives Variant, and every remaining pair, equal or mixed, gives Boolean.
    case OperatorType.OrElse:
    case OperatorType.AndAlso:
     if ( leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant )
      return ExpressionResultType.Variant;
     if ( leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime )
     {
      message = "Operator is not valid for type " + leftResult + " and " + rightResult;
      leftOperandInError = true;
      return ExpressionResultType.Error;
     }
     if ( leftResult == ExpressionResultType.String || rightResult == ExpressionResultType.String )
      return ExpressionResultType.Variant;
     return ExpressionResultType.Boolean;

    // The right operand is checked first and then the left, so when both are invalid the left
    // message and blame overwrite the right ones. Boolean and Float are accepted as shift
    // operands, and a String or Variant side makes the result Variant.
    case OperatorType.ShiftLeft:
    case OperatorType.ShiftRight:
     bool isVariant = false;
     if ( rightResult != ExpressionResultType.Integer && rightResult != ExpressionResultType.Float && rightResult != ExpressionResultType.Boolean )
     {
      if ( rightResult == ExpressionResultType.String || rightResult == ExpressionResultType.Variant )
       isVariant = true;
      else
      {
       message = "Right argument must be an integer for a shift operator.";
       leftOperandInError = false;
      }
     }
     if ( leftResult != ExpressionResultType.Integer && leftResult != ExpressionResultType.Float && leftResult != ExpressionResultType.Boolean )
     {
      if ( leftResult == ExpressionResultType.String || leftResult == ExpressionResultType.Variant )
       isVariant = true;
      else
      {
       message = "Left argument must be an integer for a shift operator.";
       leftOperandInError = true;
      }
     }

     // Relies on message being null on entry, which is what the binary builder passes.
     if ( message != null )
      return ExpressionResultType.Error;
     if ( isVariant )
      return ExpressionResultType.Variant;
     return ExpressionResultType.Integer;
   }

   // Reached only by cases that break (the unary operators with an unsupported operand) and by any
   // operator not listed in the switch.
   if ( leftResult == ExpressionResultType.Variant )
    return ExpressionResultType.Variant;

   if ( rightResult == ExpressionResultType.Variant )
    return ExpressionResultType.Variant;

   return ExpressionResultType.String;
  }

  /// <summary>
  /// Case-insensitive, culture-invariant test of whether a name is 'Fields'.
  /// </summary>
  private static bool ValidCollectionName( string collectionName )
  {
   return CultureInfo.InvariantCulture.CompareInfo.Compare( collectionName, "Fields", CompareOptions.IgnoreCase ) == 0;
  }

  #endregion Parsing

  #region Equality members

  /// <summary>
  /// True for the shared empty node itself, or for any node equal to it by text and IsExpression.
  /// </summary>
  public bool IsEmptyString => ReferenceEquals( this, EmptyString ) || Equals( EmptyString );

  /// <summary>
  /// Combines the same two values Equals compares, so equal nodes hash alike; string hashing agrees
  /// with the ordinal comparison Equals uses.
  /// </summary>
  public override Int32 GetHashCode()
  {
   return Expression.GetHashCode() ^ IsExpression.GetHashCode();
  }

  public override bool Equals( Object expression )
  {
   // Any object that is not an ExpressionInfo becomes null and compares unequal.
   return Equals( expression as ExpressionInfo );
  }

  public virtual bool Equals( ExpressionInfo expression )
  {
   // Two nodes are equal when both are, or both are not, expressions and their texts match
   // ordinally. This base comparison ignores result type and errors.
   return !ReferenceEquals( expression, null ) && ( IsExpression == expression.IsExpression && String.CompareOrdinal( Expression, expression.Expression ) == 0 );
  }

  /// <summary>
  /// Null-safe helper: a null first argument equals only a null second argument.
  /// </summary>
  private static bool EqualsImp( ExpressionInfo expression1, ExpressionInfo expression2 ) =>
   !ReferenceEquals( expression1, null ) ?
    expression1.Equals( expression2 ) :
    ReferenceEquals( expression2, null );

  /// <summary>
  /// Passes the operands in reverse, so a == b runs b.Equals(a) when b is not null; this matters
  /// when a derived type overrides Equals.
  /// </summary>
  public static bool operator ==( ExpressionInfo expression1, ExpressionInfo expression2 ) => EqualsImp( expression2, expression1 );

  public static bool operator !=( ExpressionInfo expression1, ExpressionInfo expression2 ) => !EqualsImp( expression2, expression1 );

  /// <summary>
  /// Non-ExpressionInfo objects, including null, give 1. Nodes that differ in IsExpression are
  /// ordered by that flag, false before true. Otherwise String.CompareTo decides, and it compares
  /// by culture rather than ordinally as Equals does.
  /// </summary>
  public int CompareTo( object obj ) =>
   obj is ExpressionInfo ?
    ( IsExpression == ( (ExpressionInfo)obj ).IsExpression ? Expression.CompareTo( ( (ExpressionInfo)obj ).Expression ) : IsExpression.CompareTo( ( (ExpressionInfo)obj ).IsExpression ) ) :
    1;

  #endregion Equality members

  #region ToString
  /// <summary>
  /// The base form is the bare text without '='; overriding types can rebuild the string from their
  /// parts.
  /// </summary>
  public virtual string GenerateExpressionString() => Expression;
  #endregion

  #region ExpressionInfoConverter

  /// <summary>
  /// Converts an ExpressionInfo object to or from another type.
  /// </summary>
  internal class ExpressionInfoConverter : TypeConverter
  {
   /// <summary>
   /// Only strings are accepted as a source, and the base converter is not consulted for other
   /// types.
   /// </summary>
   public override Boolean CanConvertFrom( ITypeDescriptorContext context, Type sourceType ) => sourceType == typeof( string );

   /// <summary>
   /// Null is treated as an empty string, which Parse turns into EmptyString. Strings go through
   /// Parse, and anything else is passed to the base class.
   /// </summary>
   public override Object ConvertFrom( ITypeDescriptorContext context, CultureInfo culture, Object value ) =>
    value == null || value is string ?
     FromString( (string)value ?? "" ) :
     base.ConvertFrom( context, culture, value );

   public override Boolean CanConvertTo( ITypeDescriptorContext context, Type destinationType ) =>
    destinationType == typeof( string ) ||
    base.CanConvertTo( context, destinationType );

   /// <summary>
   /// Converts a value object to the specified type using the specified System.ComponentModel.TypeConverter.ITypeDescriptorContext information. 
   /// </summary>
   public override Object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType )
   {
    // Null and the empty node both convert to an empty string rather than null. Other nodes give
    // ToString, with '=' for expressions. Any other destination type is left to the base
    // converter.
    if ( destinationType == typeof( string ) )
    {
     var expressionInfo = (ExpressionInfo)value;
     return expressionInfo == null || expressionInfo.IsEmptyString ? string.Empty : expressionInfo.ToString();
    }

    return base.ConvertTo( context, culture, value, destinationType );
   }
  }
  #endregion ExpressionInfoConverter
 }
}
