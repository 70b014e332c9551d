/*
 * Edits one filter value expression in the property grid with a parent fields-list converter and a
 * read-only name such as FilterValue1. When the designer is sited, changing the expression
 * replaces the collection item at the index parsed from the last dotted segment of the site name.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class FitlerValueExpressionDesigner : ItemDesignerBase, IItemDesigner<ExpressionInfo>
	{
		private readonly ExpressionInfoCollection _expressions;

		public PropertyDescriptor ExpressionProperty { get; private set;}

		public FitlerValueExpressionDesigner(ExpressionInfoCollection expressions, ExpressionInfo expression, int id)
		{
			_expressions = expressions;
			Component = expression;

			ExpressionProperty = AddProperty(this, x => x.Expression,
				new TypeConverterAttribute(typeof(ParentFieldsListStringExpressionInfoConverter)));
			Name = $"FilterValue{id}";
			AddProperty(this, x=>x.Name);
		}

		private int Index
		{
			get
			{
				if (Site == null)
					return -1;
				var index = Site.Name.LastIndexOf('.');
				if (index < 0)
					return -1;

				// For a site name ending in ".0" this yields 0; a non-numeric suffix throws.
				return int.Parse(Site.Name.Substring(index + 1));
			}
		}

		#region IExpressionClient region

		[Browsable(false)]
		public ExpressionInfo Component { get; private set; }

		[ExpressionBaseType(typeof (string))]
		public ExpressionInfo Expression
		{
			get { return Component; }
			set
			{
				// object.Equals handles nulls, so assigning the same value, or null over null,
				// changes nothing; an unsited designer updates only its own Component.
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
