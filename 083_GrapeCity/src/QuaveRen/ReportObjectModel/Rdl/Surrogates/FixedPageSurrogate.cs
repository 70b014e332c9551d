/*
 * Reads and writes one FixedPage element, mapping its Name attribute and child elements onto a
 * FixedPage object created through the manager. Reading walks the children until the matching end
 * tag. Simple values are handled inline, while Pages, Grouping, Sorting and Filters go to the
 * surrogates the manager registers under those names. Pages is filled in place: its collection is
 * pushed onto the manager's shared context so the collection surrogate adds into it instead of
 * creating a new list. Writing emits the same elements, leaving out each one that is empty or at
 * its default, and puts LayerName in the extension namespace, where reading looks for it.
 */
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	#region FixedPageSurrogate

	/// <summary>
	/// Deserializes FixedPage object.
	/// </summary>
	sealed internal class FixedPageSurrogate : SurrogateBase
	{
		#region Public Fields

		/// <summary>
		/// See <see cref="SurrogateBase.ElementName"/>
		/// </summary>
		public override string ElementName
		{
			get
			{
				return "FixedPage";
			}
		}

		/// <summary>
		/// See <see cref="SurrogateBase.ObjectType"/>
		/// </summary>
		public override System.Type ObjectType
		{
			get
			{
				return typeof(GrapeCity.QuaveRen.PageReportModel.FixedPage);
			}
		}

		#endregion

		#region Private Fields
		/// <summary>
		/// Position of the standard-namespace element being read, saved before ReadString moves the
		/// reader so a bad DataElementOutput value is reported at the element where it began.
		/// </summary>
		private int _lineNumber = 0;
        
        private int _linePosition = 0;

		#endregion

		#region Public Methods
		/// <summary>
		/// Initializes new instance of the <see cref="FixedPageSurrogate"/> class.
		/// </summary>
		/// <param name="manager">Serialization manager instance.</param>
		public FixedPageSurrogate(Manager manager) : base(manager) { }

		/// <summary>
		/// See <see cref="SurrogateBase.OnRead"/>
		/// </summary>
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin FixedPage surrogate OnRead");
			GrapeCity.QuaveRen.PageReportModel.FixedPage designObj =
				(GrapeCity.QuaveRen.PageReportModel.FixedPage)Manager.CreateComponent(typeof(GrapeCity.QuaveRen.PageReportModel.FixedPage));
			// A self-closing element has no children and no end tag to wait for, so the read loop
			// is not entered and the object keeps the values CreateComponent gave it.
			if (reader.IsEmptyElement)
				return designObj;
			if (reader.AttributeCount > 0)
			{
				designObj.Name = reader.GetAttribute("Name");
				reader.MoveToElement();
			}

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Elements in the extension namespace are matched separately; only LayerName
					// is taken from there, and any other extension element is passed over without
					// a warning.
					if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
					{
						string rdlName = reader.LocalName;
						switch (rdlName)
						{
							case "LayerName":
								designObj.LayerName = reader.ReadString();
								break;
						}
					}
					else
					{
						_lineNumber = reader.LineNumber;
						_linePosition = reader.LinePosition;
						switch (reader.LocalName)
						{
							case "DataSetName":
								designObj.DataSetName = reader.ReadString();
								break;
							case "Pages":
								Manager.RegisterVerbose("Finding Pages Surrogate");
								SurrogateBase pagesSurrogate = Manager.Surrogates.GetSurrogate("Pages", Manager.NamespaceUri);
								if(pagesSurrogate == null)
									break;
								// Pushing the page collection lets CollectionSurrogate.OnRead pop
								// it and add each Page straight into designObj.Pages, which is why
								// the value Read returns is not used. The push happens only after
								// the surrogate is found, so a missing Pages surrogate leaves
								// nothing extra on the context.
								Manager.Context.Push(designObj.Pages);
								pagesSurrogate.Read(reader);
								Manager.RegisterVerbose("Returned from Pages Surrogate.");
								break;
							case "Grouping":
								Manager.RegisterVerbose("Finding Grouping Surrogate");
								SurrogateBase groupingSurrogate = Manager.Surrogates.GetSurrogate("Grouping", Manager.NamespaceUri);
								if (groupingSurrogate == null)
									break;
								Manager.RegisterVerbose("Returned from Grouping surrogate");
								designObj.Grouping = groupingSurrogate.Read(reader) as GrapeCity.QuaveRen.PageReportModel.Grouping;
								break;
							case "Sorting":
								Manager.RegisterVerbose("Finding Sorting Surrogate");
								SurrogateBase sortByCollectionSurrogate = Manager.Surrogates.GetSurrogate("Sorting", Manager.NamespaceUri);
								if(sortByCollectionSurrogate == null)
									break;
								Manager.RegisterVerbose("Returned from Sorting Surrogate");
								// Sort items read from the document are appended to the existing
								// Sorting collection rather than replacing it.
								designObj.Sorting.AddRange(sortByCollectionSurrogate.Read(reader) as GrapeCity.QuaveRen.PageReportModel.SortByCollection);
								break;
							case "DataElementName":
								designObj.DataElementName = reader.ReadString();
								break;
							case "DataElementOutput":
								try
								{
									// Enum.Parse matches member names case-sensitively and throws
									// ArgumentException for an unknown or empty name, which is
									// turned into a data-type error at the saved position.
									designObj.DataElementOutput = (GrapeCity.QuaveRen.PageReportModel.DataElementOutput)
										System.Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.DataElementOutput), reader.ReadString());
								}
								catch (System.ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
								}
								break;
							case "Filters":
								Manager.RegisterVerbose("Finding Filters Surrogate");
								SurrogateBase filtersSurrogate = Manager.Surrogates.GetSurrogate("Filters", Manager.NamespaceUri);
								if(filtersSurrogate == null)
									break;
								Manager.RegisterVerbose("Returned from Filters surrogate");
								designObj.Filters.AddRange(filtersSurrogate.Read(reader) as System.Collections.Generic.IList<GrapeCity.QuaveRen.PageReportModel.Filter>);
								break;
							default:
								Manager.RegisterWarning("Unexpected node for FixedPage: {0},", reader.LocalName);
								break;
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
					break;
			}
			Manager.RegisterVerbose("End FixedPage surrogate OnRead");
			return designObj;
		}

		/// <summary>
		/// Serializes FixedPage object.
		/// </summary>
		/// <param name="pageObject">Page object</param>
		/// <param name="writer"><see cref="System.Xml.XmlWriter"/> instance used to serialize the page object.</param>
		protected override void OnWrite(object pageObject, System.Xml.XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin FixedPage Surrogate OnWrite");
			// An argument that is not a FixedPage is treated like null: nothing is written, not
			// even an empty element.
			GrapeCity.QuaveRen.PageReportModel.FixedPage fixedPage = pageObject as GrapeCity.QuaveRen.PageReportModel.FixedPage;
			if (fixedPage == null)
			{
				Manager.RegisterVerbose("FixedPage object passed in is null");
				return;
			}

			SurrogateBase surrogate;
			// Child order on write is Pages, DataSetName, Grouping, Sorting, DataElementName,
			// DataElementOutput, Filters, then LayerName; each is skipped when empty or at its
			// default.
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", fixedPage.Name);
			if (fixedPage.Pages.Count > 0)
			{
				Manager.RegisterVerbose("Finding Pages Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Pages", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Pages Surrogate");
					surrogate.Write(fixedPage.Pages, writer);
				}
			}
			if (fixedPage.DataSetName.Length > 0)
				writer.WriteElementString("DataSetName", fixedPage.DataSetName);
			// A grouping is written only when it has a name and at least one group expression;
			// GroupingSurrogate.OnWrite would itself write nothing for an unnamed grouping.
			if (fixedPage.Grouping != null && fixedPage.Grouping.Name.Length>0
				&& fixedPage.Grouping.GroupExpressions != null && fixedPage.Grouping.GroupExpressions.Count > 0)
			{
				Manager.RegisterVerbose("Finding Grouping Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Grouping", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Grouping Surrogate");
					surrogate.Write(fixedPage.Grouping, writer);
				}
			}
			// Sorting is handed to its surrogate whenever the collection exists, even when it is
			// empty.
			if (fixedPage.Sorting != null)
			{
				Manager.RegisterVerbose("Finding Soring Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Sorting Surrogate");
					surrogate.Write(fixedPage.Sorting, writer);
				}
			}
			// DataElementName is left out when empty or equal to the page Name; for example, Name
			// "Page1" with DataElementName "Page1" writes no element.
			if ( fixedPage.DataElementName.Length > 0 && fixedPage.DataElementName != fixedPage.Name)
				writer.WriteElementString("DataElementName", fixedPage.DataElementName);
			// Compared with the manager's configured default, so only a changed DataElementOutput
			// produces an element.
			if (fixedPage.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", fixedPage.DataElementOutput.ToString());
			if (fixedPage.Filters != null && fixedPage.Filters.Count > 0)
			{
				Manager.RegisterVerbose("Finding Filters Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Filters", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Filters Surrogate");
					surrogate.Write(fixedPage.Filters, writer);
				}
			}

			// LayerName is skipped when null, empty or "default" in any letter case (for example
			// "Default"). Otherwise it is written with the dd prefix in the extension namespace
			// that OnRead checks.
			if (!string.IsNullOrEmpty(fixedPage.LayerName) && 
				!string.Equals(fixedPage.LayerName, "default", System.StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("dd", "LayerName",
					Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), fixedPage.LayerName);
			}

			writer.WriteEndElement();
			Manager.RegisterVerbose("End FixedPage Surrogate OnWrite");
		}
		#endregion
	}
	#endregion
}
