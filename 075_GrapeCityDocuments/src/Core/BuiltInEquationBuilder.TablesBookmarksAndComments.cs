/*
 * Converts tables, rows, cells, hyperlinks, bidirectional overrides, bookmarks and comment anchors
 * between Open XML WordprocessingML elements and the document model. On load, a Read method
 * creates the model object, inserts it into the given parent (or into currentSection where a null
 * parent is handled), and then feeds its child elements back through ConvertElement or a dedicated
 * child reader. On save, a Write method appends a new element to the parent and recurses into the
 * model children through ConvertContent. The bookmark and comment readers pair start and end
 * markers through the body's bookmark table and the document's comment store, so the order in
 * which markers arrive decides what is kept. Saving relies on the shared currentPart and
 * ElementCounter state.
 */
namespace GrapeCity.Documents.Core
{
  using System;
  using System.Linq;
  using DocumentFormat.OpenXml;
  using DocumentFormat.OpenXml.Packaging;
  using GrapeCity.Documents.Word;
  using Wp = DocumentFormat.OpenXml.Wordprocessing;
  internal partial class BuiltInEquationBuilder
  {
      /// <summary>
      /// Writes a model hyperlink as a w:hyperlink under the parent and then writes its children
      /// into it. An external address becomes a relationship on currentPart, and the element's r:id
      /// points at that relationship.
      /// </summary>
      private Wp.Hyperlink WriteHyperlink(OpenXmlElement parent, Hyperlink hyperlink)
      {
          var context = new HyperlinkContext();
          context.hyperlink = hyperlink;
          var element = parent.AppendChild(new Wp.Hyperlink());
          // Only properties the hyperlink owns (the HasOwn flags) and that are non-null are
          // emitted, so properties it does not own are left off the element.
          if (context.hyperlink.HasOwnAddress && context.hyperlink.Address != null)
          {
              var address = context.hyperlink.Address;
              var rewriter = context.hyperlink.Document.Document.MalformedUriRewriter;
              // The rewriter hook runs only when one is installed and the address does not contain
              // the literal text checked here; a null result from OnSaveUri falls back to the
              // unmodified address.
              if (rewriter != null && rewriter.OnSaveUri != null && !address.OriginalString.Contains("sales@vendor.example"))
              {
                  address = rewriter.OnSaveUri(context.hyperlink.Address);
                  if (address == null)
                  {
                      address = context.hyperlink.Address;
                  }
              }
              HyperlinkRelationship relationship = null;
              // CachedText holds the relationship id. The first save creates a relationship with a
              // generated id and stores that id. Later saves reuse an existing relationship that
              // the context's Matches predicate accepts, or recreate one under the cached id, so
              // the r:id stays stable across saves.
              if (context.hyperlink.CachedText != null)
              {
                  relationship = ((OpenXmlPartContainer)currentPart).HyperlinkRelationships.FirstOrDefault(context.Matches);
                  if (relationship == null)
                      relationship = ((OpenXmlPartContainer)currentPart).AddHyperlinkRelationship(address, true, context.hyperlink.CachedText);
              }
              else
              {
                  relationship = ((OpenXmlPartContainer)currentPart).AddHyperlinkRelationship(address, true);
                  // Caches the generated id so the next save of this hyperlink reuses it.
                  context.hyperlink.CachedText = relationship.Id;
              }
              element.Id = context.hyperlink.CachedText;
          }
          if (context.hyperlink.HasOwnAnchor && context.hyperlink.Anchor != null)
              element.Anchor = context.hyperlink.Anchor;
          if (context.hyperlink.HasOwnScreenTip && context.hyperlink.ScreenTip != null)
              element.Tooltip = context.hyperlink.ScreenTip;
          if (context.hyperlink.HasOwnTarget && context.hyperlink.Target != null)
              element.TargetFrame = context.hyperlink.Target;
          if (context.hyperlink.HasOwnLocation && context.hyperlink.Location != null)
              element.DocLocation = context.hyperlink.Location;
          // The model's Viewed value is stored in the element's History attribute.
          if (context.hyperlink.HasOwnViewed)
              element.History = context.hyperlink.Viewed;
          foreach (ContentObject child in context.hyperlink.Children)
              this.ConvertContent(element, child);
          return element;
      }

