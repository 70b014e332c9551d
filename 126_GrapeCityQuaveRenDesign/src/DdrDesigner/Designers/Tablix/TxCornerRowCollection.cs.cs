/*
 * Wraps a corner's TablixCornerRow list in a design collection of TxCornerRowDesigner items under
 * the given site. A null list is rejected first, and component-changed handling is skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxCornerRowCollection : DesignCollection<TablixCornerRow, TxCornerRowDesigner>
    {
        public TxCornerRowCollection(IList<TablixCornerRow> members, ISite site)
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
