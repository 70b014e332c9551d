namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
	/// <summary>
	/// Represent source table.
	/// </summary>
	internal sealed class TableRelation : IRelation
	{
		/// <summary>
		/// Initializes a new instance of the TableRelation class.
		/// </summary>
		public TableRelation()
		{ }

		/// <summary>
		/// Initializes a new instance of the TableRelation class with the given value.
		/// </summary>
		/// <param name="qualifiedName">The name of the table in database.</param>
		/// <param name="alias"> The alias for the table. Is used in SQL query and UI tree.</param>
		public TableRelation( string[] qualifiedName, string alias )
		{
			if( qualifiedName == null )
				throw new System.ArgumentNullException( "qualifiedName" );
			// TableName reads the last element, so at least one part is required.
			if( qualifiedName.Length == 0 )
				throw new System.ArgumentException( "qualifiedName is empty" );
			QualifiedName = qualifiedName;
			Alias = alias;
		}
		public string[] QualifiedName
		{
			get;
			set;
		}

		public string SchemaName
		{
			// For "dbo.Orders" this gives "dbo", and a single part gives null. With more than two
			// parts, only the first is returned.
			get { return QualifiedName.Length > 1 ? QualifiedName[0] : null; }
		}

		public string TableName
		{
			get { return QualifiedName[QualifiedName.Length - 1]; }
		}

		public string Name
		{
			get { return string.Join( ".", QualifiedName ); }
			set
			{
				if( string.IsNullOrEmpty( value ) )
					throw new System.ArgumentNullException( "value" );
				// Split keeps empty parts ("a..b" gives three), so the getter's Join restores the
				// same text.
				QualifiedName = value.Split( '.' );
			}
		}

		public string Alias
		{
			get;
			set;
		}

		public RelationType RelationType
		{
			get { return RelationType.Table; }
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
