/*
 * An expression collection editor whose only item editor is a TypedValueEditor for the selected
 * DesignExpression. The editor starts disabled and is enabled on the first non-null selection.
 * After that it shows each selection's value, or null when nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel
{
    internal sealed class ExpressionsCollectionEditor : CollectionEditor<ExpressionInfo, DesignExpression>
    {
        private TypedValueEditor _valueEditor;

        public ExpressionsCollectionEditor(IServiceProvider serviceProvider, DesignCollection<ExpressionInfo, DesignExpression> collection)
            : base(serviceProvider, collection)
        {
            Initialize();
        }

        /// <summary>
        /// A null selection leaves Enabled as it is but still clears the value. The base update
        /// runs after the value editor has been updated.
        /// </summary>
        protected override void OnUpdateItemEditors(DesignExpression selectedItem)
        {
            if (selectedItem != null)
                _valueEditor.Enabled = true;

            _valueEditor.Value = selectedItem;

            base.OnUpdateItemEditors(selectedItem);
        }

        /// <summary>
        /// Because this is an iterator, _valueEditor is assigned only when the returned sequence is
        /// enumerated, which has to happen before OnUpdateItemEditors reads it.
        /// </summary>
        protected override IEnumerable<Control> CreateItemEditors()
        {
            _valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ValueLabel, DesignExpression.Null, "Expression")
            { Enabled = false };

            yield return _valueEditor;
        }
    }
}
