/*
 * Extends StyleSheetData with four more lists; Fills2 has the same element type as Fills, and
 * Colors2 the same as Colors. Because StyleSheetData has a Lists property of this type, a sheet
 * can hold a StyleLists that itself carries every StyleSheetData property.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
	internal class StyleLists : StyleSheetData
	{
		private IReadOnlyList<ChartAxisOptions> _borders2;
		public IReadOnlyList<ChartAxisOptions> Borders2
		{
			get { return _borders2; }
			set { _borders2 = value; }
		}

		private IReadOnlyList<Dimension> _numbers;
		public IReadOnlyList<Dimension> Numbers
		{
			get { return _numbers; }
			set { _numbers = value; }
		}

		private IReadOnlyList<ParagraphSettings> _fills2;
		public IReadOnlyList<ParagraphSettings> Fills2
		{
			get { return _fills2; }
			set { _fills2 = value; }
		}

		private IReadOnlyList<FontKey> _colors2;
		public IReadOnlyList<FontKey> Colors2
		{
			get { return _colors2; }
			set { _colors2 = value; }
		}
	}
}
