namespace GrapeCity.QuaveRen.PageReportModel
{
	using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
	using System;
	using System.Collections;
	using System.CodeDom.Compiler;

	/// <summary>
	/// Represents a collection of <see cref="IChildDataSet"/> objects.
	/// </summary>
	[Serializable]
	internal sealed class ChildDataSetCollection : CollectionBase
	{
		/// <summary>
		/// Constructs a new instance of this class.
		/// </summary>
		internal ChildDataSetCollection()
		{
		}

		/// <summary>
		/// Gets the <see cref="IChildDataSet"/> object at the specified index of collection.
		/// </summary>
		public IChildDataSet this[ int index ]
		{
			// The cast assumes every stored element is an IChildDataSet, which OnValidate enforces
			// on insert and set.
			get { return ( IChildDataSet )this.List[ index ]; }
			set { this.List[ index ] = value; }
		}

		/// <summary>
		/// Adds <see cref="IChildDataSet"/> object to this collection.
		/// </summary>
		public int Add( IChildDataSet value )
		{
			return this.List.Add( value );
		}

		/// <summary>
		/// Retrieves the index of specified <see cref="IChildDataSet"/> object.
		/// </summary>
		public int IndexOf( IChildDataSet value )
		{
			return this.List.IndexOf( value );
		}

		/// <summary>
		/// Checks if object to add is of specific type.
		/// </summary>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);

			// Rejects null as well as any other type, since "is" is false for null.
			if (!(value is IChildDataSet))
				throw new ArgumentException(DdrResources.GetString(DdrResources.ResourceKey.FIS08538, typeof(IChildDataSet).FullName));
		}

		/// <summary>
		/// Adds range of <see cref="IChildDataSet"/> objects to this collection.
		/// </summary>
		internal void AddRange(ChildDataSetCollection collection)
		{
			if (collection == null)
				return;
			// The loop casts each element to ChildDataSet, so an element implementing
			// IChildDataSet by another class throws InvalidCastException here.
			foreach (ChildDataSet child in collection)
				Add(child);
		}
	}
}
