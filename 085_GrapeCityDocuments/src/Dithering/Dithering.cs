using System;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Dithering
{
	/// <summary>
	/// Values are implicit, so each member's numeric value equals its suffix, from Value0 = 0 to
	/// Value27 = 27. That makes 28 members in all.
	/// </summary>
	internal enum CharacterSet
	{
		Value0, Value1, Value2, Value3, Value4, Value5, Value6, Value7, Value8, Value9, Value10, Value11, Value12, Value13, Value14, Value15, Value16, Value17, Value18, Value19, Value20, Value21, Value22, Value23, Value24, Value25, Value26, Value27
	}


	/// <summary>
	/// Members are implicit, so Step0 to Step5 have values 0 to 5, and numeric comparison follows
	/// step order.
	/// </summary>
	internal enum Phase
	{
		Step0, Step1, Step2, Step3, Step4, Step5
	}

	/// <summary>
	/// Members are implicit: Choice0 is 0 and the default.
	/// </summary>
	internal enum Alignment
	{
		Choice0, Choice1, Choice2
	}

	/// <summary>
	/// Eight members with implicit values 0 to 7; Choice0 is the default.
	/// </summary>
	internal enum Weighting
	{
		Choice0, Choice1, Choice2, Choice3, Choice4, Choice5, Choice6, Choice7
	}

	/// <summary>
	/// Three members with implicit values 0 to 2; Choice0 is the default.
	/// </summary>
	internal enum Rounding
	{
		Choice0, Choice1, Choice2
	}


	/// <summary>
	/// Five members with implicit values 0 to 4; Choice0 is the default.
	/// </summary>
	internal enum Spacing
	{
		Choice0, Choice1, Choice2, Choice3, Choice4
	}

	/// <summary>
	/// Three members with implicit values 0 to 2; Choice0 is the default.
	/// </summary>
	internal enum Placement
	{
		Choice0, Choice1, Choice2
	}

	/// <summary>
	/// Nodes of this kind expose their state through the IsActive method rather than a property.
	/// </summary>
	internal interface IToggleable : IHasContext, IWritable
	{
		bool IsActive();
	}

	internal interface ILabeled : IHasContext, IWritable
	{
		string Label { get; }
		string Tooltip { get; }
	}

	internal interface INamedVisual : IHasContext, IWritable
	{
		string Name { get; }
		string Text { get; }
		bool IsVisible { get; }
	}

	internal interface IStyled : IHasContext, IWritable
	{
		rb Style { get; }
		string Key { get; }
	}

	/// <summary>
	/// Base contract of every node type in this namespace. Output goes to the writer, and layout
	/// choices are delegated to the formatter passed in.
	/// </summary>
	internal interface IWritable
	{
		/// <summary>
		/// The same node may be written with different formatters, so implementations take
		/// formatting decisions from the formatter argument rather than deciding them themselves.
		/// </summary>
		void Write(System.IO.TextWriter writer, IFormatter formatter);
	}

	/// <summary>
	/// Builds text fragments from node sequences and strings. The results are returned as strings,
	/// not written to a writer.
	/// </summary>
	internal interface IFormatter
	{
		string FormatList(System.Collections.Generic.IEnumerable<IWritable> items);
		string FormatGroup(System.Collections.Generic.IEnumerable<IWritable> items);
		string FormatPair(string name, string value, bool flag);
		string FormatStrings(System.Collections.Generic.IEnumerable<string> values);
		/// <summary>
		/// negate and condition are separate flags, so the formatter receives both rather than a
		/// precomputed value.
		/// </summary>
		string FormatCondition(bool condition, bool negate, string text, System.Collections.Generic.IEnumerable<IWritable> items);
		string Combine(string first, string second);
		/// <summary>
		/// Join has two overloads, for two and for three parts. Passing three strings selects the
		/// three-argument form.
		/// </summary>
		string Join(string first, string second);

		string Join(string first, string second, string third);
		string FormatItem(string name, IWritable item);
		string Quote(string value);
	}

	/// <summary>
	/// IHasContext already extends IWritable, so every type that lists both is writable through
	/// this path alone.
	/// </summary>
	internal interface IHasContext : IWritable
	{
		rf Context { get; }
	}
	/// <summary>
	/// Offers two factories for an evaluator: from a lazy sequence or from an array.
	/// </summary>
	internal interface IBuilder
	{
		IEvaluator CreateFromItems(System.Collections.Generic.IEnumerable<abp> items);

		IEvaluator CreateFromArray(ud[] items);
	}

	/// <summary>
	/// Common node contract. Identifier is the only settable member here, and Parent is read-only,
	/// so reparenting is not done through this interface.
	/// </summary>
	internal interface ILayoutNode : IHasContext, IWritable
	{
		od Metadata { get; }
		string Identifier { get; set; }
		ILayoutNode Parent { get; }
		rd Options { get; }
	}

	/// <summary>
	/// Read-only, indexed view of child nodes. It offers enumeration, Count and an indexer, with no
	/// members to add or remove.
	/// </summary>
	internal interface INodeList : System.Collections.Generic.IEnumerable<ILayoutNode>, System.Collections.IEnumerable
	{
		/// <summary>
		/// IndexerName sets the metadata name of the indexer property to "at" (accessor get_at). C#
		/// callers still use list[i]. Renaming it changes the name seen by reflection and by
		/// languages without indexers.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("at")]
		ILayoutNode this[int index] { get; }
		int Count { get; }
	}

	internal interface IEditableNode : ILayoutNode, IHasContext, IWritable
	{
		string Text { get; set; }
	}

	/// <summary>
	/// A document node is also a container and a node factory, so it can both hold children and
	/// create them from an od.
	/// </summary>
	internal interface IDocumentNode : IContainerNode, ILayoutNode, IHasContext, IWritable, INodeFactory
	{
		string Name { get; set; }
	}

	/// <summary>
	/// A header node that doubles as a lookup table and enumerates its IItem entries. The eight
	/// string properties are settable separately from the table entries.
	/// </summary>
	internal interface IHeaderInfo : ILayoutNode, IHasContext, IWritable, ILookupTable, System.Collections.Generic.IEnumerable<IItem>, System.Collections.IEnumerable
	{
		string Title { get; set; }
		string Subtitle { get; set; }
		string Note { get; set; }
		string Footer { get; set; }
		string Header { get; set; }
		string Prefix { get; set; }
		string Suffix { get; set; }
		string Separator { get; set; }
	}

	/// <summary>
	/// Children is the read-only list. Removal goes through RemoveAt on the container, and new
	/// nodes come from CreateNode via INodeFactory.
	/// </summary>
	internal interface IContainerNode : ILayoutNode, IHasContext, IWritable, INodeFactory
	{
		INodeList Children { get; }
		/// <summary>
		/// The search starts at startIndex, so repeated calls that pass the last hit plus one walk
		/// through all nodes with the same name.
		/// </summary>
		int FindIndex(string name, int startIndex);
		/// <summary>
		/// RemoveAt shifts later indices down by one. When removing several children found by
		/// FindIndex, either remove from the highest index down or re-search after each removal.
		/// </summary>
		void RemoveAt(int index);
	}

	internal interface IDisplayNode : ILayoutNode, IHasContext, IWritable
	{
		string DisplayName { get; set; }
		qw Formatting { get; }
	}

	internal interface IPropertyNode : ILayoutNode, IHasContext, IWritable
	{
		string Value { get; set; }
		ts Binding { get; set; }
	}
	/// <summary>
	/// Rules are exposed as read-only nodes. They are changed only through Add and RemoveRule, and
	/// a single rule is looked up with FindRule.
	/// </summary>
	internal interface IRuleSet : ILayoutNode, IHasContext, IWritable
	{
		string Selector { get; set; }
		INodeList Rules { get; }


		/// <summary>
		/// Add takes the rule as a string, while Rules yields nodes, so the implementation turns
		/// the text into a node.
		/// </summary>
		void Add(string rule);


		void RemoveRule(string name);

		/// <summary>
		/// Returns the matching rule as a property node. The rule is looked up by the same name
		/// used with RemoveRule.
		/// </summary>
		IPropertyNode FindRule(string name);
	}

	internal interface IReadOnlyNode : ILayoutNode, IHasContext, IWritable
	{
		string Label { get; }
	}

	/// <summary>
	/// Combines the document node contract with an extra Appearance member.
	/// </summary>
	internal interface IFullNode : IDocumentNode, IContainerNode, ILayoutNode, IHasContext, IWritable, INodeFactory
	{
		qw Appearance { get; }
	}

	internal interface IPairNode : ILayoutNode, IHasContext, IWritable
	{
		string Primary { get; set; }
		string Secondary { get; set; }
	}

	internal interface IKeyedNode : ILayoutNode, IHasContext, IWritable
	{
		string Alias { get; set; }
	}

	/// <summary>
	/// Node creation is isolated in this interface so that containers and documents share one
	/// creation point.
	/// </summary>
	internal interface INodeFactory
	{
		ILayoutNode CreateNode(od source);
	}

	internal interface IDefinedNode : ILayoutNode, IHasContext, IWritable
	{
		string Alias { get; set; }
		IStyled Definition { get; set; }
	}

	/// <summary>
	/// Combines the document node contract with a Toggle member.
	/// </summary>
	internal interface IAdvancedNode : IDocumentNode, IContainerNode, ILayoutNode, IHasContext, IWritable, INodeFactory
	{
		IToggleable Toggle { get; }
	}

	/// <summary>
	/// Name-keyed view of string values that also enumerates the entries as IItem.
	/// </summary>
	internal interface ILookupTable : System.Collections.Generic.IEnumerable<IItem>, System.Collections.IEnumerable
	{
		/// <summary>
		/// IndexerName sets the metadata name of the string indexer to "w" (accessor get_w). C#
		/// callers still write table[name].
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("w")]
		string this[string propertyName] { get; }
		/// <summary>
		/// Length is the entry count of the table. It is separate from the Count of INodeList.
		/// </summary>
		int Length { get; }
		string ResolveName(string name);
		string ResolveValue(string name);
		/// <summary>
		/// extra is optional with a default of null. The default is compiled into each call site,
		/// so callers that omit it pass null.
		/// </summary>
		void Assign(string name, string value, string extra = null);
		string Normalize(string name);
	}

	internal interface IItem : IHasContext, IWritable
	{
		string Name { get; }
		string Value { get; }
		bool IsEnabled { get; }
	}

	/// <summary>
	/// Holds an expression with its root and evaluates further expressions. Evaluate takes the
	/// expression text and returns the same type as Root.
	/// </summary>
	internal interface IEvaluator
	{
		string Expression { get; }
		rk Root { get; }
		rk Evaluate(string expression);
	}
}

namespace GrapeCity.Documents.Spread
{
	/// <summary>
	/// None is 0 and is the default of an uninitialized field. Object, Array and Constructor are 1
	/// to 3.
	/// </summary>
	internal enum JsonContainerType
	{
		None, Object, Array, Constructor
	}

	/// <summary>
	/// Token kinds with implicit values 0 to 17 in declaration order. The start tokens are 1 to 3
	/// and the matching end tokens are 13 to 15. Reordering members changes any numeric value
	/// stored or compared elsewhere.
	/// </summary>
	internal enum JsonToken
	{
		None,
		StartObject,
		StartArray,
		StartConstructor,
		/// <summary>
		/// PropertyName (4) sits between the start tokens and the value tokens.
		/// </summary>
		PropertyName,
		Comment,
		Raw,
		Integer,
		Float,
		String,
		Boolean,
		Null,
		Undefined,
		/// <summary>
		/// EndObject, EndArray and EndConstructor follow the same order as StartObject, StartArray
		/// and StartConstructor, offset by 12.
		/// </summary>
		EndObject,
		EndArray,
		EndConstructor,
		/// <summary>
		/// Date (16) and Bytes (17) are declared after the end tokens, not next to the other value
		/// tokens.
		/// </summary>
		Date,
		Bytes
	}

