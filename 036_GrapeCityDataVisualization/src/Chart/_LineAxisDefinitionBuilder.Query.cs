using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _LineAxisDefinitionBuilder
    {
        public IQueryInterface queryInterface(string name)
        {
            if (name == "IAxisDefinitionBuilder" || name == "IPlugin")
            {
                return this;
            }
            return null;
        }
    }
}
