using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a data member or group instance in a data set.
	/// </summary>
	public abstract class DataMember
	{
		/// <summary>
		/// Gets the data grouping instance that the data member has.
		/// </summary>
		/// <remarks>This is null if the data member is not a group.</remarks>
		public abstract DataGroupingCollection Children { get; }

		/// <summary>
		/// Gets a reference to the data member that is the parent of this data member.
		/// </summary>
		public abstract DataMember Parent { get; }

		/// <summary>
		/// Gets the index into the cell collection of the cell where the group heading for this data member is located.
		/// </summary>
		/// <remarks>Returns -1 if this data member is not a group created by ‘Group On’.</remarks>
		public abstract int MemberCellIndex { get; }

		/// <summary>
		/// Gets the integer value representing how many cells this data member needs to span the column.
		/// </summary>
		public abstract int MemberHeadingSpan { get; }

		/// <summary>
		/// Gets the collection of custom properties.
		/// </summary>
		public abstract CustomPropertyCollection CustomProperties { get; }

		/// <summary>
		/// If true, indicates the a member is in a static group, for example, a dynamic column grouping, and is known 
		/// ahead of time and always present.
		/// </summary>
		public abstract bool IsStatic { get; }

		/// <summary>
		/// Gets a boolean value indicating whether the member is a total.
		/// </summary>
		public abstract bool IsTotal { get; }

		/// <summary>
		/// Gets a boolean value indicating whether the member is visible, that is, whether it should be visible when the 
		/// report is initially rendered.
		/// </summary>
		public abstract bool Hidden { get; }

		/// <summary>
		/// Gets the name of the member as it appears in the data model.
		/// </summary>
		public abstract string DataElementName { get; }

		/// <summary>
		/// Gets the output type for the data element corresponding to this member.
		/// </summary>
		public abstract DataElementOutput DataElementOutput { get; }
	}
}
