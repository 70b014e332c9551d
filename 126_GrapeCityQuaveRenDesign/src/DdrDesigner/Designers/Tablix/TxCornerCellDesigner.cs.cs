/*
 * Design-time wrapper for one corner cell that keeps a CellContentsDesigner in step with the
 * cell's CellContents. A value-changed handler on the contents descriptor rebuilds that wrapper
 * whenever the contents are set through it, for example via SetCellContents. A null contents value
 * leaves CellContents null.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxCornerCellDesigner : ItemDesignerBase, IItemDesigner<TablixCornerCell>
    {
        public PropertyDescriptor ComponentCellContentsProperty;

        public TxCornerCellDesigner(TablixCornerCell tablixCornerCell)
            : base()
        {
            if (tablixCornerCell == null)
            {
                throw new ArgumentException("tablixCornerCell");
            }
            Component = tablixCornerCell;

            var cellContents = tablixCornerCell.CellContents;
            // This builds the first wrapper from the current model value, and the change handler
            // replaces it afterwards.
            CellContents = cellContents == null ? null : new CellContentsDesigner(cellContents);

            AddProperty(this, x => x.CellContents, BrowsableAttribute.No);

            ComponentCellContentsProperty = AddProperty(tablixCornerCell, x => x.CellContents, BrowsableAttribute.No);
            // With this handler registered, a write through the descriptor replaces CellContents,
            // so callers never rebuild it themselves.
            ComponentCellContentsProperty.AddValueChanged(Component, ComponentCellContentsPropertyChanged);
        }

        [Browsable(false)]
        public TablixCornerCell Component { get; private set; }

        public CellContentsDesigner CellContents { get; private set; }

        public void SetCellContents(CellContents cellContents)
        {
            ComponentCellContentsProperty.SetValue(Component, cellContents);
        }

        /// <summary>
        /// A new wrapper is created on each change rather than updating the old one, so any
        /// reference held to the previous CellContents goes stale.
        /// </summary>
        private void ComponentCellContentsPropertyChanged(object sender, EventArgs e)
        {
            CellContents = Component.CellContents == null ? null : new CellContentsDesigner(Component.CellContents);
        }

        public override bool SkipComponentChanged { get { return true; } }
    }
}
