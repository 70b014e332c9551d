namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// A built-in cell style (Normal, Comma, Currency, Percent, the outline level styles and the
	/// hyperlink styles): its kind and, for the outline styles, its level.
	/// </summary>
	internal sealed class BuiltInStyleData : StyleData
	{
		private readonly BuiltInStyle builtInStyle;
		private readonly byte level;
		private string name;

		public BuiltInStyleData(BuiltInStyle builtInStyle, byte level, StyleXf styleXf) : base(styleXf)
		{
			this.builtInStyle = builtInStyle;
			this.level = level;
		}

		public BuiltInStyle BuiltInStyle
		{
			get { return builtInStyle; }
		}

		/// <summary>
		/// The zero-based outline level of RowLevel_n and ColLevel_n; 0xff for the other styles.
		/// </summary>
		public byte Level
		{
			get { return level; }
		}

		/// <summary>
		/// The name the style table knows the style by; without one, the name of its kind.
		/// </summary>
		public override string Name
		{
			get
			{
				if (name != null)
					return name;
				switch (builtInStyle)
				{
					case BuiltInStyle.RowLevelN:
						return "RowLevel_" + (level + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
					case BuiltInStyle.ColLevelN:
						return "ColLevel_" + (level + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
					case BuiltInStyle.Comma:
						return BuiltInStyles.Comma;
					case BuiltInStyle.Comma0:
						return BuiltInStyles.Comma0;
					case BuiltInStyle.Currency:
						return BuiltInStyles.Currency;
					case BuiltInStyle.Currency0:
						return BuiltInStyles.Currency0;
					case BuiltInStyle.Percent:
						return BuiltInStyles.Percent;
					case BuiltInStyle.Hyperlink:
						return "Hyperlink";
					case BuiltInStyle.FollowedHyperlink:
						return "FollowedHyperlink";
					default:
						return BuiltInStyles.Normal;
				}
			}
			set { name = value; }
		}
	}
}
