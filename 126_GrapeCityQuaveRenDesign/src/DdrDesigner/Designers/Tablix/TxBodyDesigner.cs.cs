/*
 * Design-time wrapper for a tablix body that builds one collection of column designers and one of
 * row designers from the body's lists. Each collection gets an ItemSite named "BodyColumns" or
 * "BodyRows" that points back to this designer's site. Both collections are then exposed as hidden
 * properties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;
using Design=System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxBodyDesigner : ItemDesignerBase, IItemDesigner<TablixBody>
    {
        public TxBodyDesigner(TablixBody tablixBody)
            : base()
        {
            if (tablixBody == null)
            {
                throw new ArgumentException("tablixBody");
            }
            Component = tablixBody;

            // The lambda reads this designer's Site when it is invoked rather than now, so the
            // child site is not fixed to whatever Site holds during construction.
            BodyColumns = new TxBodyColumnCollection(tablixBody.TablixColumns, new ItemSite(() => Site, tablixBody, "BodyColumns"));
            BodyRows = new TxBodyRowCollection(tablixBody.TablixRows, new ItemSite(() => Site, tablixBody, "BodyRows"));

            AddProperty(this, x => x.BodyColumns, BrowsableAttribute.No);
            AddProperty(this, x => x.BodyRows, BrowsableAttribute.No);
        }

        public TxBodyColumnCollection BodyColumns { get; private set; }

        public TxBodyRowCollection BodyRows { get; private set; }

        public override bool SkipComponentChanged => true;

        [Browsable(false)]
        public TablixBody Component { get; private set; }
    }
}
