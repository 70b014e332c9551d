using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents print options
	/// </summary>
	public sealed class PrintOptions
	{
		/// <summary>
		/// The private constructor means instances come only from CreateDefault or the nested
		/// initializer, so Margin always starts as Margin.Empty.
		/// </summary>
		private PrintOptions()
		{
			// Margin.Empty stands for the driver's own margins, so CreateDefault leaves margins to
			// the printer unless a caller sets them.
			Margin = GrapeCity.QuaveRen.Extensibility.Printing.Margin.Empty;
		}
		/// <summary>
		/// Creates new instance of the <see cref="PrintOptions"/> class with default values;
		/// </summary>
		/// <returns>PrintOptions object</returns> 
		public static PrintOptions CreateDefault()
		{
			// The defaults are two pages per sheet in horizontal order, no scaling or border, and
			// a gray watermark at 45 degrees with an empty title. Each call creates its own Font,
			// so returned instances do not share one.
			return new PrintOptions
			{
				AutoRotate = false,
				PageOrder = PageOrder.Horizontal,
				PageScaling = PageScaling.None,
				PagesPerSheet = 2,
				PrintPageBorder = false,
				Watermark = new WatermarkOptions
				{
					Angle = 45,
					Color = Color.Gray,
					Font = new Font("Arial", 72),
					Title = string.Empty
				}
			};
		}

		/// <summary>
		/// Gets or sets a value indicating how to scale pages during printing
		/// </summary>
		/// <seealso cref="PageScaling">Page Scaling options</seealso> 
		public PageScaling PageScaling { get; set; }

		/// <summary>
		/// Gets or sets a value indicating how pages appear when printing multiple pages on single page
		/// eg. in PdfExport PagesPerSheet property can take values from 1 to 16.<br/>
		/// If PagesPerSheet value is not supported, last greatest supported value will be used.
		/// </summary>
		/// <see cref="PdfExportOptions"/>
		/// <seealso cref="PrintOptions.CreateDefault"/>
		public int PagesPerSheet { get; set; }

		/// <summary>
		/// Gets or sets a value indicating the order in which pages appear when printing multiple pages on a sheet
		/// </summary>
		/// <see cref="PrintOptions.CreateDefault"/>
		/// <seealso cref="PageOrder"/>
		public PageOrder PageOrder { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to print page border. Used with bookbooking print scaling options
		/// </summary>
		/// <see cref="PdfExportOptions"/>
		/// <seealso cref="PrintOptions.CreateDefault"/>
		public bool PrintPageBorder { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to automatically rotate the pages to fit paper size. Used with 
		/// <see cref="PageScaling.Booklet" /> page scaling
		/// </summary>
		/// <see cref="PageScaling.Booklet"/>
		/// <see cref="PrintOptions.CreateDefault"/>
		public bool AutoRotate { get; set; }

		/// <summary>
		/// Gets or sets the page margins.<br/>Use the <see cref="Margin.Empty">Margin.Empty</see> value to use default
		/// driver's values
		/// </summary>
		public Margin Margin { get; set; }
		/// <summary>
		/// Gets or sets the watermark options
		/// </summary>
		public WatermarkOptions Watermark { get; set; }
	}
}
