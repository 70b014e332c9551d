/*
 * Edits one expression of a collection in the property grid with a fields-list converter and, when
 * built with a number, a read-only name such as GroupExpression3. When the designer is sited,
 * setting the expression also replaces the collection item at the position taken from the site
 * name. The two-argument constructor leaves Name null.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class ExpressionDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
	{
		private readonly ExpressionInfoCollection _expressions;

		public PropertyDescriptor ExpressionProperty { get; private set;}

		public ExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression, int id)
			: this(expressions, expression)
		{
			Name = $"GroupExpression{id}";
			AddProperty(this, x => x.Name);
		}

		public ExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression)
		{
			_expressions = expressions;
			Component = expression;

			ExpressionProperty =  AddProperty(this, x => x.Expression, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
		}

		private int Index
		{
			get
			{
				// An unsited designer, or a site name without a dot, gives -1. For a site name
				// ending in ".2" the index is 2, and a non-numeric suffix makes int.Parse throw
				// FormatException.
				if (Site == null)
					return -1;
				var index = Site.Name.LastIndexOf('.');
				if (index < 0)
					return -1;

				return int.Parse(Site.Name.Substring(index + 1));
			}
		}

		#region IExpressionClient region

		[Browsable(false)]
		public ExpressionInfo Component { get; private set; }

		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo Expression
		{
			get { return Component; }
			set
			{
				if (Equals(Component, value))
					return;
				Component = value;
				var index = Index;
				if (index >= 0)
					_expressions[index] = value;
			}
		}

		[ReadOnly (true)]
		public string Name { get; }

		#endregion
	}
}
