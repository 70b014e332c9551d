/*
 * Defines a list type holding DataSourcePrompt items, adding nothing beyond the base Collection
 * behaviour.
 */
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class DataSourcePromptCollection : Collection<DataSourcePrompt>
    {
        public DataSourcePromptCollection()
        {
        }
    }
}
