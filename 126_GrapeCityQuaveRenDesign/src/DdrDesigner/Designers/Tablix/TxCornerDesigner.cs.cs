/*
 * Design-time wrapper for a tablix corner. It builds a collection of corner-row designers from the
 * corner's rows, under a site named "CornerRows", and exposes that collection as a hidden
 * property.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxCornerDesigner : ItemDesignerBase, IItemDesigner<TablixCorner>
    {
        public TxCornerDesigner(TablixCorner corner)
            : base()
        {
            if (corner == null)
            {
                throw new ArgumentException("corner");
            }
            Component = corner;
            var tablixCornerRows = Component == null ? new TablixCornerRow[0] : Component.TablixCornerRows;
            // The row collection throws if the model's TablixCornerRows list is null. Its site
            // reads this designer's Site through the lambda each time the lambda runs.
            CornerRows = new TxCornerRowCollection(tablixCornerRows, new ItemSite(() => Site, corner, "CornerRows"));

            AddProperty(this, x => x.CornerRows, BrowsableAttribute.No);
        }

        [Browsable(false)]
        public TablixCorner Component { get; private set; }

        public TxCornerRowCollection CornerRows { get; private set; }

        public override bool SkipComponentChanged { get { return true; } }
    }
}
