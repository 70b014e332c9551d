using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data.SchemaModel
{
    /// <summary>
    /// Represents database structure. Contains database table and foreign keys.
    /// </summary>
    public sealed class DataSchema
    {
        /// <summary>
        /// Creates instance of <see cref="DataSchema"/> or throws <see cref="ArgumentNullException"/>.
        /// </summary>
        public DataSchema(IEnumerable<Table> tables, IEnumerable<ForeignKey> foreighKeys)
        {
            // Both sequences are required, but empty sequences are valid, and that is how Empty is
            // built.
            if (tables == null)
                throw new ArgumentNullException(nameof(tables));
            if (foreighKeys == null)
                throw new ArgumentNullException(nameof(foreighKeys));

            // Tables and foreign keys are held independently; a foreign key is not checked against
            // the tables in this schema.
            Tables = tables.ToItemCollection();
            ForeignKeys = foreighKeys.ToItemCollection();
        }

        /// <summary>
        /// Empty data schema. Signifies that database schema is not retrieved.
        /// </summary>
        public static readonly DataSchema Empty = new DataSchema(Enumerable.Empty<Table>(), Enumerable.Empty<ForeignKey>());

        /// <summary>
        /// Gets database tables.
        /// </summary>
        public IItemCollection<Table> Tables { get; private set; }
        /// <summary>
        /// Gets database foreign keys.
        /// </summary>
        public IItemCollection<ForeignKey> ForeignKeys { get; private set; }
    }
}
