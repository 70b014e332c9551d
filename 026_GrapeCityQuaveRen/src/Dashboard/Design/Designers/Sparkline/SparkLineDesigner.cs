/*
 * Design-time editors for a custom report item's filters and dataset parameters. Each collection
 * editor wraps model objects in designer wrappers and keeps the item's CustomData lists in step
 * with the grid: creating an entry adds the model object to the list before returning its wrapper,
 * and destroying an entry removes it. Parameter wrappers also carry the owning component, so the
 * expression editor can reach the designer host through that component's site.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Dashboard.Design.Designers.Sparkline
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
	internal sealed class FilterCollectionEditor : CollectionEditor
	{
		public FilterCollectionEditor(Type type) : base(type)
		{
		}

		/// <summary>
		/// The new filter is added to the item's filter list at once, and the editor then works on
		/// the wrapper rather than the raw filter.
		/// </summary>
		protected override object CreateInstance(Type itemType)
		{
			var filter = new Filter();
			((CustomReportItem) Context.Instance).CustomData.Filters.Add(filter);
			return new FilterDesigner(filter);
		}

		protected override void DestroyInstance(object instance)
		{
			var designer = (FilterDesigner) instance;
			((CustomReportItem) Context.Instance).CustomData.Filters.Remove(designer.Filter);
			base.DestroyInstance(instance);
		}
	}

	internal sealed class FilterValueCollectionDesigner : CollectionEditor
	{
		public FilterValueCollectionDesigner(Type type) : base(type)
		{
		}

		protected override object CreateInstance(Type itemType)
		{
			// New filter values start as the empty-string expression and are not linked to any
			// model list here.
			return ExpressionInfo.EmptyString;
		}
	}

	internal class ExpressionUiTypeEditor : ActionDropDownTypeEditor
	{
		protected override IEnumerable<TypeEditorAction> GetActions(ITypeDescriptorContext context,
			IServiceProvider provider)
		{
			return new SimpleTypeEditorAction[]
			{
				new SimpleTypeEditorAction(Resources.ValueExpression, ShowExpressionForm)
			};
		}

		/// <summary>
		/// Returns the incoming value unchanged when the property has no converter, the wrapper has
		/// no owning component, or the dialog is cancelled.
		/// </summary>
		private object ShowExpressionForm(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var converter = context.PropertyDescriptor.Converter;
			if (converter == null)
				return value;
			var component = ((DatasetParameterDesigner) context.Instance).Context;
			if (component == null)
				return value;
			var form = new ExpressionForm((IDesignerHost) component.Site.Container);
			var exp = value == null
				? string.Empty
				: converter.ConvertToString(context, value);
			form.Expression = exp;
			if (form.ShowDialog() == DialogResult.Cancel)
				return value;
			// If the text is unchanged and the value is the default, the original object is kept;
			// otherwise the edited text is parsed back through the converter.
			return (form.Expression ?? string.Empty).Equals(exp) && IsDefaultValue(value)
				? value
				: converter.ConvertFromString(context, form.Expression);
		}
	}

	internal sealed class DatasetParameterDesigner
	{
		public readonly Parameter Parameter;
		public readonly IComponent Context;

		/// <summary>
		/// With no context, the expression editor leaves the value unchanged.
		/// </summary>
		public DatasetParameterDesigner(Parameter parameter, IComponent context = null)
		{
			Parameter = parameter;
			Context = context;
		}

		[ResourceDescription("ParameterNameDescription")]
		public string Name
		{
			get { return Parameter.Name; }
			set { Parameter.Name = value; }
		}

		[ResourceDescription("ParameterValueDescription")]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionUiTypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Value
		{
			// Reads and writes go straight through to the wrapped Parameter, so grid edits change
			// the model directly.
			get => Parameter.Value;
			set => Parameter.Value = value;
		}
	}

	internal sealed class ParameterCollection :
		List<DatasetParameterDesigner>
	{
		public ParameterCollection(IEnumerable<Parameter> parameters, IComponent component)
		{
			// Every wrapper shares the same component, which is what gives the expression editor
			// access to the designer host.
			AddRange(parameters
				.Select(item => new DatasetParameterDesigner(item, component)));
		}
	}

	internal sealed class ParameterCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Hides the help button and turns on the grid's description pane so the
		/// ResourceDescription texts show; the grid is looked for inside the form's first control,
		/// and if none is found the form is returned as built.
		/// </summary>
		protected override CollectionEditor.CollectionForm CreateCollectionForm()
		{
			CollectionForm builtForm = base.CreateCollectionForm();
			builtForm.HelpButton = false;
			var propertyGrid = builtForm.Controls[0].Controls
				.OfType<PropertyGrid>()
				.FirstOrDefault();
			if (propertyGrid != null)
			{
				propertyGrid.HelpVisible = true;
			}

			return builtForm;
		}

		public ParameterCollectionEditor(Type type) : base(type)
		{
		}

		protected override object CreateInstance(Type itemType)
		{
			var ds = (CustomReportItem) Context.Instance;
			var coll = ds.CustomData.DataSetParameters;
			// The name is chosen before the add, so it is checked only against the parameters
			// already in the list.
			var param = new Parameter { Name = GetNextParameterName(coll) };
			coll.Add(param);
			return new DatasetParameterDesigner(param, ds);
		}

		protected override void DestroyInstance(object instance)
		{
			var designer = (DatasetParameterDesigner) instance;
			((CustomReportItem) Context.Instance).CustomData.DataSetParameters.Remove(designer.Parameter);
			base.DestroyInstance(instance);
		}

		/// <summary>
		/// Example: with "parameter1" and "Parameter3" present, "Parameter1" matches ignoring case,
		/// so the loop moves on and returns "Parameter2".
		/// </summary>
		private static string GetNextParameterName(IList<Parameter> collection)
		{
			int suffix = 1;
			const string prefix = "Parameter";
			string name;
			do
			{
				name = prefix + suffix++;
			} while (collection.Any(x => string.Equals(name, x.Name, StringComparison.InvariantCultureIgnoreCase)));

			return name;
		}
	}
}