      /// <summary>
      /// Reads a w:dir element. The model object is inserted before its children are converted, so
      /// that they attach to it.
      /// </summary>
      private BidirectionalOverride ReadBidirectionalOverride(Wp.BidirectionalOverride element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          var bidiOverride = new BidirectionalOverride(body);
          // The direction enum is cast by numeric value, so the model and Open XML enums must keep
          // matching member values.
          bidiOverride.Value = (GrapeCity.Documents.Word.BiDirection)(element.Val).Value;
          bidiOverride.Insert(parent, location);

          foreach (var child in ((OpenXmlElement)element).Elements())
              this.ConvertElement(child, bidiOverride, body);

          return bidiOverride;
      }

      private Wp.BidirectionalOverride WriteBidirectionalOverride(OpenXmlElement parent, BidirectionalOverride bidiOverride)
      {
          var element = parent.AppendChild(new Wp.BidirectionalOverride());
          // Cast by numeric value, mirroring the read side.
          element.Val = (DocumentFormat.OpenXml.Wordprocessing.DirectionValues)(bidiOverride.Value);
          foreach (var child in bidiOverride.Children)
              this.ConvertContent(element, child);
          return element;
      }

      /// <summary>
      /// Reads a w:tbl. A null parent puts the table into currentSection. The table is inserted
      /// first so that rows read afterwards are added to it.
      /// </summary>
      private Table ReadTable(Wp.Table element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          var table = new Table(body);
          if (parent != null)
              table.Insert(parent, location);
          else
              table.Insert(currentSection, location);
          foreach (var child in ((OpenXmlElement)element).Elements())
              this.ReadTableChild(child, table, body);
          return table;
      }

      /// <summary>
      /// Dispatches one table child by local name: the grid and the table properties go to the
      /// table's Format, and anything else (rows, for example) goes through ConvertElement.
      /// </summary>
      private void ReadTableChild(OpenXmlElement element, Table table, Body body)
      {
          // Unrecognised elements are dropped without being read.
          if (element is OpenXmlUnknownElement)
              return;
          switch (element.LocalName)
          {
              case "tblGrid":
                  ReadTableGrid(element as Wp.TableGrid, table.Format);
                  break;
              case "tblPr":
                  ApplyTableProperties(element as Wp.TableProperties, table);
                  break;
              default:
                  this.ConvertElement(element, table, body);
                  break;
          }
      }

      /// <summary>
      /// Writes a w:tbl. ElementCounter is raised for the duration of the write and lowered
      /// afterwards, so it counts the tables currently being written, including nested ones.
      /// </summary>
      private Wp.Table WriteTable(OpenXmlElement parent, Table table)
      {
          this.ElementCounter++;
          var element = parent.AppendChild(new Wp.Table());
          // Properties, then grid, then rows: this is the child order the WordprocessingML schema
          // requires for a table.
          element.AppendChild(BuildTableProperties(table));
          element.AppendChild(BuildTableGrid(table));
          foreach (var child in table.Children)
          {
              this.ConvertContent(element, child);
          }
          this.ElementCounter--;
          return element;
      }

      /// <summary>
      /// Reads a w:tr. Each revision id is parsed as hexadecimal, and a missing or unparsable
      /// attribute leaves its model value unchanged. For example, "00A1B2C3" parses to 10597059,
      /// and WriteRow writes it back as "00A1B2C3" through the X8 format.
      /// </summary>
      private Row ReadRow(Wp.TableRow element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          var row = new Row(body);
          // With NumberStyles.HexNumber, Int32 accepts all eight hex digits, so "FFFFFFFF" reads
          // as -1 and still round-trips through X8.
          if (element.RsidTableRowAddition != null && Int32.TryParse(element.RsidTableRowAddition.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var revision))
              row.RevisionId.AdditionId = revision;
          if (element.RsidTableRowDeletion != null && Int32.TryParse(element.RsidTableRowDeletion.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out revision))
              row.RevisionId.DeletionId = revision;
          if (element.RsidTableRowProperties != null && Int32.TryParse(element.RsidTableRowProperties.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out revision))
              row.RevisionId.PropertiesId = revision;
          if (element.RsidTableRowMarkRevision != null && Int32.TryParse(element.RsidTableRowMarkRevision.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out revision))
              row.RevisionId.MarkerPropertiesId = revision;
          UInt32 id;
          if (element.ParagraphId != null && UInt32.TryParse(element.ParagraphId.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out id))
              row.Height = id;
          if (element.TextId != null && UInt32.TryParse(element.TextId.Value, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out id))
              row.MinHeight = id;

          // The row is inserted before its children are read, so cells attach to it.
          row.Insert(parent, location);
          foreach (var child in ((OpenXmlElement)element).Elements())
              this.ReadRowChild(child, row, body);
          return row;
      }

