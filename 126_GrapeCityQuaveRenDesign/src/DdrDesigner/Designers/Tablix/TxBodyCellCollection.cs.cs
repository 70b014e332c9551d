/*
 * Wraps a body row's TablixCell list in a design collection of TxBodyCellDesigner items attached
 * to the given site. A null list is rejected before the site is attached, and the collection
 * reports that it skips component-changed handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxBodyCellCollection : DesignCollection<TablixCell, TxBodyCellDesigner>
    {
        public TxBodyCellCollection(IList<TablixCell> members, ISite site)
        {
            if (members == null)
            {
                throw new ArgumentNullException("members");
            }
            Site = site;
            Initialize(members);
        }

        public override bool SkipComponentChanged { get { return true; } }
    }
}
