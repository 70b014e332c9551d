/*
 * Groups two editors for one component in a smart panel: a NameVisibilityTagEnabledEditor created
 * with a false flag, then a label-above editor bound to its DataField property.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog.Editor
{
    internal sealed class NameVisibilityTagDataFieldEditor : SmartPanelControlGroupingBase
    {
        public NameVisibilityTagDataFieldEditor(IServiceProvider serviceProvider, IComponent component) : base(serviceProvider, component) { }
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            Controls.Add(new NameVisibilityTagEnabledEditor(ServiceProvider, _component as IComponent, false));
            Controls.Add(new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.DataFieldLabel, _component as IComponent, "DataField"));
        }
    }
}
