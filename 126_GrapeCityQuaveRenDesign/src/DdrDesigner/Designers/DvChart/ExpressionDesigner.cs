/*
 * Shows one chart field item in the property grid. Expression reads and writes the item's Value.
 * When name editing is allowed, a Caption property with an expression editor is also added. Once
 * the designer is sited, the number after the last dot of its site name is its slot in the shared
 * item list, and edits are written through to that slot. Without a site the index is -1, so only
 * the designer's own component changes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.QuaveRen.Rendering.Components.Filterable;
using GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal sealed class ExpressionDesigner : ItemDesignerBase, IItemDesigner<PageReportModel.DV.FieldItem>, IReportItemChild
	{
		private readonly Collection<PageReportModel.DV.FieldItem> _expressions;

		public PropertyDescriptor ExpressionProperty { get; }

		public PropertyDescriptor ExpressionNameProperty { get; }

		public PageReportModel.ReportItem Parent { get; }

		public ExpressionDesigner(
			Collection<PageReportModel.DV.FieldItem> expressions,
			PageReportModel.DV.FieldItem expression,
			PageReportModel.ReportItem parent,
			bool allowNameEdit = false)
		{
			Parent = parent;
			_expressions = expressions;
			Component = expression;
			// The field-list converter shapes how the expression is edited, and the filter
			// attribute is given the Aggregate and Document Map node names.
			ExpressionProperty = AddProperty<ExpressionDesigner>(this, (x => x.Expression),
				new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)),
				new ExpressionNodeFilterAttribute(new[] { "Aggregate", "Document Map" }));
			if (allowNameEdit)
			{
				AddProperty<ExpressionDesigner>(this, (x => x.Caption),
					new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
					new DescriptionAttribute(Resources.Ddr.Resources.DvDataFieldName));
			}
		}

		private int Index
		{
			get
			{
				// For example, the site name "Expressions.3" gives index 3. With no site or no dot
				// the result is -1. A non-numeric tail makes int.Parse throw.
				var dotIndex = Site?.Name.LastIndexOf('.') ?? -1;
				if (dotIndex < 0)
					return -1;

				return int.Parse(Site.Name.Substring(dotIndex + 1));
			}
		}

		[Browsable(false)]
		public PageReportModel.DV.FieldItem Component { get; private set; }

		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo Expression
		{
			get { return Component.Value; }

			set
			{
				if (Equals(Component, value))
					return;
				Component.Value = value;
				// When sited, the list slot is set to the designer's component.
				if (Index >= 0)
				{
					_expressions[Index] = Component;
				}
			}
		}

		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo Caption
		{
			get { return (ExpressionInfo)Component.Caption; }

			set
			{
				if (Equals(Component, value))
					return;
				// The caption is kept as a plain string, so only the string form of the edited
				// expression is stored.
				Component.Caption = (string)value;
				if (Index >= 0)
				{
					// This writes to whatever item occupies that slot, so it relies on the site
					// index matching the list position.
					_expressions[Index].Caption = (string)value;
				}
			}
		}

		public override string ToString() => Component.Value.GetDisplayName();
	}
}