	/// <summary>
	/// The values are explicit (0, 1, 2) and the enum has no Flags attribute, so exactly one mode
	/// is meant to be chosen, not a combination.
	/// </summary>
	internal enum StringEscapeHandling
	{
		Default = 0,
		EscapeNonAscii = 1,
		EscapeHtml = 2
	}
}

namespace GrapeCity.Documents.Svg
{
	/// <summary>
	/// Represents angle units types.
	/// </summary>
	public enum SvgAngleUnits
	{
		/// <summary>
		/// The unit type is not one of predefined types.
		/// </summary>
		Unspecified,
		/// <summary>
		/// The angle is measured in degrees where a full circle consists of 360 degrees.
		/// </summary>
		Degrees,
		/// <summary>
		/// The angle is measured in radians where a full circle consists of 2π radians.
		/// </summary>
		Radians,
		/// <summary>
		/// The angle is measured in gradians where a full circle consists of 400 gradians.
		/// </summary>
		Gradians,
		/// <summary>
		/// When specified on a given element, indicates that the given element shall be oriented such that the positive x-axis of the 
		/// local user coordinate system shall point in the direction of the vector from the start point to the end point of the path 
		/// that first referenced the element, with a rotation about the start point of the element's local user coordinate system.  
		/// This value typically used on a text glyph (a ‘path’ element ) to make the glyph follow the tangent along 
		/// the path specified in the `<textPath>` element.
		/// </summary>
		Auto,
		/// <summary>
		/// When specified on a given element, indicates that the given element shall be oriented 180 degrees from the way specified 
		/// for "auto".  This value is typically used on a text glyph (a ‘path’ element) to make the glyph follow the tangent along 
		/// the path specified in a textPath element.
		/// </summary>
		AutoStartReverse
	}
	/// <summary>
	/// Represent an aspect ratio alignment.
	/// </summary>
	public enum SvgAspectRatioAlign
	{
		/// <summary>
		/// Do not force uniform scaling. Scale the graphic content of the given element non-uniformly if necessary such that the element's
		/// bounding box exactly matches the viewport rectangle. In this case, if the value of enumeration SvgMeetOrSlice or SvgLengthType
		/// of Height or Width is set, then those values are ignored.
		/// </summary>
		None,
		/// <summary>
		/// Define points in both SVGs at which x value is minimum and y value is minimum, then align the points and do not distort viewBox.
		/// </summary>
		XMinYMin,
		/// <summary>
		/// Define points in both SVGs at which x value is mid or center and y value is minimum, then align the points and do not 
		/// distort viewBox.
		/// </summary>
		XMidYMin,
		/// <summary>
		/// Define points in both SVGs at which x value is maximum and y value is minimum, then align the points and do not distort viewBox.
		/// </summary>
		XMaxYMin,
		/// <summary>
		/// Define points in both SVGs at which x value is minimum and y value is mid or center, then align the points and do not distort
		/// viewBox.
		/// </summary>
		XMinYMid,
		/// <summary>
		/// Define points in both SVGs at which x value is mid or center and y value is mid or center, then align the points and do not 
		/// distort viewBox.
		/// </summary>
		XMidYMid,
		/// <summary>
		/// Define points in both SVGs at which x value is maximum and y value is mid or center, then align the points and do not distort
		/// viewBox.
		/// </summary>
		XMaxYMid,
		/// <summary>
		/// Define points in both SVGs at which x value is minimum and y value is maximum, then align the points and do not distort viewBox.
		/// </summary>
		XMinYMax,
		/// <summary>
		/// Define points in both SVGs at which x value is mid or center and y value is maximum, then align the points and do not 
		/// distort viewBox.
		/// </summary>
		XMidYMax,
		/// <summary>
		/// Define points in both SVGs at which x value is maximum and y value is maximum, then align the points and do not distort viewBox.
		/// </summary>
		XMaxYMax
	}
	/// <summary>
	/// Represents a SVG attribute type.
	/// </summary>
	public enum SvgAttributeType
	{
		/// <summary>
		/// The attribute type is unknown.
		/// </summary>
		Unknown,
		/// <summary>
		/// Identifier for an SVG element.
		/// </summary>
		ID,
		/// <summary>
		/// Assigns a class name or set of class names to an SVG element.
		/// </summary>
		Class,
		/// <summary>
		/// This attribute is deprecated. Used to specify the language of an SVG element.
		/// </summary>
		Lang,
		/// <summary>
		/// Used to specify the language of an SVG element.
		/// </summary>
		XmlLang,
		/// <summary>
		/// Used to evaluate the language of `<switch>` element.
		/// </summary>
		SystemLanguage,
		/// <summary>
		/// x-axis coordinate for the reference point of a ‘marker’ which is align with ‘marker-start’, 'marker-mid', or 'marker-end'.
		/// </summary>
		RefX,
		/// <summary>
		/// y-axis coordinate for the reference point of a ‘marker’ which is align with ‘marker-start’, 'marker-mid', or 'marker-end'.
		/// </summary>
		RefY,
		/// <summary>
		/// Specifies whether or not a given SVG element will be visible or not.
		/// </summary>
		Visibility,
		/// <summary>
		/// Specifies whether or not, and a method to render an element and its siblings and descendants.
		/// </summary>
		Display,
		/// <summary>
		/// Specifies the opacity of an SVG element on the current stacking context.
		/// </summary>
		Opacity,
		/// <summary>
		/// Specifies what will happen when content overflows the established viewport.
		/// </summary>
		Overflow,
		/// <summary>
		/// Use to determine what parts of user space to allow to be paintable with a given element.
		/// The value can be auto, or shorthand including all <SvgLengthType> functions.
		/// </summary>
		Clip,
		/// <summary>
		/// Specifies transformation(s) that should be applied to the current user coordinate system and the element.
		/// </summary>
		Transform,
		/// <summary>
		/// Expecting length that scale total length of a path to this value.
		/// </summary>
		PathLength,
		/// <summary>
		/// x position of text start position. Multiple values are given in a white-space separated list.
		/// </summary>
		TextX,
		/// <summary>
		/// y position of text start position. Multiple values are given in a white-space separated list.
		/// </summary>
		TextY,
		/// <summary>
		/// A *x* offset from the glyph’s original position with respect to the current user coordinate system. 
		/// Multiple values are given in a white-space separated list.
		/// </summary>
		TextDX,
		/// <summary>
		/// A *y* offset from the glyph’s original position with respect to the current user coordinate system. 
		/// Multiple values are given in a white-space separated list.
		/// </summary>
		TextDY,
		/// <summary>
		/// Indicates the number of rotated, but not cumulative. Multiple values are given in a white-space separated list.
		/// </summary>
		TextRotate,
		/// <summary>
		/// `x` coordinate of the center of element.
		/// </summary>
		CenterX,
		/// <summary>
		/// `y` coordinate of the center of element.
		/// </summary>
		CenterY,
		/// <summary>
		/// `radius` of element.
		/// </summary>
		Radius,
		/// <summary>
		/// X offset for element.
		/// </summary>
		X,
		/// <summary>
		/// Y offset for element.
		/// </summary>
		Y,
		/// <summary>
		/// Specify the width of element.
		/// </summary>
		Width,
		/// <summary>
		/// Specify the height of elements.
		/// </summary>
		Height,
		/// <summary>
		/// specify the minimum width of elements.
		/// </summary>
		MinWidth,
		/// <summary>
		/// Specify the maximum width of elements.
		/// </summary>
		MaxWidth,
		/// <summary>
		/// Specify the minimum height of elements.
		/// </summary>
		MinHeight,
		/// <summary>
		/// Specify the maximum height of elements.
		/// </summary>
		MaxHeight,
		/// <summary>
		/// `x` radius of the ellipse.
		/// </summary>
		RadiusX,
		/// <summary>
		/// `y` radius of the ellipse.
		/// </summary>
		RadiusY,
		/// <summary>
		/// `x1` value of the line or `polyline` element.
		/// </summary>
		X1,
		/// <summary>
		/// `y1` value of the line or `polyline` element.
		/// </summary>
		Y1,
		/// <summary>
		/// `x2` value of the line or `polyline` element.
		/// </summary>
		X2,
		/// <summary>
		/// `y2` value of the line or `polyline` element.
		/// </summary>
		Y2,
		/// <summary>
		/// Shorthand for setting multiple attributes ‘font-style’, ‘font-variant’, ‘font-weight’, ‘font-stretch’, ‘font-size’, 
		/// ‘line-height’, and ‘font-family’ at the same time.
		/// </summary>
		Font,
		/// <summary>
		/// A white-space separated list of font specifications. A font specification may be specified by font family name or 
		/// generic family name.
		/// </summary>
		FontFamily,
		/// <summary>
		/// Use to specify kerning options to be used for the current font.
		/// </summary>
		FontKerning,
		/// <summary>
		/// Use to specify the ligaturing options to be used for the current element.
		/// </summary>
		FontVariantLigatures,
		/// <summary>
		/// Use to specify the character position option to be used for the current element.
		/// </summary>
		FontVariantPosition,
		/// <summary>
		/// Use to specify the capitalization options to be used for the current element.
		/// </summary>
		FontVariantCaps,
		/// <summary>
		/// Use to specify the numerical use options to be used for the current element.
		/// </summary>
		FontVariantNumeric,
		/// <summary>
		/// Use to specify the east asian glyph substitutions to be used for the current element.
		/// </summary>
		FontVariantEastAsian,
		/// <summary>
		/// Shorthand for setting *font-variant-caps*, *font-variant-numeric*, *font-variant-east-asian*, *font-variant-alternates*, 
		/// *font-variant-ligatures*  and *font-variant-position* at the same time. Does not handle the *font-variant-historical-lig* `ligatures`  
		/// attribute.
		/// </summary>
		FontVariant,
		/// <summary>
		/// Specify the size of font.
		/// </summary>
		FontSize,
		/// <summary>
		/// Use to determine or re-determine a font family’s `x-height`._
		/// </summary>
		FontSizeAdjust,
		/// <summary>
		/// Selects a normal, condensed, or extended face from a font family.
		/// </summary>
		FontStretch,
		/// <summary>
		/// Selects a normal, italic, or oblique face from a font family.
		/// </summary>
		FontStyle,
		/// <summary>
		/// Specifies the weight or boldness of the font.
		/// </summary>
		FontWeight,
		/// <summary>
		/// The computation of the total sum of all of the advance values that correspond to character data within this element, including
		/// the impact of `letter-spacing` and `word-spacing`.
		/// </summary>
		TextLength,
		/// <summary>
		/// Use to specify how the user agent shall determines the automatically computed `text length` in order to achieve a more visually pleasing 
		/// result.
		/// </summary>
		LengthAdjust,
		/// <summary>
		/// Specifies spacing behavior between words.
		/// </summary>
		WordSpacing,
		/// <summary>
		/// Specifies additional spacing between each character of text.
		/// </summary>
		LetterSpacing,
		/// <summary>
		/// Specifies a *startOffset* attribute, whose value indicates that text shall be rendered starting at a distance corresponding to that offset along 
		/// the path specified by the referencing `<textPath>` element.
		/// </summary>
		TextPathStartOffset,
		/// <summary>
		/// Use to indicate whether character should be rendered into space between two glyphs or glyphs should be stretched and 
		/// spaced to fit the entire path
		/// </summary>
		TextPathMethod,
		/// <summary>
		/// Attribute for the spacing between glyphs rendered along a textPath (see
		/// SvgTextPathSpacing).
		/// </summary>
		TextPathSpacing,
		/// <summary>
		/// Attribute for which side of the referenced path text is rendered on (see
		/// SvgTextPathSide).
		/// </summary>
		TextPathSide,
		/// <summary>
		/// Used to align (start-, middle- or end-alignment) a string of text relative to a given point.
		/// </summary>
		TextAnchor,
		/// <summary>
		/// Specify the directionality of the element's text flow.
		/// </summary>
		TextDirection,
		/// <summary>
		/// Use together with the 'direction' property to establish the current text embedding level.
		/// </summary>
		UnicodeBidi,
		/// <summary>
		/// Specifies whether the text is to be rendered left-to-right or right-to-left vertically.
		/// </summary>
		WritingMode,
		/// <summary>
		/// Specifies the orientation of a non-East Asian script run when the `writing mode` is not `horizontal`.
		/// </summary>
		TextOrientation,
		/// <summary>
		/// Specifies the orientation of a non-East Asian script run when the `writing mode` is not `horizontal`.
		/// </summary>
		GlyphOrientationVertical,
		/// <summary>
		/// Is used by UA implementations to indicate where lines are to be drawn - over the glyphs, under the glyphs, or through 
		/// the glyphs of a text element.
		/// </summary>
		TextDecorationLine,
		/// <summary>
		/// Is used by UAs to indicate the text decoration lines should be drawn.
		/// </summary>
		TextDecorationStyle,
		/// <summary>
		/// Shorthand for setting *text-decoration-line*, *text-decoration-color* and *text-decoration-style* attributes at the same time.
		/// </summary>
		TextDecoration,
		/// <summary>
		/// Indicates whether the graphic content of the given element is to be uniformly scaled when the value of *viewBox* and other attributes like
		/// *width* and *height* would indicate preserving the aspect ratio.
		/// </summary>
		PreserveAspectRatio,
		/// <summary>
		/// View box that is attributed between element start and end tags.
		/// </summary>
		ViewBox,
		/// <summary>
		/// Hint to the UA about screen rendering method for vector graphic shape.
		/// </summary>
		ShapeRendering,
		/// <summary>
		/// Hint to the UA about screen rendering method for text.
		/// </summary>
		TextRendering,
		/// <summary>
		/// Hint to the UA about screen rendering method for raster image.
		/// </summary>
		ImageRendering,
		/// <summary>
		/// Determines the order for the invocation of rendering: fill, stroke and markers.
		/// </summary>
		PaintOrder,
		/// <summary>
		/// Specifies how a color value should be evaluated.
		/// </summary>
		Color,
		/// <summary>
		/// Specifies how the interior shape of a graphics element should be rendered.
		/// </summary>
		Fill,
		/// <summary>
		/// Present how the fill color is rendered.
		/// </summary>
		FillRule,
		/// <summary>
		/// Use to rendering a translucent graphics elements.
		/// </summary>
		FillOpacity,
		/// <summary>
		/// Specifies how the outline shape of a graphics element should be rendered.
		/// </summary>
		Stroke,
		/// <summary>
		/// Specifies the opacity for a rendered outline.
		/// </summary>
		StrokeOpacity,
		/// <summary>
		/// Specifies the width of an outline.
		/// </summary>
		StrokeWidth,
		/// <summary>
		/// Specifies a shape to be used at the end of open subpaths for a given graphics element.
		/// </summary>
		StrokeLineCap,
		/// <summary>
		/// Specifies the shape to be used at the corners of paths for a given graphics element that are stroked.
		/// </summary>
		StrokeLineJoin,
		/// <summary>
		/// Specifies a limit on the ratio of the miter length to the `stroke width` attribute value.
		/// </summary>
		StrokeMiterLimit,
		/// <summary>
		/// Controls the pattern of dashes and gaps used to stroke paths. Multiple values are given in a white-space separated list.
		/// </summary>
		StrokeDashArray,
		/// <summary>
		/// Specifies the distance into the dash pattern to start the dash.
		/// </summary>
		StrokeDashOffset,
		/// <summary>
		/// Indicates coordinate system for attributes ‘markerWidth’, ‘markerHeight’ and the contents of the `<marker>`. 
		/// In this case only *strokeWidth* and *userSpaceOnUse* are defined in the standard.
		/// </summary>
		MarkerUnits,
		/// <summary>
		/// Represents ‘markerWidth’ attribute for a `<marker>` element. Scale the graphic content of the given element non-uniformly if necessary 
		/// such that the element's bounding box exactly matches the viewport rectangle. In this case, if the value of enumeration 
		/// SvgMeetOrSlice or SvgLengthType of Height or Width is set, then those values are ignored.
		/// </summary>
		MarkerWidth,
		/// <summary>
		/// Represents ‘markerHeight’ attribute for a `<marker>` element.
		/// </summary>
		MarkerHeight,
		/// <summary>
		/// Indicates the angle at which a marker is rotated.
		/// </summary>
		OrientAngle,
		/// <summary>
		/// Indicates the marker-symbol that shall be used for the first point of a given `<path>` element or basic shape.
		/// </summary>
		MarkerStart,
		/// <summary>
		/// Indicates the marker-symbol that shall be used for all points sets other than the first or last point for a given `<path>` 
		/// element or basic shape.
		/// </summary>
		MarkerMid,
		/// <summary>
		/// Indicates the marker-symbol that shall be used for the last point for a given ‘path’ element or basic shape.
		/// </summary>
		MarkerEnd,
		/// <summary>
		/// Indicates the marker-symbol that shall be used for all points for a given ‘path’ element or basic shape.
		/// </summary>
		Marker,
		/// <summary>
		/// Defines the coordinate system the `linear gradient` or `radial gradient` being attributed to.
		/// </summary>
		GradientUnits,
		/// <summary>
		/// Defines additional transformation applied to the gradient coordinate system.
		/// </summary>
		GradientTransform,
		/// <summary>
		/// Indicates what happens if the gradient starts or ends inside the bounds of the target rectangle.
		/// </summary>
		SpreadMethod,
		/// <summary>
		/// Use to define the start point of a `radial gradient`.
		/// </summary>
		FocalX,
		/// <summary>
		/// Use to define the start point of a `radial gradient`.
		/// </summary>
		FocalY,
		/// <summary>
		/// Use to define the radius of focal point of a `radial gradient`.
		/// </summary>
		FocalRadius,
		/// <summary>
		/// Specifies the location along the gradient's vector for the given ‘stop’ element.
		/// </summary>
		Offset,
		/// <summary>
		/// Indicates what color to use at that gradient stop
		/// </summary>
		StopColor,
		/// <summary>
		/// Defines the opacity of a given gradient stop.
		/// </summary>
		StopOpacity,
		/// <summary>
		/// Defines the coordinate system for the following attributes: x, y, width and height.
		/// </summary>
		PatternUnits,
		/// <summary>
		/// Defines the coordinate system for the contents of the pattern.
		/// </summary>
		PatternContentUnits,
		/// <summary>
		/// Contains the definition of an optional additional transformation from the pattern coordinate system onto the target
		/// coordinate system.
		/// </summary>
		PatternTransform,
		/// <summary>
		/// Specify the clip path that applied to element.
		/// </summary>
		ClipPath,
		/// <summary>
		/// Specifies the coordinate system for defining the content of a ‘clipPath’ element.
		/// </summary>
		ClipPathUnits,
		/// <summary>
		/// Specifies how to specify the clipping rule that shall be applied to the ‘clipPath’ element's node children. 
		/// </summary>
		ClipRule,
		/// <summary>
		/// Attribute for xml:space handling of white space in text content (see SvgXmlSpace).
		/// </summary>
		XmlSpace,
		/// <summary>
		/// Specifies the list of points defining a polyline or polygon.
		/// </summary>
		Points,
		/// <summary>
		/// Specifies the path data for a path.
		/// </summary>
		PathData,
		/// <summary>
		/// Specify the path data for `textPath`.
		/// </summary>
		TextPathPath,
		/// <summary>
		/// A reference to a resource identified by IRI.
		/// </summary>
		Href,
		/// <summary>
		/// A legacy XLink 1.0 equivalent of the href attribute.
		/// </summary>
		XLinkHref
	}

