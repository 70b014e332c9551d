/*
 * Design-time wrapper for one body row. It builds a collection of cell designers from the row's
 * cells, under a site named "Cells", and exposes the row's Height through a hidden descriptor that
 * SetHeight writes through.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxBodyRowDesigner : ItemDesignerBase, IItemDesigner<TablixRow>
    {
        public TxBodyRowDesigner(TablixRow tablixBodyRow)
            : base()
        {
            if (tablixBodyRow == null)
            {
                throw new ArgumentException("tablixBodyRow");
            }
            Component = tablixBodyRow;

            // The site takes a lambda, so the cells' site follows this designer's Site when the
            // lambda is read, not its value at construction.
            Cells = new TxBodyCellCollection(tablixBodyRow.TablixCells, new ItemSite(() => Site, tablixBodyRow, "Cells"));

            HeightProperty = AddProperty(tablixBodyRow, x => x.Height, BrowsableAttribute.No);

            AddProperty(this, x => x.Cells, BrowsableAttribute.No);
        }

        [Browsable(false)]
        public TablixRow Component { get; private set; }

        public TxBodyCellCollection Cells { get; private set; }

        public PropertyDescriptor HeightProperty { get; private set; }

        /// <summary>
        /// The height is written through the descriptor created in the constructor, not by
        /// assigning Height on the model directly.
        /// </summary>
        public void SetHeight(Length height)
        {
            HeightProperty.SetValue(Component, height);
        }

        public override bool SkipComponentChanged { get { return true; } }
    }
}
