using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A style model holding the values set in the given style option (none for null).
    /// </summary>
    public partial class _DataPointStyleOptionModel
    {
        public _DataPointStyleOptionModel(IDataPointStyleOption option = null)
        {
            if (option != null)
            {
                __option = option.option();
                _DataPointStyleOptionExtension._mergeToInternalDataPointStyleOption(this, option);
            }
        }
    }
}
