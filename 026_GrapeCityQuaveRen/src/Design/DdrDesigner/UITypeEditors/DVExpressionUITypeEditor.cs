/*
 * A property editor whose drop-down offers one action that opens DVExpressionForm and converts the
 * edited text back to the property's value through the property's converter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors
{
	public class DVExpressionUITypeEditor : ActionDropDownTypeEditor
	{
		protected override IEnumerable<TypeEditorAction> GetActions(ITypeDescriptorContext context, IServiceProvider provider)
		{
			return new[]
			{
				new SimpleTypeEditorAction(CommonResources.ValueExpression, ShowExpressionForm)
			};
		}


		/// <summary>
		/// Returns the incoming value unchanged when there is no converter, no IUIService to show
		/// the dialog, or the dialog is cancelled. It also returns it when the text is unchanged
		/// and IsDefaultValue holds. A null value is edited as an empty string.
		/// </summary>
		private object ShowExpressionForm(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var converter = context.PropertyDescriptor.Converter;
			if (converter == null)
				return value;
			var form = new DVExpressionForm(UiTypeEditorHelper.GetService<IDesignerHost>(context), context);

			var expressionString = value == null ? string.Empty : converter.ConvertToString(context, value);
			form.Expression = expressionString;

			var service = UiTypeEditorHelper.GetService<IUIService>(context);

			if (service == null)
				return value;

			if (service.ShowDialog(form) == DialogResult.Cancel)
				return value;
			if ((form.Expression ?? string.Empty).Equals(expressionString) && IsDefaultValue(value))
				return value;

			return converter.ConvertFromString(context, form.Expression);
		}
	}
}
