using System.Configuration;

namespace GrapeCity.QuaveRen.Configuration
{
	/// <summary>
	/// Represents a toolbox item entry of the designer configuration.
	/// </summary>
	public sealed class ToolboxItemConfig
	{
		/// <summary>
		/// The fields are readonly and set only in the constructor, so an entry never changes after
		/// it is built.
		/// </summary>
		private readonly string _reportItemType;
		private readonly string _bitmapResource;
		private readonly bool _clearItems;

		/// <summary>
  ///  Constructor 
		/// </summary>
  /// <param name="reportItemDesignerType">ReportItem Designer type</param>
  /// <param name="bitmapResource">Bitmap resource</param>
		/// <param name="clearItems">Should clear the items</param>
		public ToolboxItemConfig(string reportItemDesignerType, string bitmapResource, bool clearItems)
		{
			// Arguments are stored exactly as passed, so null or empty strings come back unchanged
			// from the properties.
			_reportItemType = reportItemDesignerType;
			_bitmapResource = bitmapResource;
			_clearItems = clearItems;
		}

		/// <summary>
		/// Flag to default to the default toolbox controls or not.
		/// </summary>
		public bool ClearItems => _clearItems;

		/// <summary>
		/// The type name of the Custom Report Item Designer.
		/// </summary>
		public string ReportItemDesignerType => _reportItemType;

		/// <summary>
		/// The resource location of the 16x16 x 24bpp Bitmap for the toolbox.
		/// </summary>
		public string BitmapResource => _bitmapResource;
	}
}