	/// <summary>
	/// Defines which coordinate system for a pattern or gradient element that attached to use. 
	/// </summary>
	public enum SvgBoundingBoxType
	{
		/// <summary>
		/// Specify that using border box.
		/// </summary>
		Object,
		/// <summary>
		/// Specify that using stroke box.
		/// </summary>
		Stroke,
		/// <summary>
		/// Specify that using border with stroke box.
		/// </summary>
		Decorated
	}

	/// <summary>
	/// Defines a element's display type.
	/// </summary>
	public enum SvgDisplay
	{
		/// <summary>
		/// Indicates the element and its descendants will not be displayed.
		/// </summary>
		None,
		/// <summary>
		/// The value is the default value. The element generates an inline box.
		/// </summary>
		Inline,
		/// <summary>
		/// The element generates a standard block box.
		/// </summary>
		Block,
		/// <summary>
		/// The element generates an inline block and a principal list-item box.
		/// </summary>
		ListItem,
		/// <summary>
		/// The element generates an inline-level block container. The inside of an inline-block is formatted as a block box.
		/// </summary>
		InlineBlock,
		/// <summary>
		/// The element generates a principal table box, which an inline box contains and a principal block box.
		/// </summary>
		Table,
		/// <summary>
		/// The element generates a principal table box, which an inline box contains and a principal block box.
		/// </summary>
		InlineTable,
		/// <summary>
		/// The element is a table row block boxes that wrap around the row.
		/// </summary>
		TableRowGroup,
		/// <summary>
		/// The element is the heading block boxes that wrap around the table header.
		/// </summary>
		TableHeaderGroup,
		/// <summary>
		/// The element is the footing block boxes that wrap around the table footer.
		/// </summary>
		TableFooterGroup,
		/// <summary>
		/// The element is row boxes wrap around each row that is in a table and contains a collection of cell boxes.
		/// </summary>
		TableRow,
		/// <summary>
		/// The element s a column boxes wrap around each column that consist a table.
		/// </summary>
		TableColumnGroup,
		/// <summary>
		/// The element generates column boxes.
		/// </summary>
		TableColumn,
		/// <summary>
		/// The element generates cell boxes.
		/// </summary>
		TableCell,
		/// <summary>
		/// The element generates caption boxes.
		/// </summary>
		TableCaption,
		/// <summary>
		/// Use the display value of the parent element.
		/// </summary>
		Inherit

	}

