/*
 * Database schema made of tables and foreign keys, both wrapped as item collections. Both
 * sequences are required: null throws, but empty sequences are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
	public sealed class DataSchema
	{
	    public DataSchema(IEnumerable<Table> tables, IEnumerable<ForeignKey> foreighKeys)
		{
			if (tables == null) 
                throw new ArgumentNullException("tables");
			if (foreighKeys == null) 
                throw new ArgumentNullException("foreighKeys");

			Tables = tables.ToItemCollection();
			ForeignKeys = foreighKeys.ToItemCollection();
		}

		public IItemCollection<Table> Tables { get; private set; }

		public IItemCollection<ForeignKey> ForeignKeys { get; private set; }

        /// <summary>
        /// Built once when the type is initialized; it holds no tables and no foreign keys.
        /// </summary>
        public static readonly DataSchema Empty = new DataSchema(Enumerable.Empty<Table>(), Enumerable.Empty<ForeignKey>());
	}
}
