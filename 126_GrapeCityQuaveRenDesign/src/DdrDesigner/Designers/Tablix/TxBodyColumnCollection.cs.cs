/*
 * Wraps a tablix body's TablixColumn list in a design collection of TxBodyColumnDesigner items
 * under the given site. A null list is rejected before anything is attached, and component-changed
 * handling is skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxBodyColumnCollection : DesignCollection<TablixColumn, TxBodyColumnDesigner>
    {
        public TxBodyColumnCollection(IList<TablixColumn> members, ISite site)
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
