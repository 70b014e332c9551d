using System;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Options for launching Run service.
    /// </summary>
    public sealed class RunOptions
    {
        /// <summary>
        /// Indicates if Document must be fully reloaded before Run to apply
        /// new query parameter values.
        /// Is false by default.
        /// </summary>
        public bool ForceDataRefresh { get; set; }

        /// <summary>
        /// virtual property, object must be StreamProvider if it is not null
        /// </summary>
        public object StreamProvider { get; set; }

        public Action LoadCompleteCallback { get; set; }

        /// <summary>
        /// Unlike a plain new instance, whose ForceDataRefresh is false, the default options force
        /// a data refresh.
        /// </summary>
        public static RunOptions CreateDefault()
        {
            return new RunOptions()
            {
                ForceDataRefresh = true
            };
        }
    }
}
