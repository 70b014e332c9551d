/*
 * Reads and writes the Word comments part and its extended comments part, and turns Open XML
 * elements into content objects for insertion. On read, entries in the comments part update
 * comments already held in the document's comment store by numeric id, fill their bodies, and any
 * store comment left unmatched is deleted; the extended part then sets done flags and links
 * replies to parents by hex paragraph id through commentsById. On write, the comments part is
 * written first and then hands its comment snapshot to the extended part, whose ids come from
 * commentIds, which is cleared just before the bodies are written. Shared fields such as
 * currentPart and CurrentComment are set before a body is read or written and must stay set until
 * it is done.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2013.Word;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Core
{
  internal partial class BuiltInEquationBuilder
  {
    /// <summary>
    /// Holds the comment whose body is being read or written, and is reset to null once the loop
    /// over comments ends.
    /// </summary>
    private Comment CurrentComment;

    private Marker CurrentMarker;

    private int ElementCounter;

    private DocumentFormat.OpenXml.Wordprocessing.Paragraph CurrentParagraph;

    private const int IndentLevelStep = 2;

    /// <summary>
    /// 20 twips make one point, so 12 pt is 240 twips.
    /// </summary>
    private const int TwipsPerPoint = 20;

    private const int PercentScale = 100;

    /// <summary>
    /// 12700 EMUs make one point, so 2 pt is 25400 EMUs.
    /// </summary>
    private const int EmusPerPoint = 12700;

    private const int MaxBufferSize = 4096;

    private const int DivisionUnit = 240;

    private const int ThousandScale = 1000;

    private const int FiftyUnit = 50;

    private const int PercentDivisor = 60000;

    private WordprocessingDocument wordDocument;

    private OpenXmlPart currentPart;

    private GrapeCity.Documents.Word.Section currentSection;

    private GrapeCity.Documents.Word.Section lastSection;

    private bool IsPendingInsert;

    private int ParsedElementCount;

    private const string ImageRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";

    private const string PictureNamespace = "http://schemas.openxmlformats.org/drawingml/2006/picture";

    private const string WordShapeNamespace = "http://schemas.microsoft.com/office/word/2010/wordprocessingShape";

    private const string WordGroupNamespace = "http://schemas.microsoft.com/office/word/2010/wordprocessingGroup";

    private const string WordCanvasNamespace = "http://schemas.microsoft.com/office/word/2010/wordprocessingCanvas";

    private const string WordInkNamespace = "http://schemas.microsoft.com/office/word/2010/wordprocessingInk";

    /// <summary>
    /// Matches on local name only, so the attribute's namespace prefix is ignored and the first
    /// match wins. Returns false with a null value when none is found.
    /// </summary>
    private bool TryGetAttributeValue(OpenXmlElement element, string name, out string value)
    {
      value = null;
      OpenXmlAttribute openXmlAttribute = element.GetAttributes().FirstOrDefault(x => x.LocalName == name);
      bool result;
      // OpenXmlAttribute is a struct, so FirstOrDefault yields the default value rather than null
      // when nothing matches.
      if (openXmlAttribute == default(OpenXmlAttribute))
      {
        result = false;
      }
      else
      {
        value = openXmlAttribute.Value;
        result = true;
      }
      return result;
    }

    /// <summary>
    /// Returns false both when the attribute is missing and when its text is not an
    /// invariant-culture integer; in either case value is 0. For example, "12" gives 12, while
    /// "1.5" gives false.
    /// </summary>
    private bool TryGetIntAttribute(OpenXmlElement element, string name, out int value)
    {
      value = 0;
      string text;
      bool result;
      if (!this.TryGetAttributeValue(element, name, out text))
      {
        result = false;
      }
      else
      {
        result = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
      }
      return result;
    }

    /// <summary>
    /// Parses bare hex digits without a "0x" prefix, so "00FF" gives 255. Because the result is an
    /// int, "FFFFFFFF" parses as -1.
    /// </summary>
    private bool TryGetHexAttribute(OpenXmlElement element, string name, out int value)
    {
      value = 0;
      string text;
      bool result;
      if (!this.TryGetAttributeValue(element, name, out text))
      {
        result = false;
      }
      else
      {
        result = int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
      }
      return result;
    }

    private bool TryGetBoolAttribute(OpenXmlElement element, string name, out bool value)
    {
      value = false;
      string s;
      bool result;
      if (!this.TryGetAttributeValue(element, name, out s))
      {
        result = false;
      }
      else
      {
        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0". Any other text throws
        // FormatException instead of making this method return false.
        value = System.Xml.XmlConvert.ToBoolean(s);
        result = true;
      }
      return result;
    }

    private bool TryGetEnumAttribute<T>(OpenXmlElement element, string name, out T value) where T : struct
    {
      value = default(T);
      string text;
      bool result;
      if (!this.TryGetAttributeValue(element, name, out text))
      {
        result = false;
      }
      else
      {
        result = EnumParser<T>.TryParse(text, out value);
      }
      return result;
    }

    /// <summary>
    /// Falls back to 0, so a malformed value cannot be told apart from a literal "0".
    /// </summary>
    private int ParseIntValue(OpenXmlAttribute attribute)
    {
      int result;
      if (int.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
      {
        return result;
      }
      return 0;
    }

    private int ParseHexValue(OpenXmlAttribute attribute)
    {
      int result;
      if (int.TryParse(attribute.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
      {
        return result;
      }
      return 0;
    }

    private bool ParseBoolValue(OpenXmlAttribute attribute)
    {
      return System.Xml.XmlConvert.ToBoolean(attribute.Value);
    }

    /// <summary>
    /// Returns default(T), the zero member of the enum, when EnumParser cannot read the text.
    /// </summary>
    private T ParseEnumValue<T>(OpenXmlAttribute x) where T : struct
    {
      T result;
      if (EnumParser<T>.TryParse(x.Value, out result))
      {
        return result;
      }
      return default(T);
    }

    private void ReadMainComments(MainDocumentPart part, BrabeVelDocument document)
    {
      if (part.WordprocessingCommentsPart != null)
      {
        this.ReadCommentsPart(part.WordprocessingCommentsPart, part.GetIdOfPart(part.WordprocessingCommentsPart), document);
        // The extended comments part is read only after, and only when, the comments part exists,
        // because it resolves ids that the comments part set up.
        this.ReadMainCommentsEx(part, document);
      }
    }

    private void ReadGlossaryComments(GlossaryDocumentPart part, GlossaryDocument document)
    {
      if (part.WordprocessingCommentsPart != null)
      {
        this.ReadCommentsPart(part.WordprocessingCommentsPart, part.GetIdOfPart(part.WordprocessingCommentsPart), document);
        this.ReadGlossaryCommentsEx(part, document);
      }
    }

    /// <summary>
    /// Merges the part's entries into the comments already in the store rather than creating new
    /// ones.
    /// </summary>
    private void ReadCommentsPart(WordprocessingCommentsPart part, string partId, GrapeCity.Documents.Word.DocumentBase document)
    {
      this.currentSection = null;
      this.currentPart = part;
      // Cleared so that paragraph ids left from a previously read part cannot link to this part's
      // comments.
      this.commentsById.Clear();
      // The part's relationship id is kept so that writing it back can reuse the same id.
      document.CommentStore.ID = partId;
      this.CollectPartImages(part, document.CommentStore.StyleNodeForExtension, document.CommentStore.LatentStyleXmlString, false);
      if (part.Comments != null)
      {
        Dictionary<long, Comment> dictionary = document.CommentStore.Comments;
        foreach (DocumentFormat.OpenXml.Wordprocessing.Comment item in part.Comments)
        {
          long num;
          // An entry is skipped if its id is missing, is not an integer, or does not match a
          // comment already in the store.
          if (!(item.Id == null) && long.TryParse(item.Id.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out num) && dictionary.ContainsKey(num))
          {
            Comment comment = dictionary[num];
            // Marks the comment as matched, so the cleanup pass below keeps it.
            comment.Inserted = true;
            if (item.Author != null)
            {
              comment.Author = item.Author.Value;
            }
            if (item.Initials != null)
            {
              comment.Initials = item.Initials.Value;
            }
            if (item.Date != null)
            {
              comment.Date = item.Date.Value;
            }
            this.CurrentComment = comment;
            this.ReadBodyElements(item, comment.Body);
          }
        }
        this.CurrentComment = null;
        // The values are copied to an array first, so the loop does not enumerate the dictionary
        // while Delete runs. Unmatched comments are deleted only when the part has a Comments
        // root.
        foreach (Comment comment2 in dictionary.Values.ToArray<Comment>())
        {
          if (!comment2.Inserted)
          {
            comment2.Delete();
          }
        }
      }
      // Removes the part from pendingParts, marking it as handled.
      this.pendingParts.Remove(part);
    }

    private void WriteCommentsPart(OpenXmlPart parentPart, GrapeCity.Documents.Word.DocumentBase document)
    {
      // No part is written when the store holds no comments.
      if (document.CommentStore.Comments.Count != 0)
      {
        // Passing the stored id reuses the relationship id from reading. If that id is null, the
        // library assigns one, and the next lines record it.
        WordprocessingCommentsPart wordprocessingCommentsPart = parentPart.AddNewPart<WordprocessingCommentsPart>(document.CommentStore.ID);
        this.currentPart = wordprocessingCommentsPart;
        this.WriteImageParts(wordprocessingCommentsPart, document.CommentStore.StyleNodeForExtension);
        if (document.CommentStore.ID == null)
        {
          document.CommentStore.ID = parentPart.GetIdOfPart(wordprocessingCommentsPart);
        }
        DocumentFormat.OpenXml.Wordprocessing.Comments comments = wordprocessingCommentsPart.Comments = new DocumentFormat.OpenXml.Wordprocessing.Comments();
        this.AddRootNamespaces(comments);
        // Cleared before the bodies are written. WriteCommentsExPart below looks up paragraph ids
        // in this map.
        this.commentIds.Clear();
        // This snapshot is passed on to the extended part, so both parts list the same comments in
        // the same order.
        Comment[] array = System.Linq.Enumerable.ToArray(document.AllComments);
        foreach (Comment comment in array)
        {
          DocumentFormat.OpenXml.Wordprocessing.Comment comment2 = comments.AppendChild<DocumentFormat.OpenXml.Wordprocessing.Comment>(new DocumentFormat.OpenXml.Wordprocessing.Comment());
          comment2.Id = comment.ID.ToString(CultureInfo.InvariantCulture);
          if (comment.Author != null)
          {
            comment2.Author = comment.Author;
          }
          if (comment.Initials != null)
          {
            comment2.Initials = comment.Initials;
          }
          // The date is written unconditionally, unlike author and initials, which are skipped
          // when null.
          comment2.Date = comment.Date;
          CurrentComment = comment;
          this.WriteBodyContent(comment2, comment.Body, int.MaxValue);
        }
        CurrentComment = null;
        comments.Save();
        this.WriteCommentsExPart(parentPart, document, array);
      }
    }

    private void ReadMainCommentsEx(MainDocumentPart part, BrabeVelDocument document)
    {
      if (part.WordprocessingCommentsExPart != null)
      {
        this.ReadCommentsExPart(part.WordprocessingCommentsExPart, part.GetIdOfPart(part.WordprocessingCommentsExPart), document);
      }
    }

    private void ReadGlossaryCommentsEx(GlossaryDocumentPart part, GlossaryDocument document)
    {
      if (part.WordprocessingCommentsExPart != null)
      {
        this.ReadCommentsExPart(part.WordprocessingCommentsExPart, part.GetIdOfPart(part.WordprocessingCommentsExPart), document);
      }
    }

    private void ReadCommentsExPart(WordprocessingCommentsExPart part, string partId, GrapeCity.Documents.Word.DocumentBase document)
    {
      // CommentStore.Author holds the extended part's relationship id, and WriteCommentsExPart
      // reuses it as the part id.
      document.CommentStore.Author = partId;
      if (part.CommentsEx != null)
      {
        foreach (var openXmlElement in part.CommentsEx)
        {
          DocumentFormat.OpenXml.Office2013.Word.CommentEx commentEx = (DocumentFormat.OpenXml.Office2013.Word.CommentEx)openXmlElement;
          uint num;
          // ParaId is hex text, so "0000001F" looks up key 31. Entries whose id is missing,
          // malformed or unknown are ignored.
          if (!(commentEx.ParaId == null) && uint.TryParse(commentEx.ParaId.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out num) && commentsById.ContainsKey(num))
          {
            Comment comment = commentsById[num];
            if (commentEx.Done != null)
            {
              comment.Done = commentEx.Done.Value;
            }
            uint num2;
            // A reply is linked only when its parent's id also resolves. The link is stored both
            // ways: the parent's reply list and the reply's Ancestor.
            if (!(commentEx.ParaIdParent == null) && uint.TryParse(commentEx.ParaIdParent.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out num2) && commentsById.ContainsKey(num2))
            {
              Comment comment2 = commentsById[num2];
              comment2.EnsureReplies().Add(comment);
              comment.Ancestor = comment2;
            }
          }
        }
      }
      this.pendingParts.Remove(part);
    }

    private void WriteCommentsExPart(OpenXmlPart parentPart, GrapeCity.Documents.Word.DocumentBase document, Comment[] comments)
    {
      if (document.CommentStore.Comments.Count != 0)
      {
        WordprocessingCommentsExPart wordprocessingCommentsExPart = parentPart.AddNewPart<WordprocessingCommentsExPart>(document.CommentStore.Author);
        if (document.CommentStore.Author == null)
        {
          document.CommentStore.Author = parentPart.GetIdOfPart(wordprocessingCommentsExPart);
        }
        CommentsEx commentsEx = wordprocessingCommentsExPart.CommentsEx = new CommentsEx();
        this.AddRootNamespaces(commentsEx);
        // Comments that have no entry in commentIds get no extended entry at all.
        foreach (Comment comment in comments)
        {
          if (commentIds.ContainsKey(comment))
          {
            CommentEx commentEx = commentsEx.AppendChild<CommentEx>(new CommentEx());
            // "X8" pads to eight uppercase hex digits, so 31 becomes "0000001F". This matches the
            // hex parse used when reading.
            commentEx.ParaId = commentIds[comment].ToString("X8", CultureInfo.InvariantCulture);
            commentEx.Done = comment.Done;
            // The parent link is written only if the ancestor also received a paragraph id.
            if (comment.Ancestor != null && commentIds.ContainsKey(comment.Ancestor))
            {
              commentEx.ParaIdParent = commentIds[comment.Ancestor].ToString("X8", CultureInfo.InvariantCulture);
            }
          }
        }
        commentsEx.Save();
      }
    }

    /// <summary>
    /// Location defaults to End. When createContainer returns a new container, the elements go into
    /// it, location is cleared so they are appended, and the result is just that container.
    /// Otherwise ExtndWhileAt may swap in a different target and location.
    /// </summary>
    internal ContentObject[] InsertElements(IEnumerable<OpenXmlElement> elements, RangeBase range, Func<RangeBase, InsertLocation, ContentObject> createContainer = null, InsertLocation? location = null)
    {
      bool isNew = false;
      InsertLocation insertLocation = (location == null) ? InsertLocation.End : location.Value;
      ContentObject contentObject = (createContainer != null) ? createContainer(range, insertLocation) : null;
      if (contentObject != null)
      {
        location = null;
        isNew = true;
      }
      else if (range.ExtndWhileAt(insertLocation, out contentObject, out insertLocation))
      {
        location = new InsertLocation?(insertLocation);
      }
      ContentObject[] result;
      try
      {
        ContentObject[] array = this.InsertElementsCore(elements, contentObject, range.OwnerBody, location);
        result = (isNew ? new ContentObject[]
        {
          contentObject
        } : array);
      }
      catch (Exception ex)
      {
        // A container created here is deleted if conversion fails, so a failed insert leaves no
        // empty container behind.
        if (isNew)
        {
          contentObject.Delete();
        }
        throw ex;
      }
      return result;
    }

    /// <summary>
    /// Returns the converted objects in input order. Elements for which ConvertElement returns null
    /// are left out of the result.
    /// </summary>
    private ContentObject[] InsertElementsCore(IEnumerable<OpenXmlElement> elements, ContentObject target, GrapeCity.Documents.Word.Body body, InsertLocation? location = null)
    {
      ContentObject contentObject = null;
      List<ContentObject> list = new List<ContentObject>();
      ContentObject[] result;
      try
      {
        // With no location or End, every element is converted into the same target, and appending
        // keeps their order.
        if (location == null || location.Value == InsertLocation.End)
        {
          foreach (OpenXmlElement element in elements)
          {
            contentObject = ConvertElement(element, target, body, location);
            if (contentObject != null)
            {
              list.Add(contentObject);
            }
          }
        }
        else
        {
          foreach (OpenXmlElement element in elements)
          {
            // For other locations, the first element is placed relative to target and each later
            // one After the previous converted object. So A, B, C inserted Before X end up as A,
            // B, C, X. A null conversion does not move this anchor.
            ContentObject converted = ConvertElement(element, contentObject ?? target, body, location);
            if (converted != null)
            {
              contentObject = converted;
              list.Add(contentObject);
              location = new InsertLocation?(InsertLocation.After);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Everything created so far is deleted before the exception is rethrown, so a failed
        // insert adds nothing.
        for (int i = 0; i < list.Count; i++)
        {
          list[i].Delete();
        }
        throw ex;
      }
      result = list.ToArray();
      return result;
    }
  }
}
