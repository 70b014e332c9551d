/*
 * Keeps a read-only list of DataLabel entries; the setter stores it uncopied.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DataLabelList
{
	private IReadOnlyList<DataLabel> labels;

	public IReadOnlyList<DataLabel> Labels
	{
		get
		{
			return labels;
		}
		set
		{
			labels = value;
		}
	}
}