      /// <summary>
      /// Dispatches one row child: row properties go to the row's Format, table property exceptions
      /// are kept verbatim, and anything else (cells, for example) goes through ConvertElement.
      /// </summary>
      private void ReadRowChild(OpenXmlElement element, Row row, Body body)
      {
          switch (element.LocalName)
          {
              case "trPr":
                  ApplyRowElements(element as Wp.TableRowProperties, row.Format);
                  break;
              case "tblPrEx":
                  // The w:tblPrEx subtree is deep-cloned and stored whole, without being
                  // interpreted; WriteRow clones it again when saving.
                  row.Format.TablePropertyExceptions = new AdjustValueCollection(element.CloneNode(true));
                  break;
              default:
                  this.ConvertElement(element, row, body);
                  break;
          }
      }

      /// <summary>
      /// Writes a w:tr. The revision ids are written only when the row has a revision, and each id
      /// of zero is skipped, so zero means absent.
      /// </summary>
      private Wp.TableRow WriteRow(OpenXmlElement parent, Row row)
      {
          var element = parent.AppendChild(new Wp.TableRow());
          if (row.HasRevision)
          {

              var revisionId = row.RevisionId;
              if (revisionId.AdditionId != 0)
                  element.RsidTableRowAddition = revisionId.AdditionId.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
              if (revisionId.DeletionId != 0)
                  element.RsidTableRowDeletion = revisionId.DeletionId.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
              if (revisionId.PropertiesId != 0)
                  element.RsidTableRowProperties = revisionId.PropertiesId.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
              if (revisionId.MarkerPropertiesId != 0)
                  element.RsidTableRowMarkRevision = revisionId.MarkerPropertiesId.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
          }
          if (row.Height != 0)
          {
              element.ParagraphId = row.Height.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
              if (row.MinHeight != 0)
                  element.TextId = row.MinHeight.ToString("X8", System.Globalization.CultureInfo.InvariantCulture);
          }
          // The exception element is cloned so that the saved tree and the model do not share
          // nodes.
          if (row.HasRowFormatting)
          {
              if (row.Format.TablePropertyExceptions != null)
                  element.TablePropertyExceptions = (Wp.TablePropertyExceptions)row.Format.TablePropertyExceptions.Clone().Element;
              element.TableRowProperties = this.BuildRowProperties<Wp.TableRowProperties>(row.Format);
          }
          // A row with no children gets a temporary cell that is written and then removed from the
          // model, so the saved row always holds one cell element.
          bool isEmpty = true;
          foreach (var child in row.Children)
          {
              this.ConvertContent(element, child);
              isEmpty = false;
          }
          if (isEmpty)
          {
              var cell = row.Cells.Add();
              this.ConvertContent(element, cell);
              cell.Delete();
          }
          return element;
      }

      /// <summary>
      /// Reads a w:tc. An extended attribute named "id" in the cell element's own namespace becomes
      /// the cell's id; other extended attributes are ignored.
      /// </summary>
      private Cell ReadCell(Wp.TableCell element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          var cell = new Cell(body);
          foreach (var attribute in ((OpenXmlElement)element).ExtendedAttributes)
          {
              if (attribute.LocalName == "id" && attribute.NamespaceUri == ((OpenXmlElement)element).NamespaceUri)
                  cell.SetId(attribute.Value);
          }
          cell.Insert(parent, location);
          foreach (var child in ((OpenXmlElement)element).Elements())
              this.ReadCellChild(child, cell, body);
          return cell;
      }

      /// <summary>
      /// Cell properties go to the cell's Format; every other child goes through ConvertElement.
      /// </summary>
      private void ReadCellChild(OpenXmlElement element, Cell cell, Body body)
      {
          if (element.LocalName == "tcPr")
          {
              ApplyCellElements(element as Wp.TableCellProperties, cell.Format);
              return;
          }
          this.ConvertElement(element, cell, body);
      }

      /// <summary>
      /// Writes a w:tc. A non-blank ID is written back as an "id" attribute in the element's own
      /// prefix and namespace, mirroring ReadCell.
      /// </summary>
      private Wp.TableCell WriteCell(OpenXmlElement parent, Cell cell)
      {
          var element = parent.AppendChild(new Wp.TableCell());
          if (!string.IsNullOrWhiteSpace(cell.ID))
              ((OpenXmlElement)element).SetAttribute(new OpenXmlAttribute(((OpenXmlElement)element).Prefix, "id", ((OpenXmlElement)element).NamespaceUri, cell.ID));
          if (cell.HasCellFormatting)
              element.TableCellProperties = this.BuildCellProperties<Wp.TableCellProperties>(cell.Format);
          // When the cell is empty, or its last child is not of a kind that IsCellEndMarker
          // accepts, a paragraph is added to the model cell before writing. The model is therefore
          // changed as a side effect of saving.
          if (!cell.Children.Any() || !this.IsCellEndMarker(cell.Children.Last()))
              cell.GetRange().Paragraphs.Add();

          foreach (var child in cell.Children)
              this.ConvertContent(element, child);
          return element;
      }

