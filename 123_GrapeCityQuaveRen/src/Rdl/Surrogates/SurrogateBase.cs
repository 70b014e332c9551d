using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	///<summary>
	///Base class for specific element item default deserialization handler
	///</summary>
	internal abstract class SurrogateBase
	{
		private Manager _manager;
		///<summary>
		///Constructor gets common references used during deserialization of the RDL
		///</summary>
		///<param name="manager">Manager for deserialization process - keeps track of ownership of items - like shared data sets to the Report</param>
		protected SurrogateBase( Manager manager )
		{
			if ( manager == null )
				throw new ArgumentNullException( "manager" );
			_manager = manager;
		}

		internal Manager Manager => _manager;

		/// <summary>
		/// resposible for creating the object and parsing the XmlReader to populate the object - any exception should be throw up to caller
		/// </summary>
		/// <param name="reader">handle to the managed XMLReader - using will manager namepsace management and a smaller api</param>
		/// <returns>Deserialized (resulting) object may be different from ObjectType if a more specific type was required during the deserialize</returns>
		public object Read( ManagedXmlReader reader )
		{
			if ( reader == null )
				throw new ArgumentNullException( "reader" );

			int depth = reader.Depth;
			// The context stack size is taken before OnRead so the finally block can pop back to
			// exactly this level, even when OnRead throws.
			int contextDepth = _manager.Context.Count;
			object result = null;
			try
			{
				result = OnRead( reader );
			}
			finally
			{
				// pop context items that were pushed on we need to read this element without popping what ever
				// got read leav context stack in state before this call to read this element - difference should be
				// 0 unless there was an error
				while ( _manager.Context.Count > contextDepth )
					_manager.Context.Pop();
			}

			return result;
		}

		/// <summary>
		/// Override to read specific element item - parse contents to populate new item object
		/// </summary>
		/// <param name="reader">the manahged reader should be positioned at element type to read</param>
		/// <returns>A new(ish) copy from the input space</returns>
		protected abstract object OnRead( ManagedXmlReader reader );

		/// <summary>
		/// The expected type from RdlParser for the Surrogate.Read method
		/// </summary>
		public abstract Type ObjectType { get; }

		/// <summary>
		/// Namespace uri of the document being processed
		/// </summary>
		public string NamespaceURI => _manager.NamespaceUri;

		public bool IsRdl2008 => _manager.IsRdl2008;

		public bool IsBaseRdl2008 => _manager.IsBaseRdl2008;

		/// <summary>
		/// The name of the element type expected - 
		/// </summary>
		public abstract string ElementName { get; }

		/// <summary>
		/// Write the given object to the output XmlWriter
		/// </summary>
		/// <param name="reportObject"></param>
		/// <param name="writer"></param>
		public void Write( object reportObject, XmlWriter writer )
		{
			if ( reportObject == null )
				throw new ArgumentNullException( "reportObject" );
			if ( writer == null )
				throw new ArgumentNullException( "writer" );
			OnWrite( reportObject, writer );
		}

		/// <summary>
		/// Override for surrogate serialization to the output XML stream
		/// </summary>
		/// <param name="reportObject">Object that may be used to store the serialized values - typically that is the object that was used to <see cref="Read"/> the contents in since its type matched the surrogate type - that is ReportItem type will get ReportItemSurrogate.Write</param>
		/// <param name="writer">The writer to the output stream</param>
		protected abstract void OnWrite( object reportObject, XmlWriter writer );

		public static bool SkipCellProcessing { get; set; }

		protected static bool IsCellLocated( ReportItem reportItem )
		{
			if ( SkipCellProcessing )
				return false;

			// A report item whose parent is a table, matrix or tablix cell structure counts as
			// cell-located; when SkipCellProcessing is set, nothing does.
			return reportItem.Parent is TableCell ||
				reportItem.Parent is MatrixCell ||
				reportItem.Parent is DynamicColumnsRows ||
				reportItem.Parent is Corner ||
				reportItem.Parent is StaticRowColumn ||
				reportItem.Parent is Subtotal ||
				reportItem.Parent is Tablix;
		}

		/// <summary>
		/// Clearing all four lengths leaves the item with no position or size of its own.
		/// </summary>
		protected static void ResetLocation( ReportItem reportItem )
		{
			reportItem.Left = Length.Empty;
			reportItem.Width = Length.Empty;
			reportItem.Top = Length.Empty;
			reportItem.Height = Length.Empty;
		}

		//Common logic that is used to invoke Read for elements that surrogates have
		internal T ReadUsingSurrogate<T>( string elementName, ManagedXmlReader reader ) where T : class
		{
			// A null result here means no surrogate is registered for this element name in the
			// current namespace, and the caller gets null instead of an exception.
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate( elementName, Manager.NamespaceUri );
			if ( surrogate == null )
				return null;

			return surrogate.Read( reader ) as T;
		}

		//register the deserialize of elementName to the read of deserialized T - helper to sub item deserializers
		internal T ReadUsingSurrogate<T>( ManagedXmlReader reader ) where T : class
		{
			// The element name is taken from the type name, so T must be named exactly like its
			// XML element.
			return ReadUsingSurrogate<T>( typeof( T ).Name, reader );
		}
		//Common logic that is used to invoke Read for elements that surrogates have
		internal T ReadUsingSurrogate<T>( ManagedXmlReader reader, T def ) where T : class
		{
			string elementName = typeof( T ).Name;

			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate( elementName, Manager.NamespaceUri );
			// Without a surrogate the caller's default comes back, but when one is found, a result
			// that is not a T still comes back as null.
			if ( surrogate == null )
				return def;

			return surrogate.Read( reader ) as T;
		}

		/// <summary>
		/// Common logic that is used to invoke WriteXml for elements that surrogates have.
		/// </summary>
		/// <param name="reportObject">The object to store serialized properties.</param>
		/// <param name="elementName">The object name in XML of the property to serialize.</param>
		/// <param name="writer">The <see cref="XmlWriter"/> to output element to.</param>
		internal void WriteUsingSurrogate( object reportObject, string elementName, XmlWriter writer )
		{
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate( elementName, NamespaceURI );
			if ( surrogate == null )
				return;

			surrogate.Write( reportObject, writer );
		}

		/// <summary>
		/// Common logic that is used to invoke WriteXml for elements that surrogates have.
		/// </summary>
		/// <param name="reportObject">The object is used to store serialized properties.</param>
		/// <param name="writer">The <see cref="XmlWriter"/> to output element to.</param>
		internal void WriteUsingSurrogate( object reportObject, XmlWriter writer )
		{
			if ( reportObject == null )
				return;

			// Lookup is by the runtime type, so a derived object goes to its own surrogate rather
			// than to the one for the declared type.
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate( reportObject.GetType() );
			if ( surrogate == null )
				return;

			surrogate.Write( reportObject, writer );
		}

		/// <summary>
		/// simply read while not empty element or not end element - return true if exit do to empty element or end element
		/// return true if read next not ane of the end situations
		/// </summary>
		/// <param name="reader"></param>
		/// <returns>true when continue with more reads</returns>
		protected bool ReadNextElement( ManagedXmlReader reader )
		{
			return ReadNextElement( reader, ElementName );
		}

		/// <summary>
		/// read next element with nonstandard end element name
		/// </summary>
		/// <param name="reader">the xml reader</param>
		/// <param name="endElement">the end element we are waiting for</param>
		/// <returns></returns>
		protected bool ReadNextElement( ManagedXmlReader reader, string endElement )
		{
			// An empty element with the awaited name has no children or end tag, so reading on
			// would run past it into the parent.
			if ( reader.IsEmptyElement && ( endElement == reader.LocalName ) )
				return false;

			while ( reader.Read() )
			{
				switch ( reader.NodeType )
				{
					// Elements in any other namespace are passed over together with their content
					// start tags, so only unqualified, RDL or extension elements reach the caller.
					case XmlNodeType.Element:
						//will allow RDL elements and extended elements
						if ( string.IsNullOrEmpty( reader.NamespaceURI )
							|| Manager.IsRdlNamespace( reader.NamespaceURI ) || Manager.IsDDRdlExtensionNamespace( reader.NamespaceURI ) )
							return true;
						break;

					case XmlNodeType.EndElement:
						// Only an end tag with the awaited local name stops the loop; end tags of
						// skipped or nested elements are read past.
						if ( endElement == reader.LocalName )
							return false;
						break;
				}
			}
			// Running out of input also counts as reaching the end.
			return false;
		}

		//attempt to write T instance to output writer - type is of parent element
		protected void Write<T>( XmlWriter writer, T item ) where T : class
		{
			// An item whose ToString gives an empty string is treated as having no value and
			// writes nothing.
			if ( item != null && item.ToString() != string.Empty )
				WriteUsingSurrogate( item, typeof( T ).Name, writer );
		}
	}
}
