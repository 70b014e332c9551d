/*
 * Wraps a list of table cells in a design collection. It rejects a null list and assigns the site
 * before Initialize processes the members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.MelrolorDesigner.Designers.Table
{
    internal sealed class TableCellDesignCollection : DesignCollection<TableCell, TableCellDesigner>
    {
        public TableCellDesignCollection(IList<TableCell> members, ISite? site)
        {
            if (members == null)
                throw new ArgumentNullException(nameof(members));

            Site = site;

            Initialize(members);
        }
    }
}
