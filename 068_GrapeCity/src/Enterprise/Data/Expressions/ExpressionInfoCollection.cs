using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Enterprise.Data.Expressions.Parser;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.Expressions
{
	/// <summary>
	/// Collection of expressions.
	/// </summary>
	[Serializable]
	public sealed class ExpressionInfoCollection : CollectionBase, IList<ExpressionInfo>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExpressionInfoCollection"/> class.
		/// </summary>
		public ExpressionInfoCollection()
		{
		}

		/// <summary>
		/// Adds and returns the index of the specified node.
		/// </summary>
		/// <param name="value">The node to add.</param>
		/// <returns>The index</returns>
		public int Add(ExpressionInfo value)
		{
			return List.Add(value);
		}

		/// <summary>
		/// Determines whether [contains] [the specified item].
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns><c>true</c> if [contains] [the specified item]; otherwise, <c>false</c>.</returns>
		public bool Contains(ExpressionInfo item)
		{
			return List.Contains(item);
		}

		/// <summary>
		/// Copies to.
		/// </summary>
		/// <param name="array">The array.</param>
		/// <param name="arrayIndex">Index of the array.</param>
		public void CopyTo(ExpressionInfo[] array, int arrayIndex)
		{
			List.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		public bool Remove(ExpressionInfo item)
		{
			// False is returned only when removal throws, for example on a null item, which
			// OnValidate rejects. Removing an item that is not in the list returns true.
			try
			{
				List.Remove(item);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is read only.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
		/// </value>
		public bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the <see cref="ExpressionInfo"/> at the specified index.
		/// </summary>
		/// <value>
		/// ExpressionNode.
		/// </value>
		public ExpressionInfo this[int index]
		{
			get
			{
				return (ExpressionInfo) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Performs additional custom processes before inserting a new element into the <see cref="T:GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection"/> instance.
		/// </summary>
		/// <param name="value">The new value of the element at <paramref name="index"/>.</param>
		protected override void OnValidate(object value)
		{
			// This check also rejects null, so the list never holds null entries.
			if (!(value is ExpressionInfo))
			{
				throw new ArgumentException("value must be of type " + typeof (ExpressionInfo).FullName);
			}
		}

		/// <summary>
		/// Adds the specified expressions to the collection.
		/// </summary>
		/// <param name="expressions">The expressions.</param>
		public void AddRange(ExpressionInfoCollection expressions)
		{
			// Items are added through List, so each one is validated and raises ItemAdded on its
			// own.
			foreach (ExpressionInfo item in expressions)
			{
				List.Add(item);
			}
		}

		/// <summary>
		/// Indexofs the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		public int IndexOf(ExpressionInfo item)
		{
			return List.IndexOf(item);
		}

		/// <summary>
		/// Inserts the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		public void Insert(int index, ExpressionInfo value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Convert the collection to array
		/// </summary>
		public ExpressionInfo[] ToArray()
		{
			// This reads the inner list directly, so no validation runs and no events are raised.
			return (ExpressionInfo[])InnerList.ToArray(typeof(ExpressionInfo));
		}

		/// <summary>
		/// Performs additional custom processes when inserting a new element into the <see cref="T:GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection"/> instance.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			// The event is raised only after the item is in the list, so handlers can already find
			// it at the given index.
			base.OnInsertComplete(index, value);
			OnItemAdded(index, (ExpressionInfo) value);
		}

		/// <summary>
		/// Performs additional custom processes after removing an element from the <see cref="T:GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection"/> instance.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			// The event is raised after the item has left the list, and the index is where the
			// item used to be.
			base.OnRemoveComplete(index, value);
			OnItemRemoved(index, (ExpressionInfo) value);
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			OnItemRemoved(index, (ExpressionInfo)oldValue);
			OnItemAdded(index, (ExpressionInfo)newValue);
		}

		[NonSerialized]
		private ExpressionInfo[] _clearedItems;

		protected override void OnClear()
		{
			base.OnClear();
			_clearedItems = ToArray();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			ExpressionInfo[] cleared = _clearedItems;
			_clearedItems = null;
			if (cleared == null)
				return;
			for (int i = 0; i < cleared.Length; i++)
				OnItemRemoved(i, cleared[i]);
		}

		/// <summary>
		/// Occurs when [item added].
		/// </summary>
		public event ExpressionInfoCollectionEventHandler ItemAdded;

		/// <summary>
		/// Occurs when [item removed].
		/// </summary>
		public event ExpressionInfoCollectionEventHandler ItemRemoved;

		/// <summary>
		/// Raises the <see cref="E:ItemAdded" /> event.
		/// </summary>
		/// <param name="what">The index.</param>
		/// <param name="value">The value.</param>
		private void OnItemAdded(int what, ExpressionInfo value)
		{
			if (ItemAdded != null)
			{
				ItemAdded(this, new ExpressionInfoCollectionEventArgs(what, value));
			}
		}

		/// <summary>
		/// Raises the <see cref="E:ItemRemoved" /> event.
		/// </summary>
		/// <param name="what">The index.</param>
		/// <param name="value">The value.</param>
		private void OnItemRemoved(int what, ExpressionInfo value)
		{
			if (ItemRemoved != null)
			{
				ItemRemoved(this, new ExpressionInfoCollectionEventArgs(what, value));
			}
		}

		#region IList<ExpressionInfo> Members

		/// <summary>
		/// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1"/>.
		/// </summary>
		/// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1"/>.</param>
		/// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1"/> is read-only. </exception>
		void ICollection<ExpressionInfo>.Add(ExpressionInfo item)
		{
			List.Add(item);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		public new IEnumerator<ExpressionInfo> GetEnumerator()
		{
			// OfType yields the items in list order. Since OnValidate keeps nulls out, it skips
			// nothing.
			return List.OfType<ExpressionInfo>().GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Arguments received in <see cref="ExpressionInfoCollection.ItemAdded"/> or <see cref="ExpressionInfoCollection.ItemRemoved"/> events.
	/// </summary>
	public sealed class ExpressionInfoCollectionEventArgs : EventArgs
	{
		private readonly ExpressionInfo _value;
		private readonly int _index;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExpressionInfoCollectionEventArgs"/> class.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		public ExpressionInfoCollectionEventArgs(int index, ExpressionInfo value)
		{
			_value = value;
			_index = index;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The <see cref="ExpressionInfo"/> value.</value>
		public ExpressionInfo Value
		{
			get
			{
				return _value;
			}
		}

		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <value>The item index in collection.</value>
		public int Index
		{
			get
			{
				return _index;
			}
		}
	}

	/// <summary>
	/// Represents a method invocation.
	/// </summary>
	[Serializable]
	public sealed class FunctionExpressionInfo : ExpressionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FunctionExpressionInfo"/> class.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="resultType">Type of the result.</param>
		/// <param name="qualifier">The qualifier.</param>
		/// <param name="method">The method.</param>
		/// <param name="arguments">The arguments.</param>
		public FunctionExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string method, ExpressionInfo[] arguments)
			: base(expression, resultType)
		{
			Arguments = arguments;
			Qualifier = qualifier;
			MethodName = method;

			// The properties are assigned first because the text is generated from them when no
			// expression string is supplied.
			if (string.IsNullOrEmpty(expression))
			{
				Expression = GenerateExpressionString();
			}
		}

		/// <summary>
		/// Gets the qualifier.
		/// </summary>
		/// <value>
		/// The qualifier.
		/// </value>
		public ExpressionInfo Qualifier { get; private set; }

		/// <summary>
		/// Gets the name of the method.
		/// </summary>
		/// <value>
		/// The name of the method.
		/// </value>
		public string MethodName { get; private set; }

		/// <summary>
		/// Gets the arguments.
		/// </summary>
		/// <value>
		/// The arguments.
		/// </value>
		public ExpressionInfo[] Arguments { get; private set; }

		/// <summary>
		/// Childrens this instance.
		/// </summary>
		/// <returns>Enumerable of child expressions. Can be empty but not null. </returns>
		public override IEnumerable<ExpressionInfo> Children()
		{
			// The qualifier comes first, then the arguments in order, with null entries left out.
			return new[] {Qualifier}.Concat(Arguments).Where(x => x != null);
		}

		/// <summary>
		/// A name must start with an ASCII letter and may continue with letters, digits or
		/// underscores. "Amount1" matches; "1st" and "Unit Price" do not.
		/// </summary>
		private static readonly Regex SimpleNameRegex = new Regex(@"^[a-zA-Z]+[\w]*$");

		/// <summary>
		/// Generates the expression string.
		/// </summary>
		/// <returns>Expression string.</returns>
		public override string GenerateExpressionString()
		{
			// The indexer shorthand is produced only when there is a non-empty qualifier, an empty
			// method name and exactly one constant argument; every other shape falls through to
			// the ordinary call form "Qualifier.Method(args)".
			if (!string.IsNullOrEmpty((string)Qualifier) && MethodName == string.Empty && Arguments.Length == 1
				&& Arguments[0] is ConstantExpressionInfo)
			{
				var arg = Arguments[0].GenerateExpressionString();
				var qualifier = Qualifier.GenerateExpressionString();

				// Names that fail the pattern are quoted inside an Item call so spaces or symbols
				// survive. For example, qualifier Fields with "Unit Price" gives Fields.Item("Unit
				// Price"), while "Amount" gives Fields!Amount.
				if(!SimpleNameRegex.IsMatch(arg))
				{ 
					return Expression = qualifier + ".Item(\"" + arg + "\")";
				}
				else
				{
					return Expression = qualifier + "!" + arg;
				}
			}

			// The qualifier is rendered recursively and joined with a dot, so nested nodes rebuild
			// their own text first. For example, qualifier Math, method Round and arguments x and
			// 2 give "Math.Round(x, 2)". With no arguments the result is "Round()".
			Expression = (Qualifier == null ? "" : Qualifier.GenerateExpressionString() + ".") + MethodName + "(";
			if (Arguments.Any())
			{
				Expression += Arguments.First().GenerateExpressionString();
				// The first argument is added alone and the rest are prefixed with ", ", so there
				// is never a leading or trailing separator.
				Expression = Arguments.Skip(1).Aggregate(Expression, (current, expressionInfo) => current + (", " + expressionInfo.GenerateExpressionString()));
			}
			return Expression = Expression + ")";
		}

		/// <summary>
		/// Determines whether the specified <see cref="ExpressionInfo" /> is equal to this instance.
		/// </summary>
		/// <param name="expression">The <see cref="ExpressionInfo" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="ExpressionInfo" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(ExpressionInfo expression)
		{
			var fnExpression = expression as FunctionExpressionInfo;
			// The cast makes the null test use the equality that the base type defines, rather
			// than any comparison declared on the derived type.
			if ((ExpressionInfo) fnExpression == null)
			{
				return false;
			}
			// Method names compare without regard to case. The argument counts are checked before
			// the pairwise comparison, so a shorter list cannot match a longer one by pairing only
			// its first items.
			return string.Equals(MethodName, fnExpression.MethodName, StringComparison.OrdinalIgnoreCase) &&
				Arguments.Length == fnExpression.Arguments.Length &&
				Equals(Qualifier, fnExpression.Qualifier) &&
				Arguments.ZipEx(fnExpression.Arguments, Equals).All(t => t);
		}

		/// <summary>
		/// Returns a hash code for this <see cref="ExpressionInfo"/>.
		/// </summary>
		/// <returns> A hash code for this <see cref="ExpressionInfo"/>, suitable for use in hashing algorithms and data structures such as a hash table. </returns>
		public override int GetHashCode()
		{
			// Each part is combined with XOR, and null parts or arguments contribute zero.
			return (MethodName != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(MethodName) : 0)
				^ (Qualifier != null ? Qualifier.GetHashCode() : 0)
				^ Arguments.Aggregate(0, (a, b) => a ^ (b != null ? b.GetHashCode() : 0));
		}
	}

	/// <summary>
	/// Represents Identifier expression that became identifier type result.
	/// </summary>
	[Serializable]
	public class IdentifierExpressionInfo : ExpressionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IdentifierExpressionInfo"/> class.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="resultType">Type of the result.</param>
		/// <param name="qualifier">The qualifier.</param>
		/// <param name="identifier">The identifier.</param>
		public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, ExpressionInfo qualifier, string identifier)
			: base(expression, resultType)
		{
			Qualifier = qualifier;
			Identifier = identifier;

			// The qualifier and identifier must already be set, because the generated text is
			// built from them.
			if (string.IsNullOrEmpty(expression))
			{
				Expression = GenerateExpressionString();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IdentifierExpressionInfo"/> class.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="resultType">Type of the result.</param>
		/// <param name="identifier">The identifier.</param>
		public IdentifierExpressionInfo(string expression, ExpressionResultType resultType, string identifier)
			: this(expression, resultType, null, identifier)
		{
		}

		/// <summary>
		/// Gets the qualifier.
		/// </summary>
		/// <value>
		/// The qualifier.
		/// </value>
		public ExpressionInfo Qualifier { get; private set; }

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Identifier { get; private set; }

		/// <summary>
		/// Childrens this instance.
		/// </summary>
		/// <returns>Enumerable of child expressions. Can be empty but not null. </returns>
		public override IEnumerable<ExpressionInfo> Children()
		{
			// This yields one child when a qualifier is set and none otherwise.
			return new[] { Qualifier }.Where(x => x != null);
		}

		/// <summary>
		/// Generates the expression string.
		/// </summary>
		/// <returns>Expression string.</returns>
		public override string GenerateExpressionString()
		{
			// With a qualifier the result is "Qualifier.Identifier", for example "Fields.Amount".
			// Without one it is the bare identifier.
			Expression = Qualifier != null ? Qualifier.GenerateExpressionString() + "." + Identifier : Identifier;
			return Expression;
		}

		/// <summary>
		/// Determines whether the specified <see cref="ExpressionInfo" /> is equal to this instance.
		/// </summary>
		/// <param name="expression">The <see cref="ExpressionInfo" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="ExpressionInfo" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(ExpressionInfo expression)
		{
			var idExpression = expression as IdentifierExpressionInfo;
			if ((ExpressionInfo) idExpression == null)
			{
				return false;
			}
			return Equals(idExpression.Identifier, Identifier) &&
				Equals(idExpression.Qualifier, Qualifier);
		}

		/// <summary>
		/// Returns a hash code for this <see cref="ExpressionInfo"/>.
		/// </summary>
		/// <returns> A hash code for this <see cref="ExpressionInfo"/>, suitable for use in hashing algorithms and data structures such as a hash table. </returns>
		public override int GetHashCode()
		{
			return (Identifier != null ? Identifier.GetHashCode() : 0)
				^ (Qualifier != null ? Qualifier.GetHashCode() : 0);
		}
	}

	/// <summary>
	/// Represents intrinsic casts ONLY from parser expression tree.
	/// </summary>
	[Serializable]
	public sealed class IntrinsicCastExpressionInfo : ExpressionInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IntrinsicCastExpressionInfo"/> class.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="castedExpression">The casted expression.</param>
		/// <param name="resultType">Type of the result.</param>
		/// <param name="intrinsicType">Type of the intrinsic.</param>
		public IntrinsicCastExpressionInfo(string expression, ExpressionInfo castedExpression, ExpressionResultType resultType, IntrinsicType intrinsicType)
			: base(expression, resultType)
		{
			Value = castedExpression;
			IntrinsicType = intrinsicType;

			// The casted value is assigned first so that it can be rendered when no expression
			// string is supplied.
			if (string.IsNullOrEmpty(expression))
			{
				Expression = GenerateExpressionString();
			}
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public ExpressionInfo Value { get; private set; }

		/// <summary>
		/// Gets or sets the intrinsic type.
		/// </summary>
		/// <value>The intrinsic type.</value>
		public IntrinsicType IntrinsicType { get; private set; }

		/// <summary>
		/// Childrens this instance.
		/// </summary>
		/// <returns>Enumerable of child expressions. Can be empty but not null. </returns>
		public override IEnumerable<ExpressionInfo> Children()
		{
			return new[] { Value };
		}

		/// <summary>
		/// Gets a value indicating whether this instance is expression.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is expression; otherwise, <c>false</c>.
		/// </value>
		public override bool IsExpression
		{
			// A cast counts as an expression exactly when the value it wraps does. The base answer
			// is used only when there is no wrapped value.
			get { return Value != null ? Value.IsExpression : base.IsExpression; }
		}

		/// <summary>
		/// Generates the expression string.
		/// </summary>
		/// <returns>Expression string.</returns>
		public override string GenerateExpressionString()
		{
			// The cast is rendered as a call to the matching conversion function, for example
			// CInt(x).
			return string.Format("{0}({1})", FuncName(IntrinsicType), Value.GenerateExpressionString());
		}

		private static string FuncName(IntrinsicType type)
		{
			switch (type)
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
			}
			// An IntrinsicType value without a mapping above is rejected here rather than being
			// rendered as text.
			throw new ArgumentOutOfRangeException();
		}

		/// <summary>
		/// Determines whether the specified <see cref="ExpressionInfo" /> is equal to this instance.
		/// </summary>
		/// <param name="expression">The <see cref="ExpressionInfo" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="ExpressionInfo" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(ExpressionInfo expression)
		{
			var castExpr = expression as IntrinsicCastExpressionInfo;
			if ((ExpressionInfo) castExpr == null)
			{
				return false;
			}
			// Two casts are equal only when both the target type and the casted value are equal.
			return Equals(IntrinsicType, castExpr.IntrinsicType) &&
				Equals(Value, castExpr.Value);
		}

		/// <summary>
		/// Returns a hash code for this <see cref="ExpressionInfo"/>.
		/// </summary>
		/// <returns> A hash code for this <see cref="ExpressionInfo"/>, suitable for use in hashing algorithms and data structures such as a hash table. </returns>
		public override int GetHashCode()
		{
			return IntrinsicType.GetHashCode() ^ Value.GetHashCode();
		}
	}

	/// <summary>
	/// Represents a new expression.
	/// </summary>
	[Serializable]
	public class NewExpressionInfo : ExpressionInfo
	{
		private readonly string _qualifierName;
		private readonly ExpressionInfo[] _arguments;

		/// <summary>
		/// Gets the name of the new class.
		/// </summary>
		/// <value>The name of the new class.</value>
		public string QualifierName
		{
			get
			{
				return _qualifierName;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NewExpressionInfo"/> class.
		/// </summary>
		/// <param name="expression">The expression.</param>
		/// <param name="resultType">Type of the result.</param>
		/// <param name="qualifierName">Name of the qualifier.</param>
		/// <param name="arguments">The arguments.</param>
		public NewExpressionInfo(string expression, ExpressionResultType resultType, string qualifierName, ExpressionInfo[] arguments)
			: base(expression, resultType)
		{
			_qualifierName = qualifierName;
			_arguments = arguments;
		}

		/// <summary>
		/// Gets the arguments.
		/// </summary>
		/// <value>
		/// The arguments.
		/// </value>
		public ExpressionInfo[] Arguments
		{
			get
			{
				return _arguments;
			}
		}

		/// <summary>
		/// Childrens this instance.
		/// </summary>
		/// <returns>Enumerable of child expressions. Can be empty but not null. </returns>
		public override IEnumerable<ExpressionInfo> Children()
		{
			// The arguments array is returned as is, so callers enumerate the same instance that
			// is stored in this node.
			return _arguments;
		}

		/// <summary>
		/// Generates the expression string.
		/// </summary>
		/// <returns>Expression string.</returns>
		public override string GenerateExpressionString()
		{
			// The qualifier name is written directly before the parenthesis, and no dot or "New"
			// keyword is added here.
			Expression = QualifierName + "(";
			if (_arguments.Any())
			{
				Expression += Arguments.First().GenerateExpressionString();
				Expression = Arguments.Skip(1).Aggregate(Expression, (current, expressionInfo) => current + (", " + expressionInfo.GenerateExpressionString()));
			}
			return Expression = Expression + ")";
		}

		/// <summary>
		/// Determines whether the specified <see cref="ExpressionInfo" /> is equal to this instance.
		/// </summary>
		/// <param name="expression">The <see cref="ExpressionInfo" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="ExpressionInfo" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(ExpressionInfo expression)
		{
			var fnExpression = expression as NewExpressionInfo;
			if ((ExpressionInfo) fnExpression == null)
			{
				return false;
			}
			return Equals(_qualifierName, fnExpression._qualifierName) &&
				Arguments.ZipEx(fnExpression.Arguments, Equals).All(t => t);
		}

		/// <summary>
		/// Returns a hash code for this <see cref="ExpressionInfo"/>.
		/// </summary>
		/// <returns> A hash code for this <see cref="ExpressionInfo"/>, suitable for use in hashing algorithms and data structures such as a hash table. </returns>
		public override int GetHashCode()
		{
			return _qualifierName.GetHashCode()
				^ _arguments.Aggregate(0, (a, b) => a ^ (b != null ? b.GetHashCode() : 0));
		}
	}

	/// <summary>
	/// Represents empty constant.
	/// </summary>
	[Serializable]
	public sealed class NothingExpressionInfo : ExpressionInfo
	{
		/// <summary>
		/// The constructor is private, so this is the only instance and Create always returns it.
		/// </summary>
		private static readonly NothingExpressionInfo _singleton = new NothingExpressionInfo();

		private NothingExpressionInfo() : base("Nothing", ExpressionResultType.Variant)
		{		
		}

		/// <summary>
		/// Creates this instance (in singleton manner).
		/// </summary>
		/// <returns>An instance (the only instance).</returns>
		public static NothingExpressionInfo Create()
		{
			return _singleton;
		}

		/// <summary>
		/// Generates the expression string.
		/// </summary>
		/// <returns>Expression string.</returns>
		public override string GenerateExpressionString()
		{
			// The text is fixed at "Nothing" by the constructor and is never regenerated.
			return Expression;
		}

		/// <summary>
		/// Determines whether the specified <see cref="ExpressionInfo" /> is equal to this instance.
		/// </summary>
		/// <param name="expression">The <see cref="ExpressionInfo" /> to compare with this instance.</param>
		/// <returns>
		///   <c>true</c> if the specified <see cref="ExpressionInfo" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(ExpressionInfo expression)
		{
			// Any NothingExpressionInfo is equal to this one. The hash below depends only on the
			// type, so it stays consistent with that rule.
			return expression is NothingExpressionInfo;
		}

		/// <summary>
		/// Returns a hash code for this <see cref="ExpressionInfo"/>.
		/// </summary>
		/// <returns> A hash code for this <see cref="ExpressionInfo"/>, suitable for use in hashing algorithms and data structures such as a hash table. </returns>
		public override int GetHashCode()
		{
			return typeof (NothingExpressionInfo).GetHashCode();
		}
	}

	/// <summary>
	/// Represents a validation results.
	/// </summary>
	[Serializable]
	public sealed class ValidationResults
	{
		private ErrorInformation[] _errors;

		private ValidationResults()
		{
		}

		/// <summary>
		/// This has no error array, so IsValid reports true for it.
		/// </summary>
		internal static readonly ValidationResults Valid = new ValidationResults();

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationResults"/> class.
		/// </summary>
		/// <param name="errorMessage">The error message.</param>
		/// <param name="errorSpan">The error span.</param>
		public ValidationResults(string errorMessage, Span errorSpan)
			: this(new[] { new ErrorInformation(errorMessage, errorSpan) })
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationResults"/> class.
		/// </summary>
		/// <param name="errors">The errors.</param>
		public ValidationResults(ErrorInformation[] errors)
		{
			_errors = errors;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValidationResults"/> class.
		/// </summary>
		/// <param name="resultsLeft">The results left.</param>
		/// <param name="resultsRight">The results right.</param>
		public ValidationResults(ValidationResults resultsLeft, ValidationResults resultsRight)
		{
			// When both sides are valid, the error array is left null, which IsValid treats as
			// valid.
			if (resultsLeft.IsValid && resultsRight.IsValid) return;
			if (resultsLeft.IsValid)
			{
				// When only one side holds errors, its array is reused directly rather than
				// copied.
				_errors = resultsRight.ErrorDetails;
				return;
			}
			if (resultsRight.IsValid)
			{
				_errors = resultsLeft.ErrorDetails;
				return;
			}
			// The left errors come first and the right errors follow. For example, 2 errors on the
			// left and 3 on the right give 5 entries, with the right ones at indexes 2 to 4.
			_errors = new ErrorInformation[resultsLeft.ErrorDetails.Length + resultsRight.ErrorDetails.Length];
			var k = 0;
			foreach (var errorInformation in resultsLeft.ErrorDetails)
				_errors[k++] = errorInformation;
			foreach (var errorInformation in resultsRight.ErrorDetails)
				_errors[k++] = errorInformation;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is valid.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		public bool IsValid
		{
			// Both a null array and an empty array count as valid.
			get { return _errors == null || _errors.Length == 0; }
		}

		/// <summary>
		/// Gets the error details.
		/// </summary>
		/// <value>The error details.</value>
		public ErrorInformation[] ErrorDetails
		{
			get
			{
				return _errors;
			}
		}

        /// <summary>
        /// Specifies error information.
        /// </summary>
        [Serializable]
        public sealed class ErrorInformation
		{
			private string _errorMessage;
			private Span _errorSpan;

			/// <summary>
			/// Initializes a new instance of the <see cref="ErrorInformation"/> class.
			/// </summary>
			/// <param name="message">The message.</param>
			/// <param name="span">The span.</param>
			public ErrorInformation(string message, Span span)
			{
				_errorMessage = message;
				_errorSpan = span;
			}

			/// <summary>
			/// Gets the error message.
			/// </summary>
			/// <value>The error message.</value>
			public string ErrorMessage
			{
				get
				{
					return _errorMessage;
				}
			}

			/// <summary>
			/// Gets the error span.
			/// </summary>
			/// <value>The error span.</value>
			public Span ErrorSpan
			{
				get
				{
					return _errorSpan;
				}
			}
		}
	}
}
