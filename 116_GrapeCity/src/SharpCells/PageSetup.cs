using System.ComponentModel;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// The print settings of a sheet.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PageSetup
	{
		private readonly Implementation.PageSetupData impl;

		internal PageSetup(Implementation.PageSetupData impl)
		{
			this.impl = impl;
		}

		public bool BlackAndWhite
		{
			get { return impl.BlackAndWhite; }
			set { impl.BlackAndWhite = value; }
		}

		public double BottomMargin
		{
			get { return impl.BottomMargin; }
			set { impl.BottomMargin = value; }
		}

		public string CenterFooter
		{
			get { return impl.CenterFooter; }
			set { impl.CenterFooter = value; }
		}

		public string CenterHeader
		{
			get { return impl.CenterHeader; }
			set { impl.CenterHeader = value; }
		}

		public bool CenterHorizontally
		{
			get { return impl.CenterHorizontally; }
			set { impl.CenterHorizontally = value; }
		}

		public bool CenterVertically
		{
			get { return impl.CenterVertically; }
			set { impl.CenterVertically = value; }
		}

		public bool Draft
		{
			get { return impl.Draft; }
			set { impl.Draft = value; }
		}

		public int FirstPageNumber
		{
			get { return impl.FirstPageNumber; }
			set { impl.FirstPageNumber = value; }
		}

		public int FitToPagesTall
		{
			get { return impl.FitToPagesTall; }
			set { impl.FitToPagesTall = value; }
		}

		public int FitToPagesWide
		{
			get { return impl.FitToPagesWide; }
			set { impl.FitToPagesWide = value; }
		}

		public double FooterMargin
		{
			get { return impl.FooterMargin; }
			set { impl.FooterMargin = value; }
		}

		public double HeaderMargin
		{
			get { return impl.HeaderMargin; }
			set { impl.HeaderMargin = value; }
		}

		public string LeftFooter
		{
			get { return impl.LeftFooter; }
			set { impl.LeftFooter = value; }
		}

		public string LeftHeader
		{
			get { return impl.LeftHeader; }
			set { impl.LeftHeader = value; }
		}

		public double LeftMargin
		{
			get { return impl.LeftMargin; }
			set { impl.LeftMargin = value; }
		}

		public PageOrientation PageOrientation
		{
			get { return impl.PageOrientation; }
			set { impl.PageOrientation = value; }
		}

		public PaperSize PaperSize
		{
			get { return impl.PaperSize; }
			set { impl.PaperSize = value; }
		}

		public bool PrintGridlines
		{
			get { return impl.PrintGridlines; }
			set { impl.PrintGridlines = value; }
		}

		public bool PrintHeadings
		{
			get { return impl.PrintHeadings; }
			set { impl.PrintHeadings = value; }
		}

		public int PrintQuality
		{
			get { return impl.PrintQuality; }
			set { impl.PrintQuality = value; }
		}

		public string RightFooter
		{
			get { return impl.RightFooter; }
			set { impl.RightFooter = value; }
		}

		public string RightHeader
		{
			get { return impl.RightHeader; }
			set { impl.RightHeader = value; }
		}

		public double RightMargin
		{
			get { return impl.RightMargin; }
			set { impl.RightMargin = value; }
		}

		public double TopMargin
		{
			get { return impl.TopMargin; }
			set { impl.TopMargin = value; }
		}

		public int Zoom
		{
			get { return impl.Zoom; }
			set { impl.Zoom = value; }
		}

		/// <summary>Whether the page numbers start where the printer starts them (no first page number).</summary>
		public bool FirstPageNumberAuto
		{
			get { return impl.FirstPageNumber == -1; }
			set { impl.FirstPageNumber = value ? -1 : 1; }
		}
	}
}
