#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Recognition
{
    /// <summary>
    /// Provides options for table extraction.
    /// </summary>
    public class TableExtractOptions : ContentMapOptions
    {
        /// <summary>
        /// A shared instance; changing its properties or delegates affects every caller that reads
        /// Default.
        /// </summary>
        internal static readonly TableExtractOptions Default = new TableExtractOptions();
        private const float DefaultMinimumColWidth = 1f;
        private const float DefaultMinimumRowHeight = 1f;
        private float minimumColWidth = 1f;
        private float minimumRowHeight = 1f;
        /// <summary>
        /// Uses the value from BitFlags.an, falling back to the plain average when that value is
        /// NaN or zero. Average throws InvalidOperationException on an empty sequence.
        /// </summary>
        private Func<IEnumerable<float>, float> minimumDistanceBetweenRows = values =>
        {
            float num = BitFlags.an(values);
            if (float.IsNaN(num) || num == 0f)
                num = values.Average();
            return num;
        };
        /// <summary>
        /// Twice the mean, so gaps of 3 and 5 give a minimum column distance of 8. An empty
        /// sequence throws in Average.
        /// </summary>
        private Func<IEnumerable<float>, float> minimumDistanceBetweenCols = values => values.Average() * 2f;

        /// <summary>
        /// Base coefficients are always copied; widths and both delegates are copied only from
        /// another TableExtractOptions. The delegates are copied by reference, so both objects
        /// share the same functions and anything those functions capture.
        /// </summary>
        internal override void CopyFrom(IContentMapSettings settings)
        {
            base.CopyFrom(settings);
            if (!(settings is TableExtractOptions tableExtractOptions))
                return;
            this.MinimumColWidth = tableExtractOptions.MinimumColWidth;
            this.MinimumRowHeight = tableExtractOptions.MinimumRowHeight;
            this.GetMinimumDistanceBetweenCols = tableExtractOptions.GetMinimumDistanceBetweenCols;
            this.GetMinimumDistanceBetweenRows = tableExtractOptions.GetMinimumDistanceBetweenRows;
        }

        /// <summary>
        /// Gets or sets the minimum width of a column.
        /// </summary>
        public float MinimumColWidth
        {
            get => this.minimumColWidth;
            set => this.minimumColWidth = value;
        }

        /// <summary>
        /// Gets or sets the minimum height of a row.
        /// </summary>
        public float MinimumRowHeight
        {
            get => this.minimumRowHeight;
            set => this.minimumRowHeight = value;
        }

        /// <summary>
        /// Gets or sets the delegate which calculates the minimum distance between rows.
        /// </summary>
        public Func<IEnumerable<float>, float> GetMinimumDistanceBetweenRows
        {
            get => this.minimumDistanceBetweenRows;
            set => this.minimumDistanceBetweenRows = value;
        }

        /// <summary>
        /// Gets or sets the delegate which calculates the minimum distance between columns.
        /// </summary>
        public Func<IEnumerable<float>, float> GetMinimumDistanceBetweenCols
        {
            get => this.minimumDistanceBetweenCols;
            set => this.minimumDistanceBetweenCols = value;
        }
    }
}
