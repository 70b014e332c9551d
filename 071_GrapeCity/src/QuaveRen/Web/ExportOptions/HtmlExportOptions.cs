using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Html.Section;
using GrapeCity.QuaveRen.Localization;

namespace GrapeCity.QuaveRen.Web.ExportOptions
{
	/// <summary>
	/// Represents a set of Export options when Export format is HTML
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExportOptionsTypeConverter))]
	public class HtmlExportOptions
	{
		private const string NotApplicableProperty = "This property is not applicable to WebViewer";
		/// <summary>
		/// Every option below reads and writes this one HtmlExport instance, so the wrapper holds
		/// no state of its own.
		/// </summary>
		private readonly HtmlExport _htmlExport = new HtmlExport();

		/// <summary>
		/// Gets a <see cref="HtmlExport"/> object for which are defined all the Html export options.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal HtmlExport ExportObject { get { return _htmlExport; } }

		/// <summary>
		/// Gets or sets a value indicating how bookmark tabs are represented by HTML.
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_BookmarkStyle))]
		[DefaultValue(BookmarkStyle.Tab)]
		[NotifyParentProperty(true)]
		public BookmarkStyle BookmarkStyle
		{
			get { return _htmlExport.BookmarkStyle; }
			set { _htmlExport.BookmarkStyle = value; }
		}

		/// <summary>
		/// Gets or sets a value identifying the character set used by the exported HTML.
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_CharacterSet))]
		[DefaultValue(HtmlCharacterSet.WindowsLatin1)]
		[NotifyParentProperty(true)]
		public HtmlCharacterSet CharacterSet
		{
			get { return _htmlExport.CharacterSet; }
			set { _htmlExport.CharacterSet = value; }
		}

		/// <summary>
		/// Gets or sets value indicating whether to create a frameset on the first page of the output.
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_CreateFramesetPage))]
		[DefaultValue(false)]
		[Browsable(false)]
		[ObsoleteAttribute(NotApplicableProperty, true)]
		[NotifyParentProperty(true)]
		public bool CreateFramesetPage
		{
			get { return _htmlExport.CreateFramesetPage; }
			set { _htmlExport.CreateFramesetPage = value; }
		}

		/// <summary>
		/// Specifies whether or not to include a document's general HTML 
		/// header information. For internal use only.
		/// </summary>
		/// <value><c>true</c> if the header information should be 
		/// included; otherwise, <c>false</c>.</value>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_IncludeHtmlHeader))]
		[DefaultValue(true)]
		[Browsable(false)]
		[ObsoleteAttribute(NotApplicableProperty, true)]
		[NotifyParentProperty(true)]
		public bool IncludeHtmlHeader
		{
			get { return _htmlExport.IncludeHtmlHeader; }
			set { _htmlExport.IncludeHtmlHeader = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the export operation will render page margins when exporting.
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_IncludePageMargins))]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool IncludePageMargins
		{
			get { return _htmlExport.IncludePageMargins; }
			set { _htmlExport.IncludePageMargins = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to render the page into multiple HTML pages
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_MultiPage))]
		[DefaultValue(false)]
		[Browsable(false)]
		[ObsoleteAttribute(NotApplicableProperty, true)]
		[NotifyParentProperty(true)]
		public bool MultiPage
		{
			get { return _htmlExport.MultiPage; }
			set { _htmlExport.MultiPage = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the export options exports static html, 
		/// mobile-ready html, or XHTML. 
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_OutputType))]
		[DefaultValue(HtmlOutputType.Static)]
		[NotifyParentProperty(true)]
		public HtmlOutputType OutputType
		{
			get { return _htmlExport.OutputType; }
			set { _htmlExport.OutputType = value; }
		}

		/// <summary>
		/// Specifies whether trailing white space should be removed from the report sections.
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_RemoveVerticalSpace))]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool RemoveVerticalSpace
		{
			get { return _htmlExport.RemoveVerticalSpace; }
			set { _htmlExport.RemoveVerticalSpace = value; }
		}

		/// <summary>
		/// Specifies the title of a document in the browser title bar.
		/// </summary>
		[LocDescription(nameof(Localization.Designers.Messages.Description_HtmlExportOptions_Title))]
		[DefaultValue("QuaveRen Document")]
		[Browsable(false)]
		[ObsoleteAttribute(NotApplicableProperty, true)]
		[NotifyParentProperty(true)]
		public string Title
		{
			get { return _htmlExport.Title; }
			set { _htmlExport.Title = value; }
		}

		/// <summary>
		/// Internal constructor: only this assembly creates instances, and a designer can edit them
		/// only through the owning object.
		/// </summary>
		internal HtmlExportOptions()
		{
		}

		/// <summary>
		/// Copies only the options that are not obsolete. CreateFramesetPage, IncludeHtmlHeader,
		/// MultiPage and Title stay at their defaults in the new HtmlExport, because the obsolete
		/// setters cannot be called.
		/// </summary>
		internal HtmlExportOptions Clone()
		{
			var newExportOptions = new HtmlExportOptions
			{
				BookmarkStyle = BookmarkStyle,
				CharacterSet = CharacterSet,
				IncludePageMargins = IncludePageMargins,
				OutputType = OutputType,
				RemoveVerticalSpace = RemoveVerticalSpace
			};
			return newExportOptions;
		}
	}
}
