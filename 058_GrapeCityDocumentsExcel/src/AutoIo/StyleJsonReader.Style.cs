/*
 * Fills a ColumnSpec from the JSON object that a Newtonsoft JsonReader is walking through. It
 * handles one property per pass and stops at the closing brace. Each recognised property name sets
 * exactly one field of the target. Plain scalars are turned into double, int, bool or string with
 * System.Convert, and nested values go to Read helpers of this partial class. A null token clears
 * the field. Names with no case are kept whole as JTokens in the Extras JObject, so no input
 * property is silently dropped.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo {
	partial class StyleJsonReader {
		/// <summary>
		/// The reader must already be past the object's StartObject token, on its first
		/// PropertyName or on EndObject. If it still sits on StartObject, the outer default case
		/// throws straight away. The method returns with the reader on the EndObject token, so the
		/// caller's next Read moves past this object. Fields of b that no property names are left
		/// as they were, so a caller can pre-fill defaults.
		/// </summary>
		private static void PopulateStyle(JsonReader reader,GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec b,UnknownValueHandler handler) {
			// A do-while is used because the first token is examined before any Read. After every
			// case the loop's own Read moves to the next PropertyName or to EndObject. If the
			// stream ends before EndObject, Read returns false and the method returns quietly with
			// b partly filled, with no truncation error.
			do {
				switch(reader.TokenType) {
					// Only property names and the closing brace are valid at this level. Every
					// case below reads the value itself, so the loop never lands on a value token.
					case JsonToken.PropertyName:
					// The name is read before the Read in each case moves the reader on, because
					// that Read replaces reader.Value with the property's value.
					string propertyName=(string)reader.Value;
					switch(propertyName) {
						// The JSON names and the field names they fill do not line up one to one:
						// "marginTop" lands in Left, "marginRight" in Top, and so on. Each case
						// must be read for its own target. Two names may also fill related fields
						// in different ways. If the same name appears twice, the later value
						// overwrites the earlier one.
						case "marginTop":
							// Read returning false right after a property name means the value is
							// missing. This is reported through handler.CreateException, not
							// through a Newtonsoft exception. The same guard opens every case.
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit JSON null sets the field back to no value. This differs
							// from omitting the property, which leaves whatever b already held.
							if(reader.TokenType==JsonToken.Null) {
								b.Left=default(Nullable<Double>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Left=Convert.ToDouble(reader.Value);
							}
							// This break leaves only the inner switch. The outer break then passes
							// control to the while condition, which reads the next token.
							break;
						case "marginRight":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Top=default(Nullable<Double>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Top=Convert.ToDouble(reader.Value);
							}
							break;
						case "marginBottom":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Width=default(Nullable<Double>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Width=Convert.ToDouble(reader.Value);
							}
							break;
						case "marginLeft":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Height=default(Nullable<Double>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Height=Convert.ToDouble(reader.Value);
							}
							break;
						// String targets take any scalar through Convert.ToString. An Integer
						// token 5 becomes "5" and a Boolean true becomes "True", so the field can
						// hold text that was never a JSON string.
						case "buttonBackColor":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Caption=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Caption=Convert.ToString(reader.Value);
							}
							break;
						case "padding":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Prefix=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Prefix=Convert.ToString(reader.Value);
							}
							break;
						// "selectedBackColor" fills Suffix and "selectedForeColor" fills Format;
						// both use the same string path as the case above.
						case "selectedBackColor":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Suffix=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Suffix=Convert.ToString(reader.Value);
							}
							break;
						case "selectedForeColor":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Format=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Format=Convert.ToString(reader.Value);
							}
							break;
						// Convert.ToInt32 rounds a Float token to the nearest even integer: 2.7
						// gives 3, 2.5 gives 2 and 3.5 gives 4. An Integer token outside the Int32
						// range, such as 3000000000, throws OverflowException.
						case "selectionMode":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Level=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Level=Convert.ToInt32(reader.Value);
							}
							break;
						// Unlike the scalar cases, there is no object or array check here. Any
						// non-null token, including StartArray, goes to ReadStringOrAnyArray,
						// which must consume the whole value and leave the reader on its last
						// token.
						case "caption":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Font=null;
							}else {
								b.Font=ReadStringOrAnyArray(reader,handler);
							}
							break;
						// "textTrue", "textIndeterminate" and "textFalse" fill Color, Pattern and
						// Alignment with the same string conversion.
						case "textTrue":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Color=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Color=Convert.ToString(reader.Value);
							}
							break;
						case "textIndeterminate":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Pattern=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Pattern=Convert.ToString(reader.Value);
							}
							break;
						case "textFalse":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Alignment=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Alignment=Convert.ToString(reader.Value);
							}
							break;
						// Convert.ToBoolean accepts a Boolean token directly, treats an Integer 0
						// as false and any other number as true, and parses the strings "true" or
						// "false" ignoring case. Any other string, such as "yes", throws
						// FormatException.
						case "isThreeState":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Wrap=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Wrap=Convert.ToBoolean(reader.Value);
							}
							break;
						// "editorValueType", "itemHeight" and "maxDropDownItems" all land in Int32
						// fields (MinValue, MaxValue, Order), with the same rounding and overflow
						// rules shown for "selectionMode".
						case "editorValueType":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.MinValue=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.MinValue=Convert.ToInt32(reader.Value);
							}
							break;
						case "itemHeight":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.MaxValue=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.MaxValue=Convert.ToInt32(reader.Value);
							}
							break;
						// "editable" fills Required. Like every Boolean case, the field stays a
						// nullable bool, so null and absent are both kept apart from false.
						case "editable":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Required=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Required=Convert.ToBoolean(reader.Value);
							}
							break;
						case "maxDropDownItems":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Order=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Order=Convert.ToInt32(reader.Value);
							}
							break;
						case "linkColor":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Title=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Title=Convert.ToString(reader.Value);
							}
							break;
						case "visitedLinkColor":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Subtitle=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Subtitle=Convert.ToString(reader.Value);
							}
							break;
						case "linkToolTip":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Note=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Note=Convert.ToString(reader.Value);
							}
							break;
						// "target" fills Count as an Int32. A Float such as 4.5 rounds to 4 and a
						// numeric String is parsed.
						case "target":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Count=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Count=Convert.ToInt32(reader.Value);
							}
							break;
						case "link":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Placeholder=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Placeholder=Convert.ToString(reader.Value);
							}
							break;
						case "activeOnClick":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Visible=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Visible=Convert.ToBoolean(reader.Value);
							}
							break;
						// The layout value of any shape goes to ReadTemplateLayout, and its result
						// is stored in Fill. No object or array check is done here, so that helper
						// decides what shapes it accepts.
						case "layout":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Fill=null;
							}else {
								b.Fill=ReadTemplateLayout(reader,handler);
							}
							break;
						// "resolver" and "resolvor" are separate cases that both call
						// ReadTemplateDataResolver. The first fills NumberFormat and the second
						// DisplayFormat, so an input carrying both spellings sets both fields.
						case "resolver":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.NumberFormat=null;
							}else {
								b.NumberFormat=ReadTemplateDataResolver(reader,handler);
							}
							break;
						case "resolvor":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.DisplayFormat=null;
							}else {
								b.DisplayFormat=ReadTemplateDataResolver(reader,handler);
							}
							break;
						// "editorType" fills IndentLevel, again through Convert.ToInt32.
						case "editorType":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.IndentLevel=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.IndentLevel=Convert.ToInt32(reader.Value);
							}
							break;
						// "format" fills Description, not Format. Format is filled by
						// "selectedForeColor".
						case "format":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Description=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Description=Convert.ToString(reader.Value);
							}
							break;
						case "boxSize":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Value=null;
							}else {
								b.Value=ReadNumber(reader,handler);
							}
							break;
						case "direction":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Ordinal=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Ordinal=Convert.ToInt32(reader.Value);
							}
							break;
						// "isFlowLayout" fills Selected.
						case "isFlowLayout":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Selected=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Selected=Convert.ToBoolean(reader.Value);
							}
							break;
						// The items value goes whole to ReadAnyCellTypeItemChoices, and the
						// returned collection replaces Cells. It is not merged with any Cells
						// already on b.
						case "items":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Cells=null;
							}else {
								b.Cells=ReadAnyCellTypeItemChoices(reader,handler);
							}
							break;
						// itemSpacing is parsed by ReadItemSpacing into Background. Like the other
						// helper-based cases, a null token clears the field and every other token
						// is left to the helper.
						case "itemSpacing":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Background=null;
							}else {
								b.Background=ReadItemSpacing(reader,handler);
							}
							break;
						// "maxColumnCount" and "maxRowCount" fill the double fields X and Y. An
						// Integer token 4 is stored as 4.0.
						case "maxColumnCount":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.X=default(Nullable<Double>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.X=Convert.ToDouble(reader.Value);
							}
							break;
						case "maxRowCount":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Y=default(Nullable<Double>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Y=Convert.ToDouble(reader.Value);
							}
							break;
						// "text" fills Tooltip and "textAlign" fills the Int32 Index. A textAlign
						// string such as "1" is parsed, while a non-numeric string throws
						// FormatException.
						case "text":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Tooltip=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Tooltip=Convert.ToString(reader.Value);
							}
							break;
						case "textAlign":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Index=default(Nullable<Int32>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Index=Convert.ToInt32(reader.Value);
							}
							break;
						// "typeName" is stored as a plain string in Identifier. It is a field like
						// the others here and does not choose how the remaining properties are
						// read.
						case "typeName":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Identifier=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Identifier=Convert.ToString(reader.Value);
							}
							break;
						// "allowFloat" fills Hidden and "forStartDate" fills Protected, both as
						// nullable bools.
						case "allowFloat":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Hidden=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Hidden=Convert.ToBoolean(reader.Value);
							}
							break;
						case "forStartDate":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Protected=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Protected=Convert.ToBoolean(reader.Value);
							}
							break;
						// This case and the next four ("leftTextStyle", "topTextStyle",
						// "rightTextStyle", "bottomTextStyle", "insideTextStyle") all go through
						// ReadProjectTaskbarTextStyle. They fill BorderLeft, BorderRight,
						// BorderTop, BorderBottom and BorderDiagonal in that order, so
						// "topTextStyle" sets BorderRight.
						case "leftTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.BorderLeft=null;
							}else {
								b.BorderLeft=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						case "topTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.BorderRight=null;
							}else {
								b.BorderRight=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						case "rightTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.BorderTop=null;
							}else {
								b.BorderTop=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						case "bottomTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.BorderBottom=null;
							}else {
								b.BorderBottom=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						case "insideTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.BorderDiagonal=null;
							}else {
								b.BorderDiagonal=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						// This case and the next four Boolean cases fill DiagonalUp, DiagonalDown,
						// Outline, Shadow and Hyperlink in turn, each with the same null, object
						// and conversion handling.
						case "showDefaultTips":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.DiagonalUp=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.DiagonalUp=Convert.ToBoolean(reader.Value);
							}
							break;
						case "allowMoveOrResizeTask":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.DiagonalDown=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.DiagonalDown=Convert.ToBoolean(reader.Value);
							}
							break;
						case "allowLinkTask":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Outline=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Outline=Convert.ToBoolean(reader.Value);
							}
							break;
						case "allowChangeProgress":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Shadow=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Shadow=Convert.ToBoolean(reader.Value);
							}
							break;
						case "allowDragNewTask":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Hyperlink=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Hyperlink=Convert.ToBoolean(reader.Value);
							}
							break;
						// "backColor" fills BorderColor as a string. A numeric color value would
						// be stored as its decimal text.
						case "backColor":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.BorderColor=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.BorderColor=Convert.ToString(reader.Value);
							}
							break;
						// The three tier styles reuse ReadProjectTaskbarTextStyle and fill
						// OuterLeft, OuterRight and OuterTop.
						case "topTierTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.OuterLeft=null;
							}else {
								b.OuterLeft=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						case "middleTierTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.OuterRight=null;
							}else {
								b.OuterRight=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						case "bottomTierTextStyle":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.OuterTop=null;
							}else {
								b.OuterTop=ReadProjectTaskbarTextStyle(reader,handler);
							}
							break;
						// "allowDragScroll" fills ShowBorders.
						case "allowDragScroll":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.ShowBorders=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.ShowBorders=Convert.ToBoolean(reader.Value);
							}
							break;
						// "maxSize" is stored as a double in Rotation. Integer input such as 90 is
						// kept as 90.0.
						case "maxSize":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Rotation=default(Nullable<Double>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Rotation=Convert.ToDouble(reader.Value);
							}
							break;
						// "accept" fills the string TextAlignment. The four cases after it fill
						// the Boolean fields Justify, WrapText and ShrinkToFit and the string
						// Orientation.
						case "accept":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.TextAlignment=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.TextAlignment=Convert.ToString(reader.Value);
							}
							break;
						case "isPreviewEnabled":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Justify=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Justify=Convert.ToBoolean(reader.Value);
							}
							break;
						case "isDownloadEnabled":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.WrapText=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.WrapText=Convert.ToBoolean(reader.Value);
							}
							break;
						case "isClearEnabled":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.ShrinkToFit=default(Nullable<Boolean>);
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.ShrinkToFit=Convert.ToBoolean(reader.Value);
							}
							break;
						// "valuePath" is the last named case. Orientation receives its text, and
						// objects or arrays are passed to the handler as above.
						case "valuePath":
							if(!reader.Read()) {
								throw handler.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(reader.TokenType==JsonToken.Null) {
								b.Orientation=null;
							}else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray) {
								handler.SkipUnknownValue("SjsCellTypeChoice",propertyName,reader);
							}else {
								b.Orientation=Convert.ToString(reader.Value);
							}
							break;
						// Any property name without a case is kept, not skipped. Its value is read
						// in full below so that the reader ends on the value's last token, as the
						// loop requires.
						default:if(!reader.Read()) {
							throw handler.CreateException("Error reading from JsonReader. File was truncated.");
						}
						// Extras is created only when the first unknown property turns up, so it
						// stays null for input with none. JToken.ReadFrom takes the whole value,
						// nested objects included. JObject.Add throws ArgumentException if the
						// same unknown name appears twice in one object.
						b.Extras=b.Extras??new JObject();b.Extras.Add(propertyName,JToken.ReadFrom(reader));break;
					}break;
					// Returning here, not breaking, keeps the reader on this EndObject. The loop's
					// Read would otherwise step into the parent's tokens.
					case JsonToken.EndObject:return;
					default:
					// Anything other than a name or the closing brace at this level, such as a
					// bare value or a StartObject seen because the caller did not advance past it,
					// aborts loading through the handler's exception.
					throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}while(reader.Read());
		}
	}
}
