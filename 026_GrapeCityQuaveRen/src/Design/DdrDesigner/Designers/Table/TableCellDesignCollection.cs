/*
 * Builds the designer collection for a list of table cells. A null list throws
 * ArgumentNullException, and Site is assigned before Initialize processes the members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	sealed class TableCellDesignCollection : DesignCollection<PageReportModel.TableCell, TableCellDesigner>
	{
		public TableCellDesignCollection(IList<PageReportModel.TableCell> members, ISite site)
		{
			if (members == null)
			{
				throw new ArgumentNullException(nameof(members));
			}

			Site = site;

			Initialize(members);
		}
	}
}
