/*
 * Reads and writes a table-of-contents report element and its nested levels as XML. Fixed child
 * names are plain static XNames. The names for layer, max level, levels and level children come
 * from two helper classes; they carry the RDL extension namespace unless the context is in the AR
 * namespace, where they stay unqualified. Reading dispatches each child element to an action
 * through a name-to-action dictionary. Some values read as children (MaxLevel, and a level's
 * Label, LeadingChar and TextIndent) are held back and moved into the Style once all children are
 * read. Writing emits each value only when its predicates find it non-default.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System;
	using System.Xml;
	using System.Xml.Linq;

	sealed class TableOfContentsReader : ReportElementSerializer<TableOfContents>
	{
		/// <summary>
		/// Namespace-aware names for the table-of-contents children, built once in the constructor.
		/// </summary>
		private readonly TableOfContentsNames		elementNames;
		/// <summary>
		/// Namespace-aware names for the children of each level element.
		/// </summary>
		private readonly TableOfContentsLevelNames		levelEleElementNames;

		/// <summary>
		/// Both name sets take the same IsArNamespace flag, so every namespaced lookup in this
		/// serializer uses one namespace choice.
		/// </summary>
		public TableOfContentsReader(SerializationContext manager)
			: base(manager, "TableOfContents")
		{
			elementNames = new TableOfContentsNames(manager.IsArNamespace);
			levelEleElementNames = new TableOfContentsLevelNames(manager.IsArNamespace);
		}

		/// <summary>
		/// Outside the AR namespace the element is written with the "dd" prefix instead of the base
		/// prefix.
		/// </summary>
		public override string ElementPrefix { get => Manager2.IsArNamespace ? base.ElementPrefix : "dd"; }

		/// <summary>
		/// Outside the AR namespace the element lives in the RDL extension namespace looked up from
		/// the context.
		/// </summary>
		public override string ElementNamespace => Manager2.IsArNamespace ? NamespaceURI : Manager2.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);

		/// <summary>
		/// Only the Name attribute is read, matched by local name. XmlReader.GetAttribute returns
		/// null when the attribute is absent.
		/// </summary>
		private static void Deserialize(XmlReader reader, TableOfContents element)
		{
			element.Name = reader.GetAttribute(TableOfContentsNames.Name.LocalName);
		}

		/// <summary>
		/// The Name attribute is written only when IsNotEmptyString accepts it, so an empty name
		/// leaves no attribute.
		/// </summary>
		private static void Serialize(XmlWriter writer, TableOfContents element)
		{
			WriteAttributeIf(writer, TableOfContentsNames.Name, element.Name, new Predicate<string>[] { IsNotEmptyString });
		}

		/// <summary>
		/// Fills an existing TableOfContents from the reader, replacing its levels and merging its
		/// custom properties.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, TableOfContents element)
		{
			ExpressionInfo maxLevel = null;   // the MaxLevel does not map directly on the TableOfContents the MaxLevel stored as a property of Style.

			// Levels are cleared first, so reading into an element that already has levels
			// replaces them instead of appending to them.
			element.Levels.Clear();
			// Without attributes, Deserialize is skipped and the element keeps the Name it already
			// had.
			if (reader.HasAttributes)
			{
				Deserialize(reader, element);
			}

			// The keys mix unqualified static names with the namespaced instance names. The Levels
			// action reads each Level child by casting the passed serializer back to this class
			// and calling the private level reader. CustomProperties are added to the existing
			// collection with AddRange rather than replacing it.
			ReadChildrenWithActions(reader, elementNames.ElementName, new Dictionary<XName, Action>
			{
				{ TableOfContentsNames.Left, () => { element.Left = (Length) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.Top, () => { element.Top = (Length) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.Width, () => { element.Width = (Length) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.Height, () => { element.Height = (Length) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.Bookmark, () => { element.Bookmark = (ExpressionInfo) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.ToolTip, () => { element.ToolTip = (ExpressionInfo) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.DataElementName, () => { element.DataElementName = ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.DataElementOutput, () => { element.DataElementOutput = ReadEnumOrValue<DataElementOutput>(reader); } },
				{ TableOfContentsNames.ZIndex, () => { element.ZIndex = ReadEnumOrValue<int>(reader); } },
				{ TableOfContentsNames.Label, () => { element.Label = (ExpressionInfo) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.LinkToChild, () => { element.LinkToChild = ReadEnumOrValue<string>(reader); } },
				{ elementNames.Levels, () => { ReadCollectionItems<TableOfContentsLevel>(reader, element.Levels, elementNames.Level, (NamespaceMappingXmlReader levelReader, ReportElementSerializer<TableOfContents> serializer) => ((TableOfContentsReader) serializer).Read(levelReader, elementNames.Level), false); } },
				{ elementNames.MaxLevel, () => { maxLevel = (ExpressionInfo)ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.FixedHeight, () => { element.FixedHeight = (Length) ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.OverflowName, () => { element.OverflowName = ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.PageBreakAtStart, () => { element.PageBreakAtStart = ReadEnumOrValue<bool>(reader); } },
				{ TableOfContentsNames.PageBreakAtEnd, () => { element.PageBreakAtEnd = ReadEnumOrValue<bool>(reader); } },
				{ TableOfContentsNames.NewPage, () => { element.NewPage = ReadEnumOrValue<StartNewPage>(reader); } },
				{ elementNames.LayerName, () => { element.LayerName = ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsNames.Style, () => { element.Style = ReadSurrogateNamed<Style>(TableOfContentsNames.Style.LocalName, reader); } },
				{ TableOfContentsNames.Visibility, () => { element.Visibility = ReadSurrogateNamed<Visibility>(TableOfContentsNames.Visibility.LocalName, reader); } },
				{ TableOfContentsNames.Action, () => { element.Action = ReadSurrogateNamed<PageReportModel.Action>(TableOfContentsNames.Action.LocalName, reader); } },
				{ TableOfContentsNames.Custom, () => { element.Custom = ReadSurrogateNamed<Custom>(TableOfContentsNames.Custom.LocalName, reader); } },
				{ TableOfContentsNames.CustomProperties, () => { element.CustomProperties.AddRange(ReadSurrogateNamed<CustomPropertyDefinitionCollection>(TableOfContentsNames.CustomProperties.LocalName, reader)); } },
			});

			// MaxLevel is applied only after every child has been read. If a Style child came
			// after MaxLevel, assigning element.Style would replace the object and lose a value
			// set earlier.
			if (maxLevel != null)
			{
				element.Style.MaxLevel = maxLevel;
			}
		}

		/// <summary>
		/// Writes the children in a fixed order, with Levels between LinkToChild and FixedHeight.
		/// No MaxLevel child is written here; it goes out only as part of Style.
		/// </summary>
		protected override void WriteItemContent2(XmlWriter writer, TableOfContents element)
		{
			WriteElement2(writer, ElementPrefix, elementNames.ElementName, element, (TableOfContents el) =>
			{
				Serialize(writer, el);

				// Each value is written only when its predicate array accepts it. For example, a
				// ZIndex of 0, DataElementOutput Auto, NewPage Next or LayerName "default" is left
				// out.
				WriteValue(writer, TableOfContentsNames.Left, el.Left, new Predicate<Length>[] { IsNotEmptyLength });
				WriteValue(writer, TableOfContentsNames.Top, el.Top, new Predicate<Length>[] { IsNotEmptyLength });
				WriteValue(writer, TableOfContentsNames.Width, el.Width, new Predicate<Length>[] { IsNotEmptyLength });
				WriteValue(writer, TableOfContentsNames.Height, el.Height, new Predicate<Length>[] { IsNotEmptyLength });

				WriteValue(writer, TableOfContentsNames.Bookmark, el.Bookmark, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
				WriteValue(writer, TableOfContentsNames.ToolTip, el.ToolTip, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
				WriteValue(writer, TableOfContentsNames.DataElementName, el.DataElementName, new Predicate<string>[] { IsNotEmptyString });
				WriteValue(writer, TableOfContentsNames.DataElementOutput, el.DataElementOutput, new Predicate<DataElementOutput>[] { NotDefaultPredicate(DataElementOutput.Auto) });
				WriteValue(writer, TableOfContentsNames.ZIndex, el.ZIndex, new Predicate<int>[] { NotDefaultPredicate(0) });
				WriteValue(writer, TableOfContentsNames.Label, el.Label, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
				WriteValue(writer, TableOfContentsNames.LinkToChild, el.LinkToChild, new Predicate<string>[] { IsNotEmptyString });

				// Each level goes through the private Write, which emits only Name,
				// DataElementName and Style.
				WriteCollectionItems(writer, elementNames.Levels, el.Levels, (TableOfContentsLevel level) => Write(writer, elementNames.Level, level));
				WriteValue(writer, TableOfContentsNames.FixedHeight, el.FixedHeight, new Predicate<Length>[] { IsNotEmptyLength });
				WriteValue(writer, TableOfContentsNames.OverflowName, el.OverflowName, new Predicate<string>[] { IsNotEmptyString });
				WriteValue(writer, TableOfContentsNames.PageBreakAtStart, el.PageBreakAtStart, new Predicate<bool>[] { NotDefaultPredicate(false) });
				WriteValue(writer, TableOfContentsNames.PageBreakAtEnd, el.PageBreakAtEnd, new Predicate<bool>[] { NotDefaultPredicate(false) });
				WriteValue(writer, TableOfContentsNames.NewPage, el.NewPage, new Predicate<StartNewPage>[] { NotDefaultPredicate(StartNewPage.Next) });
				WriteValue(writer, elementNames.LayerName, el.LayerName, new Predicate<string>[] { NotDefaultPredicate("default") });

				if (el.Style != null)
				{
					WriteSurrogateNamed(el.Style, TableOfContentsNames.Style.LocalName, writer);
				}

				if (el.Visibility != null)
				{
					WriteSurrogateNamed(el.Visibility, TableOfContentsNames.Visibility.LocalName, writer);
				}

				if (el.Action != null)
				{
					WriteSurrogateNamed(el.Action, TableOfContentsNames.Action.LocalName, writer);
				}

				// Custom is written only when it exists and its InnerXML holds at least one
				// character.
				if (el.Custom != null && el.Custom.InnerXML.Length > 0)
				{
					WriteSurrogateNamed(el.Custom, TableOfContentsNames.Custom.LocalName, writer);
				}

				// An empty CustomProperties collection produces no element.
				if (el.CustomProperties.Count > 0)
				{
					WriteSurrogateNamed(el.CustomProperties, TableOfContentsNames.CustomProperties.LocalName, writer);
				}
			});
		}

		/// <summary>
		/// Builds one level from its element. Label, LeadingChar and TextIndent are kept in locals
		/// and copied into the level's Style after all children are read, so a Style child that
		/// comes later cannot overwrite them.
		/// </summary>
		private TableOfContentsLevel Read(NamespaceMappingXmlReader reader, XName elementName)
		{
			ExpressionInfo label = null;
			ExpressionInfo leadingChar = null;
			// A Length made from a null string marks "TextIndent not read", and it is compared
			// against this same value after the loop.
			Length textIndent = (Length)(string)null;
			var result = new TableOfContentsLevel();
			
			// Without attributes, the level's Name stays at whatever the new TableOfContentsLevel
			// starts with.
			if (reader.HasAttributes)
			{
				result.Name = reader.GetAttribute(TableOfContentsLevelNames.Name.LocalName);
			}
			
			ReadChildrenWithActions(reader, elementName, new Dictionary<XName, Action>
			{
				{ levelEleElementNames.Label, () => { label = (ExpressionInfo)ReadEnumOrValue<string>(reader); } },
				{ levelEleElementNames.LeadingChar, () => { leadingChar = (ExpressionInfo)ReadEnumOrValue<string>(reader); } },
				{ levelEleElementNames.DataElementName, () => { result.DataElementName = ReadEnumOrValue<string>(reader); } },
				{ levelEleElementNames.TextIndent, () => { textIndent = (Length)ReadEnumOrValue<string>(reader); } },
				{ TableOfContentsLevelNames.Style, () => { result.Style = ReadSurrogateNamed<Style>(TableOfContentsLevelNames.Style.LocalName, reader); } },
			});

			if (label != null)
			{
				result.Style.LabelExpression = label;
			}

			if (leadingChar != null)
			{
				result.Style.LeadingChar = leadingChar;
			}

			// When TextIndent was read, its Length is stored in Style as an expression built from
			// the Length's string form.
			if (textIndent != (Length)(string)null)
			{
				result.Style.TextIndent = (ExpressionInfo)textIndent.ToString();
			}

			return result;
		}

		/// <summary>
		/// Writes a level with only its Name attribute, DataElementName and Style. Label,
		/// LeadingChar and TextIndent are not written as separate children, because reading moved
		/// them into Style.
		/// </summary>
		private void Write(XmlWriter writer, XName elementName, TableOfContentsLevel element)
		{
			WriteNode(writer, elementName, element, (XmlWriter lWriter, TableOfContentsLevel el, ReportElementSerializer<TableOfContents> serializer) =>
			{
				WriteAttributeIf(lWriter, TableOfContentsLevelNames.Name, el.Name, new Predicate<string>[] { IsNotEmptyString });
				WriteValue(lWriter, levelEleElementNames.DataElementName, el.DataElementName, new Predicate<string>[] { IsNotEmptyString });

				if (el.Style != null)
				{
					// The Style element of a level uses the same "Style" local name that
					// TableOfContentsNames holds.
					serializer.WriteSurrogateNamed(el.Style, TableOfContentsNames.Style.LocalName, lWriter);
				}
			});
		}

		/// <summary>
		/// The static fields are namespace-free XNames. The instance properties add this object's
		/// namespace to a local name.
		/// </summary>
		class TableOfContentsNames
		{
			public static readonly XName Name = "Name";
			public static readonly XName Style = "Style";
			public static readonly XName Left = "Left";
			public static readonly XName Top = "Top";
			public static readonly XName Width = "Width";
			public static readonly XName Height = "Height";
			public static readonly XName Bookmark = "Bookmark";
			public static readonly XName ToolTip = "ToolTip";
			public static readonly XName DataElementName = "DataElementName";
			public static readonly XName DataElementOutput = "DataElementOutput";
			public static readonly XName ZIndex = "ZIndex";
			public static readonly XName Label = "Label";
			public static readonly XName LinkToChild = "LinkToChild";
			public static readonly XName RepeatWith = "RepeatWith";
			public static readonly XName Visibility = "Visibility";
			public static readonly XName Action = "Action";
			public static readonly XName Custom = "Custom";
			public static readonly XName CustomProperties = "CustomProperties";
			public static readonly XName FixedHeight = "FixedHeight";
			public static readonly XName OverflowName = "OverflowName";
			public static readonly XName PageBreakAtStart = "PageBreakAtStart";
			public static readonly XName PageBreakAtEnd = "PageBreakAtEnd";
			public static readonly XName NewPage = "NewPage";

			/// <summary>
			/// Starts as the RDL extension namespace, and the constructor clears it for the
			/// namespace-free variant.
			/// </summary>
			private readonly XNamespace arNamespace = RdlSchemaRegistry.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension);

			public TableOfContentsNames(bool withoutNamespaces)	// used to create an empty namespace version of  xml element object names
			{
				if (withoutNamespaces)
				{
					this.arNamespace = string.Empty; // a version of this with no namespace, where new XName will just pick element names as is, no namesapce added
				}
			}

			/// <summary>
			/// With withoutNamespaces true, this is just "LayerName"; otherwise it is "LayerName"
			/// in the extension namespace.
			/// </summary>
			public XName LayerName => this.arNamespace + "LayerName";

			public XName ElementName => this.arNamespace + "TableOfContents";

			public XName MaxLevel => this.arNamespace + "MaxLevel";


			// table of contents level xml element object names
			public XName Levels => this.arNamespace + "Levels";

			public XName Level => this.arNamespace + "Level";
		}

		/// <summary>
		/// Same pattern as TableOfContentsNames, but for the children of a level element.
		/// </summary>
		class TableOfContentsLevelNames
		{
			public static readonly XName Name = "Name";
			public static readonly XName Style = "Style";

			private readonly XNamespace arNamespace = RdlSchemaRegistry.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension);

			public TableOfContentsLevelNames(bool withoutNamespaces)	// used to create an empty namespace version of  xml element object names
			{
				if (withoutNamespaces)
				{
					this.arNamespace = string.Empty; // a version of this with no namespace, where new XName will just pick element names as is, no namesapce added
				}
			}

			public XName Label => this.arNamespace + "Label";

			public XName LeadingChar => this.arNamespace + "LeadingChar";

			public XName DataElementName => this.arNamespace + "DataElementName";

			public XName TextIndent => this.arNamespace + "TextIndent";
		}
	}
}
