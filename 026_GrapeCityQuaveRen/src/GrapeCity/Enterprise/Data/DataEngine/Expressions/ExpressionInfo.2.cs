/*
 * Defines the expression-tree node types for function calls, identifiers, intrinsic casts,
 * constructor-style calls and the Nothing literal. It also defines a typed, event-raising list of
 * nodes and a container of validation errors. Each node can rebuild its source text through
 * GenerateExpressionString, which recursively asks its child nodes for their text; the function,
 * identifier and cast constructors call it when given empty text. Children exposes the sub-nodes
 * for traversal, and Equals/GetHashCode compare nodes by structure rather than by their stored
 * Expression text. ExpressionInfoCollection routes changes through CollectionBase hooks, so
 * listeners see ItemAdded and ItemRemoved for inserts, replacements, removals and clears.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

/// <summary>
/// Typed list of ExpressionInfo built on CollectionBase. Writes go through List, so OnValidate and
/// the completion hooks run. ToArray reads InnerList directly and raises no events.
/// </summary>
[System.Serializable]
public sealed class ExpressionInfoCollection : System.Collections.CollectionBase,
	IList<ExpressionInfo>
{
	public int Add(ExpressionInfo value)
	{
		return this.List.Add(value);
	}

	public bool Contains(ExpressionInfo item)
	{
		return List.Contains(item);
	}

	public void CopyTo(ExpressionInfo[] array, int arrayIndex)
	{
		List.CopyTo(array, arrayIndex);
	}

	/// <summary>
	/// Any exception from List.Remove, such as for an absent item or one rejected by OnValidate,
	/// becomes false. A true result therefore means the item was found and removed.
	/// </summary>
	public bool Remove(ExpressionInfo item)
	{
		try
		{
			List.Remove(item);
		}
		catch(System.Exception)
		{
			return false;
		}
		return true;
	}

	public bool IsReadOnly
	{
		get { return false; }
	}

	public ExpressionInfo this[int index]
	{
		get
		{
			return (ExpressionInfo) this.List[index];
		}
		set
		{
			this.List[index] = value;
		}
	}

	/// <summary>
	/// Replaces the base null check. Null also fails the is test, so adding or setting null throws
	/// ArgumentException.
	/// </summary>
	protected override void OnValidate(object value)
	{
		if(!(value is ExpressionInfo))
		{
			throw new System.ArgumentException("value must be of type " + typeof(ExpressionInfo).FullName);
		}
	}

	/// <summary>
	/// Adds the items one at a time through List, so each is validated and raises its own ItemAdded
	/// with its new index.
	/// </summary>
	public void AddRange(ExpressionInfoCollection expressions)
	{					
		foreach (ExpressionInfo expression in expressions)
		{
			this.List.Add(expression);
		}
	}

	public int IndexOf(ExpressionInfo item)
	{
		return List.IndexOf(item);
	}

	public void Insert(int index, ExpressionInfo value)
	{
		List.Insert(index, value);
	}

	public ExpressionInfo[] ToArray()
	{
		return (ExpressionInfo[]) InnerList.ToArray(typeof(ExpressionInfo));
	}

	public event ExpressionInfoCollectionEventHandler ItemAdded;
	public event ExpressionInfoCollectionEventHandler ItemRemoved;

	protected override void OnInsertComplete(int index, object value)
	{
		base.OnInsertComplete(index, value);
		this.OnItemAdded(index, (ExpressionInfo)value);
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		base.OnRemoveComplete(index, value);
		OnItemRemoved(index, (ExpressionInfo) value);
	}

	/// <summary>
	/// A replacement is reported as the removal of the old value followed by the addition of the
	/// new one, both at the same index.
	/// </summary>
	protected override void OnSetComplete(int index, object oldValue, object newValue)
	{
		base.OnSetComplete(index, oldValue, newValue);
		OnItemRemoved(index, (ExpressionInfo)oldValue);
		OnItemAdded(index, (ExpressionInfo)newValue);
	}

	/// <summary>
	/// Snapshot taken in OnClear, before CollectionBase empties the inner list, so that
	/// OnClearComplete can still report what was removed. It only holds items between those two
	/// calls.
	/// </summary>
	[System.NonSerialized]
	private ExpressionInfo[] _clearedItems;

	protected override void OnClear()
	{
		base.OnClear();
		_clearedItems = ToArray();
	}

	protected override void OnClearComplete()
	{
		base.OnClearComplete();
		// The snapshot is read and reset before any event is raised. Items are reported in their
		// old order with their old indexes: a list of three yields removals at 0, 1 and 2.
		ExpressionInfo[] cleared = _clearedItems;
		_clearedItems = null;
		if (cleared == null)
			return;
		for (int i = 0; i < cleared.Length; i++)
			OnItemRemoved(i, cleared[i]);
	}

	private void OnItemAdded(int index, ExpressionInfo value)
	{
		if (this.ItemAdded != null)
		{
			this.ItemAdded(this, new ExpressionInfoCollectionEventArgs(index, value));
		}
	}

	private void OnItemRemoved(int index, ExpressionInfo value)
	{
		if (this.ItemRemoved != null)
		{
			this.ItemRemoved(this, new ExpressionInfoCollectionEventArgs(index, value));
		}
	}

	void ICollection<ExpressionInfo>.Add(ExpressionInfo item)
	{
		this.List.Add(item);
	}

	/// <summary>
	/// OfType casts each element and yields them lazily from the current list.
	/// </summary>
	public IEnumerator<ExpressionInfo> GetEnumerator()
	{
		return this.List.OfType<ExpressionInfo>().GetEnumerator();
	}
}

/// <summary>
/// Carries the affected node and its index when ItemAdded or ItemRemoved fires.
/// </summary>
public sealed class ExpressionInfoCollectionEventArgs : System.EventArgs
{
	private readonly ExpressionInfo _value;
	private readonly int _index;

	public ExpressionInfoCollectionEventArgs(int index, ExpressionInfo value)
	{
		_value = value;
		_index = index;
	}

	public ExpressionInfo Value
	{
		get { return _value; }
	}

	public int Index
	{
		get { return _index; }
	}
}

/// <summary>
/// Node for a call written Qualifier.MethodName(args). An empty MethodName with a qualifier and one
/// constant argument stands for a keyed member access, which is rendered with ! or .Item.
/// </summary>
[System.Serializable]
public sealed class FunctionExpressionInfo : ExpressionInfo
{
	/// <summary>
	/// Matches a letter followed by letters, digits or underscores; only such keys are written
	/// after !.
	/// </summary>
	private static readonly Regex SimpleNameRegex = new Regex("^[a-zA-Z]+[\\w]*$");
	public FunctionExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string method, ExpressionInfo[] arguments) : base(expression, resultType)
	{
		this.Arguments = arguments;
		this.Qualifier = qualifier;
		this.MethodName = method;

		if(string.IsNullOrEmpty(expression))
		{
			this.Expression = GenerateExpressionString();
		}
	}

	public ExpressionInfo Qualifier { get; private set; }
	public string MethodName { get; private set; }
	public ExpressionInfo[] Arguments { get; private set; }

    public override IEnumerable<ExpressionInfo> Children()
	{
		// The qualifier comes first, then the arguments in order; the null filter drops an absent
		// qualifier.
		return new[] {Qualifier}.Concat(Arguments).Where(x => x != null);
	}

	public override string GenerateExpressionString()
	{
		// Keyed-access form. For example, a qualifier rendering as Fields and an argument
		// rendering as Amount give Fields!Amount. An argument rendering as 2nd fails the regex and
		// gives Fields.Item("2nd").
		if(
		  (!string.IsNullOrEmpty((string) Qualifier))
			&& (this.MethodName == string.Empty)
			&& (Arguments.Length == 1)
			&& (Arguments[0] is ConstantExpressionInfo)
		)
		{
			string argumentExpression = Arguments[0].GenerateExpressionString();
			string qualifierExpression = Qualifier.GenerateExpressionString();
			if (!FunctionExpressionInfo.SimpleNameRegex.IsMatch(argumentExpression))
            {
				return this.Expression = qualifierExpression + ".Item(\"" + argumentExpression + "\")";
            }
			return this.Expression = qualifierExpression + "!" + argumentExpression;
		}
		// Ordinary call form: the qualifier text plus a dot when present, then the name and the
		// comma-separated argument texts. With no qualifier, the name Sum and arguments a and b,
		// the result is Sum(a, b); with no arguments it is Sum().
		this.Expression = (Qualifier == null ? "" : Qualifier.GenerateExpressionString() + ".") + MethodName + "(";

		if(Arguments.Any())
		{
			this.Expression += Arguments.First().GenerateExpressionString();
			this.Expression = Arguments.Skip(1).Aggregate(this.Expression, (current, expressionInfo) => current + ", " + expressionInfo.GenerateExpressionString());
		}
		return this.Expression += ")";
	}

	public override bool Equals(ExpressionInfo expression)
	{
		var right = expression as FunctionExpressionInfo;

		if ((object)right == null)
		{
			return false;
		}
		// Method names match case-insensitively, while the qualifier and the arguments must be
		// equal pairwise and in order. The length check runs before ZipEx, so differing argument
		// counts are rejected first.
		return string.Equals(MethodName, right.MethodName, System.StringComparison.OrdinalIgnoreCase) && Arguments.Length == right.Arguments.Length && object.Equals(Qualifier, right.Qualifier) && Arguments.ZipEx(right.Arguments, object.Equals).All(t => t);
	}

	public override int GetHashCode()
	{
		// Uses the same case-insensitive comparer as Equals, so names that differ only in case
		// hash alike. XOR over the arguments ignores their order, so equal nodes still hash
		// equally.
		return (MethodName != null ? System.StringComparer.OrdinalIgnoreCase.GetHashCode(MethodName) : 0) ^ (Qualifier != null ? Qualifier.GetHashCode() : 0) ^ Arguments.Aggregate(0, (a, b) => a ^ (b != null ? b.GetHashCode() : 0));
	}
}

/// <summary>
/// Node for a plain or dotted name, rendered as Qualifier.Identifier or as Identifier alone.
/// </summary>
[System.Serializable]
public class IdentifierExpressionInfo : ExpressionInfo
{
	public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string identifier)
		: base(expression, resultType)
	{
		Qualifier = qualifier;
		Identifier = identifier;

		if(string.IsNullOrEmpty(expression))
		{
			this.Expression = this.GenerateExpressionString();
		}
	}

	public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, string identifier)
		: this(expression, resultType, null, identifier)
	{
	}

	public ExpressionInfo Qualifier { get; private set; }
	public string Identifier { get; private set; }

    public override IEnumerable<ExpressionInfo> Children()
	{
		return new[] {Qualifier}.Where(x => x != null);
	}

	public override string GenerateExpressionString()
	{
		Expression = Qualifier != null ? Qualifier.GenerateExpressionString() + "." + Identifier : Identifier;
		return Expression;
	}

	public override bool Equals(ExpressionInfo expression)
	{
		var right = expression as IdentifierExpressionInfo;

		if((object)right == null)
		{
			return false;
		}
		// Unlike function names, identifiers compare with ordinal, case-sensitive string equality.
		return object.Equals(right.Identifier, Identifier) && object.Equals(right.Qualifier, Qualifier);
	}

	public override int GetHashCode()
	{
		return (Identifier != null ? Identifier.GetHashCode() : 0) ^ (Qualifier != null ? Qualifier.GetHashCode() : 0);
	}
}

/// <summary>
/// Node that wraps one expression in a conversion function chosen by IntrinsicType.
/// </summary>
[System.Serializable]
public sealed class IntrinsicCastExpressionInfo : ExpressionInfo
{
	public IntrinsicCastExpressionInfo(string expression, ExpressionInfo castedExpression, ExpressionResultType resultType, IntrinsicType intrinsicType) : base(expression, resultType)
	{
		Value = castedExpression;
		IntrinsicType = intrinsicType;
		if(string.IsNullOrEmpty(expression))
		{
			Expression = GenerateExpressionString();
		}
	}

	public ExpressionInfo Value { get; private set; }

	public IntrinsicType IntrinsicType { get; private set; }

    public override IEnumerable<ExpressionInfo> Children()
    {
        return new[] { this.Value };
    }


	/// <summary>
	/// Returns the wrapped node's IsExpression, so a cast around a value is judged like the value
	/// itself. The base answer is used only when there is no wrapped node.
	/// </summary>
	public override bool IsExpression
	{
		get
		{
			return Value != null ? Value.IsExpression : base.IsExpression;
		}
	}

	/// <summary>
	/// For IntrinsicType.Integer around x this gives CInt(x). Unlike the function and identifier
	/// nodes, it does not store the text into Expression; the constructor does.
	/// </summary>
	public override string GenerateExpressionString()
	{
		return string.Format("{0}({1})", FuncName(IntrinsicType), Value.GenerateExpressionString());
	}

	private static string FuncName(IntrinsicType type)
	{
		switch(type)
		{
			case IntrinsicType.Boolean:
				return "CBool";
			case IntrinsicType.Byte:
				return "CByte";
			case IntrinsicType.Short:
				return "CShort";
			case IntrinsicType.Integer:
				return "CInt";
			case IntrinsicType.Long:
				return "CLng";
			case IntrinsicType.Decimal:
				return "CDec";
			case IntrinsicType.Single:
				return "CSng";
			case IntrinsicType.Double:
				return "CDbl";
			case IntrinsicType.Date:
				return "CDate";
			case IntrinsicType.Char:
				return "CChar";
			case IntrinsicType.String:
				return "CStr";
			case IntrinsicType.Object:
				return "CObj";
			// Any IntrinsicType without a mapping above throws ArgumentOutOfRangeException. This
			// also stops construction when the text has to be generated.
			default:
				throw new System.ArgumentOutOfRangeException();
		}
	}

	public override bool Equals(ExpressionInfo expression)
	{
		var right = expression as IntrinsicCastExpressionInfo;

		if((object)right == null)
		{
			return false;
		}
		return object.Equals(IntrinsicType, right.IntrinsicType) && object.Equals(Value, right.Value);
	}

	public override int GetHashCode()
	{
		return IntrinsicType.GetHashCode() ^ Value.GetHashCode();
	}
}

/// <summary>
/// Node for a QualifierName(args) call. Its constructor keeps the given text and does not
/// regenerate it, even when the text is empty.
/// </summary>
[System.Serializable]
public class NewExpressionInfo : ExpressionInfo
{
	private readonly string _qualifierName;
	public string QualifierName
	{
		get { return _qualifierName; }
	}


	private readonly ExpressionInfo[] _arguments;

	public NewExpressionInfo(string expression, ExpressionResultType resultType, string qualifierName, ExpressionInfo[] arguments) : base(expression, resultType)
	{
		this._qualifierName = qualifierName;
		this._arguments = arguments;
	}

	public ExpressionInfo[] Arguments
	{
		get { return _arguments; }
	}

    public override IEnumerable<ExpressionInfo> Children()
    {
		return _arguments;
	}

	public override string GenerateExpressionString()
	{
		this.Expression = this.QualifierName + "(";
		if(_arguments.Any())
		{
			this.Expression += Arguments.First().GenerateExpressionString();
			this.Expression = Arguments.Skip(1).Aggregate(this.Expression, (current, expressionInfo) => current + ", " + expressionInfo.GenerateExpressionString());
		}
		return this.Expression += ")";
	}

	public override bool Equals(ExpressionInfo expression)
	{
		var right = expression as NewExpressionInfo;
		if ((object)right == null)
		{
			return false;
		}
		// Qualifier names compare case-sensitively; the arguments are paired by ZipEx and must all
		// be equal.
		return object.Equals(_qualifierName, right._qualifierName) && Arguments.ZipEx(right.Arguments, object.Equals).All(t => t);
	}

	public override int GetHashCode()
	{
		return _qualifierName.GetHashCode() ^ _arguments.Aggregate(0, (a, b) => a ^ (b != null ? b.GetHashCode() : 0));
	}
}

/// <summary>
/// Shared node for the literal Nothing, typed Variant. Create always returns the one instance; any
/// NothingExpressionInfo equals any other, and all of them hash by type.
/// </summary>
[System.Serializable]
public sealed class NothingExpressionInfo : ExpressionInfo
{
	private NothingExpressionInfo() : base("Nothing", ExpressionResultType.Variant)
	{
	}
	private static readonly NothingExpressionInfo _singleton = new NothingExpressionInfo();

	public static NothingExpressionInfo Create()
	{
		return _singleton;
	}

	public override string GenerateExpressionString()
	{
		return this.Expression;
	}

	public override bool Equals(ExpressionInfo expression)
	{
		return expression is NothingExpressionInfo;
	}

	public override int GetHashCode()
	{
		return typeof(NothingExpressionInfo).GetHashCode();
	}
}

/// <summary>
/// Holds the errors found when validating an expression. A null or empty error array means the
/// result is valid.
/// </summary>
[System.Serializable]
public sealed class ValidationResults
{
	private ValidationResults()
	{}

	public ValidationResults(string errorMessage, Span errorSpan) : this(
		new[]
		{
			new ErrorInformation(errorMessage, errorSpan)
		})
	{ }

	public ValidationResults(ErrorInformation[] errors)
	{
		_errors = errors;
	}

	/// <summary>
	/// Merges two results. If both are valid, the array stays null. If only one is invalid, its
	/// array is reused as is. If both are invalid, the errors are concatenated left first, so 2 and
	/// 1 errors give an array of 3 with the right's error last.
	/// </summary>
	public ValidationResults(ValidationResults resultsLeft, ValidationResults resultsRight)
	{
		if(!resultsLeft.IsValid || !resultsRight.IsValid)
		{
			if(resultsLeft.IsValid)
			{
				_errors = resultsRight.ErrorDetails;
			}
			else if(resultsRight.IsValid)
			{
				_errors = resultsLeft.ErrorDetails;
			}
			else
			{
				_errors = new ErrorInformation[resultsLeft.ErrorDetails.Length + resultsRight.ErrorDetails.Length];
				var i = 0;

				foreach(var error in resultsLeft.ErrorDetails)
				{
					_errors[i++] = error;
				}
				foreach(var error in resultsRight.ErrorDetails)
				{
					_errors[i++] = error;
				}
			}
		}
	}

	public bool IsValid
	{
		get { return _errors == null || _errors.Length == 0; }
	}

	public ErrorInformation[] ErrorDetails
	{
		get { return _errors; }
	}

	private ErrorInformation[] _errors;

	/// <summary>
	/// Built with the private constructor, so its error array is null and IsValid is true.
	/// </summary>
	internal static readonly ValidationResults Valid = new ValidationResults();

	[System.Serializable]
	public sealed class ErrorInformation
	{
		public ErrorInformation(string message, Span span)
		{
			_errorMessage = message;
			_errorSpan = span;
		}

	    public string ErrorMessage
		{
			get { return _errorMessage; }
		}

		public Span ErrorSpan
		{
			get { return _errorSpan; }
		}

		private string _errorMessage;
		private Span _errorSpan;
	}
}
}
