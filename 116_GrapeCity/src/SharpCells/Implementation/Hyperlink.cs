namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// A hyperlink of a worksheet: the cells it is anchored to, where it leads (an address such
	/// as a URL or file, and a place in it or in this workbook), its tip and its text. A missing
	/// text is an empty one.
	/// </summary>
	internal class Hyperlink
	{
		public Hyperlink(WorksheetData worksheet, CellReference location)
		{
			Worksheet = worksheet;
			Location = location;
		}

		public WorksheetData Worksheet { get; }

		/// <summary>The anchor cells.</summary>
		public CellReference Location { get; }

		public string Address
		{
			get { return address; }
			set { address = value ?? string.Empty; }
		}
		private string address = string.Empty;

		public string SubAddress
		{
			get { return subAddress; }
			set { subAddress = value ?? string.Empty; }
		}
		private string subAddress = string.Empty;

		public string ScreenTip
		{
			get { return screenTip; }
			set { screenTip = value ?? string.Empty; }
		}
		private string screenTip = string.Empty;

		public string TextToDisplay
		{
			get { return textToDisplay; }
			set { textToDisplay = value ?? string.Empty; }
		}
		private string textToDisplay = string.Empty;
	}
}