	/// <summary>
	/// Represents SVG element type.
	/// </summary>
	public enum SvgElementType
	{
		/// <summary>
		/// The element type is unknown.
		/// </summary>
		Unknown,
		/// <summary>
		/// The element is general element.
		/// </summary>
		Content,
		/// <summary>
		/// The element is a comment element.
		/// </summary>
		Comment,
		/// <summary>
		/// The element is a svg element.
		/// </summary>
		Svg,
		/// <summary>
		/// The element is a switch element.
		/// </summary>
		Switch,
		/// <summary>
		/// The element is a use element.
		/// </summary>
		Use,
		/// <summary>
		/// The element is a symbol element.
		/// </summary>
		Symbol,
		/// <summary>
		/// The element is a title element.
		/// </summary>
		Title,
		/// <summary>
		/// The element is a metadata element.
		/// </summary>
		Metadata,
		/// <summary>
		/// The element is a description element.
		/// </summary>
		Desc,
		/// <summary>
		/// The element is a defs element.
		/// </summary>
		Defs,
		/// <summary>
		/// The element is a group element.
		/// </summary>
		Group,
		/// <summary>
		/// The element is a path element.
		/// </summary>
		Path,
		/// <summary>
		/// The element is a circle element.
		/// </summary>
		Circle,
		/// <summary>
		/// The element is a ellipse element.
		/// </summary>
		Ellipse,
		/// <summary>
		/// The element is a line element.
		/// </summary>
		Line,
		/// <summary>
		/// The element is a polygon element.
		/// </summary>
		Polygon,
		/// <summary>
		/// The element is a polyline element.
		/// </summary>
		Polyline,
		/// <summary>
		/// The element is a rect element.
		/// </summary>
		Rectangle,
		/// <summary>
		/// The element is a marker element.
		/// </summary>
		Marker,
		/// <summary>
		/// The element is a text element.
		/// </summary>
		Text,
		/// <summary>
		/// The element is a textpath element.
		/// </summary>
		TextPath,
		/// <summary>
		/// The element is a tspan element.
		/// </summary>
		TSpan,
		/// <summary>
		/// The element is a anchor element.
		/// </summary>
		Anchor,
		/// <summary>
		/// The element is a linearGradient element.
		/// </summary>
		LinearGradient,
		/// <summary>
		/// The element is a radialGradient element.
		/// </summary>
		RadialGradient,
		/// <summary>
		/// The element is a stop element.
		/// </summary>
		Stop,
		/// <summary>
		/// The element is a pattern element.
		/// </summary>
		Pattern,
		/// <summary>
		/// The element is a clipPath element.
		/// </summary>
		ClipPath,
		/// <summary>
		/// The element is a style element.
		/// </summary>
		Style,
		/// <summary>
		/// The element is a image element.
		/// </summary>
		Image
	}

	/// <summary>
	/// Represents fill rule.
	/// </summary>
	public enum SvgFillRule
	{
		/// <summary>
		/// Draws rules by counting the clockwise and counter-clockwise interior.
		/// </summary>
		NonZero,
		/// <summary>
		/// Draws rules by counting the odd number of crossings of every interior.
		/// </summary>
		EvenOdd
	}

	/// <summary>
	/// Represents Font family type.
	/// </summary>
	public enum SvgFontFamilyType
	{
		/// <summary>
		/// The font is a font name.
		/// </summary>
		FontName,
		/// <summary>
		/// The font is a serif font.
		/// </summary>
		Serif,
		/// <summary>
		/// The font is a sans-serif font.
		/// </summary>
		SansSerif,
		/// <summary>
		/// The font is a cursive font.
		/// </summary>
		Cursive,
		/// <summary>
		/// The font is a fantasy font.
		/// </summary>
		Fantasy,
		/// <summary>
		/// The font is a monospace font.
		/// </summary>
		Monospace
	}

	/// <summary>
	/// Represents kerning mode.
	/// </summary>
	public enum SvgFontKerning
	{
		/// <summary>
		/// Indicates that kerning is applied at the discretion of the UA.
		/// </summary>
		Auto,
		/// <summary>
		/// Specifies that kerning is applied.
		/// </summary>
		Normal,
		/// <summary>
		/// Specifies other changes except kerning that maybe applied.
		/// </summary>
		None
	}

	/// <summary>
	/// Represents font stretch value.
	/// </summary>
	public enum SvgFontStretch
	{
		/// <summary>
		/// Normal stretch (100%).
		/// </summary>
		Normal,
		/// <summary>
		/// Ultra-condensed stretch (50%).
		/// </summary>
		UltraCondensed,
		/// <summary>
		/// Extra-condensed stretch (62.5%).
		/// </summary>
		ExtraCondensed,
		/// <summary>
		/// Condensed stretch (75%).
		/// </summary>
		Condensed,
		/// <summary>
		/// Semi-condensed stretch (87.5%).
		/// </summary>
		SemiCondensed,
		/// <summary>
		/// Semi-expanded stretch (112.5%).
		/// </summary>
		SemiExpanded,
		/// <summary>
		/// Expanded stretch (125%).
		/// </summary>
		Expanded,
		/// <summary>
		/// Extra-expanded stretch (150%).
		/// </summary>
		ExtraExpanded,
		/// <summary>
		/// Ultra-expanded stretch (200%).
		/// </summary>
		UltraExpanded
	}
	/// <summary>
	/// Represent font style.
	/// </summary>
	public enum SvgFontStyle
	{
		/// <summary>
		/// Normal font style.
		/// </summary>
		Normal,
		/// <summary>
		/// Italic font style.
		/// </summary>
		Italic,
		/// <summary>
		/// Oblique font style.
		/// </summary>
		Oblique,
	}

	/// <summary>
	/// Represents capital letters in text.
	/// </summary>
	public enum SvgFontVariantCaps
	{
		/// <summary>
		/// All small-caps text is rendered in lower case.
		/// </summary>
		Normal,
		/// <summary>
		/// Small-caps glyphs typically use the form of uppercase letters but are reduced to the size of lowercase letters.
		/// </summary>
		SmallCaps,
		/// <summary>
		/// Equivalent to ‘small-caps’, except that the glyphs replacing lowercase letters are also smaller.
		/// </summary>
		AllSmallCaps,
		/// <summary>
		/// Small capitals.
		/// </summary>
		PetiteCaps,
		/// <summary>
		/// Small capitals.
		/// </summary>
		AllPetiteCaps,
		/// <summary>
		/// Small uppercase letters are used for both lowercase and uppercase letters in the original text.
		/// </summary>
		Unicase,
		/// <summary>
		/// Specifies using a font's special-case titling capital forms.
		/// </summary>
		TitlingCaps
	}

	/// <summary>
	/// Represent a direction in which to flow text EAST ASIAN character.
	/// </summary>
	[Flags]
	public enum SvgFontVariantEastAsian
	{
		/// <summary>
		/// Indicates that all of these sub-properties are set to their initial state (normal).
		/// </summary>
		Normal = 0,
		/// <summary>
		/// Enables rendering of glyphs used in JIS X 0208-1978 forms.
		/// </summary>
		Jis78 = 1,
		/// <summary>
		/// Enables rendering of glyphs used in JIS X 0208-1983 forms.
		/// </summary>
		Jis83 = 2,
		/// <summary>
		/// Enables rendering of glyphs used in JIS X 0208-1990 forms.
		/// </summary>
		Jis90 = 4,
		/// <summary>
		/// Enables rendering of glyphs used in JIS X 0208-2004 forms.
		/// </summary>
		Jis04 = 8,
		/// <summary>
		/// Enables use of glyphs associated with simplified forms (as used in mainland China, Singapore and Malaysia).
		/// </summary>
		Simplified = 16,
		/// <summary>
		/// Enables use of glyphs associated with traditional forms (as used in Taiwan, Hong Kong and Macao).
		/// </summary>
		Traditional = 32,
		/// <summary>
		/// Enables rendering of full-width variant glyphs.
		/// </summary>
		FullWidth = 64,
		/// <summary>
		/// Enables rendering of proportionally-spaced variant glyphs.
		/// </summary>
		ProportionalWidth = 128,
		/// <summary>
		/// Enables rendering of variant glyphs for Ruby text.
		/// </summary>
		Ruby = 256,
	}

	/// <summary>
	/// Represent a direction in which to flow text LIGATURES character.
	/// </summary>
	[Flags]
	public enum SvgFontVariantLigatures
	{
		/// <summary>
		/// Indicates that the common ligatures and contextual forms are used.  Note: ‘none’ could represent the sum of primitives ‘no-common-ligatures’ 
		/// and ‘no-contextual’.
		/// </summary>
		Normal,
		/// <summary>
		/// Enables display of common ligatures.
		/// </summary>
		CommonLigatures = 0,
		/// <summary>
		/// Disables display of common ligatures.
		/// </summary>
		NoCommonLigatures = 1,
		/// <summary>
		/// Enables display of rare ligatures.
		/// </summary>
		DiscretionaryLigatures = 2,
		/// <summary>
		/// Disables display of rare ligatures.
		/// </summary>
		NoDiscretionaryLigatures = 0,
		/// <summary>
		/// Enables display of ligatures found in historical texts.
		/// </summary>
		HistoricalLigatures = 4,
		/// <summary>
		/// Disables display of ligatures found in historical texts.
		/// </summary>
		NoHistoricalLigatures = 0,
		/// <summary>
		/// Enables display of contextual forms.
		/// </summary>
		Contextual = 0,
		/// <summary>
		/// Disables display of contextual alternates.
		/// </summary>
		NoContextual = 8,
		/// <summary>
		/// Indicates that all ligatures and contextual forms are disabled.
		/// </summary>
		None = NoCommonLigatures | NoContextual
	}

	/// <summary>
	/// Represent a direction in which to flow text NUMERIC character.
	/// </summary>
	[Flags]
	public enum SvgFontVariantNumeric
	{
		/// <summary>
		/// Indicates that the common font features are set to their normal state.
		/// </summary>
		Normal,
		/// <summary>
		/// Enables display of lining numerals.
		/// </summary>
		LiningNums = 1,
		/// <summary>
		/// Enables display of old-style numerals.
		/// </summary>
		OldStyleNums = 2,
		/// <summary>
		/// Enables display of proportional numerals.
		/// </summary>
		ProportionalNums = 4,
		/// <summary>
		/// Enables display of tabular numerals.
		/// </summary>
		TabularNums = 8,
		/// <summary>
		/// Enables display of lining diagonal fractions.
		/// </summary>
		DiagonalFractions = 16,
		/// <summary>
		/// Enables display of lining stacked fractions.
		/// </summary>
		StackedFractions = 32,
		/// <summary>
		/// Enables display of ordinal markers.
		/// </summary>
		Ordinal = 64,
		/// <summary>
		/// Enables display of slashed zeros.
		/// </summary>
		SlashedZero = 128
	}

	/// <summary>
	/// Represent a direction in which to flow text POSITION character.
	/// </summary>
	public enum SvgFontVariantPosition
	{
		/// <summary>
		/// Indicates that none of the features are enabled.
		/// </summary>
		Normal,
		/// <summary>
		/// Tell the user agent to select potentially different glyphs for subscripted characters.
		/// </summary>
		Sub,
		/// <summary>
		/// Tell the user agent to select potentially different glyphs for superscripted characters.
		/// </summary>
		Super
	}

	/// <summary>
	/// Represents the weight or boldness of the font.
	/// </summary>
	public enum SvgFontWeight
	{
		/// <summary>
		/// Normal font weight (400).
		/// </summary>
		Normal,

		/// <summary>
		/// Bold font weight (700).
		/// </summary>
		Bold,

		/// <summary>
		/// Use the next bolder font-weight value .
		/// </summary>
		Bolder,
		/// <summary>
		/// Use the next lighter font-weight value.
		/// </summary>
		Lighter,
		/// <summary>
		/// The lightest font weight.
		/// </summary>
		W100=100,
		/// <summary>
		/// Lighter font weight than 300.
		/// </summary>
		W200=200,
		/// <summary>
		/// Light font weight.
		/// </summary>
		W300=300,
		/// <summary>
		/// Normal font weight.
		/// </summary>
		W400 = 400,
		/// <summary>
		/// Semi bold font weight.
		/// </summary>
		W500 = 500,
		/// <summary>
		/// Bold font weight.
		/// </summary>
		W600=600,
		/// <summary>
		/// Very bold font weight.
		/// </summary>
		W700=700,
		/// <summary>
		/// Heavier font weight than 800.
		/// </summary>
		W800=800,
		/// <summary>
		/// The heaviest font weight.
		/// </summary>
		W900=900,
	}
	/// <summary>
	/// Kinds of recorded drawing operations. PushLayer/PopLayer and PushGroup/PopGroup are named as
	/// pairs. Values are implicit, 0 for SetTransform up to 17 for Group, so inserting a member
	/// renumbers those after it.
	/// </summary>
	internal enum SvgGraphicsOperationType
	{
		SetTransform,
		SetClip,
		RemoveClip,
		Path,
		Line,
		Polyline,
		Polygon,
		Rect,
		Ellipse,
		RoundRect,
		Image,
		TextGroup,
		Text,
		PushLayer,
		PopLayer,
		PushGroup,
		PopGroup,
		Group
	}

