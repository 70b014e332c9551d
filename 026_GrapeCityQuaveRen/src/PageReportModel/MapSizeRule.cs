using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public sealed class MapSizeRule : MapAppearanceRule
    {
        public const string StartSizeDefaultValue = "5pt";
        public const string EndSizeDefaultValue = "30pt";

        public MapSizeRule()
        {
            StartSize = ExpressionInfo.FromString(StartSizeDefaultValue);
            EndSize = ExpressionInfo.FromString(EndSizeDefaultValue);
        }

#if PageReportModel
        [DefaultValue(StartSizeDefaultValue)]
        [Rdl.ExpressionBaseType(typeof(Length))]
#endif
        public ExpressionInfo StartSize { get; set; }
#if PageReportModel
        [DefaultValue(EndSizeDefaultValue)]
        [Rdl.ExpressionBaseType(typeof(Length))]
#endif
        public ExpressionInfo EndSize { get; set; }

        public override IEnumerable<ExpressionInfo> GetExpressions()
        {
            return base.GetExpressions().Concat(new[]
            {
                StartSize,
                EndSize,
            });
        }
    }
}
