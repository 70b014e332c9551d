using GrapeCity.QuaveRen.Expressions;
internal static class _Ar
{
	public const string PublicKey = "0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
}
namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// Barcode symbology contract. It is initialized from either text or bytes, can then report its
	/// data, and can measure and draw itself.
	/// </summary>
	internal interface IBarCode
	{
		/// <summary>
		/// Binary and string overloads both initialize the value. checkDigit requests check-digit
		/// handling where the symbology supports it.
		/// </summary>
		void Init(byte[] binaryValue, bool checkDigit);

		void Init(string value, bool checkDigit);
		string Data { get; }

		byte[] BinaryData { get; }

		string CaptionLabel { get;}

		bool HasFnc1Support { get;} 

		BarCodeOptionsBase Options { get; }

		/// <summary>
		/// Draws at location on the given device. Call Init first so that Data is set.
		/// </summary>
		void Render(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.IDrawingDevice dc, System.Drawing.PointF location);
		/// <summary>
		/// Computes the symbol size against desiredSize. It is used together with FixedModuleSize
		/// or IsAutoModuleSize.
		/// </summary>
		System.Drawing.SizeF CalculateSize(System.Drawing.SizeF desiredSize);

		/// <summary>
		/// Module size used when the size is fixed. IsAutoModuleSize chooses between this and
		/// automatic sizing.
		/// </summary>
		double FixedModuleSize { get;  set; }

		bool IsAutoModuleSize { get;  set; }

		GS1CompositeType GS1CompositeType { get;  set; }

		BarEngine.EncodingMode Mode { get; set; }
	}
}

namespace GrapeCity.QuaveRen.BarCodes
{
	using RenderBuffer = GrapeCity.QuaveRen.Core.Rendering.Charts.BarPatternEncoder;

	/// <summary>
	/// Accumulates bar patterns and label characters as items while a barcode is encoded. Each
	/// Append method takes the pattern format named in its suffix.
	/// </summary>
	internal interface IBarcodeRenderBuffer {
		/// <summary>
		/// Returns a success flag. A false result means the pattern data was not appended.
		/// </summary>
		bool AppendPattern505(string data505);

		bool AppendPattern93(string data93);

		/// <summary>
		/// Adds a guard bar. startEnd selects the start/end guard form.
		/// </summary>
		void GuardBar(bool startEnd);	
		bool AppendPatternS2(string dataS2);

		bool AppendPatternS(string dataS);

		bool AppendPatternS4(string dataS4);

		bool AppendPattern412(string data412);
		
		
		/// <summary>
		/// Buffered items in the order they were appended.
		/// </summary>
		System.Collections.Generic.IEnumerable<RenderBuffer.BufferItem> Items{get;}

		void AppendLabel(char ch);

		/// <summary>
		/// Appends a label character that is marked as a checksum, kept apart from the plain
		/// AppendLabel characters.
		/// </summary>
		void AppendChecksumLabel (char ch);
	}
}

