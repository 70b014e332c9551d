/*
 * Reads and writes a Line report item as an RDL "Line" element. OnRead creates the Line through
 * the Manager and takes its Name attribute. It then walks the child elements until the matching
 * end tag, parsing simple values from text and handing Action, Custom, Style and Visibility to
 * surrogates it looks up by name in Manager.Surrogates. OnWrite goes the other way and leaves out
 * values that are empty, undefined, zero or equal to Manager.Defaults. The two position fields
 * record where the current child element starts, so that parse errors can point at it.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.PersistenceManager;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class LineSurrogate : SurrogateBase
	{
		#region Private variable declarations
		/// <summary>
		/// Captured before ReadString moves the reader past the element, so DataElementOutput and
		/// ZIndex errors report where the element begins rather than where its text ends.
		/// </summary>
		int _lineNumber;
		int _linePosition;
		#endregion

		#region Public methods
		public LineSurrogate(Manager manager) : base(manager)
		{

		}
		#endregion

		#region Properties
		/// <summary>
		/// OnRead also compares this name with end tags to know when the Line element is finished.
		/// </summary>
		public override string ElementName
		{
			get
			{
				return "Line";
			}
		}

		public override Type ObjectType
		{
			get
			{
				return typeof(Line);
			}
		}
		#endregion

		#region Protected event overrides
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Line surrogate OnRead");
			// The Line is created before any check, so an empty <Line/> still returns a component;
			// that early return comes before the Name attribute is read, so such a Line keeps
			// whatever Name CreateComponent gave it.
			Line line = (Line)Manager.CreateComponent(typeof(Line));

			// Nothing to process if its an empty element
			if (reader.IsEmptyElement) return line;

			// Grab the Name Attribute
			if (reader.AttributeCount > 0)
			{
				line.Name = reader.GetAttribute("Name");
				// Returns the reader to the element node so the Read loop below advances into its
				// children.
				reader.MoveToElement();
			}

			// Loop through reading the elements of the collection element
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Extension-namespace elements are handled here and then skipped with
					// continue, so an element such as dd:Height never reaches the standard Height
					// case; unknown extension elements are ignored without a warning.
					if (this.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
					{
						switch (reader.LocalName)
						{
							case "LayerName":
								line.LayerName = reader.ReadString();
								break;
							default:
								break;
						}

						continue;
					}

					_lineNumber = reader.LineNumber;
					_linePosition = reader.LinePosition;
					switch (reader.LocalName)
					{
						case "Action":
							Manager.RegisterVerbose("Finding Action Surrogate");
							// When no surrogate is registered, the property keeps its default and
							// the loop reads on.
							SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Action", Manager.NamespaceUri);
							if (surrogate == null) break;
							line.Action = surrogate.Read(reader) as Action;
							break;
						case "Bookmark":
							line.Bookmark = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Custom":
							Manager.RegisterVerbose("Finding Custom Surrogate");
							surrogate = Manager.Surrogates.GetSurrogate("Custom", Manager.NamespaceUri);
							if (surrogate == null) break;
							line.Custom = surrogate.Read(reader) as Custom;
							break;
						case "DataElementName":
							line.DataElementName = reader.ReadString();
							break;
						case "DataElementOutput":
							try
							{
								// Enum.Parse is case-sensitive here and throws ArgumentException
								// for names that are not DataElementOutput members; that error is
								// reported with the saved position, and the property keeps its
								// previous value.
								line.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
							}
							catch (ArgumentException)
							{
								SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
							}
							break;
						case "Height":
							// Height and Width accept -160 to 160, so a line can run up or to the
							// left of its start point, while Left and Top accept only 0 to 160.
							line.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", -160F, 160F);
							break;
						case "Label":
							line.Label = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Left":
							line.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0F, 160F);
							break;
						case "LinkToChild":
							line.LinkToChild = reader.ReadString();
							break;
						case "RepeatWith":
							line.RepeatWith = reader.ReadString();
							break;
						case "Style":
							Manager.RegisterVerbose("Finding Style Surrogate");
							surrogate = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
							if (surrogate == null) break;
							line.Style = surrogate.Read(reader) as Style;
							break;
						case "ToolTip":
							line.ToolTip = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Top":
							line.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0F, 160F);
							break;
						case "Visibility":
							Manager.RegisterVerbose("Finding Visibility Surrogate");
							surrogate = Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri);
							if (surrogate == null) break;
							line.Visibility = surrogate.Read(reader) as Visibility;
							break;
						case "Width":
							line.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", -160F, 160F);
							break;
						case "ZIndex":
							// ZIndex must be a non-negative integer; the saved position is passed
							// along for error reporting.
							line.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, Int32.MaxValue, _lineNumber, _linePosition);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for Line: {0},", reader.LocalName);
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					// Only an end tag named Line stops the loop; end tags of nested children such
					// as Style are passed over.
					break;
				}
			}

			Manager.RegisterVerbose("End Line surrogate OnRead");
			return line;
		}

		protected override void OnWrite(object lineObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Line Surrogate OnWrite");

			Line line = lineObject as Line;
			// A Line with an empty Name is skipped entirely, and not even the start tag is
			// written.
			if (line == null || line.Name.Length == 0)
			{
				Manager.RegisterVerbose("Line object passed in is null");
				return;
			}

			writer.WriteStartElement("Line");
			writer.WriteAttributeString("Name", line.Name);

			Manager.RegisterVerbose("Finding Action Surrogate");
			// Action, Style and Visibility are handed to their surrogates without any emptiness
			// check here, whereas Custom is written only when its InnerXML is non-empty.
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Action", NamespaceURI);
			if (surrogate != null)
			{
				Manager.RegisterVerbose("Returned Action Surrogate");
				surrogate.Write(line.Action, writer);
			}

			if (line.Bookmark != null && line.Bookmark != ExpressionInfo.EmptyString)
				writer.WriteElementString("Bookmark", line.Bookmark);

			if (line.Custom.InnerXML.Length > 0)
			{
				Manager.RegisterVerbose("Finding Custom Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Custom Surrogate");
					surrogate.Write(line.Custom, writer);
				}
			}

			// DataElementName is omitted when it is empty or the same as Name.
			if (line.DataElementName.Length > 0 && line.DataElementName != line.Name)
				writer.WriteElementString("DataElementName", line.DataElementName);

			if (line.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", line.DataElementOutput.ToString());

			if (!line.Height.IsUndefined) if (line.Height.IsValid)
					writer.WriteElementString("Height", line.Height);

			if (line.Label != null && line.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", line.Label);

			// Left and Top are also dropped when they equal 0 twips, so a value such as 0in is not
			// written; Height and Width are written whenever they are defined and valid, including
			// zero.
			if (!line.Left.IsUndefined) if (line.Left.IsValid) if (line.Left.ToTwips() != 0)
						writer.WriteElementString("Left", line.Left);

			if (line.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", line.LinkToChild);

			if (line.RepeatWith.Length > 0)
				writer.WriteElementString("RepeatWith", line.RepeatWith);

			Manager.RegisterVerbose("Finding Style Surrogate");
			surrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
			if (surrogate != null)
			{
				Manager.RegisterVerbose("Returned Style Surrogate");
				surrogate.Write(line.Style, writer);
			}

			if (line.ToolTip != null && line.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", line.ToolTip);

			if (!line.Top.IsUndefined) if (line.Top.IsValid) if (line.Top.ToTwips() != 0)
						writer.WriteElementString("Top", line.Top);

			Manager.RegisterVerbose("Finding Visibility Surrogate");
			surrogate = Manager.Surrogates.GetSurrogate("Visibility", NamespaceURI);
			if (surrogate != null)
			{
				Manager.RegisterVerbose("Returned Visibility Surrogate");
				surrogate.Write(line.Visibility, writer);
			}

			if (!line.Width.IsUndefined) if (line.Width.IsValid)
					writer.WriteElementString("Width", line.Width);

			if (line.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(line.ZIndex));

			// LayerName goes into the extension namespace unless it is empty or equal to "default"
			// in any letter case; for example, "Default" is skipped. OnRead reads it back through
			// its extension-namespace branch.
			if (!string.IsNullOrEmpty(line.LayerName) && string.Equals(line.LayerName, "default", StringComparison.InvariantCultureIgnoreCase) == false)
				writer.WriteElementString("dd", "LayerName", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), line.LayerName);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End Line Surrogate OnWrite");
		}
		#endregion
	}
}
