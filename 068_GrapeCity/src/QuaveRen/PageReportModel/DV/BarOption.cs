namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	using System.ComponentModel;

	/// <summary>
	/// Defines options for bars for a chart.
	/// </summary>
	public class BarOption
	{
		#region Fields (5) 

		/// <summary>
		/// The widths default to 0.55 of the bar container, the neck height to 1 and the overlap to
		/// 0. These must stay in step with the DefaultValue attributes.
		/// </summary>
		private double? _bottomWidth = 0.55d;
		private double? _neckHeight = 1.0d;
		private double? _overlap = 0d;
		private double? _topWidth = 0.55d;
		private double? _width = 0.55d;

		#endregion Fields 

		#region Properties (5) 

		/// <summary>
		/// 	Gets or sets the relative width of the bar bottom (inside the bar container).
		/// </summary>
		/// <value>
		/// 	The relative width of the bar bottom.
		/// </value>
		[DefaultValue(0.55d)]
		public double? BottomWidth
		{
			get
			{
				return _bottomWidth;
			}
			set
			{
				if (value.HasValue && (value < 0 || value > 1))
					throw new System.ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ValueBetweenMessage, 0, 1));

				_bottomWidth = value;
			}
		}

		/// <summary>
		/// 	Gets or sets the relative height of the bar top part (above "neck").
		/// </summary>
		/// <value>
		/// 	The relative height of the bar top part (above "neck").
		/// </value>
		[DefaultValue(1.0d)]
		public double? NeckHeight
		{
			get
			{
				return _neckHeight;
			}
			set
			{
				if (value.HasValue && (value < 0 || value > 1))
					throw new System.ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ValueBetweenMessage, 0, 1));

				_neckHeight = value;
			}
		}

		/// <summary>
		/// 	Gets or sets the relative overlap of bars containers in a group.
		/// </summary>
		/// <value>
		/// 	The space between bars containers in a group.
		/// </value>
		[DefaultValue(0d)]
		public double? Overlap
		{
			get
			{
				return _overlap;
			}
			set
			{
				// Overlap is the only property that accepts negative values: it ranges from -1 to
				// 1. The others range from 0 to 1. Null is always accepted, and an out-of-range
				// value throws without changing the field.
				if (value.HasValue && (value < -1 || value > 1))
					throw new System.ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ValueBetweenMessage, -1, 1));

				_overlap = value;
			}
		}

		/// <summary>
		/// 	Gets or sets the relative width of the bar top (inside the bar container).
		/// </summary>
		/// <value>
		/// 	The relative width of the bar top.
		/// </value>
		[DefaultValue(0.55d)]
		public double? TopWidth
		{
			get
			{
				return _topWidth;
			}
			set
			{
				if (value.HasValue && (value < 0 || value > 1))
					throw new System.ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ValueBetweenMessage, 0, 1));

				_topWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the relative width of the bar in 0..1 units.
		/// </summary>
		/// <value>
		/// The relative width of the bar.
		/// </value>
		[DefaultValue(0.55d)]
		public double? Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (value.HasValue && (value < 0 || value > 1))
					throw new System.ArgumentOutOfRangeException(string.Format(Rdl.AssemblyResources.Resources.ValueBetweenMessage, 0, 1));

				_width = value;
			}
		}

		#endregion Properties 
	}
}
