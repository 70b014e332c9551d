/*
 * Evaluates expression syntax trees against a data point. The factory builds the node objects.
 * Each node's _accept calls its matching visit method, and _PointPathExpressionEvaluationVisitor
 * walks the tree recursively. The visitor hands arithmetic, comparison and logic to
 * _AnyTypeExtension, and sends property reads either to an IPointPathExpressionAdapter or to
 * _NativeExtension. The At node evaluates to the adapter given to the visitor, so member chains
 * built on it read values through that adapter. Alongside these, BoxBounded keeps its own copy of
 * another box's bounding rectangle, and a shared collection returns the first overlay detail key
 * policy that its plugin builders produce, or a default one.
 */
namespace GrapeCity.DataVisualization.Chart {
	/// <summary>
	/// Returns plain objects as evaluation results; null stands for both a null value and a node
	/// kind the visitor does not handle.
	/// </summary>
	public class _PointPathExpressionEvaluationVisitor : ISyntaxTreeVisitor<object> {
		/// <summary>
		/// Root object of the evaluation, returned whenever an At node is visited.
		/// </summary>
		private IPointPathExpressionAdapter adapter;
		public _PointPathExpressionEvaluationVisitor(IPointPathExpressionAdapter adapter) {
			this.adapter = adapter;
		}
		/// <summary>
		/// Applies a binary operator to its already evaluated operands; for example, Add over
		/// literals 2 and 3 passes 2 and 3 to _AnyTypeExtension._add.
		/// </summary>
		public object _visitBinary(IBinaryExpressionSyntaxTree that) {
			// Both operands are always evaluated, left then right, before the kind is inspected,
			// including for AndAlso and OrElse.
			object left = _visit(that._leftOperand);
			object right = _visit(that._rightOperand);
			switch (that._kind) {
			case SyntaxTreeKind.Add:
				return _AnyTypeExtension._add(left, right);
			case SyntaxTreeKind.Subtract:
				return _AnyTypeExtension._subtract(left, right);
			case SyntaxTreeKind.Multiply:
				return _AnyTypeExtension._multiply(left, right);
			case SyntaxTreeKind.Divide:
				return _AnyTypeExtension._divide(left, right);
			case SyntaxTreeKind.Modulo:
				return _AnyTypeExtension._modulo(left, right);
			case SyntaxTreeKind.GreaterThan:
				return _AnyTypeExtension._greaterThan(left, right);
			case SyntaxTreeKind.GreaterThanOrEqual:
				return _AnyTypeExtension._greaterThanOrEqual(left, right);
			case SyntaxTreeKind.LessThan:
				return _AnyTypeExtension._lessThan(left, right);
			case SyntaxTreeKind.LessThanOrEqual:
				return _AnyTypeExtension._lessThanOrEqual(left, right);
			case SyntaxTreeKind.Equal:
				return _AnyTypeExtension._equal(left, right);
			case SyntaxTreeKind.NotEqual:
				return _AnyTypeExtension._notEqual(left, right);
			// AndAlso and OrElse receive two finished values, so the right side has already run
			// even when the left alone decides the result.
			case SyntaxTreeKind.AndAlso:
				return _AnyTypeExtension._and(left, right);
			case SyntaxTreeKind.OrElse:
				return _AnyTypeExtension._or(left, right);
			// Any binary kind not listed yields null rather than throwing.
			default:
				return null;
			}
		}
		/// <summary>
		/// Evaluates the operand first, then applies the unary kind to the result.
		/// </summary>
		public object _visitUnary(IUnaryExpressionSyntaxTree that) {
			object operand = _visit(that._operand);
			SyntaxTreeKind kind = that._kind;
			// IsTrue is checked ahead of the switch and turns the operand into a boolean through
			// _Shared.BooleanValue instead of an _AnyTypeExtension call.
			if (kind == SyntaxTreeKind.IsTrue) {
				return _Shared.BooleanValue(operand);
			}
			switch (kind) {
			case SyntaxTreeKind.Negate:
				return _AnyTypeExtension._negative(operand);
			case SyntaxTreeKind.UnaryPlus:
				return _AnyTypeExtension._positive(operand);
			case SyntaxTreeKind.Not:
				return _AnyTypeExtension._not(operand);
			// Unlisted unary kinds yield null.
			default:
				return null;
			}
		}
		/// <summary>
		/// Evaluates the condition and both branches before choosing, so the branch not taken is
		/// still computed.
		/// </summary>
		public object _visitConditional(IConditionalExpressionSyntaxTree that) {
			object condition = _visit(that._condition);
			object trueValue = _visit(that._trueExpression);
			object falseValue = _visit(that._falseExpression);
			// The condition is judged with _Shared.BooleanValue, the same conversion IsTrue uses,
			// so non-boolean values are accepted.
			if (_Shared.BooleanValue(condition)) {
				return trueValue;
			}
			return falseValue;
		}
		/// <summary>
		/// Reads a member whose name is computed, such as target[expr]; the argument value is
		/// converted to a string and used as the property name.
		/// </summary>
		public object _visitElementAccess(IElementAccessExpressionSyntaxTree that) {
			object target = _visit(that._expression);
			object argument = _visit(that._argumentExpression);
			// A null target or a null key yields null before any lookup is attempted.
			if (target == null || argument == null) {
				return null;
			}
			// Adapter targets resolve the name through their own point path lookup rather than
			// reading a native property.
			if (target is IPointPathExpressionAdapter) {
				return ((IPointPathExpressionAdapter)target)._getPointPathPropertyValue(GrapeCity.DataVisualization.TypeScript.Extensions.toString(argument));
			}
			return _NativeExtension.getPropertyValue(target, GrapeCity.DataVisualization.TypeScript.Extensions.toString(argument));
		}
		/// <summary>
		/// Reads a member whose name is fixed in the tree; unlike element access, the target is not
		/// checked for null here.
		/// </summary>
		public object _visitPropertyAccess(IPropertyAccessExpressionSyntaxTree that) {
			object target = _visit(that._expression);
			// Same adapter-first dispatch as element access, so a chain such as At then a name
			// asks the adapter for that name.
			if (target is IPointPathExpressionAdapter) {
				return ((IPointPathExpressionAdapter)target)._getPointPathPropertyValue(that._name);
			}
			return _NativeExtension.getPropertyValue(target, that._name);
		}
		/// <summary>
		/// Parentheses only affect grouping at parse time; evaluation is just the inner expression.
		/// </summary>
		public object _visitParents(IParenthesizedExpressionSyntaxTree that) {
			return _visit(that._expression);
		}
		/// <summary>
		/// Boolean kinds return fresh constants, while numeric and string kinds return the value
		/// stored in the node unchanged.
		/// </summary>
		public object _visitLiteral(ILiteralExpressionSyntaxTree that) {
			switch (that._kind) {
			case SyntaxTreeKind.TrueLiteral:
				return true;
			case SyntaxTreeKind.FalseLiteral:
				return false;
			case SyntaxTreeKind.NumericLiteral:
			case SyntaxTreeKind.StringLiteral:
				return that._value;
			case SyntaxTreeKind.NullLiteral:
				return null;
			default:
				return null;
			}
		}
		/// <summary>
		/// An identifier evaluates to its own name as a string, not to a looked-up value, so an
		/// identifier x yields the text x.
		/// </summary>
		public object _visitIdentifier(IIdentifierExpressionSyntaxTree that) {
			return that._name;
		}
		/// <summary>
		/// Ignores the node and returns the adapter supplied to the constructor.
		/// </summary>
		public object _visitAt(IIdentifierExpressionSyntaxTree that) {
			return this.adapter;
		}
		/// <summary>
		/// Single entry point for recursion; a missing subtree, such as an absent operand,
		/// evaluates to null.
		/// </summary>
		public object _visit(IExpressionSyntaxTree syntaxTree) {
			if (syntaxTree == null) {
				return null;
			}
			// The cast requires every node to derive from _ExpressionSyntaxTree; any other
			// IExpressionSyntaxTree implementation raises InvalidCastException here.
			return ((_ExpressionSyntaxTree)syntaxTree)._accept<object>(this);
		}
	}
	/// <summary>
	/// Node that represents the evaluation root; it satisfies IIdentifierExpressionSyntaxTree but
	/// dispatches to _visitAt, not _visitIdentifier.
	/// </summary>
	public class _AtExpressionSyntaxTree : _ExpressionSyntaxTree, IIdentifierExpressionSyntaxTree, IExpressionSyntaxTree {
		private string name;
		public string _name {
			get {
				return this.name;
			}
			private set {
				this.name = value;
			}
		}
		public _AtExpressionSyntaxTree() : base(SyntaxTreeKind.At) {
			// The name is fixed at construction and is never used by the evaluator, which ignores
			// this node's contents.
			_name = cz.j("", 62429);
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitAt(this);
		}
	}
	/// <summary>
	/// Kind is supplied by the caller, so this one class serves every binary operator listed in the
	/// visitor.
	/// </summary>
	public class _BinaryExpressionSyntaxTree : _ExpressionSyntaxTree, IBinaryExpressionSyntaxTree, IExpressionSyntaxTree {
		private IExpressionSyntaxTree leftOperand;
		private IExpressionSyntaxTree rightOperand;
		public IExpressionSyntaxTree _leftOperand {
			get {
				return this.leftOperand;
			}
			private set {
				this.leftOperand = value;
			}
		}
		public IExpressionSyntaxTree _rightOperand {
			get {
				return this.rightOperand;
			}
			private set {
				this.rightOperand = value;
			}
		}
		public _BinaryExpressionSyntaxTree(SyntaxTreeKind kind, IExpressionSyntaxTree left, IExpressionSyntaxTree right) : base(kind) {
			_leftOperand = left;
			_rightOperand = right;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitBinary(this);
		}
	}
	/// <summary>
	/// Holds the condition and both branch expressions for the ternary form.
	/// </summary>
	public class _ConditionalExpressionSyntaxTree : _ExpressionSyntaxTree, IConditionalExpressionSyntaxTree, IExpressionSyntaxTree {
		private IExpressionSyntaxTree condition;
		private IExpressionSyntaxTree trueExpression;
		private IExpressionSyntaxTree falseExpression;
		public IExpressionSyntaxTree _condition {
			get {
				return this.condition;
			}
			private set {
				this.condition = value;
			}
		}
		public IExpressionSyntaxTree _trueExpression {
			get {
				return this.trueExpression;
			}
			private set {
				this.trueExpression = value;
			}
		}
		public IExpressionSyntaxTree _falseExpression {
			get {
				return this.falseExpression;
			}
			private set {
				this.falseExpression = value;
			}
		}
		public _ConditionalExpressionSyntaxTree(IExpressionSyntaxTree condition, IExpressionSyntaxTree trueExpression, IExpressionSyntaxTree falseExpression) : base(SyntaxTreeKind.Conditional) {
			_condition = condition;
			_trueExpression = trueExpression;
			_falseExpression = falseExpression;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitConditional(this);
		}
	}
	/// <summary>
	/// Unlike most nodes, both children have public setters, so the tree can be changed after
	/// construction.
	/// </summary>
	public class _ElementAccessExpressionSyntaxTree : _ExpressionSyntaxTree, IElementAccessExpressionSyntaxTree, IExpressionSyntaxTree {
		private IExpressionSyntaxTree expression;
		private IExpressionSyntaxTree argumentExpression;
		public IExpressionSyntaxTree _expression {
			get {
				return this.expression;
			}
			set {
				this.expression = value;
			}
		}
		public IExpressionSyntaxTree _argumentExpression {
			get {
				return this.argumentExpression;
			}
			set {
				this.argumentExpression = value;
			}
		}
		public _ElementAccessExpressionSyntaxTree(IExpressionSyntaxTree expression, IExpressionSyntaxTree argumentExpression) : base(SyntaxTreeKind.ElementAccess) {
			_expression = expression;
			_argumentExpression = argumentExpression;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitElementAccess(this);
		}
	}
	/// <summary>
	/// Base of every node; the kind is set once in the constructor, and subclasses supply _accept
	/// to route the visitor to the right method.
	/// </summary>
	public abstract class _ExpressionSyntaxTree : IExpressionSyntaxTree {
		private SyntaxTreeKind kind;
		public abstract R _accept<R>(ISyntaxTreeVisitor<R> visitor);
		public SyntaxTreeKind _kind {
			get {
				return this.kind;
			}
			private set {
				this.kind = value;
			}
		}
		public _ExpressionSyntaxTree(SyntaxTreeKind kind) {
			_kind = kind;
		}
	}
	/// <summary>
	/// Static helpers that pair each node class with its SyntaxTreeKind, so callers cannot build,
	/// say, a unary node with a binary kind.
	/// </summary>
	public class _ExpressionSyntaxTreeFactory {
		public static IConditionalExpressionSyntaxTree _condition(IExpressionSyntaxTree condition, IExpressionSyntaxTree trueExpr, IExpressionSyntaxTree falseExpr) {
			return new _ConditionalExpressionSyntaxTree(condition, trueExpr, falseExpr);
		}
		public static IUnaryExpressionSyntaxTree _isTrue(IExpressionSyntaxTree expr) {
			return new _UnaryExpressionSyntaxTree(SyntaxTreeKind.IsTrue, expr);
		}
		public static IBinaryExpressionSyntaxTree _andAlso(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.AndAlso, left, right);
		}
		public static IBinaryExpressionSyntaxTree _orElse(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.OrElse, left, right);
		}
		public static IBinaryExpressionSyntaxTree _equal(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Equal, left, right);
		}
		public static IBinaryExpressionSyntaxTree _notEqual(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.NotEqual, left, right);
		}
		public static IBinaryExpressionSyntaxTree _greaterThan(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.GreaterThan, left, right);
		}
		public static IBinaryExpressionSyntaxTree _greaterThanOrEqual(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.GreaterThanOrEqual, left, right);
		}
		public static IBinaryExpressionSyntaxTree _lessThan(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.LessThan, left, right);
		}
		public static IBinaryExpressionSyntaxTree _lessThanOrEqual(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.LessThanOrEqual, left, right);
		}
		public static IBinaryExpressionSyntaxTree _add(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Add, left, right);
		}
		public static IBinaryExpressionSyntaxTree _subtract(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Subtract, left, right);
		}
		public static IBinaryExpressionSyntaxTree _multiply(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Multiply, left, right);
		}
		public static IBinaryExpressionSyntaxTree _divide(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Divide, left, right);
		}
		public static IBinaryExpressionSyntaxTree _modulo(IExpressionSyntaxTree left, IExpressionSyntaxTree right) {
			return new _BinaryExpressionSyntaxTree(SyntaxTreeKind.Modulo, left, right);
		}
		public static IUnaryExpressionSyntaxTree _negate(IExpressionSyntaxTree expr) {
			return new _UnaryExpressionSyntaxTree(SyntaxTreeKind.Negate, expr);
		}
		public static IUnaryExpressionSyntaxTree _unaryPlus(IExpressionSyntaxTree expr) {
			return new _UnaryExpressionSyntaxTree(SyntaxTreeKind.UnaryPlus, expr);
		}
		public static IUnaryExpressionSyntaxTree _not(IExpressionSyntaxTree expr) {
			return new _UnaryExpressionSyntaxTree(SyntaxTreeKind.Not, expr);
		}
		public static IElementAccessExpressionSyntaxTree _elementAccess(IExpressionSyntaxTree expr, IExpressionSyntaxTree argExpr) {
			return new _ElementAccessExpressionSyntaxTree(expr, argExpr);
		}
		public static IPropertyAccessExpressionSyntaxTree _propertyAccess(IExpressionSyntaxTree expr, string propertyName) {
			return new _PropertyAccessExpressionSyntaxTree(expr, propertyName);
		}
		public static IParenthesizedExpressionSyntaxTree _parens(IExpressionSyntaxTree expr) {
			return new _ParenthesizedExpressionSyntaxTree(expr);
		}
		/// <summary>
		/// Chooses the literal kind from the runtime value: null first, then the two TypeOf checks,
		/// and finally a cast to bool.
		/// </summary>
		public static ILiteralExpressionSyntaxTree _literal(object value) {
			if (value == null) {
				return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.NullLiteral, value);
			}
			// TypeOf results are compared with strings produced by cz.j; a match stores the value
			// as a numeric or string literal without conversion.
			if (GrapeCity.DataVisualization.TypeScript.Functions.TypeOf(value) == cz.j("", 60135)) {
				return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.NumericLiteral, value);
			}
			if (GrapeCity.DataVisualization.TypeScript.Functions.TypeOf(value) == cz.j("", 61731)) {
				return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.StringLiteral, value);
			}
			// Any value that is not null and matches neither TypeOf check is unboxed as bool, so a
			// non-boolean value raises InvalidCastException here.
			if ((bool)value) {
				return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.TrueLiteral, value);
			}
			if (!(bool)value) {
				return new _LiteralExpressionSyntaxTree(SyntaxTreeKind.FalseLiteral, value);
			}
			throw new AssertError(ErrorCode.UnsupportedLiteral, new object[] { value });
		}
		public static IIdentifierExpressionSyntaxTree _at() {
			return new _AtExpressionSyntaxTree();
		}
		public static IIdentifierExpressionSyntaxTree _ident(string name) {
			return new _IdentifierExpressionSyntaxTree(name);
		}
		public _ExpressionSyntaxTreeFactory() {
		}
	}
	public class _IdentifierExpressionSyntaxTree : _ExpressionSyntaxTree, IIdentifierExpressionSyntaxTree, IExpressionSyntaxTree {
		private string name;
		public string _name {
			get {
				return this.name;
			}
			private set {
				this.name = value;
			}
		}
		public _IdentifierExpressionSyntaxTree(string name) : base(SyntaxTreeKind.Identifier) {
			_name = name;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitIdentifier(this);
		}
	}
	public class _LiteralExpressionSyntaxTree : _ExpressionSyntaxTree, ILiteralExpressionSyntaxTree, IExpressionSyntaxTree {
		private object value;
		public object _value {
			get {
				return this.value;
			}
			set {
				this.value = value;
			}
		}
		public _LiteralExpressionSyntaxTree(SyntaxTreeKind kind, object value) : base(kind) {
			_value = value;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitLiteral(this);
		}
	}
	public class _ParenthesizedExpressionSyntaxTree : _ExpressionSyntaxTree, IParenthesizedExpressionSyntaxTree, IExpressionSyntaxTree {
		private IExpressionSyntaxTree expression;
		public IExpressionSyntaxTree _expression {
			get {
				return this.expression;
			}
			private set {
				this.expression = value;
			}
		}
		public _ParenthesizedExpressionSyntaxTree(IExpressionSyntaxTree expression) : base(SyntaxTreeKind.Parenthesized) {
			_expression = expression;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitParents(this);
		}
	}
	public class _PropertyAccessExpressionSyntaxTree : _ExpressionSyntaxTree, IPropertyAccessExpressionSyntaxTree, IExpressionSyntaxTree {
		private IExpressionSyntaxTree expression;
		private string name;
		public IExpressionSyntaxTree _expression {
			get {
				return this.expression;
			}
			private set {
				this.expression = value;
			}
		}
		public string _name {
			get {
				return this.name;
			}
			private set {
				this.name = value;
			}
		}
		public _PropertyAccessExpressionSyntaxTree(IExpressionSyntaxTree expression, string name) : base(SyntaxTreeKind.PropertyAccess) {
			_expression = expression;
			_name = name;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitPropertyAccess(this);
		}
	}
	public class _UnaryExpressionSyntaxTree : _ExpressionSyntaxTree, IUnaryExpressionSyntaxTree, IExpressionSyntaxTree {
		private IExpressionSyntaxTree operand;
		public IExpressionSyntaxTree _operand {
			get {
				return this.operand;
			}
			private set {
				this.operand = value;
			}
		}
		public _UnaryExpressionSyntaxTree(SyntaxTreeKind kind, IExpressionSyntaxTree operant) : base(kind) {
			_operand = operant;
		}
		public override R _accept<R>(ISyntaxTreeVisitor<R> visitor) {
			return visitor._visitUnary(this);
		}
	}
	/// <summary>
	/// Holds its own copy of a bounding rectangle; later changes to the source box do not affect
	/// it.
	/// </summary>
	public class BoxBounded : IBoxBounded, IQueryInterface {
		private readonly IRectangle rectangle;
		/// <summary>
		/// Returns null if the box is null or reports no rectangle; otherwise wraps a copy of the
		/// rectangle it reports now.
		/// </summary>
		public static IBoxBounded _pack(IBoxBounded box) {
			if (box != null) {
				IRectangle rect = box._getBoundingRectangle();
				if (rect != null) {
					return new BoxBounded(rect);
				}
			}
			return null;
		}
		/// <summary>
		/// Stores rect.clone() so the caller's rectangle and this object's rectangle are separate
		/// instances.
		/// </summary>
		protected BoxBounded(IRectangle rect) {
			this.rectangle = rect.clone();
		}
		/// <summary>
		/// Returns a new clone on each call, so callers that change the result leave the stored
		/// rectangle as it was.
		/// </summary>
		public IRectangle _getBoundingRectangle() {
			return this.rectangle.clone();
		}
		/// <summary>
		/// Answers only for the single name compared here and returns itself; every other name gets
		/// null.
		/// </summary>
		public IQueryInterface queryInterface(string name) {
			if (name == cz.j("", 60019)) {
				return this;
			}
			return null;
		}
	}
	/// <summary>
	/// Plugin-backed collection of overlay detail key policy builders, shared through the lazily
	/// created instance.
	/// </summary>
	public class _BuildInOverlayDetailKeyPolicyBuilderCollection : _BuildInObjectCollection<IOverlayDetailKeyPolicyBuilder> {
		/// <summary>
		/// Shared instance, created on the first call to _buildInOverlayDetailKeys.
		/// </summary>
		private static _BuildInOverlayDetailKeyPolicyBuilderCollection instance;
		public const string _pluginType = "Compatible";
		/// <summary>
		/// Synchronized on a static method takes a lock on the type, so threads calling at the same
		/// time still get a single instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static _BuildInOverlayDetailKeyPolicyBuilderCollection _buildInOverlayDetailKeys() {
			if (instance == null) {
				// The built-in list starts empty, so the builders come from what _objects supplies
				// from plugins and options.
				instance = new _BuildInOverlayDetailKeyPolicyBuilderCollection(new System.Collections.Generic.List<IOverlayDetailKeyPolicyBuilder>(), cz.j("", 58046));
			}
			return instance;
		}
		public _BuildInOverlayDetailKeyPolicyBuilderCollection(System.Collections.Generic.List<IOverlayDetailKeyPolicyBuilder> extractors, string pluginType) : base(extractors, pluginType) {
		}
		/// <summary>
		/// Plugins that do not implement the builder interface are mapped to null here.
		/// </summary>
		protected override IOverlayDetailKeyPolicyBuilder _convert(IPlugin plugin) {
			if (plugin is IOverlayDetailKeyPolicyBuilder) {
				return (IOverlayDetailKeyPolicyBuilder)plugin;
			}
			return null;
		}
		/// <summary>
		/// Returns the first non-null policy produced in the order _objects yields builders; for
		/// example, if the first builder returns null and the second returns a policy, the second
		/// one wins.
		/// </summary>
		public IOverlayDetailKeyPolicy _overlayDetailKey(System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null) {
			foreach (_BuildInObjectInfo<IOverlayDetailKeyPolicyBuilder> info in _objects(pluginOptions, pluginCollection)) {
				IOverlayDetailKeyPolicy policy = info.item._buildOverlayDetailKeyPolicy();
				if (policy != null) {
					return policy;
				}
			}
			// Reached when no builder yields a policy, including when there are none, so the
			// method never falls through without a policy object from the default builder.
			return _DefaultOverlayDetailKeyPolicyBuilder._overlayDetailKeyPolicyBuilder._buildOverlayDetailKeyPolicy();
		}
	}
}
