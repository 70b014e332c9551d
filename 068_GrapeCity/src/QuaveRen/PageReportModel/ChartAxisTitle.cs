using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The axis title class.
    /// </summary>
    [Serializable]
    public sealed class ChartAxisTitle : Title
    {
        #region Constructors

        /// <summary>
        /// default constructor
        /// </summary>
        public ChartAxisTitle()
        { 
        }

        #endregion
            
        /// <summary>
        /// The text orientation.
        /// </summary>
        public AxisTextOrientation TextOrientation { get; set; }
    }
}
