namespace GrapeCity.BI.Data.DataProviders.DataSet
{
    /// <summary>
    /// Immutable mapping of one field to its column, its own relation and the child relations that
    /// precede it; fields are set only by the constructor, and every argument is stored as given,
    /// including nulls.
    /// </summary>
    internal struct OrdinalMap
    {
        private OrdinalMapKind _mapKind;
        private System.Data.DataColumn _column;
        private System.Data.DataRelation[] _childRelations;
        private System.Data.DataRelation _relation;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrdinalMap"/> structure.
        /// </summary>
        public OrdinalMap(OrdinalMapKind mapKind, System.Data.DataColumn column, System.Data.DataRelation[] childRelations, System.Data.DataRelation relation, string fullFieldName)
        {
            _mapKind = mapKind;
            _column = column;
            _childRelations = childRelations;
            _relation = relation;
            _fullFieldName = fullFieldName;
        }

        /// <summary>
        /// Gets the kind of the map.
        /// </summary>
        /// <value>The map kind.</value>
        public OrdinalMapKind MapKind { get { return _mapKind; } }

        /// <summary>
        /// Gets the current relation.
        /// </summary>
        /// <value>The relation.</value>
        public System.Data.DataRelation Relation { get { return _relation; } }

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <value>The column.</value>
        public System.Data.DataColumn Column { get { return _column; } }

        /// <summary>
        /// Gets the array of <see cref="System.Data.DataRelation"/> that contain preceding child relations for the current field.
        /// </summary>
        /// <value>The child relations.</value>
        public System.Data.DataRelation[] ChildRelations { get { return _childRelations; } }

        /// <summary>
        /// Declared after the properties but assigned in the constructor like the other fields, so
        /// all five are set before the struct is used.
        /// </summary>
        private string _fullFieldName;
        /// <summary>
        /// Gets the <see cref="System.String"/> that contain full field name for the current field.
        /// </summary>
        /// <value>The full field name.</value>
        public string FullFieldName { get { return _fullFieldName; } }
    }
}
