using System;

namespace GrapeCity.QuaveRen.Web
{
	#region Inner types
	/// <summary>
	/// Exports formats.
	/// </summary>
	[Flags]
	public enum Exports
	{
		/// <summary>
		/// No export formats are allowed for a report.
		/// </summary>
		None = 0,
		/// <summary>
		/// Report can be exported to Pdf.
		/// </summary>
		Pdf = 1,
		/// <summary>
		/// Report can be exported to Xls.
		/// </summary>
		Xls = 2,
		/// <summary>
		/// Report can be exported to Xlsx.
		/// </summary>
		Xlsx = 8,
		/// <summary>
		/// Report can be exported to Rtf.
		/// </summary>
		Rtf = 16,
		/// <summary>
		/// Report can be exported to Tiff.
		/// </summary>
		Tiff = 32,
		/// <summary>
		/// Report can be exported to Txt.
		/// </summary>
		Txt = 64,
		/// <summary>
		/// Report can be exported to Mht.
		/// </summary>
		Mht = 128,
		/// <summary>
		/// Report can be exported to Csv.
		/// </summary>
		Csv = 256,
		/// <summary>
		/// Report can be exported to Json.
		/// </summary>
		Json = 512,
		/// <summary>
		/// Report can be exported to Docx.
		/// </summary>
		Docx = 1024,
		/// <summary>
		/// Report can be exported to Doc.
		/// </summary>
		Doc = 2048,
		/// <summary>
		/// Report can be exported to Xml.
		/// </summary>
		Xml = 4096,
		/// <summary>
		/// Report can be exported to All formats.
		/// </summary>
		All = 0x1fff
	}

	/// <summary>
	/// Specifies AR core render mode.
	/// </summary>
	public enum RenderMode
	{
		/// <summary>
		/// Paginated format with already defined pages.
		/// </summary>
		Paginated = 0,
		/// <summary>
		/// Galley - continuous format.
		/// </summary>
		Galley = 1
	}

	/// <summary>
	/// Defines the viewer display mode.
	/// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// Single page display.
		/// </summary>
		Single,
		/// <summary>
		/// Continuous display.
		/// </summary>
		Continuous
	}

	/// <summary>
	/// Specifies cps viewer type.
	/// </summary>
	public enum ViewerType { 
		/// <summary>
		/// Default viewer.
		/// </summary>
		HtmlViewer = 0, 
		/// <summary>
		/// Viewer for raw html output.
		/// </summary>
		RawHtml = 1, 
		/// <summary>
		/// Viewer for exporting reports to PDF using Acrobat Reader.
		/// </summary>
		AcrobatReader = 2
	};
	#endregion
}