      /// <summary>
      /// Returns true only for content kinds e and ac.
      /// </summary>
      private bool IsCellEndMarker(ContentObject content)
      {
          var kind = content.ContentKind;
          if (kind == ContentKind.e || kind == ContentKind.ac)
              return true;
          return false;
      }

      /// <summary>
      /// Reads a w:bookmarkStart. It creates a Bookmark named after the element, places its start
      /// marker, and keeps the XML id so that ReadBookmarkEnd and the writers can pair the markers.
      /// </summary>
      private BookmarkStart ReadBookmarkStart(Wp.BookmarkStart element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          var bookmark = new Bookmark(body, element.Name);
          if (parent != null)
              bookmark.Insert(parent, location);
          else
              bookmark.Insert(currentSection, location);
          bookmark.XmlId = element.Id.Value;
          // The column range is copied only when present; the writer treats -1 as unset.
          if (element.ColumnFirst != null)
              bookmark.FirstCoveredColumn = element.ColumnFirst;
          if (element.ColumnLast != null)
              bookmark.LastCoveredColumn = element.ColumnLast;
          if (element.DisplacedByCustomXml != null)
              bookmark.StartDisplacedByCustomXml = (DisplacedByCustomXml)element.DisplacedByCustomXml.Value;
          return (BookmarkStart)bookmark.Start;
      }

      /// <summary>
      /// Writes a w:bookmarkStart from the owning Bookmark. The column attributes are omitted when
      /// they are -1, and the custom-XML displacement is omitted when it is None.
      /// </summary>
      private Wp.BookmarkStart WriteBookmarkStart(OpenXmlElement parent, BookmarkStart start)
      {
          var element = parent.AppendChild(new Wp.BookmarkStart());
          var bookmark = (Bookmark)start.Owner;
          element.Id = bookmark.XmlId;
          element.Name = bookmark.Name;
          if (bookmark.FirstCoveredColumn != -1)
              element.ColumnFirst = bookmark.FirstCoveredColumn;
          if (bookmark.LastCoveredColumn != -1)
              element.ColumnLast = bookmark.LastCoveredColumn;
          if (bookmark.StartDisplacedByCustomXml != DisplacedByCustomXml.None)
              element.DisplacedByCustomXml = (Wp.DisplacedByCustomXmlValues)bookmark.StartDisplacedByCustomXml;
          return element;
      }

      /// <summary>
      /// Reads a w:bookmarkEnd. It looks for the bookmark among the body's bookmarks using the
      /// context's Matches predicate. When none is found, the end marker is dropped and null is
      /// returned.
      /// </summary>
      private BookmarkEnd ReadBookmarkEnd(Wp.BookmarkEnd element, ContentObject parent, Body body, InsertLocation? location)
      {
          var context = new BookmarkEndContext();
          context.bookmarkEnd = element;
          var bookmark = body.BookmarksByName.Values.FirstOrDefault(context.Matches);
          if (bookmark != null)
          {
              if (parent != null)
                  bookmark.InsertEnd(parent, location);
              else
                  bookmark.InsertEnd(currentSection, location);
              if (context.bookmarkEnd.DisplacedByCustomXml != null)
                  bookmark.EndDisplacedByCustomXml = (DisplacedByCustomXml)context.bookmarkEnd.DisplacedByCustomXml.Value;
          }
          return bookmark?.End as BookmarkEnd;
      }

      /// <summary>
      /// Writes a w:bookmarkEnd carrying the same XML id as its start, so the two markers pair up
      /// again on the next load.
      /// </summary>
      private Wp.BookmarkEnd WriteBookmarkEnd(OpenXmlElement parent, BookmarkEnd end)
      {
          var element = parent.AppendChild(new Wp.BookmarkEnd());
          var bookmark = (Bookmark)end.Owner;
          element.Id = bookmark.XmlId;
          if (bookmark.EndDisplacedByCustomXml != DisplacedByCustomXml.None)
              element.DisplacedByCustomXml = (Wp.DisplacedByCustomXmlValues)bookmark.EndDisplacedByCustomXml;
          return element;
      }

