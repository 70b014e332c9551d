/*
 * Gives a report item a style whose values can be replaced without touching the style it came
 * from. MutableStyle wraps an IStyle. Each settable property records its name in a set when
 * assigned. Its getter then returns the stored value once that name is recorded; otherwise it
 * returns the wrapped style's value, or a null, zero or false fallback when nothing was wrapped. A
 * group of properties only passes through and rejects assignment. BorderCleaner uses the setters
 * to blank every border side at once and returns the same instance for chaining.
 */
using System.IO;
using System.Collections.Generic;

using GrapeCity.QuaveRen.PageReportModel;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	/// <summary>
	/// The wrapped style is never written to; overrides live only in this object's fields, so the
	/// original keeps reporting its own values.
	/// </summary>
	internal class MutableStyle : GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle
	{
		/// <summary>
		/// Stays null when the constructor receives null, in which case the override-aware getters
		/// return their fallback values.
		/// </summary>
		readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle original;
		/// <summary>
		/// Holds the names of properties that have been assigned at least once. Entries are only
		/// added, never removed, so a property stays overridden for the life of the object, even if
		/// it was set to null or to the value the original already had.
		/// </summary>
		readonly HashSet<string> overridden=new HashSet<string>();

		public MutableStyle( GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle originalStyle )
		{
			// A null style is accepted; the early return only skips the assignment and leaves
			// original null.
			if ( originalStyle == null )
				return;
			this.original = originalStyle;
		}
		/// <summary>
		/// These properties cannot be overridden: reads go straight to the wrapped style and any
		/// assignment throws InvalidOperationException.
		/// </summary>
		public float Angle { get { return original.Angle; } set { throw new System.InvalidOperationException(); } }
		public string BackgroundRepeat { get { return original.BackgroundRepeat; } set { throw new System.InvalidOperationException(); } }
		public string WritingMode { get { return original.WritingMode; } set { throw new System.InvalidOperationException(); } }
		public string Format { get { return original.Format; } set { throw new System.InvalidOperationException(); } }
		public string Language { get { return original.Language; } set { throw new System.InvalidOperationException(); } }
		public string BackgroundGradientType { get { return original.BackgroundGradientType; } set { throw new System.InvalidOperationException(); } }
		public string BackgroundGradientEndColor { get { return original.BackgroundGradientEndColor; } set { throw new System.InvalidOperationException(); } }
		public string Calendar { get { return original.Calendar; } set { throw new System.InvalidOperationException(); } }
		public string NumeralLanguage { get { return original.NumeralLanguage; } set { throw new System.InvalidOperationException(); } }
		public int NumeralVariant { get { return original.NumeralVariant; } set { throw new System.InvalidOperationException(); } }
		public bool DisplayPageNumber { get { return original.DisplayPageNumber; } set { throw new System.InvalidOperationException(); } }

		/// <summary>
		/// Backing fields for override values; a getter reads one only after its property name is
		/// in overridden, so a field's initial default is never returned unless it was assigned.
		/// </summary>
		Length textIndent;
		Length defaultBorderWidth;
		Length leftBorderWidth;
		Length topBorderWidth;
		Length rightBorderWidth;
		Length bottomBorderWidth;
		string defaultBorderStyle;
		string leftBorderStyle;
		string topBorderStyle;
		string rightBorderStyle;
		string bottomBorderStyle;
		string backgroundColor;
		string defaultBorderColor;
		string leftBorderColor;
		string topBorderColor;
		string rightBorderColor;
		string bottomBorderColor;
		object backgroundImageValue;
		ImageSource backgroundImageSource;
		string backgroundImageMimeType;
		Stream backgroundImage;
		Length paddingLeft;
		Length paddingTop;
		Length paddingRight;
		Length paddingBottom;
		string fontFamily;
		Length fontSize;
		string fontStyle;
		string textDecoration;
		string fontWeight;
		string direction;
		string wrapMode;
		string color;
		string textAlign;
		string textJustify;
		string verticalAlign;
		Length lineHeight;
		Length lineSpacing;
		Length characterSpacing;
		Length shadowOffset;
		bool shrinkToFit;
		int minCondenseRate;
		int headingLevel;
		int maxLevel;
		string leadingChar;
		string labelExpression;
		/// <summary>
		/// Example: ItemWrapper assigns "0pt" here. From then on this returns that value even if
		/// the original style has another indent, while every other property still comes from the
		/// original.
		/// </summary>
		public Length TextIndent { get { return overridden.Contains( "TextIndent" ) ? textIndent : original != null ? original.TextIndent : (Length)(string)null; } set
		{
			overridden.Add( "TextIndent" );
			textIndent = value;
		} }
		/// <summary>
		/// DefaultBorderWidth is tracked separately from the four side widths; overriding it leaves
		/// each side reading its own override or the original's value.
		/// </summary>
		public Length DefaultBorderWidth { get { return overridden.Contains( "DefaultBorderWidth" ) ? defaultBorderWidth : original != null ? original.DefaultBorderWidth : (Length)(string)null; }
			set
			{
				overridden.Add( "DefaultBorderWidth" );
				defaultBorderWidth = value;
			}
		}
		public Length LeftBorderWidth { get { return overridden.Contains( "LeftBorderWidth" ) ? leftBorderWidth : original != null ? original.LeftBorderWidth : (Length)(string)null; } set
		{
			overridden.Add( "LeftBorderWidth" );
			leftBorderWidth = value;
		} }
		public Length TopBorderWidth { get { return overridden.Contains( "TopBorderWidth" ) ? topBorderWidth : original != null ? original.TopBorderWidth : (Length)(string)null; } set
		{
			overridden.Add( "TopBorderWidth" );
			topBorderWidth = value;
		} }
		public Length RightBorderWidth { get { return overridden.Contains( "RightBorderWidth" ) ? rightBorderWidth : original != null ? original.RightBorderWidth : (Length)(string)null; } set
		{
			overridden.Add( "RightBorderWidth" );
			rightBorderWidth = value;
		} }
		public Length BottomBorderWidth { get { return overridden.Contains( "BottomBorderWidth" ) ? bottomBorderWidth : original != null ? original.BottomBorderWidth : (Length)(string)null; } set
		{
			overridden.Add( "BottomBorderWidth" );
			bottomBorderWidth = value;
		} }
		/// <summary>
		/// String properties fall back to null, not to an empty string, when there is neither an
		/// original nor an override.
		/// </summary>
		public string DefaultBorderStyle { get { return overridden.Contains( "DefaultBorderStyle" ) ? defaultBorderStyle : original != null ? original.DefaultBorderStyle : null; } set
		{
			overridden.Add( "DefaultBorderStyle" );
			defaultBorderStyle = value;
		} }
		public string LeftBorderStyle { get { return overridden.Contains( "LeftBorderStyle" ) ? leftBorderStyle : original != null ? original.LeftBorderStyle : null; } set
		{
			overridden.Add( "LeftBorderStyle" );
			leftBorderStyle = value;
		} }
		public string TopBorderStyle { get { return overridden.Contains( "TopBorderStyle" ) ? topBorderStyle : original != null ? original.TopBorderStyle : null; } set {
			overridden.Add( "TopBorderStyle" );
			topBorderStyle = value;
		} }
		public string RightBorderStyle { get { return overridden.Contains( "RightBorderStyle" ) ? rightBorderStyle : original != null ? original.RightBorderStyle : null; } set
		{
			overridden.Add( "RightBorderStyle" );
			rightBorderStyle = value;
		} }
		public string BottomBorderStyle { get { return overridden.Contains( "BottomBorderStyle" ) ? bottomBorderStyle : original != null ? original.BottomBorderStyle : null; } set
		{
			overridden.Add( "BottomBorderStyle" );
			bottomBorderStyle = value;
		} }
		/// <summary>
		/// An override set to null still wins over the original, because the check is on the
		/// recorded name and not on the stored value; assigning null hides the original color.
		/// </summary>
		public string BackgroundColor { get { return overridden.Contains( "BackgroundColor" ) ? backgroundColor : original != null ? original.BackgroundColor : null; } set
		{
			overridden.Add( "BackgroundColor" );
			backgroundColor = value;
		} }
		public string DefaultBorderColor { get { return overridden.Contains( "DefaultBorderColor" ) ? defaultBorderColor : original != null ? original.DefaultBorderColor : null; } set
		{
			overridden.Add( "DefaultBorderColor" );
			defaultBorderColor = value;
		} }
		public string LeftBorderColor { get { return overridden.Contains( "LeftBorderColor" ) ? leftBorderColor : original != null ? original.LeftBorderColor : null; } set {
			overridden.Add( "LeftBorderColor" );
			leftBorderColor = value;
		} }
		public string TopBorderColor { get { return overridden.Contains( "TopBorderColor" ) ? topBorderColor : original != null ? original.TopBorderColor : null; } set {
			overridden.Add( "TopBorderColor" );
			topBorderColor= value;
		} }
		public string RightBorderColor { get { return overridden.Contains( "RightBorderColor" ) ? rightBorderColor : original != null ? original.RightBorderColor : null; } set {
			overridden.Add( "RightBorderColor" );
			rightBorderColor = value;
		} }
		public string BottomBorderColor { get { return overridden.Contains( "BottomBorderColor" ) ? bottomBorderColor : original != null ? original.BottomBorderColor : null; } set {
			overridden.Add( "BottomBorderColor" );
			bottomBorderColor = value;
		} }
		/// <summary>
		/// The assigned object is stored and returned as is; no conversion to an image happens
		/// here.
		/// </summary>
		public object BackgroundImageValue { get { return overridden.Contains( "BackgroundImageValue" ) ? backgroundImageValue : original != null ? original.BackgroundImageValue : null; } set
		{
			overridden.Add( "BackgroundImageValue" );
			backgroundImageValue = value;
		} }
		/// <summary>
		/// ImageSource falls back to its default value when nothing was wrapped.
		/// </summary>
		public ImageSource BackgroundImageSource { get { return overridden.Contains( "BackgroundImageSource" ) ? backgroundImageSource : original != null ? original.BackgroundImageSource : default(ImageSource); } set
		{
			overridden.Add( "BackgroundImageSource" );
			backgroundImageSource = value;
		} }
		public string  BackgroundImageMimeType { get { return overridden.Contains( "BackgroundImageMimeType" ) ? backgroundImageMimeType : original != null ? original.BackgroundImageMimeType : null; } set
		{
			overridden.Add( "BackgroundImageMimeType" );
			backgroundImageMimeType = value;
		} }
		/// <summary>
		/// The stream is stored and returned as given; this class does not open, read, position or
		/// dispose it.
		/// </summary>
		public Stream BackgroundImage { get { return overridden.Contains( "BackgroundImage" ) ? backgroundImage : original != null ? original.BackgroundImage : null; } set
		{
			overridden.Add( "BackgroundImage" );
			backgroundImage = value;
		} }
		/// <summary>
		/// Padding and the other Length properties fall back to the Length converted from a null
		/// string when nothing was wrapped and nothing was assigned.
		/// </summary>
		public Length PaddingLeft { get { return overridden.Contains( "PaddingLeft" ) ? paddingLeft : original != null ? original.PaddingLeft : (Length)(string)null; } set
		{
			overridden.Add( "PaddingLeft" );
			paddingLeft = value;
		} }
		public Length PaddingTop { get { return overridden.Contains( "PaddingTop" ) ? paddingTop : original != null ? original.PaddingTop : (Length)(string)null; } set
		{
			overridden.Add( "PaddingTop" );
			paddingTop = value;
		} }
		public Length PaddingRight { get { return overridden.Contains( "PaddingRight" ) ? paddingRight : original != null ? original.PaddingRight : (Length)(string)null; } set
		{
			overridden.Add( "PaddingRight" );
			paddingRight = value;
		} }
		public Length PaddingBottom { get { return overridden.Contains( "PaddingBottom" ) ? paddingBottom : original != null ? original.PaddingBottom : (Length)(string)null; } set
		{
			overridden.Add( "PaddingBottom" );
			paddingBottom = value;
		} }
		public string FontFamily { get { return overridden.Contains( "FontFamily" ) ? fontFamily : original != null ? original.FontFamily : null; } set
		{
			overridden.Add( "FontFamily" );
			fontFamily = value;
		} }
		/// <summary>
		/// Example: wrap a style whose FontSize is 10pt and assign 12pt. This then returns 12pt,
		/// while original.FontSize still reports 10pt.
		/// </summary>
		public Length FontSize { get { return overridden.Contains( "FontSize" ) ? fontSize : original != null ? original.FontSize : (Length)(string)null; } set
		{
			overridden.Add( "FontSize" );
			fontSize = value;
		} }
		public string FontStyle { get { return overridden.Contains( "FontStyle" ) ? fontStyle: original != null ? original.FontStyle : null; } set
		{
			overridden.Add( "FontStyle" );
			fontStyle = value;
		} }
		public string TextDecoration { get { return overridden.Contains( "TextDecoration" ) ? textDecoration: original != null ? original.TextDecoration : null; } set
		{
			overridden.Add( "TextDecoration" );
			textDecoration = value;
		} }
		public string FontWeight { get { return overridden.Contains( "FontWeight" ) ? fontWeight: original != null ? original.FontWeight : null; } set
		{
			overridden.Add( "FontWeight" );
			fontWeight = value;
		} }
		public string Direction { get { return overridden.Contains( "Direction" ) ? direction: original != null ? original.Direction : null; } set
		{
			overridden.Add( "Direction" );
			direction = value;
		} }
		public string WrapMode { get { return overridden.Contains( "WrapMode" ) ? wrapMode: original != null ? original.WrapMode : null; } set
		{
			overridden.Add( "WrapMode" );
			wrapMode = value;
		} }
		public string Color { get { return overridden.Contains( "Color" ) ? color: original != null ? original.Color : null; } set
		{
			overridden.Add( "Color" );
			color = value;
		} }
		public string TextAlign { get { return overridden.Contains( "TextAlign" ) ? textAlign: original != null ? original.TextAlign : null; } set
		{
			overridden.Add( "TextAlign" );
			textAlign = value;
		} }
		public string TextJustify { get { return overridden.Contains( "TextJustify" ) ? textJustify: original != null ? original.TextJustify : null; } set
		{
			overridden.Add( "TextJustify" );
			textJustify = value;
		} }
		public string VerticalAlign { get { return overridden.Contains( "VerticalAlign" ) ? verticalAlign: original != null ? original.VerticalAlign : null; } set
		{
			overridden.Add( "VerticalAlign" );
			verticalAlign = value;
		} }
		/// <summary>
		/// LineHeight, LineSpacing and CharacterSpacing are separate entries; overriding one does
		/// not change what the others return.
		/// </summary>
		public Length LineHeight { get { return overridden.Contains( "LineHeight" ) ? lineHeight : original != null ? original.LineHeight : (Length)(string)null; } set
		{
			overridden.Add( "LineHeight" );
			lineHeight = value;
		} }
		public Length LineSpacing { get { return overridden.Contains( "LineSpacing" ) ? lineSpacing : original != null ? original.LineSpacing : (Length)(string)null; } set
		{
			overridden.Add( "LineSpacing" );
			lineSpacing = value;
		} }
		public Length CharacterSpacing { get { return overridden.Contains( "CharacterSpacing" ) ? characterSpacing : original != null ? original.CharacterSpacing : (Length)(string)null; } set
		{
			overridden.Add( "CharacterSpacing" );
			characterSpacing = value;
		} }
		public Length ShadowOffset { get { return overridden.Contains( "ShadowOffset" ) ? shadowOffset : original != null ? original.ShadowOffset : (Length)(string)null; } set
		{
			overridden.Add( "ShadowOffset" );
			shadowOffset = value;
		} }
		/// <summary>
		/// Without an override this is true only when an original exists and its ShrinkToFit is
		/// true; a missing original yields false.
		/// </summary>
		public bool ShrinkToFit { get { return overridden.Contains( "ShrinkToFit" ) ? shrinkToFit : original != null && original.ShrinkToFit; } set
		{
			overridden.Add( "ShrinkToFit" );
			shrinkToFit = value;
		} }
		/// <summary>
		/// Integer properties fall back to 0 when nothing was wrapped and no value was assigned.
		/// </summary>
		public int MinCondenseRate { get { return overridden.Contains( "ScaleX" ) ? minCondenseRate : original != null ? original.MinCondenseRate : 0; } set
		{
			overridden.Add( "ScaleX" );
			minCondenseRate = value;
		} }
		public int HeadingLevel { get { return overridden.Contains( "HeadingLevel" ) ? headingLevel : original != null ? original.HeadingLevel : 0; } set
		{
			overridden.Add( "HeadingLevel" );
			headingLevel = value;
		} }
		public int MaxLevel { get { return overridden.Contains( "MaxLevel" ) ? maxLevel : original != null ? original.MaxLevel : 0; } set
		{
			overridden.Add( "MaxLevel" );
			maxLevel = value;
		} }
		public string LeadingChar { get { return overridden.Contains( "LeadingChar" ) ? leadingChar : original != null ? original.LeadingChar : null; } set
		{
			overridden.Add( "LeadingChar" );
			leadingChar = value;
		} }
		public string LabelExpression { get { return overridden.Contains( "LabelExpression" ) ? labelExpression : original != null ? original.LabelExpression : null; } set
		{
			overridden.Add( "LabelExpression" );
			labelExpression = value;
		} }
	}

	/// <summary>
	/// Extension helpers that act on MutableStyle only through its public setters.
	/// </summary>
	static class BorderCleaner
	{
		/// <summary>
		/// Assigns a zero width, an empty color and an empty style to the default border and to
		/// each of the four sides. All fifteen names become overridden, so none of the original
		/// border values show through afterwards. The same instance is returned, so a call like
		/// OverrideStyle().RemoveBorders() can be chained.
		/// </summary>
		public static MutableStyle RemoveBorders( this MutableStyle style )
		{
			// Both the default and the per-side entries are set, because each getter reads only
			// its own override and would otherwise fall back to the original's value.
			style.DefaultBorderWidth = Length.Zero;
			style.LeftBorderWidth = Length.Zero;
			style.TopBorderWidth = Length.Zero;
			style.RightBorderWidth = Length.Zero;
			style.BottomBorderWidth = Length.Zero;
			// Setting colors and styles to string.Empty rather than leaving them unset still
			// records each name, so the getters return the empty string instead of the original's
			// value.
			style.DefaultBorderColor = string.Empty;
			style.LeftBorderColor = string.Empty;
			style.TopBorderColor = string.Empty;
			style.BottomBorderColor = string.Empty;
			style.RightBorderColor = string.Empty;
			style.DefaultBorderStyle = string.Empty;
			style.LeftBorderStyle = string.Empty;
			style.TopBorderStyle = string.Empty;
			style.RightBorderStyle = string.Empty;
			style.BottomBorderStyle = string.Empty;
			return style;
		}
	}
}