	/// <summary>
	/// Represents how the image should be drawn.
	/// </summary>
	public enum SvgImageRendering
	{
		/// <summary>
		/// Draws the image with interpolation mode which defaults to vector image.
		/// </summary>
		Auto,
		/// <summary>
		/// Draws the image with high quality based on vector image.
		/// </summary>
		OptimizeQuality,
		/// <summary>
		/// Draws the image with high performance, but in lower quality compared with others.
		/// </summary>
		OptimizeSpeed
	}
	/// <summary>
	/// Indicates how the glyphs will be stretched or compressed to fit the length of the text.
	/// </summary>
	public enum SvgLengthAdjust
	{
		/// <summary>
		/// letter spacing is rendered and each glyph scaled to fit the target, or text spacing is rendered and each glyph not scaled.
		/// </summary>
		Spacing,
		/// <summary>
		/// letter spacing is calculated and each glyph scaled to fit the target.
		/// </summary>
		SpacingAndGlyphs
	}

	/// <summary>
	/// Represents the length type.
	/// </summary>
	public enum SvgLengthUnits
	{
		/// <summary>
		/// Number.
		/// </summary>
		Number,
		/// <summary>
		/// Percentage.
		/// </summary>
		Percentage,
		/// <summary>
		/// Em.
		/// </summary>
		Em,
		/// <summary>
		/// Ex.
		/// </summary>
		Ex,
		/// <summary>
		/// Pixels.
		/// </summary>
		Pixels,
		/// <summary>
		/// Centimeters.
		/// </summary>
		Centimeters,
		/// <summary>
		/// Millimeters.
		/// </summary>
		Millimeters,
		/// <summary>
		/// Inches.
		/// </summary>
		Inches,
		/// <summary>
		/// Points.
		/// </summary>
		Points,
		/// <summary>
		/// Picas.
		/// </summary>
		Picas,
		/// <summary>
		/// Auto.
		/// </summary>
		Auto,
		/// <summary>
		/// Left.
		/// </summary>
		Left,
		/// <summary>
		/// Right.
		/// </summary>
		Right,
		/// <summary>
		/// Top.
		/// </summary>
		Top,
		/// <summary>
		/// Bottom.
		/// </summary>
		Bottom,
		/// <summary>
		/// Center.
		/// </summary>
		Center,
		/// <summary>
		/// XX-Small
		/// </summary>
		XXSmall,
		/// <summary>
		/// X-Small
		/// </summary>
		XSmall,
		/// <summary>
		/// Small
		/// </summary>
		Small,
		/// <summary>
		/// Meduim
		/// </summary>
		Medium,
		/// <summary>
		/// Large
		/// </summary>
		Large,
		/// <summary>
		/// X-Large
		/// </summary>
		XLarge,
		/// <summary>
		/// XX-Large
		/// </summary>
		XXLarge,
		/// <summary>
		/// Larger
		/// </summary>
		Larger,
		/// <summary>
		/// Smaller
		/// </summary>
		Smaller
	}

	/// <summary>
	/// Represents coordinate system for attributes ‘markerWidth’, ‘markerHeight’ and the contents of the `<marker>`. In this 
	/// case only *strokeWidth* and *userSpaceOnUse* are defined in the standard.
	/// </summary>
	public enum SvgMarkerUnits
	{
		/// <summary>
		/// Indicates graphics of ‘marker’ should be scaled with the value of the stroke width attribute on the ‘path’ element.
		/// </summary>
		StrokeWidth,
		/// <summary>
		/// Indicates that markers are to be calculated directly from sizes surrounding relevant user space.
		/// </summary>
		UserSpaceOnUse
	}

	/// <summary>
	/// Represents indication of whether or not to force uniform scaling.
	/// There is one special case worth noting. If a child element has attribute viewBox specified and it cannot be
	/// displayed (e.g., because display property has value none), then the effect of preserveAspectRatio on
	/// the child element is ignored (i.e., the child element is treated as if preserveAspectRatio="none" were
	/// specified)
	/// </summary>
	public enum SvgMeetOrSlice
	{
		/// <summary>
		/// Scale the graphic uniformly when taking into consideration the min and meet values for the given SVG element.
		/// </summary>
		Meet,
		/// <summary>
		/// Scale the graphic uniformly when taking into consideration the min and slice values for the given SVG element.
		/// </summary>
		Slice
	}

	/// <summary>
	/// Represents what happens if there is overflow on a SVG element.
	/// </summary>
	public enum SvgOverflow
	{
		/// <summary>
		/// Indicates that the sub-svgs are not clipped against the parent element.
		/// </summary>
		Visible,
		/// <summary>
		/// Indicates that the sub-svgs will be clipped against the parent element.
		/// </summary>
		Hidden,
		/// <summary>
		/// Indicates that the sub-svgs will be clipped against the parent element, and scroll bars will be displayed all times.
		/// </summary>
		Scroll,
		/// <summary>
		/// Indicates that computed value is `visible` on the root element, even if overflow specified; it is equal to value `hidden` on other non-replaced elements.
		/// </summary>
		Auto,
		/// <summary>
		/// Indicates to use the calculated value of the element's parent.
		/// </summary>
		Inherit
	}

	/// <summary>
	/// Represents the order of painting on client.
	/// </summary>
	public enum SvgPaintOrder
	{
		/// <summary>
		/// Paints in the normal order:fill, stroke and then markers.
		/// </summary>
		Normal,
		/// <summary>
		/// Paints in the order: fill, markers and then stroke.
		/// </summary>
		FillMarkers,
		/// <summary>
		/// Paints in the order: stroke, fill, and then markers.
		/// </summary>
		Stroke,
		/// <summary>
		/// Paints in the order: stroke, markers, and then fill.
		/// </summary>
		StrokeMarkers,
		/// <summary>
		/// Paints in the order: markers, fill, and then stroke.
		/// </summary>
		Markers,
		/// <summary>
		/// Paints in the order: markers, stroke, and then fill.
		/// </summary>
		MarkersStroke
	}

	/// <summary>
	/// Represents basic paint type.
	/// </summary>
	public enum SvgPaintType
	{
		/// <summary>
		/// No color is applied to the specified element. Setting fill to 'none' draws no paint.
		/// </summary>
		None,
		/// <summary>
		/// Specifies a URL that links to a separately declared paint server, e.g. another SVG element, with a url()
		/// value. You may specify a fallback in case the paint server cannot be used. See the 'Color', 'None' and
		/// 'ContextPaint' members for supported fallback colors.
		/// </summary>
		Href,
		/// <summary>
		/// Specifies a URL that links to a separately declared paint server, e.g. another SVG element, with a url()
		/// value. You may specify a fallback in case the paint server cannot be used. See the 'Color', 'None' and
		/// 'ContextPaint' members for supported fallback colors.
		/// </summary>
		HrefWithFallback,
		/// <summary>
		/// Specifies a color value for the "fill" or "stroke" property. You may specify a fallback in case the paint
		/// server cannot be used. See the SvgColor structure for the supported fallback value.
		/// </summary>
		Color,
		/// <summary>
		/// Takes on the computed value of the parent graphic element's paint; this value may be "none", a color value, or
		/// a paint server value contained within a <paint-spec> (but not a <funciri>).
		/// </summary>
		ContextFill,
		/// <summary>
		/// Takes on the computed value of the parent graphic element's paint; this value may be "none", a color value, or
		/// a paint server value contained within a <paint-spec> (but not a <funciri>).
		/// </summary>
		ContextStroke
	}

	/// <summary>
	/// Represents SVG path command type.
	/// </summary>
	public enum SvgPathCommandType
	{
		/// <summary>
		/// Represents "moveTo" command.
		/// </summary>
		MoveTo,
		/// <summary>
		/// Represents "closePath" command.
		/// </summary>
		ClosePath,
		/// <summary>
		/// Represents "lineTo" command.
		/// </summary>
		LineTo,
		/// <summary>
		/// Represents "horizontalLineTo" command.
		/// </summary>
		HorizontalLineTo,
		/// <summary>
		/// Represents "verticalLineTo" command.
		/// </summary>
		VerticalLineTo,
		/// <summary>
		/// Represents "curveTo" command.
		/// </summary>
		CurveTo,
		/// <summary>
		/// Represents "smoothCurveTo" command.
		/// </summary>
		SmoothCurveTo,
		/// <summary>
		/// Represents "quadraticBezierCurveTo" command.
		/// </summary>
		QuadraticBezierCurveTo,
		/// <summary>
		/// Represents "smoothQuadraticBezierCurveTo" command.
		/// </summary>
		SmoothQuadraticBezierCurveTo,
		/// <summary>
		/// Represents "EllipticalArc" command.
		/// </summary>
		EllipticalArc
	}

	/// <summary>
	/// Represents the reference type of href attributes.
	/// </summary>
	public enum SvgReferenceType
	{
		/// <summary>
		/// The reference is none.
		/// </summary>
		None,
		/// <summary>
		/// The reference is a ID.
		/// </summary>
		ID,
		/// <summary>
		/// The reference is a bitmap.
		/// </summary>
		Bitmap,
		/// <summary>
		/// The reference is a svg.
		/// </summary>
		Svg,
		/// <summary>
		/// The reference is a href.
		/// </summary>
		Uri
	}

	/// <summary>
	/// Represents hint to the UA about screen rendering method for shapes.
	/// </summary>
	public enum SvgShapeRendering
	{
		/// <summary>
		/// Allows the UA to make appropriate tradeoffs to balance factors such as speed, shape geometry precision and
		/// anti-aliasing behavior.
		/// </summary>
		Auto,
		/// <summary>
		/// Indicates that UA shall try to emphasize rendering speed over geometric precision and crisp edges.
		/// </summary>
		OptimizeSpeed,
		/// <summary>
		/// Indicates that the UA shall favor the rendering of the image with all the edges being exact and unchanged.
		/// </summary>
		CrispEdges,
		/// <summary>
		/// Indicates that UA shall try to emphasize rendering performance and geometric precision over with crisp edges.
		/// </summary>
		GeometricPrecision
	}

	/// <summary>
	/// Represents letter-spacing and word-spacing value.
	/// </summary>
	public enum SvgSpacingUnits
	{
		/// <summary>
		/// Indicates the normal glyph spacing.
		/// </summary>
		Normal,
		/// <summary>
		/// Specifies font size relative spacing, object will average set value * font size, example as: letter-spacing:0.5em;
		/// </summary>
		Em,
		/// <summary>
		/// Specifies  x-height font size relative spacing, object will average set value * x font size. 
		/// </summary>
		Ex,
		/// <summary>
		/// Specifies spacing by pixels unit.
		/// </summary>
		Pixels,
		/// <summary>
		/// Specifies spacing by Centimeters unit.
		/// </summary>
		Centimeters,
		/// <summary>
		/// Specifies spacing by Millimeters unit.
		/// </summary>
		Millimeters,
		/// <summary>
		/// Specifies spacing by Inches unit.
		/// </summary>
		Inches,
		/// <summary>
		/// Specifies spacing by Points unit.
		/// </summary>
		Points,
		/// <summary>
		/// Specifies spacing by Picas unit.
		/// </summary>
		Picas
	}

