using System.Collections.Generic;

using Infragistics.Documents.Excel.Serialization.OpenXml.Charts;
using Infragistics.Documents.OpenXml.Packaging;
using Infragistics.Documents.Core.Dml;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Class used to cache deserialized objects to increase performance.
    /// </summary>    
    internal class ChartDeserializationCache
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ChartDeserializationCache class.
        /// </summary>
        public ChartDeserializationCache()
        {
            // Each dictionary is keyed by part, so a chart part used more than once is
            // deserialised once and then reused.
            this._Charts = new Dictionary<string, object>();
            this._ChartStyles = new Dictionary<string, object>();
            this._ColorStyles = new Dictionary<string, object>();
        }

        #endregion Constructor

        #region Properties

        #region public _Charts
        /// <summary>
        /// Gets a dictionary of loaded charts where the key is the ID of the part and the value is the 
        /// deserialized object.
        /// </summary>
        public Dictionary<string, object> _Charts
        {
            get;
            private set;
        }
        #endregion _Charts

        #region public _ChartStyles
        /// <summary>
        /// Gets a dictionary of loaded chart styles where the key is the URI of the part and the value is 
        /// the deserialized object.
        /// </summary>
        public Dictionary<string, object> _ChartStyles
        {
            get;
            private set;
        }
        #endregion _ChartStyles

        #region public _FormatScheme
        /// <summary>
        /// Gets/sets the deserialized format scheme.
        /// </summary>
        public object _FormatScheme
        {
            // Only one format scheme per workbook is cached, so this is a single value and not a
            // dictionary.
            get;
            set;
        }
        #endregion _FormatScheme
        
        #region public _ColorStyles
        /// <summary>
        /// Gets a dictionary of loaded color styles where the key is the URI of the part and the value is the 
        /// deserialized object.
        /// </summary>
        public Dictionary<string, object> _ColorStyles
        {
            get;
            private set;
        } 
        #endregion _ColorStyles

        #endregion Properties
    }

    /// <summary>The chart style parts, colour style parts and format scheme that the charts of a package read take their looks from.</summary>
    internal sealed class DeserializedChartInfo
    {
        private DeserializedChartInfo(ChartDeserializationCache cache)
        {
            this.ChartStyles = cache._ChartStyles;
            this.ColorStyles = cache._ColorStyles;
            this.FormatScheme = cache._FormatScheme;
        }

        internal static DeserializedChartInfo FromChartStylePartCache(ChartDeserializationCache cache)
        {
            return new DeserializedChartInfo(cache);
        }

        /// <summary>The chart styles read, by the URI of their part.</summary>
        internal Dictionary<string, object> ChartStyles { get; private set; }

        /// <summary>The colour styles read, by the URI of their part.</summary>
        internal Dictionary<string, object> ColorStyles { get; private set; }

        /// <summary>The theme's format scheme.</summary>
        internal object FormatScheme { get; private set; }
    }
}
