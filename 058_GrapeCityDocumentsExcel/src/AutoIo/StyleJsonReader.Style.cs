using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo {
	partial class StyleJsonReader {
		/// <summary>
		/// Fills b from the properties of one JSON object. On entry the reader must already be past
		/// the object's StartObject, on its first PropertyName or on its EndObject. A StartObject
		/// token here reaches the default branch and throws. On return the reader sits on the
		/// object's EndObject, so the caller's next Read moves past this object.
		/// </summary>
		private static void PopulateStyle(JsonReader a,GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec b,UnknownValueHandler c) {
			// The first pass tests the current token before any Read, so the caller's positioning
			// counts. Every later pass starts with the Read in the loop condition.
			do {
				// Only PropertyName and EndObject are valid at this level. Each value handler
				// below must leave the reader on the last token of its value, so the next Read
				// lands on the next property name or on EndObject.
				switch(a.TokenType) {
					case JsonToken.PropertyName:
					// Property names match case-sensitively. A name that differs only in case
					// falls to default and goes into Extras.
					string propertyName=(string)a.Value;
					switch(propertyName) {
						case "marginTop":
							// This Read moves from the name to its value. A false result means the
							// input ended straight after a property name, so the error is raised
							// here rather than letting the loop end quietly. Every case below
							// repeats this step for the same reason.
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							// An explicit null overwrites any value set by an earlier property in
							// this object. If a key appears twice, the last occurrence wins, null
							// included.
							if(a.TokenType==JsonToken.Null) {
								b.Left=default(Nullable<Double>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Left=Convert.ToDouble(a.Value);
							}
							break;
						case "marginRight":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Top=default(Nullable<Double>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Top=Convert.ToDouble(a.Value);
							}
							break;
						case "marginBottom":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Width=default(Nullable<Double>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Width=Convert.ToDouble(a.Value);
							}
							break;
						case "marginLeft":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Height=default(Nullable<Double>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Height=Convert.ToDouble(a.Value);
							}
							break;
						case "buttonBackColor":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								// Convert.ToString formats numbers with the current culture. A
								// JSON 1.5 can become "1,5", and a true value becomes "True".
								b.Caption=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Caption=Convert.ToString(a.Value);
							}
							break;
						case "padding":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Prefix=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Prefix=Convert.ToString(a.Value);
							}
							break;
						case "selectedBackColor":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Suffix=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Suffix=Convert.ToString(a.Value);
							}
							break;
						case "selectedForeColor":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Format=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Format=Convert.ToString(a.Value);
							}
							break;
						case "selectionMode":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Level=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								// JSON integers arrive as Int64 and floats as Double.
								// Convert.ToInt32 throws OverflowException above 2147483647 and
								// rounds floats to even, so 2.5 gives 2 and 3.5 gives 4. The same
								// applies to every Int32 field below.
								b.Level=Convert.ToInt32(a.Value);
							}
							break;
						case "caption":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								// This property has no object-or-array skip branch. Any non-null
								// shape goes to ReadStringOrAnyArray, which must consume the value
								// and leave the reader on its last token.
								b.Font=null;
							}else {
								b.Font=ReadStringOrAnyArray(a,c);
							}
							break;
						case "textTrue":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Color=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Color=Convert.ToString(a.Value);
							}
							break;
						case "textIndeterminate":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Pattern=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Pattern=Convert.ToString(a.Value);
							}
							break;
						case "textFalse":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Alignment=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Alignment=Convert.ToString(a.Value);
							}
							break;
						case "isThreeState":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Wrap=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								// Convert.ToBoolean accepts "true" or "false" in any case and
								// throws FormatException for other strings. A number gives true
								// for any nonzero value, so 0 gives false and 2 gives true.
								b.Wrap=Convert.ToBoolean(a.Value);
							}
							break;
						case "editorValueType":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.MinValue=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.MinValue=Convert.ToInt32(a.Value);
							}
							break;
						case "itemHeight":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.MaxValue=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.MaxValue=Convert.ToInt32(a.Value);
							}
							break;
						case "editable":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Required=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Required=Convert.ToBoolean(a.Value);
							}
							break;
						case "maxDropDownItems":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Order=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Order=Convert.ToInt32(a.Value);
							}
							break;
						case "linkColor":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Title=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Title=Convert.ToString(a.Value);
							}
							break;
						case "visitedLinkColor":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Subtitle=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Subtitle=Convert.ToString(a.Value);
							}
							break;
						case "linkToolTip":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Note=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Note=Convert.ToString(a.Value);
							}
							break;
						case "target":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Count=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Count=Convert.ToInt32(a.Value);
							}
							break;
						case "link":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Placeholder=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Placeholder=Convert.ToString(a.Value);
							}
							break;
						case "activeOnClick":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Visible=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Visible=Convert.ToBoolean(a.Value);
							}
							break;
						case "layout":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Fill=null;
							}else {
								// Non-null values of any shape are delegated. The field receives
								// whatever ReadTemplateLayout returns, and that call must leave
								// the reader on the value's last token.
								b.Fill=ReadTemplateLayout(a,c);
							}
							break;
						// Both "resolver" and "resolvor" are recognised and fill different fields,
						// NumberFormat here and DisplayFormat below. Renaming either key changes
						// which field a document fills, and a renamed key's value lands in Extras
						// instead.
						case "resolver":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.NumberFormat=null;
							}else {
								b.NumberFormat=ReadTemplateDataResolver(a,c);
							}
							break;
						case "resolvor":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.DisplayFormat=null;
							}else {
								b.DisplayFormat=ReadTemplateDataResolver(a,c);
							}
							break;
						case "editorType":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.IndentLevel=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.IndentLevel=Convert.ToInt32(a.Value);
							}
							break;
						case "format":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Description=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Description=Convert.ToString(a.Value);
							}
							break;
						case "boxSize":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Value=null;
							}else {
								// A number value is not converted inline. All shapes, including
								// objects and arrays, go through ReadNumber.
								b.Value=ReadNumber(a,c);
							}
							break;
						case "direction":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Ordinal=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Ordinal=Convert.ToInt32(a.Value);
							}
							break;
						case "isFlowLayout":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Selected=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Selected=Convert.ToBoolean(a.Value);
							}
							break;
						case "items":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Cells=null;
							}else {
								// Collection values are built by the helper. A null clears the
								// field, so an earlier "items" in the same object is discarded
								// rather than merged.
								b.Cells=ReadAnyCellTypeItemChoices(a,c);
							}
							break;
						case "itemSpacing":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Background=null;
							}else {
								// Like the other helper-backed cases, any non-null value is passed
								// on unchanged, and the skip handler is never used for this key.
								b.Background=ReadItemSpacing(a,c);
							}
							break;
						case "maxColumnCount":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.X=default(Nullable<Double>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.X=Convert.ToDouble(a.Value);
							}
							break;
						case "maxRowCount":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Y=default(Nullable<Double>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Y=Convert.ToDouble(a.Value);
							}
							break;
						case "text":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Tooltip=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Tooltip=Convert.ToString(a.Value);
							}
							break;
						case "textAlign":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Index=default(Nullable<Int32>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Index=Convert.ToInt32(a.Value);
							}
							break;
						case "typeName":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Identifier=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Identifier=Convert.ToString(a.Value);
							}
							break;
						case "allowFloat":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Hidden=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Hidden=Convert.ToBoolean(a.Value);
							}
							break;
						case "forStartDate":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Protected=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Protected=Convert.ToBoolean(a.Value);
							}
							break;
						case "leftTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.BorderLeft=null;
							}else {
								// The five side styles and the three tier styles all use
								// ReadProjectTaskbarTextStyle. Each key fills its own field, and
								// null clears only that field.
								b.BorderLeft=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "topTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.BorderRight=null;
							}else {
								b.BorderRight=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "rightTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.BorderTop=null;
							}else {
								b.BorderTop=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "bottomTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.BorderBottom=null;
							}else {
								b.BorderBottom=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "insideTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.BorderDiagonal=null;
							}else {
								b.BorderDiagonal=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "showDefaultTips":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.DiagonalUp=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.DiagonalUp=Convert.ToBoolean(a.Value);
							}
							break;
						case "allowMoveOrResizeTask":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.DiagonalDown=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.DiagonalDown=Convert.ToBoolean(a.Value);
							}
							break;
						case "allowLinkTask":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Outline=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Outline=Convert.ToBoolean(a.Value);
							}
							break;
						case "allowChangeProgress":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Shadow=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Shadow=Convert.ToBoolean(a.Value);
							}
							break;
						case "allowDragNewTask":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Hyperlink=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Hyperlink=Convert.ToBoolean(a.Value);
							}
							break;
						case "backColor":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.BorderColor=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.BorderColor=Convert.ToString(a.Value);
							}
							break;
						case "topTierTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.OuterLeft=null;
							}else {
								b.OuterLeft=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "middleTierTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.OuterRight=null;
							}else {
								b.OuterRight=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "bottomTierTextStyle":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.OuterTop=null;
							}else {
								b.OuterTop=ReadProjectTaskbarTextStyle(a,c);
							}
							break;
						case "allowDragScroll":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.ShowBorders=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.ShowBorders=Convert.ToBoolean(a.Value);
							}
							break;
						case "maxSize":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Rotation=default(Nullable<Double>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Rotation=Convert.ToDouble(a.Value);
							}
							break;
						case "accept":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.TextAlignment=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.TextAlignment=Convert.ToString(a.Value);
							}
							break;
						case "isPreviewEnabled":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Justify=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Justify=Convert.ToBoolean(a.Value);
							}
							break;
						case "isDownloadEnabled":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.WrapText=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.WrapText=Convert.ToBoolean(a.Value);
							}
							break;
						case "isClearEnabled":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.ShrinkToFit=default(Nullable<Boolean>);
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.ShrinkToFit=Convert.ToBoolean(a.Value);
							}
							break;
						case "valuePath":
							if(!a.Read()) {
								throw c.CreateException("Error reading from JsonReader. File was truncated.");
							}
							if(a.TokenType==JsonToken.Null) {
								b.Orientation=null;
							}else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray) {
								c.SkipUnknownValue("SjsCellTypeChoice",propertyName,a);
							}else {
								b.Orientation=Convert.ToString(a.Value);
							}
							break;
						// Unknown property: Read first moves onto the value, so JToken.ReadFrom
						// starts at the value and not at the name.
						default:if(!a.Read()) {
							throw c.CreateException("Error reading from JsonReader. File was truncated.");
						}
						// Extras is created only when the first unknown property appears, so it
						// stays null for input with none. JToken.ReadFrom reads the whole value,
						// nested objects included, and leaves the reader on its last token.
						// JObject.Add throws ArgumentException if the same unknown name occurs
						// twice in one object, unlike known keys where the last one wins.
						b.Extras=b.Extras??new JObject();b.Extras.Add(propertyName,JToken.ReadFrom(a));break;
					}break;
					// Returning here without another Read keeps the reader on this object's
					// EndObject for the caller.
					case JsonToken.EndObject:return;
					// Any other token at property level reaches this branch. That includes a
					// Comment token, which Newtonsoft reports for JSON comments, and also a value
					// without a name, so such input is rejected through c.
					default:
					throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
				}
			}while(a.Read());
		}
	}
}
