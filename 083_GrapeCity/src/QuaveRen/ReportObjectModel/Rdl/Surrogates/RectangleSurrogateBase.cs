/*
 * Reads and writes the RDL elements shared by rectangle-like shapes, leaving the concrete element
 * name, object type and extra children to subclasses. OnRead creates the component, reads the Name
 * attribute, and then walks the child elements until the end tag named ElementName. Each child
 * first goes to the OnReadElement hook and then to a switch for common elements, with dd extension
 * elements handled separately. OnWrite emits the common elements in a fixed order, skips values
 * that match defaults, calls the OnWriteInternal hook, and finally writes the dd extension
 * elements. Nested objects such as Action, Custom, Style, Visibility and ReportItems are passed to
 * surrogates looked up by element name.
 */
using System;
using System.Xml;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	abstract class RectangleSurrogateBase : SurrogateBase
	{
		/// <summary>
		/// Holds the line and column of the latest non-extension child element read. These values
		/// are used when this class and its subclasses report invalid data.
		/// </summary>
		protected int LineNumber { get; set; }
		protected int LinePosition { get; set; }

		protected RectangleSurrogateBase(Manager manager) : base(manager) { }

		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Rectangle surrogate OnRead");

			// The concrete type comes from the subclass's ObjectType, so the same loop fills
			// whichever shape the subclass maps.
			var rectangleBase = (ShapeBase) Manager.CreateComponent(ObjectType);

			// An empty element returns the new component before the Name attribute is read, so it
			// keeps whatever state CreateComponent gave it.
			if (reader.IsEmptyElement)
				return rectangleBase;

			// read element attributes and extended report item attributes
			if (reader.AttributeCount > 0)
			{
				rectangleBase.Name = reader.GetAttribute("Name");
				// Returns the reader to the element node so the following Read call advances into
				// the element's children.
				reader.MoveToElement();
			}

			// read element data
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
					{
						// read element-specific extension tags
						string ltName = reader.LocalName;

						// Subclasses see every child element before the base switch runs,
						// including extension elements.
						OnReadElement(ltName, reader, rectangleBase);

						switch (ltName)
						{
							case "RoundingRadius":
								try
								{
									// The rectangle's existing RoundingRadius object is filled in
									// place rather than replaced.
									ReadRoundingRadius(reader, rectangleBase.RoundingRadius);
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("RoundingRadius", LineNumber, LinePosition);
								}
								break;
							case "LayerName":
								rectangleBase.LayerName = reader.ReadString();
								break;
							case "ConsumeWhiteSpace":
								((Container)rectangleBase).ConsumeWhiteSpace = reader.ReadBool();
								break;
						}
					}
					else
					{
						// The position is recorded before any reading, so error reports point at
						// this child element's start tag.
						LineNumber = reader.LineNumber;
						LinePosition = reader.LinePosition;

						// read element-specific tags
						string localName = reader.LocalName;

						OnReadElement(localName, reader, rectangleBase);

						switch (localName)
						{
							case "Action":
								Manager.RegisterVerbose("Finding Action Surrogate");
								var actionSurrogate = Manager.Surrogates.GetSurrogate("Action", Manager.NamespaceUri);

								if (actionSurrogate == null)
									break;

								rectangleBase.Action = actionSurrogate.Read(reader) as Action;

								Manager.RegisterVerbose("Returned from Action Surrogate");
								break;
							case "Bookmark":
								// Bookmark, Label and ToolTip are stored as parsed expressions
								// rather than as raw text.
								rectangleBase.Bookmark = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Custom":
								Manager.RegisterVerbose("Finding Custom Surrogate");
								var customSurrogate = Manager.Surrogates.GetSurrogate("Custom", Manager.NamespaceUri);

								if (customSurrogate == null)
									break;

								Manager.RegisterVerbose("Returned from Custom Surrogate");
								rectangleBase.Custom = customSurrogate.Read(reader) as Custom;

								break;
							case "DataElementName":
								rectangleBase.DataElementName = reader.ReadString();
								break;
							case "DataElementOutput":
								try
								{
									// Enum.Parse is case-sensitive here and throws
									// ArgumentException for a name that matches no member, which
									// is reported as an invalid data type. A numeric string parses
									// even if it names no member.
									rectangleBase.DataElementOutput = (DataElementOutput)Enum.Parse(typeof(DataElementOutput), reader.ReadString());
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, LineNumber, LinePosition);
								}
								break;
							case "Height":
								// Height, Left, Top and Width all pass the same bounds, 0 and 160,
								// to ValidateLength.
								rectangleBase.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0, 160);
								break;
							case "Label":
								rectangleBase.Label = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Left":
								rectangleBase.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0, 160);
								break;
							case "LinkToChild":
								rectangleBase.LinkToChild = reader.ReadString();
								break;
							case "RepeatWith":
								rectangleBase.RepeatWith = reader.ReadString();
								break;
							case "Style":
								Manager.RegisterVerbose("Finding Style Surrogate");
								var styleSurrogate = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);

								if (styleSurrogate == null)
									break;

								Manager.RegisterVerbose("Returned from style Surrogate");
								rectangleBase.Style = styleSurrogate.Read(reader) as Style;
								break;
							case "ToolTip":
								rectangleBase.ToolTip = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Top":
								rectangleBase.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0, 160);
								break;
							case "Visibility":
								Manager.RegisterVerbose("Finding Visibility Surrogate");
								var visSurrogate = Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri);

								if (visSurrogate == null)
									break;

								Manager.RegisterVerbose("Returned from Visibility Surrogate");
								rectangleBase.Visibility = visSurrogate.Read(reader) as Visibility;
								break;
							case "Width":
								rectangleBase.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0, 160);
								break;
							case "ZIndex":
								// ZIndex is validated against the range 0 to int.MaxValue, with
								// the recorded position supplied for error reporting.
								rectangleBase.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, int.MaxValue, LineNumber, LinePosition);
								break;
							default:
								// Any non-extension child element that is not handled in this
								// switch logs a warning.
								Manager.RegisterWarning("Unexpected node for Rectangle: {0},"
									, reader.LocalName);
								break;
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
					break;
			}

			Manager.RegisterVerbose("End Rectangle surrogate OnRead");

			return rectangleBase;
		}

		/// <summary>
		/// Fills the given RoundingRadius from the children of the current element, parsing each
		/// corner and the Default value as an expression.
		/// </summary>
		void ReadRoundingRadius(ManagedXmlReader reader, RoundingRadius parent)
		{
			Manager.RegisterVerbose("Begin ReadRoundingRadius for {0}", reader.LocalName);

			// The name is captured before reading moves the reader, so the loop ends at this
			// element's own end tag.
			string endName = reader.LocalName;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "TopLeft":
							parent.TopLeft = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "TopRight":
							parent.TopRight = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "BottomLeft":
							parent.BottomLeft = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "BottomRight":
							parent.BottomRight = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "Default":
							parent.Default = ExpressionInfo.Parse(reader.ReadString());
							break;
						default:
							Manager.RegisterWarning("Unexpected node for RoundingRadius: {0},"
								, reader.LocalName);
							// Skip consumes an unknown child element together with its subtree, so
							// nested content is not read as corner values.
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endName)
					break;
			}

			Manager.RegisterVerbose("End ReadRoundingRadius");
		}

		/// <summary>
		/// Writes the element's children in a fixed order: Action, Bookmark, Custom,
		/// DataElementName, DataElementOutput, Height, Label, Left, LinkToChild, RepeatWith,
		/// RoundingRadius, Style, ToolTip, Top, Visibility, Width, ZIndex. The subclass's children
		/// follow, then the dd extension elements.
		/// </summary>
		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Rectangle Surrogate OnWrite");
			var rectangleBase = reportObject as ShapeBase;

			if (rectangleBase == null)
			{
				Manager.RegisterError("Rectangle object passed in is null");
				return;
			}

			// A missing name only registers an error, and writing continues with an empty Name
			// attribute.
			if (string.IsNullOrEmpty(rectangleBase.Name))
				Manager.RegisterError("Rectangle has no name.");

			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", rectangleBase.Name);

			Manager.RegisterVerbose("Finding Action Surrogate");
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Action", NamespaceURI);

			if (surrogate != null)
			{
				Manager.RegisterVerbose("Returned Action Surrogate");
				surrogate.Write(rectangleBase.Action, writer);
			}

			// Bookmark, Label and ToolTip are omitted when null or equal to
			// ExpressionInfo.EmptyString.
			if (rectangleBase.Bookmark != null && rectangleBase.Bookmark != ExpressionInfo.EmptyString)
				writer.WriteElementString("Bookmark", rectangleBase.Bookmark);

			if (rectangleBase.Custom.InnerXML.Length > 0)
			{
				Manager.RegisterVerbose("Finding Custom Surrogate");
				surrogate = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);

				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Custom Surrogate");
					surrogate.Write(rectangleBase.Custom, writer);
				}
			}

			// DataElementName is omitted when it is empty or the same as Name.
			if (rectangleBase.DataElementName.Length > 0 && rectangleBase.DataElementName != rectangleBase.Name)
				writer.WriteElementString("DataElementName", rectangleBase.DataElementName);
			if (rectangleBase.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", rectangleBase.DataElementOutput.ToString());
			// Position and size are not written for cell-located shapes. Height and Width are
			// written even at zero, while Left and Top are omitted when they convert to 0 twips.
			if (!IsCellLocated(rectangleBase) && !rectangleBase.Height.IsUndefined && rectangleBase.Height.IsValid)
				writer.WriteElementString("Height", rectangleBase.Height);
			if (rectangleBase.Label != null && rectangleBase.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", rectangleBase.Label);
			if (!IsCellLocated(rectangleBase) && !rectangleBase.Left.IsUndefined && rectangleBase.Left.IsValid && rectangleBase.Left.ToTwips() != 0)
				writer.WriteElementString("Left", rectangleBase.Left);
			if (rectangleBase.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", rectangleBase.LinkToChild);
			if (rectangleBase.RepeatWith.Length > 0)
				writer.WriteElementString("RepeatWith", rectangleBase.RepeatWith);

			// The RoundingRadius element is written only if at least one of its five values is
			// set.
			if (rectangleBase.RoundingRadius.Default != ExpressionInfo.EmptyString ||
				rectangleBase.RoundingRadius.TopLeft != ExpressionInfo.EmptyString ||
				rectangleBase.RoundingRadius.TopRight != ExpressionInfo.EmptyString ||
				rectangleBase.RoundingRadius.BottomLeft != ExpressionInfo.EmptyString ||
				rectangleBase.RoundingRadius.BottomRight != ExpressionInfo.EmptyString)
				WriteRoundingRadius(rectangleBase.RoundingRadius, writer);

			Manager.RegisterVerbose("Finding Style Surrogate");
			surrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);

			if (surrogate != null)
			{
				Manager.RegisterVerbose("Returned Style Surrogate");
				surrogate.Write(rectangleBase.Style, writer);
			}

			if (rectangleBase.ToolTip != null && rectangleBase.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", rectangleBase.ToolTip);
			if (!IsCellLocated(rectangleBase) && !rectangleBase.Top.IsUndefined && rectangleBase.Top.IsValid && rectangleBase.Top.ToTwips() != 0)
				writer.WriteElementString("Top", rectangleBase.Top);

			Manager.RegisterVerbose("Finding Visibility Surrogate");
			surrogate = Manager.Surrogates.GetSurrogate("Visibility", NamespaceURI);

			if (surrogate != null)
			{
				Manager.RegisterVerbose("Returned Visibility Surrogate");
				surrogate.Write(rectangleBase.Visibility, writer);
			}

			if (!IsCellLocated(rectangleBase) && !rectangleBase.Width.IsUndefined && rectangleBase.Width.IsValid)
				writer.WriteElementString("Width", rectangleBase.Width);
			if (rectangleBase.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(rectangleBase.ZIndex));

			// The surrogate passed to the hook is the last one looked up in this method. The
			// subclass shown here replaces it with its own lookup.
			OnWriteInternal(writer, rectangleBase, surrogate);

			// The layer name is omitted when it is empty or equals "default" in any letter case,
			// so "Default" is not written either.
			if (!string.IsNullOrEmpty(rectangleBase.LayerName) && !string.Equals(rectangleBase.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), rectangleBase.LayerName);

			// ConsumeWhiteSpace is written only when it is true, using Boolean.TrueString, and
			// only for a Container.
			if ((object)rectangleBase is Container && ((Container)rectangleBase).ConsumeWhiteSpace)
				writer.WriteElementString("dd", "ConsumeWhiteSpace", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), Boolean.TrueString);

			writer.WriteEndElement();

			Manager.RegisterVerbose("End Rectangle Surrogate OnWrite");
		}

		/// <summary>
		/// Subclass hook for writing type-specific children after ZIndex and before the extension
		/// elements. The base writes nothing here.
		/// </summary>
		protected virtual void OnWriteInternal(XmlWriter writer, ShapeBase rectangleBase, SurrogateBase surrogate)
		{
		}

		/// <summary>
		/// Writes a dd:RoundingRadius element in the RDL extension namespace that contains only the
		/// values that are set.
		/// </summary>
		void WriteRoundingRadius(RoundingRadius roundingRadius, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteRoundingRadius");

			writer.WriteStartElement("dd", "RoundingRadius", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			if (roundingRadius.Default != ExpressionInfo.EmptyString)
				writer.WriteElementString("Default", roundingRadius.Default);
			if (roundingRadius.TopLeft != ExpressionInfo.EmptyString)
				writer.WriteElementString("TopLeft", roundingRadius.TopLeft);
			if (roundingRadius.TopRight != ExpressionInfo.EmptyString)
				writer.WriteElementString("TopRight", roundingRadius.TopRight);
			if (roundingRadius.BottomLeft != ExpressionInfo.EmptyString)
				writer.WriteElementString("BottomLeft", roundingRadius.BottomLeft);
			if (roundingRadius.BottomRight != ExpressionInfo.EmptyString)
				writer.WriteElementString("BottomRight", roundingRadius.BottomRight);
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteRoundingRadius");
		}

		/// <summary>
		/// Subclass hook that receives every child element of the shape before the base switch
		/// handles it. The base does nothing here.
		/// </summary>
		protected virtual void OnReadElement(string localName, ManagedXmlReader reader, ShapeBase rectangleBase)
		{
		}
	}
}
