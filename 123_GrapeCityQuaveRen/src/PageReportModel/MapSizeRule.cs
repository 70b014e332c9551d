using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the relationship between the attributes of a spatial map element and the sizes of the polygons or points that are displayed in the spatial map layer.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public sealed class MapSizeRule : MapAppearanceRule
    {
        /// <summary>
        /// A start of 5pt and an end of 30pt give the default size range for the rule.
        /// </summary>
        public const string StartSizeDefaultValue = "5pt";
        public const string EndSizeDefaultValue = "30pt";

        /// <summary>
        /// Represents the relationship between the attributes of a spatial map element and the sizes of the polygons or points that are displayed in the spatial map layer.
        /// </summary>
        public MapSizeRule()
        {
            // The defaults are stored as literal length strings through FromString instead of
            // being parsed.
            StartSize = ExpressionInfo.FromString(StartSizeDefaultValue);
            EndSize = ExpressionInfo.FromString(EndSizeDefaultValue);
        }

        /// <summary>
        /// Specifies the attribute start size. Expressions are allowed.
        /// </summary>
        [ExpressionBaseType(typeof(Length)), DefaultValue(StartSizeDefaultValue)]
        public ExpressionInfo StartSize { get; set; }

        /// <summary>
        /// Specifies the attribute end size. Expressions are allowed.
        /// </summary>
        [ExpressionBaseType(typeof(Length)), DefaultValue(EndSizeDefaultValue)]
        public ExpressionInfo EndSize { get; set; }

        /// <summary>
        /// The base rule expressions come first, followed by StartSize and then EndSize.
        /// </summary>
        public override IEnumerable<ExpressionInfo> GetExpressions()
        {
            return base.GetExpressions().Concat(new[] { StartSize, EndSize });
        }
    }
}
