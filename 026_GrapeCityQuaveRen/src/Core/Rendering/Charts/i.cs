using System;
using GrapeCity.QuaveRen.BarCodes;
using static GrapeCity.QuaveRen.BarCodes.BarEngine;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  // public key of the strong name used by this assembly
  internal static class StrongNameKeys
  {
    // we need to present this public key security attribute to anybody using internal members
    public const string PublicKey =
"0024000004800000940000000602000000240000525341310004000001000100BB67C7E8F5D1E82A067C1ECB6FFB56ACED7EAC9802B3C54F60BF49E73D0FB7ADF624EABFF0E6F68EA80A7D8B4E17D2855A7F5001CB4E178CA972C23E406E1B657581067C3E16EE6A9C34F065531B0778F15391F77A0207CA2532E484BFDED7002CE3BEF524C1721187CBFFDADD863860C455CE675679164F313329A8B96E0DB5";
  }

  internal interface RenderContent
  {
    BoxLayoutNode CurrentBoxStatus { get; set; }
  }

  /// <summary>
  /// IDocumentView.Document and IStyleDocument.DefaultView point at each other, so code following
  /// both links has to stop or it loops.
  /// </summary>
  internal interface IDocumentView
  {
    IStyleDocument Document { get; }
  }
  internal interface IStyleDocument
  {
    IDocumentView DefaultView { get; }
  }
  internal interface IStyleSheetsHost
  {
    IStyleSheetList StyleSheets { get; }
  }
  internal interface IStyleSheetOwner
  {
    IStyleSheet Sheet { get; }
  }


  // helper for following two interfaces
  internal interface IMediaList
  {
    void AppendMedium(string newMedium);
    void DeleteMedium(string oldMedium);
    ulong Length { get; }
    string MediaText { get; set; }
    /// <summary>
    /// Indexes and Length are ulong, so valid indexes run from 0 to Length - 1, and an empty list
    /// has no valid index.
    /// </summary>
    string this[ulong index] { get; }
  }


  internal interface IStyleSheet
  {
    // names should be in sync with implementing class
    IMediaList Media { get; }
    string Title { get; }
    string Href { get; }
    IStyleSheet ParentStyleSheet { get; }
    XmlNode OwnerNode { get; }
    bool Disabled { get; set;}
    string Type { get; }
  }
  internal interface IStyleSheetList
  {
    IStyleSheet this[ulong index] { get; }
    ulong Length { get; }
  }
  internal interface ICounterFormat
  {
    string Separator {get;}
    string ListStyle { get; }
    string Identifier { get; }
  }
  internal interface ICssCharsetRule : ICssRule
  {
    string Encoding { get; set;}
  }
  internal interface ICssPageRule : ICssRule
  {
    CssStyle Style { get; }
  }
  internal interface ICssImportRule : ICssRule
  {
    // names should be in sync with implementing class
    ICssStyleSheet StyleSheet { get; }
    IMediaList Media { get; }
    string Href { get; }
  }
  internal interface ICssMediaRule : ICssRule
  {
    // names should be in sync with implementing class
    ICssRuleList CssRules { get; }
    IMediaList Media { get; }

    void DeleteRule(ulong index);
    ulong InsertRule(string rule, ulong index);
  }
  internal interface ICssStyleRule : ICssRule
  {
    CssStyle Style { get; }
    string SelectorText {get; set;}
  }

  internal interface ICssRule
  {
    ICssStyleSheet ParentStyleSheet { get; }
    ICssRule ParentRule { get; }

    CssRuleType Type { get; }
    string CssText { get; set; }
  }
  internal interface ICssRuleList
  {
    ICssRule this[ulong Item] { get; }
    ulong Length {get;}
  }
  internal interface CssStyle
  {
    // method names on-par with implementing class
    void SetProperty(string propertyName, string value, PropertyPriority priority);
    PropertyPriority GetPropertyPriority(string propertyName);

    string RemoveProperty(string propertyName);

    CssValue GetPropertyCssValue(string propertyName);
    string GetPropertyValue(string propertyName);

    ICssRule ParentRule { get; }
    string CssText { get; set; }
    bool ContainsProperty(string propertyName);

    PseudoSelectors PseudoContext { get; set; }
    IEnumerable<string> PropertyNames { get; }
  }
  internal interface ICssSelectorStyleRule : ICssRule
  {
    string SelectorText {get; set;}
    CssStyle Style { get; }
  }
  internal interface ICssStyleSheet : IStyleSheet
  {
    // names should be in sync with implementing class
    ICssRuleList CssRules { get; set; }
    ICssRule OwnerRule { get; }

    void DeleteRule(ulong index);
    ulong InsertRule(string rule, ulong index);
  }
  internal interface CssValue
  {
    CssValueType CssValueType { get; }
    string CssText { get; set; }
  }
  /// <summary>
  /// A value list is itself a CssValue and can stand wherever a single value is expected; check
  /// CssValueType before casting.
  /// </summary>
  internal interface ICssValueList : CssValue
  {
    CssValue this[ulong index] { get; }
    ulong Length { get; }
  }
  internal interface IStyleOverrideProvider : IStyleSheetsHost
  {
    CssStyle GetOverrideStyle(XmlElement elt, PseudoSelectors pseudoElt);
  }
  internal interface ICssStyleSheetFactory
  {
    ICssStyleSheet CreateCssStyleSheet(string title, string media);
  }
  internal interface IStyleHolder
  {
    CssStyle Style { get; }
  }

  internal interface IComputedStyleProvider
  {
    CssStyle GetComputedStyle(XmlElement elt, PseudoSelectors pseudoElt);
  }


  // this gives a common interface to all the classes we have in the input pipeline, and allows us to call 
  // intermediate steps
  internal interface IBarCodeNotifier
  {
    void ChangeValue(object sender);
  }
  // barcode processing steps
  internal interface BarCodeElementBase
  {
    // first only a string is received, allowing to set the options or replace information
    void Init(string value, bool checkDigit);
    string CaptionLabel { get; }
    /// <summary>
    /// Adjusting capability of the Decoder
    /// </summary>
    bool HasFnc1Support { get; }
    // a first step calculates desired label and reports it using project_Label_Value(), resizes
    // the content, ready to receive information
    BarCodeOptionsBase Options { get; }
    double FixedModuleSize { get; set; }
    bool IsAutoModuleSize { get; set; }
    GS1CompositeType GS1CompositeType { get; set; }
    EncodingMode Mode { get; set; }
    void Render(IDrawingDevice dc, PointF location);
    SizeF CalculateSize(SizeF desiredSize);
  }

  // helper for the barcode world
  internal interface IBarCodePatternBuilder
  {
    /// <summary>
    /// Only the pattern appends return bool; labels, checksum labels and guard bars are appended
    /// without a result.
    /// </summary>
    IEnumerable<BarPatternEncoder.BufferItem> Items { get; }

    void AppendLabel(char ch);
    void AppendChecksumLabel(char ch);
    bool AppendPattern505(string data505);
    bool AppendPattern93(string data93);
    void GuardBar(bool startEnd);
    bool AppendPatternS2(string dataS2);
    bool AppendPatternS(string dataS);
    bool AppendPatternS4(string dataS4);
    bool AppendPattern412(string data412);
  }

  internal interface ChartRenderer2
  {
    void Render(IReportItem dashboardItem, IDrawingCanvas canvas, ITextMetricsProvider textMetrics,
      RectangleF rect);
  }

  /// <summary>
  /// Declared with out T, so a factory producing results for a derived reference type converts to
  /// one for its base type.
  /// </summary>
  internal delegate LayoutResult2<T> PageRemainder<out T>(int size);
}
