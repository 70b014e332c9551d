namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	/// <summary>
	/// Represents a static text item in a <see cref="DesignerActionList"/>.
	/// </summary>
	/// <remarks>
	/// The <see cref="DesignerActionTextItem"/> class provides the following:
	/// <list type="bullet">
	/// <item>
	/// <description>An action list item that displays static text as part of a
	/// <see cref="DesignerActionPanel"/> control.</description>
	/// </item>
	/// </list>
	/// </remarks>
	public class DesignerActionTextItem : DesignerActionItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerActionTextItem"/>
		/// class.
		/// </summary>
		/// <param name="displayName">The text to display in the control.</param>
		/// <param name="category">The category name for the immediate item.</param>
		public DesignerActionTextItem(string displayName, string category)
			: base(displayName, category, null)
		{
		}
	}
}
