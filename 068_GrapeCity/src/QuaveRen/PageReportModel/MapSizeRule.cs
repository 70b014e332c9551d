using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes the specific scale levels to use to set the size of the map features by using a starting size and ending size.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MapSizeRule : MapAppearanceRule
    {
        /// <summary>
        /// Initializes a new instance of the GrapeCity.QuaveRen.PageReportModel.MapSizeRule class.
        /// </summary>
        public MapSizeRule()
        {
            // Both sizes start from their default strings, so a new rule scales features from 5pt
            // at the start zoom level to 30pt at the end one.
            StartSize = ExpressionInfo.FromString(StartSizeDefaultValue);
            EndSize = ExpressionInfo.FromString(EndSizeDefaultValue);
        }
        /// <summary>
        /// The StartSize property's DefaultValue value.
        /// </summary>
        public const string StartSizeDefaultValue = "5pt";

        /// <summary>
        /// The EndSize property's DefaultValue value.
        /// </summary>
        public const string EndSizeDefaultValue = "30pt";
        /// <summary>
        /// Gets or sets an expression that determines the size of the map feature at the starting zoom level.
        /// </summary>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(StartSizeDefaultValue)]
        public ExpressionInfo StartSize { get; set; }

        /// <summary>
        /// Gets or sets an expression that determines the size of the map feature at the end zoom level.
        /// </summary>
        [ExpressionBaseType(typeof(Length))]
        [DefaultValue(EndSizeDefaultValue)]
        public ExpressionInfo EndSize { get; set; }

        ///-------------------------------------------------
        /// <summary>Used for serialization.</summary>
        /// <returns>An enumerable of expression items.</returns>
        ///-------------------------------------------------
        public override IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The base rule's expressions come first and the two sizes follow, StartSize before
            // EndSize; each call builds a new sequence, and a null size is still included.
            return base.GetExpressions().Concat(new[]
            {
                StartSize,
                EndSize,
            });
        }
    }
}
