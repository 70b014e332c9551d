/*
 * Turns a tree of comment model objects into JSON through a Newtonsoft JsonWriter, starting from
 * WriteCommentThread, the only public method. Each object writer writes JSON null for a null
 * model; otherwise it writes an object that holds only the non-null members, under fixed short
 * keys and in a fixed order. Every string goes through the ConvertBack of the shared
 * ValueConverter instance with XmlEntityEscaper before it is written. List writers wrap an element
 * writer in a JSON array. The choice writers (IntegerValue, DoubleOrTextValue, CommentTiming,
 * CommentEntry2, CommentSet, CommentNote) write one token, taken from the first member that is
 * set. All methods share one writer and write to it in sequence, so each must leave it at the
 * nesting depth it found it.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
/// <summary>
/// Stateless static writers: the only state is the JsonWriter passed down each call, so calls can
/// nest freely as the model nests.
/// </summary>
internal class CommentJsonSerializer
{
    /// <summary>
    /// Entry point. Author goes under n_ and Comments under c_ as an array of CommentEntry objects.
    /// For example, a sheet whose Author is set and whose Comments list is empty becomes an object
    /// with n_ and "c_":[]. A sheet with both members null becomes {}.
    /// </summary>
    public static void WriteCommentThread(JsonWriter writer, Comments.CommentSheet value){
    // When a parent has already written a property name, writing null still gives that name a
    // value and keeps the JSON well formed. At the root, a null sheet becomes a bare null token.
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Author != null){
    writer.WritePropertyName("n_");
    // The string is not written raw: it goes through ConvertBack of the XmlEntityEscaper
    // converter, the same step every string in this class takes.
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Author));
    }
    if(value.Comments != null){
    writer.WritePropertyName("c_");
    WriteCommentEntries(writer, value.Comments);
    }
    // Every WriteStartObject is matched by this WriteEndObject, whichever members were skipped.
    writer.WriteEndObject();
    }
    /// <summary>
    /// Same n_/c_ shape as the sheet, but c_ holds an array of CommentBody objects.
    /// </summary>
    static void WriteCommentAuthorGroup(JsonWriter writer, Comments.CommentAuthorGroup value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Author != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Author));
    }
    if(value.Comments != null){
    writer.WritePropertyName("c_");
    WriteCommentBodies(writer, value.Comments);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Text goes to n_; Lines goes to c_ as a plain array of converted strings.
    /// </summary>
    static void WriteCommentBody(JsonWriter writer, Comments.CommentBody value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Text != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
    }
    if(value.Lines != null){
    writer.WritePropertyName("c_");
    WriteStrings(writer, value.Lines);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Name goes to n_; Items goes to c_ as an array of CommentItem objects.
    /// </summary>
    static void WriteCommentGroup(JsonWriter writer, Comments.CommentGroup value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Name != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
    }
    if(value.Items != null){
    writer.WritePropertyName("c_");
    WriteCommentItems(writer, value.Items);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// The richest object writer. Id goes under n_, Author under ref, Created under authorId, Text
    /// under guid and Modified under shapeId. Replies goes under c_ and Options under lossless.
    /// Keys follow the code, not the member names. For example, an item with only Id set and
    /// Created holding LongValue 5 becomes {"n_":…,"authorId":5}.
    /// </summary>
    static void WriteCommentItem(JsonWriter writer, Comments.CommentItem value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Id != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Id));
    }
    if(value.Author != null){
    writer.WritePropertyName("ref");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Author));
    }
    // Created is an IntegerValue, so the value after authorId may be a number, a string or null,
    // depending on which of its members is set.
    if(value.Created != null){
    writer.WritePropertyName("authorId");
    WriteIntegerValue(writer, value.Created);
    }
    if(value.Text != null){
    writer.WritePropertyName("guid");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
    }
    if(value.Modified != null){
    writer.WritePropertyName("shapeId");
    WriteIntegerValue(writer, value.Modified);
    }
    if(value.Replies != null){
    writer.WritePropertyName("c_");
    WriteCommentReplies(writer, value.Replies);
    }
    // Options becomes a nested object of flags rather than a scalar.
    if(value.Options != null){
    writer.WritePropertyName("lossless");
    WriteCommentOptions(writer, value.Options);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Author goes to n_; Parts goes to c_ as an array of ReplyPart objects.
    /// </summary>
    static void WriteCommentReply(JsonWriter writer, Comments.CommentReply value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Author != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Author));
    }
    if(value.Parts != null){
    writer.WritePropertyName("c_");
    WriteReplyParts(writer, value.Parts);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Label goes to n_; Values goes to c_ as an array of converted strings.
    /// </summary>
    static void WriteCommentTags(JsonWriter writer, Comments.CommentTags value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Label != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
    }
    if(value.Values != null){
    writer.WritePropertyName("c_");
    WriteStrings(writer, value.Values);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Title goes to n_; Blocks goes to c_ as an array of CommentBlock objects.
    /// </summary>
    static void WriteCommentSection(JsonWriter writer, Comments.CommentSection value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Title != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
    }
    if(value.Blocks != null){
    writer.WritePropertyName("c_");
    WriteCommentBlocks(writer, value.Blocks);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Title goes to n_; Notes goes to c_ as an array of CommentNoteInfo objects.
    /// </summary>
    static void WriteCommentNoteList(JsonWriter writer, Comments.CommentNoteList value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Title != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
    }
    if(value.Notes != null){
    writer.WritePropertyName("c_");
    WriteCommentNoteInfos(writer, value.Notes);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Two-string pair: Name goes under n_ and Value under val, both converted.
    /// </summary>
    static void WriteNoteAuthor(JsonWriter writer, Comments.NoteAuthor value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Name != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
    }
    if(value.Value != null){
    writer.WritePropertyName("val");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Label goes under n_. Color goes under val through WriteIntegerValue, so val may be a number
    /// or a string.
    /// </summary>
    static void WriteNoteColorInfo(JsonWriter writer, Comments.NoteColorInfo value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Label != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
    }
    if(value.Color != null){
    writer.WritePropertyName("val");
    WriteIntegerValue(writer, value.Color);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Initials goes under n_ and Marker under val, both as converted strings.
    /// </summary>
    static void WriteNoteInitials(JsonWriter writer, Comments.NoteInitials value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Initials != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Initials));
    }
    if(value.Marker != null){
    writer.WritePropertyName("val");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Marker));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Caption goes under n_. The rest uses the color-style keys: Label under auto, Color under
    /// indexed (integer or text), Size under rgb (string), Border under theme (integer or text) and
    /// Fill under tint (double or text).
    /// </summary>
    static void WriteNoteStyle(JsonWriter writer, Comments.NoteStyle value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Caption != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
    }
    if(value.Label != null){
    writer.WritePropertyName("auto");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
    }
    if(value.Color != null){
    writer.WritePropertyName("indexed");
    WriteIntegerValue(writer, value.Color);
    }
    if(value.Size != null){
    writer.WritePropertyName("rgb");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Size));
    }
    if(value.Border != null){
    writer.WritePropertyName("theme");
    WriteIntegerValue(writer, value.Border);
    }
    if(value.Fill != null){
    writer.WritePropertyName("tint");
    // Fill goes through WriteDoubleOrTextValue, so tint keeps fractional values such as 0.5 as
    // numbers.
    WriteDoubleOrTextValue(writer, value.Fill);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Flags under val may be a double or a string, as WriteDoubleOrTextValue picks.
    /// </summary>
    static void WriteNoteFlags(JsonWriter writer, Comments.NoteFlags value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Label != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
    }
    if(value.Flags != null){
    writer.WritePropertyName("val");
    WriteDoubleOrTextValue(writer, value.Flags);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Start goes under n_ and End under val, both written as strings, not numbers.
    /// </summary>
    static void WriteNoteRange(JsonWriter writer, Comments.NoteRange value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Start != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Start));
    }
    if(value.End != null){
    writer.WritePropertyName("val");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.End));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Kind goes under n_ and Value under val, both converted strings.
    /// </summary>
    static void WriteNoteExtent(JsonWriter writer, Comments.NoteExtent value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Kind != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Kind));
    }
    if(value.Value != null){
    writer.WritePropertyName("val");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Uses the same auto/indexed/rgb/theme/tint keys as WriteNoteStyle. Here n_ comes after tint
    /// and holds Text, and val holds Timing written as one scalar.
    /// </summary>
    static void WriteCommentNoteInfo(JsonWriter writer, Comments.CommentNoteInfo value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Label != null){
    writer.WritePropertyName("auto");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
    }
    if(value.Color != null){
    writer.WritePropertyName("indexed");
    WriteIntegerValue(writer, value.Color);
    }
    if(value.Size != null){
    writer.WritePropertyName("rgb");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Size));
    }
    if(value.Border != null){
    writer.WritePropertyName("theme");
    WriteIntegerValue(writer, value.Border);
    }
    if(value.Fill != null){
    writer.WritePropertyName("tint");
    WriteDoubleOrTextValue(writer, value.Fill);
    }
    if(value.Text != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
    }
    if(value.Timing != null){
    writer.WritePropertyName("val");
    // WriteCommentTiming writes a single value, not an object, so val ends up a string, a number
    // or null.
    WriteCommentTiming(writer, value.Timing);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Segments goes under c_ before Marker goes under n_. Here the array comes before the name,
    /// unlike most writers above.
    /// </summary>
    static void WriteCommentBlock(JsonWriter writer, Comments.CommentBlock value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Segments != null){
    writer.WritePropertyName("c_");
    WriteCommentEntries2(writer, value.Segments);
    }
    if(value.Marker != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Marker));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Runs goes under c_ as an array whose elements may be strings or thread objects, as
    /// WriteCommentSet picks per element. Kind goes under n_.
    /// </summary>
    static void WriteReplyPart(JsonWriter writer, Comments.ReplyPart value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Runs != null){
    writer.WritePropertyName("c_");
    WriteCommentSets(writer, value.Runs);
    }
    if(value.Kind != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Kind));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Runs goes under c_ as an array of CommentAnchor objects. Text goes under n_.
    /// </summary>
    static void WriteCommentEntry(JsonWriter writer, Comments.CommentEntry value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Runs != null){
    writer.WritePropertyName("c_");
    WriteCommentAnchors(writer, value.Runs);
    }
    if(value.Text != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Nullable members are checked with HasValue so that an unset value leaves out its key rather
    /// than writing null. Placement is checked against null, and its WriteValue overload follows
    /// its static type.
    /// </summary>
    static void WriteCommentOptions(JsonWriter writer, Comments.CommentOptions value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Visible.HasValue){
    writer.WritePropertyName("showShadow");
    // The nullable is passed as is; the HasValue guard above means a value is present when this
    // runs.
    writer.WriteValue(value.Visible);
    }
    if(value.Opacity.HasValue){
    writer.WritePropertyName("indicatorSize");
    writer.WriteValue(value.Opacity);
    }
    if(value.Placement != null){
    writer.WritePropertyName("indicatorColor");
    writer.WriteValue(value.Placement);
    }
    if(value.Locked.HasValue){
    writer.WritePropertyName("ignoreDefaultLocation");
    writer.WriteValue(value.Locked);
    }
    if(value.ZOrder.HasValue){
    writer.WritePropertyName("commentState");
    writer.WriteValue(value.ZOrder);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Same key layout as WriteCommentNoteInfo: Title under auto, TitleColor under indexed, Caption
    /// under rgb, CaptionColor under theme, Emphasis under tint, Note under n_ and Visual under val
    /// as a timing scalar.
    /// </summary>
    static void WriteCommentBody2(JsonWriter writer, Comments.CommentBody2 value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Title != null){
    writer.WritePropertyName("auto");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
    }
    if(value.TitleColor != null){
    writer.WritePropertyName("indexed");
    WriteIntegerValue(writer, value.TitleColor);
    }
    if(value.Caption != null){
    writer.WritePropertyName("rgb");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
    }
    if(value.CaptionColor != null){
    writer.WritePropertyName("theme");
    WriteIntegerValue(writer, value.CaptionColor);
    }
    if(value.Emphasis != null){
    writer.WritePropertyName("tint");
    WriteDoubleOrTextValue(writer, value.Emphasis);
    }
    if(value.Note != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Note));
    }
    if(value.Visual != null){
    writer.WritePropertyName("val");
    WriteCommentTiming(writer, value.Visual);
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Entries goes under c_ as an array of CommentEntry2 values. ThreadId goes under n_. Reached
    /// through WriteCommentSet, so threads can appear inside reply parts.
    /// </summary>
    static void WriteThread(JsonWriter writer, Comments.CommentThread value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.Entries != null){
    writer.WritePropertyName("c_");
    WriteCommentEntries2(writer, value.Entries);
    }
    if(value.ThreadId != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.ThreadId));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// Shares the ref/authorId/guid/shapeId/lossless keys with WriteCommentItem. FontName goes
    /// under ref, FontColor under authorId, Alignment under guid, BackColor under shapeId and Size
    /// as an options object under lossless. Notes goes under c_ and AnchorId under n_.
    /// </summary>
    static void WriteCommentAnchor(JsonWriter writer, Comments.CommentAnchor value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartObject();
    if(value.FontName != null){
    writer.WritePropertyName("ref");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FontName));
    }
    if(value.FontColor != null){
    writer.WritePropertyName("authorId");
    WriteIntegerValue(writer, value.FontColor);
    }
    if(value.Alignment != null){
    writer.WritePropertyName("guid");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment));
    }
    if(value.BackColor != null){
    writer.WritePropertyName("shapeId");
    WriteIntegerValue(writer, value.BackColor);
    }
    if(value.Size != null){
    writer.WritePropertyName("lossless");
    WriteCommentOptions(writer, value.Size);
    }
    if(value.Notes != null){
    writer.WritePropertyName("c_");
    WriteCommentNotes(writer, value.Notes);
    }
    if(value.AnchorId != null){
    writer.WritePropertyName("n_");
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AnchorId));
    }
    writer.WriteEndObject();
    }
    /// <summary>
    /// List writers share one pattern. A null list becomes null and an empty list becomes []. Each
    /// element goes through its element writer, so a null element shows up as null inside the
    /// array, and the array length matches the list count.
    /// </summary>
    static void WriteCommentEntries(JsonWriter writer, IReadOnlyList<Comments.CommentEntry> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentEntry(writer, item);
    }
    writer.WriteEndArray();
    }
    static void WriteCommentBodies(JsonWriter writer, IReadOnlyList<Comments.CommentBody> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentBody(writer, item);
    }
    writer.WriteEndArray();
    }
    /// <summary>
    /// Elements are strings, so each is converted and written directly with no element writer. For
    /// example, a two-string list becomes a two-item JSON array.
    /// </summary>
    static void WriteStrings(JsonWriter writer, IReadOnlyList<string> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(string item in value){
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(item));
    }
    writer.WriteEndArray();
    }
    static void WriteCommentItems(JsonWriter writer, IReadOnlyList<Comments.CommentItem> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentItem(writer, item);
    }
    writer.WriteEndArray();
    }
    static void WriteCommentReplies(JsonWriter writer, IReadOnlyList<Comments.CommentReply> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentReply(writer, item);
    }
    writer.WriteEndArray();
    }
    static void WriteReplyParts(JsonWriter writer, IReadOnlyList<Comments.ReplyPart> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteReplyPart(writer, item);
    }
    writer.WriteEndArray();
    }
    static void WriteCommentBlocks(JsonWriter writer, IReadOnlyList<Comments.CommentBlock> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentBlock(writer, item);
    }
    writer.WriteEndArray();
    }
    static void WriteCommentNoteInfos(JsonWriter writer, IReadOnlyList<Comments.CommentNoteInfo> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentNoteInfo(writer, item);
    }
    writer.WriteEndArray();
    }
    /// <summary>
    /// The elements are choice values, so this array can mix body objects, strings and nulls.
    /// </summary>
    static void WriteCommentEntries2(JsonWriter writer, IReadOnlyList<Comments.CommentEntry2> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentEntry2(writer, item);
    }
    writer.WriteEndArray();
    }
    /// <summary>
    /// The elements are choice values, so this array can mix strings, thread objects and nulls.
    /// </summary>
    static void WriteCommentSets(JsonWriter writer, IReadOnlyList<Comments.CommentSet> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentSet(writer, item);
    }
    writer.WriteEndArray();
    }
    static void WriteCommentAnchors(JsonWriter writer, IReadOnlyList<Comments.CommentAnchor> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentAnchor(writer, item);
    }
    writer.WriteEndArray();
    }
    static void WriteCommentNotes(JsonWriter writer, IReadOnlyList<Comments.CommentNote> value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    writer.WriteStartArray();
    foreach(var item in value){
    WriteCommentNote(writer, item);
    }
    writer.WriteEndArray();
    }
    /// <summary>
    /// Writes one token: LongValue when it has a value, else the converted TextValue, else null.
    /// For example, LongValue 7 with TextValue also set writes 7, and the text is dropped.
    /// </summary>
    static void WriteIntegerValue(JsonWriter writer, IntegerValue value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    if(value.LongValue.HasValue){
    writer.WriteValue(value.LongValue);
    return;
    }
    if(value.TextValue != null){
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
    return;
    }
    writer.WriteNull();
    }
    /// <summary>
    /// Same priority as WriteIntegerValue, with a double in place of a long. For example,
    /// DoubleValue null and TextValue set writes the converted text as a string.
    /// </summary>
    static void WriteDoubleOrTextValue(JsonWriter writer, DoubleOrTextValue value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    if(value.DoubleValue.HasValue){
    writer.WriteValue(value.DoubleValue);
    return;
    }
    if(value.TextValue != null){
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
    return;
    }
    writer.WriteNull();
    }
    /// <summary>
    /// The first set member wins, in the order Origin (string), then Scale, then Duration. For
    /// example, Origin null, Scale unset and Duration 2 writes 2. All three empty writes null.
    /// </summary>
    static void WriteCommentTiming(JsonWriter writer, Comments.CommentTiming value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    if(value.Origin != null){
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Origin));
    return;
    }
    if(value.Scale.HasValue){
    writer.WriteValue(value.Scale);
    return;
    }
    if(value.Duration.HasValue){
    writer.WriteValue(value.Duration);
    return;
    }
    writer.WriteNull();
    }
    /// <summary>
    /// Body wins over Text. When Body is set, a full CommentBody2 object is written and Text is
    /// ignored; otherwise Text is written as a string.
    /// </summary>
    static void WriteCommentEntry2(JsonWriter writer, Comments.CommentEntry2 value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    if(value.Body != null){
    WriteCommentBody2(writer, value.Body);
    return;
    }
    if(value.Text != null){
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
    return;
    }
    writer.WriteNull();
    }
    /// <summary>
    /// Name wins over Thread. A set holding both writes only the name string, and only a set
    /// without a name recurses into a thread object.
    /// </summary>
    static void WriteCommentSet(JsonWriter writer, Comments.CommentSet value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    if(value.Name != null){
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
    return;
    }
    if(value.Thread != null){
    WriteThread(writer, value.Thread);
    return;
    }
    writer.WriteNull();
    }
    /// <summary>
    /// Text wins over Author. When Text is null, Author is written as a full CommentReply object,
    /// so a note element can be either a string or an object.
    /// </summary>
    static void WriteCommentNote(JsonWriter writer, Comments.CommentNote value){
    if(value == null){
    writer.WriteNull();
    return;
    }
    if(value.Text != null){
    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
    return;
    }
    if(value.Author != null){
    WriteCommentReply(writer, value.Author);
    return;
    }
    writer.WriteNull();
    }
}
}
