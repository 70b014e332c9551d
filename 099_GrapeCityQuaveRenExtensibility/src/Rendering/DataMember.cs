using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Describes an element in a dimension defined by the grouping of data
    /// </summary>
    public abstract class DataMember
    {
        /// <summary>
        /// Gets all children (DataMember sub-groups) of this DataMember object
        /// </summary>
        public abstract DataGroupingCollection Children { get; }
        
		/// <summary>
		/// Gets the parent of this DataMember object
		/// </summary>
        public abstract DataMember Parent { get; }
        
		/// <summary>
		/// Gets the index of the data cell in a DataMember set
		/// </summary>
        public abstract int MemberCellIndex { get; }
        
		/// <summary>
		/// Gets the number of data cells (or columns) included in this member
		/// </summary>
        public abstract int MemberHeadingSpan { get; }
        
		/// <summary>
		/// Collection of all custom properties defined for this DataMember object
		/// </summary>
        public abstract CustomPropertyCollection CustomProperties { get; }
        
		
		/// <summary>
		/// Gets a value indicating whether this member represents a static (as opposed to 
		/// dynamic) course item. Static members show totals, column headings, and other summary
		/// information. They are filtered by a report engine before handoff 
		/// </summary>
        public abstract bool IsStatic { get; }
        
		/// <summary>
		/// Gets a value indicating whether this member represents data that is a summary of the data at runtime
		/// </summary>
        public abstract bool IsTotal { get; }
        
		/// <summary>
		/// Gets a value indicating whether the DataMember object should be displayed in the output or not
		/// </summary>
        public abstract bool Hidden { get; }
        
		/// <summary>
		/// Used for identifying the report element which corresponds to this DataMember
		/// </summary>
        public abstract string DataElementName { get; }
		
        /// <summary>
		/// Defines the type of the report element (<see cref="GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput"/> enumeration)
        /// which corresponds to this DataMember
        /// </summary>
        public abstract DataElementOutput DataElementOutput { get; }
	}
}
