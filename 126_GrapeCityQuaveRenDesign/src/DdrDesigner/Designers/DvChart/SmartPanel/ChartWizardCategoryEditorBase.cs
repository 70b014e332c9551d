/*
 * Shared base for the chart wizard's category editors. It owns the group heading, the field editor
 * and the sort editor, and on each resize it lays them out as a heading row above two side-by-side
 * editors.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    using System;

    internal class ChartWizardCategoryEditorBase : ChartWizardFieldEditorBase
    {
        protected ControlGroupHeadingLabel _label;
        protected TypedValueEditor _fieldValue;
        protected TypedValueEditor _sort;

        public ChartWizardCategoryEditorBase(IServiceProvider provider, DvChartDesigner chartDesigner,
            string label)
            : base(provider, chartDesigner)
        {
            _label = new ControlGroupHeadingLabel(ServiceProvider) { Text = label };
        }

        protected virtual void ArrangeItems()
        {
            // Derived constructors create the editors after this base constructor has run, so a
            // resize before then finds _fieldValue null and skips layout.
            if (_fieldValue != null)
            {
                int indention = LayoutUtils.GetIndention(ControlRendering, _label);
                int gutter = LayoutUtils.GetGutter(ControlRendering, _fieldValue, _sort);

                _label.Top = 0;
                _label.Width = Width;
                _label.Left = indention;

                _fieldValue.Top = _label.Bottom;
                // Splits the width in half around the gutter and indent. With Width 300, gutter 12
                // and indention 10, the field editor spans 10 to 149 and the sort editor spans 161
                // to 300.
                _fieldValue.Width = Width / 2 - gutter / 2 - indention / 2;
                _fieldValue.Left = indention;

                _sort.Top = _label.Bottom;
                _sort.Width = Width / 2 - gutter / 2 - indention / 2;
                _sort.Left = Width / 2 + gutter / 2 + indention / 2;

                Height = _fieldValue.Bottom;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }
    }
}
