using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using System.ComponentModel;



namespace GrapeCity.QuaveRen.Export.Excel.Page
{

	/// <summary>
	/// Provides properties to control exporting of PageReport to XLSX format
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class XlsxSettings
	{
		/// <summary>
		/// Defines security options to apply to the rendered document
		/// </summary>
		[DisplayNameResource("SecurityName")]
		[DescriptionResource("Desc_Security")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public ExcelRenderingExtensionSecurity Security { get; private set; }

		/// <summary>
		/// Name of the file author. This value is case sensitive.
		/// </summary>
		[DescriptionResource("Desc_Author")]
		[DisplayNameResource("AuthorName")]
		public string Author { get; set; }

		/// <summary>
		/// Title of the file generated. This value is case sensitive.
		/// </summary>
		[DescriptionResource("Desc_Title")]
		[DisplayNameResource("TitleName")]
		public string Title { get; set; }

		/// <summary>
		/// Name of Excel categories that this file applies to. This value is case sensitive.
		/// </summary>
		[DescriptionResource("Desc_Categories")]
		[DisplayNameResource("CategoriesName")]
		public string Categories { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the sheet, or chart, should be displayed from right to left instead of from left to right.
		/// </summary>
		[DescriptionResource("Desc_RightToLeft")]
		[DisplayNameResource("RightToLeftName")]
		[DefaultValue(false)]
		public bool RightToLeft { get; set; }

		/// <summary>
		///  OpenXml standard to which xlsx is conformant to.
		/// </summary>
		[DescriptionResource("Desc_OpenXmlStandard")]
		[DisplayNameResource("OpenXmlStandardName")]
		[DefaultValue(OpenXmlStandard.Transitional)]
		public OpenXmlStandard OpenXmlStandard { get; set; }

		/// <summary>
		/// If true, images will be exported to document. By default it true.
		/// </summary>
		[ExcelTdResourceDisplayName("AllowImagesName")]
		[ExcelTdResourceDescription("Desc_AllowImages")]
		[DefaultValue(true)]
		public bool AllowImages { get; set; }

		/// <summary>
		/// If true, height of rows will be adjusted to fit the text size.
		/// </summary>
		[ExcelTdResourceDisplayName("AutoRowsHeightName")]
		[ExcelTdResourceDescription("Desc_AutoRowsHeight")]
		[DefaultValue(false)]
		public bool AutoRowsHeight { get; set; }

		/// <summary>
		/// If True, the compressed format will be generated. This will make output files smaller but compression makes rendering slower.
		/// </summary>
		[DefaultValue(true)]
		[DisplayNameResource("UseCompressionName")]
		[DescriptionResource("Desc_UseCompression")]
		public bool UseCompression { get; set; } = true;


		/// <summary>
		/// Creates a new instance and intializes it with defaults
		/// </summary>
		public XlsxSettings()
		{
			// Security is created before ApplyDefaults and has only a private setter, so it is
			// never null after construction and callers modify its members in place.
			Security = new ExcelRenderingExtensionSecurity();
			// ApplyDefaults presumably sets the properties that carry DefaultValue attributes;
			// UseCompression also has an initializer, so it starts true even before this call.
			this.ApplyDefaults();
		}

		/// <summary>
		/// Creates human readable string representation of the instance
		/// </summary>
		/// <returns>Formatted string. Overriden to return empty string
		/// to prevent the property grid from expanding the properties with empty string values.</returns>
		public override string ToString()
		{
			// Empty text keeps the property grid from showing a summary string for the expandable
			// object row.
			return string.Empty;
		}
	}
}
