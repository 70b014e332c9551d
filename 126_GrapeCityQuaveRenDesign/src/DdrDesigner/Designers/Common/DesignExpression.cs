using System;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common
{
    /// <summary>
    /// Represents the designer for the <see cref="ExpressionInfo"/> instances.
    /// </summary>
    internal class DesignExpression : ItemDesignerBase<ExpressionInfo>
    {
        private readonly ExpressionInfoCollection _expressions;
        private readonly Action<int, DesignExpression> _itemChanged;

        /// <summary>
        /// Return the instance of a designer with <see cref="ExpressionInfo.EmptyString"/> expression.
        /// </summary>
        public static DesignExpression Null
        {
            // Every read returns a new detached designer; Index is -1 for it, so changes never
            // reach a collection.
            get { return new DesignExpression(null, ExpressionInfo.EmptyString); }
        }

        /// <summary>
        /// Gets the property descriptor for the <see cref="Expression"/> property.
        /// </summary>
        public PropertyDescriptor ExpressionProperty { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignExpression"/> class with the expression.
        /// </summary>
        /// <param name="expressions">The expression collection.</param>
        /// <param name="expression">The expression.</param>
        /// <param name="itemChanged">The callback to execute, when the expression has been changed.</param>
        public DesignExpression(ExpressionInfoCollection expressions, ExpressionInfo expression, Action<int, DesignExpression> itemChanged = null) : base(expression)
        {
            _expressions = expressions;
            _itemChanged = itemChanged;

            Component = expression;
            ExpressionProperty = AddProperty(this, x => x.Expression, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
        }

        /// <summary>
        /// Gets the index of-according to the expression collection-this designer.
        /// </summary>
        private int Index
        {
            // The index is taken from the text after the last '.' in the site name, for example
            // "Items.3" gives 3. A suffix that is not a number throws FormatException.
            get
            {
                var site = Site;
                if (site == null) return -1;
                // The Site property is read again here instead of the local copy.
                var dot = Site.Name.LastIndexOf('.');
                var number = dot < 0 ? Site.Name : Site.Name.Substring(dot + 1);
                return int.Parse(number);
            }
        }

        /// <summary>
        /// Gets or sets the expression.
        /// </summary>
        [ExpressionBaseType(typeof(string))]
        public ExpressionInfo Expression
        {
            get => Component;
            set
            {
                if (Equals(Component, value))
                    return;
                // The component is replaced even when the designer has no site, but the collection
                // and callback are updated only when the index is known.
                Component = value;
                var index = Index;
                if (index < 0) return;
                _expressions[index] = value;
                _itemChanged?.Invoke(index, this);
            }
        }

        /// <summary>
        /// Returns a string representation the expression.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString() => Component.ToString();
    }

    /// <summary>
    /// Represents the designer for the <see cref="ExpressionInfoCollection"/> instances.
    /// </summary>
    internal class DesignExpressionCollection : DesignCollection<ExpressionInfo, DesignExpression>
    {
        private readonly ExpressionInfoCollection _expressions;

        internal DesignExpressionCollection(ExpressionInfoCollection expressions)
        {
            _expressions = expressions ?? throw new ArgumentNullException(nameof(expressions));
            Initialize(expressions);
        }

        protected override ExpressionInfo CreateItem(Type type)
        {
            // New items start as an empty string expression.
            return ExpressionInfo.FromString(string.Empty);
        }
        public override DesignExpression CreateDesigner(ExpressionInfo item)
        {
            // Every designer shares the source collection and calls back so the list can raise
            // ItemChanged.
            return new DesignExpression(_expressions, item, ExpressionChanged);
        }

        private void ExpressionChanged(int index, DesignExpression expressionInfo)
        {
            OnListChanged(ListChangedType.ItemChanged, index, expressionInfo);
        }
    }
}
