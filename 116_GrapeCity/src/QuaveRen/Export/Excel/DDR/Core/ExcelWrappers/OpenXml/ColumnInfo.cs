/*
 * Stores a column width together with an outline level and hidden and collapsed flags, with the
 * outline data allocated only on demand.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	internal class CollapsibleItem
	{
		private class CollapsibleData
		{
			public int OutLevel { get; set; }

			public bool Hidden { get; set; }

			public bool Collapsed { get; set; }
		}

		private CollapsibleData _collapsible;

		/// <summary>
		/// Created on the first setter call only. Getters return 0 and false without allocating,
		/// though setting even a default value still allocates.
		/// </summary>
		private CollapsibleData Collapsible => _collapsible ?? (_collapsible = new CollapsibleData());

		public int OutLevel
		{
			get => _collapsible?.OutLevel ?? 0;
			set => Collapsible.OutLevel = value;
		}

		public bool Hidden
		{
			get => _collapsible?.Hidden ?? false;
			set => Collapsible.Hidden = value;
		}

		public bool Collapsed
		{
			get => _collapsible?.Collapsed ?? false;
			set => Collapsible.Collapsed = value;
		}
	}

	internal class ColumnInfo : CollapsibleItem, IColumnInfo
	{
		public double Width { get; set; }
	}
}
