/*
 * Reads and writes a TableOfContents report item as XML through the SurrogateBase read and write
 * hooks. ReadElement clears the levels, takes the Name attribute, then hands each child element to
 * the setter registered for its XName, and passes nested Style, Visibility, Action and Custom to
 * the surrogates for those types. MaxLevel, and each level's Label, LeadingChar and TextIndent,
 * are not stored as fields of their own: they are folded into the matching Style object once its
 * node has been read. The write path never emits them as separate elements, and it skips values
 * that are empty or equal to their defaults.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// Bound to the element name "TableOfContents", which ReadNode and WriteNode use as
	/// ElementName.
	/// </summary>
	internal sealed class ToCSurrogate : SurrogateBase<TableOfContents>
	{
		public ToCSurrogate(Manager manager)
			: base(manager, "TableOfContents")
		{
		}

		/// <summary>
		/// The element is written with the "dd" prefix in the RDL extension namespace that the
		/// Manager resolves.
		/// </summary>
		public override string ElementPrefix => "dd";

		public override string ElementNamespace => Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);

		/// <summary>
		/// Most child names are unqualified, but MaxLevel, Levels, Level and LayerName carry the
		/// extension namespace, so a child only matches its handler when its namespace matches too.
		/// </summary>
		private static class Property
		{
			private static readonly XNamespace Ext = XNamespace.Get(RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			public static readonly XName Name = nameof(Name);
			public static readonly XName Style = nameof(Style);
			public static readonly XName Left = nameof(Left);
			public static readonly XName Top = nameof(Top);
			public static readonly XName Width = nameof(Width);
			public static readonly XName Height = nameof(Height);
			public static readonly XName Bookmark = nameof(Bookmark);
			public static readonly XName ToolTip = nameof(ToolTip);
			public static readonly XName DataElementName = nameof(DataElementName);
			public static readonly XName DataElementOutput = nameof(DataElementOutput);
			public static readonly XName ZIndex = nameof(ZIndex);
			public static readonly XName Label = nameof(Label);
			public static readonly XName LinkToChild = nameof(LinkToChild);
			public static readonly XName RepeatWith = nameof(RepeatWith);
			public static readonly XName Visibility = nameof(Visibility);
			public static readonly XName Action = nameof(Action);
			public static readonly XName Custom = nameof(Custom);
			public static readonly XName MaxLevel = Ext + nameof(MaxLevel);
			public static readonly XName Levels = Ext + nameof(Levels);
			public static readonly XName Level = Ext + nameof(Level);
			public static readonly XName FixedHeight = nameof(FixedHeight);
			public static readonly XName OverflowName = nameof(OverflowName);
			public static readonly XName PageBreakAtStart = nameof(PageBreakAtStart);
			public static readonly XName PageBreakAtEnd = nameof(PageBreakAtEnd);
			public static readonly XName LayerName = Ext + nameof(LayerName);
		}

		/// <summary>
		/// Name and Style are unqualified here, while Label, LeadingChar, DataElementName and
		/// TextIndent live in the extension namespace, unlike the same names in Property.
		/// </summary>
		private static class LevelProperty
		{
			private static readonly XNamespace Ext = XNamespace.Get(RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			public static readonly XName Name = nameof(Name);
			public static readonly XName Style = nameof(Style);
			public static readonly XName Label = Ext + nameof(Label);
			public static readonly XName LeadingChar = Ext + nameof(LeadingChar);
			public static readonly XName DataElementName = Ext + nameof(DataElementName);
			public static readonly XName TextIndent = Ext + nameof(TextIndent);
		}

		/// <summary>
		/// Only Name is read as an attribute; if it is absent, GetAttribute gives null.
		/// </summary>
		private static void ReadAttributes(XmlReader reader, TableOfContents element)
		{
			element.Name = reader.GetAttribute(Property.Name.LocalName);
		}

		private static void WriteAttributes(XmlWriter writer, TableOfContents element)
		{
			// Name is left out when it is empty.
			WriteAttr(writer, Property.Name, element.Name, IsNotEmpty);
		}

		protected override void ReadElement(ManagedXmlReader reader, TableOfContents element)
		{
			// MaxLevel is kept in a local variable because a Style child that comes later would
			// replace element.Style and drop a value set on the old one.
			ExpressionInfo maxLevel = null;
			// Levels are cleared so that reading into an object that already holds data does not
			// add to its old levels.
			element.Levels.Clear();

			if (reader.HasAttributes)
			{
				ReadAttributes(reader, element);
			}

			// Each child element that ReadNode meets is handed to the action keyed by its XName.
			// Scalars are converted through Read<T> and the implicit Length or ExpressionInfo
			// conversions from string.
			ReadNode(reader, ElementName, new Dictionary<XName, System.Action>
			{
					{Property.Left, () => element.Left = (Length)Read<string>(reader)},
					{Property.Top, () => element.Top = (Length)Read<string>(reader)},
					{Property.Width, () => element.Width = (Length)Read<string>(reader)},
					{Property.Height, () => element.Height = (Length)Read<string>(reader)},
					{Property.Bookmark, () => element.Bookmark = (ExpressionInfo)Read<string>(reader)},
					{Property.ToolTip, () => element.ToolTip = (ExpressionInfo)Read<string>(reader)},
					{Property.DataElementName, () => element.DataElementName = Read<string>(reader)},
					{Property.DataElementOutput, () => element.DataElementOutput = Read<DataElementOutput>(reader)},
					{Property.ZIndex, () => element.ZIndex = Read<int>(reader)},
					{Property.Label, () => element.Label = (ExpressionInfo)Read<string>(reader)},
					{Property.LinkToChild, () => element.LinkToChild = Read<string>(reader)},
					{Property.RepeatWith, () => element.RepeatWith = Read<string>(reader)},
					{Property.Levels, () => ReadCollection(reader, Property.Levels, element.Levels, Property.Level, () => ReadLevel(reader, Property.Level)) },
					{Property.MaxLevel, () => maxLevel = (ExpressionInfo)Read<string>(reader) },
					{Property.FixedHeight, () => element.FixedHeight = (Length)Read<string>(reader) },
					{Property.OverflowName, () => element.OverflowName = Read<string>(reader) },
					{Property.PageBreakAtStart, () => element.PageBreakAtStart = Read<bool>(reader) },
					{Property.PageBreakAtEnd, () => element.PageBreakAtEnd = Read<bool>(reader) },
					{Property.LayerName, () => element.LayerName = Read<string>(reader) },
					{Property.Style, () => element.Style = ReadUsingSurrogate<Style>(Property.Style.LocalName, reader) },
					{Property.Visibility, () => element.Visibility = ReadUsingSurrogate<Visibility>(Property.Visibility.LocalName, reader) },
					{Property.Action, () => element.Action = ReadUsingSurrogate<Action>(Property.Action.LocalName, reader) },
					{Property.Custom, () => element.Custom = ReadUsingSurrogate<Custom>(Property.Custom.LocalName, reader) },
				});

			// The MaxLevel value is applied only after every child has been read, so it lands on
			// whichever Style ended up on the element.
			if (maxLevel != null)
				element.Style.MaxLevel = maxLevel;
		}

		protected override void WriteElement(XmlWriter writer, TableOfContents element)
		{
			// Children are written in a fixed order, with the Name attribute first and the nested
			// surrogate objects last.
			WriteNode(writer, ElementName, ()=>
			{
				WriteAttributes(writer, element);
				WriteIf(writer, Property.Left, element.Left, IsNotEmpty);
				WriteIf(writer, Property.Top, element.Top, IsNotEmpty);
				WriteIf(writer, Property.Width, element.Width, IsNotEmpty);
				WriteIf(writer, Property.Height, element.Height, IsNotEmpty);
				WriteIf(writer, Property.Bookmark, element.Bookmark, IsNotEmpty);
				WriteIf(writer, Property.ToolTip, element.ToolTip, IsNotEmpty);
				WriteIf(writer, Property.DataElementName, element.DataElementName, IsNotEmpty);
				// Default values are skipped: a ZIndex of 0 or a DataElementOutput of Auto
				// produces no element at all.
				WriteIf(writer, Property.DataElementOutput, element.DataElementOutput, IsNotDefault(DataElementOutput.Auto));
				WriteIf(writer, Property.ZIndex, element.ZIndex, IsNotDefault(0));
				WriteIf(writer, Property.Label, element.Label, IsNotEmpty);
				WriteIf(writer, Property.LinkToChild, element.LinkToChild, IsNotEmpty);
				WriteIf(writer, Property.RepeatWith, element.RepeatWith, IsNotEmpty);
				// Each level goes through WriteLevel, so level Label, LeadingChar and TextIndent
				// are not written as elements of their own.
				WriteCollection(writer, Property.Levels, element.Levels, l => WriteLevel(writer, Property.Level, l));
				WriteIf(writer, Property.FixedHeight, element.FixedHeight, IsNotEmpty);
				WriteIf(writer, Property.OverflowName, element.OverflowName, IsNotEmpty);
				WriteIf(writer, Property.PageBreakAtStart, element.PageBreakAtStart, IsNotDefault(false));
				WriteIf(writer, Property.PageBreakAtEnd, element.PageBreakAtEnd, IsNotDefault(false));
				// A LayerName of "default" is omitted, so reading the file back leaves LayerName
				// at whatever value the object already held.
				WriteIf(writer, Property.LayerName, element.LayerName, IsNotDefault("default"));
				if (element.Style != null)
					WriteUsingSurrogate(element.Style, Property.Style.LocalName, writer);
				if (element.Visibility != null)
					WriteUsingSurrogate(element.Visibility, Property.Visibility.LocalName, writer);
				if (element.Action != null)
					WriteUsingSurrogate(element.Action, Property.Action.LocalName, writer);
				// Custom is written only when it holds inner XML, so an empty Custom leaves no
				// node.
				if (element.Custom != null && element.Custom.InnerXML.Length > 0)
					WriteUsingSurrogate(element.Custom, Property.Custom.LocalName, writer);
			});
		}

		/// <summary>
		/// Builds one TableOfContentsLevel from a Level node, keeping Label, LeadingChar and
		/// TextIndent aside until the level's Style has been read.
		/// </summary>
		private TableOfContentsLevel ReadLevel(ManagedXmlReader reader, XName nodeName)
		{
			ExpressionInfo label = null;
			ExpressionInfo leadingChar = null;
			// The null Length comes from the string conversion; the check below compares against
			// the same converted null to tell whether TextIndent was present.
			Length textIndent = (string)null;

			// A new level is created for each node, so levels never share a Style.
			var level = new TableOfContentsLevel();
			if (reader.HasAttributes)
			{
				level.Name = reader.GetAttribute(LevelProperty.Name.LocalName);
			}
			ReadNode(reader, nodeName, new Dictionary<XName, System.Action>
			{
					{LevelProperty.Label, () => label = (ExpressionInfo)Read<string>(reader)},
					{LevelProperty.LeadingChar, () => leadingChar = (ExpressionInfo)Read<string>(reader)},
					{LevelProperty.DataElementName, () => level.DataElementName = Read<string>(reader)},
					{LevelProperty.TextIndent, () => textIndent = (Length)Read<string>(reader)},
					{LevelProperty.Style, () => level.Style = ReadUsingSurrogate<Style>(LevelProperty.Style.LocalName, reader) }
				});
			// As with MaxLevel, these values are moved into level.Style only after the node is
			// finished, so they survive a Style child that comes after them.
			if (label != null)
				level.Style.LabelExpression = label;
			if (leadingChar != null)
				level.Style.LeadingChar = leadingChar;
			// TextIndent is stored on the style as its string form, for example a Length read from
			// "0.25in" is written back as its ToString text.
			if (textIndent != (string)null)
				level.Style.TextIndent = textIndent.ToString();
			return level;
		}

		/// <summary>
		/// Writes only the level's Name attribute, DataElementName and Style, using the unqualified
		/// "Style" name, which is the same local name LevelProperty.Style uses for reading.
		/// </summary>
		private void WriteLevel(XmlWriter writer, XName nodeName, TableOfContentsLevel level)
		{
			WriteNode(writer, nodeName, () =>
			{
				WriteAttr(writer, LevelProperty.Name, level.Name, IsNotEmpty);
				WriteIf(writer, LevelProperty.DataElementName, level.DataElementName, IsNotEmpty);
				if (level.Style != null)
					WriteUsingSurrogate(level.Style, Property.Style.LocalName, writer);
			});
		}
	}
}
