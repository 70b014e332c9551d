/*
 * Shows a titled group of editors for a line's style, color and width, and adds a line-position
 * editor when the target object has that property. The constructor stores the target, builds the
 * editors through the virtual CreateEditors, places them in a grid inside a category, and makes
 * that category the only child control. Subclasses can aim the editors at another object by
 * overriding LineStyleComponent, or reshape the grid by overriding CreateEditors.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;

using ControlContainer = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.DesignerActionContainer;
using SuspendLayoutTransaction = GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class LineStyleEditor : ControlContainer
    {
        protected readonly object _component;

        public LineStyleEditor(IServiceProvider provider, object component, string groupTitle) : base(provider, false)
        {
            // Assigned before CreateEditors runs, because this virtual call from the constructor
            // reaches overrides that read _component before their own constructor bodies have run.
            _component = component;
            Control category = Category(groupTitle, new Control[] { Grid(CreateEditors(), true) });
            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();
                Controls.Add(category);
            }
        }

        protected virtual object LineStyleComponent
        {
            get { return _component; }
        }

        /// <summary>
        /// Returns a 2 by 2 grid with style and color on the first row and width on the second. The
        /// bottom-right cell stays null unless a position editor is added.
        /// </summary>
        protected virtual Control[,] CreateEditors()
        {
            var lineStyle = ComponentProperty.Create(LineStyleComponent, "Style");
            var cbLineStyle = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.LineStyleLabel, lineStyle);

            var color = ComponentProperty.Create(LineStyleComponent, "Color");
            var cbColor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.LineColorLabel, color);

            var width = ComponentProperty.Create(LineStyleComponent, "Width");
            var cbWidth = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.WidthLabel, width);

            var cells = new Control[2, 2];
            cells[0, 0] = cbLineStyle;
            cells[0, 1] = cbColor;
            cells[1, 0] = cbWidth;
            // The position editor is added only for an ItemDesignerBase whose property list has
            // LinePosition; passing true to Find ignores case.
            if (LineStyleComponent is ItemDesignerBase && ((ItemDesignerBase)LineStyleComponent).GetProperties().Find("LinePosition", true) != null)
            {
                var linePosition = ComponentProperty.Create(LineStyleComponent, "LinePosition");
                var cbPosition = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove,
                DvChartSmartPanel.LinePositionLabel, linePosition);
                cells[1, 1] = cbPosition;
            }
            return cells;
        }
    }
}
