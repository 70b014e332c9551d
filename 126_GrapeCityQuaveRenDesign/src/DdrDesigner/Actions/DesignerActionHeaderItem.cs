namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	/// <summary>
	/// Represents a group header item in a <see cref="DesignerActionList"/>.
	/// </summary>
	/// <remarks>
	/// The <see cref="DesignerActionHeaderItem"/> class provides the following:
	/// <list type="bullet">
	/// <item>
	/// <description>An action list item that displays a group header above other smart
	/// tag items in a <see cref="DesignerActionPanel"/> control.</description>
	/// </item>
	/// </list>
	/// </remarks>
	public sealed class DesignerActionHeaderItem : DesignerActionTextItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerActionHeaderItem"/>
		/// class.
		/// </summary>
		/// <param name="displayName">The text to display in the designer smart tag.</param>
		public DesignerActionHeaderItem(string displayName) : this(displayName, null)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerActionHeaderItem"/>
		/// class.
		/// </summary>
		/// <param name="displayName">The text to display in the designer smart tag.</param>
		/// <param name="category">The category name for the immediate item.</param>
		public DesignerActionHeaderItem(string displayName, string category) : base(displayName, category)
		{
		}
	}
}
