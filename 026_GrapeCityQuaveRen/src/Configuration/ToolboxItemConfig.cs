/*
 * Holds one toolbox item setting read from configuration: a report item designer type name, a
 * bitmap resource name and a ClearItems flag, all fixed at construction.
 */
namespace GrapeCity.QuaveRen.Configuration
{
	public sealed class ToolboxItemConfig
	{
		private readonly string _reportItemType;
		private readonly string _bitmapResource;
		private readonly bool _clearItems;

		/// <summary>
		/// The values are stored as given, with no null or empty checks.
		/// </summary>
		public ToolboxItemConfig(string reportItemDesignerType, string bitmapResource, bool clearItems)
		{
			_reportItemType = reportItemDesignerType;
			_bitmapResource = bitmapResource;
			_clearItems = clearItems;
		}

		public bool ClearItems
		{
			get
			{
				return _clearItems;
			}
		}

		public string ReportItemDesignerType
		{
			get
			{
				return _reportItemType;
			}
		}

		public string BitmapResource
		{
			get
			{
				return _bitmapResource;
			}
		}
	}
}
