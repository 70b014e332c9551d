namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList
{
	/// <summary>
	/// Defines a group of a Banded List.
	/// </summary>
	public interface IBandedListGroup
	{
		/// <summary>
		/// Gets the name of the group.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the group header band.
		/// </summary>
		IHeaderBand GroupHeader { get; }

		/// <summary>
		/// Gets the group footer band.
		/// </summary>
		IFooterBand GroupFooter { get; }

		/// <summary>
		/// Gets or Sets a value indicating whether the group starts on a new page.
		/// </summary>
		bool PageBreakAtStart { get; set; }

		/// <summary>
		/// Gets or Sets a value indicating whether the group ends on a new page.
		/// </summary>
		bool PageBreakAtEnd { get; set; }

		/// <summary>
		/// Gets a value indicating whether the group is hidden.
		/// </summary>
		bool Hidden { get; }

		/// <summary>
		/// Gets how the group is kept together on a page.
		/// </summary>
		GroupKeepTogether KeepTogether { get; }

		/// <summary>
		/// Gets the subgroups of the group.
		/// </summary>
		IBandedListGroupCollection SubGroups { get; }

		/// <summary>
		/// Gets the details of the group.
		/// </summary>
		IDetailBandCollection Details { get; }

		/// <summary>
		/// Gets the name of the XML collection element of the group.
		/// </summary>
		string DataCollectionName { get; }

		/// <summary>
		/// Gets the XML Data Element name.
		/// </summary>
		string DataElementName { get; }

		/// <summary>
		/// Gets the value specifying whether to include the group in the XML output.
		/// </summary>
		DataElementOutput DataElementOutput { get; }
	}
}
