namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// An object that belongs to a workbook, or null once it is removed from one.
	/// </summary>
	internal interface IWorkbookProvider
	{
		Workbook Workbook { get; }
	}

	/// <summary>
	/// An object that belongs to a sheet.
	/// </summary>
	internal interface ISheetProvider
	{
		Sheet Sheet { get; }
	}

	/// <summary>
	/// An object that belongs to a worksheet.
	/// </summary>
	internal interface IWorksheetProvider
	{
		Worksheet Worksheet { get; }
	}

	/// <summary>
	/// The object a <see cref="ChangeInfo"/> reports a change on: its workbook and sheet tell
	/// where the change happened and Source is the changed object.
	/// </summary>
	internal interface IChangeInfoContext : IWorkbookProvider, ISheetProvider
	{
		object Source { get; }
	}

	/// <summary>
	/// A change context that raises PropertyChanged on its object for each change reported.
	/// </summary>
	internal interface IRaisePropChangeEvent
	{
		void RaisePropertyChanged(string property);
	}

	/// <summary>
	/// A sheet whose background image is read and written by the file formats.
	/// </summary>
	internal interface ISheetBackground
	{
		ExcelImage SheetBackground { get; set; }
	}

}
