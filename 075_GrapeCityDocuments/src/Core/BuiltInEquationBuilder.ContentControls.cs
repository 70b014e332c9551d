/*
 * Converts Word content controls between Open XML sdt elements and the library's ContentControl
 * model, in both directions. On import, ImportContentControl creates and inserts a control, and
 * ImportSdtChild then routes each child element by its local name. Content goes into
 * control.Content, sdtPr into the control's own settings, and sdtEndPr into its end mark. On
 * export, CreateSdtElement and CreateSdtContent choose element classes from the control's level.
 * BuildSdtProperties writes settings back, in the form the import readers accept. The shared
 * fields currentSection and CurrentParagraph decide where top-level controls go and when section
 * properties are attached.
 */
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	internal partial class BuiltInEquationBuilder
	{
		/// <summary>
		/// Creates a CommentInfo bound to body and inserts it under parent. The location is passed
		/// through unchanged, so a null value leaves placement to Insert; the new object is
		/// returned for the caller to fill.
		/// </summary>
		private GrapeCity.Documents.Word.CommentInfo CreateComment(DocumentFormat.OpenXml.Wordprocessing.AnnotationReferenceMark mark, GrapeCity.Documents.Word.ContentObject parent, GrapeCity.Documents.Word.Body body, System.Nullable<GrapeCity.Documents.Word.InsertLocation> location = default)
		{
			GrapeCity.Documents.Word.CommentInfo comment = new GrapeCity.Documents.Word.CommentInfo(body);
			comment.Insert(parent, location);
			return comment;
		}
		/// <summary>
		/// Appends a new, empty annotation reference mark as the last child of parent and returns
		/// that same element, as AppendChild hands it back.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.AnnotationReferenceMark AppendAnnotationReference(DocumentFormat.OpenXml.OpenXmlElement parent, GrapeCity.Documents.Word.CommentInfo comment)
		{
			return parent.AppendChild<DocumentFormat.OpenXml.Wordprocessing.AnnotationReferenceMark>(new DocumentFormat.OpenXml.Wordprocessing.AnnotationReferenceMark());
		}
		/// <summary>
		/// Follows the same pattern as CreateComment: a model page-break object is bound to body,
		/// inserted under parent at location, and returned.
		/// </summary>
		private GrapeCity.Documents.Word.LastRenderedPageBreak CreateRenderedPageBreak(DocumentFormat.OpenXml.Wordprocessing.LastRenderedPageBreak pageBreak, GrapeCity.Documents.Word.ContentObject parent, GrapeCity.Documents.Word.Body body, System.Nullable<GrapeCity.Documents.Word.InsertLocation> location = default)
		{
			GrapeCity.Documents.Word.LastRenderedPageBreak renderedBreak = new GrapeCity.Documents.Word.LastRenderedPageBreak(body);
			renderedBreak.Insert(parent, location);
			return renderedBreak;
		}
		/// <summary>
		/// Closes the section that the open paragraph belongs to. When a paragraph is open, the
		/// current section's properties are attached to it, currentSection moves to the section
		/// after the break, and CurrentParagraph is cleared so later content starts a new
		/// paragraph.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.SectionProperties TakePendingSectionProperties(GrapeCity.Documents.Word.SectionBreak sectionBreak)
		{
			// With no open paragraph there is nothing to carry the section properties, so
			// currentSection is also left unchanged and null is returned.
			if (CurrentParagraph == null)
			{
				return null;
			}
			// Must run before currentSection is reassigned on the next line, because it takes the
			// section that is ending, not the one that follows the break.
			DocumentFormat.OpenXml.Wordprocessing.SectionProperties properties = AttachSectionProperties(CurrentParagraph, currentSection);
			currentSection = sectionBreak.NextSection;
			CurrentParagraph = null;
			return properties;
		}
		/// <summary>
		/// Builds one model object from an sdt element and returns it. Ruby run sdts become unknown
		/// content; every other sdt becomes a ContentControl whose children are read after it has
		/// been inserted.
		/// </summary>
		private GrapeCity.Documents.Word.ContentObject ImportContentControl(DocumentFormat.OpenXml.Wordprocessing.SdtElement element, GrapeCity.Documents.Word.ContentObject parent, GrapeCity.Documents.Word.Body body, System.Nullable<GrapeCity.Documents.Word.InsertLocation> location = default)
		{
			// An exact type comparison, so only SdtRunRuby itself takes this branch, not a class
			// derived from it.
			if (element.GetType() == typeof(DocumentFormat.OpenXml.Wordprocessing.SdtRunRuby))
			{
				return this.CreateUnknownContent(element as DocumentFormat.OpenXml.Wordprocessing.SdtRunRuby, parent, body, true, default(System.Nullable<GrapeCity.Documents.Word.InsertLocation>), ContentKind.a);
			}
			GrapeCity.Documents.Word.ContentControl control = new GrapeCity.Documents.Word.ContentControl(body);
			// Updates stay suspended from before insertion until every child has been imported.
			// Only after the loop is the flag cleared and AutoUpdateActive switched on.
			control.UpdatesSuspended = true;
			// A null parent means the control sits at the top level, so it is placed in
			// currentSection, which TakePendingSectionProperties advances as section breaks are
			// reached.
			if (parent != null)
			{
				control.Insert(parent, location);
			}
			else
			{
				control.Insert(this.currentSection, location);
			}
			// Children are dispatched in document order, so properties and content are applied in
			// whatever order they appear inside the sdt.
			foreach (DocumentFormat.OpenXml.OpenXmlElement child in element.Elements())
			{
				this.ImportSdtChild(child, control, body);
			}
			control.UpdatesSuspended = false;
			control.AutoUpdateActive = true;
			return control;
		}
		/// <summary>
		/// Writes a ContentControl out as an sdt element under parent. The level picks the class:
		/// Inline gives SdtRun, Cell gives SdtCell, Row gives SdtRow, and any other level gives
		/// SdtBlock. Properties, optional end-character properties and the converted children are
		/// then added, and the sdt is returned.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.SdtElement CreateSdtElement(DocumentFormat.OpenXml.OpenXmlElement parent, GrapeCity.Documents.Word.ContentControl control)
		{
			DocumentFormat.OpenXml.Wordprocessing.SdtElement sdt = null;
			GrapeCity.Documents.Word.ContentControlLevel level = control.Level;
			switch (level)
			{
			case GrapeCity.Documents.Word.ContentControlLevel.Inline:
				sdt = new DocumentFormat.OpenXml.Wordprocessing.SdtRun();
				break;
			case GrapeCity.Documents.Word.ContentControlLevel.Cell:
				sdt = new DocumentFormat.OpenXml.Wordprocessing.SdtCell();
				break;
			case GrapeCity.Documents.Word.ContentControlLevel.Row:
				sdt = new DocumentFormat.OpenXml.Wordprocessing.SdtRow();
				break;
			default:
				sdt = new DocumentFormat.OpenXml.Wordprocessing.SdtBlock();
				break;
			}
			// The sdt is appended to parent before it is filled, so the children converted below
			// are added to an element that is already in the tree.
			parent.Append(new DocumentFormat.OpenXml.OpenXmlElement[]
			{
				sdt
			});
			// sdtPr is always written. sdtEndPr is written only when the end mark carries
			// formatting, which ImportSdtEndProperties reads back into control.EndMark.
			sdt.SdtProperties = this.BuildSdtProperties(control);
			if (control.HasEndMarkFormatting)
			{
				sdt.SdtEndCharProperties = this.BuildSdtEndCharProperties(control.EndMark);
			}
			// Each child object is converted by ConvertContent with the sdt as the target element,
			// in the order held by Children.
			foreach (GrapeCity.Documents.Word.ContentObject child in control.Children)
			{
				this.ConvertContent(sdt, child);
			}
			return sdt;
		}
		/// <summary>
		/// Routes one direct child of an sdt by its local name. Any name other than the three
		/// handled here is converted as ordinary content under the control itself, at the default
		/// location.
		/// </summary>
		private void ImportSdtChild(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.ContentControl control, GrapeCity.Documents.Word.Body body)
		{
			switch (element.LocalName)
			{
			case "sdtContent":
				this.ImportSdtContent(element, control, body);
				break;
			case "sdtPr":
				// The as cast yields null when the element is not of the typed class, and
				// ImportSdtProperties then returns at once without touching the control.
				this.ImportSdtProperties(element as DocumentFormat.OpenXml.Wordprocessing.SdtProperties, control);
				break;
			case "sdtEndPr":
				// Handled the same way: a failed cast gives null, which ImportSdtEndProperties
				// ignores.
				this.ImportSdtEndProperties(element as DocumentFormat.OpenXml.Wordprocessing.SdtEndCharProperties, control);
				break;
			default:
				this.ConvertElement(element, control, body, default(System.Nullable<GrapeCity.Documents.Word.InsertLocation>));
				break;
			}
		}
		/// <summary>
		/// Content children are converted into control.Content rather than into the control, so
		/// they become children of the ControlContent object that CreateSdtContent later writes
		/// back out.
		/// </summary>
		private void ImportSdtContent(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.ContentControl control, GrapeCity.Documents.Word.Body body)
		{
			GrapeCity.Documents.Word.ControlContent content = control.Content;
			foreach (DocumentFormat.OpenXml.OpenXmlElement child in element.Elements())
			{
				this.ConvertElement(child, content, body, default(System.Nullable<GrapeCity.Documents.Word.InsertLocation>));
			}
		}
		/// <summary>
		/// Export counterpart of ImportSdtContent. It uses the same level mapping as
		/// CreateSdtElement, so an Inline control gets SdtContentRun inside its SdtRun and a Row
		/// control gets SdtContentRow. The content element is appended to parent before the
		/// children are converted into it.
		/// </summary>
		private DocumentFormat.OpenXml.OpenXmlElement CreateSdtContent(DocumentFormat.OpenXml.OpenXmlElement parent, GrapeCity.Documents.Word.ControlContent content)
		{
			DocumentFormat.OpenXml.OpenXmlElement sdtContent = null;
			GrapeCity.Documents.Word.ContentControlLevel level = content.Control.Level;
			switch (level)
			{
			case GrapeCity.Documents.Word.ContentControlLevel.Inline:
				sdtContent = new DocumentFormat.OpenXml.Wordprocessing.SdtContentRun();
				break;
			case GrapeCity.Documents.Word.ContentControlLevel.Cell:
				sdtContent = new DocumentFormat.OpenXml.Wordprocessing.SdtContentCell();
				break;
			case GrapeCity.Documents.Word.ContentControlLevel.Row:
				sdtContent = new DocumentFormat.OpenXml.Wordprocessing.SdtContentRow();
				break;
			default:
				sdtContent = new DocumentFormat.OpenXml.Wordprocessing.SdtContentBlock();
				break;
			}
			parent.AppendChild<DocumentFormat.OpenXml.OpenXmlElement>(sdtContent);
			foreach (GrapeCity.Documents.Word.ContentObject child in content.Children)
			{
				this.ConvertContent(sdtContent, child);
			}
			return sdtContent;
		}
		/// <summary>
		/// Reads each sdtPr child into the control; names with no case below are skipped. Several
		/// cases assign ControlType, and each assignment overwrites the last, so if two type
		/// elements appear, the later one wins.
		/// </summary>
		private void ImportSdtProperties(DocumentFormat.OpenXml.Wordprocessing.SdtProperties properties, GrapeCity.Documents.Word.ContentControl control)
		{
			if (properties == null)
			{
				return;
			}
			foreach (DocumentFormat.OpenXml.OpenXmlElement element in properties.Elements())
			{
				switch (element.LocalName)
				{
				// Run formatting for the control as a whole; end-mark formatting is read
				// separately, from sdtEndPr.
				case "rPr":
					this.ReadRunProperties(element as DocumentFormat.OpenXml.Wordprocessing.RunProperties, control);
					break;
				case "richText":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.RichText;
					break;
				case "picture":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.Picture;
					break;
				case "group":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.Group;
					break;
				case "equation":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.Equation;
					break;
				case "bibliography":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.Bibliography;
					break;
				case "citation":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.Citation;
					break;
				case "repeatingSectionItem":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.RepeatingSectionItem;
					break;
				case "entityPicker":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.ExternalContentEntityPicker;
					break;
				// The text, comboBox and dropDownList helpers set ControlType before checking for
				// null, so the type is recorded even when the cast fails.
				case "text":
					this.ImportTextControl(element as DocumentFormat.OpenXml.Wordprocessing.SdtContentText, control);
					break;
				case "comboBox":
					this.ImportComboBox(element as DocumentFormat.OpenXml.Wordprocessing.SdtContentComboBox, control);
					break;
				case "dropDownList":
					this.ImportDropDownList(element as DocumentFormat.OpenXml.Wordprocessing.SdtContentDropDownList, control);
					break;
				case "date":
					this.ReadDate(element as DocumentFormat.OpenXml.Wordprocessing.SdtContentDate, control);
					break;
				case "checkbox":
					this.ReadCheckBox(element as DocumentFormat.OpenXml.Office2010.Word.SdtContentCheckBox, control);
					break;
				case "repeatingSection":
					this.ReadRepeatingSection(element as DocumentFormat.OpenXml.Office2013.Word.SdtRepeatedSection, control);
					break;
				// docPartList and docPartObj are read by the same ReadDocPart call and differ only
				// in the ControlType they set. BuildSdtProperties writes both through
				// CreateDocPart.
				case "docPartList":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.BuildingBlockGallery;
					this.ReadDocPart(element as DocumentFormat.OpenXml.Wordprocessing.SdtDocPartType, control);
					break;
				case "docPartObj":
					control.ControlType = GrapeCity.Documents.Word.ContentControlType.BuildingBlock;
					this.ReadDocPart(element as DocumentFormat.OpenXml.Wordprocessing.SdtDocPartType, control);
					break;
				case "appearance":
					{
						// When val is missing, Appearance keeps its current value. Otherwise the
						// Open XML enum is cast numerically, and BuildSdtProperties casts it back
						// the same way, so the two enums' numeric values must match.
						DocumentFormat.OpenXml.Office2013.Word.Appearance appearance = element as DocumentFormat.OpenXml.Office2013.Word.Appearance;
						if (appearance.Val == null)
						{
							break;
						}
						control.Appearance = (GrapeCity.Documents.Word.ContentControlAppearance)(appearance.Val.Value);
					}
					break;
				case "color":
					this.ApplyWord2013Color(element as DocumentFormat.OpenXml.Office2013.Word.Color, control.Color);
					break;
				case "alias":
					{
						DocumentFormat.OpenXml.Wordprocessing.SdtAlias alias = element as DocumentFormat.OpenXml.Wordprocessing.SdtAlias;
						// A missing val sets Title to null rather than keeping an earlier value;
						// tag below behaves the same.
						control.Title = alias.Val?.Value;
					}
					break;
				case "tag":
					{
						DocumentFormat.OpenXml.Wordprocessing.Tag tag = element as DocumentFormat.OpenXml.Wordprocessing.Tag;
						control.Tag = tag.Val?.Value;
					}
					break;
				case "id":
					{
						DocumentFormat.OpenXml.Wordprocessing.SdtId id = element as DocumentFormat.OpenXml.Wordprocessing.SdtId;
						// Id changes only when val is present, so an id element with no value
						// leaves the previous Id in place.
						if (id.Val != null)
						{
							control.Id = id.Val.Value;
						}
					}
					break;
				case "lock":
					this.ReadLock(element as DocumentFormat.OpenXml.Wordprocessing.Lock, control);
					break;
				case "dataBinding":
					this.ReadDataBinding(element, control);
					break;
				case "temporary":
					{
						DocumentFormat.OpenXml.Wordprocessing.TemporarySdt temporary = element as DocumentFormat.OpenXml.Wordprocessing.TemporarySdt;
						// An element with no val counts as true. The exporter relies on this,
						// because it writes the element without a val.
						control.Temporary = ((temporary.Val != null) ? temporary.Val.Value : true);
					}
					break;
				case "placeholder":
					{
						DocumentFormat.OpenXml.Wordprocessing.SdtPlaceholder placeholder = element as DocumentFormat.OpenXml.Wordprocessing.SdtPlaceholder;
						// The name comes from the nested docPart reference, and it is null when
						// either that reference or its val is missing.
						control.PlaceholderName = placeholder.DocPartReference?.Val?.Value;
					}
					break;
				case "showingPlcHdr":
					{
						DocumentFormat.OpenXml.Wordprocessing.ShowingPlaceholder showing = element as DocumentFormat.OpenXml.Wordprocessing.ShowingPlaceholder;
						// As with temporary, presence without a val means true.
						control.ShowingPlaceholderText = ((showing.Val != null) ? showing.Val.Value : true);
					}
					break;
				case "webExtensionCreated":
					{
						DocumentFormat.OpenXml.Office2013.Word.WebExtensionCreated created = element as DocumentFormat.OpenXml.Office2013.Word.WebExtensionCreated;
						// A missing val or a true val marks the control Created; an explicit false
						// leaves the relationship unchanged.
						if (created.Val == null || created.Val.Value)
						{
							control.WebExtensionRelationship = GrapeCity.Documents.Word.WebExtensionRelationship.Created;
						}
					}
					break;
				case "webExtensionLinked":
					{
						DocumentFormat.OpenXml.Office2013.Word.WebExtensionLinked linked = element as DocumentFormat.OpenXml.Office2013.Word.WebExtensionLinked;
						// Linked is applied only while the relationship is still None, and Created
						// is set unconditionally above. So Created wins whether the created or the
						// linked element comes first.
						if (control.WebExtensionRelationship == GrapeCity.Documents.Word.WebExtensionRelationship.None)
						{
							if (linked.Val == null || linked.Val.Value)
							{
								control.WebExtensionRelationship = GrapeCity.Documents.Word.WebExtensionRelationship.Linked;
							}
						}
					}
					break;
				}
			}
		}
		/// <summary>
		/// Builds sdtPr from the control. Run properties are always added first. Every other child
		/// is added only when it differs from its default, and the type-specific element comes
		/// last.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.SdtProperties BuildSdtProperties(GrapeCity.Documents.Word.ContentControl control)
		{
			DocumentFormat.OpenXml.Wordprocessing.SdtProperties properties = new DocumentFormat.OpenXml.Wordprocessing.SdtProperties();
			properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.RunProperties>(this.BuildRunProperties(control));
			if (!string.IsNullOrWhiteSpace(control.Title))
			{
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtAlias>(new DocumentFormat.OpenXml.Wordprocessing.SdtAlias
				{
					Val = control.Title
				});
			}
			if (!string.IsNullOrWhiteSpace(control.Tag))
			{
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.Tag>(new DocumentFormat.OpenXml.Wordprocessing.Tag
				{
					Val = control.Tag
				});
			}
			// An Id of 0 is treated as unset, so such a control is written without an id element
			// and reads back with its Id untouched.
			if (control.Id != 0)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtId>(new DocumentFormat.OpenXml.Wordprocessing.SdtId
				{
					Val = control.Id
				});
			}
			// One lock element covers both flags; CreateLock decides how they are encoded.
			if (control.LockControl || control.LockContents)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.Lock>(this.CreateLock(control));
			}
			if (!string.IsNullOrWhiteSpace(control.PlaceholderName))
			{
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtPlaceholder>(new DocumentFormat.OpenXml.Wordprocessing.SdtPlaceholder
				{
					DocPartReference = new DocumentFormat.OpenXml.Wordprocessing.DocPartReference
					{
						Val = control.PlaceholderName
					}
				});
			}
			// Both flags below are written as bare elements with no val, which the importer reads
			// as true; a false flag is simply omitted.
			if (control.Temporary)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.TemporarySdt>(new DocumentFormat.OpenXml.Wordprocessing.TemporarySdt());
			}
			if (control.ShowingPlaceholderText)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.ShowingPlaceholder>(new DocumentFormat.OpenXml.Wordprocessing.ShowingPlaceholder());
			}
			if (control.HasXmlPath)
			{
				properties.AppendChild<DocumentFormat.OpenXml.OpenXmlElement>(this.CreateDataBinding(control.XmlMapping));
			}
			if (control.HasColorFormatting)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Office2013.Word.Color>(this.BuildColorElement<DocumentFormat.OpenXml.Office2013.Word.Color>(control.Color, false));
			}
			// BoundingBox is left out as the default. Any other value is cast to SdtAppearance by
			// number, mirroring the cast made on import.
			if (control.Appearance != ContentControlAppearance.BoundingBox)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Office2013.Word.Appearance>(new DocumentFormat.OpenXml.Office2013.Word.Appearance
				{
					Val = (DocumentFormat.OpenXml.Office2013.Word.SdtAppearance)(control.Appearance)
				});
			}
			// Created is checked first, and a relationship of None writes neither element.
			if (control.WebExtensionRelationship == GrapeCity.Documents.Word.WebExtensionRelationship.Created)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Office2013.Word.WebExtensionCreated>(new DocumentFormat.OpenXml.Office2013.Word.WebExtensionCreated());
			}
			else if (control.WebExtensionRelationship == GrapeCity.Documents.Word.WebExtensionRelationship.Linked)
			{
				properties.AppendChild<DocumentFormat.OpenXml.Office2013.Word.WebExtensionLinked>(new DocumentFormat.OpenXml.Office2013.Word.WebExtensionLinked());
			}
			// The type-specific element. RichText has no case here, so it, like any unlisted type,
			// adds no type element.
			GrapeCity.Documents.Word.ContentControlType controlType = control.ControlType;
			switch (controlType)
			{
			case GrapeCity.Documents.Word.ContentControlType.Text:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentText>(this.BuildTextContent(control));
				break;
			case GrapeCity.Documents.Word.ContentControlType.Picture:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentPicture>(new DocumentFormat.OpenXml.Wordprocessing.SdtContentPicture());
				break;
			case GrapeCity.Documents.Word.ContentControlType.ComboBox:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentComboBox>(this.BuildComboBoxContent(control));
				break;
			case GrapeCity.Documents.Word.ContentControlType.DropdownList:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentDropDownList>(this.BuildDropDownListContent(control));
				break;
			case GrapeCity.Documents.Word.ContentControlType.BuildingBlock:
			case GrapeCity.Documents.Word.ContentControlType.BuildingBlockGallery:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtDocPartType>(this.CreateDocPart(control));
				break;
			case GrapeCity.Documents.Word.ContentControlType.Date:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentDate>(this.CreateDate(control));
				break;
			case GrapeCity.Documents.Word.ContentControlType.Group:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentGroup>(new DocumentFormat.OpenXml.Wordprocessing.SdtContentGroup());
				break;
			case GrapeCity.Documents.Word.ContentControlType.CheckBox:
				properties.AppendChild<DocumentFormat.OpenXml.Office2010.Word.SdtContentCheckBox>(this.CreateCheckBox(control));
				break;
			case GrapeCity.Documents.Word.ContentControlType.Equation:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentEquation>(new DocumentFormat.OpenXml.Wordprocessing.SdtContentEquation());
				break;
			case GrapeCity.Documents.Word.ContentControlType.Bibliography:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentBibliography>(new DocumentFormat.OpenXml.Wordprocessing.SdtContentBibliography());
				break;
			case GrapeCity.Documents.Word.ContentControlType.Citation:
				properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.SdtContentCitation>(new DocumentFormat.OpenXml.Wordprocessing.SdtContentCitation());
				break;
			case GrapeCity.Documents.Word.ContentControlType.RepeatingSection:
				properties.AppendChild<DocumentFormat.OpenXml.Office2013.Word.SdtRepeatedSection>(this.CreateRepeatingSection(control));
				break;
			case GrapeCity.Documents.Word.ContentControlType.RepeatingSectionItem:
				properties.AppendChild<DocumentFormat.OpenXml.Office2013.Word.SdtRepeatedSectionItem>(new DocumentFormat.OpenXml.Office2013.Word.SdtRepeatedSectionItem());
				break;
			case GrapeCity.Documents.Word.ContentControlType.ExternalContentEntityPicker:
				properties.AppendChild<DocumentFormat.OpenXml.Office2010.Word.EntityPickerEmpty>(new DocumentFormat.OpenXml.Office2010.Word.EntityPickerEmpty());
				break;
			}
			return properties;
		}
		/// <summary>
		/// Only rPr children of sdtEndPr are read, and they go into the control's EndMark rather
		/// than the control; other children are ignored.
		/// </summary>
		private void ImportSdtEndProperties(DocumentFormat.OpenXml.Wordprocessing.SdtEndCharProperties properties, GrapeCity.Documents.Word.ContentControl control)
		{
			if (properties == null)
			{
				return;
			}
			GrapeCity.Documents.Word.ContentControlEndMark endMark = control.EndMark;
			foreach (DocumentFormat.OpenXml.OpenXmlElement element in properties.Elements())
			{
				if (element.LocalName == "rPr")
				{
					this.ReadRunProperties(element as DocumentFormat.OpenXml.Wordprocessing.RunProperties, endMark);
				}
			}
		}
		/// <summary>
		/// Writes an sdtEndPr holding only an rPr built from the end mark. CreateSdtElement calls
		/// this only when HasEndMarkFormatting is true.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.SdtEndCharProperties BuildSdtEndCharProperties(GrapeCity.Documents.Word.ContentControlEndMark endMark)
		{
			DocumentFormat.OpenXml.Wordprocessing.SdtEndCharProperties properties = new DocumentFormat.OpenXml.Wordprocessing.SdtEndCharProperties();
			properties.AppendChild<DocumentFormat.OpenXml.Wordprocessing.RunProperties>(this.BuildRunProperties(endMark));
			return properties;
		}
		private void ImportTextControl(DocumentFormat.OpenXml.Wordprocessing.SdtContentText text, GrapeCity.Documents.Word.ContentControl control)
		{
			// Set before the null check, so the control is marked as Text even when the cast in
			// ImportSdtProperties gave null.
			control.ControlType = GrapeCity.Documents.Word.ContentControlType.Text;
			if (text == null)
			{
				return;
			}
			// MultiLine is copied only when the attribute is present; otherwise the control keeps
			// its current setting.
			if (text.MultiLine != null)
			{
				control.MultiLine = text.MultiLine.Value;
			}
		}
		private DocumentFormat.OpenXml.Wordprocessing.SdtContentText BuildTextContent(GrapeCity.Documents.Word.ContentControl control)
		{
			DocumentFormat.OpenXml.Wordprocessing.SdtContentText text = new DocumentFormat.OpenXml.Wordprocessing.SdtContentText();
			// multiLine is written only when true, so false and unset export identically, and both
			// read back as the control's existing value.
			if (control.MultiLine)
			{
				text.MultiLine = true;
			}
			return text;
		}
		/// <summary>
		/// Records the combo-box type first, then the last chosen value (null when absent), then
		/// appends the listed items.
		/// </summary>
		private void ImportComboBox(DocumentFormat.OpenXml.Wordprocessing.SdtContentComboBox comboBox, GrapeCity.Documents.Word.ContentControl control)
		{
			control.ControlType = GrapeCity.Documents.Word.ContentControlType.ComboBox;
			if (comboBox == null)
			{
				return;
			}
			// SelectedValue is assigned before the items are added, and it is not checked against
			// them.
			control.DropDownItems.SelectedValue = comboBox.LastValue?.Value;
			this.ImportListItems(comboBox, control);
		}
		/// <summary>
		/// lastValue and list items are written only when HasDropDownItems is true, and a blank
		/// selected value is left out. For example, with items present and SelectedValue "B", the
		/// result is lastValue "B" plus one listItem per item.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.SdtContentComboBox BuildComboBoxContent(GrapeCity.Documents.Word.ContentControl control)
		{
			DocumentFormat.OpenXml.Wordprocessing.SdtContentComboBox comboBox = new DocumentFormat.OpenXml.Wordprocessing.SdtContentComboBox();
			if (control.HasDropDownItems)
			{
				if (!string.IsNullOrWhiteSpace(control.DropDownItems.SelectedValue))
				{
					comboBox.LastValue = control.DropDownItems.SelectedValue;
				}
				foreach (GrapeCity.Documents.Word.DropDownItem item in control.DropDownItems)
				{
					comboBox.AppendChild<DocumentFormat.OpenXml.Wordprocessing.ListItem>(this.BuildListItem(item));
				}
			}
			return comboBox;
		}
		/// <summary>
		/// Mirrors ImportComboBox for a drop-down list, differing only in the ControlType it
		/// records and the source element class.
		/// </summary>
		private void ImportDropDownList(DocumentFormat.OpenXml.Wordprocessing.SdtContentDropDownList dropDownList, GrapeCity.Documents.Word.ContentControl control)
		{
			control.ControlType = GrapeCity.Documents.Word.ContentControlType.DropdownList;
			if (dropDownList == null)
			{
				return;
			}
			control.DropDownItems.SelectedValue = dropDownList.LastValue?.Value;
			this.ImportListItems(dropDownList, control);
		}
		/// <summary>
		/// Mirrors BuildComboBoxContent: the same HasDropDownItems guard and blank check apply, and
		/// items keep their collection order.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.SdtContentDropDownList BuildDropDownListContent(GrapeCity.Documents.Word.ContentControl control)
		{
			DocumentFormat.OpenXml.Wordprocessing.SdtContentDropDownList dropDownList = new DocumentFormat.OpenXml.Wordprocessing.SdtContentDropDownList();
			if (control.HasDropDownItems)
			{
				if (!string.IsNullOrWhiteSpace(control.DropDownItems.SelectedValue))
				{
					dropDownList.LastValue = control.DropDownItems.SelectedValue;
				}
				foreach (GrapeCity.Documents.Word.DropDownItem item in control.DropDownItems)
				{
					dropDownList.AppendChild<DocumentFormat.OpenXml.Wordprocessing.ListItem>(this.BuildListItem(item));
				}
			}
			return dropDownList;
		}
		/// <summary>
		/// Iterates the list's direct children and keeps only those named listItem. Each item is
		/// added to control.DropDownItems, so entries already in the collection stay, and a value
		/// or display text that is missing becomes null.
		/// </summary>
		private void ImportListItems(DocumentFormat.OpenXml.OpenXmlElement list, GrapeCity.Documents.Word.ContentControl control)
		{
			foreach (DocumentFormat.OpenXml.OpenXmlElement element in list)
			{
				if (element.LocalName == "listItem")
				{
					DocumentFormat.OpenXml.Wordprocessing.ListItem listItem = element as DocumentFormat.OpenXml.Wordprocessing.ListItem;
					control.DropDownItems.Add(new GrapeCity.Documents.Word.DropDownItem
					{
						Value = listItem.Value?.Value,
						ExplicitText = listItem.DisplayText?.Value
					});
				}
			}
		}
		/// <summary>
		/// Builds one listItem. value is always written, with a null Value written as an empty
		/// string; displayText is written only when ExplicitText is not blank. For example, Value
		/// "A" with ExplicitText "Alpha" gives both attributes. ExplicitText "  " gives no
		/// displayText, so on import ExplicitText becomes null.
		/// </summary>
		private DocumentFormat.OpenXml.Wordprocessing.ListItem BuildListItem(GrapeCity.Documents.Word.DropDownItem item)
		{
			DocumentFormat.OpenXml.Wordprocessing.ListItem listItem = new DocumentFormat.OpenXml.Wordprocessing.ListItem();
			listItem.Value = item.Value ?? string.Empty;
			if (!string.IsNullOrWhiteSpace(item.ExplicitText))
			{
				listItem.DisplayText = item.ExplicitText;
			}
			return listItem;
		}
	}
}
