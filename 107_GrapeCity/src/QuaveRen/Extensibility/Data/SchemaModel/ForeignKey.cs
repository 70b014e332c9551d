using System;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
    /// <summary>
    /// Represents bindings between two tables, source and destination.
    /// </summary>
    [DebuggerDisplay("{Source} -> {Destination}")]
    public sealed class ForeignKey
    {
        /// <summary>
        /// Creates instance of <see cref="ForeignKey"/> or throws <see cref="ArgumentNullException"/>.
        /// </summary>
        public ForeignKey(Table source, Table destination, IEnumerable<Column> sourceColumns, IEnumerable<Column> destinationColumns)
        {
            // Both tables and both column sequences are required; empty column sequences are
            // accepted.
            if(null == source)
                throw new ArgumentNullException(nameof(source));
            if (null == destination)
                throw new ArgumentNullException(nameof(destination));
            if (sourceColumns == null)
                throw new ArgumentNullException(nameof(sourceColumns));
            if (destinationColumns == null)
                throw new ArgumentNullException(nameof(destinationColumns));

            Source = source;
            Destination = destination;

            // Source and destination columns are kept as separate collections and are presumably
            // paired by position; their counts are not checked to match, and the columns are not
            // checked to belong to the given tables.
            SourceColumns = sourceColumns.ToItemCollection();
            DestinationColumns = destinationColumns.ToItemCollection();
        }

        /// <summary>
        /// Gets table foreign key points to.
        /// </summary>
        public Table Source { get; private set; }
        /// <summary>
        /// Gets table foreign key leads from.
        /// </summary>
        public Table Destination { get; private set; }
        /// <summary>
        /// Gets foreign key source columns.
        /// </summary>
        public IItemCollection<Column> SourceColumns { get; private set; }
        /// <summary>
        /// Gets foreign key destination columns.
        /// </summary>
        public IItemCollection<Column> DestinationColumns { get; private set; }
    }
}
