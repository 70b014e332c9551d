using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Basic class for any text primitive that cannot be scaled.
	/// </summary>
	internal abstract class ChartArea2 : RenderElement
	{
		protected ChartArea2()
		{
			// Every area starts with its own text style, so Font is not null unless it is set to
			// null later.
			this.Font = new TextStyle2();
		}

        /// <summary>
		/// Font externally provided by PropFontProvider.
		/// </summary>
		public TextStyle2 Font
		{
			get
			{
				return font;
			}

			set
			{
				 font = value;
			}
		}

		private TextStyle2	font;
	}
}
