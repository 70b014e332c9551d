namespace GrapeCity.Viewer.Common.Model.PageSetup
{
	/// <summary>
	/// Represents client page setup settings.
	/// </summary>
	public class PageSettingsModel:ActiveModel
	{
		Orientation _paperOrientation;
		PaperSize _paperSize;
		Margin _margins;

		internal PageSettingsModel()
		{
			
		}

		public static PageSettingsModel CreateDefault()
		{
			return new PageSettingsModel
			{
				PaperOrientation = Orientation.Portrait,
				PaperSize = new PaperSize("A4", PaperSizeUnit.Metric, new Size(210, 297)),
				Margins = Margin.Empty
			};
		}

		/// <summary>
		/// Gets or sets paper orientation.
		/// </summary>
		public Orientation PaperOrientation
		{
			get => _paperOrientation;
			set => SetProperty(() => PaperOrientation, ref _paperOrientation, value);
		}
		
		/// <summary>
		/// Gets or sets paper size.
		/// </summary>
		public PaperSize PaperSize
		{
			get => _paperSize;
			set => SetProperty(() => PaperSize, ref _paperSize, value);
		}
		
		/// <summary>
		/// Gets or sets margins.<br />
		/// The units of measure is same as the units of measure of the paper size. <br />
		/// <seealso cref="PaperSizeUnit"/>
		/// </summary>
		public Margin Margins
		{
			get => _margins;
			set => SetProperty(() => Margins, ref _margins, value);
		}

		public PageSettingsModel Clone()
		{
			return (PageSettingsModel)MemberwiseClone();
		}
	}
}
