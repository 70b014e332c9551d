namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
	/// <summary>
	/// Indicates the type of component actions.
	/// </summary>
	public enum ComponentActionsType
	{
		/// <summary>
		/// All component actions including service and component actions. 
		/// Be default - all actions shown.
		/// </summary>
		All = 0x0000,
		
		/// <summary>
		/// Only component actions shown.
		/// </summary>
		Component = 0x0001,

		/// <summary>
		/// Only service actions shown.
		/// </summary>
		Service = 0x0002
	}

	/// <summary>
	/// Horizontal alignment; General is 0 and means no explicit alignment.
	/// </summary>
	internal enum ComponentAlignment
	{
		General = 0,
		Left	= 1, 
		Right	= 2, 
		Center	= 3, 
		Justify = 4
	}

	/// <summary>
	/// Vertical alignment of content.
	/// </summary>
	internal enum ComponentVerticalAlignment
	{
		Top,
		Middle,
		Bottom
	}
}
