namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Use the <see cref="BuiltInStyleType"/> and optional <see cref="OutlineLevel"/> properties to correlate a <see cref="Style"/> to a built-in style.
	/// </summary>
	/// <seealso cref="BuiltInStyleType"/>
	/// <seealso cref="Style.BuiltInStyleTypeValue"/>
	internal struct BuiltInStyleInfo
	{
		#region Fields

		/// <summary>
		/// A <see cref="BuiltInStyleType"/> that specifies the built-in style to which a style maps.
		/// </summary>
		public readonly BuiltInStyleType Type;

		/// <summary>
		/// The outline level (zero-based) of a row or column when a <see cref="Type"/> is <see cref="BuiltInStyleType.RowLevel_1"/> or <see cref="BuiltInStyleType.ColumnLevel_1"/>, respectively.
		/// </summary>
		public readonly byte OutlineLevel;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Outline level is stored as given for any type; nothing checks that the type is a row or
		/// column level style or that the level is in range.
		/// </summary>
		public BuiltInStyleInfo( BuiltInStyleType type, byte outlineLevel )
		{
			this.Type = type;
			this.OutlineLevel = outlineLevel;
		}

		#endregion Constructors
	}
}
