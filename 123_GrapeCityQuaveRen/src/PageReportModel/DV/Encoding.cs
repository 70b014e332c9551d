using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Base class for the fields
    /// </summary>
    public class Encoding
    {
        /// <summary>
        /// Returns all simple fields from the encoding
        /// </summary>
        /// <returns></returns>
        public FieldItem[] GetFieldItems() => Field.Items.ToArray();

        /// <summary>
        /// Gets ExpressionValues from SimpleField
        /// </summary>
        [System.Obsolete("This method is obsolete, use GetFieldItems instead")]
        public ExpressionInfo[] GetExpressions() => Field.Items.Select(item => item.Value).ToArray();

        /// <summary>
        /// Gets or sets SimpleField
        /// </summary>
        public SimpleField Field { get; set; } = new SimpleField();
    }

    /// <summary>
    /// Base class for category fields
    /// </summary>
    /// <seealso cref="Encoding" />
    public class CategoryEncoding : SortingEncoding
    {

    }

    /// <summary>
    /// Base class for measure fields
    /// </summary>
    /// <seealso cref="Encoding" />
    public class AggregateEncoding : Encoding
    {
        /// <summary>
        /// Gets or sets the <see cref="AggregateType"/>
        /// </summary>
        public AggregateType Aggregate { get; set; }
    }

    /// <summary>
    /// Base class for measure fields which can be sorted
    /// </summary>
    /// <seealso cref="Encoding" />
    public class SortingEncoding : Encoding
    {
        /// <summary>
        /// Gets or sets the <see cref="SortType"/>
        /// </summary>
        public SortType Sort { get; set; }

        /// <summary>
        /// Gets or sets the Aggregate applied to the <see cref="SortingField"/>
        /// </summary>
        public AggregateType SortingAggregate { get; set; }

        /// <summary>
        /// Gets or sets the expression for Aggregate <see cref="AggregateType"/> field
        /// </summary>
        public ExpressionInfo SortingField { get; set; } = ExpressionInfo.EmptyString;
    }

    /// <summary>
    /// Details encoding of Visualization Design.
    /// </summary>
    public class DetailEncoding : SortingEncoding
    {
        /// <summary>
        /// Gets or sets a value indicating whether to exclude null values.
        /// </summary>
        /// <value>
        ///   <c>true</c> to exclude nulls; otherwise, <c>false</c>.
        /// </value>
        public bool ExcludeNulls { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating detail grouping type.
        /// </summary>
        public GroupType Group { get; set; } = GroupType.None;

        /// <summary>
        /// Represents detail grouping types.
        /// </summary>
        public enum GroupType
        {
            /// <summary>
            /// None leaves the detail rows ungrouped; this is also the property's default, so it
            /// must stay the first choice unless that initializer changes with it.
            /// </summary>
            None,
            /// <summary>
            /// With Cluster, the values of each detail field are drawn side by side.
            /// </summary>
            Cluster,
            /// <summary>
            /// With Stack, the values of each detail field are piled one on top of another instead
            /// of being placed side by side.
            /// </summary>
            Stack
        }
    }
}