	/// <summary>
	/// Represents different styles of spreads.
	/// </summary>
	public enum SvgSpreadMethod
	{
		/// <summary>
		/// A gradient or pattern's lines are coloured with the closes defined color pixel on the outside limits
		/// of the rectangle's bounding box.
		/// </summary>
		Pad,
		/// <summary>
		/// A gradient or pattern's lines are rotate/flipped same as clock on the outside of the rectangle's bounding box.
		/// </summary>
		Reflect,
		/// <summary>
		/// A gradient or pattern's lines are flipped all on the outside of the rectangle's bounding box.
		/// </summary>
		Repeat
	}

	/// <summary>
	/// Represents the shape to be used at the end of open subpaths when they are stroked.
	/// </summary>
	public enum SvgStrokeLineCap
	{
		/// <summary>
		/// Indicates that the stroke for each subpath does not extend beyond its two endpoints.
		/// </summary>
		Butt,
		/// <summary>
		/// Indicates that at the end of each subpath the "stroke" will be extended by a half circle with a radius
		/// equal to the stroke width.
		/// </summary>
		Round,
		/// <summary>
		/// Indicates that at the end of each subpath the "stroke" will be extended by a rectangle with the same width
		/// as the stroke width and whose length is half of the stroke width.
		/// </summary>
		Square
	}

	/// <summary>
	/// Represents the shape to be used at the corners of paths when they are stroked.
	/// </summary>
	public enum SvgStrokeLineJoin
	{
		/// <summary>
		/// A sharp corner is to be used to join path segments. The miter will be truncated when the miter limit is reached.
		/// </summary>
		Miter,
		/// <summary>
		/// The "stroke" is extended in a way that its outer edge arrives exactly at the miter point. If the miter length
		/// exceeds the miter limit, revert to bevel.
		/// </summary>
		MiterClip,
		/// <summary>
		/// A round corner is to be used to join path segments.
		/// </summary>
		Round,
		/// <summary>
		/// A beveled corner is to be used to join path segments.
		/// </summary>
		Bevel,
		/// <summary>
		/// As a miter.
		/// </summary>
		Arcs
	}

	/// <summary>
	/// Represents shape rendering method
	/// </summary>
	public enum SvgTextAnchor
	{
		/// <summary>
		/// Draws cell with space to right of anchor.
		/// </summary>
		Start,
		/// <summary>
		/// Draws cell with anchor point at half of cell width.
		/// </summary>
		Middle,
		/// <summary>
		/// Draws cell with anchor to the left of cell contents with actual width.
		/// </summary>
		End
	}

	/// <summary>
	/// Are used by UAs to indicate where to draw lines in association with text when drawing text bounding box decorations of a text element.
	/// </summary>
	[Flags]
	public enum SvgTextDecorationLine
	{
		/// <summary>
		/// No decorations.
		/// </summary>
		None = 0,
		/// <summary>
		/// Lines are drawn below glyphs and their descendants.
		/// </summary>
		Underline = 1,
		/// <summary>
		/// Lines are drawn above the glyphs and their descendants.
		/// </summary>
		Overline = 2,
		/// <summary>
		/// Lines are drawn through the glyphs and their descendants.
		/// </summary>
		LineThrough = 4,
		/// <summary>
		/// Text is blinked if UA supported this kind of decoration.
		/// </summary>
		Blink = 8
	}

	/// <summary>
	/// Are used by UAs to indicate whether the text decoration lines should be drawn as a “single” line or “double” line, and will be drawn “solid”, 
	/// “dotted”, “dashed” or “wavy”.
	/// </summary>
	public enum SvgTextDecorationStyle
	{
		/// <summary>
		/// Indicates the use of “solid” lines.
		/// </summary>
		Solid,
		/// <summary>
		/// Indicates the use of “double” lines.
		/// </summary>
		Double,
		/// <summary>
		/// Indicates the use of “dotted” lines
		/// </summary>
		Dotted,
		/// <summary>
		/// Indicates the use of “dashed” lines.
		/// </summary>
		Dashed,
		/// <summary>
		/// Indicates the use of “wavy” line.
		/// </summary>
		Wavy
	}

	/// <summary>
	/// Represent a direction in which to flow text.
	/// </summary>
	public enum SvgTextDirection
	{
		/// <summary>
		/// Indicates a left-to-right text flow direction.
		/// </summary>
		LeftToRight,
		/// <summary>
		/// Indicates a right-to-left text flow direction.
		/// </summary>
		RightToLeft
	}

	/// <summary>
	/// Specifies ‘horizontal’ with a value corresponding to the ‘mixed’ value, and a value corresponding to the ‘upright’ mixed value. Specifies ‘vertical’ 
	/// with a value corresponding to the ‘use-glyph-orientation’ value.
	/// </summary>
	public enum SvgTextOrientation
	{
		/// <summary>
		/// Indicates the mixed orientation: glyphs from horizontal scripts are set sideways and
		/// others upright in vertical writing modes.
		/// </summary>
		Mixed,
		/// <summary>
		/// Causes vertical alignment of Latin characters with glyphs containing upright letters (rotated clockwise 94).
		/// </summary>
		Upright,
		/// <summary>
		/// Causes horizontal Latin text (with the default alignment and rotated clockwise 90).
		/// </summary>
		Sideways
	}

	/// <summary>
	/// Indicates the method by which text should be rendered along the path.
	/// </summary>
	public enum SvgTextPathMethod
	{
		/// <summary>
		/// Indicates that the glyphs are positioned such that their advance vector is tangent to the target path.
		/// </summary>
		Align,
		/// <summary>
		/// Indicate that characters are stretched and spaced to fits new path instead of rendering between two adjacent characters.
		/// </summary>
		Stretch
	}

	/// <summary>
	/// Indicates on which side of the referenced path the text is to be rendered
	/// </summary>
	public enum SvgTextPathSide
	{
		/// <summary>
		/// Specifies the text is rendered inside the arc, copies values of left to vertical_left and right to vertical_right
		/// </summary>
		Left,
		/// <summary>
		/// Specifies the text is rendered outside the arc.
		/// </summary>
		Right
	}

	/// <summary>
	/// Indicates how the user agent should determine the spacing between path glyphs.
	/// </summary>
	public enum SvgTextPathSpacing
	{
		/// <summary>
		/// Indicates that the user agent shall use the characters' inherent path advance amounts when inter-character spacing within the text string.
		/// </summary>
		Exact,
		/// <summary>
		/// Indicates that the spacing between glyphs will be such that the glyphs are aligned.
		/// </summary>
		Auto
	}

	/// <summary>
	/// Represents hint to the UA about screen rendering method for text.
	/// </summary>
	public enum SvgTextRendering
	{
		/// <summary>
		/// Allows the UA to make appropriate tradeoffs to balance factors such as speed, shape geometry precision and anti-aliasing 
		/// behavior.
		/// </summary>
		Auto,
		/// <summary>
		/// Indicates that UA shall try to emphasize rendering speed over geometric precision and crisp edges.
		/// </summary>
		OptimizeSpeed,
		/// <summary>
		/// Indicates that UA shall try to emphasize legibility over rendering speed and geometric precision.
		/// </summary>
		OptimizeLegibility,
		/// <summary>
		/// Indicates that the UA shall try to emphasize rendering performance and geometric precision over with crisp edges.
		/// </summary>
		GeometricPrecision
	}

	/// <summary>
	/// A type of transformation to be applied to the target.
	/// </summary>
	public enum SvgTransformType
	{
		/// <summary>
		/// Translate transformation.
		/// </summary>
		Translate,
		/// <summary>
		/// Scale transformation.
		/// </summary>
		Scale,
		/// <summary>
		/// Rotate transformation.
		/// </summary>
		Rotate,
		/// <summary>
		/// Skew x transformation.
		/// </summary>
		SkewX,
		/// <summary>
		/// Skew Y transformation.
		/// </summary>
		SkewY,
		/// <summary>
		/// Matrix transformation.
		/// </summary>
		Matrix
	}
	/// <summary>
	/// Represents a Bidi flow when mix English and Chinese.
	/// </summary>
	public enum SvgUnicodeBidi
	{
		/// <summary>
		/// The element does not open an additional level of embedding.
		/// </summary>
		Normal,
		/// <summary>
		/// Opens an addition level of embedding from the first character of this element till the last one.
		/// </summary>
		Embed,
		/// <summary>
		/// Opens an bidirectional isolation sequence and isolate it from the rest of content. This isolated sequence should be surround with
		/// bidirectional formatting codes.
		/// </summary>
		Isolate,
		/// <summary>
		/// Creates an override, same as 'Embed' method, but rearrange the items in specific order.
		/// </summary>
		BidiOverride,
		/// <summary>
		/// Creates an 'isolate', except characters should handle individually rather than as character runs.
		/// </summary>
		IsolateOverride,
		/// <summary>
		/// Use the 'unicode-bidi' property value of the parent element.
		/// </summary>
		Plaintext
	}
	/// <summary>
	/// Represents a conversion method for attributes "x", "y", etc.
	/// </summary>
	public enum SvgUnitType
	{
		/// <summary>
		/// Use origin as the starting point of the coordinate system.
		/// </summary>
		UserSpaceOnUse,
		/// <summary>
		/// Use the parent element's bound as the starting point of the coordinate system transform value as a value of 
		/// 0.0 (0%) to 1.0 (100.0)
		/// </summary>
		ObjectBoundingBox
	}
	/// <summary>
	/// Represents a visibility option.
	/// </summary>
	public enum SvgVisibility
	{
		/// <summary>
		/// The generated box might paint graphic element.
		/// </summary>
		Visible,
		/// <summary>
		/// The generated box and its descendant elements are invisible.
		/// </summary>
		Hidden,
		/// <summary>
		/// The table row or column be removed from rendering layout and another content would not be flexed.
		/// </summary>
		Collapse,
		/// <summary>
		/// Use the visibility value of the parent element.
		/// </summary>
		Inherit
	}
	/// <summary>
	/// Represent a writing direction of a block of text in terms of how lines of text are laid out and how blocks of text are stacked in a page.
	/// </summary>
	public enum SvgWritingMode
	{
		/// <summary>
		/// The horizontal axis determines over which text is laid out from left to right.
		/// </summary>
		HorizontalTopToBottom,
		/// <summary>
		/// The vertical axis contains the horizontal lines, while the horizontal axis indicates the vertical ordering of the lines top-to-bottom, 
		/// and the text is laid out within each line from right to left, like in Japanese text.
		/// </summary>
		VerticalRightToLeft,
		/// <summary>
		/// The vertical axis contains the horizontal lines, while the horizontal axis indicates the vertical ordering of the lines top-to-bottom, 
		/// and the text is laid out within each line from left to right.
		/// </summary>
		VerticalLeftToRight
	}
	/// <summary>
	/// Represents XML Space values.
	/// </summary>
	public enum SvgXmlSpace
	{
		/// <summary>
		/// Indicates that spaces will be handled in SVG standard way.
		/// </summary>
		Default,
		/// <summary>
		/// Indicates that spaces will be kept in XML content as they are.
		/// </summary>
		Preserve
	}
}
namespace GrapeCity.Documents.Text
{
	/// <summary>
	/// OpenType baseline tags spelled as identifiers. Unknown is 0, and hang through romn take 1 to
	/// 7 in declaration order.
	/// </summary>
	internal enum BaselineTag
	{
		Unknown, hang, icfb, icft, ideo, idtp, math, romn
	}

