/*
 * Wraps a list of tablix members so that each one gets its own TxMemberDesigner, and every
 * designer receives the row flag this collection was built with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
    internal sealed class TxMemberCollection : DesignCollection<TablixMember, TxMemberDesigner>
    {
        private readonly bool _isRow;
        public TxMemberCollection(IList<TablixMember> members, ISite site, bool isRow)
        {
            _isRow = isRow;
            if (members == null)
                throw new ArgumentNullException(nameof(members));
            Site = site;
            Initialize(members);
        }

        public override bool SkipComponentChanged => true;

        /// <summary>
        /// Called for each member once Initialize runs, so _isRow has to be assigned before that
        /// call.
        /// </summary>
        public override TxMemberDesigner CreateDesigner(TablixMember item)
        {
            return new TxMemberDesigner(item, _isRow);
        }
    }
}
