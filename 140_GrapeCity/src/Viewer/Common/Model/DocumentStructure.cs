using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Defines available export formats.
	/// </summary>
	public enum ExportType
	{
		/// <summary>
		/// Values are explicit and not in declaration order; Docx is 8 after None, so keep the
		/// numbers when adding members.
		/// </summary>
		Csv = 0,
		Image = 1,
		Pdf = 2,
		Html = 3,
		Word = 4,
		Xls = 5,
		Xml = 6,
		/// <summary>
		/// No export format.
		/// </summary>
		None = 7,
		Docx = 8
	}

	/// <summary>
	/// Defines report that can be exported.
	/// </summary>
	public interface IExportableReport
	{
		/// <summary>
		/// Gets the available export formats.
		/// </summary>
		IEnumerable<ExportFormatInfo> ExportFormats { get; }

		/// <summary>
		/// Exports the report to the stream in the given format.
		/// </summary>
		void ExportToStream(ExportType type, Stream toStream);
	}

	/// <summary>
	/// Location of widget which represents the dockable panel in viewer window
	/// </summary>
	public enum Dock
	{
		/// <summary>
		/// Widget is docked to the bottom of the window
		/// </summary>
		Bottom,
		/// <summary>
		/// Widget is docked to the left of the window
		/// </summary>
		Left,
		/// <summary>
		/// Widget is docked to the right of the window
		/// </summary>
		Right,
		/// <summary>
		/// Widget is docked to the top of the window
		/// </summary>
		Top
	}

	/// <summary>
	/// Zoom mode.
	/// </summary>
	public enum ZoomMode
	{
		/// <summary>
		/// Free zoom (value can be any number greater than 0).
		/// </summary>
		Free,
		/// <summary>
		/// Fit page wigth in client area.
		/// </summary>
		FitWidth,
		/// <summary>
		/// Fit whole page in client area.
		/// </summary>
		FitPage,
		/// <summary>
		/// ShowPages that fit into window with keeping aspect ratio.
		/// </summary>
		FitGrid
	}
}
