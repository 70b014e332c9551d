/*
 * Design-time wrapper for one corner row. It builds a TxCornerCellCollection from the row's cells,
 * under a site named "CornerCells", and exposes it as a hidden property.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxCornerRowDesigner : ItemDesignerBase, IItemDesigner<TablixCornerRow>
    {
        public TxCornerRowDesigner(TablixCornerRow tablixCornerRow)
            : base()
        {
            if (tablixCornerRow == null)
            {
                throw new ArgumentException("tablixCornerRow");
            }
            Component = tablixCornerRow;

            // The model's cell list is passed straight in, so a null list makes the collection
            // constructor throw ArgumentNullException.
            CornerCells = new TxCornerCellCollection(tablixCornerRow.TablixCornerCell, new ItemSite(() => Site, tablixCornerRow, "CornerCells"));

            AddProperty(this, x => x.CornerCells, BrowsableAttribute.No);
        }

        [Browsable(false)]
        public TablixCornerRow Component { get; private set; }
        
        public TxCornerCellCollection CornerCells { get; private set; }

        public override bool SkipComponentChanged { get { return true; } }
    }
}
