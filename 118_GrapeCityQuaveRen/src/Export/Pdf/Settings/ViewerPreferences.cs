using System.ComponentModel;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// Specifies the initial state of the document's viewer application
	/// </summary>
	public sealed class ViewerPreferences
	{
		internal ViewerPreferences()
		{
			NumberOfCopies = 1;
			DisplayMode = DisplayMode.None;
		}

		/// <summary>
		/// Gets or sets value indicating whether the document's viewer should hide its tool bars when the document is active
		/// </summary>
		[DefaultValue(false)]
		public bool HideToolbar { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the document's viewer should hide its menu bar when the document is active
		/// </summary>
		[DefaultValue(false)]
		public bool HideMenubar { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the document's viewer should hide user interface elements in the document's
		/// window (such as scroll bars and navigation controls), leaving only the document's contents displayed
		/// </summary>
		[DefaultValue(false)]
		public bool HideWindowUI { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the document's viewer should resize its window to fit the size of the first
		/// displayed page
		/// </summary>
		[DefaultValue(false)]
		public bool FitWindow { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the document's viewer should position its window in the center of the
		/// screen
		/// </summary>
		[DefaultValue(false)]
		public bool CenterWindow { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the window’s title bar should display the document title
		/// taken from the Title entry of the document information
		/// dictionary. If false, the title bar shall display the PDF file name.
		/// </summary>
		[DefaultValue(false)]
		public bool DisplayTitle { get; set; }

		/// <summary>
		/// Gets or sets value indicating how the document should be displayed when opened
		/// </summary>
		[DefaultValue(DisplayMode.None)]
		public DisplayMode DisplayMode { get; set; }

		/// <summary>
		/// Gets or sets value indicating Page scaling option that shall be selected when a print dialog
		/// is displayed for this document. Valid values shall be <see cref="PageScaling.None"/> or <see cref="PageScaling.Default"/> value. 
		/// </summary>
		[DefaultValue(PageScaling.Default)]
		public PageScaling PageScaling { get; set; }

		/// <summary>
		/// Gets or sets value indicating The paper handling option that shall be used when printing the file from the print dialog
		/// </summary>
		[DefaultValue(DuplexMode.Simplex)]
		public DuplexMode DuplexMode { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the PDF Printer should select the
		/// tray on the printer based on the PageSize of the PDF or if <see cref="PrinterDialogSettings.SelectedPaperSource" /> should be used
		/// when printing the document.
		/// </summary>
		[DefaultValue(false)]
		public bool PaperSourceByPageSize { get; set; }

		/// <summary>
		/// Gets or sets value indicating Page ranges to be used when printing the document,
		/// when value is null it will be default value e.x. whole document
		/// </summary>
		[DefaultValue(null)]
		public string PrintPageRange { get; set; }

		/// <summary>
		/// Gets or sets value indicating Number of copies to be printed when the
		/// print dialog is opened for this file
		/// </summary>
		[DefaultValue(1)]
		public int NumberOfCopies { get; set; }
	}
}
