/*
 * Builds a tree of comment model objects from a Newtonsoft.Json JsonReader, starting at
 * ReadCommentsPart, which is the only non-private method. Each object-shaped type has a pair of
 * methods. The outer reader checks for StartObject, records the depth, steps inside and verifies
 * the depth afterwards. The members loop switches on property names and descends into list
 * readers, union readers or further object readers, so the JSON is read in one forward pass. Every
 * method follows one contract: it starts on the first token of its value and returns on that
 * value's last token, so the caller's next Read moves past it. Values with an unexpected shape go
 * to UnknownValueHandler.SkipUnknownValue or SkipUnknownProperty. Truncation and misplaced-reader
 * conditions are thrown as exceptions built by handler.CreateException.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
	using System;
	using System.Collections.Generic;
	using GrapeCity.Documents.Excel.AutoIo.Comments;
		/// <summary>
		/// Every member is static and takes the reader and handler as arguments, so the loader
		/// holds no state of its own; all position information lives in the reader passed down the
		/// call chain.
		/// </summary>
		internal class CommentsJsonLoader
		{
			/// <summary>
			/// Reads the top-level comments object, whose n_ key fills Author and whose c_ key
			/// fills the Comments list of CommentEntry. It returns null when the value is not an
			/// object. It throws through the handler when input ends right after the opening brace,
			/// or when the members loop does not finish on this object's closing brace.
			/// </summary>
			public static CommentSheet ReadCommentsPart(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				// A fresh reader sits on None before its first Read, so this steps onto the first
				// token. The result of Read is not checked here; a stream with no tokens then
				// fails the StartObject test below instead.
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					// A value that is not an object, such as a bare string or an array, is not
					// treated as an error. The handler receives it with StartObjectMarker, and the
					// caller gets null rather than an empty CommentSheet.
					handler.SkipUnknownValue("SjsCtComments", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				CommentSheet result = new CommentSheet();
				// Depth of the StartObject token. Json.NET reports the matching EndObject at this
				// same depth, which is what the check after the members loop relies on.
				int depth = reader.Depth;
				// Steps from the opening brace onto the first PropertyName, or straight onto
				// EndObject for {}. In that case the loop returns at once and the sheet keeps its
				// default property values.
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				// The members loop must end on this object's EndObject and leave the reader there,
				// so the caller's own Read continues after the closing brace.
				CommentsJsonLoader.ReadCommentSheetMembers(reader, result, handler);
				// If the loop stopped anywhere other than this object's closing brace, the depths
				// differ and an exception replaces the partly filled result.
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Consumes one object's properties, from the first token after the opening brace up to
			/// the matching EndObject. Every case must leave the reader on the last token of the
			/// value it handled, because the loop's Read then expects to land on the next
			/// PropertyName or on EndObject.
			/// </summary>
			private static void ReadCommentSheetMembers(Newtonsoft.Json.JsonReader reader, CommentSheet target, UnknownValueHandler handler)
			{
				// The do-while tests the current token before reading, because the caller has
				// already advanced onto the first member. When Read returns false at end of input,
				// the loop simply ends.
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					// Only property names and the closing brace are legal at this level. Any other
					// token means an earlier step left the reader inside a value.
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					// Keys are compared exactly and case-sensitively. A key that appears twice is
					// read twice, and the later value overwrites the earlier one.
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							// Unknown keys go to the handler with the reader still on the
							// PropertyName. The following Read relies on the handler having
							// consumed that property's value; otherwise the value token would fail
							// the PropertyName check above.
							handler.SkipUnknownProperty("SjsCtComments", memberKey, reader);
							break;
						case "n_":
						{
							// Moves from the key onto its value. End of input at this point means
							// the key had no value, which is reported as truncation.
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								// An object or array where a string is expected is skipped through
								// the handler under the key name. Author then keeps whatever value
								// it held before.
								if (tokenType1 == Newtonsoft.Json.JsonToken.StartObject || tokenType1 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtComments", memberKey, reader);
								}
								else
								{
									// Any other scalar is turned into text with Convert.ToString,
									// so 42 gives "42" and true gives "True". The text then passes
									// through the ValueConverter instance parameterised with
									// XmlEntityEscaper before it is stored.
									target.Author = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								// An explicit JSON null clears Author. This differs from the
								// skipped object or array case, which leaves the property
								// untouched.
								target.Author = null;
							}
							break;
						}
						case "c_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								// Every non-null token, including a string or a number, is handed
								// to ReadCommentEntries. That method itself skips non-arrays and
								// returns null, so Comments can still be null when c_ is present.
								target.Comments = CommentsJsonLoader.ReadCommentEntries(reader, handler);
							}
							else
							{
								target.Comments = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads the object form of a CommentNote, with n_ as Author and c_ as the Parts list.
			/// It follows the same entry and exit rules as ReadCommentsPart, but reports skipped
			/// values under SjsCtRst.
			/// </summary>
			private static CommentReply ReadCommentReply(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					// Reached when the caller is not on an object. CommentNote's object branch
					// only calls this on StartObject, so from there the method always builds a
					// CommentReply.
					handler.SkipUnknownValue("SjsCtRst", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				CommentReply result = new CommentReply();
				// Captured before stepping inside, so it is the depth of this reply's opening
				// brace rather than of its first member.
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentReplyMembers(reader, result, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Uses the same key loop as the sheet reader, but here n_ and c_ map to
			/// CommentReply.Author and CommentReply.Parts. The same two keys therefore mean
			/// different properties depending on which object is being read.
			/// </summary>
			private static void ReadCommentReplyMembers(Newtonsoft.Json.JsonReader reader, CommentReply target, UnknownValueHandler handler)
			{
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							// The type name passed to the handler identifies the object being
							// read, SjsCtRst here, so a skipped key can be attributed to its
							// container.
							handler.SkipUnknownProperty("SjsCtRst", memberKey, reader);
							break;
						case "n_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType1 == Newtonsoft.Json.JsonToken.StartObject || tokenType1 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtRst", memberKey, reader);
								}
								else
								{
									// Same string path as the sheet's Author: Convert.ToString,
									// then the ValueConverter instance with XmlEntityEscaper.
									target.Author = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.Author = null;
							}
							break;
						}
						case "c_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								// ReadReplyParts returns on its EndArray, which is the last token
								// of this value. That keeps the loop's next Read in step with the
								// object's remaining keys.
								target.Parts = CommentsJsonLoader.ReadReplyParts(reader, handler);
							}
							else
							{
								target.Parts = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads one ReplyPart from a reply's c_ array. In this class its only caller is
			/// ReadReplyPartsElements, on a StartObject token.
			/// </summary>
			private static ReplyPart ReadReplyPart(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					handler.SkipUnknownValue("SjsJsonAnonymousType33", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				ReplyPart result = new ReplyPart();
				// The array reader relies on this method ending on the element's EndObject, so
				// that its own Read moves to the next element or to EndArray.
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadReplyPartMembers(reader, result, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// The switch lists c_ before n_, but keys are handled in whatever order they appear in
			/// the JSON. For example, {"n_":"x","c_":[]} sets Kind first and then Runs.
			/// </summary>
			private static void ReadReplyPartMembers(Newtonsoft.Json.JsonReader reader, ReplyPart target, UnknownValueHandler handler)
			{
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							handler.SkipUnknownProperty("SjsJsonAnonymousType33", memberKey, reader);
							break;
						case "c_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								// Runs is a list of CommentSet unions, so each element may be a
								// bare string name or a nested thread object.
								target.Runs = CommentsJsonLoader.ReadCommentSets(reader, handler);
							}
							else
							{
								target.Runs = null;
							}
							break;
						}
						case "n_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType2 == Newtonsoft.Json.JsonToken.StartObject || tokenType2 == Newtonsoft.Json.JsonToken.StartArray)
								{
									// A structured value under n_ is skipped, and Kind keeps its
									// previous value rather than becoming null.
									handler.SkipUnknownValue("SjsJsonAnonymousType33", memberKey, reader);
								}
								else
								{
									target.Kind = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.Kind = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads one element of the sheet's Comments list, whose c_ key holds CommentAnchor
			/// objects in Runs and whose n_ key holds Text.
			/// </summary>
			private static CommentEntry ReadCommentEntry(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					handler.SkipUnknownValue("SjsJsonAnonymousType5", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				CommentEntry result = new CommentEntry();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				// Any nested arrays or objects under c_ are fully consumed inside the members loop
				// before control returns here for the depth check.
				CommentsJsonLoader.ReadCommentEntryMembers(reader, result, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			private static void ReadCommentEntryMembers(Newtonsoft.Json.JsonReader reader, CommentEntry target, UnknownValueHandler handler)
			{
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							handler.SkipUnknownProperty("SjsJsonAnonymousType5", memberKey, reader);
							break;
						case "c_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								// Runs holds CommentAnchor elements here, a different element type
								// from ReplyPart.Runs even though the property name is the same.
								target.Runs = CommentsJsonLoader.ReadCommentAnchors(reader, handler);
							}
							else
							{
								target.Runs = null;
							}
							break;
						}
						case "n_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType2 == Newtonsoft.Json.JsonToken.StartObject || tokenType2 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType5", memberKey, reader);
								}
								else
								{
									// Text receives the escaped string form of any scalar, so a
									// number under n_ is stored as its digits.
									target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.Text = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads the object stored under an anchor's lossless key. Unlike the other objects,
			/// its keys carry typed scalars: two nullable bools, a nullable double, a nullable int
			/// and one plain string.
			/// </summary>
			private static CommentOptions ReadCommentOptions(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					// A non-object value under lossless, such as true, is skipped here under
					// StartObjectMarker. The anchor's Size then ends up null.
					handler.SkipUnknownValue("SjsCtLosslessComment", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				CommentOptions result = new CommentOptions();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentOptionsMembers(reader, result, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Each typed case wraps its conversion in a Nullable, so a missing key, a null and a
			/// skipped structured value can all leave the property without a value. Only the
			/// explicit null sets it to null actively.
			/// </summary>
			private static void ReadCommentOptionsMembers(Newtonsoft.Json.JsonReader reader, CommentOptions target, UnknownValueHandler handler)
			{
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							handler.SkipUnknownProperty("SjsCtLosslessComment", memberKey, reader);
							break;
						// The value of showShadow is stored in Visible.
						case "showShadow":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType1 == Newtonsoft.Json.JsonToken.StartObject || tokenType1 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtLosslessComment", memberKey, reader);
								}
								else
								{
									// Convert.ToBoolean takes a JSON boolean directly, and accepts
									// the strings "true" and "false" in any letter case. Another
									// string, such as "yes", throws FormatException, which is not
									// caught here. A number gives true unless it is zero.
									target.Visible = new System.Nullable<bool>(Convert.ToBoolean(reader.Value));
								}
							}
							else
							{
								target.Visible = null;
							}
							break;
						}
						case "indicatorSize":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType2 == Newtonsoft.Json.JsonToken.StartObject || tokenType2 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtLosslessComment", memberKey, reader);
								}
								else
								{
									target.Opacity = new System.Nullable<double>(Convert.ToDouble(reader.Value));
								}
							}
							else
							{
								target.Opacity = null;
							}
							break;
						}
						case "indicatorColor":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType3 = reader.TokenType;
							if (tokenType3 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType3 == Newtonsoft.Json.JsonToken.StartObject || tokenType3 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtLosslessComment", memberKey, reader);
								}
								else
								{
									// This is the only string member stored straight from
									// Convert.ToString, without the ValueConverter and
									// XmlEntityEscaper step the other text keys use.
									target.Placement = Convert.ToString(reader.Value);
								}
							}
							else
							{
								target.Placement = null;
							}
							break;
						}
						case "ignoreDefaultLocation":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType4 = reader.TokenType;
							if (tokenType4 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType4 == Newtonsoft.Json.JsonToken.StartObject || tokenType4 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtLosslessComment", memberKey, reader);
								}
								else
								{
									// The value of ignoreDefaultLocation is stored in Locked,
									// under the same Convert.ToBoolean rules as showShadow.
									target.Locked = new System.Nullable<bool>(Convert.ToBoolean(reader.Value));
								}
							}
							else
							{
								target.Locked = null;
							}
							break;
						}
						case "commentState":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType5 = reader.TokenType;
							if (tokenType5 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType5 == Newtonsoft.Json.JsonToken.StartObject || tokenType5 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtLosslessComment", memberKey, reader);
								}
								else
								{
									// The value of commentState is stored in ZOrder.
									// Convert.ToInt32 rounds a float to the nearest integer with
									// ties to even, so 2.5 becomes 2 and 3.5 becomes 4. It throws
									// OverflowException outside the int range, for example for
									// 3000000000.
									target.ZOrder = new System.Nullable<int>(Convert.ToInt32(reader.Value));
								}
							}
							else
							{
								target.ZOrder = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads the object form of a CommentEntry2 inside a thread's c_ list. It mixes four
			/// kinds of member: escaped strings (auto, rgb, n_), IntegerValue unions (indexed,
			/// theme), a DoubleOrTextValue (tint) and a CommentTiming (val).
			/// </summary>
			private static CommentBody2 ReadCommentBody2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					handler.SkipUnknownValue("SjsJsonAnonymousType94", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				CommentBody2 result = new CommentBody2();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				// All seven keys are single values or unions, so the members loop never descends
				// into an array from this object.
				CommentsJsonLoader.ReadCommentBody2Members(reader, result, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			private static void ReadCommentBody2Members(Newtonsoft.Json.JsonReader reader, CommentBody2 target, UnknownValueHandler handler)
			{
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							handler.SkipUnknownProperty("SjsJsonAnonymousType94", memberKey, reader);
							break;
						case "auto":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType1 == Newtonsoft.Json.JsonToken.StartObject || tokenType1 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType94", memberKey, reader);
								}
								else
								{
									// The value of auto is stored in Title as escaped text.
									target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.Title = null;
							}
							break;
						}
						case "indexed":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								// Non-null tokens go to ReadIntegerValue, which returns an
								// IntegerValue in every case. A float or an object is skipped
								// inside it and yields an IntegerValue with neither member set,
								// not null.
								target.TitleColor = CommentsJsonLoader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.TitleColor = null;
							}
							break;
						}
						case "rgb":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType3 = reader.TokenType;
							if (tokenType3 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType3 == Newtonsoft.Json.JsonToken.StartObject || tokenType3 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType94", memberKey, reader);
								}
								else
								{
									// The value of rgb is stored in Caption as escaped text, so a
									// string or a number both end up as a string.
									target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.Caption = null;
							}
							break;
						}
						case "theme":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType4 = reader.TokenType;
							if (tokenType4 != Newtonsoft.Json.JsonToken.Null)
							{
								// The value of theme is stored in CaptionColor, read by the same
								// union reader as indexed.
								target.CaptionColor = CommentsJsonLoader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.CaptionColor = null;
							}
							break;
						}
						case "tint":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType5 = reader.TokenType;
							if (tokenType5 != Newtonsoft.Json.JsonToken.Null)
							{
								// The value of tint goes to ReadDoubleOrTextValue. Both -0.25 and
								// 1 end up in DoubleValue, and a string ends up in TextValue.
								target.Emphasis = CommentsJsonLoader.ReadDoubleOrTextValue(reader, handler);
							}
							else
							{
								target.Emphasis = null;
							}
							break;
						}
						case "n_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType6 = reader.TokenType;
							if (tokenType6 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType6 == Newtonsoft.Json.JsonToken.StartObject || tokenType6 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType94", memberKey, reader);
								}
								else
								{
									target.Note = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.Note = null;
							}
							break;
						}
						case "val":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType7 = reader.TokenType;
							if (tokenType7 != Newtonsoft.Json.JsonToken.Null)
							{
								// The value of val goes to the CommentTiming union, whose member
								// is chosen by token type alone.
								target.Visual = CommentsJsonLoader.ReadCommentTiming(reader, handler);
							}
							else
							{
								target.Visual = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads the object form of a CommentSet, with c_ as a list of CommentEntry2 unions in
			/// Entries and n_ as ThreadId.
			/// </summary>
			private static CommentThread ReadCommentThread(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					handler.SkipUnknownValue("SjsJsonAnonymousType98", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				CommentThread result = new CommentThread();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentThreadMembers(reader, result, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Reaching this loop means the thread sits three array levels below an anchor's notes
			/// (notes, reply parts, sets), so a depth mismatch here aborts the whole sheet read.
			/// </summary>
			private static void ReadCommentThreadMembers(Newtonsoft.Json.JsonReader reader, CommentThread target, UnknownValueHandler handler)
			{
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							handler.SkipUnknownProperty("SjsJsonAnonymousType98", memberKey, reader);
							break;
						case "c_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								// Entries elements may be strings or objects, because
								// ReadCommentEntries2Elements accepts both token kinds.
								target.Entries = CommentsJsonLoader.ReadCommentEntries2(reader, handler);
							}
							else
							{
								target.Entries = null;
							}
							break;
						}
						case "n_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType2 == Newtonsoft.Json.JsonToken.StartObject || tokenType2 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType98", memberKey, reader);
								}
								else
								{
									target.ThreadId = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.ThreadId = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads one element of a CommentEntry's Runs list. It is the object with the most
			/// keys: ref, guid and n_ are escaped strings, authorId and shapeId are IntegerValue
			/// unions, lossless is a nested CommentOptions object and c_ is the CommentNote list.
			/// </summary>
			private static CommentAnchor ReadCommentAnchor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
				{
					handler.SkipUnknownValue("SjsJsonAnonymousType101", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
					return null;
				}
				CommentAnchor result = new CommentAnchor();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentAnchorMembers(reader, result, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			private static void ReadCommentAnchorMembers(Newtonsoft.Json.JsonReader reader, CommentAnchor target, UnknownValueHandler handler)
			{
				do
				{
					Newtonsoft.Json.JsonToken tokenType = reader.TokenType;
					if (tokenType != Newtonsoft.Json.JsonToken.PropertyName)
					{
						if (tokenType == Newtonsoft.Json.JsonToken.EndObject)
						{
							return;
						}
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
					string memberKey = ((string)reader.Value);
					switch (memberKey)
					{
						default:
							handler.SkipUnknownProperty("SjsJsonAnonymousType101", memberKey, reader);
							break;
						case "ref":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType1 = reader.TokenType;
							if (tokenType1 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType1 == Newtonsoft.Json.JsonToken.StartObject || tokenType1 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType101", memberKey, reader);
								}
								else
								{
									// The value of ref is stored in FontName.
									target.FontName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.FontName = null;
							}
							break;
						}
						case "authorId":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType2 = reader.TokenType;
							if (tokenType2 != Newtonsoft.Json.JsonToken.Null)
							{
								// The value of authorId is stored in FontColor as an IntegerValue,
								// so both 3 and "3" are accepted, in different members.
								target.FontColor = CommentsJsonLoader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.FontColor = null;
							}
							break;
						}
						case "guid":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType3 = reader.TokenType;
							if (tokenType3 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType3 == Newtonsoft.Json.JsonToken.StartObject || tokenType3 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType101", memberKey, reader);
								}
								else
								{
									// The value of guid is stored in Alignment as escaped text.
									target.Alignment = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.Alignment = null;
							}
							break;
						}
						case "shapeId":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType4 = reader.TokenType;
							if (tokenType4 != Newtonsoft.Json.JsonToken.Null)
							{
								// The value of shapeId is stored in BackColor, using the same
								// union rules as authorId.
								target.BackColor = CommentsJsonLoader.ReadIntegerValue(reader, handler);
							}
							else
							{
								target.BackColor = null;
							}
							break;
						}
						case "lossless":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType5 = reader.TokenType;
							if (tokenType5 != Newtonsoft.Json.JsonToken.Null)
							{
								// The value of lossless is read into Size as a CommentOptions
								// object. If the value is not an object, ReadCommentOptions skips
								// it and returns null.
								target.Size = CommentsJsonLoader.ReadCommentOptions(reader, handler);
							}
							else
							{
								target.Size = null;
							}
							break;
						}
						case "c_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType6 = reader.TokenType;
							if (tokenType6 != Newtonsoft.Json.JsonToken.Null)
							{
								// Notes elements are CommentNote unions: an object becomes a
								// reply, and a string becomes plain text.
								target.Notes = CommentsJsonLoader.ReadCommentNotes(reader, handler);
							}
							else
							{
								target.Notes = null;
							}
							break;
						}
						case "n_":
						{
							if (!reader.Read())
							{
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							Newtonsoft.Json.JsonToken tokenType7 = reader.TokenType;
							if (tokenType7 != Newtonsoft.Json.JsonToken.Null)
							{
								if (tokenType7 == Newtonsoft.Json.JsonToken.StartObject || tokenType7 == Newtonsoft.Json.JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsJsonAnonymousType101", memberKey, reader);
								}
								else
								{
									// n_ on an anchor fills AnchorId; on the other objects the
									// same key fills Author, Text, Kind, ThreadId or Note.
									target.AnchorId = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
								}
							}
							else
							{
								target.AnchorId = null;
							}
							break;
						}
					}
				}
				while (reader.Read());
			}
			/// <summary>
			/// Array counterpart of the object readers. It returns null for a non-array after
			/// handing the value to the handler; otherwise it returns the List it built, exposed as
			/// IReadOnlyList. That list is empty for [], never null.
			/// </summary>
			private static IReadOnlyList<CommentEntry> ReadCommentEntries(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				// Unlike the object readers, this checks the result of Read, so a stream with no
				// tokens is reported as truncation rather than passed to the handler.
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read())
				{
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
				{
					handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType5", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
					return null;
				}
				System.Collections.Generic.List<CommentEntry> ret = new System.Collections.Generic.List<CommentEntry>();
				// Depth of the StartArray token; the matching EndArray reports the same depth.
				int depth = reader.Depth;
				// Steps into the array. For [] this lands directly on EndArray, and the elements
				// loop returns without adding anything.
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentEntriesElements(reader, ret, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return ret;
			}
			/// <summary>
			/// Keeps one list slot per array element. Objects are read into CommentEntry, while
			/// JSON nulls and unsupported tokens both become null entries. For example,
			/// [{"n_":"a"}, null, 7] yields three entries, the second and third null, with 7 passed
			/// to the handler first.
			/// </summary>
			private static void ReadCommentEntriesElements(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<CommentEntry> list, UnknownValueHandler handler)
			{
				do
				{
					CommentEntry obj;
					switch (reader.TokenType)
					{
						default:
							// ArrayElementMarker tells the handler that the value sits in an array
							// position rather than under a property name.
							handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType5", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.StartObject:
							obj = CommentsJsonLoader.ReadCommentEntry(reader, handler);
							break;
						case Newtonsoft.Json.JsonToken.Null:
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.EndArray:
							// Returning on EndArray leaves that token for the depth check in the
							// outer reader. If input ends first, the while condition stops the
							// loop without reaching this line.
							return;
					}
					// Null entries are added too, so the list index of each item matches its
					// position in the JSON array.
					list.Add(obj);
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads the Parts array of a reply. Only object elements produce ReplyPart instances;
			/// strings and numbers are skipped and stored as null.
			/// </summary>
			private static IReadOnlyList<ReplyPart> ReadReplyParts(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read())
				{
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
				{
					handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType33", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
					return null;
				}
				System.Collections.Generic.List<ReplyPart> ret = new System.Collections.Generic.List<ReplyPart>();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadReplyPartsElements(reader, ret, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				// The returned list can contain null slots, so consumers of Parts must handle null
				// elements.
				return ret;
			}
			private static void ReadReplyPartsElements(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<ReplyPart> list, UnknownValueHandler handler)
			{
				do
				{
					ReplyPart obj;
					switch (reader.TokenType)
					{
						default:
							handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType33", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.StartObject:
							obj = CommentsJsonLoader.ReadReplyPart(reader, handler);
							break;
						case Newtonsoft.Json.JsonToken.Null:
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.EndArray:
							return;
					}
					list.Add(obj);
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads a thread's c_ array into CommentEntry2 unions, with skipped values reported
			/// under the list name the handler receives.
			/// </summary>
			private static IReadOnlyList<CommentEntry2> ReadCommentEntries2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read())
				{
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
				{
					handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType93", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
					return null;
				}
				System.Collections.Generic.List<CommentEntry2> ret = new System.Collections.Generic.List<CommentEntry2>();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentEntries2Elements(reader, ret, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return ret;
			}
			/// <summary>
			/// Same slot-per-element rule as the other element loops. Here a string element is read
			/// like an object, because CommentEntry2 stores a bare string as Text.
			/// </summary>
			private static void ReadCommentEntries2Elements(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<CommentEntry2> list, UnknownValueHandler handler)
			{
				do
				{
					CommentEntry2 obj;
					switch (reader.TokenType)
					{
						default:
							handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType93", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.StartObject:
						// A string falls through to the same call as StartObject;
						// ReadCommentEntry2 then chooses Text or Body by token type.
						case Newtonsoft.Json.JsonToken.String:
							obj = CommentsJsonLoader.ReadCommentEntry2(reader, handler);
							break;
						case Newtonsoft.Json.JsonToken.Null:
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.EndArray:
							return;
					}
					// Even an element read as a union is never null here unless the token was null
					// or unsupported, because ReadCommentEntry2 always returns an instance.
					list.Add(obj);
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads a reply part's c_ array into CommentSet unions, following the same
			/// null-or-list contract as the other array readers.
			/// </summary>
			private static IReadOnlyList<CommentSet> ReadCommentSets(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read())
				{
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
				{
					handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType97", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
					return null;
				}
				System.Collections.Generic.List<CommentSet> ret = new System.Collections.Generic.List<CommentSet>();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentSetsElements(reader, ret, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return ret;
			}
			private static void ReadCommentSetsElements(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<CommentSet> list, UnknownValueHandler handler)
			{
				do
				{
					CommentSet obj;
					switch (reader.TokenType)
					{
						default:
							handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType97", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.StartObject:
						// A string element becomes a CommentSet with only Name set, and an object
						// element becomes one with only Thread set.
						case Newtonsoft.Json.JsonToken.String:
							obj = CommentsJsonLoader.ReadCommentSet(reader, handler);
							break;
						case Newtonsoft.Json.JsonToken.Null:
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.EndArray:
							return;
					}
					list.Add(obj);
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads a comment entry's c_ array. Like ReplyParts, it accepts only objects, so a
			/// string element is skipped and stored as null.
			/// </summary>
			private static IReadOnlyList<CommentAnchor> ReadCommentAnchors(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read())
				{
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
				{
					handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType101", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
					return null;
				}
				System.Collections.Generic.List<CommentAnchor> ret = new System.Collections.Generic.List<CommentAnchor>();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentAnchorsElements(reader, ret, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return ret;
			}
			/// <summary>
			/// Each object element goes through ReadCommentAnchor, which ends on the element's
			/// EndObject, ready for the loop's Read.
			/// </summary>
			private static void ReadCommentAnchorsElements(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<CommentAnchor> list, UnknownValueHandler handler)
			{
				do
				{
					CommentAnchor obj;
					switch (reader.TokenType)
					{
						default:
							handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType101", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.StartObject:
							obj = CommentsJsonLoader.ReadCommentAnchor(reader, handler);
							break;
						case Newtonsoft.Json.JsonToken.Null:
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.EndArray:
							return;
					}
					list.Add(obj);
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads an anchor's c_ array into CommentNote unions. It is the deepest list under an
			/// anchor that can again contain replies.
			/// </summary>
			private static IReadOnlyList<CommentNote> ReadCommentNotes(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read())
				{
					throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
				{
					handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType109", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
					return null;
				}
				System.Collections.Generic.List<CommentNote> ret = new System.Collections.Generic.List<CommentNote>();
				int depth = reader.Depth;
				if (!reader.Read())
				{
					throw handler.CreateException("Error reading from JsonReader. File was truncated.");
				}
				CommentsJsonLoader.ReadCommentNotesElements(reader, ret, handler);
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return ret;
			}
			private static void ReadCommentNotesElements(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<CommentNote> list, UnknownValueHandler handler)
			{
				do
				{
					CommentNote obj;
					switch (reader.TokenType)
					{
						default:
							handler.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType109", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.StartObject:
						// Strings and objects are both accepted; other scalars, such as numbers or
						// booleans, are skipped and stored as null.
						case Newtonsoft.Json.JsonToken.String:
							obj = CommentsJsonLoader.ReadCommentNote(reader, handler);
							break;
						case Newtonsoft.Json.JsonToken.Null:
							obj = null;
							break;
						case Newtonsoft.Json.JsonToken.EndArray:
							return;
					}
					list.Add(obj);
				}
				while (reader.Read());
			}
			/// <summary>
			/// Reads a scalar that may be an integer or a string into an IntegerValue, setting at
			/// most one of LongValue and TextValue. Unlike the object readers, it does not step
			/// inside anything: the depth is taken at the current token, and the method returns on
			/// that same token.
			/// </summary>
			private static IntegerValue ReadIntegerValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				int depth = reader.Depth;
				// The instance is created before the switch, so every branch, including the
				// skipping and null branches, returns a non-null IntegerValue.
				IntegerValue result = new IntegerValue();
				switch (reader.TokenType)
				{
					default:
						// Floats, booleans, objects and arrays land here. For example, 1.5 is
						// handed to the handler, and the returned IntegerValue has neither member
						// set.
						handler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
						break;
					case Newtonsoft.Json.JsonToken.Integer:
						// For example, 42 gives LongValue 42 with TextValue left unset.
						result.LongValue = new System.Nullable<long>(Convert.ToInt64(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.String:
						result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.Null:
						break;
				}
				// For scalar tokens the depth cannot change. The check guards the default branch,
				// which relies on the handler finishing on the skipped value's closing token at
				// the starting depth.
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Like ReadIntegerValue, but both integer and float tokens are stored as a double, so
			/// 3 and 3.0 produce the same DoubleValue.
			/// </summary>
			private static DoubleOrTextValue ReadDoubleOrTextValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				int depth = reader.Depth;
				DoubleOrTextValue result = new DoubleOrTextValue();
				switch (reader.TokenType)
				{
					default:
						// Booleans and structured values are skipped under the SjsNumber name,
						// leaving both members unset.
						handler.SkipUnknownValue("SjsNumber", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
						break;
					case Newtonsoft.Json.JsonToken.Integer:
					case Newtonsoft.Json.JsonToken.Float:
						result.DoubleValue = new System.Nullable<double>(Convert.ToDouble(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.String:
						result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.Null:
						break;
				}
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Three-way union chosen purely by token type: a string sets Origin, a float sets
			/// Scale and an integer sets Duration. So 2.0 and 2 land in different members, because
			/// Json.NET reads a number with a decimal point as Float.
			/// </summary>
			private static CommentTiming ReadCommentTiming(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				int depth = reader.Depth;
				CommentTiming result = new CommentTiming();
				switch (reader.TokenType)
				{
					default:
						handler.SkipUnknownValue("SjsJsonAnonymousType91", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
						break;
					case Newtonsoft.Json.JsonToken.String:
						result.Origin = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.Float:
						// Only this branch fills Scale, so after a read exactly one of Origin,
						// Scale and Duration can hold a value.
						result.Scale = new System.Nullable<double>(Convert.ToDouble(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.Integer:
						result.Duration = new System.Nullable<long>(Convert.ToInt64(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.Null:
						break;
				}
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Union for one thread entry. An object goes through ReadCommentBody2 into Body, and a
			/// string becomes escaped Text; a null token gives an instance with neither member set.
			/// </summary>
			private static CommentEntry2 ReadCommentEntry2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				int depth = reader.Depth;
				CommentEntry2 result = new CommentEntry2();
				switch (reader.TokenType)
				{
					default:
						handler.SkipUnknownValue("SjsJsonAnonymousType93", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
						break;
					case Newtonsoft.Json.JsonToken.StartObject:
						// ReadCommentBody2 cannot return null here, because the token is already
						// StartObject. It either fills a body and ends on the matching EndObject
						// at this same depth, or it throws.
						result.Body = CommentsJsonLoader.ReadCommentBody2(reader, handler);
						break;
					case Newtonsoft.Json.JsonToken.String:
						result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.Null:
						break;
				}
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Union for one element of a ReplyPart's Runs: a string becomes Name, and an object is
			/// read by ReadCommentThread into Thread.
			/// </summary>
			private static CommentSet ReadCommentSet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				int depth = reader.Depth;
				CommentSet result = new CommentSet();
				switch (reader.TokenType)
				{
					default:
						handler.SkipUnknownValue("SjsJsonAnonymousType97", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
						break;
					case Newtonsoft.Json.JsonToken.String:
						result.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.StartObject:
						// The nested thread can itself contain further arrays, but it still
						// returns on its own EndObject, which keeps the depth check below valid.
						result.Thread = CommentsJsonLoader.ReadCommentThread(reader, handler);
						break;
					case Newtonsoft.Json.JsonToken.Null:
						break;
				}
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
			/// <summary>
			/// Union for one anchor note: an object is read as a CommentReply into Author, and a
			/// string becomes escaped Text.
			/// </summary>
			private static CommentNote ReadCommentNote(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
				{
					reader.Read();
				}
				int depth = reader.Depth;
				CommentNote result = new CommentNote();
				switch (reader.TokenType)
				{
					default:
						handler.SkipUnknownValue("SjsJsonAnonymousType109", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
						break;
					case Newtonsoft.Json.JsonToken.StartObject:
						// A reply's Parts can lead back down to threads and entries, so this call
						// is where the recursive descent under an anchor continues.
						result.Author = CommentsJsonLoader.ReadCommentReply(reader, handler);
						break;
					case Newtonsoft.Json.JsonToken.String:
						result.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
						break;
					case Newtonsoft.Json.JsonToken.Null:
						break;
				}
				// The same depth guard ends every union reader. A nested object read has to leave
				// the reader on the EndObject that matches the StartObject this method started on.
				if (reader.Depth != depth)
				{
					throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
				}
				return result;
			}
		}
}