namespace GrapeCity.QuaveRen.Core.Rendering
{
	/// <summary>
	/// Index of the theme to apply during evaluation.
	/// </summary>
	internal interface IEvaluationContextInfo
	{
		int ThemeIndex { get; }
	}
}
namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// Callback raised when a value changes. sender identifies the changed object.
	/// </summary>
	internal interface INotify
	{
		#region Methods

		void ChangeValue( object sender );

		#endregion
	}
		
}
namespace GrapeCity.QuaveRen.Dashboard.Rendering
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using System.Drawing;

	internal interface IDasboardImageRenderer
	{
		void Render(IReportItem dashboardItem, IDrawingCanvas canvas, ITextMetricsProvider textMetrics, RectangleF rect);
	}
}
namespace GrapeCity.QuaveRen.Drawing.Serialization
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Adds lookup of delayed text items by id to IDelayedStateProvider.
	/// </summary>
	internal interface IDelayedStateProviderEx : IDelayedStateProvider
	{
		ITextItem GetDelayedTextItem(string textItemId);
	}
}
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	internal interface IFixedPageLayoutRangeInternal : IFixedPageLayoutRange, IContentRange
	{
		IPageInternal Page { get; }
	}
}
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	internal interface ILayoutSectionInternal : ILayoutSection, ILayoutArea
	{
		ReportSectionBase ReportSection { get; }
	}
}
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	using System.Drawing;

	/// <summary>
	/// Content range that has been split across pages. Offset locates this piece relative to the
	/// whole content.
	/// </summary>
	internal interface ISplittedContentRange : IContentRange
	{
		PointF Offset { get; }

		/// <summary>
		/// Settable, so the page the piece lands on can be assigned after splitting.
		/// </summary>
		int CurrentPageNumber { get; set; }
	}
}
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.PageReportModel;
	using System;
	using System.Xml;

	/// <summary>
	/// Internal page contract: page dimensions and margins as Length values, plus styles resolved
	/// per data scope.
	/// </summary>
	internal interface IPageInternal : IPage, IRenderComponent, IServiceProvider, IReportItemContainer, IToggleReceiver
	{
		IStyle Style { get; }
		Length Width { get; }
		Length Height { get; }
		Length LeftMargin { get; }
		Length TopMargin { get; }
		Length RightMargin { get; }
		Length BottomMargin { get; }

		/// <summary>
		/// Style of the page as resolved for the given data scope, which may differ from Style.
		/// </summary>
		IStyle GetStyleForDataScope(GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope);
	}
}
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table
{
	using GrapeCity.QuaveRen.PageReportModel;

	/// <summary>
	/// Table contract that adds the repeat-blank-rows setting.
	/// </summary>
	internal interface ITableInternal : ITable, IDataRegion, IOverflowItem, IReportItem, IRenderComponent, System.IServiceProvider, IDocumentMapItem, ISectionRegion, IPageRegion, IFixedSizeItem
	{
		RepeatBlankRows RepeatBlankRows { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText
{
    /// <summary>
    /// Lets layout code read the current page number while it updates the status of the box being
    /// laid out.
    /// </summary>
    internal interface IBoxStatusContext
    {
        /// <summary>
        /// Shared mutable state. Whoever sets it changes the status seen by every reader of this
        /// context.
        /// </summary>
        BoxStatus CurrentBoxStatus { get; set; }
		int CurrentPageNumber { get; }
    }
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICounter
	{
		/// <summary>
		/// Separator string.
		/// </summary>
		string Separator { get; }

		/// <summary>
		/// Identifies the counter style.., see CounterStyle.
		/// </summary>
		string ListStyle { get; }

		/// <summary>
		/// Identifies the counter name.
		/// </summary>
		string Identifier { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssCharsetRule : ICssRule
	{
		/// <summary>
		/// Gets the encoding information used in this CSS style sheet.
		/// </summary>
		string Encoding { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssFontFaceRule : ICssRule
	{
		/// <summary>
		/// Gets the declaration-block of this rule set.
		/// </summary>
		ICssStyleDeclaration Style { get; }
	}
}


namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
    using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets;

    internal interface ICssImportRule : ICssRule
	{
		/// <summary>
		/// Gets the imported style sheet.
		/// </summary>
		ICssStyleSheet StyleSheet { get; }

		/// <summary>
		/// Gets the media list of this CSS style sheet.
		/// </summary>
		IMediaList Media { get; }

        /// <summary>
        /// Returns the URI of the StyleSheet
        /// </summary>
        string Href { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
    using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets;
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal interface ICssMediaRule : ICssRule
	{
		/// <summary>
		/// Gets a list containing the rule-sets of all the CSS style rules in this media rule.
		/// </summary>
		ICssRuleList CssRules { get; }

		/// <summary>
		/// Gets the media list of this CSS style sheet.
		/// </summary>
		IMediaList Media { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssPageRule : ICssRule
	{
		/// <summary>
		/// Gets the declaration-block of this rule-set.
		/// </summary>
		ICssStyleDeclaration Style { get; }

		/// <summary>
		/// Gets the selector text.
		/// </summary>
		string SelectorText { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssPrimitiveValue
	{
		/// <summary>
		/// Gets the type of this primitive.
		/// </summary>
		CssPrimitiveType PrimitiveType { get; }

		/// <summary>
		/// Retrieves the float value found on this <see cref="ICssPrimitiveValue"/>.
		/// </summary>
		/// <param name="unitType">CSS unit type code, see <see cref="CssPrimitiveType"/> property.</param>
		/// <returns>A float value.</returns>
		double GetFloatValue(CssPrimitiveType unitType);

		/// <summary>
		/// Retrieves the string value found on this <see cref="ICssPrimitiveValue"/>.
		/// </summary>
		/// <returns>A string.</returns>
		string GetStringValue();

		/// <summary>
		/// Retrieves the counter value found on this <see cref="ICssPrimitiveValue"/>.
		/// </summary>
		/// <returns>A <see cref="ICounter"/> value.</returns>
		ICounter GetCounterValue();

		/// <summary>
		/// Retrieves the rectangle value found on this <see cref="ICssPrimitiveValue"/>.
		/// </summary>
		/// <returns>A <see cref="IRect"/> value.</returns>
		IRect GetRectValue();

		/// <summary>
		/// Retrieves the RGB color value found on this <see cref="ICssPrimitiveValue"/>.
		/// </summary>
		/// <returns>A <see cref="IRgbColor"/> value.</returns>
		IRgbColor GetRgbColorValue();
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssPropertyInfo
	{
		/// <summary>
		/// Gets the origin of this style sheet.
		/// </summary>
		CssStyleSheetType Origin { get; }

		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the value of the property that applies.
		/// </summary>
		string Value { get; }

		/// <summary>
		/// Gets the priority of the property value that applies.
		/// </summary>
		PropertyPriority Priority { get;}

		/// <summary>
		/// Gets the specificity of the property value that applies.
		/// </summary>
		int Specificity { get; }

		/// <summary>
		/// Gets the CSS value of the property value that applies.
		/// </summary>
		CssValue CssValue { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssRule
	{
		/// <summary>
		/// Gets the style sheet in which this rule is contained.
		/// </summary>
		ICssStyleSheet ParentStyleSheet { get; }

		/// <summary>
		/// Gets the parent rule that contains it if this rule is an @media or @import rule
		/// </summary>
		ICssRule ParentRule { get; }

		/// <summary>
		/// Gets the type of the CSS rule.
		/// </summary>
		CssRuleType Type { get; }

		/// <summary>
		/// Gets the parsable textual representation of the rule.
		/// </summary>
		string CssText { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	/// <summary>
	/// Indices are ulong, so valid indices run from 0 to Length minus 1 and negative indices cannot
	/// be expressed.
	/// </summary>
	internal interface ICssRuleList
	{
		ulong Length { get; }
		ICssRule this[ulong Item] { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
    /// <summary>
    /// Receives each CSS property together with its specificity, origin and priority, so the
    /// cascade can choose the winning value.
    /// </summary>
    internal interface ICssStyleCollector
    {
		/// <summary>
		/// A collector may be given the same property name several times. Specificity, origin and
		/// priority are passed so it can rank them.
		/// </summary>
		void CollectProperty(string name, int specificity, CssValue cssValue, CssStyleSheetType origin, PropertyPriority priority);
    }
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	using System.Collections.Generic;

	internal interface ICssStyleDeclaration
	{
		/// <summary>
		/// Priority of the named property as it is declared in this block.
		/// </summary>
		PropertyPriority GetPropertyPriority(string propertyName);

		/// <summary>
		/// Retrieves the cssvalue for the specified property if set.
		/// </summary>
		/// <param name="propertyName">The style's property name.</param>
		ICssValue GetPropertyCssValue(string propertyName);

		/// <summary>
		/// Retrieves the value of the specified property if set.
		/// </summary>
		/// <param name="propertyName">The style's property name.</param>
		string GetPropertyValue(string propertyName);

		/// <summary>
		/// Retrieves the property info specified by name.
		/// </summary>
		/// <param name="propertyName">The style's property name.</param>
		ICssPropertyInfo GetProperty(string propertyName);

		/// <summary>
		/// The ICss rule to which this style applies.
		/// </summary>
		ICssRule ParentRule { get; }

		/// <summary>
		/// The parsable textual representation of the declaration block excluding the surrounding curly braces.
		/// </summary>
		string CssText { get; }

		/// <summary>
		/// Determines whether the style declaration contains a given property.
		/// </summary>
		bool ContainsProperty(string propertyName);

        /// <summary>
        /// Pseudo-selector context this declaration was built for.
        /// </summary>
        PseudoSelectors PseudoContext { get; }

        /// <summary>
        /// Names of the properties that are set, which can be used with GetPropertyValue or
        /// GetProperty.
        /// </summary>
        IEnumerable<string> PropertyNames { get; }
    }
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssStyleRule : ICssRule
	{
		/// <summary>
		/// Selector list parsable textual representation of the rule set, e.g. H1,H2 for H1 {...} H2 {...}
		/// </summary>
		string SelectorText { get;}

		/// <summary>
		/// The declaration-block of this rule set.
		/// </summary>
		ICssStyleDeclaration Style { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets;

	/// <summary>
	/// Each element has an indirect association with a CSS style sheet, as output by the parser, but CSSOM exposes these CSS style sheets as an attribute on the element.
	/// </summary>
	internal interface ICssStyleSheet : IStyleSheet
	{
		/// <summary>
		/// List containing the rule-sets of all the CSS style rules in this style sheet.
		/// </summary>
		ICssRuleList CssRules { get; }

		/// <summary>
		/// If this Css stylesheet comes from an ICssImport rule the attribute will contain the ICssImportRule object, otherwise it will be null.
		/// </summary>
		ICssRule OwnerRule { get; }

	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface ICssValue
	{
		/// <summary>
		/// Gets or sets the formatted text representation of the value.
		/// </summary>
		string CssText { get; }

		/// <summary>
		/// Gets the used value type.
		/// </summary>
		CssValueType CssValueType { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	/// <summary>
	/// Same indexing rule as the other CSS lists: ulong indices from 0 to Length minus 1.
	/// </summary>
	internal interface ICssValueList : ICssValue
	{
		ulong Length { get;  }

		ICssValue this[ulong index] { get;  }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets;
	using System.Xml;

	/// <summary>
	/// The ICssStyleSheet interface inherits from IStyleSheet and represents the base class for all types of CSS style sheets, including inline style sheets, or those associated with a DOM document instance.
	/// </summary>
	internal interface IDocumentCss : IDocumentStyle
	{
		/// <summary>
		/// Used to retrieve the override style declaration for a specified element and pseudo-element.
		/// </summary>
		/// <param name="elt">The Element for which the style is to be created.</param>
		/// <param name="pseudoElt">The pseudo-element of the specified element.</param>
		ICssStyleDeclaration GetOverrideStyle(XmlElement elt, PseudoSelectors pseudoElt);
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	/// <summary>
	/// This interface represents the methods used to create <see cref="ICssStyleSheet"/> nodes.
	/// </summary>
	internal interface IDomImplementationCss
	{
		/// <summary>
		/// Creates a ICSSStyleSheet object that has one or more rulesets.
		/// </summary>
		/// <param name="title">The advisory title.</param>
		/// <param name="media">Specifies the intended destination media for style information.</param>
		ICssStyleSheet CreateCssStyleSheet(string title, string media);
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	internal interface IElementCssInlineStyle
	{
		/// <summary>
		/// Represents the style attribute of a HTML element, not a declaration in a stylesheet.
		/// </summary>
		ICssStyleDeclaration Style { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	/// <summary>
	/// Four sides of a CSS rect value. Each side is a primitive value, so each carries its own
	/// unit.
	/// </summary>
	internal interface IRect
	{
		ICssPrimitiveValue Left { get; }
		ICssPrimitiveValue Bottom { get; }
		ICssPrimitiveValue Right { get; }
		ICssPrimitiveValue Top { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
    using System.Drawing;

    /// <summary>
    /// Colour channels are primitive values that may carry different unit types. Color gives the
    /// combined result.
    /// </summary>
    internal interface IRgbColor
	{
		ICssPrimitiveValue Red { get; }

		ICssPrimitiveValue Green { get; }

		ICssPrimitiveValue Blue { get; }

		/// <summary>
		/// Gets a <see cref="Color"/> value.
		/// </summary>
		Color Color { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css
{
	using System.Xml;

	/// <summary>
	/// Computes the final style for an element, optionally for a pseudo-element.
	/// </summary>
	internal interface IViewCss
	{
		/// <summary>
		/// Result after cascade for the element and pseudo-element given.
		/// </summary>
		ICssStyleDeclaration GetComputedStyle(XmlElement elt, PseudoSelectors pseudoElt);
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets
{
	/// <summary>
	/// Gives the style sheets that belong to a document.
	/// </summary>
	internal interface IDocumentStyle
	{
		IStyleSheetList StyleSheets { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets
{

	/// <summary>
	/// The linking attribute is used to create a hyperlink to the associated resource from the link. For example, with HTML, it represents the style sheet to apply to the document.
	/// </summary>
	internal interface ILinkStyle
	{
		/// <summary>
		/// The associated style sheet loaded or to be loaded.
		/// </summary>
		IStyleSheet Sheet { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets
{
	/// <summary>
	/// Provides the abstraction of an ordered collection of media names.
	/// </summary>
	internal interface IMediaList
	{
		/// <summary>
		/// The number of media in the list.
		/// </summary>
		ulong Length { get;}

		/// <summary>
		/// The parsable textual representation of the media list.
		/// </summary>
		string MediaText { get; }

		/// <summary>
		/// Gets the indexed media specification.
		/// </summary>
		/// <param name="index">The index.</param>
		string this[ulong index] { get;}
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets
{

	using System.Xml;

	/// <summary>
	/// The IStyleSheet interface is the base interface for any type of style sheet. This interface only defines the common aspects of various types of style sheets.
	/// </summary>
	internal interface IStyleSheet
	{
		/// <summary>
		/// Gets the intended destination media for style information.
		/// </summary>
		IMediaList Media { get; }

		/// <summary>
		/// The advisory title.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// The location of the style sheet. In case it is an embedded style sheet (within a HTML or XML), the attribute will have an innerDocument:// URI.
		/// </summary>
		string Href { get; }

		/// <summary>
		/// The style sheet that imports this style sheet.
		/// </summary>
		IStyleSheet ParentStyleSheet { get; }

		/// <summary>
		/// The node that associates this style sheet with the document.
		/// </summary>
		XmlNode OwnerNode { get; }

		/// <summary>
		/// Indicates a style is applicable.
		/// </summary>
		bool Disabled { get; }

		/// <summary>
		/// Indicates the type of this style sheet.
		/// </summary>
		string Type { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Stylesheets
{
	/// <summary>
	/// Provides the abstraction of an ordered collection of style sheets
	/// </summary>
	internal interface IStyleSheetList
	{
		/// <summary>
		/// The number of media in the list.
		/// </summary>
		ulong Length { get; }

		/// <summary>
		/// Gets the indexed style sheets.
		/// </summary>
		/// <param name="index">The index.</param>
		IStyleSheet this[ulong index] { get;}
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Views
{
   internal interface IDocumentView
	{
		/// <summary>
		/// Gets the target <see cref="IAbstractView"/> (also known as window).
		/// </summary>
		IAbstractView DefaultView { get; }
	}
}
namespace GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Views
{
	internal interface IAbstractView
	{
		/// <summary>
		/// Gets the <see cref="IDocumentView"/> (also known as document).
		/// </summary>
		IDocumentView Document { get; }
	}
}
namespace GrapeCity.QuaveRen.Layout
{
	using System.Collections.Generic;

	/// <summary>
	/// Fragment built from child fragments, which are enumerated in Content.
	/// </summary>
	internal interface ICompositeFragment : IFragment
	{
		IEnumerable<IFragment> Content { get; }
	}
}
namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Measured layout piece. Width and Height are integers, so callers work in whole layout units.
	/// </summary>
	internal interface IFragment
	{
		object Item { get; }
		int Width { get; }
		int Height { get; }
		/// <summary>
		/// Same extent as Width and Height, combined into one value.
		/// </summary>
		Size<int> Size { get; }
		Arrangement2 Arrangement { get; }
	}
}
namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Fragment that decorates exactly one inner fragment.
	/// </summary>
	internal interface IFragmentWrapper : IFragment
	{
		IFragment Content { get; }
	}
}
namespace GrapeCity.QuaveRen.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Process layout page.
	/// </summary>
	internal interface ILayoutPageProcessor
	{
		/// <summary>
		/// Process a layout page.
		/// </summary>
		void ProcessPage(IReport report, IMetadataDictionary metadata, ILayoutPage page);
	}
}
namespace GrapeCity.QuaveRen.Layout
{
	using System.Collections.Generic;

	internal interface ILayoutTestingService
	{
		/// <summary>
		/// Represents the collection of the component properties that change frequently during the rendering process.
		/// </summary>
		IDictionary<string, object> Dump { get; }
	}
}
namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Outcome of laying content into a given size. Body is the part that fit, and Tail continues
	/// with the rest when the content was split. The flags tell callers whether to stop, split, or
	/// break the page.
	/// </summary>
	internal interface IResult<out TR>
	{
		/// <summary>
		/// Amount of the offered space that Body consumed.
		/// </summary>
		int Size { get; }
		TR Body { get; }
		/// <summary>
		/// Continuation for the remainder. It is only meaningful when the content did not fully
		/// complete in this pass.
		/// </summary>
		LFunc<TR> Tail { get; }
		bool IsFailed { get; }
		bool IsSplit { get; }
		bool IsCompleted { get; }
		bool IsPageBreak { get; }
		bool IsPageBreakAfter { get; }
		EndSection EndSection { get; }
	}

	/// <summary>
	/// A layout continuation. It is invoked with the space still available and yields the next
	/// piece of the layout as another IResult.
	/// </summary>
	internal delegate IResult<TR> LFunc<out TR>(int size);
}
namespace GrapeCity.QuaveRen.Layout.GridStructs
{
	/// <summary>
	/// Cell of a layout grid that may span several rows and columns.
	/// </summary>
	internal interface IGridElement<out T>
	{
		int Size { get; }
		int RowSpan { get; }
		int ColSpan { get; }
		object Item { get; }
		/// <summary>
		/// Returns an element with the new row span rather than changing this one, so existing
		/// references keep their span.
		/// </summary>
		IGridElement<T> UpdateRowSpan(int rowSpan);
	}
}
namespace GrapeCity.QuaveRen.Rendering
{
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
	using System.Data.Common;

	/// <summary>
	/// Builds DbCommand for execution.
	/// </summary>
	internal delegate DbCommand BuildCommandFn(IDataSet dataSet, DataSource dataSource = null, DataParameter[] parameters = null);
}
namespace GrapeCity.QuaveRen.Rendering
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Core.Rendering;

	/// <summary>
	/// Represents data scope for the report item that renders data.
	/// </summary>
	internal interface IDataRegionScope : IDataScopeInternal, IDataScope, IExpressionEvaluatorService
	{
		/// <summary>
		/// Gets a value indicating whether rowset is empty.
		/// </summary>
		bool NoRows { get;}
	}
}
namespace GrapeCity.QuaveRen.Rendering
{
	using GrapeCity.QuaveRen.PageReportModel;

	/// <summary>
	/// Represents a report library for ReportPartItems.
	/// </summary>
	internal interface IReportPartsLibrary
	{
		/// <summary>
		/// Gets a resource locator.
		/// </summary>
		ResourceLocator ResourceLocator { get; }

		/// <summary>
		/// Gets a Report.
		/// </summary>
		Report Report { get; }

		/// <summary>
		/// Gets a reportPartItem from the library.
		/// </summary>
		/// <param name="reportPartName">Name of reportPartItem.</param>
		/// <returns>The reportPartItem.</returns>
		ReportItem GetReportPartItem(string reportPartName);

		/// <summary>
		/// Gets a reportPart from the library.
		/// </summary>
		/// <param name="reportPartName">Name of reportPart.</param>
		/// <returns>The reportPart.</returns>
		ReportPart GetReportPart(string reportPartName);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal static class BorderStyleConst
	{
		/// <summary>
		/// Marker values cast into the border style enum. Callers tell "not set" (NoValue) apart
		/// from "explicitly empty" (EmptyValue) by comparing against these constants, so they must
		/// stay distinct from each other.
		/// </summary>
		internal const PageReportModel.BorderDrawingStyle NoValue = (PageReportModel.BorderDrawingStyle)0xFF;
		internal const PageReportModel.BorderDrawingStyle EmptyValue = (PageReportModel.BorderDrawingStyle)0xFE;
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Constants for QuaveRen interactive events IDs.
	/// </summary>
	internal static class InteractiveEventIDs
	{
		/// <summary>
		/// Event ids begin with a dot, so they can be appended to an item identifier as suffixes.
		/// </summary>
		public const string ToggleEventId = ".toggle";
		public const string ActionEventId = ".action";
		public const string SortingEventId = ".sorting";
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;

	/// <summary>
	/// Counts and accessors over grouped chart data.
	/// </summary>
	internal interface IChartData
	{
		/// <summary>
		/// Gets the number of original report item members
		/// within the series grouping aggregate expressions
		/// defined in "Series" region.
		/// </summary>
		/// <returns>
		/// Number of members defined in "Series" column region.
		/// </returns>
		int SeriesCount { get; }

		/// <summary>
		/// Gets the number of point aggregates within the category grouping.
		/// </summary>
		/// <returns>
		/// Count of point aggregates.
		/// </returns>
		int DataPointCategoryCount { get; }

		/// <summary>
		/// Gets the number of point aggregates within the series grouping.
		/// </summary>
		/// <returns>
		/// Count of point aggregates.
		/// </returns>
		int DataPointSeriesCount { get; }

		/// <summary>
		/// Gets the number of original report item members 
		/// within the Category grouping aggregate expressions defined 
		/// in "Category" region.
		/// </summary>
		/// <returns>
		/// Number of category grouping aggregate expressions.
		/// </returns>
		int PlainCategoryMembersCount { get; }

		/// <summary>
		/// Gets the number of original report item members
		/// within the series grouping aggregate expressions
		/// defined in "Series" region.
		/// </summary>
		/// <returns>
		/// Number of members defined in "Series" column region.
		/// </returns>
		int PlainSeriesMembersCount { get; }

		string NoRowsMessage { get; }

		/// <summary>
		/// Gets a boolean value showing is data processing process runs in designer or not.
		/// </summary>
		bool IsDesignTimeEnvironment { get; }

		/// <summary>
		/// Maps a plain series index to its point member index.
		/// </summary>
		int GetSeriesPointMemberIndex( int plainSeriesIndex );
		
		IChartSeries GetSeries( int plainSeriesIndex );
	}
}

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Numeric series values with a generation number.
	/// </summary>
	internal interface ISeriesDataProvider{
		/// <summary>
		/// Generation number of the data. A change means cached results computed from the data are
		/// out of date.
		/// </summary>
		int DataGeneration{ get; }
		int Count{ get; }
		double this[ int index ]{ get; }
		/// <summary>
		/// Check this before reading the indexer. An empty point still has an index but holds no
		/// value.
		/// </summary>
		bool IsEmpty( int index );
		/// <summary>
		/// True when the values represent date/time values.
		/// </summary>
		bool IsDateTime{ get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal interface IBarKind
	{
		float PointWidth{ get; set; }
	}

}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	using System;
	using System.Drawing;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

	internal interface IDrawCoordReverser{
		/// <summary>
		/// Transforms device points (eg. Mouse point) to chart's points(user device).
		/// </summary>
		/// <param name="devicePoints">Device points eg. Mouse X,Y ,the point to be calculated</param>
		/// <returns>Calculated points</returns>
		PointF TransformDeviceToUser( PointF devicePoints );
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal interface IDataPointNameProvider
	{
		object GetPointName( int pointNo );
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal interface ILabelProvider
	{
		/// <summary>
		/// Label for a point at a given grouping level. groupLevel runs from 0 to LevelCount minus
		/// 1.
		/// </summary>
		string GetLabel( int pointIndex, int groupLevel );

		int LevelCount { get; }

		string Format { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Interfaces
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	/// <summary>
	/// Interface for document map service.
	/// </summary>
	internal interface IDocumentMapService
	{
		/// <summary>
		/// Gets a document map path formed by concatenating the value of Label property of each containing IDocumentMapItem.
		/// </summary>
		string Path { get; }

		/// <summary>
		/// Gets a nesting level of the IDocumentMapItem.
		/// </summary>
		int Level { get; }

		/// <summary>
		/// Gets an evaluated value for a Label property of IDocumentMapItem.
		/// </summary>
		string Label { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Interfaces
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

	/// <summary>
	/// Interface for extended formatting service.
	/// </summary>
	internal interface IExtendedFormattingService
	{
		/// <summary>
		/// Formats a given value with a format string derived from a style
		/// and a static-text format specifier.
		/// </summary>
		/// <param name="value">A value to format.</param>
		/// <param name="style">IStyle that contains format string.</param>
		/// <param name="formatSpecifier">Static-text format specifier that concatenates with the format string from a style.</param>
		/// <returns>A string representation of a value.</returns>
		string Format(object value, IStyle style, string formatSpecifier);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	using GrapeCity.QuaveRen.Drawing;
	using System.Drawing;

	/// <summary>
	/// Map element that is measured against constraints and then drawn within bounds.
	/// </summary>
	internal interface IMapItemRenderer
	{
		SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints);

		void Render(IMapRenderDevice device, RectangleF bounds);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	using GrapeCity.QuaveRen.Drawing;
	using System.Drawing;

	internal interface IMapLegendElement
	{
		SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constaints);

		void Render(IMapRenderDevice context, RectangleF bounds);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal interface IMapLegendLayout
	{
		/// <summary>
		/// isFit reports whether the legend fits in the constraints. The returned size is
		/// meaningful even when it does not fit.
		/// </summary>
		System.Drawing.SizeF Measure(GrapeCity.QuaveRen.Drawing.ITextMetricsProvider tm, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, System.Drawing.SizeF constraints, out bool isFit);

		/// <summary>
		/// Places the legend in bounds. isFit reports whether it fit.
		/// </summary>
		void Arrange(GrapeCity.QuaveRen.Drawing.ITextMetricsProvider tm, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, System.Drawing.RectangleF bounds, out bool isFit);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

	internal interface IMapMarkerRuleElement
	{
		MapMarkerStyle MarkerStyle { get; }

		IMapMarkerImage MarkerImage { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal interface IMapSpatialElementRenderer
	{
		void Render(IMapRenderDevice device, IMapTransform transform, MapLayerLevel level);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	using System.IO;

	internal interface IMapTileImageProvider
	{
		/// <summary>
		/// Returns a stream for the tile image. The caller owns the stream and disposes it.
		/// </summary>
		Stream GetTileImage();
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	using System.Collections.Generic;
	using System.Drawing;

	internal interface IMapTransform
	{
		/// <summary>
		/// Maps points from map space to drawing space. The result can be enumerated lazily.
		/// </summary>
		IEnumerable<PointF> Transform(IEnumerable<PointF> points);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal static class MapConstants
	{
		/// <summary>
		/// Twenty twips per point means 72 points per inch give 1440 twips per inch. A 10 pt offset
		/// becomes 200 twips.
		/// </summary>
		public const int TwipsPerPoint = 20;
		/// <summary>
		/// Conversion factor of 0.621 miles per kilometer, so 100 km becomes 62.1 miles. It is
		/// written as a ratio, so it is a float and is only as precise as 6210/10000.
		/// </summary>
		public const float KilometersToMiles = 6210f / 10000f;

		/// <summary>
		/// Equatorial radius in kilometers. Distances derived from it come out in kilometers and
		/// need KilometersToMiles to be shown in miles.
		/// </summary>
		public const float EarthRadius = 6378.137f; // kilometers

		public const float MetersPerKilometer = 1000f;
		public const float CentimetersPerKilometer = 100000f;
		public const float DecimetersPerKilometer = 10000f;
		/// <summary>
		/// 5280 feet times 12 inches gives 63360 inches per mile.
		/// </summary>
		public const float InchesPerMile = 63360;
		public const float FootsPerMile = 5280;
		/// <summary>
		/// Identity factors, so a "per unit" lookup can treat the base unit the same way as the
		/// other units.
		/// </summary>
		public const float KilometersPerKilometer = 1f;
		public const float MilesPerMile = 1f;

		/// <summary>
		/// Reciprocal of MetersPerKilometer: 250 m times 1/1000 gives 0.25 km.
		/// </summary>
		public const float KilometersPerMeter = 1f / 1000;
		/// <summary>
		/// Reciprocal of FootsPerMile: 2640 ft times 1/5280 gives 0.5 mile. Keep the two constants
		/// in step if either changes.
		/// </summary>
		public const float MilesPerFoot = 1f / 5280;
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

	internal interface IMapSpatialElementProvider
	{
		/// <summary>
		/// Supplies the spatial elements of a layer.
		/// </summary>
		System.Collections.Generic.IEnumerable<IMapSpatialElement> RequestElements();
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
	using PageReportModel;

	internal interface ITemplatedSpatialData
	{
		MapSpatialElementTemplate Template { get; }

		MapSpatialElementTemplate MarkerTemplate { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Components.Map.Rendering
{
	internal interface IMapLayerRenderer
	{
		void Render(IMapRenderDevice device, IMapTransform renderer);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Export
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using System.Drawing;
	using System.Numerics;

	/// <summary>
	/// Collects interactive link areas for export. Call FinishLinks after all links have been
	/// added.
	/// </summary>
	internal interface IActionsRenderer
	{
		void FinishLinks();
		void AddToggle(string bookmarkLink, int pageNumber, RectangleF area);
		void AddSorting(string bookmarkLink, int pageNumber, RectangleF area);
		/// <summary>
		/// bounds are in local coordinates. transform maps them onto the page.
		/// </summary>
		void AddAction(ActionBase action, RectangleF bounds, int pageNumber, Matrix3x2 transform);
	}
}
namespace GrapeCity.QuaveRen.Rendering.Export
{
	using GrapeCity.QuaveRen.ImageRenderers.PageControl;

	/// <summary>
	/// Contains page settings.
	/// </summary>
	internal struct PageSettings
	{
		/// <summary>
		/// Print layout mode. Normal or Continuous.
		/// </summary>
		public PrintLayoutMode PrintLayoutMode;

		/// <summary>
		/// Page sizing mode. Actual size or auto.
		/// </summary>
		public PageSizing Sizing;

		/// <summary>
		/// Page width.
		/// </summary>
		public int PageWidth;

		/// <summary>
		/// Page height.
		/// </summary>
		public int PageHeight;

		/// <summary>
		/// Left page margin.
		/// </summary>
		public int MarginLeft;

		/// <summary>
		/// Right page margin.
		/// </summary>
		public int MarginRight;

		/// <summary>
		/// Top page margin.
		/// </summary>
		public int MarginTop;

		/// <summary>
		/// Bottom page margin.
		/// </summary>
		public int MarginBottom;

		/// <summary>
		/// The first page to be displayed.
		/// </summary>
		public int StartPage;

		/// <summary>
		/// The last page to be displayed.
		/// </summary>
		public int EndPage;
	}
}
namespace GrapeCity.QuaveRen.Rendering.Layout
{
	using GrapeCity.QuaveRen.Extensibility.Layout;

	/// <summary>
	/// Grid cell holding a layout area with row and column spans.
	/// </summary>
	internal interface ICell
	{
		ILayoutArea Content { get; }
		int RowSpan { get; }
		int ColSpan { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.Layout
{
    using GrapeCity.QuaveRen.Extensibility.Layout;
    using GrapeCity.QuaveRen.Layout;

    internal interface ILayoutAreaInternal : ILayoutArea, ICell
    {
        /// <summary>
        /// Integer bounds of the area.
        /// </summary>
        Rect<int> Bounds { get; }
		bool IsInteractive { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.SgmlReader
{
	using System.IO;
	using System.Text;

	/// <summary>
	/// Entity content resolved from a URI. The caller disposes the stream returned by Open.
	/// </summary>
	internal interface IEntityContent
	{
		Stream Open();
		Encoding Encoding { get; }
		string MimeType { get; }
		/// <summary>
		/// Redirect target URI of the content.
		/// </summary>
		System.Uri Redirect { get; }
	}
}
namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.FormattedText.SgmlReader
{
	using System;

	internal interface IEntityResolver
	{
		/// <summary>
		/// Resolves a URI to its entity content.
		/// </summary>
		IEntityContent GetContent(Uri uri);
	}
}
namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
	using System.Collections.Generic;

	/// <summary>
	/// Render tree node that has children.
	/// </summary>
	internal interface IRenderTreeContainer : IRenderTreeItem
	{
		IEnumerable<IRenderTreeItem> GetChildren();
	}
}
namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
	internal interface IRenderTreeItem
	{
		object Item { get; }
	}
}
namespace ZXing
{
	using System.Collections.Generic;
	using ZXing.Common;

	/// <summary>
	/// Encodes text into a barcode bit matrix.
	/// </summary>
	internal interface Writer
	{
		/// <summary>
		/// Encode the specified contents into a bitmatrix of the specified format.
		/// </summary>
		/// <param name="contents">The contents.</param>
		/// <returns></returns>
		BitMatrix encode(string contents);

		/// <summary>
		/// Encode the specified contents into a bitmatrix of the specified format, using
		/// the supplied hints.
		/// </summary>
		/// <param name="contents">The contents to encode.</param>
		/// <param name="hints">Hints.</param>
		/// <returns></returns>
		BitMatrix encode(string contents, IDictionary<EncodeHintType, object> hints);
	}
}
