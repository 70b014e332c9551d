/*
 * Mouse behavior for report items that show a small field-selector icon in their top-right corner.
 * Entering the item turns the icon on and leaving turns it off. A left click on the icon opens a
 * context menu: data-set fields when the item sits in the body section, global expressions
 * otherwise. Picking a field turns it into a value expression and a DataElementName on the
 * designer, but a parent item designer is offered the choice first. Every handler passes the event
 * on to the MovableBehavior base afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal class FieldSelectorBehavior : MovableBehavior
    {
        private const int FieldSelectorYPadding = 2;
        private readonly ReportItemDesigner _designer;
        private readonly IFieldSelectorDesigner _fieldSelectorDesigner;

        /// <summary>
        /// With a null designer or component, both fields stay unset.
        /// </summary>
        public FieldSelectorBehavior(ReportItemDesigner designer) : base(designer)
        {
            if (designer == null || designer.Component == null)
                return;
            _designer = designer;
            // The designer's field-selector capabilities; the value is null if the designer does
            // not implement IFieldSelectorDesigner.
            _fieldSelectorDesigner = designer as IFieldSelectorDesigner;
        }

        public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
        {
            var glyph = g as FieldSelectorGlyph;
            if (glyph != null)
            {
                // The click must land on the icon's rectangle, use the left button, and happen
                // while the icon is both shown and enabled.
                if (glyph.FieldSelectorBounds.Contains(mouseLoc) &&
                    button == MouseButtons.Left && _fieldSelectorDesigner.ShowFieldSelector &&
                    _fieldSelectorDesigner.FieldSelectorEnabled)
                {
                    ContextMenuStrip cms;
                    if (_designer.ParentSectionIsBody)
                        cms = FieldSelectorHelper.BuildFieldSelector(_designer, OnFieldSelectorItemClick);
                    else
                        cms = FieldSelectorHelper.BuildGlobalSelector(_fieldSelectorDesigner);
                    var parentRect = _designer.BehaviorService.ControlRectInAdornerWindow(_designer);
                    // The menu is placed in the designer control's coordinates: x is the icon's
                    // left edge minus the control's left edge in the adorner window, and y sits
                    // just below the icon. For example, icon left 180, control left 100 and icon
                    // height 16 give (80, 18).
                    var point = new Point(glyph.FieldSelectorBounds.Left - parentRect.Left,
                        glyph.FieldSelectorBounds.Height + FieldSelectorYPadding);
                    cms.Show(_designer, point);
                    // Repaints the item's area in the adorner window after the menu opens.
                    _designer.BehaviorService.Invalidate(_designer.BehaviorService.ControlRectInAdornerWindow(_designer));
                }
            }

            return base.OnMouseDown(g, button, mouseLoc);
        }

        public override bool OnMouseEnter(Glyph glyph)
        {
            if (_fieldSelectorDesigner.FieldSelectorEnabled)
            {
                // The flag is set only while the selector is enabled, and OnMouseLeave always
                // clears it.
                _fieldSelectorDesigner.ShowFieldSelector = true;
            }
            return base.OnMouseEnter(glyph);
        }

        public override bool OnMouseLeave(Glyph glyph)
        {
            _fieldSelectorDesigner.ShowFieldSelector = false;
            return base.OnMouseLeave(glyph);
        }

        /// <summary>
        /// Handles clicks on data-set field items. Each item's Tag holds the navigator built by
        /// FieldSelectorHelper.PopulateFields.
        /// </summary>
        private void OnFieldSelectorItemClick(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;
            if (item == null || item.Tag == null)
                return;

            var objToClone = (IDataObject) item.Tag;
            // A parent report item's behavior gets the first chance to take the field; if it
            // returns true, nothing is set here.
            if (_designer.Parent != null && _designer.Parent is ReportItemDesigner &&
                _designer.Parent.ControlGlyph.Behavior.OnFieldSelected(_designer.ControlGlyph, objToClone))
                return;
            if (_fieldSelectorDesigner.DataObjectService == null)
                return;
            var selectedNav = _fieldSelectorDesigner.DataObjectService.GetDataObjectNavigator(objToClone);
            // PopulateFields gives each field's navigator exactly one child node, the schema
            // field, under a data-set root.
            var schemaField = selectedNav.Nodes[0].GetObject() as ISchemaField;
            if (!(selectedNav.GetObject() is IDataSet) || schemaField == null)
                return;

            GrapeCity.Enterprise.Data.Expressions.ExpressionInfo valueExpression, dataElementName;
            string elementName;
            // Inside a custom report item that is a data region, the field value is built with the
            // custom-report-item variant of the helper.
            if (IsInCri())
            {
                valueExpression = Utils.GetFieldValueForCustomReportItem(_designer.ReportItem, selectedNav, true, false,
                    out dataElementName, out elementName);
            }
            else
            {
                valueExpression = Utils.GetFieldValue(_designer.ReportItem, selectedNav, true, false, out dataElementName,
                    out elementName);
            }
            _fieldSelectorDesigner.OnFieldSelectorSetValue(schemaField, valueExpression);
            // The data element name produced alongside the value expression is stored as a shadow
            // property of the designer.
            _designer.SetShadowProperty("DataElementName", dataElementName.Expression);
        }

        /// <summary>
        /// Walks up the item's containers and stops at Body. It returns true only if a
        /// CustomReportItem that is a data region appears before Body or before the top is reached.
        /// </summary>
        private bool IsInCri()
        {
            for (var container = _designer.ReportItem.Parent; container != null; container = container.Parent)
            {
                if (container is Body)
                    break;
                if (container is CustomReportItem && (container as CustomReportItem).IsDataRegion)
                    return true;
            }
            return false;
        }
    }
}
