using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// The Field class is used to provide access to a field by name or index. Fields can be referenced using their collection index, for example Fields(0) to get the first field of the collection. This can be used by code embedded in the report and by scripts on the viewer.
	/// </summary>
	[Serializable]
	public sealed class Field
	{
		/// <summary>
		/// Please do not use this method. It is for internal use only.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Field()
		{
		}
		/// <summary>
		/// Represents the field name. 
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// Represents the field value. 
		/// </summary>
		[DataMember]
		public object Value { get; set; }

		//property can be 'Name' or 'Value'
		[System.Runtime.CompilerServices.IndexerName("Properties")]
		public object this[string property] => (String.Equals(property, "Name", StringComparison.OrdinalIgnoreCase)) ? Name :
												(String.Equals(property, "Value", StringComparison.OrdinalIgnoreCase)) ? Value :
												(object)null;
	}
}
