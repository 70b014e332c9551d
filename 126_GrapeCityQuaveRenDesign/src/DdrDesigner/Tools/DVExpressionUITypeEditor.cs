/*
 * Adds a single value-expression action to a drop-down property editor, and that action opens
 * DVExpressionForm. The current value is turned into text with the property's converter, shown in
 * the dialog, and the edited text is converted back. The original value comes back unchanged when
 * there is no converter, no IUIService, a cancelled dialog, or unchanged text on a value that
 * IsDefaultValue accepts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal class DVExpressionUITypeEditor : ActionDropDownTypeEditor
    {
        protected override IEnumerable<TypeEditorAction> GetActions(ITypeDescriptorContext context, IServiceProvider provider)
        {
            return new SimpleTypeEditorAction[]
            {
                new SimpleTypeEditorAction( CommonResources.ValueExpression, ShowExpressionForm ),
            };
        }

        private object ShowExpressionForm(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TypeConverter converter = context.PropertyDescriptor.Converter;
            if (converter == null)
                return value;

            DVExpressionForm expressionForm = new DVExpressionForm(DesignerServiceHelper.GetService<IDesignerHost>(context), context);

            // A null value is shown as an empty expression rather than being passed to the
            // converter.
            string expression = value != null ? converter.ConvertToString(context, value) : string.Empty;
            expressionForm.Expression = expression;

            IUIService uiService = DesignerServiceHelper.GetService<IUIService>(context);
            if (uiService == null)
                return value;

            if (uiService.ShowDialog(expressionForm) == DialogResult.Cancel)
                return value;

            string newExpression = expressionForm.Expression ?? string.Empty;
            // Unchanged text on a default value returns the same object instead of a freshly
            // converted one.
            if (newExpression.Equals(expression) && IsDefaultValue(value))
                return value;

            return converter.ConvertFromString(context, expressionForm.Expression);
        }
    }
}
