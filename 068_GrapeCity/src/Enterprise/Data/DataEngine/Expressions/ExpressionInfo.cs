/*
 * Turns text into a tree of ExpressionInfo nodes that carry an inferred result type and any
 * validation errors. Text starting with "=" is cleaned up and parsed by ExpressionParser, and
 * GenerateExpressionInfo then walks the syntax tree recursively. It hands each node kind to a
 * builder that cuts the node's display text from the cleaned string and infers its type through
 * DetermineResultType and the lookup tables at the end. Any other text becomes a constant typed by
 * the requested sub type. Errors are kept per node, copied from children into parents, written to
 * a shared TraceSource and reported by Validate, while equality, ordering and conversions key on
 * the text and IsExpression.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions {
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Globalization;
  using System.Linq;
  using System.Collections.Generic;
  using System.Diagnostics;
  using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;
  using QuaveRen.VisualStudio.Internal;

  [TypeConverter(typeof(ExpressionInfoConverter))]
  [Serializable]
  public abstract class ExpressionInfo : IComparable {
    /// <summary>
    /// Static field initializers run before a static constructor body, so _trace already exists
    /// here. AddRange copies only the listeners registered on Trace at type initialization;
    /// listeners added to Trace later are not seen by this source.
    /// </summary>
    static ExpressionInfo() {
      _trace.Listeners.AddRange(Trace.Listeners);
    }

    /// <summary>
    /// Shared by every instance; SetErrorInfo writes one Error event per recorded error, and
    /// SourceLevels.All lets every event level through to the copied listeners.
    /// </summary>
    private static readonly TraceSource _trace =
      new TraceSource("ExpressionInfo", SourceLevels.All);

    /// <summary>
    /// Matched with case-sensitive Equals at the end of Parse, so only the exact text "Inherit"
    /// maps to the shared InheritString instance.
    /// </summary>
    private const string InheritedValue = "Inherit";
    private string _expression;
    private readonly ExpressionResultType _resultType;
    /// <summary>
    /// Stays null until the first error and grows by appending; null and a zero-length array both
    /// mean valid, as IsValid and Validate check.
    /// </summary>
    private ValidationResults.ErrorInformation[] _errors;

    /// <summary>
    /// A single shared instance, so every Parse of "Inherit" under a default sub type returns this
    /// same reference.
    /// </summary>
    internal static readonly ConstantExpressionInfo InheritString =
      new ConstantExpressionInfo(InheritedValue, InheritedValue,
        ExpressionResultType.String, false);

    /// <summary>
    /// Equality and IsEmptyString compare against this instance, so its Expression text and
    /// IsExpression flag define what counts as empty.
    /// </summary>
    public static readonly ExpressionInfo EmptyString =
      ConstantExpressionInfo.EmptyString;

    protected ExpressionInfo(string expression, ExpressionResultType resultType) {
      // A null expression is stored as an empty string, so GetHashCode, Equals and CompareTo can
      // use Expression without null checks.
      _expression = expression ?? string.Empty;
      _resultType = resultType;
    }

    public string Expression {
      get {
        return _expression;
      }
      // Protected so subclasses can rewrite the text; equality and hashing read it each time, so
      // changing it after the object is used as a dictionary key would put it in the wrong bucket.
      protected set {
        _expression = value;
      }
    }

    public ExpressionResultType ResultType {
      get {
        return _resultType;
      }
    }

    /// <summary>
    /// The base node has no children; composite subclasses override this to expose their operands
    /// or arguments.
    /// </summary>
    public virtual IEnumerable<ExpressionInfo> Children() {
      return Enumerable.Empty<ExpressionInfo>();
    }

    /// <summary>
    /// Builds a fresh ValidationResults over the error array on each call, or returns the shared
    /// ValidationResults.Valid when nothing was recorded.
    /// </summary>
    public ValidationResults Validate() {
      if (_errors != null && _errors.Length > 0) {
        return new ValidationResults(_errors);
      }

      return ValidationResults.Valid;
    }

    private bool IsValid {
      get {
        return (_errors == null || _errors.Length == 0);
      }
    }


    /// <summary>
    /// Appends by allocating a new array one slot larger and copying, so n errors cost n copies;
    /// any array handed out earlier by AddErrors or Validate keeps its old contents.
    /// </summary>
    internal void SetErrorInfo(string errorMessage, Span errorSpan) {
      if (_errors == null) {
        _errors = new ValidationResults.ErrorInformation[] {
                new ValidationResults.ErrorInformation(errorMessage, errorSpan)
            };
      }
      else {
        ValidationResults.ErrorInformation[] temp =
            new ValidationResults.ErrorInformation[_errors.Length + 1];

        _errors.CopyTo(temp, 0);

        temp[_errors.Length] =
            new ValidationResults.ErrorInformation(errorMessage, errorSpan);

        _errors = temp;
      }

      // Every recorded error is also traced with the node's text and span; errors copied in
      // through AddErrors are not traced again.
      _trace.TraceEvent(TraceEventType.Error, 0,
          "Error in expression '" + Expression + "': " +
            errorMessage + " at " + errorSpan.ToString());
    }

    /// <summary>
    /// Used to lift a child's errors into its parent; ToArray gives the parent its own array, so
    /// later SetErrorInfo calls on the child do not change the parent.
    /// </summary>
    private void AddErrors(IEnumerable<ValidationResults.ErrorInformation> errors) {
      if (_errors == null) {
        _errors = errors.ToArray();
      }
      else {
        _errors = _errors.Concat(errors).ToArray();
      }
    }

    /// <summary>
    /// The "=" prefix makes the output go back through the expression branch of Parse, so
    /// Parse(info.ToString()) reparses an expression rather than treating it as a constant string.
    /// </summary>
    public override string ToString() {
      if (IsExpression) {
        return "=" + Expression;
      }
      else {
        return Expression;
      }
    }

    /// <summary>
    /// Hidden from IntelliSense; the implicit string conversion and the TypeConverter both come
    /// through here, always with the String sub type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static ExpressionInfo FromString(string expressionString) {
      return Parse(expressionString);
    }

    public static ExpressionInfo Parse(string expressionString) {
      // With no sub type given, non-"=" text becomes a String constant, or InheritString for
      // exactly "Inherit".
      return Parse(expressionString, ExpressionResultType.String);
    }

    /// <summary>
    /// Two paths: leading-whitespace-trimmed text that starts with "=" is parsed as an expression,
    /// and anything else is turned into a constant according to subType. A null input returns
    /// EmptyString before either path.
    /// </summary>
    public static ExpressionInfo Parse(string expressionString,
        ExpressionResultType subType) {

      if (expressionString == null)
        return EmptyString;
      // Only leading whitespace is removed here; the Boolean, Integer and Variant cases use this
      // trimmed copy, while the Float, DateTime and default cases still read the untouched
      // expressionString.
      string temp = expressionString.TrimStart();

      if (!string.IsNullOrEmpty(temp) && temp[0] == '=') {
        // Drops the "=" marker. Line breaks are removed and tabs become spaces so the text stays
        // on one line; the builders rely on this, because they map span columns straight to string
        // indices.
        temp = temp.Substring(1);
        // remove carriage returns which chokeeeeeee the expression parser!
        temp = temp.Replace("\n", "");
        temp = temp.Replace("\r", "");
        temp = temp.Replace("\t", " ");
        // After this trim the text handed to the parser and to every builder is the same string,
        // so span columns line up. For example "= a +\r\n b " becomes "a + b".
        temp = temp.Trim();

        try {
          // Receives any comments the parser collects; they are not used further here.
          ArrayList commentList = new ArrayList();

          using(StringReader reader = new StringReader(temp)) {
            ExpressionParser parser = new ExpressionParser();

            Expression expSequence = parser.ParseExpression(reader, commentList);
            Span span = expSequence.Span;
            // A parser that stops early leaves trailing text unconsumed. If the span for "1 2"
            // (length 3) ended at index 1, the check would fire and return a Variant constant
            // holding the raw text plus one error, instead of a tree.
            if (span.Finish.Index < temp.Trim().Length) {
              // never did consume the entire expression string -- error!
              ConstantExpressionInfo info = new ConstantExpressionInfo(temp,
                null, ExpressionResultType.Variant, true);
              info.SetErrorInfo("Error parsing expression: Unable to parse entire string.",
                new Span(new Location(1, 1, 1), new Location(1, 1, temp.Length)));
              return info;
            }

            // A fully consumed parse is handed to the recursive builder with the cleaned text,
            // which every node uses to cut its display string.
            return GenerateExpressionInfo(expSequence, temp);
          }
        }
        catch (OverflowException ex) {
          // try to recognize a constant in this expression
          ConstantExpressionInfo info = ConstantExpressionInfo.Recognize(temp, true);
          info.SetErrorInfo("Error parsing expression: " + ex.Message,
            new Span(new Location(1, 1, 1), new Location(1, 1, temp.Length)));
          return info;
        }
      }

      // Non-"=" text. Boolean, Integer and Variant defer to ConstantExpressionInfo.Recognize;
      // Float and DateTime try a direct parse and fall back to a String constant.
      switch (subType) {
        case ExpressionResultType.Boolean:
        case ExpressionResultType.Integer:
        case ExpressionResultType.Variant: {
            ConstantExpressionInfo info = ConstantExpressionInfo.Recognize(temp, false);
            // Variant accepts whatever type Recognize finds. For Boolean or Integer a mismatch,
            // such as Integer requested for "abc", returns a second recognized instance carrying
            // an error that names both types, while the first instance supplies the actual type
            // for the message.
            if (subType != ExpressionResultType.Variant && 
              info.ResultType != subType) {
                ConstantExpressionInfo info2 = ConstantExpressionInfo.Recognize(temp, false);
                info2.SetErrorInfo("Error parsing expression: sub type of "+
                  subType.ToString() + " does not match actual result type of " +
                   info.ResultType.ToString() + ".",
                  new Span(new Location(1, 1, 1), new Location(1, 1, temp.Length)));
                return info2;
            }
            return info;
          }

        case ExpressionResultType.Float:
          // Empty Float input returns EmptyString, but all-whitespace input is not caught here and
          // falls into the float parse, which fails and yields a String constant.
          if (string.IsNullOrEmpty(expressionString))
          return EmptyString;
          
          float fltvalue;
          // Commas become the invariant decimal point before parsing, so "3,5" parses to 3.5.
          // "1,234.5" becomes "1.234.5", fails to parse and is kept as a String constant. The
          // stored text is always the original string.
          if (float.TryParse(expressionString.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator), NumberStyles.Float, CultureInfo.InvariantCulture, out fltvalue))
            return new ConstantExpressionInfo(expressionString, fltvalue,
              ExpressionResultType.Float, false);
          return new ConstantExpressionInfo(expressionString, expressionString,
            ExpressionResultType.String, false);
        case ExpressionResultType.DateTime:
            if (string.IsNullOrEmpty(expressionString))
          return EmptyString;
          DateTime dtvalue;
          // DateTime.TryParse with no culture argument uses the current culture, so the same text
          // can be a DateTime on one machine and a String constant on another.
          if (DateTime.TryParse(expressionString, out dtvalue)) {
            return new ConstantExpressionInfo(expressionString, dtvalue,
              ExpressionResultType.DateTime, false);
          }
          return new ConstantExpressionInfo(expressionString, expressionString,
            ExpressionResultType.String, false);
        default:
            // Only a truly empty string maps to EmptyString here; whitespace-only text such as "
            // " reaches the end and becomes a String constant with that text.
            if (string.IsNullOrEmpty(expressionString))
              return EmptyString;
          break;
      }
      // Reached only by sub types not handled above; exact "Inherit" returns the shared
      // InheritString, and all other text becomes a fresh String constant.
      if (expressionString.Equals(InheritedValue))
        return InheritString;
      else
        return new ConstantExpressionInfo(expressionString, expressionString,
          ExpressionResultType.String, false);
    }

    /// <summary>
    /// A null ExpressionInfo converts to an empty string rather than null; the object cast avoids
    /// calling the overloaded == operator.
    /// </summary>
    public static implicit operator string(ExpressionInfo expression) {
      if ((object)expression != null) {
        return expression.ToString();
      }
      else {
        return string.Empty;
      }
    }

    /// <summary>
    /// Goes through FromString, so "=x" becomes a parsed expression and any other text a String
    /// constant; a null string yields EmptyString.
    /// </summary>
    public static implicit operator ExpressionInfo(string expressionString) {
      return FromString(expressionString);
    }

    public virtual bool IsConstant {
      get {
        return false;
      }
    }

    public virtual bool IsExpression {
      get {
        return true;
      }
    }

    /// <summary>
    /// Recursive dispatcher over the syntax tree. A null node or one flagged IsBad becomes a
    /// Variant constant holding the whole original text and one syntax error; otherwise the first
    /// matching node-type check picks the builder, so the order of the checks matters for node
    /// classes that derive from one another.
    /// </summary>
    internal static ExpressionInfo GenerateExpressionInfo(Expression expression,
      string originalExpression) {
      if (expression == null) {
        ConstantExpressionInfo info = new ConstantExpressionInfo(originalExpression,
          null, ExpressionResultType.Variant, true);

        // A null node has no span of its own, so the error is recorded with Span.Empty.
        info.SetErrorInfo("Syntax Error In Expression.", Span.Empty);
        return info;
      }

      if (expression.IsBad) {
        ConstantExpressionInfo info = new ConstantExpressionInfo(originalExpression,
          null, ExpressionResultType.Variant, true);

        info.SetErrorInfo("Syntax Error In Expression.", expression.Span);
        return info;
      }

      if (expression is SimpleName) {
        return CreateExpressionInfoFromSimpleName(expression, originalExpression);
      }

      if (expression is Literal) {
        return CreateExpressionInfoFromLiteral(expression, originalExpression);
      }

      if (expression is BinaryOperator) {
        return CreateExpressionInfoFromBinaryOperator(
          (BinaryOperator)expression, originalExpression);
      }

      if (expression is UnaryOperator) {
        return CreateExpressionInfoFromUnaryOperator(expression, originalExpression);
      }

      // Parentheses produce no node of their own: the inner operand is built directly, and its
      // display text comes from its own span, without the parentheses.
      if (expression is ParenthesizedExpression) {
        return GenerateExpressionInfo(((ParenthesizedExpression)expression).Operand,
          originalExpression);
      }

      if (expression is Qualified) {
        return CreateExpressionInfoFromQualified(expression, originalExpression);
      }

      if (expression is DictionaryLookup) {
        return CreateExpressionInfoFromDictionaryLookup(expression,
          originalExpression);
      }

      if (expression is CallOrIndex) {
        return CreateExpressionInfoFromCallOrIndex(expression, originalExpression);
      }

      if (expression is NothingLiteral) {
        return NothingExpressionInfo.Create();
      }

      if (expression is IntrinsicCast) {
        return CreateExpressionInfoFromIntrinsicCastExpression(expression,
          originalExpression);
      }

      if (expression is New) {
        return CreateExpressionInfoFromNew(expression, originalExpression);
      }

      if (expression is TypeReference) {
        return CreateExpressionInfoFromTypeReference(expression, originalExpression);
      }

      if (expression is InstanceReference) {
        return CreateExpressionInfoFromInstanceReference(expression,
          originalExpression);
      }

      // A node of an unhandled class is still turned into an error constant when its Type is Bad;
      // any other unhandled node throws, naming the node in the message.
      if (expression.Type == ExpressionType.Bad) {
        ConstantExpressionInfo info = new ConstantExpressionInfo(originalExpression,
          null, ExpressionResultType.Variant, true);

        info.SetErrorInfo("Syntax Error In Expression.", expression.Span);
        return info;
      }

      throw new InvalidOperationException(
          String.Format(CultureInfo.CurrentCulture,
          "Invalid expression: '{0}'.",
          expression));
    }

    /// <summary>
    /// Builds one ExpressionInfo per call argument in order. A null (omitted) argument becomes a
    /// Nothing node, so the result always has arguments.Count entries and no nulls.
    /// </summary>
    internal static ExpressionInfo[] CreateExpressionInfoArguments(
        Arguments arguments, string originalExpression) {

      int size = arguments.Count;
      ExpressionInfo[] expInfo = new ExpressionInfo[size];
      for (int i = 0; i < size; ++i) {
        if (arguments[i] == null) {
          expInfo[i] = NothingExpressionInfo.Create();
        }
        else {
          expInfo[i] = ExpressionInfo.GenerateExpressionInfo(
            arguments[i].Expression,
            originalExpression);
        }
      }

      return expInfo;
    }

    private static ExpressionInfo CreateExpressionInfoFromSimpleName(
        Expression expression, string originalExpression) {

      // Span columns are 1-based and Finish is one past the last character. For "a + bc" with bc
      // at columns 5 to 7, this is Substring(4, 2), giving "bc"; Trim drops any spaces the span
      // includes.
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expression.Span.Finish.Column -
              expression.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      SimpleName nameExpression = expression as SimpleName;

      // The display text keeps the source spelling, while the identifier is taken from the parsed
      // name node.
      return new IdentifierExpressionInfo(displayExpression,
        ExpressionResultType.Variant, nameExpression.Name.Name);
    }

    private static ExpressionInfo CreateExpressionInfoFromTypeReference(
        Expression expression, string originalExpression) {
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expression.Span.Finish.Column -
              expression.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      TypeReference typeRef = expression as TypeReference;

      // The direct cast requires the type name to be an IntrinsicTypeName, otherwise it throws
      // InvalidCastException. The identifier becomes the IntrinsicType enum member's name.
      return new IdentifierExpressionInfo(displayExpression,
        ExpressionResultType.Variant,
        Enum.GetName(typeof(IntrinsicType),
        ((IntrinsicTypeName)typeRef.TypeName).IntrinsicType));
    }

    private static ExpressionInfo CreateExpressionInfoFromInstanceReference(
        Expression expression, string originalExpression) {
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expression.Span.Finish.Column -
              expression.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      // Only the Me instance reference is turned into an identifier; any other instance type
      // yields the shared EmptyString.
      switch (((InstanceReference)expression).InstanceType) {
        case InstanceType.InstanceType_Me:
          return new IdentifierExpressionInfo(displayExpression,
            ExpressionResultType.Variant, "Me");
        default:
          return EmptyString;
      }
    }

    private static ExpressionInfo CreateExpressionInfoFromIntrinsicCastExpression(
        Expression expression, string originalExpression) {
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expression.Span.Finish.Column -
              expression.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      IntrinsicCast expr = expression as IntrinsicCast;

      // The cast's result type comes from ConvertIntrinsicType, while the operand is built
      // recursively and keeps its own type and errors.
      ExpressionResultType type = ConvertIntrinsicType(expr.IntrinsicType);

      return new IntrinsicCastExpressionInfo(displayExpression,
        GenerateExpressionInfo(expr.Operand, originalExpression), type,
        expr.IntrinsicType);
    }

    /// <summary>
    /// Collapses the parser's intrinsic types into the coarser result types: Integer, Long and
    /// Short become Integer; Decimal, Double and Single become Float; Byte, Char and String become
    /// String; Date becomes DateTime; anything unlisted becomes Variant.
    /// </summary>
    private static ExpressionResultType ConvertIntrinsicType(IntrinsicType intrinsicType) {
      ExpressionResultType type;

      switch (intrinsicType) {
        case IntrinsicType.Boolean:
          type = ExpressionResultType.Boolean;
          break;
        case IntrinsicType.Date:
          type = ExpressionResultType.DateTime;
          break;
        case IntrinsicType.Integer:
        case IntrinsicType.Long:
        case IntrinsicType.Short:
          type = ExpressionResultType.Integer;
          break;
        case IntrinsicType.Decimal:
        case IntrinsicType.Double:
        case IntrinsicType.Single:
          type = ExpressionResultType.Float;
          break;
        case IntrinsicType.Byte:
        case IntrinsicType.Char:
        case IntrinsicType.String:
          type = ExpressionResultType.String;
          break;
        default:
          type = ExpressionResultType.Variant;
          break;
      }
      return type;
    }

    private static ExpressionInfo CreateExpressionInfoFromLiteral(
        Expression expression, string originalExpression) {
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expression.Span.Finish.Column -
              expression.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      // Boolean and numeric literals are re-recognized from their display text, so their value and
      // type come from Recognize rather than from the parser node.
      if (expression is BooleanLiteral) {
        return ConstantExpressionInfo.Recognize(displayExpression, true);
      }

      // String and character literals keep the parser's decoded literal as the value, and the
      // display text keeps the source form.
      if (expression is StringLiteral) {
        return new ConstantExpressionInfo(displayExpression,
          ((StringLiteral)expression).Literal,
          ExpressionResultType.String, true);
      }

      if (expression is CharacterLiteral) {
        return new ConstantExpressionInfo(displayExpression,
          ((CharacterLiteral)expression).Literal,
          ExpressionResultType.String, true);
      }

      if (expression is NumericLiteral) {
        return ConstantExpressionInfo.Recognize(displayExpression, true);
      }

      if (expression is FloatingPointLiteral) {
        return new ConstantExpressionInfo(displayExpression,
          ((FloatingPointLiteral)expression).Literal,
          ExpressionResultType.Float, true);
      }

      if (expression is IntegerLiteral) {
        return new ConstantExpressionInfo(displayExpression,
          ((IntegerLiteral)expression).Literal,
          ExpressionResultType.Integer, true);
      }

      if (expression is DateLiteral) {
        return new ConstantExpressionInfo(displayExpression,
          ((DateLiteral)expression).Literal,
          ExpressionResultType.DateTime, true);
      }

      // A literal class not matched above yields the shared empty-string constant rather than an
      // error.
      return ConstantExpressionInfo.EmptyString;
    }

    private static ExpressionInfo CreateExpressionInfoFromUnaryOperator(
      Expression expression, string originalExpression) {
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expression.Span.Finish.Column -
              expression.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      UnaryOperator expr = expression as UnaryOperator;

      // The operand is built first, since its result type is needed to type the operator.
      ExpressionInfo rightOp = ExpressionInfo.GenerateExpressionInfo(
          expr.Operand, originalExpression);

      string message = string.Empty;
      bool dummy = false;
      // The unary case passes Binary as the left type and a throwaway flag, because only the right
      // operand exists. Unlike the binary builder, message starts empty, so IsNullOrEmpty is the
      // error test.
      ExpressionResultType resultType =
          DetermineResultType(ExpressionResultType.Binary, rightOp.ResultType,
          expr.Operator, ref message, ref dummy);

      if (!string.IsNullOrEmpty(message)) {
        // The type error is recorded on the operand first, so copying the operand's errors below
        // also carries it into the compound node.
        rightOp.SetErrorInfo(message, expr.Operand.Span);
      }

      CompoundExpressionInfo sei = new CompoundExpressionInfo(
          displayExpression, resultType, null, rightOp, expr.Operator);

      if (!rightOp.IsValid) {
        // The compound node gets its own copy of the operand's errors, so Validate on the root
        // reports problems found anywhere beneath it.
        sei.AddErrors(rightOp._errors);
      }

      return sei;
    }

    /// <summary>
    /// Builds both operands, and if either already has errors returns a Variant compound holding
    /// their errors without typing the operator. Otherwise DetermineResultType types it; a type
    /// error goes on the blamed operand and on the compound, which is returned still typed Variant.
    /// </summary>
    private static ExpressionInfo CreateExpressionInfoFromBinaryOperator(
      BinaryOperator expression, string originalExpression) {
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expression.Span.Finish.Column -
              expression.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      ExpressionInfo leftOp = ExpressionInfo.GenerateExpressionInfo(
          expression.LeftOperand, originalExpression);

      ExpressionInfo rightOp = ExpressionInfo.GenerateExpressionInfo(
          expression.RightOperand, originalExpression);

      bool hadError = false;
      Span span = expression.Span;

      // This first node is provisional: it collects operand errors and type errors, and is
      // replaced by a freshly typed node only when everything checks out.
      var compoundExp = new CompoundExpressionInfo(displayExpression, ExpressionResultType.Variant, leftOp, rightOp, expression.Operator);

      if (leftOp != null) {
        if (!leftOp.IsValid) {
          hadError = true;
          compoundExp.AddErrors(leftOp._errors);
        }
      }
      else {
        hadError = true;
        compoundExp.SetErrorInfo("Expression Expected", span);
      }

      if (rightOp != null) {
        if (!rightOp.IsValid) {
          hadError = true;
          compoundExp.AddErrors(rightOp._errors);
        }
      }
      else {
        hadError = true;
        compoundExp.SetErrorInfo("Expression Expected", span);
      }

      if (hadError) {
        return compoundExp;
      }

      string message = null;
      // Starts true, so when DetermineResultType reports an error without setting the flag, as the
      // table-driven operators do, the left operand is blamed.
      bool leftOperand = true;
      ExpressionResultType resultType =
          DetermineResultType(leftOp.ResultType, rightOp.ResultType,
          expression.Operator, ref message, ref leftOperand);

      // Null means no error here. For example Integer + DateTime-like pairs that hit an Error cell
      // set a message, so the left operand and the compound each record it, and the Variant-typed
      // compound is returned.
      if (message != null) {
        if (leftOperand) {
          leftOp.SetErrorInfo(message, expression.LeftOperand.Span);
        }
        else {
          rightOp.SetErrorInfo(message, expression.RightOperand.Span);
        }

        compoundExp.SetErrorInfo(message, span);
        return compoundExp;
      }

      // On success a new node is built with the inferred type, and the provisional compoundExp
      // with its Variant type is discarded.
      return new CompoundExpressionInfo(displayExpression, resultType,
          leftOp, rightOp, expression.Operator);
    }

    private static ExpressionInfo CreateExpressionInfoFromQualified(Expression expression,
      string originalExpression) {
      Qualified expr = (Qualified)expression;
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expr.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expr.Span.Finish.Column -
              expr.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      // The qualifier is built recursively, so a chain such as a.b.c nests identifiers with c
      // outermost and a innermost.
      ExpressionInfo qualifier = ExpressionInfo.GenerateExpressionInfo(
          expr.Qualifier, originalExpression);

      return new IdentifierExpressionInfo(displayExpression,
        ExpressionResultType.Variant, qualifier, expr.Name.Name);
    }

    private static ExpressionInfo CreateExpressionInfoFromDictionaryLookup(
        Expression expression, string originalExpression) {
      DictionaryLookup expr = (DictionaryLookup)expression;
      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expr.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expr.Span.Finish.Column -
              expr.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      ExpressionInfo qualifier = ExpressionInfo.GenerateExpressionInfo(
          expr.Qualifier, originalExpression);

      // A dictionary lookup becomes a function with an empty name whose single argument is the key
      // parsed as a constant. Parse without "=" yields a String constant, so a key spelled Amount
      // becomes the argument "Amount".
      return new FunctionExpressionInfo(displayExpression,
        ExpressionResultType.Variant, qualifier, "", new ExpressionInfo[] {
                    ExpressionInfo.Parse(expr.Name.Name)
                });
    }

    private static ExpressionInfo CreateExpressionInfoFromNew(
        Expression expression, string originalExpression) {
      New newExpression = (New)expression;
      string displayOriginalExpression =
        originalExpression.Substring(
          Convert.ToInt32(newExpression.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
            newExpression.Span.Finish.Column -
            newExpression.Span.Start.Column,
            CultureInfo.InvariantCulture)).Trim();

      // Stays null, and the result type stays Variant, when the target is neither a fully
      // qualified nor an intrinsic type name.
      string targetName = null;
      ExpressionResultType resultType = ExpressionResultType.Variant;
      if (newExpression.Target is FullyQualifiedTypeName) {
        NamespaceOrTypeName target =
            ((FullyQualifiedTypeName)newExpression.Target).Name;

        // construct right to left name.
        while (target is QualifiedTypeName) {
          if (!string.IsNullOrEmpty(targetName)) {
            targetName = '.' + targetName;
          }

          targetName = ((QualifiedTypeName)target).Name.Name + targetName;
          target = ((QualifiedTypeName)target).Qualifier;
        }

        if (target is SimpleTypeName) {
          if (!string.IsNullOrEmpty(targetName)) {
            targetName = '.' + targetName;
          }

          targetName = ((SimpleTypeName)target).Name + targetName;
        }
      }
      else if (newExpression.Target is IntrinsicTypeName) {
        // Intrinsic targets are named by their IntrinsicType member, and they are the only case
        // where New gets a result type other than Variant.
        targetName = Enum.GetName(typeof(IntrinsicType),
          ((IntrinsicTypeName)newExpression.Target).IntrinsicType);

        resultType = ConvertIntrinsicType(((IntrinsicTypeName)
          newExpression.Target).IntrinsicType);
      }

      ExpressionInfo[] transformedArguments;
      // A New with no argument list gets an empty array, so NewExpressionInfo never receives null
      // arguments.
      if (newExpression.Arguments != null) {
        int length = newExpression.Arguments.Count;
        transformedArguments = new ExpressionInfo[length];
        for (int i = 0; i < length; i++) {
          transformedArguments[i] = GenerateExpressionInfo(
              newExpression.Arguments[i].Expression, originalExpression);
        }
      }
      else {
        transformedArguments = new ExpressionInfo[0];
      }

      return new NewExpressionInfo(displayOriginalExpression,
        resultType, targetName, transformedArguments);
    }

    private static ExpressionInfo CreateExpressionInfoFromCallOrIndex(
        Expression expression, string originalExpression) {
      CallOrIndex expr = (CallOrIndex)expression;

      string displayExpression = originalExpression.Substring(
          Convert.ToInt32(expr.Span.Start.Column,
            CultureInfo.InvariantCulture) - 1,
          Convert.ToInt32(
              expr.Span.Finish.Column -
              expr.Span.Start.Column,
              CultureInfo.InvariantCulture)).Trim();

      string name = null;
      Span span = new Span();
      string message = null;

      ExpressionInfo qualifier = null;

      // A simple name sets only the function name; a qualified name sets the name and builds its
      // qualifier; a dictionary lookup becomes the whole qualifier and leaves the name null. Any
      // other target leaves both null.
      if (expr.TargetExpression is SimpleName) {
        name = ((SimpleName)expr.TargetExpression).Name.Name;
      }
      else if (expr.TargetExpression is Qualified) {
        Qualified qualy = (Qualified)expr.TargetExpression;
        name = qualy.Name.Name;
        qualifier =
          ExpressionInfo.GenerateExpressionInfo(qualy.Qualifier,
            originalExpression);
      }
      else if (expr.TargetExpression is DictionaryLookup) {
        qualifier =
          ExpressionInfo.GenerateExpressionInfo(expr.TargetExpression,
            originalExpression);
      }

      if (message != null) {
        ConstantExpressionInfo info = ConstantExpressionInfo.Recognize(displayExpression, true);
        info.SetErrorInfo(message, span);
        return info;
      }

      FunctionExpressionInfo function =
          new FunctionExpressionInfo(
              displayExpression,
              ExpressionResultType.Variant,
              qualifier,
              name,
              CreateExpressionInfoArguments(expr.Arguments, originalExpression));

      // Collects every error from every argument; errors nested deeper are already included,
      // because each argument node holds its children's errors.
      var resultErrors =
        function.Arguments.Select(argument => argument.Validate())
          .Where(result => !result.IsValid)
          .SelectMany(result => result.ErrorDetails);

      // Copied with SetErrorInfo, so each argument error is traced a second time, now against the
      // call's text.
      foreach (var errorInfo in resultErrors)
        function.SetErrorInfo(errorInfo.ErrorMessage, errorInfo.ErrorSpan);

      return function;
    }

    /// <summary>
    /// Infers the type of an operator from its operand types. An invalid combination sets message
    /// and, for some operators, leftOperandInError, returning Error or the fallback type at the
    /// end; callers read message, not the returned type, to detect failure.
    /// </summary>
    internal static ExpressionResultType DetermineResultType(
        ExpressionResultType leftResult,
        ExpressionResultType rightResult,
        OperatorType operatorType,
        ref string message,
        ref bool leftOperandInError) {

      switch (operatorType) {
        case OperatorType.UnaryPlus:
        case OperatorType.Negate:
          // Unary plus and negation keep Integer and Float, turn Boolean into Integer, and widen
          // String or Variant to Variant; any other type sets the message and breaks to the shared
          // fallback at the end.
          if (rightResult == ExpressionResultType.Integer ||
            rightResult == ExpressionResultType.Float) {
            return rightResult;
          }
          else if (rightResult == ExpressionResultType.Boolean) {
            return ExpressionResultType.Integer;
          }
          else if (rightResult == ExpressionResultType.String ||
            rightResult == ExpressionResultType.Variant) {
            return ExpressionResultType.Variant;
          }

          message = "Operand must be of type integer or float";
          leftOperandInError = false;
          break;

        case OperatorType.Plus: {
            // The table is indexed by the enums' integer values, row by left and column by right,
            // so both values must lie from 0 to 8 or the lookup throws IndexOutOfRangeException.
            // leftOperandInError is left untouched, so the caller's initial value decides which
            // operand is blamed.
            ExpressionResultType binaryResult =
                _plusExpressionResults[(int)leftResult][(int)rightResult];

            if (binaryResult == ExpressionResultType.Error) {
              message = "Operator is not valid for type " +
                leftResult.ToString() + " and " + rightResult.ToString();
            }

            return binaryResult;
          }

        case OperatorType.Minus:
        case OperatorType.Multiply:
        case OperatorType.Modulus: {
            ExpressionResultType binaryResult =
                _arithExpressionResults[(int)leftResult][(int)rightResult];

            if (binaryResult == ExpressionResultType.Error) {
              message = "Operator is not valid for type " +
                leftResult.ToString() + " and " + rightResult.ToString();
            }

            return binaryResult;
          }

        case OperatorType.Divide:
        case OperatorType.Power: {
            // Divide and Power share a table that never yields Integer, so dividing two values
            // whose arithmetic result would be Integer gives Float.
            ExpressionResultType binaryResult =
                _divPowExpressionResults[(int)leftResult][(int)rightResult];

            if (binaryResult == ExpressionResultType.Error) {
              message = "Operator is not valid for type " +
                leftResult.ToString() + " and " + rightResult.ToString();
            }

            return binaryResult;
          }

        case OperatorType.IntegralDivide: {
            // Integral division uses a table that never yields Float, so cells that are Float in
            // the arithmetic table are Integer here.
            ExpressionResultType binaryResult =
                _divIntExpressionResults[(int)leftResult][(int)rightResult];

            if (binaryResult == ExpressionResultType.Error) {
              message = "Operator is not valid for type " +
                leftResult.ToString() + " and " + rightResult.ToString();
            }

            return binaryResult;
          }

        case OperatorType.Equals:
        case OperatorType.NotEquals:
        case OperatorType.LessThan:
        case OperatorType.LessThanEquals:
        case OperatorType.GreaterThan:
        case OperatorType.GreaterThanEquals: {
            // Variant on either side stays Variant; equal types compare to Boolean; a mismatch
            // involving DateTime is an error blamed on the left; a mismatch involving String is
            // Variant. Other mismatches, such as Integer < Float, give Boolean.
            if (leftResult == ExpressionResultType.Variant ||
              rightResult == ExpressionResultType.Variant) {

              return ExpressionResultType.Variant;
            }
            else if (leftResult == rightResult) {
              return ExpressionResultType.Boolean;
            }
            else {
              if (leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime) {
                message = "Operator is not valid for type " +
                  leftResult.ToString() + " and " + rightResult.ToString();

                leftOperandInError = true;
                return ExpressionResultType.Error;
              }
              else if (leftResult == ExpressionResultType.String ||
                  rightResult == ExpressionResultType.String) {

                return ExpressionResultType.Variant;
              }
              else {
                return ExpressionResultType.Boolean;
              }
            }
          }

        case OperatorType.Is:
            // Both sides are checked and their messages are concatenated; message may start null,
            // which string concatenation treats as empty. Only the left check sets
            // leftOperandInError, so when only the right fails the flag keeps the caller's value.
            // The result is Boolean even with an error.
            if (leftResult != ExpressionResultType.String &&
              leftResult != ExpressionResultType.Variant &&
              leftResult != ExpressionResultType.VariantArray) {

              message = message + string.Format(CultureInfo.CurrentCulture,
                  "'Is' requires operands that have reference types, but this operand has the value type '{0}'.",
                  leftResult);

              leftOperandInError = true;
            }

            if (rightResult != ExpressionResultType.String &&
              rightResult != ExpressionResultType.Variant &&
              rightResult != ExpressionResultType.VariantArray) {

              message = message + string.Format(CultureInfo.CurrentCulture,
                  "'Is' requires operands that have reference types, but this operand has the value type '{0}'.",
                  rightResult);
            }

            return ExpressionResultType.Boolean;

        case OperatorType.Like: {
            // Like needs two Strings to give Boolean; Variant on either side gives Variant;
            // otherwise the operand that is not a String is blamed, checking the left first.
            if (leftResult == ExpressionResultType.Variant ||
              rightResult == ExpressionResultType.Variant) {

              return ExpressionResultType.Variant;
            }
            else if (leftResult == ExpressionResultType.String &&
              rightResult == ExpressionResultType.String) {

              return ExpressionResultType.Boolean;
            }
            else {
              message = "Both arguments must be of type string";
              leftOperandInError = leftResult != ExpressionResultType.String;
              return ExpressionResultType.Error;
            }
          }

        case OperatorType.Concatenate:
          // Concatenation accepts any operand types and always yields String.
          return ExpressionResultType.String;

        case OperatorType.Not:
          // Not keeps Boolean, turns Integer or Float into Integer, and widens Variant or String
          // to Variant; other types set the message and break to the fallback.
          if (rightResult == ExpressionResultType.Boolean) {
            return ExpressionResultType.Boolean;
          }
          else if (rightResult == ExpressionResultType.Integer || rightResult == ExpressionResultType.Float) {
            return ExpressionResultType.Integer;
          }
          else if (rightResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.String) {
            return ExpressionResultType.Variant;
          }

          message = "Operand type be either of type boolean or integer or float.";
          leftOperandInError = false;
          break;

        case OperatorType.Or:
        case OperatorType.And:
        case OperatorType.Xor: {
          {
            // Or, And and Xor share a table in which exactly one cell, row 1 column 1, yields
            // Boolean; the cells mixing row or column 1, 2 or 4 otherwise give Integer.
            ExpressionResultType binaryResult = _logicalExpressionResults[(int) leftResult][(int) rightResult];
            if (binaryResult == ExpressionResultType.Error) {
              message = "Operator is not valid for type " +
                        leftResult.ToString() + " and " + rightResult.ToString();
            }

            return binaryResult;
          }
        }

        case OperatorType.OrElse:
        case OperatorType.AndAlso: {
            // Short-circuit operators mirror the comparison rules: Variant wins, DateTime on
            // either side is an error blamed on the left, String gives Variant, and anything else
            // gives Boolean.
            if (leftResult == ExpressionResultType.Variant ||
              rightResult == ExpressionResultType.Variant) {

              return ExpressionResultType.Variant;
            }
            else {
              if (leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime) {
                message = "Operator is not valid for type " +
                  leftResult.ToString() + " and " + rightResult.ToString();

                leftOperandInError = true;
                return ExpressionResultType.Error;
              }
              else if (leftResult == ExpressionResultType.String ||
                  rightResult == ExpressionResultType.String) {

                return ExpressionResultType.Variant;
              }
              else {
                return ExpressionResultType.Boolean;
              }
            }
          }

        case OperatorType.ShiftLeft:
        case OperatorType.ShiftRight: {
            // Set when either operand is String or Variant, which makes the result Variant instead
            // of Integer.
            bool nullCheck = false;
            // The right operand is checked first, so when both are invalid the left check runs
            // last and its message and leftOperandInError = true are what the caller sees.
            switch (rightResult) {
              case ExpressionResultType.Integer:
              case ExpressionResultType.Boolean:
              case ExpressionResultType.Float: {
                  break;
                }

              default: {
                  if (rightResult == ExpressionResultType.String ||
                    rightResult == ExpressionResultType.Variant) {

                    nullCheck = true;
                  }
                  else {
                    message = "Right argument must be an integer for a shift operator.";
                    leftOperandInError = false;
                  }

                  break;
                }
            }

            switch (leftResult) {
              case ExpressionResultType.Integer:
              case ExpressionResultType.Boolean:
              case ExpressionResultType.Float: {
                  break;
                }

              default:
                if (leftResult == ExpressionResultType.String ||
                    leftResult == ExpressionResultType.Variant) {

                  nullCheck = true;
                }
                else {
                  message = "Left argument must be an integer for a shift operator.";
                  leftOperandInError = true;
                }

                break;
            }

            // Any message makes the shift an Error; otherwise it is Variant if either side was
            // String or Variant, and Integer when both are Integer, Boolean or Float.
            if (message != null) {
              return ExpressionResultType.Error;
            }
            else if (nullCheck) {
              return ExpressionResultType.Variant;
            }

            return ExpressionResultType.Integer;
          }
      }

      // Reached by the unary, Not and unlisted operators that break out of the switch: Variant on
      // either side gives Variant, otherwise String. A message set before the break still marks
      // the result as an error for the caller.
      if (leftResult == ExpressionResultType.Variant) {
        return ExpressionResultType.Variant;
      }

      if (rightResult == ExpressionResultType.Variant) {
        return ExpressionResultType.Variant;
      }

      return ExpressionResultType.String;
    }

    private static bool ValidCollectionName(string collectionName) {
      // Culture-invariant, case-insensitive match, so "fields" and "FIELDS" both count as the
      // collection name "Fields".
      return (CultureInfo.InvariantCulture.CompareInfo.Compare(
          collectionName, "Fields",
          CompareOptions.IgnoreCase) == 0);
    }

    public bool IsEmptyString {
      get {
        // The equality check also catches other instances whose text and IsExpression match
        // EmptyString, not only the shared reference itself.
        return object.ReferenceEquals(this, ExpressionInfo.EmptyString) ||
            this.Equals(ExpressionInfo.EmptyString);
      }
    }

    public override int GetHashCode() {
      // Hashes the same two values Equals compares, the text and the IsExpression flag, so equal
      // objects always have equal hash codes; ResultType plays no part in either.
      return Expression.GetHashCode() ^ IsExpression.GetHashCode();
    }

    public override bool Equals(object expression) {
      return Equals(expression as ExpressionInfo);
    }

    /// <summary>
    /// Two nodes are equal when they agree on IsExpression and their text matches ordinally, so
    /// "=A" and the constant "A" differ, and case matters.
    /// </summary>
    public virtual bool Equals(ExpressionInfo expression) {
        if ((object)expression == null)
            return false;

      if (IsExpression == expression.IsExpression) {
        return (0 == string.CompareOrdinal(Expression, expression.Expression));
      }
      else {
        return false;
      }
    }

    /// <summary>
    /// Null equals null and never equals a non-null value; otherwise the first argument's virtual
    /// Equals decides.
    /// </summary>
    private static bool EqualsImp(ExpressionInfo expression1,
      ExpressionInfo expression2) {
      if ((object)expression1 != null) {
        return expression1.Equals(expression2);
      }
      else if ((object)expression2 != null) {
        return false;
      }
      else {
        return true;
      }
    }

    public static bool operator ==(ExpressionInfo expression1,
      ExpressionInfo expression2) {
      // The operands are passed in reverse order, so it is the right operand's Equals override
      // that runs.
      return EqualsImp(expression2, expression1);
    }

    public static bool operator !=(ExpressionInfo expression1,
      ExpressionInfo expression2) {
      return !EqualsImp(expression2, expression1);
    }

    /// <summary>
    /// Nodes of the same kind order by their text using the current culture's rules; nodes of
    /// different kinds order by IsExpression, with false before true. A null or a value that is not
    /// an ExpressionInfo sorts before this instance, because the method returns 1.
    /// </summary>
    public int CompareTo(object obj) {
      ExpressionInfo info = obj as ExpressionInfo;
      if ((object)info != null) {
        if (IsExpression == ((ExpressionInfo)obj).IsExpression) {
          return Expression.CompareTo(((ExpressionInfo)obj).Expression);
        }
        else {
          return IsExpression.CompareTo(((ExpressionInfo)obj).IsExpression);
        }
      }

      return 1;
    }

    /// <summary>
    /// Returns the bare text without the "=" prefix that ToString adds; subclasses override it to
    /// rebuild the text from their parts.
    /// </summary>
    public virtual string GenerateExpressionString() {
      return Expression;
    }

    /// <summary>
    /// Lets designers and serializers turn strings into ExpressionInfo objects and back. Strings go
    /// through FromString, and ToString output keeps the "=" marker so a round trip reparses to the
    /// same kind of node.
    /// </summary>
    internal class ExpressionInfoConverter : TypeConverter {
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
        return (sourceType == typeof(string));
      }

      public override object ConvertFrom(ITypeDescriptorContext context,
          CultureInfo culture, object value) {

        if (value == null || value is string) {
          // A null value becomes "", which Parse turns into the empty-string constant through the
          // default branch.
          return ExpressionInfo.FromString((string)value ?? "");
        }
        return base.ConvertFrom(context, culture, value);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
        if (destinationType == typeof(string)) {
          return true;
        }
        return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
        bool isStringType = destinationType == typeof(string);
        if (isStringType) {
          // The direct cast throws InvalidCastException for a value that is not an ExpressionInfo;
          // a null value and anything equal to EmptyString both become String.Empty.
          ExpressionInfo info = (ExpressionInfo)value;
          if (info != null) {
            if (info.IsEmptyString == false)
              return info.ToString();
          }
          return String.Empty;
        }

        return base.ConvertTo(context, culture, value, destinationType);
      }
    }

    /// Lookup tables for determining result types
    private static ExpressionResultType[][] _plusExpressionResults = new ExpressionResultType[][] {
      new ExpressionResultType[] {
         ExpressionResultType.String,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.String,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.String,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.String,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Float,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      }};

    /// <summary>
    /// Each of these tables has 9 rows of 9 cells, indexed by the enums' integer values; row 8 and
    /// column 8 are Error in every table. Unlike Plus, this table gives Error where both row and
    /// column are 0 or 3.
    /// </summary>
    private static ExpressionResultType[][] _divPowExpressionResults = new ExpressionResultType[][] {
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Float,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Float,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Float,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      }};

    /// <summary>
    /// Plus accepts more pairs than this table: where row and column are both 0 or 3, Plus gives
    /// String, and this table gives Variant at [0][0] and Error at the other three.
    /// </summary>
    private static ExpressionResultType[][] _arithExpressionResults = new ExpressionResultType[][] {
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Float,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Float,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      }};

    /// <summary>
    /// This table matches the arithmetic one except that every Float cell there is Integer here, so
    /// integral division stays integral even with a Float operand.
    /// </summary>
    private static ExpressionResultType[][] _divIntExpressionResults = new ExpressionResultType[][] {
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      }};

    /// <summary>
    /// Row 3 is all Error, and column 3 is Error in every row, so a value of 3 on either side
    /// always makes a logical operator fail with a type error.
    /// </summary>
    private static ExpressionResultType[][] _logicalExpressionResults = new ExpressionResultType[][] {
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Boolean,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Integer,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Integer,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Error,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.Variant,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.VariantArray,
         ExpressionResultType.Error
      },
      new ExpressionResultType[] {
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error,
         ExpressionResultType.Error
      }};
  }
}
