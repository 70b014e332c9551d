namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    using Definition.Components;

    /// <summary>
    /// Represents a TabStop for an expanded string.
    /// </summary>
    public struct TabStop
	{
		/// <summary>
		/// Length is a value type, so a default TabStop has a default position.
		/// </summary>
		private readonly Length _position;
		/// <summary>
		/// Held as a string, not a char, so it may be null, empty or longer than one character.
		/// </summary>
		private readonly string _leadingChar;
		private readonly TabType _type;

        /// <summary>
		/// Initializes a new instance of the <see cref="TabStop">TabStop</see> struct.
		/// </summary>
		/// <param name="position">The position of the <see cref="TabStop"/></param>
		/// <param name="leadingChar">The custome tab or the leading char to mark this tab.</param>
		/// <param name="type">The <see cref="TabType"/> to display.</param>
		public TabStop(Length position, string leadingChar, TabType type)
		{
			this._position = position;
			this._leadingChar = leadingChar;
			this._type = type;
		}

		/// <summary>
		/// A tab stop at a position given in twips (the renderers' unit; held in inches).
		/// </summary>
		public TabStop(int positionTwips, string leadingChar, TabType type)
			: this(Length.FromTwips(positionTwips, Length.Unit.Inches), leadingChar, type)
		{
		}

		/// <summary>
		/// Gets the Length based position of the tabStop.
		/// </summary>
		public Length Position => _position;

		/// <summary>
		/// Gets the custom tab or the leading char to mark this tab.
		/// </summary>
		public string LeadingChar => _leadingChar;

		/// <summary>
		/// Gets the Tab Type of this tabStop. Either left, right, center, or decimal.
		/// </summary>
		public TabType Type => _type;
	}
}
