namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	/// <summary>
	/// Provides data for the <see cref="E:System.Windows.DesignerActionListCollection.ListsChanged"/>
	/// event of a <see cref="T:System.Windows.Forms.Design.ActionListCollection"/>.
	/// </summary>
	public delegate void DesignerActionListsChangedEventHandler(object sender, DesignerActionListsChangedEventArgs e);

	/// <summary>
	/// Specifies the type of DesignerActionListCollection list change.
	/// </summary>
	public enum DesignerActionListsChangedType
	{
		/// <summary>
		/// Indicates a change where DesignerActionList objects were added to the collection.
		/// </summary>
		ActionListsAdded,
		
		/// <summary>
		/// Indicates a change where DesignerActionList objects were removed from the collection.
		/// </summary>
		ActionListsRemoved
	}

	/// <summary>
	/// Runs a menu command; results come back in paramsOut, which must always be assigned.
	/// </summary>
	internal delegate CommandStatus MenuCommandHandler(System.Collections.ICollection paramsIn,
		out System.Collections.ICollection paramsOut);
	/// <summary>
	/// Returns a command state for the given cookie.
	/// </summary>
	internal delegate CommandState MenuStatusCheck(int cookie);

}
