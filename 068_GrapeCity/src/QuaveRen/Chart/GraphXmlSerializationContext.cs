/*
 * Carries the shared state of one XML serialization or deserialization pass: the target document,
 * the direction, whether data is included, whether import errors are rethrown, and an optional
 * table of components already registered. The graph-aware constructor always turns that table on
 * and records the graph, while the other constructor leaves it null unless component references
 * are requested.
 */
using System.Collections;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// The context of XML serialization of graph objects.
	/// </summary>
	public sealed class GraphXmlSerializationContext
	{
		private XmlDocument _doc;
		private Hashtable _registeredComponents;
		/// <summary>
		/// Defaults to true, but both public constructors overwrite it.
		/// </summary>
		private bool _includeData = true;
		private bool _strictImport;
		private DirectionType _direction;
		private ISharpGraph _sharpGraph;

		private GraphXmlSerializationContext()
		{
		}

		public GraphXmlSerializationContext( ISharpGraph sharpGraph, DirectionType direction, XmlDocument doc, bool includeData )
			: this( direction, doc, includeData, true )
		{
			Graph = sharpGraph;
		}

		public GraphXmlSerializationContext( DirectionType direction, XmlDocument doc, bool includeData, bool useComponentReferences )
		{
			_doc = doc;
			_includeData = includeData;
			if ( useComponentReferences )
				_registeredComponents = new Hashtable();
			_direction = direction;
		}

		public XmlDocument Doc
		{
			get
			{
				return _doc;
			}
		}
		public Hashtable RegisteredComponents
		{
			get
			{
				return _registeredComponents;
			}
		}

		public bool IncludeData
		{
			get
			{
				return _includeData;
			}
		}

		public bool StrictImport
		{
			get
			{
				return _strictImport;
			}
			// Read by Item.FromXml: when true, any exception raised while reading a property is
			// rethrown instead of skipped.
			set
			{
				_strictImport = value;
			}
		}
		public DirectionType Direction
		{
			get
			{
				return _direction;
			}
		}

		internal ISharpGraph Graph
		{
			get => _sharpGraph;
			private set => _sharpGraph = value;
		}

		/// <summary>
		/// Specifies the direction of (de)serialization process.
		/// </summary>
		public enum DirectionType
		{
			/// <summary>
			/// Object is being serialized.
			/// </summary>
			ToXml,
			/// <summary>
			/// Object is being deserialized.
			/// </summary>
			FromXml,
		}
	}
}