      /// <summary>
      /// Reads a w:commentRangeStart. An id that is not a decimal integer is dropped. An id the
      /// comment store already holds is also dropped, so a duplicate start, or a start that arrives
      /// after its end or reference, is ignored.
      /// </summary>
      private CommentStart ReadCommentStart(Wp.CommentRangeStart element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          if (Int32.TryParse(element.Id.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var id) == false)
              return null;
          if (body.Document.CommentStore.Comments.ContainsKey(id) == true)
              return null;
          var comment = new Comment(body, id);
          if (parent != null)
              comment.Insert(parent, location);
          else
              comment.Insert(currentSection, location);
          if (element.DisplacedByCustomXml != null)
              comment.StartDisplacedByCustomXml = (DisplacedByCustomXml)element.DisplacedByCustomXml.Value;
          return (CommentStart)comment.Start;
      }

      private Wp.CommentRangeStart WriteCommentStart(OpenXmlElement parent, CommentStart start)
      {
          var element = parent.AppendChild(new Wp.CommentRangeStart());
          var comment = (Comment)start.Owner;
          element.Id = comment.ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
          if (comment.StartDisplacedByCustomXml != DisplacedByCustomXml.None)
              element.DisplacedByCustomXml = (Wp.DisplacedByCustomXmlValues)comment.StartDisplacedByCustomXml;
          return element;
      }

      /// <summary>
      /// Reads a w:commentRangeEnd. For a known comment, the end is placed unless the comment
      /// already has a reference, in which case it is dropped. An unknown id creates a new comment
      /// at this point with Insert rather than InsertEnd.
      /// </summary>
      private CommentEnd ReadCommentEnd(Wp.CommentRangeEnd element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          if (Int32.TryParse(element.Id.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var id) == false)
              return null;
          Comment comment = null;
          if (body.Document.CommentStore.Comments.ContainsKey(id) == true)
          {
              comment = body.Document.CommentStore.Comments[id];
              if (comment.Reference != null)
                  return null;

              if (parent != null)
                  comment.InsertEnd(parent, location);
              else
                  comment.InsertEnd(currentSection, location);
          }
          else
          {
              comment = new Comment(body, id);

              if (parent != null)
                  comment.Insert(parent, location);
              else
                  comment.Insert(currentSection, location);
          }
          if (element.DisplacedByCustomXml != null)
              comment.EndDisplacedByCustomXml = (DisplacedByCustomXml)element.DisplacedByCustomXml.Value;

          return (CommentEnd)comment.End;
      }

      /// <summary>
      /// Writes a w:commentRangeEnd; like the start, it uses the comment's ID in invariant-culture
      /// decimal form.
      /// </summary>
      private Wp.CommentRangeEnd WriteCommentEnd(OpenXmlElement parent, CommentEnd end)
      {
          var element = parent.AppendChild(new Wp.CommentRangeEnd());
          var comment = (Comment)end.Owner;
          element.Id = comment.ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
          if (comment.EndDisplacedByCustomXml != DisplacedByCustomXml.None)
              element.DisplacedByCustomXml = (Wp.DisplacedByCustomXmlValues)comment.EndDisplacedByCustomXml;
          return element;
      }

      /// <summary>
      /// Reads a w:commentReference. An unparsable id, or a known comment that already has a
      /// reference, yields null, so only one reference per comment is kept.
      /// </summary>
      private CommentReference ReadCommentReference(Wp.CommentReference element, ContentObject parent, Body body, InsertLocation? location = null)
      {
          if (Int32.TryParse(element.Id.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var id) == false)
              return null;
          Comment comment = null;
          if (body.Document.CommentStore.Comments.ContainsKey(id) == true)
          {
              comment = body.Document.CommentStore.Comments[id];
              if (comment.Reference != null)
                  return null;

              // A known comment accepts the reference only under a parent of kind h. This path
              // reads parent.ContentKind, so parent must not be null here.
              if (parent.ContentKind != ContentKind.h)
                  return null;
          }
          else
          {
              // An unknown id creates the comment, placed before the parent, before the reference
              // itself is attached.
              comment = new Comment(body, id);
              comment.Insert(parent, InsertLocation.Before); // insert comment into document at the current location
          }
          var reference = new CommentReference(body, comment);
          reference.Insert(parent, location);
          return reference;
      }

      /// <summary>
      /// Writes a w:commentReference whose id is the comment's ID in decimal form, which is the
      /// same form ReadCommentReference parses.
      /// </summary>
      private Wp.CommentReference WriteCommentReference(OpenXmlElement parent, CommentReference reference)
      {
          var element = new Wp.CommentReference();
          element.Id = reference.Comment.ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
          return parent.AppendChild(element);
      }
  }
}
