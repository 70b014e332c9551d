using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// A collection of <see cref="DataSourcePrompt"/> objects.
    /// </summary>
    internal sealed class DataSourcePromptCollection : Collection<DataSourcePrompt>
    {
        /// <summary>
        /// Constructs an empty instance of <see cref="DataSourcePromptCollection"/>.
        /// </summary>
        public DataSourcePromptCollection()
        {
        }
    }
}
