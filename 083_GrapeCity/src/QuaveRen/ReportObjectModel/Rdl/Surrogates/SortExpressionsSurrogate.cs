using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal class SortExpressionsSurrogate : SurrogateBase
	{
		/// <summary>
		/// Position of the last child element, recorded for error reports.
		/// </summary>
		private int _lineNumber;
		private int _linePosition;

		#region Public properties

		/// <summary>
		/// Gets the XML element Name
		/// </summary>
		public override string ElementName { get { return "SortExpressions"; } }

		/// <summary>
		/// Gets the object type the class handles.
		/// </summary>
		public override Type ObjectType { get { return typeof(SortByCollection); } }
		#endregion Public properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="SortExpressionsSurrogate"/> Class.
		/// </summary>
		/// <param name="manager"></param>
		public SortExpressionsSurrogate(Manager manager) : base(manager) { }

		#endregion Constructors

		#region SurrogateBase implementation

		/// <summary>
		/// Overrides the OnRead method of the SurrogateBase class.  This
		/// method is called from the Read method.  Starting at this method
		/// reader XmlTextReader must be positioned on the first xml element.
		/// </summary>
		/// <param name="reader">XmlTextReader ready to read the SortExpressions element.</param>
		/// <returns> PageReportModel.SortByCollection. </returns>		
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin SortExpressions surrogate OnRead");

			SortByCollection collection = new SortByCollection();
			// Each SortExpression child becomes one SortBy, kept in document order, and other
			// children are ignored here.
			while (ReadNextElement(reader, ElementName))
			{
				if (reader.LocalName == "SortExpression")
				{
					var sorting = ReadSortExpression(reader);

					collection.Add(sorting);
				}
			}

			Manager.RegisterVerbose("End SortExpression surrogate OnRead");
			return collection;
		}

		private SortBy ReadSortExpression(ManagedXmlReader reader)
		{
			SortBy sortObject = new SortBy();

			// Reads the children of one SortExpression until its end tag.
			while (ReadNextElement(reader, "SortExpression"))
			{
				// The position is taken before ReadString moves the reader, so an error points at
				// the Direction element itself.
				_lineNumber = reader.LineNumber;
				_linePosition = reader.LinePosition;
				switch (reader.LocalName)
				{
					case "Direction":
						try
						{
							// Enum.Parse matches case and rejects unknown names with
							// ArgumentException; the error is reported with its position and the
							// direction keeps its previous value.
							sortObject.Direction = (SortByDirection)Enum.Parse(typeof(SortByDirection), reader.ReadString());
						}
						catch (ArgumentException)
						{
							SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
						}
						break;
					case "Value":
						sortObject.SortExpression = ExpressionInfo.Parse(reader.ReadString());
						break;
					default:
						Manager.RegisterWarning("Unexpected node for {0}: {1},", "SortExpression", reader.LocalName);
						reader.Skip();
						break;
				}
			}
			return sortObject;
		}

		#region Write Surrogate
		/// <summary>
		/// Overrides the OnWrite method of the SurrogateBase class. This method is
		/// called from the Write method.  Starting at this method writer XmlWriter
		/// must be ready to create child element of the SortExpressionsSurrogateElement.
		/// </summary>
		/// <param name="sortingObject">PageReportModel.SortByCollection.</param>
		/// <param name="writer">XmlWriter.</param>		
		protected override void OnWrite(object sortingObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin SortExpression surrogate OnWrite");
			SortByCollection pageReportSorting = sortingObject as SortByCollection;

			// A null or empty collection writes nothing, so an empty SortExpressions element is
			// never produced.
			if (pageReportSorting == null || pageReportSorting.Count == 0)
			{
				Manager.RegisterVerbose("SortByCollection object passing in is null.");
				return;
			}

			// Start writing the SortExpressions element and any subsequent SortExpression elements
			writer.WriteStartElement("SortExpressions");

			foreach (SortBy sortingObj in pageReportSorting)
			{
				// Start writing the SortExpression element
				writer.WriteStartElement("SortExpression");

				// Sorting direction of the SortExpression
				writer.WriteElementString("Direction", sortingObj.Direction.ToString());

				// SortExpression value
				writer.WriteElementString("Value", (string)sortingObj.SortExpression);

				// Finish writing the SortExpression element
				writer.WriteEndElement();
			}

			// Finish writing the SortExpressions element
			writer.WriteEndElement();
			Manager.RegisterVerbose("End SortExpressions surrogate OnWrite");
		}
		#endregion
		#endregion
	}
}
