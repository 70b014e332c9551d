using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
	#region Public Interface

	/// <summary>
	/// Provides access to data from an XML source
	/// </summary>
	/// <remarks>You must set the FileURL property before calling
	/// Load. And then once the file is loaded, the RecordsetPattern automatically
	/// becomes filled (if the root node has at least two children and
	/// the root's first two children have identical names and identical sets
	/// of attributes). By default, RecordsetPattern returns an XPath with
	/// all child nodes of the root element that are like the first. If you set
	/// RecordsetPattern, a new RecordsetPattern (which will be an XPath)
	/// is applied to get the NodeList.
	/// </remarks>
	[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.XMLDataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
	public sealed class XMLDataSource : IARDataSource, IQueryParams, IXmlSerializable, IDataProvider
	{
		#region Fields

		private string _fileUrl;
		private string _recordsetPattern;
		private string _processedRecordsetPattern;
		private bool _validateOnParse;
		private int _position;
		private int _nodeCount;
		private bool _bof;
		private bool _eof;
		private XmlDocument _document;
		private XmlNode _currentNode;
		private XmlNodeList _nodes;
		private XmlNamespaceManager _namespaceManager;

		#endregion

		#region Events
		/// <summary>
		/// Event raised when some properties of the XMLDataSource change that require updates elsewhere
		/// </summary>
		public event EventHandler Changed;

		#endregion

		#region Public Members

		/// <summary>
		/// Initializes a new instance of the <see cref="XMLDataSource"/> class.
		/// </summary>
		public XMLDataSource()
			: this(string.Empty, string.Empty)
		{
		}

		internal XMLDataSource(XmlCommand cmd)
			: this(cmd.Source.FileURL, cmd.Source.RecordsetPattern)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XMLDataSource"/> class.
		/// </summary>
		/// <param name="fileUrl">The URL of the data file.</param>
		/// <param name="recordsetPattern">The recordset pattern.</param>
		public XMLDataSource(string fileUrl, string recordsetPattern)
		{
			_fileUrl = fileUrl;
			_recordsetPattern = recordsetPattern;
			_document = null;
			_currentNode = null;
			_nodes = null;
			_namespaceManager = null;
			_validateOnParse = false;
			_position = 0;
			_nodeCount = 0;
			// A freshly constructed or reset source sits before the first record: BOF is true and
			// EOF stays false until a node list is counted.
			_bof = true;
			_eof = false;
		}

		/// <summary>
		/// Gets or sets the URL of the file to load.
		/// </summary>
		/// <value>The URL of the file to load.</value>
		public string FileURL
		{
			get
			{
				return _fileUrl;
			}
			set
			{
				_fileUrl = value;
				RaiseChanged();
			}
		}

		/// <summary>
		/// Gets or sets the recordset pattern (XPath or XSL).
		/// </summary>
		/// <value>The recordset pattern (XPath or XSL).</value>
		/// <remarks>
		/// If the value is set by your application, it overrides anything previously loaded into memory.
		/// </remarks>
		public string RecordsetPattern
		{
			get
			{
				return _recordsetPattern;
			}
			set
			{
				_recordsetPattern = value;
				// A new raw pattern discards any processed form so ProcessedRecordsetPattern falls
				// back to this value.
				_processedRecordsetPattern = null;
				// The pattern is applied immediately when a document is already loaded; text
				// containing "<%" is left for later processing instead of being run as XPath.
				if (_document != null && !string.IsNullOrEmpty(_recordsetPattern)
					&& !_recordsetPattern.Contains("<%"))
				{
					_currentNode = null;
					ExecutePattern(_document, _recordsetPattern, ref _nodes);
				}
				// Counts and cursor flags are recomputed even when no query ran, so a stale count
				// never outlives a pattern change.
				InitializeValues();

				RaiseChanged();
			}
		}

		internal string ProcessedRecordsetPattern
		{
			get
			{
				// Falls back to the raw pattern when no processed form has been set.
				return _processedRecordsetPattern ?? _recordsetPattern;
			}
			set
			{
				// Assigning the pattern already in effect is ignored, leaving the current node list and
				// cursor untouched.
				if (value == ProcessedRecordsetPattern)
				{
					return;
				}
				_processedRecordsetPattern = value;
				// processed changed, set currentNode null (will be 
				// set to first automatically once calculated)
				_currentNode = null;
				_nodes = null;
				if (_document != null && !string.IsNullOrEmpty(_processedRecordsetPattern))
				{
					// This cannot be done at load time in the set to RecordsetPattern or the
					// FileURL can potentially overwrite this value. E.g.
					// ProcessedRecordsetPattern = "foo"
					// FileURL = *.xml (new value)
					// Now odds are the XML file will not have an element foo and exceptions will follow!
					ExecutePattern(_document, _processedRecordsetPattern, ref _nodes);
				}
				InitializeValues();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether validate the XML as it is loaded.
		/// </summary>
		/// <value>A boolean value indicating whether the XML should be validated.</value>
		[DefaultValue(false)]
		public bool ValidateOnParse
		{
			get
			{
				return _validateOnParse;
			}
			set
			{
				_validateOnParse = value;
				RaiseChanged();
			}
		}

		/// <summary>
		/// Gets a reference to the entire <see cref="XmlDocument"/> object.
		/// </summary>
		/// <value>The <see cref="XmlDocument"/>.</value>
		public XmlDocument Document
		{
			get
			{
				// Need to avoid reentrancy problems
				EnsureNodeListAvailable();
				return _document;
			}
		}

		/// <summary>
		/// Gets or sets a reference to the current <see cref="XmlNodeList"/>.
		/// </summary>
		/// <value>The <see cref="XmlNodeList"/>.</value>
		/// <remarks>The default node list will be determined by the RecordsetPattern set.</remarks>
		public XmlNodeList NodeList
		{
			get
			{
				// need to avoid reentrancy problems
				EnsureNodeListAvailable();
				return _nodes;
			}
			set
			{
				// This is only valid for IQueryParams
				_nodes = value;
				_currentNode = null;
				// A list assigned from outside resets the cursor to its first position with counts
				// taken from the new list.
				InitializeValues();
				RaiseChanged();
			}
		}

		/// <summary>
		/// Gets the number of nodes in the current node list.
		/// </summary>
		/// <value>The number of nodes in the current node list.</value>
		public int Count
		{
			get
			{
				EnsureNodeListAvailable();
				return _nodeCount;
			}
		}

		/// <summary>
		/// Gets the ordinal position of the current node (0-based).
		/// </summary>
		/// <value>The ordinal position of the current node (0-based).</value>
		public int CurrentPosition
		{
			get
			{
				EnsureNodeListAvailable();
				return _position;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the cursor is at the last record in the node list.
		/// </summary>
		/// <value><c>true</c> if the cursor is at the last record in the node list.:, otherwise, <c>false</c>.</value>
		[Browsable(false)]
		public bool EOF
		{
			get
			{
				return _eof;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the cursor is at the first record in the node list.
		/// </summary>
		/// <value><c>true</c> if the cursor is at the first record in the node list.; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		public bool BOF
		{
			get
			{
				return _bof;
			}
		}

		internal void InitializeValues()
		{
			// A null list counts as empty, so EOF becomes true at once and MoveNext does nothing.
			_nodeCount = _nodes == null ? 0 : _nodes.Count;
			_position = 0;
			_bof = true;
			_eof = (_nodeCount == 0);
		}

		private void PreLoad()
		{
			if (_document == null)
			{
				_document = new XmlDocument();
			}
			// External entities and DTDs are never fetched while loading.
			_document.XmlResolver = null;

			// Old results are dropped before loading so they cannot point into the replaced
			// content.
			if (_nodes != null)
			{
				_nodes = null;
			}

			if (_currentNode != null)
			{
				_currentNode = null;
			}
		}

		#endregion

		#region IDataLayer Members

		/// <summary>
		/// Takes the previously provided document and finalizes it
		/// </summary>
		private void AfterLoad()
		{
			// Prefixes are taken only from xmlns attributes on the root element; declarations
			// deeper in the tree are not registered.
			_namespaceManager = new XmlNamespaceManager(_document.NameTable);
			try
			{
				if (_document.DocumentElement != null && _document.DocumentElement.Attributes != null)
				{
					foreach (XmlAttribute attribute in _document.DocumentElement.Attributes)
					{
						if (attribute != null && !string.IsNullOrEmpty(attribute.Prefix) &&
							attribute.Prefix.Equals("xmlns", StringComparison.InvariantCultureIgnoreCase))
						{
							_namespaceManager.AddNamespace(attribute.LocalName, attribute.Value);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			// An empty pattern leaves the list null here; EnsureNodeListAvailable then reports
			// that no pattern is set.
			if (!string.IsNullOrEmpty(ProcessedRecordsetPattern))
			{
				ExecutePattern(_document, ProcessedRecordsetPattern, ref _nodes);
			}
			InitializeValues();
		}

		/// <summary>
		/// Loads the XML reference by <see cref="FileURL"/> into the data source.
		/// </summary>
		internal void Load()
		{
			if (string.IsNullOrEmpty(FileURL))
			{
				// The file name must be set before calling Load
				throw new ReportDataException(Resources.DataSourcesException1)
				{
					ErrorCode = ReportProcessingError.InvalidData
				};
			}

			PreLoad();
			if (_validateOnParse)
			{
				using (XmlTextReader xmlTextReader = new XmlTextReader(FileURL))
				{
					// Namespace processing is off in validating mode, so prefixed names are
					// treated as plain names.
					xmlTextReader.Namespaces = false;
					xmlTextReader.XmlResolver = null;
					using (XmlValidatingReader xmlValidatingReader = new XmlValidatingReader(xmlTextReader))
					{
						xmlValidatingReader.XmlResolver = null;
						_document.Load(xmlValidatingReader);
					}
				}
			}
			else
			{
				_document.Load(FileURL);
			}

			AfterLoad();
		}

		/// <summary>
		/// Manually loads the <see cref="XMLDataSource"/> with an XML text fragment.
		/// </summary>
		/// <param name="xmlFragment">The xml fragment to load from.</param>
		/// <remarks>This method is useful if your source XML data does not reside in a file. For instance, XML data obtained via a web service call can be loaded directly into the data source.</remarks>
		public void LoadXML(string xmlFragment)
		{
			PreLoad();

			if (_validateOnParse)
			{
				using (StringReader stringReader = new StringReader(xmlFragment))
				{
					using (XmlTextReader xmlTextReader = new XmlTextReader(stringReader))
					{
						xmlTextReader.Namespaces = false;
						xmlTextReader.XmlResolver = null;
						using (XmlValidatingReader xmlValidatingReader = new XmlValidatingReader(xmlTextReader))
						{
							xmlValidatingReader.XmlResolver = null;
							_document.Load(xmlValidatingReader);
						}
					}
				}
			}
			else
			{
				_document.LoadXml(xmlFragment);
			}

			AfterLoad();
		}

		/// <summary>
		/// Execute the passed pattern and set the results into 
		/// the given ref variable.
		/// </summary>
		/// <param name="document">The document to perform the query on (the XML document).</param>
		/// <param name="pattern">The pattern (XPath or XSL).</param>
		/// <param name="nodeList">The results of the query (out variable).</param>
		private void ExecutePattern(XmlDocument document, string pattern, ref XmlNodeList nodeList)
		{
			if (string.IsNullOrEmpty(pattern))
			{
				// set the nodeList to root's first child - fake it.
				XmlElement element = document.DocumentElement;
				if (element == null)
				{
					throw new ReportDataException(Resources.DataSourcesException2)
					{
						ErrorCode = ReportProcessingError.InvalidData
					};
				}

				nodeList = element.ChildNodes;
				return;
			}

			// Execute the pattern and set the data nodes
			string xmlPath = pattern;

			// Execute the query used to create the node set.
			try
			{
				if (_namespaceManager != null)
				{
					nodeList = document.SelectNodes(xmlPath, _namespaceManager);
				}
				else
				{
					nodeList = document.SelectNodes(xmlPath);
				}
			}
			catch (Exception)
			{
				try
				{
					if (_namespaceManager != null)
					{
						if (xmlPath.EndsWith("/") || xmlPath.EndsWith("\\"))
						{
							nodeList = document.SelectNodes(xmlPath + "*", _namespaceManager);
						}
						else
						{
							nodeList = document.SelectNodes(xmlPath + "/*", _namespaceManager);
						}
					}
					else
					{
						if (xmlPath.EndsWith("/") || xmlPath.EndsWith("\\"))
						{
							nodeList = document.SelectNodes(xmlPath + "*");
						}
						else
						{
							nodeList = document.SelectNodes(xmlPath + "/*");
						}
					}
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Ensures the node list is available to work with.
		/// </summary>
		/// <exception cref="ReportDataException">
		/// <list type="bullet">
		/// <item>File URL not set or query pattern not set and NodeList is null</item>
		/// </list>
		/// </exception>
		internal bool EnsureNodeListAvailable()
		{
			if (_nodes != null)
			{
				return true;
			}

			// Recordset still not available, try to Load it from Document
			if (_document == null)
			{
				// Attempt to Load the document
				Load();
			}

			// Attempt QueryPattern
			// ProcessedRecordsetPattern now handles QueryParams case as well as other forms of pattern munging (IntelliPattern)
			if (!string.IsNullOrEmpty(ProcessedRecordsetPattern))
			{
				// make sure _nodes is null
				_nodes = null;
				ExecutePattern(_document, ProcessedRecordsetPattern, ref _nodes);

				// A successful query recomputes the counts and position for the new list.
				if (_nodes != null)
				{
					InitializeValues();
					return true;
				}
			}

			if (string.IsNullOrEmpty(FileURL))
			{
				// No URL, return error since there is no where but the QueryPattern (if any) to get data
				throw new ReportDataException(Resources.DataSourcesException3)
				{
					ErrorCode = ReportProcessingError.InvalidData
				};
			}

			if (string.IsNullOrEmpty(ProcessedRecordsetPattern))
			{
				// Query Pattern not set
				throw new ReportDataException(Resources.DataSourcesException4)
				{
					ErrorCode = ReportProcessingError.InvalidData
				};
			}

			if (_nodes == null)
			{
				// No data available in file w/ query
				throw new ReportDataException(Resources.DataSourcesException5)
				{
					ErrorCode = ReportProcessingError.InvalidData
				};
			}

			InitializeValues();

			return true;
		}


		private void RaiseChanged()
		{
			EventHandler ev = Changed;
			if (ev != null)
			{
				ev(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Moves the cursor to the first node in the current node list.
		/// </summary>
		public void MoveFirst()
		{
			EnsureNodeListAvailable();
			// Rewinds to index zero and resets BOF/EOF before taking the first node.
			InitializeValues();
			if (_position < _nodeCount)
			{
				_currentNode = _nodes[_position];
			}
		}

		/// <summary>
		/// Moves to the next node in the current node list.
		/// </summary>
		public void MoveNext()
		{
			EnsureNodeListAvailable();
			if (_eof)
			{
				return;
			}

			_position++;
			// After any step the position is above zero, so BOF is always false here.
			_bof = (_position > 0) ? false : true;
			// EOF turns true once the position passes the last node, e.g. 3 nodes give EOF after
			// the third MoveNext.
			_eof = (_position >= _nodeCount);

			if (_nodes == null)
			{
				return;
			}

			if (_position < _nodeCount)
			{
				_currentNode = _nodes[_position];
			}
		}

		/// <summary>
		/// Returns the named field of the current node. Typically via an XPath against the current node.
		/// </summary>
		/// <param name="name">The xpath</param>
		/// <param name="asNodeList">if set to <c>true</c> [as node list].</param>
		/// <returns>The result of the xpath.</returns>
		public object Field(string name, bool asNodeList)
		{
			return this.Field(name, asNodeList, true);
		}

		/// <summary>
		/// Returns the named field of the current node. Typically via an XPath against the current node.
		/// </summary>
		/// <param name="name">The xpath</param>
		/// <param name="asNodeList">if set to <c>true</c> [as node list].</param>
		/// <param name="isOutputformatNull">is Outputformat of the TextBox null or not</param>
		/// <returns>The result of the xpath.</returns>
		public object Field(string name, bool asNodeList, bool isOutputformatNull)
		{
			EnsureNodeListAvailable();
			// There may not be any data in the dataset.
			if (_nodes == null || _nodes.Count == 0)
			{
				return null;
			}

			// There may not be a current node even if there is data if the datasource is used by SubReports that
			// have sluggish events.
			if (_currentNode == null && _position < _nodeCount)
			{
				_currentNode = _nodes[_position];
			}

			// Return the value specified if it is field.
			if (asNodeList)
			{
				XmlNodeList subNodes;
				if (_namespaceManager != null)
				{
					subNodes = _currentNode.SelectNodes(name, _namespaceManager);
				}
				else
				{
					subNodes = _currentNode.SelectNodes(name);
				}

				return subNodes;
			}

			// See if the field is a value node or attribute expression (no attributes here).
			XmlNode node = null;
			// Names starting with "=" are expressions and are never run as XPath; only a child
			// with that exact name can match.
			if (!name.StartsWith("="))
			{
				if (_namespaceManager != null)
				{
					node = _currentNode.SelectSingleNode(name, _namespaceManager);
				}
				else
				{
					node = _currentNode.SelectSingleNode(name);
				}
			}

			// A value node was found so return the inner text.
			if (node != null)
			{
				if (node.Attributes != null)
				{
					// A DataType attribute on the value node overrides the output-format logic
					// below.
					XmlAttribute dataTypeAttr = node.Attributes["DataType"];
					if (dataTypeAttr != null && dataTypeAttr.Value != null)
					{
						return GetValue(dataTypeAttr.Value.ToLower(),
										node.InnerText);
					}
				}

				// Without an output format the raw text is returned unconverted.
				if (isOutputformatNull)
				{
					return node.InnerText;
				}

				double number;
				// Numbers are parsed with the invariant culture, but dates fall back to the
				// current culture.
				if (double.TryParse(node.InnerText,
										NumberStyles.Float,
										CultureInfo.InvariantCulture,
										out number))
				{
					return number;
				}

				DateTime date;
				if (DateTime.TryParse(node.InnerText, out date))
				{
					return date;
				}

				return node.InnerText;
			}

			// Search for a child node with the name of the field.
			foreach (XmlNode child in _currentNode.ChildNodes)
			{
				if (child != null && child.Name == name)
				{
					return child.InnerText;
				}
			}

			return null;
		}

		internal bool FieldExists(string name)
		{
			EnsureNodeListAvailable();

			// There may not be any data in the dataset.
			if (_nodes == null || _nodes.Count == 0)
			{
				return false;
			}

			// There may not be a current node even if there is data if the datasource is
			// used by SubReports that have sluggish events.
			if (_currentNode == null && _position < _nodeCount)
			{
				_currentNode = _nodes[_position];

			}
			// See if the field is a value node or attribute expression (no attributes here).
			XmlNode node = null;
			if (!name.StartsWith("="))
			{
				if (_namespaceManager != null)
				{
					node = _currentNode.SelectSingleNode(name, _namespaceManager);
				}
				else
				{
					node = _currentNode.SelectSingleNode(name);
				}
			}

			// A value node was found so return the inner text.
			if (node != null)
			{
				return true;
			}

			// Search for a child node with the name of the field.
			foreach (XmlNode child in _currentNode.ChildNodes)
			{
				if (child != null && child.Name == name)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Converts text to a typed value named by typeName; unknown type names and unparsable text
		/// return the text unchanged.
		/// </summary>
		internal static object GetValue(string typeName, string text)
		{
			switch (typeName)
			{
				case "datetime":
					DateTime date;
					if (DateTime.TryParse(text, out date))
					{
						return date;
					}
					break;
				case "double":
					double number;
					if (double.TryParse(text,
											NumberStyles.Float,
											CultureInfo.InvariantCulture,
											out number))
					{
						return number;
					}
					break;
			}

			return text;
		}

		internal void Reset()
		{
			InitializeValues();
			MoveFirst();
		}
		#endregion

		#region IXmlSerializable Members
		void IXmlSerializable.XmlWrite(XmlDocument layoutDoc, XmlElement node)
		{
			XmlElement elem = layoutDoc.CreateElement("XmlDataSource");
			node.AppendChild(elem);

			XmlAttribute attr = layoutDoc.CreateAttribute("FileURL");
			attr.Value = FileURL;
			elem.Attributes.Append(attr);

			attr = layoutDoc.CreateAttribute("Pattern");
			attr.Value = RecordsetPattern;
			elem.Attributes.Append(attr);
		}

		void IXmlSerializable.XmlRead(XmlNode node)
		{
			XmlAttribute attr = node.Attributes["FileURL"];
			if (attr != null)
			{
				FileURL = attr.Value;
			}

			attr = node.Attributes["Pattern"];
			if (attr != null)
			{
				RecordsetPattern = attr.Value;
			}
		}
		#endregion

		#region IDataProvider implementation
		string IQueryParams.ParamQuery
		{
			// The raw pattern, not the processed one, is exposed for parameter substitution.
			get { return _recordsetPattern; }
		}

		string IDataProvider.SetCredentials(string connectionString, string userName, string password)
		{
			throw new NotSupportedException();
		}

		IDbConnection IDataProvider.CreateConnection()
		{
			return new XmlConnection(this);
		}

		string IDataProvider.ConnectionString
		{
			get { return string.Empty; }
			set { }
		}

		string IDataProvider.CommandText
		{
			get { return string.Empty; }
			set { }
		}

		int IDataProvider.CommandTimeout
		{
			get { return 0; }
			set { }
		}
		#endregion
	}
	#endregion

}
