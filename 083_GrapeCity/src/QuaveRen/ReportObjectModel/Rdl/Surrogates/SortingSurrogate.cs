using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// SortingSurrogate Class
	/// </summary>
	internal sealed class SortingSurrogate : SurrogateBase
	{
		private int _lineNumber;
		private int _linePosition;

		#region Public properties

		/// <summary>
		/// Gets the XML element Name
		/// </summary>
		public override string ElementName { get { return "Sorting"; } }

		/// <summary>
		/// Gets the object type the class handles.
		/// </summary>
		public override Type ObjectType { get { return typeof(SortByCollection); } }
		#endregion Public properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="SortingSurrogate"/> Class.
		/// </summary>
		/// <param name="manager"></param>
		public SortingSurrogate(Manager manager) : base(manager) { }

		#endregion Constructors

		#region SurrogateBase implementation

		/// <summary>
		/// Overrides the OnRead method of the SurrogateBase class.  This
		/// method is called from the Read method.  Starting at this method
		/// reader XmlTextReader must be positioned on the first xml element.
		/// </summary>
		/// <param name="reader">XmlTextReader ready to read the SortBy element.</param>
		/// <returns> PageReportModel.SortByCollection. </returns>		
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Sorting surrogate OnRead");

			SortByCollection collection = new SortByCollection();

			// Every child element of Sorting is taken as a SortBy without checking its name, and
			// one entry is added for each of them.
			while (reader.Read())
			{
				System.Xml.XmlNodeType nodeType = reader.NodeType;
				if (nodeType == System.Xml.XmlNodeType.Element)
				{
					SortBy sortingObj = new SortBy();

					// The inner loop stops only at a SortBy end tag; a differently named child
					// would go on reading past the end of Sorting.
					while (reader.Read())
					{
						nodeType = reader.NodeType;
						if (nodeType == System.Xml.XmlNodeType.Element)
						{
							// The position is taken before ReadString moves the reader, so an
							// invalid Direction is reported where it starts.
							_lineNumber = reader.LineNumber;
							_linePosition = reader.LinePosition;

							switch (reader.LocalName)
							{
								case nameof(SortBy.Direction):
									try
									{
										// An unknown or wrongly cased name throws
										// ArgumentException, which is reported with its position;
										// the default direction stays.
										sortingObj.Direction = (SortByDirection)Enum.Parse(typeof(SortByDirection), reader.ReadString());
									}
									catch (ArgumentException)
									{
										SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
									}
									break;
								case nameof(SortBy.SortExpression):
									sortingObj.SortExpression = ExpressionInfo.Parse(reader.ReadString());
									break;
								default:
									Manager.RegisterWarning("Unexpected node for SortBy: {0},", reader.LocalName);
									reader.Skip();
									break;
							}
						}
						else if (nodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == "SortBy")
						{
							break;
						}
					}

					// The entry is added even when a child failed to parse, so the number of
					// entries always matches the number of SortBy elements.
					collection.Add(sortingObj);
				}
				else if (nodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == ElementName)
				{
					break;
				}
			}

			Manager.RegisterVerbose("End Sorting surrogate OnRead");
			return collection;
		}

		#region Write Surrogate
		/// <summary>
		/// Overrides the OnWrite method of the SurrogateBase class. This method is
		/// called from the Write method.  Starting at this method writer XmlWriter
		/// must be ready to create child element of the SortingSurrogateElement.
		/// </summary>
		/// <param name="sortingObject">PageReportModel.SortByCollection.</param>
		/// <param name="writer">XmlWriter.</param>		
		protected override void OnWrite(object sortingObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Sorting surrogate OnWrite");
			SortByCollection pageReportSorting = sortingObject as SortByCollection;

			// A null or empty collection writes nothing, which matches the empty collection the
			// reader returns.
			if (pageReportSorting == null || pageReportSorting.Count == 0)
			{
				Manager.RegisterVerbose("Sorting object passing in is null.");
				return;
			}

            // Start writing the Sorting element and any subsequent SortBy elements
			writer.WriteStartElement("Sorting");

			foreach (SortBy sortingObj in pageReportSorting)
			{
				// Start writing the SortBy elements
				writer.WriteStartElement(nameof(SortBy));

				// Sorting direction of the SortBy
				writer.WriteElementString("Direction", sortingObj.Direction.ToString());

				// SortBy value
				writer.WriteElementString("SortExpression", (string)sortingObj.SortExpression);

				// Finish writing the SortBy element
				writer.WriteEndElement();
			}

			// Finish writing the Sorting element
			writer.WriteEndElement();
			Manager.RegisterVerbose("End Sorting surrogate OnWrite");
		}
		#endregion
		#endregion
	}
}
