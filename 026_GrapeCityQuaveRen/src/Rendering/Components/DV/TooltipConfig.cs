using System;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary>
    /// Tooltip options.
    /// </summary>
    public class TooltipConfig : ITooltipConfig
    {
        /// <summary>
        /// This wrapper holds no state except the model, so every read goes straight to it.
        /// </summary>
        private readonly GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig _tooltipConfig;

        /// <summary>
        /// Initializes a new <see cref="TooltipConfig"/> instance.
        /// </summary>
        /// <param name="tooltipConfig">The tooltip options.</param>
        public TooltipConfig(GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig tooltipConfig)
        {
            // A null model is rejected here, so Template never needs a null check.
            _tooltipConfig = tooltipConfig ?? throw new ArgumentNullException(nameof(tooltipConfig));
        }

        ///<inheritdoc/>
        public string Template => _tooltipConfig.Template;
    }
}
