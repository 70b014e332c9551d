/*
 * Reads and writes a table-of-contents report item as RDL XML. When reading, ReadNode matches each
 * child element's XName against a dictionary of actions that fill the TableOfContents model.
 * Nested levels go through ReadLevel. MaxLevel, and each level's Label, LeadingChar and
 * TextIndent, are held in locals and moved into the Style objects only after every child has been
 * read. Extension element names come from TocProperty and LevelProperty instances, which lose
 * their namespace when the manager's IsArNamespace flag is set. When writing, only non-default
 * values are emitted, in a fixed order, and MaxLevel and the per-level Label, LeadingChar and
 * TextIndent get no elements of their own.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class ToCSurrogate : SurrogateBase<TableOfContents>
	{
		/// <summary>
		/// Instance properties build extension-namespaced names that follow the constructor flag,
		/// while the static names are always unqualified.
		/// </summary>
		private class TocProperty
		{
			/// <summary>
			/// The initializer runs before the constructor body, so the constructor can still
			/// replace this readonly value. string.Empty converts to XNamespace.None, which makes
			/// every name built from it unqualified.
			/// </summary>
			private readonly XNamespace Ext = XNamespace.Get(RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			public TocProperty(bool withoutNamespaces)
			{
				if (withoutNamespaces)
					Ext = string.Empty;
			}

			public XName LayerName { get { return Ext + "LayerName"; } }
			public XName ElementName { get { return Ext + "TableOfContents"; } }
			public XName MaxLevel { get { return Ext + "MaxLevel"; } }
			public XName Levels { get { return Ext + "Levels"; } }
			public XName Level { get { return Ext + "Level"; } }
			/// <summary>
			/// These static names never carry a namespace, whatever flag the instance was built
			/// with.
			/// </summary>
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
		}

		/// <summary>
		/// Follows the same pattern as TocProperty, but for the child elements of a single Level.
		/// </summary>
		private class LevelProperty
		{
			private readonly XNamespace Ext = XNamespace.Get(RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			public LevelProperty(bool withoutNamespaces)
			{
				if (withoutNamespaces)
					Ext = string.Empty;
			}
			public static readonly XName Name = "Name";
			public XName Label { get { return Ext + "Label"; } }
			public XName LeadingChar { get { return Ext + "LeadingChar"; } }
			public XName DataElementName { get { return Ext + "DataElementName"; } }
			public XName TextIndent { get { return Ext + "TextIndent"; } }
			public static readonly XName Style = "Style";
		}

		private TocProperty _tocProperty;
		private LevelProperty _levelProperty;

		public ToCSurrogate(Manager manager) : base(manager, "TableOfContents")
		{
			// IsArNamespace is passed as withoutNamespaces, so in that mode extension elements are
			// matched and written without the extension namespace.
			_tocProperty = new TocProperty(manager.IsArNamespace);
			_levelProperty = new LevelProperty(manager.IsArNamespace);
		}

		/// <summary>
		/// Outside the AR namespace mode, the element is written with the "dd" prefix in the RDL
		/// extension namespace rather than the base namespace.
		/// </summary>
		public override string ElementPrefix => Manager.IsArNamespace ? base.ElementPrefix : "dd";
		public override string ElementNamespace => Manager.IsArNamespace ? NamespaceURI : Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);

		private static void ReadAttributes(XmlReader reader, TableOfContents element)
		{
			// Only the local name is used, and XmlReader.GetAttribute returns null when the
			// attribute is absent, so a missing Name leaves element.Name null.
			element.Name = reader.GetAttribute(TocProperty.Name.LocalName);
		}

		private static void WriteAttributes(XmlWriter writer, TableOfContents element)
		{
			WriteAttr(writer, TocProperty.Name, element.Name, IsNotEmpty);
		}


		protected override void ReadElement(ManagedXmlReader reader, TableOfContents element)
		{
			// MaxLevel is buffered because the Style child may come later and replace
			// element.Style; writing into the old Style would lose the value.
			ExpressionInfo maxLevel = null;
			// Cleared first so that reading into an element that already has levels replaces them
			// instead of appending.
			element.Levels.Clear();

			// Attributes must be read while the reader is still on the start element, before
			// ReadNode moves into the children.
			if (reader.HasAttributes)
				ReadAttributes(reader, element);

			// Extension names (Levels, MaxLevel, LayerName) use the instance properties so that
			// matching follows the namespace mode. Each Level child is passed to ReadLevel through
			// a cast of the surrogate argument. CustomProperties are appended with AddRange rather
			// than assigned.
			ReadNode(reader, _tocProperty.ElementName, new Dictionary<XName, System.Action>
			{
				{TocProperty.Left, () => element.Left = (Length)Read<string>(reader) },
				{TocProperty.Top, () => element.Top = (Length)Read<string>(reader) },
				{TocProperty.Width, () => element.Width = (Length)Read<string>(reader) },
				{TocProperty.Height, () => element.Height = (Length)Read<string>(reader) },
				{TocProperty.Bookmark, () => element.Bookmark = (ExpressionInfo)Read<string>(reader) },
				{TocProperty.ToolTip, () => element.ToolTip = (ExpressionInfo)Read<string>(reader) },
				{TocProperty.DataElementName, () => element.DataElementName = Read<string>(reader) },
				{TocProperty.DataElementOutput, () => element.DataElementOutput = Read<DataElementOutput>(reader) },
				{TocProperty.ZIndex, () => element.ZIndex = Read<int>(reader) },
				{TocProperty.Label, () => element.Label = (ExpressionInfo)Read<string>(reader) },
				{TocProperty.LinkToChild, () => element.LinkToChild = Read<string>(reader) },
				{_tocProperty.Levels, () => ReadCollection(reader, element.Levels, _tocProperty.Level, (r, s) => ((ToCSurrogate)s).ReadLevel(r, _tocProperty.Level), false) },
				{_tocProperty.MaxLevel, () => maxLevel = (ExpressionInfo)Read<string>(reader) },
				{TocProperty.FixedHeight, () => element.FixedHeight = (Length)Read<string>(reader) },
				{TocProperty.OverflowName, () => element.OverflowName = Read<string>(reader) },
				{TocProperty.PageBreakAtStart, () => element.PageBreakAtStart = Read<bool>(reader) },
				{TocProperty.PageBreakAtEnd, () => element.PageBreakAtEnd = Read<bool>(reader) },
				{TocProperty.NewPage, () => element.NewPage = Read<StartNewPage>(reader) },
				{_tocProperty.LayerName, () => element.LayerName = Read<string>(reader) },
				{TocProperty.Style, () => element.Style = ReadUsingSurrogate<Style>(TocProperty.Style.LocalName, reader) },
				{TocProperty.Visibility, () => element.Visibility = ReadUsingSurrogate<Visibility>(TocProperty.Visibility.LocalName, reader) },
				{TocProperty.Action, () => element.Action = ReadUsingSurrogate<Action>(TocProperty.Action.LocalName, reader) },
				{TocProperty.Custom, () => element.Custom = ReadUsingSurrogate<Custom>(TocProperty.Custom.LocalName, reader) },
				{TocProperty.CustomProperties, () => element.CustomProperties.AddRange(ReadUsingSurrogate<CustomPropertyDefinitionCollection>(TocProperty.CustomProperties.LocalName, reader)) },
			});
			// This runs after all children are read, so it lands on whichever Style object the
			// element ends up with.
			if (maxLevel != null)
				element.Style.MaxLevel = maxLevel;
		}

		protected override void WriteElement(XmlWriter writer, TableOfContents element)
		{
			// The order of the calls below fixes the child order in the output. Attributes come
			// first because XmlWriter needs them written before any child content.
			WriteNode(writer, ElementPrefix, _tocProperty.ElementName, element, toc =>
			{
				WriteAttributes(writer, toc);
				WriteIf(writer, TocProperty.Left, toc.Left, IsNotEmpty);
				WriteIf(writer, TocProperty.Top, toc.Top, IsNotEmpty);
				WriteIf(writer, TocProperty.Width, toc.Width, IsNotEmpty);
				WriteIf(writer, TocProperty.Height, toc.Height, IsNotEmpty);
				WriteIf(writer, TocProperty.Bookmark, toc.Bookmark, IsNotEmpty);
				WriteIf(writer, TocProperty.ToolTip, toc.ToolTip, IsNotEmpty);
				WriteIf(writer, TocProperty.DataElementName, toc.DataElementName, IsNotEmpty);
				// A value equal to its listed default is omitted, e.g. ZIndex 0,
				// DataElementOutput.Auto, PageBreakAtStart false or NewPage Next.
				WriteIf(writer, TocProperty.DataElementOutput, toc.DataElementOutput, IsNotDefault(DataElementOutput.Auto));
				WriteIf(writer, TocProperty.ZIndex, toc.ZIndex, IsNotDefault(0));
				WriteIf(writer, TocProperty.Label, toc.Label, IsNotEmpty);
				WriteIf(writer, TocProperty.LinkToChild, toc.LinkToChild, IsNotEmpty);
				// Each level is written through WriteLevel inside a Levels wrapper element.
				WriteCollection(writer, _tocProperty.Levels, toc.Levels, l => WriteLevel(writer, _tocProperty.Level, l));
				WriteIf(writer, TocProperty.FixedHeight, toc.FixedHeight, IsNotEmpty);
				WriteIf(writer, TocProperty.OverflowName, toc.OverflowName, IsNotEmpty);
				WriteIf(writer, TocProperty.PageBreakAtStart, toc.PageBreakAtStart, IsNotDefault(false));
				WriteIf(writer, TocProperty.PageBreakAtEnd, toc.PageBreakAtEnd, IsNotDefault(false));
				WriteIf(writer, TocProperty.NewPage, toc.NewPage, IsNotDefault(StartNewPage.Next));
				// A LayerName of exactly "default" is not written.
				WriteIf(writer, _tocProperty.LayerName, toc.LayerName, IsNotDefault("default"));
				if (toc.Style != null)
					WriteUsingSurrogate(toc.Style, TocProperty.Style.LocalName, writer);
				if (toc.Visibility != null)
					WriteUsingSurrogate(toc.Visibility, TocProperty.Visibility.LocalName, writer);
				if (toc.Action != null)
					WriteUsingSurrogate(toc.Action, TocProperty.Action.LocalName, writer);
				// A Custom object with empty InnerXML is skipped just as if it were null.
				if (toc.Custom != null && toc.Custom.InnerXML.Length > 0)
					WriteUsingSurrogate(toc.Custom, TocProperty.Custom.LocalName, writer);
				// CustomProperties is only checked for Count, so it is expected to be non-null
				// here.
				if (toc.CustomProperties.Count > 0)
					WriteUsingSurrogate(toc.CustomProperties, TocProperty.CustomProperties.LocalName, writer);
			});
		}

		/// <summary>
		/// Builds a fresh level. Label, LeadingChar and TextIndent are buffered and then copied
		/// into level.Style, for the same reason as MaxLevel: a later Style child would otherwise
		/// replace them.
		/// </summary>
		private TableOfContentsLevel ReadLevel(ManagedXmlReader reader, XName nodeName)
		{
			ExpressionInfo label = null, leadingChar = null;
			Length textIndent = null;
			var level = new TableOfContentsLevel();
			if (reader.HasAttributes)
				level.Name = reader.GetAttribute(LevelProperty.Name.LocalName);
			ReadNode(reader, nodeName, new Dictionary<XName, System.Action>
			{
				{_levelProperty.Label, () => label = (ExpressionInfo)Read<string>(reader) },
				{_levelProperty.LeadingChar, () => leadingChar = (ExpressionInfo)Read<string>(reader) },
				{_levelProperty.DataElementName, () => level.DataElementName = Read<string>(reader) },
				{_levelProperty.TextIndent, () => textIndent = (Length)Read<string>(reader) },
				{LevelProperty.Style, () => level.Style = ReadUsingSurrogate<Style>(LevelProperty.Style.LocalName, reader) }
			});
			if (label != null)
				level.Style.LabelExpression = label;
			if (leadingChar != null)
				level.Style.LeadingChar = leadingChar;
			// TextIndent is parsed as a Length but stored on the style as an ExpressionInfo made
			// from that Length's ToString text.
			if (textIndent != null)
				level.Style.TextIndent = (ExpressionInfo)textIndent.ToString();
			return level;
		}

		/// <summary>
		/// Writes only the Name attribute, DataElementName and Style. Label, LeadingChar and
		/// TextIndent leave the model only through the Style surrogate.
		/// </summary>
		private void WriteLevel(XmlWriter writer, XName nodeName, TableOfContentsLevel level)
		{
			WriteNode(writer, nodeName, level, (w, l, s) =>
			{
				WriteAttr(w, LevelProperty.Name, l.Name, IsNotEmpty);
				WriteIf(w, _levelProperty.DataElementName, l.DataElementName, IsNotEmpty);
				if (l.Style != null)
					s.WriteUsingSurrogate(l.Style, ToCSurrogate.TocProperty.Style.LocalName, w);
			});
		}
	}
}
