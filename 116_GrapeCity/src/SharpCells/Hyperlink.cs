using System.ComponentModel;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// A hyperlink of a worksheet.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Hyperlink
	{
		internal readonly Implementation.Hyperlink impl;

		internal Hyperlink(Implementation.Hyperlink impl)
		{
			this.impl = impl;
		}

		public string Address
		{
			get { return impl.Address; }
			set { impl.Address = value; }
		}

		public string SubAddress
		{
			get { return impl.SubAddress; }
			set { impl.SubAddress = value; }
		}

		public string ScreenTip
		{
			get { return impl.ScreenTip; }
			set { impl.ScreenTip = value; }
		}

		public string TextToDisplay
		{
			get { return impl.TextToDisplay; }
			set { impl.TextToDisplay = value; }
		}

		/// <summary>The anchor cells.</summary>
		public Range Range
		{
			get
			{
				Implementation.CellReference location = impl.Location;
				return new Range(MSApi.Range.GetRange(impl.Worksheet, location.Cell1.Row.Index, location.Cell1.Col.Index,
					location.Cell2.Row.Index, location.Cell2.Col.Index));
			}
		}
	}
}