	/// <summary>
	/// Represents the bidirectional character type of a code of UTF-32.
	/// The specification for a part of the enum values is based on "The Unicode Standard, Version 4.0.0".
	/// For the other values, please see online document of UAX #14 at http://www.unicode.org/reports/tr14/.
	/// </summary>
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	public enum BidiClass : byte
	{
		/// <summary>
		/// Right-to-left Arabic.
		/// </summary>
		AL,

		/// <summary>
		/// Arabic number.
		/// </summary>
		AN,

		/// <summary>
		/// Paragraph separator, which splits a paragraph text into plural paragraphs.
		/// </summary>
		B,

		/// <summary>
		/// Boundary neutral, which is ignored in the bidirectional algorithm.
		/// </summary>
		BN,

		/// <summary>
		/// Common number separator.
		/// </summary>
		CS,

		/// <summary>
		/// European number.
		/// </summary>
		EN,

		/// <summary>
		/// European number separator.
		/// </summary>
		ES,

		/// <summary>
		/// European number terminator.
		/// </summary>
		ET,

		/// <summary>
		/// First strong isolate.
		/// </summary>
		FSI,

		/// <summary>
		/// Left-to-right.
		/// </summary>
		L,

		/// <summary>
		/// Left-to-right embedding.
		/// </summary>
		LRE,

		/// <summary>
		/// Left-to-right isolate.
		/// </summary>
		LRI,

		/// <summary>
		/// Left-to-right override.
		/// </summary>
		LRO,

		/// <summary>
		/// Non-spacing mark.
		/// </summary>
		NSM,

		/// <summary>
		/// Other neutrals.
		/// </summary>
		ON,

		/// <summary>
		/// Pop directional format.
		/// </summary>
		PDF,

		/// <summary>
		/// Pop directional isolate.
		/// </summary>
		PDI,

		/// <summary>
		/// Right-to-left.
		/// </summary>
		R,

		/// <summary>
		/// Right-to-left embedding.
		/// </summary>
		RLE,

		/// <summary>
		/// Right-to-left isolate.
		/// </summary>
		RLI,

		/// <summary>
		/// Right-to-left override.
		/// </summary>
		RLO,

		/// <summary>
		/// Segment separator, which splits a paragraph text into plural sentences.
		/// </summary>
		S,

		/// <summary>
		/// Whitespace.
		/// </summary>
		WS,
	}

	/// <summary>
	/// Bit flags describing one code point for line breaking, width and shaping. Several members
	/// are zero and act as the "no bit set" default of a group rather than as testable flags, so
	/// each group must be read by masking and comparing, never with HasFlag.
	/// </summary>
	[Flags]
	public enum CodePointFlags
	{
		None = 0,

		/// <summary>
		/// GraphemeStart and WordStart mark boundaries before this code point. They are bits 0 and
		/// 1 (values 1 and 2).
		/// </summary>
		GraphemeStart = 1 << 0,
		WordStart = 1 << 1,

		/// <summary>
		/// Sideways and UprightIfTransformed (4 and 8) govern orientation in vertical flow and are
		/// independent of each other.
		/// </summary>
		Sideways = 1 << 2,
		UprightIfTransformed = 1 << 3,
		Whitespace = 1 << 4,
		Tabulation = 1 << 5,
		InlineObject = 1 << 6,

		/// <summary>
		/// MayNotBreak is zero, so it is what remains when neither CanBreak nor MustBreak is set.
		/// Test it as (flags &amp; (CanBreak | MustBreak)) == 0, because HasFlag(MayNotBreak) is
		/// always true.
		/// </summary>
		MayNotBreak = 0,
		/// <summary>
		/// Bit 7 (0x80) is left unassigned between InlineObject and CanBreak. CanBreak is 0x100 and
		/// MustBreak is 0x200.
		/// </summary>
		CanBreak = 1 << 8,
		MustBreak = 1 << 9,
		/// <summary>
		/// LineSeparator (0x400) and KeepWithNext (0x800) are independent bits and may be combined
		/// with either break value.
		/// </summary>
		LineSeparator = 1 << 10,
		KeepWithNext = 1 << 11,

		/// <summary>
		/// Arabic is bit 12 (0x1000). It sits between the break group and HiddenWhitespace
		/// (0x2000).
		/// </summary>
		Arabic = 1 << 12,

		/// <summary>
		/// HiddenWhitespace (0x2000) is a separate bit from Whitespace (0x10), so both may be set
		/// on one code point.
		/// </summary>
		HiddenWhitespace = 1 << 13,

		/// <summary>
		/// AmbiguousWidth is zero, meaning neither width bit is set. Read the width as flags &amp;
		/// NeutralWidth and compare the result for equality: 0 is ambiguous, 0x4000 is narrow,
		/// 0x8000 is wide and 0xC000 is neutral.
		/// </summary>
		AmbiguousWidth = 0,
		Narrow = 1 << 14,
		Wide = 1 << 15,
		/// <summary>
		/// NeutralWidth is Narrow | Wide = 0x4000 | 0x8000 = 0xC000. A neutral code point therefore
		/// also passes HasFlag(Narrow) and HasFlag(Wide), so test the width only by masked
		/// equality.
		/// </summary>
		NeutralWidth = Narrow | Wide
	}

	/// <summary>
	/// OpenType feature tags spelled as identifiers. Unknown is 0 and each tag takes the next value
	/// in declaration order, so aalt is 1 and abvf is 2. Inserting or reordering tags changes every
	/// later value.
	/// </summary>
	public enum FeatureTag
	{
		Unknown = 0,
		aalt, abvf, abvm, abvs, afrc, akhn, blwf, blwm, blws, calt, @case, ccmp, cfar, cjct, clig, cpct, cpsp, cswh, curs, cv01, cv02, cv03, cv04, cv05, cv06, cv07, cv08, cv09, cv10, cv11, cv12, cv13, cv14, cv15, cv16, cv17, cv18, cv19, cv20, cv21, cv22, cv23, cv24, cv25, cv26, cv27, cv28, cv29, cv30, cv31, cv32, cv33, cv34, cv35, cv36, cv37, cv38, cv39, cv40, cv41, cv42, cv43, cv44, cv45, cv46, cv47, cv48, cv49, cv50, cv51, cv52, cv53, cv54, cv55, cv56, cv57, cv58, cv59, cv60, cv61, cv62, cv63, cv64, cv65, cv66, cv67, cv68, cv69, cv70, cv71, cv72, cv73, cv74, cv75, cv76, cv77, cv78, cv79, cv80, cv81, cv82, cv83, cv84, cv85, cv86, cv87, cv88, cv89, cv90, cv91, cv92, cv93, cv94, cv95, cv96, cv97, cv98, cv99, c2pc, c2sc, dist, dlig, dnom, dtls, expt, falt, fin2, fin3, fina, flac, frac, fwid, half, haln, halt, hist, hkna, hlig, hngl, hojo, hwid, init, isol, ital, jalt, jp78, jp83, jp90, jp04, kern, lfbd, liga, ljmo, lnum, locl, ltra, ltrm, mark, med2, medi, mgrk, mkmk, mset, nalt, nlck, nukt, numr, onum, opbd, ordn, ornm, palt, pcap, pkna, pnum, pref, pres, pstf, psts, pwid, qwid, rand, rclt, rkrf, rlig, rphf, rtbd, rtla, rtlm, ruby, rvrn, salt, sinf, size, smcp, smpl, ss01, ss02, ss03, ss04, ss05, ss06, ss07, ss08, ss09, ss10, ss11, ss12, ss13, ss14, ss15, ss16, ss17, ss18, ss19, ss20, ssty, stch, subs, sups, swsh, titl, tjmo, tnam, tnum, trad, twid, unic, valt, vatu, vert, vhal, vjmo, vkna, vkrn, vpal, vrt2, vrtr, zero
	}

	/// <summary>
	/// Specifies the direction of items that are arranged in a Ui element.
	/// </summary>
	public enum FlowDirection
	{
		/// <summary>
		/// Text is arranged from left to right, and then top to bottom. Horizontal writing systems are written in lines of text that runs from left to right and the lines follow one another from top to bottom (for example, Chinese and Japanese writing systems without this variation).
		/// </summary>
		HorizontalTopToBottom,

		/// <summary>
		/// Text is arranged from top to bottom, and then right to left. Long lines of text run vertically from the top of the page to the bottom, and are arranged across the page (for example, Chinese and Japanese writing systems in vertical arrangement).
		/// </summary>
		VerticalRightToLeft,

		/// <summary>
		/// Text is arranged from top to bottom, and then left to right. Long lines of text run vertically from the top of the page to the bottom, and are arranged across the page (for example, Mongolian writing system).
		/// </summary>
		VerticalLeftToRight,
	}

	/// <summary>
	/// Specifies the compression level applied when deflating font data.
	/// </summary>
	public enum FontCompressionLevel
	{
		/// <summary>
		/// The fastest but least effective compression.
		/// </summary>
		Store = 0,

		/// <summary>
		/// The fast but poor compression.
		/// </summary>
		Fast = 1,

		/// <summary>
		/// The default level of compression.
		/// </summary>
		Default = 2
	}

	/// <summary>
	/// Defines a scope for a font fallback.
	/// </summary>
	public enum FontFallbackScope
	{
		/// <summary>
		/// Default behavior.
		/// </summary>
		Default,

		/// <summary>
		/// Search fallback only in a font collection.
		/// </summary>
		FontCollectionOnly,

		/// <summary>
		/// There is no fallback.
		/// </summary>
		None
	}

	/// <summary>
	/// OS/2 style family class packed into a short: the class id is in the high byte and the
	/// subclass in the low byte. For example, Sans_Humanist is (8 &lt;&lt; 8) | 2 = 0x802, with
	/// class (0x802 &amp; ClassMask) &gt;&gt; 8 = 8 and subclass 0x802 &amp; 0xFF = 2.
	/// </summary>
	[Flags]
	public enum FontFamilyClass : short
	{
		/// <summary>
		/// No classification.
		/// </summary>
		NoClassification = 0x0,

		/// <summary>
		/// ClassMask is 0x7F &lt;&lt; 8 = 0x7F00. It stays below short.MaxValue (0x7FFF), so the
		/// mask keeps the sign bit clear. Apply it to extract the class id without the subclass.
		/// </summary>
		ClassMask = 0x7F << 8,

		/// <summary>
		/// Members without an initializer take the previous value plus one. OldstyleSerifs is
		/// 0x100, so IBMRoundedLegibility is 0x101, Garalde 0x102, and so on up to Calligraphic
		/// 0x108. Inserting a member here would renumber every following subclass.
		/// </summary>
		OldstyleSerifs = 1 << 8,
		Oldstyle_IBMRoundedLegibility,
		Oldstyle_Garalde,
		Oldstyle_Venetian,
		Oldstyle_ModifiedVenetian,
		Oldstyle_DutchModern,
		Oldstyle_DutchTraditional,
		Oldstyle_Contemporary,
		Oldstyle_Calligraphic,
		/// <summary>
		/// Each Miscellaneous subclass is pinned explicitly to 15 (0x0F), so it does not depend on
		/// how many subclasses precede it. Here it is 0x10F.
		/// </summary>
		Oldstyle_Miscellaneous = OldstyleSerifs | 15,

