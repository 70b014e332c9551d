namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A collection of <see cref="VerticalPageBreak"/> instances.
	/// </summary>
	/// <seealso cref="PrintOptions.VerticalPageBreaks"/>
	/// <seealso cref="VerticalPageBreak"/>
	public sealed class VerticalPageBreakCollection : PageBreakCollection<VerticalPageBreak>
	{
		#region Constructor
		
		internal VerticalPageBreakCollection( PrintOptions owner ) : base( owner ) { }

		#endregion //Constructor

		#region Methods Overrides
		
		#region IsVertical

		/// <summary>
		/// True marks this collection as holding vertical breaks, while the horizontal collection
		/// returns false.
		/// </summary>
		internal override bool IsVertical
		{
			get { return true;  }
		} 
		#endregion

		#endregion Methods Overrides
	}
}
