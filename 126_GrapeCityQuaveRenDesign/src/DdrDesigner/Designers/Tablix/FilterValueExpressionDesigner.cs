/*
 * Edits one filter value expression at design time and writes changes back into the shared
 * expression collection. The slot to write comes from the number after the last dot in the site
 * name. If the designer is not sited, or its site name has no dot, only its own Component changes.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class FilterValueExpressionDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
	{
		private readonly ExpressionInfoCollection _expressions;

		public PropertyDescriptor ExpressionProperty { get; private set; }

		public FilterValueExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression, int id)
		{
			_expressions = expressions;
			Component = expression;
			ExpressionProperty = AddProperty(this, x => x.Expression, new TypeConverterAttribute(typeof(ParentFieldsListStringExpressionInfoConverter)));
			Name = $"FilterValue{id}";
			AddProperty(this, x => x.Name);
		}

		private int Index
		{
			get
			{
				var site = Site;
				if (site == null)
				{
					return -1;
				}

				// A site name such as "Values.2" parses to index 2, which is the collection slot
				// this designer writes to.
				var dotPosition = Site.Name.LastIndexOf('.');
				return dotPosition >= 0 ? int.Parse(Site.Name.Substring(dotPosition + 1)) : -1;
			}
		}

		[Browsable(false)]
		public ExpressionInfo Component { get; private set; }

		[Rdl.ExpressionBaseType(typeof(string))]
		public ExpressionInfo Expression
		{
			get => Component;
			set
			{
				// An equal value returns early and leaves both Component and the collection
				// untouched.
				if (Equals(Component, value))
				{
					return;
				}

				Component = value;
				var index = Index;
				if (index >= 0)
				{
					_expressions[index] = value;
				}
			}
		}

		[ReadOnly(true)]
		public string Name { get; }
	}
}
