/*
 * Turns property strings into typed expression trees and back. A string whose first non-blank
 * character is '=' is cleaned and run through the parser's Scanner and Parser.
 * GenerateExpressionInfo then walks the resulting syntax tree recursively, and its per-node
 * builders create constant, identifier, field-reference, function, cast, new and compound nodes;
 * other strings become constants typed by a requested sub type. While compound nodes are built,
 * DetermineResultType infers each operator's result type, partly from static lookup tables. Most
 * problems are recorded as error lists on the nodes rather than thrown; child errors are copied up
 * and Validate reports them. Equality, hashing, ordering and the string conversions all work on
 * the expression text plus the IsExpression flag.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Diagnostics;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;
using ParserExpression = GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser.Expression; 

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	/// <summary>
	/// Base class representing an expression in property string value. 
	/// </summary> 
  [Serializable]
    [TypeConverter(typeof(ExpressionInfoConverter))]
  public abstract class ExpressionInfo : IComparable
	{
        /// <summary>
        /// Shared by every instance. SourceLevels.All lets the source pass events of every level,
        /// so the error events written by SetErrorInfo reach whatever listeners the static
        /// constructor attaches.
        /// </summary>
        private static TraceSource _trace = new TraceSource("ExpressionInfo", SourceLevels.All);

        /// <summary>
        /// Exact, case-sensitive text that Parse maps to the shared InheritString instance in its
        /// default branch. A value such as "inherit" does not match and stays an ordinary string
        /// constant.
        /// </summary>
        private const string InheritedValue = "Inherit";

        /// <summary>
        /// This is the expression string
        /// </summary>
        private string _expression;

        /// <summary>
        /// This indicates the type of the expression.
        /// </summary>
        private readonly ExpressionResultType _resultType;

        /// <summary>
        /// When validated, this holds the result.
        /// </summary>
        private ValidationResults.ErrorInformation[] _errors; // = {all errors found in this expression}


        /// <summary>
        /// Parse returns this same instance every time it meets the inherit marker, so a reference
        /// comparison identifies it. Its text and value are both the marker string, typed String,
        /// with the last flag false like the other non-'=' constants that Parse builds.
        /// </summary>
        internal static readonly ConstantExpressionInfo InheritString = new ConstantExpressionInfo("Inherit", InheritedValue, ExpressionResultType.String, false);
        /// <summary>
        /// Holds the value that represents an empty string.
        /// </summary>
        public static readonly ExpressionInfo EmptyString = ConstantExpressionInfo.EmptyString;

        /// <summary>
        /// These arrays are used to determine the resulting sub type of a binary expression given the types of the left and right operand sub types. 
        /// </summary>
        static ExpressionResultType[][] PlusExpressionResults = new ExpressionResultType[][]{ // [left][right] = result
				 new ExpressionResultType[]{ExpressionResultType.String,  ExpressionResultType.Variant,  ExpressionResultType.Variant,  ExpressionResultType.String,  ExpressionResultType.Variant,  ExpressionResultType.Variant,  ExpressionResultType.Variant,  ExpressionResultType.VariantArray,  ExpressionResultType.Error}, //*left=str
				 new ExpressionResultType[]{ExpressionResultType.Variant,  ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,   ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,  ExpressionResultType.VariantArray,  ExpressionResultType.Error},
 				 new ExpressionResultType[]{ExpressionResultType.Variant,  ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,   ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,  ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.String,   ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.String,   ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Variant,  ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,  ExpressionResultType.Float,     ExpressionResultType.Float,     ExpressionResultType.Error,    ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,  ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,  ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Variant,  ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,  ExpressionResultType.Variant,   ExpressionResultType.Variant,   ExpressionResultType.Variant,  ExpressionResultType.Variant,   ExpressionResultType.Variant,   ExpressionResultType.Variant,  ExpressionResultType.VariantArray,  ExpressionResultType.Error}, // Variant
				 new ExpressionResultType[]{ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.VariantArray, ExpressionResultType.Error}, // VariantArray
				 new ExpressionResultType[]{ExpressionResultType.Error,   ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,  ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,  ExpressionResultType.Error,    ExpressionResultType.Error}};    // = undefined



        /// <summary>
        /// Like the other operator tables, this is a nine-by-nine jagged array read as
        /// table[(int)left][(int)right]. The numeric values of ExpressionResultType must therefore
        /// stay in step with the row order marked in the trailing notes, and any value of nine or
        /// more throws IndexOutOfRangeException. This table serves Divide and Power. In its second
        /// and third rows it yields Float wherever ArithExpressionResults yields Integer. The last
        /// row and last column hold Error throughout.
        /// </summary>
        static ExpressionResultType[][] DivPowExpressionResults = new ExpressionResultType[][]{ // [left][right] = result
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.Error,    ExpressionResultType.Error},//*left=str
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Float,     ExpressionResultType.Float,     ExpressionResultType.Error,    ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Float,     ExpressionResultType.Float,     ExpressionResultType.Error,    ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
 				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Float,     ExpressionResultType.Float,     ExpressionResultType.Error,    ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},// Variant
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.Error,    ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error}};    // = undefined

        /// <summary>
        /// Used for Minus, Multiply and Modulus. Its second and third rows are identical to those
        /// of PlusExpressionResults. The four cells where the plus table yields String, in its
        /// first and fourth rows and columns, hold Variant or Error here, so among these tables
        /// only Plus can produce String from two operands.
        /// </summary>
        static ExpressionResultType[][] ArithExpressionResults = new ExpressionResultType[][]{ // [left][right] = result
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.Error,    ExpressionResultType.Error},//*left=str
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,  ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,  ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
 				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Float,     ExpressionResultType.Float,     ExpressionResultType.Error,    ExpressionResultType.Float,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},// Variant
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.Error,    ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error}}; // = undefined

        /// <summary>
        /// Used only for IntegralDivide. It has the same shape as ArithExpressionResults, except
        /// that each cell the arithmetic table gives as Float, in the fifth row and fifth column,
        /// is Integer here. This table has no Float cell at all.
        /// </summary>
        static ExpressionResultType[][] DivIntExpressionResults = new ExpressionResultType[][]{ // [left][right] = result
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.Error,    ExpressionResultType.Error},//*left=str
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,    ExpressionResultType.Integer,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,    ExpressionResultType.Integer,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,    ExpressionResultType.Integer,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},// Variant
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.Error,    ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error}}; // = undefined

        /// <summary>
        /// Used for And, Or and Xor. Boolean appears only at [1][1]. Every other cell where
        /// ArithExpressionResults has Integer or Float holds Integer here.
        /// </summary>
        static ExpressionResultType[][] LogicalExpressionResults = new ExpressionResultType[][]{ // [left][right] = result
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.Error,    ExpressionResultType.Error},//*left=str
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Boolean,   ExpressionResultType.Integer,   ExpressionResultType.Error,    ExpressionResultType.Integer,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,    ExpressionResultType.Integer,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
 				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Integer,   ExpressionResultType.Integer,   ExpressionResultType.Error,    ExpressionResultType.Integer,   ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,     ExpressionResultType.Error,    ExpressionResultType.Variant,   ExpressionResultType.Variant,     ExpressionResultType.Variant,   ExpressionResultType.VariantArray,  ExpressionResultType.Error},// Variant
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.Error,    ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,  ExpressionResultType.VariantArray,ExpressionResultType.Error},
				 new ExpressionResultType[]{ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,     ExpressionResultType.Error,    ExpressionResultType.Error}}; // = undefined

        static ExpressionInfo()
        {
            // Runs once before the type is first used. It copies the listeners currently
            // registered on System.Diagnostics.Trace into the private source, so output configured
            // for Trace also receives these expression errors. The two collections stay separate,
            // so listeners added to Trace later are not picked up.
            _trace.Listeners.AddRange(Trace.Listeners);
        }

        /// <summary>
        /// Creates a new ExpressionInfo.
        /// </summary>
        /// <param name="expression">The original expression string.</param>
        /// <param name="resultType">The result of the expression when evaluated.</param>
        protected ExpressionInfo(string expression, ExpressionResultType resultType)
        {
            // Null text is turned into an empty string so that Expression, ToString, Equals and
            // GetHashCode can use it without null checks. The protected setter below does not
            // repeat this check.
            _expression = expression ?? String.Empty;
            // ResultType is readonly and fixed at construction. A node with a different type has
            // to be a new object, which is why CreateExpressionInfoFromBinaryOperator builds a
            // second CompoundExpressionInfo once it knows the type.
            _resultType = resultType;
        }

        /// <summary>
        /// Gets the original expression string.
        /// </summary>
        public string Expression
        {
            get
            {
                return _expression;
            }
            // Lets derived types rewrite the text after construction. Equals, GetHashCode and
            // CompareTo read this text, so changing it on an instance held in a hashed collection
            // changes its hash code.
            protected set
            {
                _expression = value;
            }
        }

        /// <summary>
        /// Gets the expected result type of the expression.
        /// </summary>
        public ExpressionResultType ResultType
		{
			get
            {
                return _resultType;
            }
		}

        /// <summary>
        /// Gets the children expressions.
        /// </summary>
        internal virtual IEnumerable<ExpressionInfo> Children() { return Enumerable.Empty<ExpressionInfo>(); }

        /// <summary>
        /// Validates the contents of the expression.
        /// </summary>
        public ValidationResults Validate()
		{
            // Null and zero-length error arrays both mean valid, and the shared
            // ValidationResults.Valid value is returned. Otherwise a new ValidationResults is
            // built from the errors in the order they were recorded.
            if (_errors == null || _errors.Length == 0)
                return ValidationResults.Valid;
            else
                return new ValidationResults(_errors);
		}

        private bool IsValid
        {
            get
            {
                // Mirrors the Validate test without allocating. The operator builders use it to
                // decide whether an operand's errors must be copied onto its parent.
                return _errors == null ? true : _errors.Length == 0;
            }
        }

        /// <summary>
        /// Sets the error message and span for this expression.
        /// </summary>
        internal void SetErrorInfo(string errorMessage, Span errorSpan)
        {
            // Errors accumulate and are never replaced. The first call creates a one-element
            // array, and each later call copies into an array one element longer, so n errors cost
            // n array allocations. Every call also writes a trace event, whereas AddErrors appends
            // silently.
            if (_errors == null)
                _errors = new ValidationResults.ErrorInformation[]{new ValidationResults.ErrorInformation(errorMessage, errorSpan)};
            else
            {
                // add one more error.
                ValidationResults.ErrorInformation[] temp = new ValidationResults.ErrorInformation[_errors.Length + 1];
                _errors.CopyTo(temp, 0);
                // The new error goes into the last slot, the index equal to the old length. With
                // two existing errors, for example, it lands at index 2 of a three-element array.
                // The field is swapped only after the copy is complete.
                temp[_errors.Length] = new ValidationResults.ErrorInformation(errorMessage, errorSpan);
                _errors = temp;
            }
            // Logged at Error level with event id 0. The text embeds the node's expression and the
            // span, so a trace shows which subexpression failed and where.
            _trace.TraceEvent(TraceEventType.Error, 0 , $"Error in expression \'{this.Expression}\': {errorMessage} at {errorSpan}");
        }

        /// <summary>
        /// Appends another node's errors after any this node already has, producing a new array
        /// each time. It does not trace, so copied child errors are logged once, when first set on
        /// the child. Callers pass an operand's list only after IsValid reports it non-empty,
        /// because a null sequence would make Concat or ToArray throw.
        /// </summary>
        private void AddErrors(IEnumerable<ValidationResults.ErrorInformation> errors) => _errors = (_errors == null) ? errors.ToArray() : (_errors.Concat(errors)).ToArray();

        /// <summary>
        /// Returns the string representation.
        /// This may or may not the expression string passed in for contructing this object 
        /// depending on the input formating.
        /// </summary>
        public override string ToString()
		{
			// Parse strips the leading '=', and adding it back here for nodes whose IsExpression
			// is true lets the string round-trip: the output starts with '=' and Parse treats it
			// as an expression again. Nodes reporting false return their text unchanged and parse
			// back as constants.
			if (!this.IsExpression)
				return Expression;
			return "=" + Expression;
		}

        /// <summary>
        /// Initialized a new instance of the ExpressionInfo base on the input string.
        /// </summary>
        /// <param name="expressionString">Specifies the input string for parsing.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public static ExpressionInfo FromString(string expressionString)
		{
            // Hidden alias for Parse with the String sub type. A non-'=' input therefore becomes a
            // string constant, EmptyString or InheritString, never a number.
            return ExpressionInfo.Parse(expressionString);
		}

        /// <summary>
        /// Instantiates a new ExpressionInfo from a constant input object.
        /// </summary>
        /// <param name="value">Specifies an input object from which to construct the expression</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public static ExpressionInfo Constant(object value)
		{
			// Null maps to the shared EmptyString rather than to a constant holding null.
			if (value==null)
				return ExpressionInfo.EmptyString;
			// Only exact runtime types are recognized. For example, Constant(5) gets Integer but
			// Constant(5L) gets Variant, and decimal or short values also fall to Variant; float
			// and double both give Float.
			ExpressionResultType resultType  = 
				(value is string)? ExpressionResultType.String:
				(value is int)? ExpressionResultType.Integer:
				((value is float)||(value is double))? ExpressionResultType.Float:
				(value is bool)? ExpressionResultType.Boolean:
				ExpressionResultType.Variant;
			// The text argument is empty and the value travels separately. The true last argument
			// matches what the parse-tree builders pass, while Parse's plain-constant branches
			// pass false.
			return new ConstantExpressionInfo("", value, resultType, true);
		}

        /// <summary>
        /// Parses the specified expression string.
        /// </summary>
        /// <param name="expressionString">Original expression string.</param>
        /// <returns>An ExpressionInfo object which represents the parsed input string.</returns>
        public static ExpressionInfo Parse(string expressionString)
        {
            // Defaults to the String sub type, which makes non-'=' text a literal string constant.
            return ExpressionInfo.Parse(expressionString, ExpressionResultType.String);
        }

        /// <summary>
        /// Parses the specified expression string
        /// </summary>
        /// <param name="expressionString">The input string to be parsed.</param>
        /// <param name="subType">Initialize the sub type of the new instance of ExpressionInfo</param>
        /// <returns>An ExpressionInfo object which represents the parsed input string.</returns>
        public static ExpressionInfo Parse(string expressionString, ExpressionResultType subType)
		{
            // Null short-circuits to the shared EmptyString before any trimming.
            if (expressionString == null)
                return EmptyString;
            // Leading whitespace is removed here only to detect the '=' marker. The Boolean,
            // Integer and Variant branch reads this trimmed copy, but the Float, DateTime and
            // default branches read the untrimmed expressionString. With the String sub type, "
            // x" becomes a constant whose text keeps both spaces, and a blank "   " becomes a
            // constant of spaces rather than EmptyString.
            string expressionstring = expressionString.TrimStart();

			// Only a first non-blank '=' marks an expression. Empty or blank input goes straight
			// to the constant branches.
			if (!string.IsNullOrEmpty(expressionstring) && (expressionstring[0] == '='))
			{
				expressionstring = expressionstring.Substring(1);
                // Line breaks are deleted rather than replaced, so text on either side is joined:
                // "=a +\r\nb" becomes "a +b", and "=a\nb" becomes the single name "ab". Tabs
                // become single spaces.
                expressionstring = expressionstring.Replace("\n", "");
                expressionstring = expressionstring.Replace("\r", "");
                expressionstring = expressionstring.Replace("\t", " ");
                // Trimmed after the replacements, because the scanner is built from exactly this
                // string. Every builder slices its operand text from it using the scanner's spans.
                expressionstring = expressionstring.Trim();

                // Only OverflowException is caught here. An InvalidOperationException from
                // GenerateExpressionInfo for an unhandled node type, or any other exception from
                // the scanner or parser, reaches the caller.
                try
                {
                    // Create a lexer and a parser for the expression.
                    using (Scanner scanner = new Scanner(expressionstring))
                    {
                        // Call the parser to parse the subexpression string.
                        //grammar is the top node of the Abstract Syntax Tree that was parsed.
                        Parser.Parser parser = new Parser.Parser();
                        // An empty ArrayList is passed as the parser's second argument; nothing in
                        // this method reads it afterwards.
                        ParserExpression grammar = parser.ParseExpression(scanner, new ArrayList());

                        // Make sure there wasn't anything left. 
                        if (grammar != null && grammar.Span.Finish.Index < expressionstring.Trim().Length)
                        {
                            // When the parsed span ends before the end of the string, the
                            // unconsumed trailing text produces a Variant constant with a null
                            // value instead of a tree for the prefix. Its error span covers
                            // columns 1 to the string's length.
                            ConstantExpressionInfo expression = new ConstantExpressionInfo(expressionstring, null, ExpressionResultType.Variant, true);
                            expression.SetErrorInfo("Error parsing expression: Unable to parse entire string.",
                                                        new Span(new Location(1, 1, 1), new Location(1, 1, expressionstring.Length)));
                            return expression;
                        }

                        // A null grammar is passed on as well; GenerateExpressionInfo turns it
                        // into a syntax-error constant.
                        return GenerateExpressionInfo(grammar, expressionstring);
                    }
                }
                catch (OverflowException err)
                {
                    // An overflow during scanning, parsing or tree building becomes a constant
                    // recognized from the whole cleaned text, with the overflow message attached.
                    // The caller gets a node carrying the error instead of an exception.
                    ConstantExpressionInfo expression = ConstantExpressionInfo.Recognize(expressionstring, true);
                    expression.SetErrorInfo("Error parsing expression: " + err.Message,
                        new Span(new Location(1, 1, 1), new Location(1, 1, expressionstring.Length)));

                    return expression;
                }
            }
            else
            {
                // Non-expression text is typed by the requested sub type. String, and any sub type
                // not listed, fall to the default branch.
                switch (subType)
                {
                    case ExpressionResultType.Boolean:
                    case ExpressionResultType.Integer:
                    case ExpressionResultType.Variant:
                        // Boolean, Integer and Variant requests all let
                        // ConstantExpressionInfo.Recognize infer the type from the text. A Variant
                        // request accepts whatever type it finds.
                        ConstantExpressionInfo expression = ConstantExpressionInfo.Recognize(expressionstring, false);
                        // For a Boolean or Integer request, a mismatch keeps the recognized
                        // constant and records an error naming both types. For example, requesting
                        // Integer for text that Recognize types as String yields a String constant
                        // whose Validate reports that the sub type Integer does not match String.
                        if (subType != ExpressionResultType.Variant && expression.ResultType != subType)
                        {
                            expression = ConstantExpressionInfo.Recognize(expressionstring, false);
                            expression.SetErrorInfo("Error parsing expression: sub type of " + subType + " does not match actual result type of "
                                + expression.ResultType + ".",
                                                    new Span(new Location(1, 1, 1), new Location(1, 1, expressionstring.Length)));
                            return expression;
                        }
                        else
                            return expression;
                    case ExpressionResultType.Float:
                        // The emptiness test uses the untrimmed original, so only a truly empty
                        // string gives EmptyString here. Blank text reaches TryParse, fails, and
                        // becomes a String constant.
                        if (string.IsNullOrEmpty(expressionString))
                            return EmptyString;
                        float resultFloat;
                        // Commas are rewritten to the invariant decimal separator before an
                        // invariant-culture parse. So "3,5" yields 3.5 and "1,000" yields 1.0, not
                        // one thousand. Text that still fails becomes a String constant with no
                        // error recorded.
                        if (float.TryParse(expressionString.Replace(",", CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator), NumberStyles.Float, CultureInfo.InvariantCulture, out resultFloat))
                            return new ConstantExpressionInfo(expressionString, resultFloat, ExpressionResultType.Float, false);
                        else
                            return new ConstantExpressionInfo(expressionString, expressionString, ExpressionResultType.String, false);
                    case ExpressionResultType.DateTime:
                        if (string.IsNullOrEmpty(expressionString))
                            return EmptyString;
                        DateTime resultDateTime;
                        // DateTime.TryParse here uses the current culture, so the same text can
                        // parse on one machine and become a String constant on another. No error
                        // is recorded on failure.
                        if (DateTime.TryParse(expressionString, out resultDateTime))
                            return new ConstantExpressionInfo(expressionString, resultDateTime, ExpressionResultType.DateTime, false);
                        else
                            return new ConstantExpressionInfo(expressionString, expressionString, ExpressionResultType.String, false);
                    default:
                        if (string.IsNullOrEmpty(expressionString))
                            return EmptyString;
                        // Ordinal, case-sensitive comparison. A match returns the shared
                        // InheritString instance instead of a new constant.
                        if (expressionString.Equals(InheritedValue)) //It means Inherit
                            return InheritString;
                        else
                            return new ConstantExpressionInfo(expressionString, expressionString, ExpressionResultType.String, false);
                }
            }
		}

        /// <summary>
        /// Returns the expression string.
        /// </summary>
        /// <param name="expression">This is the expression object to obtain the string for.</param>
        public static implicit operator string(ExpressionInfo expression)
		{
			// A null reference converts to an empty string rather than throwing. Anything else
			// goes through ToString, including the '=' prefix for expressions.
			return expression==null? string.Empty : expression.ToString();
		}

        /// <summary>
        /// Returns a new ExpressionInfo that is generated from an expression string.
        /// </summary>
        /// <param name="expressionString">This is the original expression string.</param>
        /// <returns>The ExpressionInfo object that represents the original expression string. </returns>
        public static implicit operator ExpressionInfo(string expressionString)
		{
			// Because this conversion is implicit, assigning a string literal to an ExpressionInfo
			// variable parses it. "=Fields!A" becomes a parsed expression, while "Fields!A"
			// becomes a string constant.
			return ExpressionInfo.FromString(expressionString);
		}

        /// <summary>
        /// Gets whether this expression is a constant (i.e, does not contain variables).
        /// </summary>
        public virtual bool IsConstant
		{
			get
			{
				return false;
			}
		}

        /// <summary>
        /// Gets whether this expression is dynamic (i.e, may be evaluated at runtime against a value context).
        /// </summary>
		public virtual bool IsExpression
		{
			get
			{
				// The base default is true, which makes ToString add '=' and makes Equals,
				// GetHashCode and CompareTo treat the node as an expression. A derived type
				// returning false is never equal to an expression with the same text.
				return true;
			}
		}

        /// <summary>
        /// Returns an ExpressionInfo object which can represents the interpreted parseTree.
        /// </summary>
        /// <param name="expression">User input expression</param>
        /// <param name="originalExpression">The unedited original string from the User</param>
        /// <exception cref="InvalidOperationException">Given expression is invalid.</exception>
        /// <returns>The am ExpressionInfo object which is the interpretation of paseTree</returns>
        internal static ExpressionInfo GenerateExpressionInfo(ParserExpression expression, string originalExpression )
        {
            // Entry point of the recursive tree walk. Each builder below calls back into this
            // method for its child nodes with the same originalExpression, so every span is sliced
            // from one string. The null and IsBad checks come first so malformed nodes never reach
            // the type tests; the resulting error constants hold the whole original text and a
            // null value.
            if (expression == null) // This probably happen, if there is a syntax error 
            {
                ConstantExpressionInfo expressionInfo = new ConstantExpressionInfo(originalExpression, null, ExpressionResultType.Variant, true);
                expressionInfo.SetErrorInfo("Syntax Error In Expression.",
                                            Span.Empty);
                return expressionInfo;
            }

			if (expression.IsBad)
			{		
				ConstantExpressionInfo expressionInfo = new ConstantExpressionInfo(originalExpression, null, ExpressionResultType.Variant, true);
				expressionInfo.SetErrorInfo("Syntax Error In Expression.",
                                            expression.Span);
				return expressionInfo;
			}

            // The type tests form a fixed-order dispatch. A new parser node class must be added
            // here, or it reaches the final throw unless its Type is Bad.
            if (expression is SimpleNameExpression)
                return CreateExpressionInfoFromSimpleName(expression, originalExpression);

            if (expression is LiteralExpression)
                return CreateExpressionInfoFromLiteral(expression, originalExpression);

            if (expression is BinaryOperatorExpression)
                return CreateExpressionInfoFromBinaryOperator((BinaryOperatorExpression)expression, originalExpression);

            if (expression is UnaryOperatorExpression)
                return CreateExpressionInfoFromUnaryOperator(expression, originalExpression);

            // Parentheses create no node of their own: the inner operand is built directly, so its
            // text is sliced without the brackets. An enclosing operator's text, cut from its own
            // outer span, keeps them.
            if (expression is ParentheticalExpression)
                return GenerateExpressionInfo(((ParentheticalExpression)expression).Operand, originalExpression);

            if (expression is QualifiedExpression)
                return CreateExpressionInfoFromQualified(expression, originalExpression);

            if (expression is DictionaryLookupExpression)
                return CreateExpressionInfoFromDictionaryLookup(expression, originalExpression);

			if (expression is CallOrIndexExpression)
                return CreateExpressionInfoFromCallOrIndex(expression, originalExpression);

            // Nothing maps to a NothingExpressionInfo, and the original text is not used.
            if (expression is NothingExpression)
                return NothingExpressionInfo.Create();

            if (expression is IntrinsicCastExpression)
                return CreateExpressionInfoFromIntrinsicCastExpression(expression, originalExpression);

            if (expression is NewExpression)
                return CreateExpressionInfoFromNew(expression, originalExpression);

            if (expression is TypeReferenceExpression)
                return CreateExpressionInfoFromTypeReference(expression, originalExpression);

            if (expression is InstanceExpression)
                return CreateExpressionInfoFromInstanceReference(expression, originalExpression);

            // Nodes of an unhandled class that are marked Bad still become error constants.
            // Anything else raises InvalidOperationException, which Parse does not catch.
            if (expression.Type == ExpressionType.Bad)
            {		
                ConstantExpressionInfo expressionInfo = new ConstantExpressionInfo(originalExpression, null, ExpressionResultType.Variant, true);
                expressionInfo.SetErrorInfo("Syntax Error In Expression.",
                                            expression.Span);
                return expressionInfo;
            }

			else
				throw new InvalidOperationException(string.Format("Invalid expression: '{0}'.", expression));
        }
   

        ///<summary>
        /// Create an ExpressionInfo representing access to an global collection object.
        /// </summary>
        private static ExpressionInfo CreateGlobalReferenceExpressionInfo(
            string collectionName,
            ExpressionInfo objectName,
            string expressionString,
            ExpressionResultType resultType)
        {
            // The comparison is case-insensitive, so "fields" and "FIELDS" also produce a
            // FieldReferenceExpression. That node carries the object-name node and the whole
            // reference text.
            if (string.Compare(collectionName, "Fields", StringComparison.InvariantCultureIgnoreCase) == 0)
                return new FieldReferenceExpression(expressionString,
                                                objectName,
                                                resultType);
			else
				return new FunctionExpressionInfo(expressionString, resultType, ExpressionInfo.EmptyString, (string)objectName, null);
        }

        /// <summary>
        /// To convert Argument Collection to ExpressionInfo Array
        /// </summary>
        /// <param name="arguments">The Argument Collection Passed by parser in abstract syntax tree</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>An array of ExpressionInfo objects.</returns>
        internal static ExpressionInfo[] CreateExpressionInfoArguments(ArgumentCollection arguments, string originalExpression)
        {
            // Arguments are converted one by one in order, so array positions match the call's
            // argument positions.
            int count = arguments.Count;
            ExpressionInfo[] expressionArguments = new ExpressionInfo[count];

            for (int i = 0; i < count; i++)
            {
                // A null slot becomes a NothingExpressionInfo, so positions are kept and the array
                // holds no null entry.
                if (arguments[i] == null)
                    expressionArguments[i] = NothingExpressionInfo.Create();
                else
                    expressionArguments[i] = GenerateExpressionInfo(arguments[i].Expression, originalExpression);
            }
            return expressionArguments;
        }
        /// <summary>
        /// to obtain ExpressionInfo type from Simple name.
        /// </summary>
        /// <param name="expression">Abstract syntax tree</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>An IdentifierExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromSimpleName(ParserExpression expression, string originalExpression)
        {
            // Span columns are 1-based and Finish is used as one past the last character:
            // Substring starts at Start.Column - 1 and takes Finish.Column - Start.Column
            // characters. In "a + bc", a name spanning columns 5 to 7 gives Substring(4, 2), which
            // is "bc". Every builder below repeats this slicing; it reads only columns, which
            // works because Parse has removed all line breaks.
            string operand = originalExpression.Substring(Convert.ToInt32(expression.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            SimpleNameExpression name = expression as SimpleNameExpression;
            // Bare names are always typed Variant here. This is why the operator rules mostly
            // produce Variant when a name is involved.
            return new IdentifierExpressionInfo(
                                operand, ExpressionResultType.Variant, name.Name.Name);
        }
        
        /// <summary>
        /// To obtain ExpressionInfo type from TypeReference.
        /// </summary>
        /// <param name="expression">Abstract syntax tree</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>An IdentifierExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromTypeReference(ParserExpression expression, string originalExpression)
        {
            string operand = originalExpression.Substring(Convert.ToInt32(expression.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            TypeReferenceExpression name = expression as TypeReferenceExpression;
            IntrinsicTypeName intrinsicTypeName = name.TypeName as IntrinsicTypeName;
            // The identifier is named by the IntrinsicType enum member name, such as "Integer",
            // rather than by the text the user typed.
            return new IdentifierExpressionInfo(
                                operand, ExpressionResultType.Variant, Enum.GetName(typeof(IntrinsicType), intrinsicTypeName.IntrinsicType));
        }

        /// <summary>
        /// To obtain ExpressionInfo object type from Instance Type.
        /// </summary>
        /// <param name="expression">Abstract syntax tree</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>An IdentifierExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromInstanceReference(ParserExpression expression, string originalExpression)
        {
            string operand = originalExpression.Substring(Convert.ToInt32(expression.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            InstanceExpression name = expression as InstanceExpression;

            // Only the Me instance becomes an identifier called "Me"; any other instance kind
            // yields the shared EmptyString.
            if (name.InstanceType== InstanceType.Me)
                return new IdentifierExpressionInfo(
                                operand, ExpressionResultType.Variant, "Me");
            else
                return ExpressionInfo.EmptyString;
        }

        /// <summary>
        /// To obtain ExpressionInfo type from parsed information in abstract syntax tree.
        /// </summary>
        /// <param name="expression">Abstract syntax tree</param>.
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>An IntrinsicCastExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromIntrinsicCastExpression(ParserExpression expression, string originalExpression)
        {
            string operand = originalExpression.Substring(Convert.ToInt32(expression.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            IntrinsicCastExpression expr = expression as IntrinsicCastExpression;
            // The cast's static result type comes from ConvertIntrinsicType, while the operand is
            // built recursively and keeps its own type. The intrinsic type itself is also passed
            // on, so the exact cast target survives the coarser mapping.
            ExpressionResultType resultType = ConvertIntrinsicType(expr.IntrinsicType);
            return new IntrinsicCastExpressionInfo(
                operand, GenerateExpressionInfo(expr.Operand, originalExpression), resultType, expr.IntrinsicType);
        }

        private static ExpressionResultType ConvertIntrinsicType(IntrinsicType intrinsicType)
        {
            // Starts at Variant, so any intrinsic type without a case below stays Variant.
            ExpressionResultType resultType = ExpressionResultType.Variant;
            switch (intrinsicType)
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
                // Byte, Char and String all map to String. Short, Integer and Long collapse to
                // Integer, and Decimal, Single and Double to Float, so width distinctions are lost
                // in ResultType.
                case IntrinsicType.Byte:
                case IntrinsicType.Char:
                case IntrinsicType.String:
                    resultType = ExpressionResultType.String;
                    break;
            }
            return resultType;
        }
        /// <summary>
        /// To obtain ExpressionInfo type from parsed literals.
        /// </summary>
        /// <param name="expression">Abstract syntax tree</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>A ConstantExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromLiteral(ParserExpression expression, string originalExpression)
        {
            string operand = originalExpression.Substring(Convert.ToInt32(expression.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            // Integer and floating-point literals are typed by ConstantExpressionInfo.Recognize
            // from their source text. String, character, decimal, boolean and date literals use
            // the value the parser already produced, with a fixed type; character literals count
            // as String. A literal class not listed here yields EmptyString.
            if (expression is IntegerLiteralExpression)
                return ConstantExpressionInfo.Recognize(operand, true);
            if (expression is StringLiteralExpression)
                return new ConstantExpressionInfo(
                                    operand, ((StringLiteralExpression)expression).Literal, ExpressionResultType.String, true);

            if (expression is CharacterLiteralExpression)
                return new ConstantExpressionInfo(
                    operand, ((CharacterLiteralExpression)expression).Literal, ExpressionResultType.String, true);

            if (expression is FloatingPointLiteralExpression)
                return ConstantExpressionInfo.Recognize(operand, true);
            if (expression is DecimalLiteralExpression)
                return new ConstantExpressionInfo(
                    operand, ((DecimalLiteralExpression)expression).Literal, ExpressionResultType.Float, true);

            if (expression is BooleanLiteralExpression)
                return new ConstantExpressionInfo(
                                    operand, ((BooleanLiteralExpression)expression).Literal, ExpressionResultType.Boolean, true);
            if (expression is DateLiteralExpression)
                return new ConstantExpressionInfo(
                                    operand, ((DateLiteralExpression)expression).Literal, ExpressionResultType.DateTime, true);

            return ExpressionInfo.EmptyString;
        }
        /// <summary>
        /// To obtain ExpressionInfo type from unary operators.
        /// </summary>
        /// <param name="expressionString">Expression in Abstract syntax tree.</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>A CompoundExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromUnaryOperator(ParserExpression expressionString, string originalExpression)
        {
            // The sliced text includes the operator, since the span covers the whole unary node.
            // Only a right side exists, so ExpressionResultType.Binary is passed as a placeholder
            // left type; the unary cases of DetermineResultType decide from the right type.
            string operand = originalExpression.Substring(Convert.ToInt32(expressionString.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(expressionString.Span.Finish.Column - expressionString.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            UnaryOperatorExpression expression = expressionString as UnaryOperatorExpression;
            ExpressionInfo rightExpressionInfo = GenerateExpressionInfo(expression.Operand, originalExpression);

            // Starts empty rather than null and is tested with IsNullOrEmpty. The unary cases of
            // DetermineResultType assign it only on failure.
            string message = string.Empty;
            bool leftOperandInError = false;

            // For an invalid operand, such as Negate applied to a DateTime, the message is set and
            // the returned type comes from the fallback at the end of DetermineResultType. That
            // gives String here, because the placeholder left type is not Variant.
            ExpressionResultType resultType = DetermineResultType(ExpressionResultType.Binary, rightExpressionInfo.ResultType, expression.Operator, ref message, ref leftOperandInError);

            // The message is stored on the operand node with the operand's span, then copied up
            // below, so both the operand and the unary node report it.
            if (!string.IsNullOrEmpty(message))
                rightExpressionInfo.SetErrorInfo(message, expression.Operand.Span);

            // Left is null for a unary compound. The node is built with the computed type even
            // when an error was recorded.
            var expressionInfo = new CompoundExpressionInfo(operand, resultType, null, rightExpressionInfo, expression.Operator);

            // The copy happens after the operand's own error was added, so the unary node also
            // carries any errors from deeper inside the operand.
            if (!rightExpressionInfo.IsValid)
                expressionInfo.AddErrors(rightExpressionInfo._errors);

            return expressionInfo;
        }

        /// <summary>
        /// To obtain ExpressionInfo type from binary operators
        /// </summary>
        /// <param name="expression">BinaryOperatorExpression in Abstract syntax tree.</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>A CompoundExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromBinaryOperator(BinaryOperatorExpression expression, string originalExpression)
        {
            string operand = originalExpression.Substring(Convert.ToInt32(expression.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(expression.Span.Finish.Column - expression.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();
            string message = null;
            // Starts true, so operator cases that set a message without assigning this flag attach
            // the message to the left operand. These are the table-driven operators and a bad
            // right side in Is.
            bool leftOperandInError = true;

            // Both operands are built, left then right, before any type check, so errors on either
            // side are collected even when the other is bad.
            ExpressionInfo leftExpressionInfo = GenerateExpressionInfo(expression.LeftOperand, originalExpression);
            ExpressionInfo rightExpressionInfo = GenerateExpressionInfo(expression.RightOperand, originalExpression);

            bool operandError = false;
            var span = expression.Span;
            // This provisional Variant node only collects errors for the failure returns. A
            // successful build discards it and returns a new node with the inferred type.
            var expressionInfo = new CompoundExpressionInfo(operand, ExpressionResultType.Variant, leftExpressionInfo, rightExpressionInfo, expression.Operator);

            //To check if any error exists in right or left operand.
            if (leftExpressionInfo != null)
            {
                // The left operand's errors are copied up, but checking continues so the right
                // side's errors are collected as well.
                if (!leftExpressionInfo.IsValid)
                {
                    operandError = true;
                    expressionInfo.AddErrors(leftExpressionInfo._errors);
                }
            }
            else
            {
                // A null operand node is reported on the whole binary span.
                operandError = true;
                expressionInfo.SetErrorInfo("Expression Expected", span);
            }
            if (rightExpressionInfo != null)
            {
                if (!rightExpressionInfo.IsValid)
                {
                    operandError = true;
                    expressionInfo.AddErrors(rightExpressionInfo._errors);
                }
            }
            else
            {
                operandError = true;
                expressionInfo.SetErrorInfo("Expression Expected", span);
            }

            // Type inference is skipped once any operand is in error, so a bad operand does not
            // also produce an operator-type message. The node keeps its provisional Variant type.
            if (operandError)
                return expressionInfo;

            // Worked case under the relational rules: Integer = Float gives Boolean with no
            // message. DateTime = Integer gives Error; the message goes on the left operand node
            // and on the provisional node, and the provisional node is returned.
            ExpressionResultType resultType=DetermineResultType(leftExpressionInfo.ResultType, rightExpressionInfo.ResultType, expression.Operator, ref message, ref leftOperandInError);
            if (message != null)
            {
                if (leftOperandInError)
                    leftExpressionInfo.SetErrorInfo(message, expression.LeftOperand.Span);
                else
                    rightExpressionInfo.SetErrorInfo(message, expression.RightOperand.Span);

                // The compound node also gets the message, with the whole binary span, so Validate
                // on the returned node reports it.
                expressionInfo.SetErrorInfo(message, span);
                return expressionInfo;
            }

            // Success path: a fresh node with the inferred type is built from operands that carry
            // no errors.
            return new CompoundExpressionInfo(operand, resultType, leftExpressionInfo, rightExpressionInfo, expression.Operator);
        }
        /// <summary>
        /// To obtain ExpressionInfo type from parsed qualified expressions
        /// </summary>
        /// <param name="expression">Expression in Abstract syntax tree.</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>An IdentifierExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromQualified(ParserExpression expression, string originalExpression)
        {
            // A qualifier that is a bare name equal to Fields in any case, as in "Fields.Amount",
            // becomes a field reference. Its name node is recognized from the member name as a
            // plain constant, not parsed as an expression.
            QualifiedExpression exp = (QualifiedExpression)expression;
            string operand = originalExpression.Substring(Convert.ToInt32(exp.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(exp.Span.Finish.Column - exp.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            // Special case for the Fields collection
            if (exp.Qualifier is SimpleNameExpression)
            {
                string walkPartName = ((SimpleNameExpression)exp.Qualifier).Name.Name;
                if (ValidCollectionName(walkPartName))
                    return CreateGlobalReferenceExpressionInfo(
                                walkPartName,
                                ConstantExpressionInfo.Recognize(exp.Name.Name, false),
                                operand,
                                ExpressionResultType.Variant);
            }
            // Any other qualifier is built recursively. When the parser nests "a.b.c" as (a.b).c,
            // this yields an identifier for c whose qualifier is the identifier for b over the
            // bare name a, each holding its own slice of the text.
            return new IdentifierExpressionInfo(operand, ExpressionResultType.Variant,
                                    GenerateExpressionInfo(exp.Qualifier, originalExpression), exp.Name.Name);
        }

        /// <summary>
        /// To obtain ExpressionInfo type from parsed dictionary queries.
        /// </summary>
        /// <param name="expression">Expression in Abstract syntax tree.</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>A FunctionExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromDictionaryLookup(ParserExpression expression, string originalExpression)
        {
            DictionaryLookupExpression exp = (DictionaryLookupExpression)expression;
            string operand = originalExpression.Substring(Convert.ToInt32(exp.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(exp.Span.Finish.Column - exp.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            ExpressionInfo expressionInfo;

            if (exp.Qualifier is SimpleNameExpression)
            {
                // this is a field, parameter, or datasource name

                string walkPartName = ((SimpleNameExpression)exp.Qualifier).Name.Name;

                // Special case for the Fields collection:
                //根据集合名称，生成一个Field引用或是返回一个FunctionExpressionInfo
                //比如 Fields!Col1
                //Fields是集合名称，生成一个Field引用
                if (ValidCollectionName(walkPartName))
                    return CreateGlobalReferenceExpressionInfo(
                                walkPartName,
                                ConstantExpressionInfo.Recognize(exp.Name.Name, false),
                                operand,
                                ExpressionResultType.Variant);
            }

            // For any other qualifier, such as "Params!P1", the qualifier becomes the function's
            // object, the method name is empty, and the single argument is Parse of the member
            // name. Parse without '=' makes that a String constant, except that a member named
            // exactly "Inherit" becomes the shared InheritString.
            expressionInfo = GenerateExpressionInfo(exp.Qualifier, originalExpression);

            return new FunctionExpressionInfo(operand, ExpressionResultType.Variant,
                                                expressionInfo, "", new ExpressionInfo[] { Parse(exp.Name.Name) });

        }
        
        /// <summary>
        /// To obtain ExpressionInfo type from parsed New expressions.
        /// </summary>
        /// <param name="expression">Expression in Abstract syntax tree.</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>A NewExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromNew(ParserExpression expression, string originalExpression)
        {
            NewExpression exp = (NewExpression)expression;
            string operand = originalExpression.Substring(Convert.ToInt32(exp.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(exp.Span.Finish.Column - exp.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            // Stays null when the target is neither a named nor an intrinsic type name.
            string targetName = null;
            ExpressionResultType resultType = ExpressionResultType.Variant;

            
            if (exp.Target is NamedTypeName)
            {
                Parser.Name name = ((NamedTypeName)exp.Target).Name;
                if (name is QualifiedName)
                {
                    // Walks a qualified name from its rightmost part inward, prepending each part
                    // with a dot. For "System.Text.StringBuilder" the loop yields "StringBuilder",
                    // then "Text.StringBuilder", and the remaining simple name adds "System." at
                    // the front.
                    for (; name is QualifiedName; name = ((QualifiedName)name).Qualifier)
                    {
                        if (!string.IsNullOrEmpty(targetName))
                            targetName = "." + targetName;
                        targetName = ((QualifiedName)name).Name.Name + targetName;
                    }
                    if (name is SimpleName)
                    {
                        if (!string.IsNullOrEmpty(targetName))
                            targetName = "." + targetName;
                        targetName = ((SimpleName)name).Name + targetName;
                    }
                }
                else if (name is SimpleName)
                    targetName = ((SimpleName)name).Name;
            }
            else if (exp.Target is IntrinsicTypeName)
            {
                // Intrinsic targets use the enum member name and also fix the result type through
                // ConvertIntrinsicType. Named types keep Variant.
                targetName = Enum.GetName(typeof(IntrinsicType), ((IntrinsicTypeName)exp.Target).IntrinsicType);
                resultType = ConvertIntrinsicType(((IntrinsicTypeName)exp.Target).IntrinsicType);
            }
            ExpressionInfo[] arguments;

            // A New without an argument list gets an empty array, so NewExpressionInfo never
            // receives null. Each listed argument is built recursively in order.
            if (exp.Arguments != null)
            {
                int count = exp.Arguments.Count;
                arguments = new ExpressionInfo[count];
                for (int i = 0; i < count; i++)
                    arguments[i] = GenerateExpressionInfo(exp.Arguments[i].Expression, originalExpression);
            }
            else
                arguments = new ExpressionInfo[0];

            return new NewExpressionInfo(operand, resultType, targetName, arguments);
        }
        /// <summary>
        /// To obtain ExpressionInfo type from Call or Index expression.
        /// </summary>
        /// <param name="expression">Expression in Abstract syntax tree</param>
        /// <param name="originalExpression">The original input expression string by user.</param>
        /// <returns>A FunctionExpressionInfo object.</returns>
        private static ExpressionInfo CreateExpressionInfoFromCallOrIndex(ParserExpression expression, string originalExpression)
        {
            CallOrIndexExpression exp = (CallOrIndexExpression)expression;
            string operand = originalExpression.Substring(Convert.ToInt32(exp.Span.Start.Column, CultureInfo.InvariantCulture) - 1,
                Convert.ToInt32(exp.Span.Finish.Column - exp.Span.Start.Column, CultureInfo.InvariantCulture)).Trim();

            string methodName = null;
            string parameterName = null; // = null if method call; = collection name if index
            string argValidationMessage = null;
            // The Fields shape checks below fill this message and span. They are tested only after
            // the target-specific branches have run, so those branches can still set methodName
            // and objectInfo first. For a target that is not a name, a qualified name or a
            // dictionary lookup, methodName and objectInfo both stay null.
            Span argValidationSpan = new Span();
            ExpressionInfo objectInfo = null;

            if (exp.TargetExpression is SimpleNameExpression)
            {
                //将Index调用做为方法调用调用
                //EX：Fields("Col1").Value
                parameterName = ((SimpleNameExpression)exp.TargetExpression).Name.Name;
                if (ValidCollectionName(parameterName))
                {
                    // With exactly one argument, "Fields("Col1")" becomes a field reference keyed
                    // by that argument node, which may itself be any expression. Zero or several
                    // arguments record a message covering the whole argument list.
                    if (exp.Arguments.Count == 1) //access to one Index of a collection(such as Fields)
                    {
                        ExpressionInfo argument = GenerateExpressionInfo(exp.Arguments[0].Expression, originalExpression);
                        return CreateGlobalReferenceExpressionInfo(parameterName, argument, operand,
                                                                    ExpressionResultType.Variant);
                    }
                    else
                    {
                        argValidationMessage = "Invalid number of ObjectName arguments - must be 1.";
                        argValidationSpan = exp.Arguments.Span;
                    }
                }
                // methodName is set here in both outcomes; after a bad Fields argument count, the
                // error return below takes precedence.
                methodName = ((SimpleNameExpression)exp.TargetExpression).Name.Name;
            }
            else if (exp.TargetExpression is QualifiedExpression) // Property reference (e.g., 'Fields.Item("name")')
            {
                QualifiedExpression qualifiedExpression = (QualifiedExpression)exp.TargetExpression;
                // Only a bare-name qualifier is checked for Fields. A deeper target such as
                // a.b.Item(1) goes straight to the generic call path.
                if (qualifiedExpression.Qualifier is SimpleNameExpression)
                {
                    parameterName = ((SimpleNameExpression)qualifiedExpression.Qualifier).Name.Name;
                    if (ValidCollectionName(parameterName)) // Indexed by property or method (e.g., 'Fields.Item("name")')
                    {
                        if (string.Compare(qualifiedExpression.Name.Name, "Item", StringComparison.InvariantCultureIgnoreCase) != 0)
                        {
                            argValidationMessage = "Property should be 'Item'";
                            argValidationSpan = qualifiedExpression.Name.Span;
                        }
                        if (exp.Arguments.Count == 1)
                        {
                            ExpressionInfo argument = GenerateExpressionInfo(exp.Arguments[0].Expression, originalExpression);
                            return CreateGlobalReferenceExpressionInfo(parameterName, argument, operand,
                                                                        ExpressionResultType.Variant);
                        }
                        else
                        {
                            argValidationMessage = "Invalid number of Property arguments - must be 1.";
                            argValidationSpan = exp.Arguments.Span;
                        }
                    }
                }
                // For other qualified targets, such as "obj.Method(x)", the member name becomes
                // the method and the qualifier is built recursively as the object.
                methodName = qualifiedExpression.Name.Name;
                objectInfo = GenerateExpressionInfo(qualifiedExpression.Qualifier, originalExpression);
            }
            else if (exp.TargetExpression is DictionaryLookupExpression) //last processing occasion;
                // CallOrIndex expression target is a dictionary lookup.
                objectInfo = GenerateExpressionInfo(exp.TargetExpression, originalExpression);
            // Errors from the Fields checks replace the whole call with a constant recognized from
            // its text. It carries the message and the span of the offending argument list or
            // member name, and the arguments themselves are never built.
            if (argValidationMessage != null)
            {
                ConstantExpressionInfo expressionInfo = ConstantExpressionInfo.Recognize(operand, true);
                expressionInfo.SetErrorInfo(argValidationMessage, argValidationSpan);
                return expressionInfo;
            }

            // Process "index" and "standard function call" expression. 
            FunctionExpressionInfo fxpInfo = new FunctionExpressionInfo(operand,
                                                                        ExpressionResultType.Variant,
                                                                        objectInfo,
                                                                            methodName,
                                                                            CreateExpressionInfoArguments(exp.Arguments, originalExpression));

            // Each argument's validation errors are re-recorded on the function node through
            // SetErrorInfo. So each is traced again, and Validate on the call reports them in
            // argument order.
            foreach (ValidationResults.ErrorInformation errorInfo in fxpInfo.Arguments
               .Select((argument) => argument.Validate())
               .Where((result) => !result.IsValid)
               .SelectMany((result) => result.ErrorDetails))
            {
                fxpInfo.SetErrorInfo(errorInfo.ErrorMessage, errorInfo.ErrorSpan);
            }
            return fxpInfo;
        }

        /// <summary>
        /// To detemine the result type from the left and right expression result type and the operator
        /// </summary>
        /// <param name="leftResult">ExpressionResultType of left expression</param>
        /// <param name="rightResult">ExpressionResultType of right expression</param>
        /// <param name="operatorType">Operator in binary operator expression</param>
        /// <param name="message">The error message, if any</param>
        /// <param name="leftOperandInError">Whether the error lies in the left operand</param>
        /// <returns>An ExpressionResultType object.</returns>
        internal static ExpressionResultType DetermineResultType(ExpressionResultType leftResult, ExpressionResultType rightResult,
            OperatorType operatorType, ref string message, ref bool leftOperandInError)
        {
            // Returns the inferred type and reports problems through the ref parameters instead of
            // exceptions. Callers treat a set message as failure whatever type comes back.
            // leftOperandInError is assigned only by some cases, so in the others its incoming
            // value decides which operand is blamed.
            switch (operatorType)
            {
                // Unary
                case OperatorType.UnaryPlus:
                case OperatorType.Negate:
                    // Unary plus and negation keep Integer or Float, turn Boolean into Integer,
                    // and give Variant for String or Variant. Any other operand type sets a
                    // message and breaks out to the fallback at the end of the method.
                    if (rightResult == ExpressionResultType.Integer ||
                        rightResult == ExpressionResultType.Float)
                        return rightResult;
                    else if (rightResult == ExpressionResultType.Boolean)
                        return ExpressionResultType.Integer;
                    else if (rightResult == ExpressionResultType.String || rightResult == ExpressionResultType.Variant)
                        return ExpressionResultType.Variant;
                    message = "Operand must be of type integer or float";
                    leftOperandInError = false;
                    break;
                // Binary String / Numeric
                case OperatorType.Plus:
                    // The table decides both the type and the failure: an Error cell adds a
                    // message naming both operand types, and the Error type is still returned.
                    ExpressionResultType result = PlusExpressionResults[(int)leftResult][(int)rightResult];
                    if (result == ExpressionResultType.Error)
                        message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
                    return result;
                // Binary Numeric
                case OperatorType.Minus:
                case OperatorType.Multiply:
                case OperatorType.Modulus:
                    ExpressionResultType result3 = ArithExpressionResults[(int)leftResult][(int)rightResult];
                    if (result3 == ExpressionResultType.Error)
                        message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
                    return result3;

                case OperatorType.Divide:
                case OperatorType.Power:
                    ExpressionResultType result4 = DivPowExpressionResults[(int)leftResult][(int)rightResult];
                    if (result4 == ExpressionResultType.Error)
                        message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
                    return result4;

                case OperatorType.IntegralDivide:
                    ExpressionResultType result5 = DivIntExpressionResults[(int)leftResult][(int)rightResult];
                    if (result5 == ExpressionResultType.Error)
                        message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
                    return result5;

                // Relational Binary
                case OperatorType.Equals:
                case OperatorType.NotEquals:
                case OperatorType.LessThan:
                case OperatorType.LessThanEquals:
                case OperatorType.GreaterThan:
                case OperatorType.GreaterThanEquals:

                    // Variant on either side wins first, so Variant = DateTime is accepted.
                    // Identical types give Boolean, even two DateTime values. Mixed types fail
                    // only when one is DateTime; String mixed with another type gives Variant, and
                    // other mixes, such as Integer with Float or Boolean, give Boolean.
                    if (leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant)
                        return ExpressionResultType.Variant;
                    if (leftResult == rightResult)
                        return ExpressionResultType.Boolean;

                    if (leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime)
                    {
                        message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
                        leftOperandInError = true;
                        return ExpressionResultType.Error;
                    }
                    else if (leftResult == ExpressionResultType.String || rightResult == ExpressionResultType.String)
                        return ExpressionResultType.Variant;
                    else
                        return ExpressionResultType.Boolean;

                // Binary is/isnot. Source operands must both be reference types (CLR Standard, Section 7.9). 
                case OperatorType.Is:
                    // Is checks each side in turn and appends rather than assigns the message, so
                    // two bad operands produce both sentences in one message. Appending to a null
                    // message gives the text alone. Boolean is returned either way, so the caller
                    // relies on the message to detect failure.
                    switch (leftResult)
                    {
                        case ExpressionResultType.String:
                        case ExpressionResultType.Variant:
                        case ExpressionResultType.VariantArray:
                            // Left is a reference type--do nothing
                            break;
                        default:
                            message +=
                                string.Format(
                                    "'Is' requires operands that have reference types, but this operand has the value type '{0}'.",
                                    leftResult);
                            leftOperandInError = true;
                            break;
                    }

                    switch (rightResult)
                    {
                        case ExpressionResultType.String:
                        case ExpressionResultType.Variant:
                        case ExpressionResultType.VariantArray:
                            // Right is a reference type--do nothing
                            break;
                        default:
                            message +=
                                string.Format(
                                    "'Is' requires operands that have reference types, but this operand has the value type '{0}'.",
                                    rightResult);
                            break;
                    }

                    return ExpressionResultType.Boolean;

                case OperatorType.Like:
                    // Variant on either side gives Variant, and two Strings give Boolean.
                    // Otherwise the left operand is blamed unless it is already a String, so
                    // String Like Integer blames the right.
                    if (leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant)
                        return ExpressionResultType.Variant;
                    if (leftResult == ExpressionResultType.String && rightResult == ExpressionResultType.String)
                        return ExpressionResultType.Boolean;

                    //Not rightResult == ExpressionResultType.String || leftResult== ExpressionResultType.String
                    message = "Both arguments must be of type string";
                    leftOperandInError = leftResult != ExpressionResultType.String ? true : false;
                    return ExpressionResultType.Error;
                case OperatorType.Concatenate:
                    // Concatenation accepts any operand types, types the result String, and never
                    // sets a message.
                    return ExpressionResultType.String;
                // Unary logical
                case OperatorType.Not:
                    // Boolean stays Boolean, Integer and Float become Integer, and String and
                    // Variant become Variant. Other types set a message and drop through to the
                    // fallback below.
                    switch (rightResult)
                    {
                        case ExpressionResultType.Boolean:
                            return ExpressionResultType.Boolean;
                        case ExpressionResultType.Integer:
                        case ExpressionResultType.Float:
                            return ExpressionResultType.Integer;
                        case ExpressionResultType.String:
                        case ExpressionResultType.Variant:
                            return ExpressionResultType.Variant;
                        default:
                            message = "Operand type be either of type boolean or integer or float.";
                            leftOperandInError = false;
                            break;
                    }
                    break;
                // Binary logical
                case OperatorType.And:
                case OperatorType.Or:
                case OperatorType.Xor:
                    ExpressionResultType result6 = LogicalExpressionResults[(int)leftResult][(int)rightResult];
                    if (result6 == ExpressionResultType.Error)
                        message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
                    return result6;

                case OperatorType.AndAlso:
                case OperatorType.OrElse:
                    // The short-circuit operators follow the relational rules without the
                    // same-type shortcut. Variant wins, any DateTime fails with the left operand
                    // blamed, String gives Variant, and every other pair, including Integer with
                    // Integer, gives Boolean.
                    if (leftResult == ExpressionResultType.Variant || rightResult == ExpressionResultType.Variant)
                        return ExpressionResultType.Variant;

                    if (leftResult == ExpressionResultType.DateTime || rightResult == ExpressionResultType.DateTime)
                    {
                        message = "Operator is not valid for type " + leftResult.ToString() + " and " + rightResult.ToString();
                        leftOperandInError = true;
                        return ExpressionResultType.Error;
                    }
                    else if (leftResult == ExpressionResultType.String || rightResult == ExpressionResultType.String)
                        return ExpressionResultType.Variant;
                    else
                        return ExpressionResultType.Boolean;

                case OperatorType.ShiftLeft:
                case OperatorType.ShiftRight:

                    // isVariant is set when either side is String or Variant. The right side is
                    // checked first and the left second, so when both are invalid the left message
                    // overwrites the right one and the left operand is blamed. Integer << Boolean
                    // gives Integer, Integer << String gives Variant, and DateTime on either side
                    // gives Error.
                    bool isVariant = false;
                    switch (rightResult)
                    {
                        case ExpressionResultType.Integer:
                        case ExpressionResultType.Float:
                        case ExpressionResultType.Boolean:
                            break;
                        case ExpressionResultType.String:
                        case ExpressionResultType.Variant:
                            isVariant = true;
                            break;
                        default:
                            message = "Right argument must be an integer for a shift operator.";
                            leftOperandInError = false;
                            break;
                    }

                    switch (leftResult)
                    {
                        case ExpressionResultType.Integer:
                        case ExpressionResultType.Float:
                        case ExpressionResultType.Boolean:
                            break;
                        case ExpressionResultType.String:
                        case ExpressionResultType.Variant:
                            isVariant = true;
                            break;
                        default:
                            message = "Left argument must be an integer for a shift operator.";
                            leftOperandInError = true;
                            break;
                    }

                    if (message != null)
                        return ExpressionResultType.Error;
                    return isVariant ? ExpressionResultType.Variant : ExpressionResultType.Integer;
            }

            // Reached only when unary plus, negation or Not fails and breaks out of the switch, or
            // for an operator with no case. Variant on either side gives Variant; otherwise
            // String.
            if (leftResult == ExpressionResultType.Variant)
                return ExpressionResultType.Variant;
            if (rightResult ==ExpressionResultType.Variant)
                return ExpressionResultType.Variant;
            // return concat result by default
            return ExpressionResultType.String;
        }

        /// <summary>
        /// To check whether the collection name is 'Fields'.
        /// </summary>
        private static bool ValidCollectionName(string collectionName)
        {
            // Special case for the Fields collection
            if (string.Compare(collectionName, "Fields", StringComparison.InvariantCultureIgnoreCase) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Whether the ExpressionInfo is an empty string 
        /// </summary>
        public bool IsEmptyString
        {
            get
            {
                // The reference check is a fast path. The Equals fallback also counts any other
                // instance that Equals matches with EmptyString, which under the base rules means
                // the same IsExpression flag and identical text.
                if (ReferenceEquals(this, ExpressionInfo.EmptyString))
                {
                    return true;
                }
                else
                {
                    return this.Equals(ExpressionInfo.EmptyString);
                }
            }
        }

        /// <summary>
        /// default implementation of GetHashCode
        /// </summary>
        /// <returns>The hash code representing this object.</returns>
        public override int GetHashCode()
        {
            // Combines exactly the two inputs the base Equals compares, so objects it calls equal
            // hash alike. An override of Equals keeps this hash valid only if objects it calls
            // equal still share text and flag.
            return this.Expression.GetHashCode() ^ this.IsExpression.GetHashCode();
        }

        /// <summary>
        /// Gets whether the input is expression. 
        /// </summary>
        /// <param name="expression">Specifies the ExpressionInfo which should be examined.</param>
        /// <returns>True if expression equals to the ExpressionInfo. False if not.</returns>
        public override bool Equals(object expression)
        {
            // Arguments that are not ExpressionInfo, including null, become null through the
            // as-cast and so compare unequal. The call is dispatched to the virtual typed
            // overload.
            return Equals(expression as ExpressionInfo);
        }

        /// <summary>
        /// Gets whether the expression equals to the input ExpressionInfo.
        /// </summary>
        /// <param name="expression">Specifies the ExpressionInfo which should be examined..</param>
        /// <returns>True if the test is successful. False if not</returns>
        public virtual bool Equals(ExpressionInfo expression)
        {
            // Compares only the IsExpression flag and the exact ordinal text; result type, value,
            // child nodes and errors are ignored. An expression and a constant with the same text
            // therefore differ, while two nodes with the same text and flag are equal.
            if (expression != null)
            {
                if (this.IsExpression != expression.IsExpression)
                    return false;
                return string.CompareOrdinal(this.Expression, expression.Expression) == 0;
            }
            else
                return false;
        }

        private static bool EqualsImp(ExpressionInfo expression1, ExpressionInfo expression2)
        {
            // Null-safe helper for the operators. Two nulls are equal and one null is not;
            // otherwise the first argument's virtual Equals decides.
            if (expression1 != null)
                return expression1.Equals(expression2);
            if (expression2 != null)
                return false;
            return true;
        }

        /// <summary>
        /// Gets whether the expression coresponding to a variable equals to the input ExpressionInfo.
        /// </summary>
        /// <param name="expression1">Specifies the ExpressionInfo which should be examined..</param>
        /// <param name="expression2">Specifies the ExpressionInfo which should be examined..</param>
        /// <returns>True if the test is successful. False if not</returns>
        public static bool operator ==(ExpressionInfo expression1, ExpressionInfo expression2)
        {
            // The arguments are passed swapped, so a == b runs b.Equals(a); when only one side's
            // type overrides Equals, the right operand's type decides. Null checks such as x !=
            // null elsewhere in this class go through these operators and still work, because
            // EqualsImp handles null without calling Equals.
            return EqualsImp(expression2, expression1);
        }

        /// <summary>
        /// Gets whether the expression coresponding to a variable is not equals to the input ExpressionInfo.
        /// </summary>
        /// <param name="expression1">Specifies the ExpressionInfo which should be examined..</param>
        /// <param name="expression2">Specifies the ExpressionInfo which should be examined..</param>
        /// <returns>True if the test is successful. False if not</returns>
        public static bool operator !=(ExpressionInfo expression1, ExpressionInfo expression2)
        {
            return !EqualsImp(expression2, expression1);
        }

        /// <summary>
        /// Returned as per expected by IComparable interface
        /// </summary>
        /// <remarks>
        /// String expressions are compared like System.String.
        /// </remarks>
        public int CompareTo(object obj)
        {
            // Orders by the IsExpression flag first, false before true because Boolean.CompareTo
            // ranks false lower. It then uses the culture-sensitive String.CompareTo of the text,
            // unlike the ordinal test in Equals, so it can return 0 for objects Equals calls
            // different. Anything that is not an ExpressionInfo, including null, gets 1, so it
            // sorts before this object.
            if (obj is ExpressionInfo)
            {
                if (this.IsExpression != ((ExpressionInfo)obj).IsExpression)
                    return this.IsExpression.CompareTo(((ExpressionInfo)obj).IsExpression); 
                return this.Expression.CompareTo(((ExpressionInfo)obj).Expression);
            }
            else
                return 1;
        }

        #region ExpressionInfoConverter
        /// <summary>
        /// Attached through the TypeConverter attribute on the class, so component-model consumers
        /// such as property grids convert between ExpressionInfo and its text with these methods.
        /// </summary>
        internal class ExpressionInfoConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // Reports only string sources as convertible, without consulting the base class.
                return sourceType == typeof(string);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
              // A null value is parsed as an empty string, which yields EmptyString through
              // Parse's default branch. Other value types go to the base converter, which throws
              // NotSupportedException.
              if ((value == null) || (value is string))
              {
                return ExpressionInfo.FromString((string) value ?? "");
              }
              return base.ConvertFrom(context, culture, value);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                    return true;
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    ExpressionInfo expressionInfo = (ExpressionInfo)value;
                    // Null values and empty-string expressions both become an empty string instead
                    // of their ToString text, so a cleared property is written back as empty text.
                    if (expressionInfo != null && ! expressionInfo.IsEmptyString)
                        return expressionInfo.ToString();
                    return string.Empty;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
            
        }
        #endregion

        internal virtual string GenerateExpressionString()
        {
            // Returns the stored text without the '=' prefix that ToString adds; derived types may
            // override it to build text from their parts.
            return this.Expression;
        }
	}

}
