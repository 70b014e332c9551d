/*
 * Turns report expression text into a tree of ExpressionInfo nodes and infers a result type for
 * each operator node. Text whose first non-blank character is '=' is cleaned, scanned and parsed
 * into a syntax tree. GenerateExpressionInfo walks that tree recursively and hands each node kind
 * to a CreateExpressionInfoFrom helper, which builds an identifier, constant, compound, function,
 * cast or new-object node; text without '=' becomes a typed constant instead. Operator types are
 * checked by DetermineResultType and its lookup tables. Syntax and type problems are mostly stored
 * as errors on the nodes, copied from children to parents, read through Validate and written to a
 * shared trace source, while equality, hashing, ordering and string conversion all rest on the
 * text and IsExpression.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
  /// <summary>
  /// Abstract base for every parsed expression node. It holds the source text, a result type fixed
  /// at construction and the errors found while the node was built. The TypeConverter attribute
  /// lets designers and serializers convert between this type and its string form.
  /// </summary>
  [Serializable, TypeConverter(typeof(ExpressionInfo.ExpressionInfoConverter))]
  public abstract class ExpressionInfo : IComparable
  {
    /// <summary>
    /// Shared by all instances. SourceLevels.All lets every event through, and the static
    /// constructor attaches the global Trace listeners so the error events written by SetErrorInfo
    /// reach them.
    /// </summary>
    static System.Diagnostics.TraceSource _trace = new System.Diagnostics.TraceSource("ExpressionInfo", System.Diagnostics.SourceLevels.All);

    /// <summary>
    /// The constructor stores null as an empty string, so Expression starts out non-null; derived
    /// types can replace the text through the protected setter.
    /// </summary>
    private string _expression;
    /// <summary>
    /// Readonly, so a node's type cannot change after construction; the binary builder makes a new
    /// node with the inferred type rather than updating the one it made first.
    /// </summary>
    private readonly ExpressionResultType _resultType;

    /// <summary>
    /// Null or empty means the node is valid. SetErrorInfo grows it one element at a time and
    /// AddErrors appends another node's errors; outside code sees it only through Validate.
    /// </summary>
    private ValidationResults.ErrorInformation[] _errors;

    /// <summary>
    /// Exact, case-sensitive text that Parse maps to the shared InheritString instance in its
    /// default branch.
    /// </summary>
    private const string InheritedValue = "Inherit";

    /// <summary>
    /// Converts only between string and ExpressionInfo; any other source or destination type is
    /// handed to the base TypeConverter.
    /// </summary>
    internal class ExpressionInfoConverter : TypeConverter
    {
      /// <summary>
      /// Only string is accepted as a source here; the base class is not asked about other types.
      /// </summary>
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        return sourceType == typeof(System.String);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
      {
        // A null value is treated like an empty string and still goes through FromString, so it
        // takes the same path as an empty text.
        if (value is System.String || value == null)
        {
          return FromString(value as System.String ?? "");
        }

        return base.ConvertFrom(context, culture, value);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (destinationType == typeof(System.String))
        {
          return true;
        }

        return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
      {
        // The cast throws InvalidCastException if value is a non-null object of another type.
        if (destinationType == typeof(System.String))
        {
          ExpressionInfo expression = (ExpressionInfo)value;
          // Both null and the empty instance become String.Empty; other nodes go through ToString,
          // so expressions keep their leading '='.
          if (expression != null && !expression.IsEmptyString)
          {
            return expression.ToString();
          }
          return String.Empty;
        }

        return base.ConvertTo(context, culture, value, destinationType);
      }
    }

    /// <summary>
    /// One shared node for the inherit marker, so every plain "Inherit" text parses to this same
    /// object.
    /// </summary>
    internal static readonly ConstantExpressionInfo InheritString = new ConstantExpressionInfo(InheritedValue, InheritedValue, ExpressionResultType.String, false);
    /// <summary>
    /// Alias of the constant type's empty instance; IsEmptyString compares against it, and
    /// Constant(null), Parse(null) and several empty branches return it.
    /// </summary>
    public static readonly ExpressionInfo EmptyString = ConstantExpressionInfo.EmptyString;

    /// <summary>
    /// Runs once before the type is first used; it adds the listeners found in Trace.Listeners at
    /// that moment.
    /// </summary>
    static ExpressionInfo()
    {
      _trace.Listeners.AddRange(System.Diagnostics.Trace.Listeners);
    }

    protected ExpressionInfo(string expression, ExpressionResultType resultType)
    {
      // Null is normalised here so later string operations on Expression do not see null.
      _expression = expression ?? string.Empty;
      _resultType = resultType;
    }

    /// <summary>
    /// Source text of this node without the leading '='; ToString puts the prefix back for
    /// expressions.
    /// </summary>
    public string Expression
    {
      get
      {
        return _expression;
      }
      protected set
      {
        _expression = value;
      }
    }

    public ExpressionResultType ResultType
    {
      get
      {
        return _resultType;
      }
    }

    /// <summary>
    /// The base node has no subexpressions; the method is virtual so derived node types can expose
    /// theirs for tree walks.
    /// </summary>
    public virtual IEnumerable<ExpressionInfo> Children()
    {
      return Enumerable.Empty<ExpressionInfo>();
    }

    public ValidationResults Validate()
    {
      // Builds the results from the current error array on each call and returns the shared Valid
      // object when there are none.
      return _errors != null && _errors.Length > 0 ? new ValidationResults(_errors) : ValidationResults.Valid;
    }

    private bool IsValid
    {
      // Read by the unary and binary builders to decide whether an operand's errors must be copied
      // up to the parent.
      get
      {
        return (_errors == null || _errors.Length == 0);
      }
    }

    /// <summary>
    /// Appends one error by allocating an array one element longer and copying the old entries, so
    /// errors keep the order they were added in. Each call also writes an Error event with the
    /// expression text, message and span to the trace source.
    /// </summary>
    internal void SetErrorInfo(string errorMessage, Span errorSpan)
    {
      if (_errors == null)
      {
        _errors = new[] { new ValidationResults.ErrorInformation(errorMessage, errorSpan) };
      }
      else
      {
        ValidationResults.ErrorInformation[] errorInformation = new ValidationResults.ErrorInformation[_errors.Length + 1];
        _errors.CopyTo(errorInformation, 0);
        errorInformation[_errors.Length] = new ValidationResults.ErrorInformation(errorMessage, errorSpan);
        _errors = errorInformation;
      }

      _trace.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, "Error in expression '" + Expression + "': " + errorMessage + " at " + errorSpan);
    }

    private void AddErrors(IEnumerable<ValidationResults.ErrorInformation> errors)
    {
      // Called only after an IsValid test on the source node has failed, so errors is a non-null,
      // non-empty array here. Unlike SetErrorInfo, it does not trace the copied errors again.
      _errors = _errors == null ? errors.ToArray() : _errors.Concat(errors).ToArray();
    }

    #region Parse Expression

    public override string ToString()
    {
      // Expressions get a leading '=' so the string can be fed back to Parse and take the
      // expression path again; nodes whose IsExpression is false return their text unchanged.
      if (IsExpression)
        return "=" + Expression;
      return Expression;
    }

    /// <summary>
    /// Same as Parse with the String subtype; the type converter and the implicit conversion from
    /// string both come through here.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public static ExpressionInfo FromString(string expressionString)
    {
      return Parse(expressionString);
    }

    // Create and return a constant expression
    #region Helper Constant Method

    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public static ExpressionInfo Constant(object value)
    {
      // A null value maps to the shared empty instance rather than to a constant whose value is
      // null.
      if (value == null)
        return EmptyString;

      // Only these exact runtime types get a specific result type; any other value becomes Variant
      // even if it is numeric. Example: Constant(2.5f) and Constant(2.5) both give Float, while
      // Constant(7L) or a decimal gives Variant.
      ExpressionResultType resultType =
          value is string ? ExpressionResultType.String :
          value is int ? ExpressionResultType.Integer :
          (value is float || value is double) ? ExpressionResultType.Float :
          value is bool ? ExpressionResultType.Boolean :
          ExpressionResultType.Variant;

      // The expression text is empty, so the node carries only its value; the last argument is
      // true, as for literals parsed from '=' text.
      return new ConstantExpressionInfo("", value, resultType, true);

    }

    #endregion

    /// <summary>
    /// Treats text without a leading '=' as a plain string constant.
    /// </summary>
    public static ExpressionInfo Parse(string expressionString)
    {
      return Parse(expressionString, ExpressionResultType.String);
    }

    /// <summary>
    /// Text whose first non-blank character is '=' is parsed as an expression whatever subType is;
    /// otherwise subType decides how the raw text becomes a constant. Syntax errors and type
    /// mismatches come back as a node carrying errors, to be checked with Validate.
    /// </summary>
    public static ExpressionInfo Parse(string expressionString, ExpressionResultType subType)
    {
      // Null never reaches the '=' test or the subtype switch, so it gives EmptyString for every
      // subtype.
      if (expressionString == null)
      {
        return EmptyString;
      }

      // TrimStart(null) removes all leading white space from a local copy only. The Float,
      // DateTime and default branches below still read the untrimmed expressionString, while the
      // Boolean, Integer and Variant branch reads this trimmed copy.
      var expression = expressionString.TrimStart(null);
      // Leading blanks before '=' are allowed, so "  =A" takes the expression path.
      if (!string.IsNullOrEmpty(expression) && expression[0] == '=')
      {
        // Remove the equal sign.
          expression = expression.Substring(1);

          // Replace new-lines with spaces per normal expression parsing.
          expression = expression.Replace("\n", "");
          // With the line above, newline and carriage-return characters are deleted outright, not
          // turned into spaces, while each tab becomes one space. The parser then sees one line,
          // and every span column used below refers to this cleaned string.
          expression = expression.Replace("\r", "");
          expression = expression.Replace("\t", " ");
          // Removes blanks left after the '=' and at the end: "= A + 1 " becomes " A + 1 " after
          // Substring(1) and then "A + 1".
          expression = expression.Trim();

        // Only OverflowException is caught; any other exception from scanning, parsing or tree
        // building propagates to the caller.
        try
        {
         
            // Filled by the parser during ParseExpression; this method does not read it
            // afterwards.
            var tokens = new System.Collections.ArrayList();
            // The using block disposes the scanner on every exit, including the early error return
            // inside it.
            using (var scanner = new Scanner(expression))
            {
                // A new parser is made for every call, so no parser state carries over from one
                // parse to the next.
                var parser = new Parser.Parser();
                // parse expressions to a parse tree
                var parserExpression = parser.ParseExpression(scanner, tokens);
                // if the parse tree ends without all characters had been parsed 
                // return an error expression
                if (parserExpression != null && parserExpression.Span.Finish.Index < expression.Trim().Length)
                {
                    // This occurs if parsing ends after an unrecognized token like $
                    ConstantExpressionInfo errorExpression = new ConstantExpressionInfo
                        (expression, null, ExpressionResultType.Variant, true);

                    // Reached when the tree's finish index is less than the trimmed text's length.
                    // Without this check the trailing input would be dropped without notice;
                    // instead the whole text is kept as a Variant constant with a null value and
                    // an error spanning the cleaned string.
                    errorExpression.SetErrorInfo(
                        "Error parsing expression: Unable to parse entire string.",
                        new Span(new Location(1, 1, 1), new Location(1, 1, expression.Length)));
                    // Returns before GenerateExpressionInfo, so no part of the partial tree is
                    // turned into nodes.
                    return errorExpression;
                }

                // Create the expression info from the returned expression.
                return GenerateExpressionInfo(parserExpression, expression);
            }
        }
        catch (System.OverflowException e)
        {
          // This can occur if an integer literal is too big
          ConstantExpressionInfo errorExpression = ConstantExpressionInfo.Recognize(expression, true);

          // The error node is rebuilt from the text that failed; the span covers the whole cleaned
          // string and the message carries the exception's own text.
          errorExpression.SetErrorInfo(
              "Error parsing expression: " + e.Message,
              new Span(new Location(1, 1, 1), new Location(1, 1, expression.Length)));
          return errorExpression;
        }
      }

      // Reached only for text without a leading '='; the subtype selects the conversion.
      switch (subType)
      {
        // These three subtypes share one path through ConstantExpressionInfo.Recognize, which
        // picks the constant's type from the text itself.
        case ExpressionResultType.Boolean:
        case ExpressionResultType.Integer:
        case ExpressionResultType.Variant:
          {
            var c = ConstantExpressionInfo.Recognize(expression, false);
            // Variant accepts whatever type Recognize found, while Boolean and Integer demand an
            // exact match. Example: with the Integer subtype, text that Recognize types as Float
            // gets the mismatch error.
            if (subType != ExpressionResultType.Variant && c.ResultType != subType)
            {
              // A second Recognize call builds a separate node to carry the error, so c itself
              // gains no errors; the span covers the whole trimmed text.
              ExpressionInfo errorExpression = ConstantExpressionInfo.Recognize(expression, false);
              errorExpression.SetErrorInfo(
                      "Error parsing expression: sub type of " + subType.ToString() +
                          " does not match actual result type of " + c.ResultType.ToString() + ".",
                      new Span(new Location(1, 1, 1), new Location(1, 1, expression.Length)));
              return errorExpression;
            }
            // A matching type, or any type under Variant, returns the recognised constant with no
            // error.
            return c;
          }

        case ExpressionResultType.Float:
          {
            // Float parsing reads the original, untrimmed text, so a blank-only string is not
            // caught here.
            if (string.IsNullOrEmpty(expressionString))
            {
              return EmptyString;
            }

            float value;
            // Commas become the invariant decimal separator before parsing with the invariant
            // culture, so "1,5" and "1.5" both give 1.5, while "1,000.5" becomes "1.000.5", fails
            // and falls through to the string constant below. NumberStyles.Float allows leading
            // and trailing white space, so untrimmed input still parses.
            if (float.TryParse(expressionString.Replace(",", System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
              return new ConstantExpressionInfo(expressionString, value, ExpressionResultType.Float, false);
            }

            // Text that is not a number is not reported as an error; it falls back to a String
            // constant holding the text.
            return new ConstantExpressionInfo(expressionString, expressionString, ExpressionResultType.String, false);
          }

        case ExpressionResultType.DateTime:
          {
            if (string.IsNullOrEmpty(expressionString))
            {
              return EmptyString;
            }

            DateTime value;
            // DateTime.TryParse without a format provider uses the current culture, so the same
            // text can give a date under one culture and a string under another.
            if (DateTime.TryParse(expressionString, out value))
            {
              return new ConstantExpressionInfo(expressionString, value, ExpressionResultType.DateTime, false);
            }

            // Text that does not parse as a date falls back to a String constant without an error.
            return new ConstantExpressionInfo(expressionString, expressionString, ExpressionResultType.String, false);
          }

        // Covers the String subtype and every subtype with no case above.
        default:
          {
            if (string.IsNullOrEmpty(expressionString))
            {
              return EmptyString;
            }

            // string.Equals is ordinal and case-sensitive: only the exact text "Inherit" maps to
            // the shared instance, while "inherit" stays a plain string.
            if (expressionString.Equals(InheritedValue))
            {
              return ExpressionInfo.InheritString;
            }

            // String
            return new ConstantExpressionInfo(expressionString, expressionString, ExpressionResultType.String, false);
          }
      }
    }

    public static implicit operator string(ExpressionInfo expression)
    {
      // Null converts to an empty string instead of throwing; expressions keep their '=' prefix
      // through ToString.
      return expression == null ? string.Empty : expression.ToString();
    }

    public static implicit operator ExpressionInfo(string expressionString)
    {
      // Lets a string be assigned where an ExpressionInfo is expected; text starting with '=' is
      // parsed, any other text becomes a constant.
      return FromString(expressionString);
    }

    #endregion
    #region Static Create Methods

    public virtual bool IsConstant
    {
      get
      {
        // Base default; the property is virtual so derived node types can report a fixed value.
        return false;
      }
    }

    public virtual bool IsExpression
    {
      get
      {
        // Base default is true. ToString, Equals, GetHashCode and CompareTo all read it, so
        // overriding it changes how a node prints, compares, hashes and sorts.
        return true;
      }
    }

    #endregion

    #region Create ExpressionInfo Methods

    /// <summary>
    /// Central recursive dispatcher from a parser node to an ExpressionInfo. Each
    /// CreateExpressionInfoFrom helper calls back here for its child nodes, and originalExpression
    /// is passed down unchanged so every helper can cut its own text by span columns. The IsBad
    /// test comes before the type tests, so a bad node of any class becomes an error constant. A
    /// node kind not listed here and not of Bad type throws InvalidOperationException instead of
    /// returning an error node.
    /// </summary>
    internal static ExpressionInfo GenerateExpressionInfo(Expression expression, string originalExpression)
    {
      if (expression == null)
      {
        // Syntactic analysis failed
        ConstantExpressionInfo errorExpression = new ConstantExpressionInfo(originalExpression, null, ExpressionResultType.Variant, true);

        // The error gets Span.Empty because there is no node to point at.
        errorExpression.SetErrorInfo(
                "Syntax Error In Expression.",
                Span.Empty);
        return errorExpression;
      }
      else if (expression.IsBad)
      {
        // The error constant keeps the whole cleaned text and points at the bad node's span.
        ConstantExpressionInfo errorExpression = new ConstantExpressionInfo(originalExpression, null, ExpressionResultType.Variant, true);

        errorExpression.SetErrorInfo(
                "Syntax Error In Expression.",
                expression.Span);
        return errorExpression;
      }
      else if (expression is SimpleNameExpression)
      {
        return CreateExpressionInfoFromSimpleName(expression, originalExpression);
      }
      else if (expression is LiteralExpression)
      {
        return CreateExpressionInfoFromLiteral(expression, originalExpression);
      }
      else if (expression is BinaryOperatorExpression)
      {
        return CreateExpressionInfoFromBinaryOperator(((BinaryOperatorExpression)expression), originalExpression);
      }
      else if (expression is UnaryOperatorExpression)
      {
        return CreateExpressionInfoFromUnaryOperator(expression, originalExpression);
      }
      else if (expression is ParentheticalExpression)
      {
        // Parentheses get no node of their own; the operand's node is returned directly, so its
        // text comes from the operand's span.
        return GenerateExpressionInfo(((ParentheticalExpression)expression).Operand, originalExpression);
      }
      else if (expression is QualifiedExpression)
      {
        return CreateExpressionInfoFromQualified(expression, originalExpression);
      }
      else if (expression is DictionaryLookupExpression)
      {
        return CreateExpressionInfoFromDictionaryLookup(expression, originalExpression);
      }
      else if (expression is CallOrIndexExpression)
      {
        return CreateExpressionInfoFromCallOrIndex(expression, originalExpression);
      }
      else if (expression is NothingExpression)
      {
        // Nothing nodes take no text from the source.
        return NothingExpressionInfo.Create();
      }
      else if (expression is IntrinsicCastExpression)
      {
        return CreateExpressionInfoFromIntrinsicCastExpression(expression, originalExpression);
      }
      else if (expression is NewExpression)
      {
        return CreateExpressionInfoFromNew(expression, originalExpression);
      }
      else if (expression is TypeReferenceExpression)
      {
        return CreateExpressionInfoFromTypeReference(expression, originalExpression);
      }
      else if (expression is InstanceExpression)
      {
        return CreateExpressionInfoFromInstanceReference(expression, originalExpression);
      }
      else if (expression.Type == ExpressionType.Bad)
      {
        // Reached only when no node class above matched; a node of Bad type then becomes an error
        // constant as in the IsBad case.
        ConstantExpressionInfo errorExpression = new ConstantExpressionInfo(originalExpression, null, ExpressionResultType.Variant, true);

        errorExpression.SetErrorInfo(
                "Syntax Error In Expression.",
                expression.Span);
        return errorExpression;
      }
      else
      {
        // Any other node kind is a hard failure, unlike the error nodes returned above.
        throw new InvalidOperationException(string.Format("Invalid expression: '{0}'.", expression));
      }
    }

    /// <summary>
    /// Converts a call's argument list in order. A null slot becomes a Nothing node, so the result
    /// always has arguments.Count entries and positions stay aligned with the parser's list. The
    /// list itself must not be null, since Count is read first.
    /// </summary>
    internal static ExpressionInfo[] CreateExpressionInfoArguments(ArgumentCollection arguments, string originalExpression)
    {
      int n = arguments.Count;
      ExpressionInfo[] infoArguments = new ExpressionInfo[n];
      for (int i = 0; i < n; ++i)
      {
        if (arguments[i] == null)
          infoArguments[i] = NothingExpressionInfo.Create();
        else
          infoArguments[i] = GenerateExpressionInfo(arguments[i].Expression, originalExpression);
      }
      return infoArguments;
    }

    #endregion

    #region CreateExpressionInfo Methods (not named since return type is unambiguous)

    /// <summary>
    /// Each helper cuts its node's text from the cleaned expression: Start.Column minus one is the
    /// zero-based start and Finish.Column minus Start.Column is the length, then blanks are
    /// trimmed. Example: Start.Column 5 and Finish.Column 8 take three characters from index 4. A
    /// simple name becomes an identifier with that text and the parsed name, typed Variant because
    /// nothing is known about its value yet.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromSimpleName(Expression expression, string originalExpression)
    {
      string text = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      SimpleNameExpression simpleName = expression as SimpleNameExpression;
      return new IdentifierExpressionInfo(text, ExpressionResultType.Variant, simpleName.Name.Name);
    }

    /// <summary>
    /// The type name must be an IntrinsicTypeName or the cast throws InvalidCastException; the
    /// identifier is the enum member's name, so IntrinsicType.Integer gives "Integer".
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromTypeReference(Expression expression, string originalExpression)
    {
      string text = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      TypeReferenceExpression typeRefExpression = expression as TypeReferenceExpression;
      return new IdentifierExpressionInfo(text, ExpressionResultType.Variant,
          Enum.GetName(typeof(IntrinsicType), ((IntrinsicTypeName)typeRefExpression.TypeName).IntrinsicType));
    }

    private static ExpressionInfo CreateExpressionInfoFromInstanceReference(Expression expression, string originalExpression)
    {
      string text = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      // Only an Object instance reference becomes the identifier "Me"; every other instance kind
      // is replaced by EmptyString and its text is dropped.
      if ((expression as InstanceExpression).InstanceType == InstanceType.Object)
      {
        return new IdentifierExpressionInfo(text, ExpressionResultType.Variant, "Me");
      }
      return ExpressionInfo.EmptyString;
    }

    /// <summary>
    /// The operand is built first by recursion. The cast node's result type comes from the target
    /// type, not from the operand, so a cast to Long is typed Integer whatever the operand is.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromIntrinsicCastExpression(Expression expression, string originalExpression)
    {
      string text = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      IntrinsicCastExpression intrinsicCastExpression = expression as IntrinsicCastExpression;
      ExpressionResultType resultType = ConvertIntrinsicType(intrinsicCastExpression.IntrinsicType);
      return new IntrinsicCastExpressionInfo(text, GenerateExpressionInfo(intrinsicCastExpression.Operand, originalExpression), resultType, intrinsicCastExpression.IntrinsicType);
    }

    /// <summary>
    /// Maps parser types onto the coarser result types: Byte and Char join String, Decimal joins
    /// Float, and any type not listed stays Variant.
    /// </summary>
    private static ExpressionResultType ConvertIntrinsicType(IntrinsicType intrinsicType)
    {
      ExpressionResultType resultType = ExpressionResultType.Variant;
      switch (intrinsicType)
      {
        case IntrinsicType.Boolean:
          resultType = ExpressionResultType.Boolean;
          break;

        case IntrinsicType.Date:
          resultType = ExpressionResultType.DateTime;
          break;

        case IntrinsicType.Integer:
        case IntrinsicType.Long:
        case IntrinsicType.Short:
          resultType = ExpressionResultType.Integer;
          break;

        case IntrinsicType.Decimal:
        case IntrinsicType.Double:
        case IntrinsicType.Single:
          resultType = ExpressionResultType.Float;
          break;

        case IntrinsicType.Byte:
        case IntrinsicType.Char:
        case IntrinsicType.String:
          resultType = ExpressionResultType.String;
          break;
      }

      return resultType;
    }

    /// <summary>
    /// Integer and floating-point literals are re-read from their text by Recognize, so their type
    /// and value come from the digits, while every other literal kind takes the value the parser
    /// already decoded. A literal kind not handled here becomes EmptyString.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromLiteral(Expression expression, string originalExpression)
    {
      string text = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      if (expression is IntegerLiteralExpression)
      {
        // This is now the expresssion is recongized since lexical analysis must make numeric constants recognizable before they are passed to parse phase.
        // And if this point reached, the constant will contain number letters only, then integer or float will be recongized and returned.
        // @See function Recognize(text, true)
        return ConstantExpressionInfo.Recognize(text, true);
      }

      if (expression is StringLiteralExpression)
      {
        return new ConstantExpressionInfo(text, ((StringLiteralExpression)expression).Literal, ExpressionResultType.String, true);
      }

      if (expression is CharacterLiteralExpression)
      {
        return new ConstantExpressionInfo(text, ((CharacterLiteralExpression)expression).Literal, ExpressionResultType.String, true);
      }

      if (expression is FloatingPointLiteralExpression)
      {
        return ConstantExpressionInfo.Recognize(text, true);
      }

      if (expression is DecimalLiteralExpression)
      {
        // Decimal literals are typed Float, the same as ConvertIntrinsicType does for a Decimal
        // target.
        return new ConstantExpressionInfo(text, ((DecimalLiteralExpression)expression).Literal, ExpressionResultType.Float, true);
      }

      if (expression is BooleanLiteralExpression)
      {
        return new ConstantExpressionInfo(text, ((BooleanLiteralExpression)expression).Literal, ExpressionResultType.Boolean, true);
      }

      if (expression is DateLiteralExpression)
      {
        return new ConstantExpressionInfo(text, ((DateLiteralExpression)expression).Literal, ExpressionResultType.DateTime, true);
      }

      return ConstantExpressionInfo.EmptyString;
    }

    /// <summary>
    /// The operand is built and typed first. A type message from DetermineResultType is put on the
    /// operand at the operand's span, and then all of the operand's errors, old and new, are copied
    /// onto the unary node. The unary node keeps the returned type even when a message was set, and
    /// the blame flag is not used here.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromUnaryOperator(Expression expression, string originalExpression)
    {
      string text = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      UnaryOperatorExpression unaryExpression = expression as UnaryOperatorExpression;
      ExpressionInfo eOperand = GenerateExpressionInfo(unaryExpression.Operand, originalExpression);

      string message = string.Empty;
      bool errorInOperand = false;
      // The unary cases read only rightResult, so ExpressionResultType.Binary just fills the left
      // slot.
      ExpressionResultType resultType = DetermineResultType(ExpressionResultType.Binary, eOperand.ResultType, unaryExpression.Operator, ref message, ref errorInOperand);
      // The message starts as string.Empty here, so IsNullOrEmpty rather than a null test tells
      // whether one was set.
      if (!string.IsNullOrEmpty(message))
      {
        eOperand.SetErrorInfo(message, unaryExpression.Operand.Span);
      }

      CompoundExpressionInfo unaryExpressionInfo = new CompoundExpressionInfo(text, resultType, null, eOperand, unaryExpression.Operator);
      // Runs after SetErrorInfo, so the new type message is copied to the unary node as well.
      if (!eOperand.IsValid)
      {
        unaryExpressionInfo.AddErrors(eOperand._errors);
      }

      return unaryExpressionInfo;
    }

    // generate binary expression
    private static ExpressionInfo CreateExpressionInfoFromBinaryOperator(BinaryOperatorExpression expression, string originalExpression)
    {
      // substring
      string text = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      // Stays null unless DetermineResultType reports a problem; the test below relies on null
      // meaning success.
      string message = null;
      // Starts true because the table-driven operators never set it, so for them the left operand
      // takes the blame by default.
      bool leftOperandInError = true;
      // Both operands are built before any check, so errors from both sides are gathered in one
      // pass.
      ExpressionInfo operand1 = GenerateExpressionInfo(expression.LeftOperand, originalExpression);
      ExpressionInfo operand2 = GenerateExpressionInfo(expression.RightOperand, originalExpression);

      bool errorInOperand = false;
      Span errorSpan = expression.Span;
      // This first node is typed Variant and is returned only on error paths; success builds a
      // fresh node at the end because the result type is readonly.
      CompoundExpressionInfo resultExpressionInfo = new CompoundExpressionInfo(text, ExpressionResultType.Variant, operand1, operand2, expression.Operator);
      // A null operand records "Expression Expected" at the whole binary span.
      if (operand1 == null)
      {
        errorInOperand = true;
        resultExpressionInfo.SetErrorInfo("Expression Expected", errorSpan);
      }
      else if (!operand1.IsValid)
      {
        errorInOperand = true;
        resultExpressionInfo.AddErrors(operand1._errors);
      }

      if (operand2 == null)
      {
        errorInOperand = true;
        resultExpressionInfo.SetErrorInfo("Expression Expected", errorSpan);
      }
      else if (!operand2.IsValid)
      {
        errorInOperand = true;
        resultExpressionInfo.AddErrors(operand2._errors);
      }
      // Once either operand has errors, type inference is skipped, so an earlier error does not
      // also produce an operator-type message.
      if (errorInOperand)
        return resultExpressionInfo;
        
      // Example: Integer = Float takes the comparison case, gives Boolean and leaves message null,
      // so the final node is typed Boolean.
      ExpressionResultType resultType = DetermineResultType(operand1.ResultType, operand2.ResultType, expression.Operator, ref message, ref leftOperandInError);
      // The message goes on the blamed operand at its own span and on the compound at the whole
      // span. Example: a DateTime compared with an Integer sets leftOperandInError, so the left
      // operand and the whole node both get the error and the returned node stays Variant.
      if (message != null)
      {
        if (leftOperandInError)
        {
          operand1.SetErrorInfo(message, expression.LeftOperand.Span);
        }
        else
        {
          operand2.SetErrorInfo(message, expression.RightOperand.Span);
        }

        resultExpressionInfo.SetErrorInfo(message, errorSpan);
        return resultExpressionInfo;
      }
      // Success path: a new node with the inferred type and the same two operands.
      return new CompoundExpressionInfo(text, resultType, operand1, operand2, expression.Operator);
    }

    /// <summary>
    /// The qualifier is built recursively, and the identifier keeps only the last name part
    /// together with that qualifier node, typed Variant.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromQualified(Expression expression, string originalExpression)
    {
      QualifiedExpression qualifiedExpression = (QualifiedExpression)expression;
      string text = originalExpression.Substring(
          Convert.ToInt32(qualifiedExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
            Convert.ToInt32(qualifiedExpression.Span.Finish.Column - qualifiedExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();

      return new IdentifierExpressionInfo(text, ExpressionResultType.Variant,
          GenerateExpressionInfo(qualifiedExpression.Qualifier, originalExpression),
          qualifiedExpression.Name.Name);
    }

    /// <summary>
    /// A lookup becomes a function node with an empty function name, the collection as qualifier
    /// and one argument. The argument is the key name passed through Parse without '=', which gives
    /// a String constant holding the name, or the shared inherit or empty instance for those texts.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromDictionaryLookup(Expression expression, string originalExpression)
    {
      DictionaryLookupExpression dictionaryExpression = (DictionaryLookupExpression)expression;
      string text = originalExpression.Substring(
          Convert.ToInt32(dictionaryExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(dictionaryExpression.Span.Finish.Column - dictionaryExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      ExpressionInfo collection = GenerateExpressionInfo(dictionaryExpression.Qualifier, originalExpression);
      return new FunctionExpressionInfo(text, ExpressionResultType.Variant, collection, "",
          new ExpressionInfo[] { ExpressionInfo.Parse(dictionaryExpression.Name.Name) });
    }

    /// <summary>
    /// Builds a new-object node from the target type's name and its argument list; only intrinsic
    /// targets get a result type other than Variant.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromNew(Expression expression, string originalExpression)
    {
      NewExpression newExpression = (NewExpression)expression;
      string text = originalExpression.Substring(
          Convert.ToInt32(newExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(newExpression.Span.Finish.Column - newExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();

      string typeName = null;
      ExpressionResultType resultType = ExpressionResultType.Variant;

      if (newExpression.Target is NamedTypeName)
      {
        Name valueName = ((NamedTypeName)newExpression.Target).Name;
        if (valueName is QualifiedName)
        {
          // Walks from the rightmost name part to the left, prepending each part with a dot.
          // Example: for parts A, B, C the loop gives "C", then "B.C", and the SimpleName left at
          // the end makes "A.B.C".
          for (; valueName is QualifiedName; valueName = ((QualifiedName)valueName).Qualifier)
          {
            if (!string.IsNullOrEmpty(typeName))
            {
              typeName = "." + typeName;
            }
            typeName = ((QualifiedName)valueName).Name.Name + typeName;
          }

          // If the chain ends in a SimpleName it becomes the leftmost part; otherwise the name
          // built by the loop stands.
          if (valueName is SimpleName)
          {
            if (!string.IsNullOrEmpty(typeName))
            {
              typeName = "." + typeName;
            }
            typeName = ((SimpleName)valueName).Name + typeName;
          }
        }
        else
        {
          // A name that is neither qualified nor simple leaves typeName null.
          SimpleName simpleName = valueName as SimpleName;
          if (simpleName != null)
          {
            typeName = simpleName.Name;
          }
        }
      }
      else if (newExpression.Target is IntrinsicTypeName)
      {
        // Intrinsic targets use the enum member's name and get a typed result through
        // ConvertIntrinsicType; named types stay Variant.
        typeName = Enum.GetName(typeof(IntrinsicType), ((IntrinsicTypeName)newExpression.Target).IntrinsicType);
        resultType = ConvertIntrinsicType(((IntrinsicTypeName)newExpression.Target).IntrinsicType);
      }

      int argsLen;
      ExpressionInfo[] args;
      // Without an argument list the node gets an empty array, never null.
      if (newExpression.Arguments != null)
      {
        argsLen = newExpression.Arguments.Count;
        args = new ExpressionInfo[argsLen];
        for (int i = 0; i < argsLen; i++)
        {
          args[i] = GenerateExpressionInfo(newExpression.Arguments[i].Expression, originalExpression);
        }
      }
      else
      {
        args = new ExpressionInfo[0];
      }

      return new NewExpressionInfo(text, resultType, typeName, args);
    }

    /// <summary>
    /// Splits the call target into a function name and an optional qualifier node, then builds the
    /// arguments and lifts their errors onto the call node.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromCallOrIndex(Expression expression, string originalExpression)
    {
      CallOrIndexExpression callOrIndexExpression = (CallOrIndexExpression)expression;
      string text = originalExpression.Substring(
          Convert.ToInt32(callOrIndexExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(callOrIndexExpression.Span.Finish.Column - callOrIndexExpression.Span.Start.Column, System.Globalization.CultureInfo.InvariantCulture)).Trim();
      string functionName = null;
      string errorMessage = null;
      Span errorSpan = default(Span);
      ExpressionInfo qualifier = null;

      // Three target kinds are handled: a simple name gives the function name alone, a qualified
      // name gives the name and a built qualifier, and a dictionary lookup becomes the qualifier
      // with no function name. Any other target leaves both null.
      if (callOrIndexExpression.TargetExpression is SimpleNameExpression)
      {
        functionName = ((SimpleNameExpression)callOrIndexExpression.TargetExpression).Name.Name;
      }
      else if (callOrIndexExpression.TargetExpression is QualifiedExpression)
      {
        QualifiedExpression qualifiedExpression = (QualifiedExpression)callOrIndexExpression.TargetExpression;
        functionName = qualifiedExpression.Name.Name;
        qualifier = GenerateExpressionInfo(qualifiedExpression.Qualifier, originalExpression);
      }
      else if (callOrIndexExpression.TargetExpression is DictionaryLookupExpression)
      {
		    qualifier = GenerateExpressionInfo(callOrIndexExpression.TargetExpression, originalExpression);
      }

      if (errorMessage != null)
      {
        ConstantExpressionInfo errorExpression = ConstantExpressionInfo.Recognize(text, true);

        errorExpression.SetErrorInfo(errorMessage, errorSpan);
        return errorExpression;
      }
      else
      {
        FunctionExpressionInfo functionExpression =
            new FunctionExpressionInfo(text, ExpressionResultType.Variant, qualifier, functionName,
                CreateExpressionInfoArguments(callOrIndexExpression.Arguments, originalExpression));
        // Each argument's errors are added to the call node one by one with SetErrorInfo, so each
        // is traced again at this level while the argument nodes keep their own errors.
        foreach (ValidationResults.ErrorInformation errorInformation in functionExpression.Arguments.Select(
            argument => argument.Validate()).Where(result => !result.IsValid).SelectMany(result => result.ErrorDetails))
        {
          functionExpression.SetErrorInfo(errorInformation.ErrorMessage, errorInformation.ErrorSpan);
        }

        return functionExpression;
      }
    }

    #endregion

    #region Evaluate result type

    /// <summary>
    /// Result-type lookup tables, each nine by nine and indexed [left][right] by the integer value
    /// of ExpressionResultType. Their row and column order must follow that enum's numeric order,
    /// and a type whose integer value is outside 0 to 8 throws IndexOutOfRangeException. An Error
    /// cell makes DetermineResultType set a message. This table serves Plus.
    /// </summary>
    private static ExpressionResultType[][] PlusExpressionResults = new ExpressionResultType[][]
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
    /// Table for Divide and Power.
    /// </summary>
    private static ExpressionResultType[][] DivPowExpressionResults = new ExpressionResultType[][]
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
    /// Table for Minus, Multiply and Modulus.
    /// </summary>
    private static ExpressionResultType[][] ArithExpressionResults = new ExpressionResultType[][]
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
    /// Table for IntegralDivide.
    /// </summary>
    private static ExpressionResultType[][] DivIntExpressionResults = new ExpressionResultType[][]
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
    /// Table for the bitwise or logical Or, And and Xor.
    /// </summary>
    private static ExpressionResultType[][] LogicalExpressionResults = new ExpressionResultType[][]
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

    /// <summary>
    /// Infers an operator's result type from its operand types and reports problems through message
    /// and leftOperandInError instead of throwing. Some cases set a message yet return an ordinary
    /// type, so callers must test message rather than the returned value. For unary operators
    /// rightResult is the operand and leftResult is ignored. Unary cases that break after setting a
    /// message, and operators with no case, reach the fallback at the end.
    /// </summary>
    internal static ExpressionResultType DetermineResultType(ExpressionResultType leftResult, ExpressionResultType rightResult, OperatorType operatorType, ref string message, ref bool leftOperandInError)
    {
      switch (operatorType)
      {
        case OperatorType.UnaryPlus:    // rightResult: boolean->integer, integer->integer, real->real, string->variant
        case OperatorType.Negate:       // rightResult: boolean->integer, integer->integer, real->real, string->variant
          if (rightResult == ExpressionResultType.Integer || rightResult == ExpressionResultType.Float)
          {
            return rightResult;
          }
          else if (rightResult == ExpressionResultType.Boolean)
          {
            return ExpressionResultType.Integer;
          }
          else if (rightResult == ExpressionResultType.String || rightResult == ExpressionResultType.Variant)
          {
            return ExpressionResultType.Variant;
          }
          else
          {
            // Any other operand type, such as DateTime, sets the message and breaks to the
            // fallback; the unary builder passes Binary on the left, so a DateTime operand ends up
            // typed String.
            message = "Operand must be of type integer or float";
            leftOperandInError = false;
          }
          break;

        case OperatorType.Plus:
          // The table cell is read directly; the message names both types, while
          // leftOperandInError keeps the caller's value.
          ExpressionResultType resultA = PlusExpressionResults[(int)leftResult][(int)rightResult];
          if (resultA == ExpressionResultType.Error)
          {
            message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
          }

          return resultA;

        case OperatorType.Minus:
        case OperatorType.Multiply:
        case OperatorType.Modulus:
          ExpressionResultType resultB = ArithExpressionResults[(int)leftResult][(int)rightResult];
          if (resultB == ExpressionResultType.Error)
          {
            message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
          }

          return resultB;

        case OperatorType.Divide:
        case OperatorType.Power:
          ExpressionResultType resultC = DivPowExpressionResults[(int)leftResult][(int)rightResult];
          if (resultC == ExpressionResultType.Error)
          {
            message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
          }

          return resultC;

        case OperatorType.IntegralDivide:
          ExpressionResultType resultD = DivIntExpressionResults[(int)leftResult][(int)rightResult];
          if (resultD == ExpressionResultType.Error)
          {
            message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
          }

          return resultD;

        case OperatorType.Equals:
        case OperatorType.NotEquals:
        case OperatorType.LessThan:
        case OperatorType.LessThanEquals:
        case OperatorType.GreaterThan:
        case OperatorType.GreaterThanEquals:
          // Variant on either side wins before any other rule, so Variant compared with DateTime
          // gives Variant with no error.
          if (leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant)
          {
            return ExpressionResultType.Variant;
          }
          else if (leftResult == rightResult)
          {
            return ExpressionResultType.Boolean;
          }
          else if (leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime)
          {
            // DateTime may only be compared with DateTime; mixing it with any other non-Variant
            // type is an error blamed on the left operand.
            message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
            leftOperandInError = true;
            return ExpressionResultType.Error;
          }
          else if (leftResult == ExpressionResultType.String || rightResult == ExpressionResultType.String)
          {
            // Mixing with a string, as in String = Integer, gives Variant.
            return ExpressionResultType.Variant;
          }
          else
          {
            // Remaining mixes, such as Integer = Float or Boolean = Integer, give Boolean.
            return ExpressionResultType.Boolean;
          }

        case OperatorType.Is:
          // Each non-reference side appends its own text with +=, so both texts appear when both
          // sides fail, and the result is still Boolean. This case only ever sets the blame flag
          // to true.
          if ((leftResult != ExpressionResultType.String) && (leftResult != ExpressionResultType.Variant) && (leftResult != ExpressionResultType.VariantArray))
          {
            message +=  "'Is' requires operands that have reference types, but this operand has the value type '" + leftResult + "'.";
            leftOperandInError = true;
          }
          if ((rightResult != ExpressionResultType.String) && (rightResult != ExpressionResultType.Variant) && (rightResult != ExpressionResultType.VariantArray))
          {
            message += "'Is' requires operands that have reference types, but this operand has the value type '" + rightResult + "'.";
          }
          return ExpressionResultType.Boolean;

        case OperatorType.Like:
          // Variant on either side gives Variant before the string test.
          if (leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant)
          {
            return ExpressionResultType.Variant;
          }
          else if (leftResult == ExpressionResultType.String && rightResult == ExpressionResultType.String)
          {
            return ExpressionResultType.Boolean;
          }
          else
          {
            message = "Both arguments must be of type string";
            // The left operand is blamed when it is not a string, otherwise the right: String Like
            // Integer blames the right.
            leftOperandInError = leftResult != ExpressionResultType.String;
            return ExpressionResultType.Error;
          }

        case OperatorType.Concatenate:
          // Concatenation accepts any operand types and never sets a message.
          return ExpressionResultType.String;

        case OperatorType.Not:  // Binary NOT
          if (rightResult == ExpressionResultType.Boolean)
          {
            return ExpressionResultType.Boolean;
          }
          else if (rightResult == ExpressionResultType.Integer || rightResult == ExpressionResultType.Float)
          {
            // Numeric operands give Integer, Float included, so Not applied to a Float is typed
            // Integer.
            return ExpressionResultType.Integer;
          }
          else if (rightResult == ExpressionResultType.String || rightResult == ExpressionResultType.Variant)
          {
            return ExpressionResultType.Variant;
          }
          else
          {
            message = "Operand type be either of type boolean or integer or float.";
            leftOperandInError = false;
          }
          break;

        case OperatorType.Or:   // Binary OR
        case OperatorType.And:  // Binary AND
        case OperatorType.Xor:  // Binary EXCLUSIVE-OR
          ExpressionResultType resultE = LogicalExpressionResults[(int)leftResult][(int)rightResult];
          if (resultE == ExpressionResultType.Error)
          {
            message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
          }

          return resultE;

        case OperatorType.OrElse:
        case OperatorType.AndAlso:
          // Variant is checked first, then DateTime is rejected, then String makes the result
          // Variant; all other pairs, such as Integer AndAlso Float, give Boolean.
          if (leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant)
          {
            return ExpressionResultType.Variant;
          }
          if (leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime)
          {
            message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
            leftOperandInError = true;
            return ExpressionResultType.Error;
          }
          if (leftResult == ExpressionResultType.String || rightResult == ExpressionResultType.String)
          {
            return ExpressionResultType.Variant;
          }
          return ExpressionResultType.Boolean;

        case OperatorType.ShiftLeft:
        case OperatorType.ShiftRight:
          {
            // The right side is checked before the left, so when both are invalid the left message
            // overwrites the right one and the left is blamed. String or Variant sides make the
            // result Variant; Integer, Float and Boolean sides give Integer, so a Float shifted by
            // a Boolean is typed Integer.
            bool resultIsVariant = false;
            // NOTE: we curently accept Boolean per Shiloh Whidbey (this may change in later releases).
            if (rightResult != ExpressionResultType.Integer && rightResult != ExpressionResultType.Float &&
              rightResult != ExpressionResultType.Boolean)
            {
              if (rightResult == ExpressionResultType.String || rightResult == ExpressionResultType.Variant)
              {
                resultIsVariant = true;
              }
              else
              {
                message = "Right argument must be an integer for a shift operator.";
                leftOperandInError = false;
              }
            }
            if (leftResult != ExpressionResultType.Integer && leftResult != ExpressionResultType.Float &&
              leftResult != ExpressionResultType.Boolean)
            {
              if (leftResult == ExpressionResultType.String || leftResult == ExpressionResultType.Variant)
              {
                resultIsVariant = true;
              }
              else
              {
                message = "Left argument must be an integer for a shift operator.";
                leftOperandInError = true;
              }
            }
            // The binary builder passes null, so any text here comes from the two checks above.
            if (message != null)
            {
              return ExpressionResultType.Error;
            }
            if (resultIsVariant)
            {
              return ExpressionResultType.Variant;
            }

            return ExpressionResultType.Integer;
          }
      }

      // Fallback for unary cases that set a message and for operators without a case: Variant on
      // either side gives Variant, anything else String.
      if (leftResult == ExpressionResultType.Variant)
      {
        return ExpressionResultType.Variant;
      }
      else if (rightResult == ExpressionResultType.Variant)
      {
        return ExpressionResultType.Variant;
      }
      else
      {
        return ExpressionResultType.String;
      }
    }

    #endregion

    private static bool ValidCollectionName(string collectionName)
    {
      return System.Globalization.CultureInfo.InvariantCulture.CompareInfo.Compare(collectionName, "Fields", System.Globalization.CompareOptions.IgnoreCase) == 0;
    }

    public bool IsEmptyString
    {
      get
      {
        // True for the shared empty instance itself and for any node equal to it under Equals,
        // that is with the same IsExpression and the same text.
        return ReferenceEquals(this, EmptyString) || Equals(EmptyString);
      }
    }

    #region Overrides of Object

    public override int GetHashCode()
    {
      // Combines the same two values Equals compares, so equal nodes hash alike.
      return Expression.GetHashCode() ^ IsExpression.GetHashCode();
    }

    public override bool Equals(object expression)
    {
      // A non-ExpressionInfo argument becomes null through the as cast and so compares unequal.
      return Equals(expression as ExpressionInfo);
    }

    public virtual bool Equals(ExpressionInfo expression)
    {
      // The base comparison ignores ResultType, errors and node class: the same text, compared
      // ordinally, and the same IsExpression make two nodes equal.
      return expression != null && IsExpression == expression.IsExpression &&
             string.CompareOrdinal(Expression, expression.Expression) == 0;
    }

    private static bool EqualsImp(ExpressionInfo expression1, ExpressionInfo expression2)
    {
      // Null equals only null; otherwise the first non-null argument's virtual Equals decides.
      if (expression1 != null)
        return expression1.Equals(expression2);

      if (expression2 != null)
        return false;

      return true;
    }

    public static bool operator ==(ExpressionInfo expression1, ExpressionInfo expression2)
    {
      // The arguments are passed swapped, so a == b runs b.Equals(a) when b is not null.
      return EqualsImp(expression2, expression1);
    }

    public static bool operator !=(ExpressionInfo expression1, ExpressionInfo expression2)
    {
      // Defined as the exact negation of ==, with the same swapped argument order.
      return !EqualsImp(expression2, expression1);
    }

    #endregion

    #region IComparable Implementation

    public int CompareTo(object obj)
    {
      // Nodes with the same IsExpression compare by text with string.CompareTo, which is
      // culture-sensitive, unlike the ordinal Equals; otherwise false sorts before true, so nodes
      // that are not expressions come first.
      if (obj is ExpressionInfo)
      {
        return IsExpression == ((ExpressionInfo)obj).IsExpression ?
            Expression.CompareTo(((ExpressionInfo)obj).Expression) :
            IsExpression.CompareTo(((ExpressionInfo)obj).IsExpression);
      }

      // Null or any object that is not an ExpressionInfo sorts before this instance.
      return 1;
    }

    #endregion

    #region RDL writing

    /// <summary>
    /// Unlike ToString, adds no '=' prefix; the method is virtual so derived nodes can rebuild
    /// their text.
    /// </summary>
    public virtual string GenerateExpressionString()
    {
      // Default impelementation uses the expression member
      return Expression;
    }

    #endregion

  }
}
