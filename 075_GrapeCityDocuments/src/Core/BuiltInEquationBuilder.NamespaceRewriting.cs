/*
 * Writes a tree of DocumentNode items into an Open XML package and supplies small helpers used
 * while building it. WriteParts walks the nodes depth-first. Each node reuses the part recorded in
 * its WrittenPart, or looks up an existing part by id when it has no Data, or gets a new part from
 * CreatePartForItem filled with its bytes; its relationships and child nodes are then written into
 * that part. Because WrittenPart is set before recursing, a node met a second time at most gains a
 * relationship from the new container. NamespaceRewritingWriter wraps another XmlWriter and moves
 * one prefix and namespace URI onto another as elements, attributes and namespace declarations
 * pass through it.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Markerb = GrapeCity.Documents.Word.Marker;
using CustomXmlPart = DocumentFormat.OpenXml.Packaging.CustomXmlPart;
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace GrapeCity.Documents.Core
{
	internal partial class BuiltInEquationBuilder
	{
		/// <summary>
		/// Immutable prefix and namespace URI pair. Both values are fixed by the constructor, and
		/// NamespaceRewritingWriter compares them with == against the names it is asked to write.
		/// </summary>
		private class NamespacePair
		{
			private readonly string prefix;

			private readonly string namespaceUri;

			public NamespacePair(string prefix, string namespaceUri)
			{
				this.prefix = prefix;
				this.namespaceUri = namespaceUri;
			}

			public string Prefix => this.prefix;

			public string NamespaceUri => this.namespaceUri;
		}

		/// <summary>
		/// Says which prefix/URI pair to replace (Source) and what to write in its place (Target);
		/// NamespaceRewritingWriter reads both on each call that might match.
		/// </summary>
		private class NamespaceRemapping
		{
			private readonly NamespacePair source;

			private readonly NamespacePair target;

			public NamespaceRemapping(NamespacePair source, NamespacePair target)
			{
				this.source = source;
				this.target = target;
			}

			public NamespacePair Source => this.source;

			public NamespacePair Target => this.target;
		}
		/// <summary>
		/// XmlWriter decorator that passes its calls on to inner, rewriting only names and
		/// attribute text that match mapping.Source. Example with Source (m, A) and Target (x, B):
		/// WriteStartElement("m", "oMath", "A") reaches inner as ("x", "oMath", "B"), and a
		/// declaration WriteStartAttribute("xmlns", "m", ...) followed by WriteString("A") comes
		/// out as xmlns:x with value B. Text sent through WriteChars or WriteRaw is passed on
		/// unchanged.
		/// </summary>
		private class NamespaceRewritingWriter : XmlWriter
		{
			private readonly XmlWriter inner;

			private readonly NamespaceRemapping mapping;

			public NamespaceRewritingWriter(XmlWriter inner, NamespaceRemapping mapping)
			{
				this.inner = inner;
				this.mapping = mapping;
			}

			/// <summary>
			/// Matches on the prefix alone: an element with the source prefix gets both the target
			/// prefix and the target URI, whatever ns was passed; other elements are written as
			/// given.
			/// </summary>
			public override void WriteStartElement(string prefix, string localName, string ns)
			{
				if (prefix == this.mapping.Source.Prefix)
				{
					prefix = this.mapping.Target.Prefix;
					ns = this.mapping.Target.NamespaceUri;
				}
				this.inner.WriteStartElement(prefix, localName, ns);
			}

			/// <summary>
			/// For an xmlns declaration, the local name is the prefix being declared. A
			/// declaration of the source prefix is renamed to the target prefix, and its value is
			/// remapped by WriteString.
			/// </summary>
			public override void WriteStartAttribute(string prefix, string localName, string ns)
			{
				// Namespace declarations arrive with prefix "xmlns". Only their local name, the
				// declared prefix, is renamed, and ns goes to the inner writer as passed, so
				// declarations of other prefixes are untouched.
				if (prefix == "xmlns")
				{
					if (localName == this.mapping.Source.Prefix)
					{
						localName = this.mapping.Target.Prefix;
					}
				}
				else if (prefix == this.mapping.Source.Prefix || prefix == string.Empty)
				{
					// Attributes with the source prefix, and also attributes whose prefix is the
					// empty string, move to the target prefix and URI. A null prefix is not equal
					// to string.Empty, so such an attribute keeps its name unless Source.Prefix is
					// itself null.
					prefix = this.mapping.Target.Prefix;
					ns = this.mapping.Target.NamespaceUri;
				}
				this.inner.WriteStartAttribute(prefix, localName, ns);
			}

			public override void WriteString(string text)
			{
				// Text is replaced only while the inner writer is inside an attribute and only
				// when it equals the whole source URI. This covers the value of a renamed xmlns
				// declaration, and also any other attribute whose full value is that URI; the URI
				// inside element text or a longer value is kept.
				if (this.WriteState == WriteState.Attribute && text == this.mapping.Source.NamespaceUri)
				{
					text = this.mapping.Target.NamespaceUri;
				}
				this.inner.WriteString(text);
			}

			/// <summary>
			/// Reports the inner writer's state, so the check in WriteString sees Attribute exactly
			/// while inner is between WriteStartAttribute and WriteEndAttribute.
			/// </summary>
			public override WriteState WriteState => this.inner.WriteState;

			/// <summary>
			/// From here on each override forwards its arguments to inner unchanged; none of them
			/// read mapping.
			/// </summary>
			public override void Flush()
			{
				this.inner.Flush();
			}

			/// <summary>
			/// Lookups are answered by the inner writer, which has only seen the rewritten prefixes
			/// and declarations.
			/// </summary>
			public override string LookupPrefix(string ns)
			{
				return this.inner.LookupPrefix(ns);
			}

			public override void WriteBase64(byte[] buffer, int index, int count)
			{
				this.inner.WriteBase64(buffer, index, count);
			}

			public override void WriteCData(string text)
			{
				this.inner.WriteCData(text);
			}

			public override void WriteCharEntity(char ch)
			{
				this.inner.WriteCharEntity(ch);
			}

			public override void WriteChars(char[] buffer, int index, int count)
			{
				this.inner.WriteChars(buffer, index, count);
			}

			public override void WriteComment(string text)
			{
				this.inner.WriteComment(text);
			}

			public override void WriteDocType(string name, string pubid, string sysid, string subset)
			{
				this.inner.WriteDocType(name, pubid, sysid, subset);
			}

			public override void WriteEndAttribute()
			{
				this.inner.WriteEndAttribute();
			}

			public override void WriteEndDocument()
			{
				this.inner.WriteEndDocument();
			}

			public override void WriteEndElement()
			{
				this.inner.WriteEndElement();
			}

			public override void WriteEntityRef(string name)
			{
				this.inner.WriteEntityRef(name);
			}

			public override void WriteFullEndElement()
			{
				this.inner.WriteFullEndElement();
			}

			public override void WriteProcessingInstruction(string name, string text)
			{
				this.inner.WriteProcessingInstruction(name, text);
			}

			public override void WriteRaw(char[] buffer, int index, int count)
			{
				this.inner.WriteRaw(buffer, index, count);
			}

			public override void WriteRaw(string data)
			{
				this.inner.WriteRaw(data);
			}

			public override void WriteStartDocument()
			{
				this.inner.WriteStartDocument();
			}

			public override void WriteStartDocument(bool standalone)
			{
				this.inner.WriteStartDocument(standalone);
			}

			public override void WriteSurrogateCharEntity(char lowChar, char highChar)
			{
				this.inner.WriteSurrogateCharEntity(lowChar, highChar);
			}

			public override void WriteWhitespace(string ws)
			{
				this.inner.WriteWhitespace(ws);
			}
		}

		[Serializable]
		private sealed partial class DelegateCache
		{
			/// <summary>
			/// Static delegate slots whose signatures match the instance methods below; Instance
			/// gives those methods a shared receiver, so a delegate over one of them can be built
			/// once and kept in a slot.
			/// </summary>
			public static Func<string, bool> IsNotXmlNamespace;

			public static Func<FormatDefinition, bool> IsNotExcluded;

			public static Func<NumberingDefinitionsPart, bool> AcceptNumberingPart;

			public static Func<KeyValuePair<string, FormatDefinition>, bool> IsNotExcludedEntry;

			public static Func<KeyValuePair<string, FormatDefinition>, string> EntryKey;

			public static Func<KeyValuePair<string, FormatDefinition>, FormatDefinition> EntryValue;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement1;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement2;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement3;

			public static Func<PictureBullet, bool> IsPictureBulletVisible;

			public static Func<TabStop, bool> IsTabStopVisible;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement4;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement5;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement6;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement7;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement8;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement9;

			public static Func<OpenXmlElement, OpenXmlElement> CloneElement10;

			public static Func<string, int> KeyToIndex1;

			public static Func<string, int> KeyToIndex2;

			public static Func<KeyValuePair<string, AdjustValueCollection>, OpenXmlElement> EntryElement1;

			public static Func<KeyValuePair<string, AdjustValueCollection>, OpenXmlElement> EntryElement2;

			public static Action<DocumentNode> ProcessItem1;

			public static Func<DocumentNode, bool> ItemFilter1;

			public static Func<DocumentNode, bool> ItemFilter2;

			public static Func<DocumentNode, bool> ItemFilter3;

			public static Action<DocumentNode> ProcessItem2;

			/// <summary>
			/// Single shared receiver; the methods below read no instance state, so one object
			/// serves every caller.
			/// </summary>
			public static readonly DelegateCache Instance = new DelegateCache();

			internal bool TestNotXmlNamespace(string namespaceUri)
			{
				// Rejects only the namespace reserved for the xml prefix, using an exact,
				// case-sensitive string comparison.
				return namespaceUri != "http://www.w3.org/XML/1998/namespace";
			}

			internal bool TestNotExcluded(FormatDefinition definition)
			{
				// Keeps definitions whose IsExcluded flag is false.
				return !definition.IsExcluded;
			}

			internal bool TestAcceptNumberingPart(NumberingDefinitionsPart part)
			{
				// Accepts every numbering part passed in.
				return true;
			}

			internal bool TestNotExcludedEntry(KeyValuePair<string, FormatDefinition> entry)
			{
				// Same test as TestNotExcluded, applied to the value of a dictionary entry; the
				// key plays no part.
				return !entry.Value.IsExcluded;
			}

			internal string GetEntryKey(KeyValuePair<string, FormatDefinition> entry)
			{
				// Projects an entry to its key; GetEntryValue below projects it to its value, so
				// keyed entries can be split back into keys and definitions.
				return entry.Key;
			}

			internal FormatDefinition GetEntryValue(KeyValuePair<string, FormatDefinition> entry)
			{
				return entry.Value;
			}

			internal OpenXmlElement CloneElement11(OpenXmlElement element)
			{
				// Deep clone: CloneNode(true) copies the element with all its descendants into a
				// new node with no parent, so the copy can be inserted elsewhere while the source
				// stays in its tree. CloneElement12 to CloneElement18 do the same.
				return element.CloneNode(true);
			}

			internal OpenXmlElement CloneElement12(OpenXmlElement element)
			{
				return element.CloneNode(true);
			}

			internal OpenXmlElement CloneElement13(OpenXmlElement element)
			{
				return element.CloneNode(true);
			}

			internal bool TestPictureBulletNotHidden(PictureBullet bullet)
			{
				// Passes bullets whose IsLinked is false.
				return !bullet.IsLinked;
			}

			internal bool TestTabStopNotHidden(TabStop tabStop)
			{
				// Passes tab stops that are not default tab stops.
				return !tabStop.IsDefaultTabStop;
			}

			internal OpenXmlElement CloneElement14(OpenXmlElement element)
			{
				return element.CloneNode(true);
			}

			internal OpenXmlElement CloneElement15(OpenXmlElement element)
			{
				return element.CloneNode(true);
			}

			internal OpenXmlElement CloneElement16(OpenXmlElement element)
			{
				return element.CloneNode(true);
			}

			internal OpenXmlElement CloneElement17(OpenXmlElement element)
			{
				return element.CloneNode(true);
			}

			internal OpenXmlElement CloneElement18(OpenXmlElement element)
			{
				return element.CloneNode(true);
			}
		}

		/// <summary>
		/// Writes each node of nodes as a part under container, then recurses into its children
		/// with that part as their container. The part is chosen in this order: the one already
		/// recorded in WrittenPart, else the part stored under Id in container when the node has no
		/// Data, else a new part filled from Data.
		/// </summary>
		private void WriteParts(IEnumerable<DocumentNode> nodes, OpenXmlPartContainer container)
		{
			foreach (var item in nodes)
			{
				OpenXmlPart openXmlPart = null;
				// Captured before WrittenPart can be set below, so it tells whether an earlier
				// visit, possibly under another parent, already wrote this node's relationships
				// and children.
				bool alreadyWritten = item.WrittenPart != null;
				if (item.WrittenPart != null)
				{
					openXmlPart = (OpenXmlPart)item.WrittenPart;
				}
				else if (item.Data == null)
				{
					// No Data means the part is expected to exist already in container under this
					// relationship id; it is recorded so that later visits reuse it.
					openXmlPart = container.GetPartById(item.Id);
					item.WrittenPart = openXmlPart;
				}
				if (openXmlPart == null)
				{
					// The new part is recorded before its data is fed and before recursing, so a
					// node met again deeper in the tree counts as already written and its subtree
					// is not written twice. Example: a node with Data listed under both the main
					// document and a header is created once; the second visit takes the AddPart
					// branch instead.
					openXmlPart = this.CreatePartForItem(item, container);
					item.WrittenPart = openXmlPart;
					// The MemoryStream wraps Data and is disposed once FeedData has copied its
					// bytes into the part.
					using (MemoryStream stream = new MemoryStream(item.Data))
					{
						openXmlPart.FeedData(stream);
					}
				}
				else if (item.Data != null)
				{
					// Reached for a reused part whose node carries Data: a relationship from this
					// container to the existing part is added under item.Id, and the bytes are not
					// stored again.
					container.AddPart(openXmlPart, item.Id);
				}
				// A node already written had its relationships and children written on its first
				// visit, so the rest of the loop body is skipped.
				if (alreadyWritten)
				{
					continue;
				}
				this.WriteRelationships(item, openXmlPart);
				// Children are written into the part just handled, so their relationship ids
				// belong to that part rather than to the outer container.
				if (item.Children.Count > 0)
				{
					this.WriteParts(item.Children, openXmlPart);
				}
			}
		}

		/// <summary>
		/// Recreates a node's external and hyperlink relationships on container with their stored
		/// ids, so rId references inside the part's XML still point at the same targets. External
		/// relationships are added before hyperlink ones.
		/// </summary>
		private void WriteRelationships(DocumentNode node, OpenXmlPartContainer container)
		{
			foreach (var item in node.ExternalRelationships)
			{
				container.AddExternalRelationship(item.RelationshipType, item.Uri, item.Id);
			}
			foreach (var item2 in node.HyperlinkRelationships)
			{
				container.AddHyperlinkRelationship(item2.Uri, item2.IsExternal, item2.Id);
			}
		}

		/// <summary>
		/// Maps node.PartType to the matching Open XML SDK part class and adds it under node.Id
		/// with node.ContentType. Types are compared with ==, so only an exact type matches, never
		/// a subclass, and the first match in the chain wins.
		/// </summary>
		private OpenXmlPart CreatePartForItem(DocumentNode node, OpenXmlPartContainer container)
		{
			// ExtendedPart is the one case that is given the relationship type, since no typed
			// part class fixes its kind.
			if (node.PartType == typeof(ExtendedPart))
			{
				return container.AddExtendedPart(node.RelationshipType, node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CoreFilePropertiesPart))
			{
				return container.AddNewPart<CoreFilePropertiesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ExtendedFilePropertiesPart))
			{
				return container.AddNewPart<ExtendedFilePropertiesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomFilePropertiesPart))
			{
				return container.AddNewPart<CustomFilePropertiesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ThumbnailPart))
			{
				return container.AddNewPart<ThumbnailPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DigitalSignatureOriginPart))
			{
				return container.AddNewPart<DigitalSignatureOriginPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(XmlSignaturePart))
			{
				return container.AddNewPart<XmlSignaturePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(MainDocumentPart))
			{
				return container.AddNewPart<MainDocumentPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomizationPart))
			{
				return container.AddNewPart<CustomizationPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WordAttachedToolbarsPart))
			{
				return container.AddNewPart<WordAttachedToolbarsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(AlternativeFormatImportPart))
			{
				return container.AddNewPart<AlternativeFormatImportPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WordprocessingCommentsPart))
			{
				return container.AddNewPart<WordprocessingCommentsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DocumentSettingsPart))
			{
				return container.AddNewPart<DocumentSettingsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(EndnotesPart))
			{
				return container.AddNewPart<EndnotesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(FontTablePart))
			{
				return container.AddNewPart<FontTablePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(FooterPart))
			{
				return container.AddNewPart<FooterPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(FootnotesPart))
			{
				return container.AddNewPart<FootnotesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(GlossaryDocumentPart))
			{
				return container.AddNewPart<GlossaryDocumentPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(HeaderPart))
			{
				return container.AddNewPart<HeaderPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(NumberingDefinitionsPart))
			{
				return container.AddNewPart<NumberingDefinitionsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WebSettingsPart))
			{
				return container.AddNewPart<WebSettingsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(MailMergeRecipientDataPart))
			{
				return container.AddNewPart<MailMergeRecipientDataPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ChartPart))
			{
				return container.AddNewPart<ChartPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ChartDrawingPart))
			{
				return container.AddNewPart<ChartDrawingPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DiagramColorsPart))
			{
				return container.AddNewPart<DiagramColorsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DiagramDataPart))
			{
				return container.AddNewPart<DiagramDataPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DiagramLayoutDefinitionPart))
			{
				return container.AddNewPart<DiagramLayoutDefinitionPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DiagramStylePart))
			{
				return container.AddNewPart<DiagramStylePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ThemePart))
			{
				return container.AddNewPart<ThemePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ThemeOverridePart))
			{
				return container.AddNewPart<ThemeOverridePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(TableStylesPart))
			{
				return container.AddNewPart<TableStylesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomXmlPart))
			{
				return container.AddNewPart<CustomXmlPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomXmlPropertiesPart))
			{
				return container.AddNewPart<CustomXmlPropertiesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(EmbeddedControlPersistencePart))
			{
				return container.AddNewPart<EmbeddedControlPersistencePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(EmbeddedObjectPart))
			{
				return container.AddNewPart<EmbeddedObjectPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(EmbeddedPackagePart))
			{
				return container.AddNewPart<EmbeddedPackagePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(FontPart))
			{
				return container.AddNewPart<FontPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WordprocessingPrinterSettingsPart))
			{
				return container.AddNewPart<WordprocessingPrinterSettingsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ImagePart))
			{
				return container.AddNewPart<ImagePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(VmlDrawingPart))
			{
				return container.AddNewPart<VmlDrawingPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(EmbeddedControlPersistenceBinaryDataPart))
			{
				return container.AddNewPart<EmbeddedControlPersistenceBinaryDataPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(VbaProjectPart))
			{
				return container.AddNewPart<VbaProjectPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(VbaDataPart))
			{
				return container.AddNewPart<VbaDataPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(MacroSheetPart))
			{
				return container.AddNewPart<MacroSheetPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(InternationalMacroSheetPart))
			{
				return container.AddNewPart<InternationalMacroSheetPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DiagramPersistLayoutPart))
			{
				return container.AddNewPart<DiagramPersistLayoutPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(RibbonAndBackstageCustomizationsPart))
			{
				return container.AddNewPart<RibbonAndBackstageCustomizationsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ControlPropertiesPart))
			{
				return container.AddNewPart<ControlPropertiesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomDataPropertiesPart))
			{
				return container.AddNewPart<CustomDataPropertiesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomDataPart))
			{
				return container.AddNewPart<CustomDataPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(SlicerCachePart))
			{
				return container.AddNewPart<SlicerCachePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(SlicersPart))
			{
				return container.AddNewPart<SlicersPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WebExtensionPart))
			{
				return container.AddNewPart<WebExtensionPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WebExTaskpanesPart))
			{
				return container.AddNewPart<WebExTaskpanesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WordprocessingCommentsExPart))
			{
				return container.AddNewPart<WordprocessingCommentsExPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ChartStylePart))
			{
				return container.AddNewPart<ChartStylePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(ChartColorStylePart))
			{
				return container.AddNewPart<ChartColorStylePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(TimeLinePart))
			{
				return container.AddNewPart<TimeLinePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(TimeLineCachePart))
			{
				return container.AddNewPart<TimeLineCachePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WordprocessingPeoplePart))
			{
				return container.AddNewPart<WordprocessingPeoplePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomUIPart))
			{
				return container.AddNewPart<CustomUIPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(StylesPart))
			{
				return container.AddNewPart<StylesPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(MailMergeRecipientDataPart))
			{
				return container.AddNewPart<MailMergeRecipientDataPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(SlidePart))
			{
				return container.AddNewPart<SlidePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(LegacyDiagramTextPart))
			{
				return container.AddNewPart<LegacyDiagramTextPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(NotesSlidePart))
			{
				return container.AddNewPart<NotesSlidePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(NotesMasterPart))
			{
				return container.AddNewPart<NotesMasterPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(UserDefinedTagsPart))
			{
				return container.AddNewPart<UserDefinedTagsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(SlideLayoutPart))
			{
				return container.AddNewPart<SlideLayoutPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(SlideMasterPart))
			{
				return container.AddNewPart<SlideMasterPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(SlideSyncDataPart))
			{
				return container.AddNewPart<SlideSyncDataPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WorksheetPart))
			{
				return container.AddNewPart<WorksheetPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(DrawingsPart))
			{
				return container.AddNewPart<DrawingsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(PivotTablePart))
			{
				return container.AddNewPart<PivotTablePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(PivotTableCacheDefinitionPart))
			{
				return container.AddNewPart<PivotTableCacheDefinitionPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(PivotTableCacheRecordsPart))
			{
				return container.AddNewPart<PivotTableCacheRecordsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(SingleCellTablePart))
			{
				return container.AddNewPart<SingleCellTablePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(TableDefinitionPart))
			{
				return container.AddNewPart<TableDefinitionPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(QueryTablePart))
			{
				return container.AddNewPart<QueryTablePart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(CustomPropertyPart))
			{
				return container.AddNewPart<CustomPropertyPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WorksheetSortMapPart))
			{
				return container.AddNewPart<WorksheetSortMapPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(StyleDefinitionsPart))
			{
				return container.AddNewPart<StyleDefinitionsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(StylesWithEffectsPart))
			{
				return container.AddNewPart<StylesWithEffectsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(QuickAccessToolbarCustomizationsPart))
			{
				return container.AddNewPart<QuickAccessToolbarCustomizationsPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(RibbonExtensibilityPart))
			{
				return container.AddNewPart<RibbonExtensibilityPart>(node.ContentType, node.Id);
			}
			if (node.PartType == typeof(WordprocessingCommentsIdsPart))
			{
				return container.AddNewPart<WordprocessingCommentsIdsPart>(node.ContentType, node.Id);
			}
			// Any PartType not listed above ends here, before anything is added to container.
			throw new ArgumentOutOfRangeException("node.Type");
		}

		/// <summary>
		/// Five prefixes in one static array, shared by every builder instance.
		/// </summary>
		private static string[] IgnorableNamespacePrefixes = new string[5]
		{
			"wp14",
			"wps",
			"wpg",
			"wpc",
			"wpi"
		};

		/// <summary>
		/// Starting at marker itself, follows Next past End markers and past markers with no
		/// Content. It returns the first non-End marker that has Content, or null when the chain
		/// runs out or marker is null. Example: Start with no content, then End, then Start with
		/// content returns the third marker; an End marker is skipped even if it carries Content.
		/// </summary>
		internal static Markerb FindContentMarker(Markerb marker)
		{
			while (marker != null)
			{
				if (marker.Type == MarkerType.End)
				{
					marker = marker.Next;
				}
				else
				{
					if (marker.Content != null)
					{
						break;
					}
					marker = marker.Next;
				}
			}
			return marker;
		}

		private bool HasXmlContent(GrapeCity.Documents.Word.CustomXmlPart part)
		{
			// Built-in parts count as empty before any other check is made, even when they hold
			// ink.
			if (part.BuiltIn)
			{
				return false;
			}
			// Ink content counts as content without looking at the XML; any other part needs a
			// root element and non-empty OuterXml.
			if (!this.IsInkContent(part))
			{
				if (part.XmlDocument.DocumentElement != null)
				{
					return !string.IsNullOrEmpty(part.XmlDocument.OuterXml);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// T is inferred from the element argument; the result is a new T produced by
		/// CopyElement&lt;T&gt; from unknown.
		/// </summary>
		private T ConvertUnknownElement<T>(T element, OpenXmlUnknownElement unknown) where T : OpenXmlElement, new()
		{
			return this.CopyElement<T>(unknown);
		}
	}
}
