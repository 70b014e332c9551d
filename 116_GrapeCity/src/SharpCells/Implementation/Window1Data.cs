/*
 * Workbook window settings held in public fields.
 */
namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>Window attributes (part of global document settings)</summary>
	internal class Window1Data
	{
		public ushort X;
		public ushort Y;
		public ushort Width;
		public ushort Height;
		public Window1Options Options;
		public ushort SelectedTabIndex;
		public ushort DisplayedTabIndex;
		public short SelectedTabsCount;
		public short TabRatio;

		/// <summary>
		/// Defaults: origin 0,0; size 100 by 100; both scroll bars and BotAdorment on; the first
		/// tab selected and shown; one selected tab; tab ratio 600.
		/// </summary>
		public Window1Data()
		{
			this.X = 0;
			this.Y = 0;
			this.Width = 100;
			this.Height = 100;
			this.Options = Window1Options.DspHScroll|Window1Options.DspVScroll|Window1Options.BotAdorment;
			this.SelectedTabIndex = 0;
			this.DisplayedTabIndex = 0;
			this.SelectedTabsCount = 1;
			this.TabRatio = 600;
		}
	}
}
