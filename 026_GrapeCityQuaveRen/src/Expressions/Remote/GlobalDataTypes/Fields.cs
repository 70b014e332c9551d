using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// The Fields collection is a collection of Field objects which are read-only and access data passed into the report. This collection can also be used when passing data to subreports. Fields can exist within a DataSet, Bookmark, or a Tablix.
	/// </summary>
	[Serializable]
	public sealed class Fields
	{
		private readonly List<Field> _fields;

		/// <summary>
		/// Please do not use this method. It is for internal use only.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Fields()
		{
			_fields = new List<Field>();
		}

		/// <summary>
		/// Gets the field with the specified name.
		/// </summary>
		/// <param name="fieldName"> that represents field name.</param> 
		/// <returns>The field with the specified name.</returns>
		public object this[string fieldName]
		{
			// Returns null when no field matches; name matching ignores case, and with duplicate
			// names the first field in list order wins.
			get { return _fields.FirstOrDefault(x => string.Equals(x.Name, fieldName, StringComparison.OrdinalIgnoreCase)); }
		}

		/// <summary>
		/// All available printable fields in the report.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Browsable( false )]
		[DataMember]
		public ICollection<Field> AllFields
		{
			get
			{
				return _fields;
			}
			set
			{
				// The setter refills the same list instead of replacing it, so the readonly field
				// keeps its identity; a null value throws from AddRange after the list has already
				// been cleared.
				_fields.Clear();
				_fields.AddRange( value );
			}
		}
	}
}
