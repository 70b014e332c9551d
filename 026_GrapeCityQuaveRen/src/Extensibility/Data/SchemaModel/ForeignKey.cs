/*
 * Foreign-key link from a source table to a destination table, with the columns on each side
 * stored as item collections. All four arguments must be non-null, while empty column lists are
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	[DebuggerDisplay(@"{Source} -> {Destination}")]
	public sealed class ForeignKey
	{
		public ForeignKey(Table source, Table destination, IEnumerable<Column> sourceColumns, IEnumerable<Column> destinationColumns)
		{
			if (null == source)
				throw new ArgumentNullException("source");
			if (null == destination)
				throw new ArgumentNullException("destination");
			if (sourceColumns == null)
				throw new ArgumentNullException("sourceColumns");
			if (destinationColumns == null)
				throw new ArgumentNullException("destinationColumns");

			Source = source;
			Destination = destination;
			SourceColumns = sourceColumns.ToItemCollection();
			DestinationColumns = destinationColumns.ToItemCollection();
		}

		/// <summary>
		/// Source and Destination hold the Table objects that were passed in.
		/// </summary>
		public Table Source { get; private set; }

		public Table Destination { get; private set; }

		public IItemCollection<Column> SourceColumns { get; private set; }

		public IItemCollection<Column> DestinationColumns { get; private set; }
	}
}
