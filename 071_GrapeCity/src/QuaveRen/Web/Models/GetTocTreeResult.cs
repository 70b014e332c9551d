using GrapeCity.Viewer.Common.Model;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Web.Models
{
    /// <summary>
    /// Represents the result of toc tree infomation.
    /// </summary>
    public class GetTocTreeResult : RetValueBase
    {
        /// <summary>
        /// Represents the toc tree of report.
        /// </summary>
        public List<TocTreeNode> TocTree { get; set; }
    }
}
