namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Defines a line style used in a shape referred in a theme.
	/// </summary>
	public struct ThemedLineStyle
	{
		/// <summary>
		/// Shared by line and effects styles; ApplyToLine and ApplyToEffects both write this index,
		/// and the presets use only 1, 2 and 3.
		/// </summary>
		private uint _styleIndex;

		/// <summary>
		/// Internal, so callers get only the static presets below. A default(ThemedLineStyle)
		/// carries style index 0 and the enum's default colour.
		/// </summary>
		internal ThemedLineStyle(ThemeColorId color, uint styleIndex)
		{
			Color = color;
			this._styleIndex = styleIndex;
		}

		/// <summary>
		/// Gets the color of the line.
		/// </summary>
		// ReSharper disable once UnusedAutoPropertyAccessor.Global
		public ThemeColorId Color { get; private set; }

		/// <summary>
		/// Writes the colour and then the line index. Both come from this value and do not depend
		/// on anything already in the style.
		/// </summary>
		internal void ApplyToLine(StyleLine style)
		{
			style.PlaceholderColor.ThemeColor = this.Color;
			style.ThemeLineIndex = _styleIndex;
		}

		/// <summary>
		/// The fill index is always 0, whatever the line width, and only the placeholder colour
		/// follows this style.
		/// </summary>
		internal void ApplyToFill(StyleFill style)
		{
			style.PlaceholderColor.ThemeColor = this.Color;
			style.ThemeFillIndex = 0;
		}
		
		/// <summary>
		/// Uses the same index as the line, so a wider line also selects the matching effects
		/// entry.
		/// </summary>
		internal void ApplyToEffects(StyleEffects style)
		{
			style.PlaceholderColor.ThemeColor = this.Color;
			style.ThemeEffectsIndex = _styleIndex;
		}

		/// <summary>
		/// Defines a one point line using Dark1 color.
		/// </summary>
		public static readonly ThemedLineStyle Dark1Line = new ThemedLineStyle(ThemeColorId.Dark1, 1);

		/// <summary>
		/// Defines a one point line using Accent1 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent1Line = new ThemedLineStyle(ThemeColorId.Accent1, 1);

		/// <summary>
		/// Defines a one point line using Accent2 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent2Line = new ThemedLineStyle(ThemeColorId.Accent2, 1);

		/// <summary>
		/// Defines a one point line using Accent3 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent3Line = new ThemedLineStyle(ThemeColorId.Accent3, 1);

		/// <summary>
		/// Defines a one point line using Accent4 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent4Line = new ThemedLineStyle(ThemeColorId.Accent4, 1);

		/// <summary>
		/// Defines a one point line using Accent5 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent5Line = new ThemedLineStyle(ThemeColorId.Accent5, 1);

		/// <summary>
		/// Defines a one point line using Accent6 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent6Line = new ThemedLineStyle(ThemeColorId.Accent6, 1);

		/// <summary>
		/// Defines a two point line using Dark1 color.
		/// </summary>
		public static readonly ThemedLineStyle Dark1WiderLine = new ThemedLineStyle(ThemeColorId.Dark1, 2);

		/// <summary>
		/// Defines a two point line using Accent1 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent1WiderLine = new ThemedLineStyle(ThemeColorId.Accent1, 2);

		/// <summary>
		/// Defines a two point line using Accent2 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent2WiderLine = new ThemedLineStyle(ThemeColorId.Accent2, 2);

		/// <summary>
		/// Defines a two point line using Accent3 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent3WiderLine = new ThemedLineStyle(ThemeColorId.Accent3, 2);

		/// <summary>
		/// Defines a two point line using Accent4 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent4WiderLine = new ThemedLineStyle(ThemeColorId.Accent4, 2);

		/// <summary>
		/// Defines a two point line using Accent5 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent5WiderLine = new ThemedLineStyle(ThemeColorId.Accent5, 2);

		/// <summary>
		/// Defines a two point line using Accent6 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent6WiderLine = new ThemedLineStyle(ThemeColorId.Accent6, 2);

		/// <summary>
		/// Defines a three point line using Dark1 color.
		/// </summary>
		public static readonly ThemedLineStyle Dark1WidestLine = new ThemedLineStyle(ThemeColorId.Dark1, 3);

		/// <summary>
		/// Defines a three point line using Accent1 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent1WidestLine = new ThemedLineStyle(ThemeColorId.Accent1, 3);

		/// <summary>
		/// Defines a three point line using Accent2 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent2WidestLine = new ThemedLineStyle(ThemeColorId.Accent2, 3);

		/// <summary>
		/// Defines a three point line using Accent3 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent3WidestLine = new ThemedLineStyle(ThemeColorId.Accent3, 3);

		/// <summary>
		/// Defines a three point line using Accent4 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent4WidestLine = new ThemedLineStyle(ThemeColorId.Accent4, 3);

		/// <summary>
		/// Defines a three point line using Accent5 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent5WidestLine = new ThemedLineStyle(ThemeColorId.Accent5, 3);

		/// <summary>
		/// Defines a three point line using Accent6 color.
		/// </summary>
		public static readonly ThemedLineStyle Accent6WidestLine = new ThemedLineStyle(ThemeColorId.Accent6, 3);
	}
}
