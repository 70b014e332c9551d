namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

	/// <summary>
	/// Provides list of collection of expressions that represents custom colors of chosen chart type.
	/// </summary>
	public class CustomPaletteColorsCollection : CollectionBase
	{
		/// <summary>
		/// Gets the <see cref="ExpressionInfo"/> object at the specified index of collection.
		/// </summary>
		public ExpressionInfo this [ int index ]
		{
			get { return ( ExpressionInfo )this.List[ index ]; }
			set { this.List[ index ] = value; }
		}

		/// <summary>
		/// Adds <see cref="ExpressionInfo"/> object to this collection.
		/// </summary>
		public int Add( ExpressionInfo value )
		{
			return this.List.Add( value );
		}

		/// <summary>
		/// Retrieves the index of specified <see cref="ExpressionInfo"/> object.
		/// </summary>
		public int IndexOf( ExpressionInfo value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Checks if object to add is of specific type.
		/// </summary>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);

			// Null and non-ExpressionInfo values both fail here, so the indexer cast never sees a
			// wrong type.
			if (value as ExpressionInfo == null)
				throw new ArgumentException( DdrResources.GetString( DdrResources.ResourceKey.FIS08538, typeof( ExpressionInfo ).FullName ) );
		}

		/// <summary>
		/// Insert <see cref="ExpressionInfo"/> object to this collection.
		/// </summary>
		public void Insert( int index, ExpressionInfo value )
		{
			// The collection keeps colours in order, so the insert position decides which palette
			// slot the colour takes.
			this.List.Insert( index, value );
		}

		/// <summary>
		/// Removes <see cref="ExpressionInfo"/> object from this collection.
		/// </summary>
		public void Remove( ExpressionInfo value )
		{
			this.List.Remove( value );
		}

		/// <summary>
		/// Adds range of <see cref="ExpressionInfo"/> objects to this collection.
		/// </summary>
		public void AddRange( CustomPaletteColorsCollection collection )
		{
			// A null source leaves the collection unchanged. Duplicate expressions are appended
			// again, not merged.
			if (collection == null)
				return;
			// Passing this same collection throws InvalidOperationException, because Add changes
			// the list under its own enumerator.
			foreach (ExpressionInfo expr in collection)
				Add(expr);
		}
	}
}
