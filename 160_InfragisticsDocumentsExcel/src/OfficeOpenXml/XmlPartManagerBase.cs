using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Infragistics.Documents.Core;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.OfficeOpenXml.Core.PartManagers
{
	/// <summary>
	/// What reads or writes one kind of part of a package: the document it belongs to and the
	/// stream of the part at hand. The document manager finds a part's manager by its content
	/// type, and names a new part after the base part name (numbered where a package holds more
	/// than one of the kind).
	/// </summary>
	internal abstract class PartManagerBase
	{
		internal OfficeDocumentManager DocumentManager { get; set; }

		internal Stream PartStream { get; set; }

		public virtual string ContentType { get { return null; } }

		public virtual string RelationshipType { get { return null; } }

		/// <summary>The name of the part, e.g. "/xl/styles.xml"; numbered parts get their number before the extension.</summary>
		public virtual string BasePartName { get { return null; } }

		/// <summary>True where a package holds one such part; false where each part is numbered (sheet1.xml, sheet2.xml).</summary>
		public virtual bool IsSinglePart { get { return true; } }

		/// <summary>Reads the part; the result is what the parts that relate to this one get for it.</summary>
		public virtual WorkItem<object> Load()
		{
			return WorkItem.FromResult<object>(null);
		}

		/// <summary>Writes the part from the context it was created with.</summary>
		public virtual WorkItem Save(object context)
		{
			return null;
		}
	}

	/// <summary>
	/// Reads and writes a part that holds XML. Reading walks the part's elements and calls the
	/// callbacks registered for each element's strict name: those of its start when the element
	/// is read, those of its end when its children are. What a callback pushes on the
	/// <see cref="ContextStack"/> for an element is taken off again at the element's end.
	/// </summary>
	internal abstract class XmlPartManagerBase : PartManagerBase
	{
		private readonly Dictionary<string, Action<XmlPartManagerBase>> elementLoadedCallbacks = new Dictionary<string, Action<XmlPartManagerBase>>(StringComparer.Ordinal);
		private readonly Dictionary<string, Action<XmlPartManagerBase>> childrenLoadedCallbacks = new Dictionary<string, Action<XmlPartManagerBase>>(StringComparer.Ordinal);
		private ContextStack contextStack = new ContextStack();

		internal XmlReadManager XmlReadManager { get; private set; }

		internal XmlWriteManager XmlWriteManager { get; private set; }

		internal ContextStack ContextStack { get { return this.contextStack; } }

		/// <summary>
		/// Calls the callback when an element of that strict name ("namespace/local name") starts;
		/// with replace false a callback already registered for the name stays and the new one runs
		/// after it.
		/// </summary>
		internal void RegisterOnElementLoadedCallback(string elementName, Action<XmlPartManagerBase> callback, bool replace)
		{
			Register(this.elementLoadedCallbacks, elementName, callback, replace);
		}

		/// <summary>Calls the callback when an element of the strict namespace and local name starts.</summary>
		internal void RegisterOnElementLoadedCallback(string strictNamespace, string localName, Action<XmlPartManagerBase> callback, bool replace)
		{
			this.RegisterOnElementLoadedCallback(strictNamespace + "/" + localName, callback, replace);
		}

		/// <summary>Calls the callback when an element of the strict namespace and local name has been read with its children.</summary>
		internal void RegisterOnChildrenLoadedCallback(string strictNamespace, string localName, Action<XmlPartManagerBase> callback, bool replace)
		{
			this.RegisterOnChildrenLoadedCallback(strictNamespace + "/" + localName, callback, replace);
		}

		/// <summary>Calls the callback when an element of that strict name has been read with its children.</summary>
		internal void RegisterOnChildrenLoadedCallback(string elementName, Action<XmlPartManagerBase> callback, bool replace)
		{
			Register(this.childrenLoadedCallbacks, elementName, callback, replace);
		}

		private static void Register(Dictionary<string, Action<XmlPartManagerBase>> callbacks, string elementName, Action<XmlPartManagerBase> callback, bool replace)
		{
			Action<XmlPartManagerBase> existing;
			if (replace == false && callbacks.TryGetValue(elementName, out existing))
				callback = existing + callback;

			callbacks[elementName] = callback;
		}

		/// <summary>Reads the part through LoadCore.</summary>
		public override WorkItem<object> Load()
		{
			return this.LoadCore();
		}

		/// <summary>What the part read gives the parts that relate to it (such as the table a table part read).</summary>
		internal object LoadedData { get; set; }

		/// <summary>
		/// Reads the part's XML through the registered callbacks and gives what it read; a manager
		/// that needs its sheet first finds it and then calls this.
		/// </summary>
		protected virtual WorkItem<object> LoadCore()
		{
			this.ReadPart();
			return WorkItem.FromResult<object>(this.LoadedData);
		}

		/// <summary>
		/// Lets the manager change an element kept from load (its attributes or text, from what it
		/// tagged it with) before it is written back, or leave it out.
		/// </summary>
		public virtual OverwriteRoundTripDataResult TryOverwriteRoundTripData(UnknownElementCache elementData, Stack<UnknownElementCache> ancestorStack)
		{
			return OverwriteRoundTripDataResult.Default;
		}

		/// <summary>Writes a kept element and those within it, each as the manager leaves it.</summary>
		internal void WriteUnknownElementCache(UnknownElementCache element, Stack<UnknownElementCache> ancestorStack)
		{
			if (this.TryOverwriteRoundTripData(element, ancestorStack) == OverwriteRoundTripDataResult.OmitElementOnSave)
				return;

			QualifiedNameInfo name = element.ElementName;
			this.XmlWriteManager.WriteStartElement(OfficeDocumentManager.GetStrictNamespace(name.NamespaceUri) + "/" + name.LocalName, null);
			foreach (AttributeValue attribute in element.Attributes)
			{
				string namespaceUri = attribute.AttributeName.NamespaceUri;
				this.XmlWriteManager.WriteAttribute(namespaceUri.Length == 0 ? attribute.AttributeName.LocalName : OfficeDocumentManager.GetStrictNamespace(namespaceUri) + "/" + attribute.AttributeName.LocalName, attribute.Value);
			}

			ancestorStack.Push(element);
			foreach (UnknownElementCache child in element.Children)
				this.WriteUnknownElementCache(child, ancestorStack);
			ancestorStack.Pop();

			if (element.Value != null)
				this.XmlWriteManager.WriteString(element.Value);
			this.XmlWriteManager.WriteEndElement();
		}

		/// <summary>
		/// Writes the part's XML: SaveCore writes its elements, directly or in the work it gives
		/// (such as a worksheet, which creates the parts it relates to before its element); that
		/// work runs while the part is open.
		/// </summary>
		public override WorkItem Save(object context)
		{
			// What the part is written from stands on the context stack for the writers below.
			this.contextStack = new ContextStack();
			if (context != null)
				this.contextStack.Push(context);

			this.WritePart(p =>
			{
				WorkItem work = this.SaveCore(context);
				if (work != null)
					work.Run();
			});
			return null;
		}

		protected virtual WorkItem SaveCore(object context)
		{
			return null;
		}

		/// <summary>Reads the part's XML from its stream through the registered callbacks.</summary>
		internal void ReadPart()
		{
			this.contextStack = new ContextStack();
			this.LoadedData = null;
			using (XmlReader reader = this.CreateXmlReader())
				this.ReadElements(reader);
		}

		// Walks the elements of the reader through the callbacks.
		private void ReadElements(XmlReader reader)
		{
			{
				this.XmlReadManager = new XmlReadManager(reader);
				Stack<KeyValuePair<string, int>> openElements = new Stack<KeyValuePair<string, int>>();
				while (this.XmlReadManager.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						string name = this.XmlReadManager.CurrentElementName.GetStrictQualifiedName(this.DocumentManager);
						bool isEmpty = reader.IsEmptyElement;
						openElements.Push(new KeyValuePair<string, int>(name, this.contextStack.Count));
						if (this.elementLoadedCallbacks.ContainsKey(name) == false && isEmpty == false)
						{
							UnknownElementAction action = this.GetUnknownElementAction(name);
							if (action != UnknownElementAction.Ignore)
							{
								this.LoadUnknownStructure(action);
								openElements.Pop();
								continue;
							}
						}

						Invoke(this.elementLoadedCallbacks, name);
						if (isEmpty == false && reader.NodeType == XmlNodeType.Element && this.ShouldLoadChildren(name) == false)
							this.XmlReadManager.SkipElement();
						else if (isEmpty == false)
							continue;
					}

					KeyValuePair<string, int> element = openElements.Pop();
					Invoke(this.childrenLoadedCallbacks, element.Key);
					while (this.contextStack.Count > element.Value)
						this.contextStack.Pop();
				}
			}
		}

		/// <summary>False where the children of the element are to be skipped; the reader still stands on the element.</summary>
		public virtual bool ShouldLoadChildren(string strictElementName)
		{
			return true;
		}

		/// <summary>What is done with an element that no callback is registered for: by default it is read through for the elements within.</summary>
		public virtual UnknownElementAction GetUnknownElementAction(string strictElementName)
		{
			return UnknownElementAction.Ignore;
		}

		/// <summary>Hears of an element read whole as an unknown structure.</summary>
		public virtual void OnUnknownStructureLoaded(UnknownStructure unknownStructure)
		{
		}

		/// <summary>Whether the part starts with an XML declaration.</summary>
		protected virtual bool ShouldWriteXmlDeclaration { get { return true; } }

		// Reads the element the reader stands on whole; where the elements within are listened to,
		// they go through the callbacks as if read in place.
		private void LoadUnknownStructure(UnknownElementAction action)
		{
			UnknownStructure structure = new UnknownStructure(this.XmlReadManager.ReadElement());
			if (action == UnknownElementAction.LoadAsUnknownStructureAndListenToInnerContent)
			{
				XmlReadManager outerReadManager = this.XmlReadManager;
				using (XmlReader innerReader = structure.Element.CreateReader())
				{
					innerReader.Read();
					while (innerReader.Read() && innerReader.Depth > 0)
					{
						if (innerReader.NodeType != XmlNodeType.Element)
							continue;
						using (XmlReader subtree = innerReader.ReadSubtree())
							this.ReadElements(subtree);
					}
				}
				this.XmlReadManager = outerReadManager;
			}
			this.OnUnknownStructureLoaded(structure);
		}

		/// <summary>The reader of the part's stream.</summary>
		protected virtual XmlReader CreateXmlReader()
		{
			return XmlReader.Create(this.PartStream, new XmlReaderSettings { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Prohibit });
		}

		private void Invoke(Dictionary<string, Action<XmlPartManagerBase>> callbacks, string elementName)
		{
			Action<XmlPartManagerBase> callback;
			if (callbacks.TryGetValue(elementName, out callback))
				callback(this);
		}

		/// <summary>Writes the part's XML to its stream: the write callback writes the root element.</summary>
		internal void WritePart(Action<XmlPartManagerBase> write)
		{
			using (XmlWriter writer = XmlWriter.Create(this.PartStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false }))
			{
				this.XmlWriteManager = new XmlWriteManager(writer, this.DocumentManager);
				if (this.ShouldWriteXmlDeclaration)
					writer.WriteStartDocument(true);
				write(this);
				if (this.ShouldWriteXmlDeclaration)
					writer.WriteEndDocument();
			}
			this.XmlWriteManager = null;
		}
	}
}