		/// <summary>
		/// TransitionalSerifs is 0x200, DirectLine 0x201 and Script 0x202. Subclasses 3 to 14 have
		/// no named member.
		/// </summary>
		TransitionalSerifs = 2 << 8,
		Transitional_DirectLine,
		Transitional_Script,
		Transitional_Miscellaneous = TransitionalSerifs | 15,

		/// <summary>
		/// ModernSerifs is 0x300, Italian 0x301 and Script 0x302.
		/// </summary>
		ModernSerifs = 3 << 8,
		Modern_Italian,
		Modern_Script,
		Modern_Miscellaneous = ModernSerifs | 15,

		/// <summary>
		/// ClarendonSerifs is 0x400. Its implicit subclasses run from Clarendon_Clarendon (0x401)
		/// to Clarendon_Typewriter (0x407).
		/// </summary>
		ClarendonSerifs = 4 << 8,
		Clarendon_Clarendon,
		Clarendon_Modern,
		Clarendon_Traditional,
		Clarendon_Newspaper,
		Clarendon_StubSerif,
		Clarendon_Monotone,
		Clarendon_Typewriter,
		Clarendon_Miscellaneous = ClarendonSerifs | 15,

		/// <summary>
		/// SlabSerifs is 0x500, and Slab_Monotone through Slab_Typewriter run 0x501 to 0x505.
		/// </summary>
		SlabSerifs = 5 << 8,
		Slab_Monotone,
		Slab_Humanist,
		Slab_Geometric,
		Slab_Swiss,
		Slab_Typewriter,
		Slab_Miscellaneous = SlabSerifs | 15,

		/// <summary>
		/// The class ids jump from 5 to 7: no member has class 6 (0x600). Freeform_Modern is 0x701.
		/// </summary>
		FreeformSerifs = 7 << 8,
		Freeform_Modern,
		Freeform_Miscellaneous = FreeformSerifs | 15,

		/// <summary>
		/// SansSerif is 0x800. IBMNeoGrotesqueGothic through ModifiedNeoGrotesqueGothic run 0x801
		/// to 0x806. Subclasses 7 and 8 have no named member.
		/// </summary>
		SansSerif = 8 << 8,
		Sans_IBMNeoGrotesqueGothic,
		Sans_Humanist,
		Sans_LowXRoundGeometric,
		Sans_HighXRoundGeometric,
		Sans_NeoGrotesqueGothic,
		Sans_ModifiedNeoGrotesqueGothic,
		/// <summary>
		/// This member is pinned to SansSerif | 9 = 0x809, so the implicit Sans_Matrix after it
		/// becomes 0x80A rather than following 0x806.
		/// </summary>
		Sans_TypewriterGothic = SansSerif | 9,
		Sans_Matrix,
		Sans_Miscellaneous = SansSerif | 15,

		/// <summary>
		/// Ornamentals is 0x900, and Engraver through ThreeDimensional run 0x901 to 0x904.
		/// </summary>
		Ornamentals = 9 << 8,
		Ornamentals_Engraver,
		Ornamentals_BlackLetter,
		Ornamentals_Decorative,
		Ornamentals_ThreeDimensional,
		Ornamentals_Miscellaneous = Ornamentals | 15,

		/// <summary>
		/// Scripts is 0xA00. Uncial through MonotoneUnjoined run 0xA01 to 0xA08. No member has
		/// class 11 (0xB00).
		/// </summary>
		Scripts = 10 << 8,
		Scripts_Uncial,
		Scripts_BrushJoined,
		Scripts_FormalJoined,
		Scripts_MonotoneJoined,
		Scripts_Calligraphic,
		Scripts_BrushUnjoined,
		Scripts_FormalUnjoined,
		Scripts_MonotoneUnjoined,
		Scripts_Miscellaneous = Scripts | 15,

		/// <summary>
		/// Symbolic is 0xC00. Only a few subclasses are named, each pinned explicitly: MixedSerif
		/// is 0xC03 and OldstyleSerif is 0xC06.
		/// </summary>
		Symbolic = 12 << 8,
		Symbolic_MixedSerif = Symbolic | 3,
		Symbolic_OldstyleSerif = Symbolic | 6,
		/// <summary>
		/// This member is implicit, so it follows the pinned 0xC06 and becomes 0xC07.
		/// </summary>
		Symbolic_NeoGrotesqueSansSerif,
		Symbolic_Miscellaneous = Symbolic | 15
	}

	/// <summary>
	/// Font property bits. Several named members are unions of other bits, so a test against them
	/// with HasFlag requires every bit of the union.
	/// </summary>
	[Flags]
	public enum FontFlags
	{
		/// <summary>
		/// Bits 0 to 5 describe the font program itself (format, compression, embedding and
		/// subsetting permissions, pitch, vertical metrics). They are independent of the style bits
		/// that follow.
		/// </summary>
		None = 0,
		PostScript = 1 << 0,
		Compressed = 1 << 1,
		CannotEmbed = 1 << 2,
		CannotSubset = 1 << 3,
		FixedPitch = 1 << 4,
		Vertical = 1 << 5,

		/// <summary>
		/// Font style is italic.
		/// </summary>
		Italic = 1 << 6,

		/// <summary>
		/// Font style is bold.
		/// </summary>
		Bold = 1 << 7,

		/// <summary>
		/// Font style is bold italic.
		/// </summary>
		BoldItalic = 3 << 6,

		/// <summary>
		/// Font style is oblique (PS only).
		/// </summary>
		Oblique = 1 << 8,

		/// <summary>
		/// Font has Italic or Oblique style.
		/// </summary>
		ItalicOrOblique = 5 << 6,

		/// <summary>
		/// Underscore (0x200) and Strikeout (0x400) follow Oblique (0x100). They are separate bits
		/// from the style group 0x40 to 0x100.
		/// </summary>
		Underscore = 1 << 9,
		Strikeout = 1 << 10,

		/// <summary>
		/// Font style has negative italic.
		/// </summary>
		Negative = 1 << 11,

		/// <summary>
		/// Bits 12 to 21 are independent. The highest, RequiredTables, is 1 &lt;&lt; 21 = 0x200000,
		/// which still fits a 32-bit int.
		/// </summary>
		Hollow = 1 << 12,
		LastResort = 1 << 13,
		Collection = 1 << 14,
		NoBitmapCache = 1 << 15,
		NoGlyphInstructions = 1 << 16,
		DisableHinting = 1 << 17,
		PermissionToEmbedGranted = 1 << 18,
		LongOffsets = 1 << 19,
		HasMathTable = 1 << 20,
		RequiredTables = 1 << 21
	}
	/// <summary>
	/// Font style.
	/// </summary>
	[Flags]
	public enum FontStyle
	{
		/// <summary>
		/// Regular font style.
		/// </summary>
		Regular,

		/// <summary>
		/// Bold font style.
		/// </summary>
		Bold,

		/// <summary>
		/// Italic font style.
		/// </summary>
		Italic,

		/// <summary>
		/// Bold and italic font style.
		/// </summary>
		BoldItalic,
	}

	/// <summary>
	/// Table groups to keep when subsetting a font. WholeFont is zero, so it is the result of
	/// setting no flag, and HasFlag(WholeFont) is always true.
	/// </summary>
	[Flags]
	public enum FontSubsetFlags
	{
		/// <summary>
		/// No subset flags set (whole font).
		/// </summary>
		WholeFont = 0,

		/// <summary>
		/// Minimal subset (glyf, loca, maxp).
		/// </summary>
		MinimalSubset = 1 << 0,

		/// <summary>
		/// All the other tables for cmap's name.
		/// </summary>
		CmapName = 1 << 1,

		/// <summary>
		/// Kerning tables.
		/// </summary>
		Kerning = 1 << 2,

		/// <summary>
		/// Bitmap glyphs tables (EBLC and EBDT).
		/// </summary>
		BitmapGlyphs = 1 << 3,

		/// <summary>
		/// Advanced positioning and other GPOS/GDEF tables.
		/// </summary>
		AdvancedPositioning = 1 << 4,

		/// <summary>
		/// Device metrics tables (LTSH, VDMX, hdmx, etc.).
		/// </summary>
		DeviceMetrics = 1 << 5,

		/// <summary>
		/// SVG glyph data.
		/// </summary>
		Svg = 1 << 6,

		/// <summary>
		/// PDF renderer subset flags.
		/// </summary>
		PdfRenderer = FontSubsetFlags.MinimalSubset | FontSubsetFlags.CmapName | FontSubsetFlags.BitmapGlyphs,

		/// <summary>
		/// PDF text field (FXForm) subset flags.
		/// </summary>
		PdfTextField = FontSubsetFlags.PdfRenderer | FontSubsetFlags.Kerning | FontSubsetFlags.AdvancedPositioning,

		/// <summary>
		/// All flags set.
		/// </summary>
		AllFlags = 0x7F,

		/// <summary>
		/// Subset to WOFF.
		/// </summary>
		Woff = 1 << 12
	}
	/// <summary>
	/// Represents a general category of each code point of UTF-32. Each value corresponds to one code point. Note that enum values do not match to an index number in the values property.
	/// The specification for a part of the enum values is based on "The Unicode Standard, Version 4.0.0".
	/// </summary>
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	public enum GeneralCategory : byte
	{
		/// <summary>
		/// Letter, uppercase.
		/// </summary>
		Lu,

		/// <summary>
		/// Letter, lowercase.
		/// </summary>
		Ll,

		/// <summary>
		/// Letter, titlecase.
		/// </summary>
		Lt,

		/// <summary>
		/// Letter, modifier.
		/// </summary>
		Lm,

		/// <summary>
		/// Letter, other.
		/// </summary>
		Lo,

		/// <summary>
		/// Mark, non-spacing.
		/// </summary>
		Mn,

		/// <summary>
		/// Mark, spacing combining.
		/// </summary>
		Mc,

		/// <summary>
		/// Mark, enclosing.
		/// </summary>
		Me,

		/// <summary>
		/// Number, decimal digit.
		/// </summary>
		Nd,

		/// <summary>
		/// Number, letter.
		/// </summary>
		Nl,

		/// <summary>
		/// Number, other.
		/// </summary>
		No,

		/// <summary>
		/// Punctuation, connector.
		/// </summary>
		Pc,

		/// <summary>
		/// Punctuation, dash.
		/// </summary>
		Pd,

		/// <summary>
		/// Punctuation, open.
		/// </summary>
		Ps,

		/// <summary>
		/// Punctuation, close.
		/// </summary>
		Pe,

		/// <summary>
		/// Punctuation, initial quote.
		/// </summary>
		Pi,

		/// <summary>
		/// Punctuation, final quote.
		/// </summary>
		Pf,

		/// <summary>
		/// Punctuation, other.
		/// </summary>
		Po,

		/// <summary>
		/// Symbol, math.
		/// </summary> 
		Sm,

		/// <summary>
		/// Symbol, currency.
		/// </summary>
		Sc,

		/// <summary>
		/// Symbol, modifer.
		/// </summary>
		Sk,

		/// <summary>
		/// Symbol, other.
		/// </summary>
		So,

		/// <summary>
		/// Separator, space.
		/// </summary>
		Zs,

		/// <summary>
		/// Separator, line.
		/// </summary>
		Zl,

		/// <summary>
		/// Separator, paragraph.
		/// </summary>        
		Zp,

		/// <summary>
		/// Other, control.
		/// </summary>
		Cc,

		/// <summary>
		/// Other, format.
		/// </summary>
		Cf,

		/// <summary>
		/// Other, surrogate.
		/// </summary>
		Cs,

		/// <summary>
		/// Other, private use.
		/// </summary>
		Co,

		/// <summary>
		/// Other, not assigned (including noncharacters).
		/// </summary>
		Cn,
	}
}
