using System.Linq;

using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// An <see cref="Infragistics.Documents.Excel.Charts.ChartObject"/> that defines the area on a chart by a
	/// number of attributes such as the background shape, position, and others.
	/// </summary>
	/// <remarks>
	/// <p class="body"><see cref="Infragistics.Documents.Excel.Worksheet.Charts"/></p>
	/// </remarks>
	public class PlotArea : ChartAreaBase
	{
		#region Private Variables

		/// <summary>
		/// IDs 0, 1 and 4 are missing here, so they likely belong to ChartAreaBase. The PlotArea
		/// IDs must not collide with the base class IDs.
		/// </summary>
		private const int HeightID		= 2;
		private const int LeftID		= 3;
		private const int PositionID	= 5;
		private const int TopID			= 6;
		private const int WidthID		= 7;

		private double			_height;
		private double			_left;
		private double			_top;
		private double			_width;
		/// <summary>
		/// Automatic by default, so Left, Top, Width and Height take effect only after Position is
		/// set to Manual.
		/// </summary>
		private ElementPosition	_position = ElementPosition.Automatic;

		#endregion Private Variables

		#region Constructor

        internal PlotArea(IChartObject owner)
            : base(owner)
        {
        }

        #endregion Constructor

		#region Properties

		#region Height

		/// <summary>
		/// Gets or sets a <see cref="double"/>, ranging from 0 to 1, that specifies the height when <see cref="Position"/> = Manual
		/// as a percentage of the corresponding dimension of the full chart.
		/// </summary>
		public double Height
		{
			get { return this._height; }
			set 
			{
				// The 0 to 1 range in the doc comment is not checked here. Out-of-range values are
				// stored as given.
				if (value != this._height)
					this.SetProperty(HeightID, ref this._height, value);
			}
		}

		#endregion Height

		#region Left

		/// <summary>
		/// Gets or sets a <see cref="double"/>, ranging from 0 to 1, that specifies the left side when <see cref="Position"/> = Manual
		/// as a percentage of the corresponding dimension of the full chart.
		/// </summary>
		public double Left
		{
			get { return this._left; }
			set 
			{
				if (value != this._left)
					this.SetProperty(LeftID, ref this._left, value);
			}
		}

		#endregion Left

		#region Top

		/// <summary>
		/// Gets or sets a <see cref="double"/>, ranging from 0 to 1, that specifies the top when <see cref="Position"/> = Manual
		/// as a percentage of the corresponding dimension of the full chart.
		/// </summary>
		public double Top
		{
			get { return this._top; }
			set 
			{
				if (value != this._top)
					this.SetProperty(TopID, ref this._top, value);
			}
		}

		#endregion Top

		#region Width

		/// <summary>
		/// Gets or sets a <see cref="double"/>, ranging from 0 to 1, that specifies the width when <see cref="Position"/> = Manual
		/// as a percentage of the corresponding dimension of the full chart.
		/// </summary>
		public double Width
		{
			get { return this._width; }
			set 
			{
				if (value != this._width)
					this.SetProperty(WidthID, ref this._width, value);
			}
		}

		#endregion Width

		#region Position
		/// <summary>
		/// Gets or sets the position of this <see cref="PlotArea"/>.
		/// </summary>
		public ElementPosition Position
		{
			// Uses SetEnumProperty, unlike the double properties, so the enum value can be checked
			// or handled as an enum.
			get { return this._position; }
			set 
			{
				if (value != this._position)
					this.SetEnumProperty(PositionID, ref this._position, value);
			}
		}
		#endregion Position

		#region FillResolved

		/// <summary>
		/// Never null: falls back to the chart's empty fill, or to a new empty fill when there is
		/// no chart.
		/// </summary>
		internal ChartFillBase FillResolved
		{
			get
			{
				if (this.Fill != null)
					return this.Fill;

				WorksheetChart chart = this.Chart;

				return chart != null ? chart.EmptyFill : new ChartEmptyFill();
			}
		}

		#endregion FillResolved

		#endregion Properties
    }
}
