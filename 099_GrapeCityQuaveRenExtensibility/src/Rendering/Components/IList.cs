namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a List object.
	/// </summary>
	public interface IList : IReportItem
	{
		/// <summary>
		/// Gets an <see cref="IListContent">IListContent</see> collection.
		/// </summary>
		IListContentCollection Contents{get;}

		/// <summary>
		/// Gets the message that appears when a data region has no data to show.
		/// NoRows is true if the data region has no data.
		/// </summary>
		string NoRowsMessage { get; }

		/// <summary>
		/// Gets a value that specifies whether the printer can start a
		/// new page before processing this band instance.
		/// </summary>
		/// <remarks>
		/// If true, then the Printer can't do Render-Time lookahead.
		/// </remarks>
        bool PageBreakAtStart { get; }
		
        /// <summary>
		/// Gets a value that specifies whether the printer can start a
		/// new page after processing this band instance.
		/// </summary>
		/// <remarks>
		/// If true, then the Printer can't do Render-Time lookahead.
		/// </remarks>
        bool PageBreakAtEnd { get; }
	}
}
