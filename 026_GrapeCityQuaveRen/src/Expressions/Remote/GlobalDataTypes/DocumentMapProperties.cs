using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Provides access to properties of the element in DocumentMap.
	/// </summary>
	[Serializable]
	public sealed class DocumentMapProperties
	{
		/// <summary>
		/// Please do not use this method. It is for internal use only.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public DocumentMapProperties()
		{
		}

		/// <summary>
		/// Returns the specified property.
		/// </summary>
		/// <param name="property">can be 'Path', 'Level', 'Label' or 'PageNumber'</param>
		/// <returns>Specified property.</returns>
		[System.Runtime.CompilerServices.IndexerName( "Properties" )]
		public object this[string property] => ( string.Equals( property, "Path", StringComparison.OrdinalIgnoreCase ) ) ? Path :
												( string.Equals( property, "Level", StringComparison.OrdinalIgnoreCase ) ) ? Level :
												( string.Equals( property, "Label", StringComparison.OrdinalIgnoreCase ) ) ? Label :
												( string.Equals( property, "PageNumber", StringComparison.OrdinalIgnoreCase ) ) ? PageNumber :
												(object)null;
		/// <summary>
		/// Represents the hierarchical path used as a key in the document map.
		/// </summary>
		[DataMember]
		public string Path { get; set; }

		/// <summary>
		/// Represents the hierarchical depth to the element in the document map.
		/// </summary>
		[DataMember]
		public int Level { get; set; }

		/// <summary>
		/// Represents the document map label for the element.
		/// </summary>
		[DataMember]
		public string Label { get; set; }

		/// <summary>
		/// Represents the page number where the object will be rendered. Because this number is not known ahead of time, the method returns "???" for PageNumber. For more information, see <a href="e328a033-bfa8-3eb1-7f77-33e74101966c">PageNumber</a> section in Globals object.
		/// </summary>
		public string PageNumber => "???";
	}
}
