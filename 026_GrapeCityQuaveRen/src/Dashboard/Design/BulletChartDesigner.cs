/*
 * Provides the design-time side of a bullet chart report item. It registers the chart's custom
 * properties (value, target, worst and best values, interval, ranges and styles) and exposes them
 * through IBulletChart and IReportItem, so DrawGlyph can hand the designer itself to the shared
 * renderer for a live preview. Constant expressions are evaluated; data-bound ones fall back to
 * fixed placeholder numbers so the preview still draws. The nested BulletChartUI adds two adorner
 * strips, one above and one below the item, that show the Value and TargetValue expressions,
 * accept dropped data fields and track the selection the Delete command acts on. The action list
 * handles orientation and range editing; range editing sets SmartPanelTarget just before showing
 * the panel, so CreateWizard builds the range wizard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Dashboard.Design.Properties;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Bullet;
using GrapeCity.QuaveRen.Dashboard.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Dashboard;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using TextBox = GrapeCity.QuaveRen.Rendering.Components.TextBox;
using IDataFieldValueResolver = GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data.IDataFieldValueResolver;
using ComponentChangedEventArgs = System.ComponentModel.Design.ComponentChangedEventArgs;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using IValidateable = GrapeCity.QuaveRen.PageReportModel.IValidateable;
using ValidationEntry = GrapeCity.QuaveRen.PageReportModel.ValidationEntry;
using ValidationContext = GrapeCity.QuaveRen.PageReportModel.ValidationContext;
using Severity = GrapeCity.QuaveRen.PageReportModel.Severity;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Rectangle = System.Drawing.Rectangle;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using MouseButton = GrapeCity.QuaveRen.Extensibility.Rendering.Components.MouseButton;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
  using Resources = GrapeCity.QuaveRen.Design.Resources.Dashboard.Resources;
  [ToolboxBitmap(typeof(Resources), "Resources.BulletToolboxIcon.bmp")]
  [DisplayName("Bullet")]
  [Guid("CB98665A-1FA1-41f6-B4BC-6805826C4291")]
  internal sealed class BulletChartDesigner : ReportItemDesignerBase, IBulletChart, IReportItem, IWizardProvider, IValidateable
  {
    /// <summary>
    /// Backing field for the Ranges property, which creates it on first use; it holds the range
    /// boundaries and backdrops stored under "bullet:Ranges".
    /// </summary>
    private BulletRangeCollection _ranges;
    /// <summary>
    /// Decides which wizard IWizardProvider.CreateWizard builds. OnEditRange sets it to EditRange
    /// only while the action panel is being shown and puts HomePage back afterwards, so at any
    /// other time the home page wizard is built.
    /// </summary>
    private SmartPanelPage SmartPanelTarget;
    /// <summary>
    /// Created in Initialize. OnComponentChanged, ControlGlyph, the label helpers and the action
    /// list commands all dereference it, so none of them may run before Initialize.
    /// </summary>
    private BulletChartUI _chartUI;

    #region Static constructor
    /// <summary>
    /// Registers a preferred default size for new bullet charts with the culture service: 5cm by
    /// 1.5cm when the culture is metric, otherwise 2in by 0.5in. If the global service is not
    /// available, no size is registered.
    /// </summary>
    static BulletChartDesigner()
    {
      DesignerCultureService cultureService = GrapeCity.QuaveRen.Design.GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
      if (cultureService != null)
      {
          var size = cultureService.IsMetric ? new DesignSize("5cm", "1.5cm") : new DesignSize("2in", "0.5in");
          cultureService.AddPreferableComponentSize(typeof(BulletChartDesigner), size);
      }
    }
    #endregion

    #region ComponentDesigner

    public override void Initialize(IComponent component)
    {
      // The base initialization runs first; the chart UI is created last because its constructor
      // builds glyphs from this designer's BehaviorService and the adorner.
      base.Initialize(component);
      // Turning composition on lets the designer be asked through CanAccept whether dropped data
      // is accepted.
      SupportsComposition = true;
      ActionLists.Add(new BulletChartActionList(this));
      _chartUI = new BulletChartUI(this);
    }

    /// <summary>
    /// Any data that resolves to a data field is accepted, so fields from the data explorer can be
    /// dropped onto the chart; every other kind of data is left to the base designer.
    /// </summary>
    public override CompositionCapabilities CanAccept(object data)
    {
      var resolver = data as IDataFieldValueResolver;
      if ((resolver != null) && resolver.IsDataField())
      {
        return new CompositionCapabilities(true);
      }
      return base.CanAccept(data);
    }

    /// <summary>
    /// Repaints the chart only while the data adorners are shown, so the Value and TargetValue
    /// strips pick up the new expressions; when they are hidden, the base handling is enough.
    /// </summary>
    protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
    {
      base.OnComponentChanged(sender, e);
      if (_chartUI.AreAdornersVisible)
      {
        _chartUI.InvalidateChart();
      }
    }


    /// <summary>
    /// Returns null for every requested designer type, so nothing is ever added inside the bullet
    /// chart.
    /// </summary>
    public override ReportItem Add(Type designerType, DesignPoint location, DesignSize size)
    {
      return null;
    }
    #endregion

    #region Properties

    /// <summary>
    /// The names used to register and look up entries in DesignerCustomProperties. Several differ
    /// from the storage keys given in AddCustomProperties: Orientation is stored as "bullet:Type",
    /// TargetValue as "bullet:MarkerValue", WorstValue as "bullet:Min" and BestValue as
    /// "bullet:Max".
    /// </summary>
    internal const string BulletTypePropertyName = "Orientation";
    internal const string ValuePropertyName = "Value";
    internal const string BackgroundColorPropertyName = "BackgroundColor";
    internal const string ValueColorPropertyName = "ValueColor";
    internal const string TargetValuePropertyName = "TargetValue";
    internal const string TargetShapePropertyName = "TargetShape";
    internal const string ValueStylePropertyName = "ValueStyle";
    internal const string TargetValueStylePropertyName = "TargetStyle";
    internal const string MinPropertyName = "WorstValue";
    internal const string MaxPropertyName = "BestValue";
    internal const string IntervalPropertyName = "Interval";
    internal const string TicksStylePropertyName = "TicksStyle";
    internal const string TickMarksPropertyName = "TickMarks";
    internal const string ShowLabelsPropertyName = "ShowLabels";
    internal const string LabelFormatPropertyName = "LabelFormat";
    internal const string LabelStylePropertyName = "LabelStyle";
    internal const string RangesPropertyName = "Ranges";
    internal const string Range1ValuePropertyName = "Range1Boundary";
    internal const string Range2ValuePropertyName = "Range2Boundary";

    /// <summary>
    /// Each entry pairs a property-grid name with the key under which the value is kept in the
    /// report item ("bullet:..."), the value type, and attributes for category, description,
    /// editor, type converter and default. Defaults are given as strings in expression form. An
    /// empty expression default means "not set", and the matching IBulletChart getters turn it into
    /// null.
    /// </summary>
    protected override void AddCustomProperties()
    {
      // Value declares no default; Validate reports an error when it is left empty, because the
      // chart needs a value to draw.
      DesignerCustomProperties.Add(CustomProperty.Create(
        ValuePropertyName,
        "bullet:" + ValuePropertyName,
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Data,
                          new DescriptionAttribute(Resources.BulletChartValuePropertyDescription),
                          new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                          new TypeConverterAttribute(typeof(DoubleExpressionInfoConverter)),
    }));

      // The target is stored under the marker key, and its line style below uses that same key.
      DesignerCustomProperties.Add(CustomProperty.Create(
        TargetValuePropertyName,
        "bullet:MarkerValue",
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Data,
                          new DescriptionAttribute(Resources.BulletChartTargetValuePropertyDescription),
                          new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
                          new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                          new TypeConverterAttribute(typeof(DoubleExpressionInfoConverter)),
    }));

      DesignerCustomProperties.Add(CustomProperty.Create(
        MinPropertyName,
        "bullet:Min",
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Data,
                          new DescriptionAttribute(Resources.BulletChartMinPropertyDescription),
                          new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
                          new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                          new TypeConverterAttribute(typeof(DoubleExpressionInfoConverter)),
    }));

      DesignerCustomProperties.Add(CustomProperty.Create(
        MaxPropertyName,
        "bullet:Max",
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Data,
                          new DescriptionAttribute(Resources.BulletChartMaxPropertyDescription),
                          new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
                          new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                          new TypeConverterAttribute(typeof(DoubleExpressionInfoConverter)),
    }));

      // Interval uses the positive-double converter instead of the plain double converter the
      // other numeric properties use.
      DesignerCustomProperties.Add(CustomProperty.Create(
        IntervalPropertyName,
        "bullet:" + IntervalPropertyName,
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Data,
                          new DescriptionAttribute(Resources.BulletChartIntervalPropertyDescription),
                          new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
                          new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)),
                          new TypeConverterAttribute(typeof(PositiveDoubleExpressionInfoConverter)),
    }));

      // The orientation is an enum-typed expression defaulting to Horizontal; the action list's
      // Horizontal and Vertical commands write this same property.
      DesignerCustomProperties.Add(CustomProperty.Create(
        BulletTypePropertyName,
        "bullet:" + "Type",
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Appearance,
                          new DescriptionAttribute(Resources.BulletChartBulletTypePropertyDescription),
                          new DefaultValueAttribute(BulletType.Horizontal.ToString()),
                          new ExpressionBaseTypeAttribute(typeof(BulletType)),
                          new TypeConverterAttribute(typeof(EnumExpressionInfoConverter)),
    }));

      DesignerCustomProperties.Add(CustomProperty.Create(
        TargetShapePropertyName,
        "bullet:MarkerShape",
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Appearance,
                          new DescriptionAttribute(Resources.BulletChartTargetShapePropertyDescription),
                          new DefaultValueAttribute(MarkerShape.Line.ToString()),
                          new ExpressionBaseTypeAttribute(typeof(MarkerShape)),
                          new TypeConverterAttribute(typeof(EnumExpressionInfoConverter)),
    }));

      DesignerCustomProperties.Add(CustomProperty.Create(
        BackgroundColorPropertyName,
        "bullet:" + BackgroundColorPropertyName,
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Appearance,
                          new DescriptionAttribute(Resources.BulletChartBackGroundColorPropertyDescription),
                          new DefaultValueAttribute(System.Drawing.Color.LightGray.Name),
                          new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor), typeof(UITypeEditor)),
                          new TypeConverterAttribute(typeof(ColorExpressionInfoConverter)),
    }));

      // The value bar colour is stored under the "Value.LineColor" key, not "ValueColor", and
      // defaults to Black.
      DesignerCustomProperties.Add(CustomProperty.Create(
        ValueColorPropertyName,
        "bullet:" + "Value.LineColor",
        typeof(ExpressionInfo),
        new Attribute[] { Categories.Appearance,
                          new DescriptionAttribute(Resources.BulletChartValueStylePropertyDescription),
                          new DefaultValueAttribute(System.Drawing.Color.Black.Name),
                          new EditorAttribute(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor), typeof(UITypeEditor)),
                          new TypeConverterAttribute(typeof(ColorExpressionInfoConverter)),
    }));

      // A compound line style stored against the marker key, defaulting to a black 3pt line;
      // IBulletChart.MarkerStyle and Validate read its parts.
      DesignerCustomProperties.Add(CompoundProperty.Create(
        TargetValueStylePropertyName,
        new DesignLineStyle(
          ReportItem,
          "bullet:MarkerValue",
          "Black, 3pt"),
        new Attribute[] { Categories.Appearance, 
                          new DescriptionAttribute(Resources.BulletChartTargetValueStylePropertyDescription) }));

      DesignerCustomProperties.Add(CustomProperty.Create(
       TickMarksPropertyName,
       "bullet:TickMark",
       typeof(ExpressionInfo),
       new Attribute[] { Categories.Appearance,
                          new DescriptionAttribute(Resources.BulletChartTickMarksPropertyDescription),                         
                          new DefaultValueAttribute(TickMark.Outside.ToString()),
                          new ExpressionBaseTypeAttribute(typeof(TickMark)),
                          new TypeConverterAttribute(typeof(EnumExpressionInfoConverter)),
    }));

      // The tick line style defaults to a light gray 1pt line and is read back through
      // IBulletChart.TickLineStyle.
      DesignerCustomProperties.Add(CompoundProperty.Create(
        TicksStylePropertyName,
        new DesignLineStyle(
          ReportItem, 
          "bullet:Ticks",
          "LightGray, 1pt"),
        new Attribute[] { Categories.Appearance, 
                          new DescriptionAttribute(Resources.BulletChartTicksStylePropertyDescription) }));
                                                                                 
      // ShowLabels is a plain bool, not an expression, so IBulletChart.ShowLabels can cast the
      // stored value directly.
      DesignerCustomProperties.Add(CustomProperty.Create(
       ShowLabelsPropertyName,
       "bullet:" + ShowLabelsPropertyName,
       typeof(bool),
       new Attribute[] { Categories.Appearance,
                          new DescriptionAttribute(Resources.BulletChartShowLabelsPropertyDescription),
                          new DefaultValueAttribute(true.ToString()), }));

      DesignerCustomProperties.Add(CustomProperty.Create(
       LabelFormatPropertyName,
       "bullet:" + LabelFormatPropertyName,
       typeof(ExpressionInfo),
       new Attribute[] { Categories.Appearance,
                          new DescriptionAttribute(Resources.BulletChartLabelFormatPropertyDescription),
                          new DefaultValueAttribute((string)ExpressionInfo.FromString("")),
                          new TypeConverterAttribute(typeof(StringExpressionInfoConverter)),
    }));

      // The label text style defaults to 10pt regular Arial in black; Validate checks its colour,
      // family, size and style expressions.
      DesignerCustomProperties.Add(CompoundProperty.Create(
        LabelStylePropertyName,
        new DesignTextStyle(ReportItem, 
          "bullet:Labels",
          "Arial, 10pt, Regular, Black"),
        new Attribute[] { Categories.Appearance, 
                          new DescriptionAttribute(Resources.BulletChartLabelStylePropertyDescription) }));
    }

    internal BulletRangeCollection Ranges
    {
      // Built on first access over the report item's "bullet:Ranges" data, with "None, White"
      // passed as the default string.
      get { return _ranges ?? (_ranges = new BulletRangeCollection(ReportItem, "bullet:Ranges", "None, White")); }
    }    

    [Category("Data")]
    [ResourceDescription("BulletChartRange1ValuePropertyDescription")]
    [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof (DoubleExpressionInfoConverter))]
    [ShadowProperty(Range1ValuePropertyName, "Gets or sets the bad/satisfactory boundary.")]
    internal ExpressionInfo Range1Boundary
    {
      // Index 0 is the first boundary; reading when no range exists yields an empty expression
      // instead of throwing.
      get { return GetRangeValue(0); }
      set { SetRangeValue(0, value); }
    }

    [Category("Data")]
    [ResourceDescription("BulletChartRange2ValuePropertyDescription")]
    [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
    [TypeConverter(typeof(DoubleExpressionInfoConverter))]
    [ShadowProperty(Range2ValuePropertyName, "Gets or sets the satisfactory/good boundary.")]
    internal ExpressionInfo Range2Boundary
    {
      // Index 1 is the second boundary, so it only exists once the first range does.
      get { return GetRangeValue(1); }
      set { SetRangeValue(1, value); }
    }

    /// <summary>
    /// Returns the stored bound expression when the index is in range, otherwise an empty
    /// expression. For example, with one range, Range2Boundary reads as empty.
    /// </summary>
    private ExpressionInfo GetRangeValue(int index)
    {
      if (Ranges.Count > index)
      {
        return Ranges[index].BoundValue;
      }
      return ExpressionInfo.FromString(String.Empty);
    }

    /// <summary>
    /// Keeps the ranges contiguous. An empty value removes a range only when it is the last one,
    /// and setting a value past the end appends a range. With two ranges, clearing index 0 throws
    /// and clearing index 1 leaves one range. itemIndex always equals Ranges.Count, so with no
    /// ranges, setting index 1 creates the range at slot 0, and it later reads back through
    /// Range1Boundary.
    /// </summary>
    private void SetRangeValue(int index, ExpressionInfo value)
    {
      if (value == null ||IsEmptyExpression(value))
      {
        // Clearing a boundary that does not exist is a no-op and returns without raising a change
        // notification.
        if (index >= Ranges.Count) return;

        if (index == Ranges.Count - 1)
        {
          Ranges.RemoveAt(index);
        }
        else
        {
          throw new InvalidOperationException(Resources.InvalidOrderForRangeDeletionMessage);
        }
      }
      else if (index < Ranges.Count)
      {
        Ranges[index].BoundValue = value;
      }
      else
      {
        int itemIndex = index == Ranges.Count ? index : Ranges.Count;
        var range = Ranges.CreateItem(itemIndex);
        range.BoundValue = value;
        Ranges.Add(range);
      }
      // After any real change, the item is reported as changed with no member or old and new
      // values, so listeners refresh from the whole item.
      if (ComponentChangeService != null)
      {
        ComponentChangeService.OnComponentChanged(ReportItem, null, null, null);
      }
    }
    #endregion 

    #region IBulletChart Members

    /// <summary>
    /// Casts this to the interface so the explicitly implemented members, such as Chart.Min and
    /// Chart.Max, can be called from inside the class.
    /// </summary>
    private IBulletChart Chart { get { return this; } }

    BulletType IBulletChart.BulletType
    {
      get
      {
        // Only a constant expression is evaluated; a data-bound orientation previews as
        // Horizontal, which is also the fallback passed to EvaluateEnumExpression.
        var bulletTypeExpr = (ExpressionInfo)DesignerCustomProperties[BulletTypePropertyName].GetValue(Component);
        return bulletTypeExpr.IsConstant ? (BulletType)EvaluateEnumExpression(bulletTypeExpr, BulletType.Horizontal) : BulletType.Horizontal;
      }
    }

    double IBulletChart.Value
    {
      get
      {
        // At design time data is not available, so a non-constant or missing value previews as 65
        // to keep the bar visible; constants are evaluated as doubles.
        ExpressionInfo exp = (ExpressionInfo)DesignerCustomProperties[ValuePropertyName].GetValue(Component);
        return exp != null && exp.IsConstant? EvaluateDoubleExpression(exp): 65;
      }
    }

    bool IBulletChart.HasValue
    {
      get
      {
        // Always true at design time, because Value always yields a number, either evaluated or
        // the 65 placeholder.
        return true;
      }
    }

    double? IBulletChart.MarkerValue
    {
      get
      {
        // An empty target returns null, so no marker is drawn; a data-bound target previews at 50.
        ExpressionInfo exp = (ExpressionInfo)DesignerCustomProperties[TargetValuePropertyName].GetValue(Component);
        if (exp == null || IsEmptyExpression(exp))
        {
          return null;
        }
        return exp.IsConstant? EvaluateDoubleExpression(exp): 50;
      }
    }

    MarkerShape IBulletChart.MarkerShape
    {
      get
      {
        // A constant shape is evaluated with Line as the fallback; a data-bound shape also
        // previews as Line.
        var exp = (ExpressionInfo)DesignerCustomProperties[TargetShapePropertyName].GetValue(Component);
        return exp.IsConstant ? (MarkerShape)EvaluateEnumExpression(exp, MarkerShape.Line) : MarkerShape.Line;
      }
    }

    System.Drawing.Color IBulletChart.BackgroundColor
    {
      get
      {
        // The colour expression is evaluated with the designer's evaluator, and the resulting
        // string goes to ToColor with LightGray as the fallback colour.
        Color defColor = System.Drawing.Color.LightGray;
    		ExpressionInfo exprTopColor = (ExpressionInfo) DesignerCustomProperties[BackgroundColorPropertyName].GetValue(Component);
    		return GrapeCity.QuaveRen.Rendering.Tools.ColorExtension.ToColor(GrapeCity.QuaveRen.Design.Utils.Evaluate<string>(Evaluator, exprTopColor), defColor);
      }
    }

    System.Drawing.Color IBulletChart.ValueColor
    {
      get
      {
				// Same scheme as the background colour, with Black as the fallback.
				Color defColor = System.Drawing.Color.Black;
        ExpressionInfo exprTopColor = (ExpressionInfo) DesignerCustomProperties[ValueColorPropertyName].GetValue(Component);
        return GrapeCity.QuaveRen.Rendering.Tools.ColorExtension.ToColor(GrapeCity.QuaveRen.Design.Utils.Evaluate<string>(Evaluator, exprTopColor), defColor);
      }
    }

    LineStyle IBulletChart.MarkerStyle
    {
      get
      {
        // The compound style is turned into a concrete LineStyle by the base class's
        // EvaluateDesignLineStyle.
        DesignLineStyle designLineStyle = (DesignLineStyle)DesignerCustomProperties[TargetValueStylePropertyName].GetValue(Component);
        return EvaluateDesignLineStyle(designLineStyle);
      }
    }

    RangeCollection IBulletChart.Ranges
    {
      get
      {
        // A new collection is built on every read, and each stored range is evaluated in order
        // through EvaluateDesignRange, so edits show up on the next paint.
        var result = new RangeCollection();

        for (var i = 0; i < Ranges.Count; i++)
        {
          result.Add(EvaluateDesignRange(i, Ranges));
        }
        return result;
      }
    }

    double? IBulletChart.Min
    {
      get
      {
        // Empty means unset (null). A data-bound minimum previews as 0, and together with Max's
        // placeholder of 100 a fully data-bound scale previews as 0 to 100.
        ExpressionInfo exp = (ExpressionInfo)DesignerCustomProperties[MinPropertyName].GetValue(Component);
        if(exp == null || IsEmptyExpression(exp))
        {
          return null;
        }
        return exp.IsConstant? EvaluateDoubleExpression(exp): 0;
      }
    }

    double? IBulletChart.Max
    {
      get
      {
        // Empty gives null; a data-bound maximum previews as 100.
        ExpressionInfo exp = (ExpressionInfo)DesignerCustomProperties[MaxPropertyName].GetValue(Component);
        if (exp == null || IsEmptyExpression(exp))
        {
          return null;
        }
        return exp.IsConstant? EvaluateDoubleExpression(exp): 100;
      }
    }

    double? IBulletChart.Interval
    {
      get
      {
        // Unlike Min and Max, a data-bound interval is treated the same as an unset one and
        // returns null.
        ExpressionInfo exp = (ExpressionInfo)DesignerCustomProperties[IntervalPropertyName].GetValue(Component);
        if (exp == null || IsEmptyExpression(exp))
        {
          return null;
        }
        return exp.IsConstant? EvaluateDoubleExpression(exp): (double?)null;
      }
    }

    LineStyle IBulletChart.TickLineStyle
    {
      get
      {
        DesignLineStyle designLineStyle = (DesignLineStyle)DesignerCustomProperties[TicksStylePropertyName].GetValue(Component);
        return EvaluateDesignLineStyle(designLineStyle);
      }
    }

    TickMark IBulletChart.TickMark
    {
      get
      {
        // A data-bound tick mark setting previews as Outside, which is also the default.
        var exp = (ExpressionInfo)DesignerCustomProperties[TickMarksPropertyName].GetValue(Component);
        return exp.IsConstant ? (TickMark)EvaluateEnumExpression(exp, TickMark.Outside) : TickMark.Outside;
      }
    }

    bool IBulletChart.ShowLabels
    {
      get
      {
        // Direct cast; this depends on the property being registered with type bool in
        // AddCustomProperties.
        return (bool)DesignerCustomProperties[ShowLabelsPropertyName].GetValue(Component);
      }
    }

    string IBulletChart.LabelFormat
    {
      get
      {
        // An empty or data-bound format falls back to "F0", the fixed-point format with no
        // decimals; for example, 65.4 is shown as "65".
        var exp = (ExpressionInfo)DesignerCustomProperties[LabelFormatPropertyName].GetValue(Component);
        if (exp == null || IsEmptyExpression(exp))
        {
          return "F0";
        }
        return exp.IsConstant ? EvaluateStringExpression(exp) : "F0";
      }
    }

    TextStyle IBulletChart.LabelStyle
    {
      get
      {
        // Converted to a concrete TextStyle by the base class's EvaluateDesignTextStyle.
        DesignTextStyle designLineStyle = (DesignTextStyle)DesignerCustomProperties[LabelStylePropertyName].GetValue(Component);
        return EvaluateDesignTextStyle(designLineStyle);
      }
    }

    /// <summary>
    /// Picks the wizard from SmartPanelTarget, which only holds EditRange while OnEditRange is
    /// showing the action panel.
    /// </summary>
    IWizardNavigator IWizardProvider.CreateWizard()
    {
      if (SmartPanelTarget == SmartPanelPage.EditRange)
      {
        return ChartSmartPanelBuilder.CreateEditRangeWizard(this);
      }
      else
      {
        return ChartSmartPanelBuilder.CreateHomePageWizard(this);
      }
    }

    string IReportItem.Name
    {
      get { return Name; }
    }

    // The renderer factory takes the chart as a report item (DrawGlyph). At design time the values
    // come from the item's definition, with expressions evaluated by the designer's evaluator.
    IRenderComponent IRenderComponent.Parent { get; set; }
    /// <summary>
    /// The chart has no child render components.
    /// </summary>
    IEnumerable<IRenderComponent> IRenderComponent.RenderComponents => new IRenderComponent[0];
    object IServiceProvider.GetService(Type serviceType) => GetService(serviceType);
    /// <summary>
    /// Label, Bookmark and ToolTip are expressions on the item, evaluated with the designer's
    /// evaluator.
    /// </summary>
    string IDocumentMapItem.Label => EvaluateStringExpression(ReportItem.Label);
    object IReportItem.GetRenderer(Type rendererType) => null;
    /// <summary>
    /// Falls back to the item's name when no data element name is set.
    /// </summary>
    string IReportItem.DataElementName => string.IsNullOrEmpty(ReportItem.DataElementName) ? ReportItem.Name : ReportItem.DataElementName;
    Extensibility.Rendering.Components.DataElementOutput IReportItem.DataElementOutput => RenderTools.ConvertRdlDataElementOutput(ReportItem.DataElementOutput, ReportItem);
    Length IReportItem.Top => ReportItem.Top;
    Length IReportItem.Left => ReportItem.Left;
    Length IReportItem.Width => ReportItem.Width;
    Length IReportItem.Height => ReportItem.Height;
    string IReportItem.Bookmark => EvaluateStringExpression(ReportItem.Bookmark);
    string IReportItem.ToolTip => EvaluateStringExpression(ReportItem.ToolTip);
    int IReportItem.ZIndex => ReportItem.ZIndex;
    IStyle IReportItem.Style => new DesignStyle(ReportItem.Style, Evaluator);
    /// <summary>
    /// Always reported as visible so the preview draws; IsDynamicallyHidden is true when the Hidden
    /// expression is not constant.
    /// </summary>
    bool IReportItem.Hidden => false;
    /// <summary>
    /// The preview has no interactive action.
    /// </summary>
    IAction IReportItem.Action => null;
    string IReportItem.ToggleItem => ReportItem.Visibility.ToggleItem;
    bool IReportItem.IsDynamicallyHidden => !ReportItem.Visibility.Hidden.IsConstant;
    string IReportItem.StyleName => ReportItem.Style.StyleName;
    TargetDeviceKind IReportItem.TargetDevice => PageReportModel.RomUtils.GetTargetDevice(ReportItem);
    bool IReportItem.KeepTogether => ReportItem.KeepTogether;

    /// <summary>
    /// Nothing to initialize: the design-time values are read straight from the item's definition
    /// on each access.
    /// </summary>
    void IReportItem.Initialize(IDataScope dataContext, Extensibility.Rendering.IPropertyBag properties)
    {
    }

    /// <summary>
    /// Clicks on the preview are ignored and report no change.
    /// </summary>
    ChangeResult IReportItem.OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
    {
      return ChangeResult.None;
    }

  #endregion

    /// <summary>
    /// Draws the preview by running the shared renderer on this designer. The graphics state is
    /// saved first and restored in finally, so the twips scaling and the translation below never
    /// leak into later painting on the same Graphics.
    /// </summary>
    protected override void DrawGlyph(Graphics graphics, Rectangle bounds)
    {
      GraphicsState gs = graphics.Save();
      try
      {
        RectangleF rc = bounds;
        // Converts the graphics and the bounds to twips, so the renderer lays out the chart in the
        // same units the report uses.
        ScaleToTwipsGraphicsAndBound(graphics, ref rc);

        //
        // expand outwards to the top-left to draw the whole chart - even parts that are completely outside the design canvas
        //
        Matrix matrix = graphics.Transform;
        // Re-expresses the current pixel offset in twips (1440 per inch). At 96 DPI, an offset of
        // 48 becomes 48 / 96 * 1440 = 720, and the appended translation by newX - OffsetX sets the
        // offset to exactly that value.
        float newX = matrix.OffsetX / graphics.DpiX * 1440;
        float newY = matrix.OffsetY / graphics.DpiY * 1440;
        matrix.Translate(newX - matrix.OffsetX, newY - matrix.OffsetY, MatrixOrder.Append);
        graphics.Transform = matrix;

        // A fresh render context on each paint, wrapping this Graphics in a canvas and using the
        // shared font and renderer factories.
        GraphicsRenderContext renderContext = new GraphicsRenderContext(new TargetDevice(), Drawing.Gdi.GraphicsCanvasFactory.Create(graphics, null), new TextMetricsProvider(FontsFactory.Instance, true), RenderersFactory.Instance, null, null, true, true, true);

        // The renderer reads the chart through this designer's IBulletChart and IReportItem
        // members, over the layout area computed above.
        RenderersFactory.Instance.GetRenderer<IGraphicsRenderer>(this).Render(renderContext, new LayoutArea(this, rc));
      }
      finally
      {
        graphics.Restore(gs);
      }
    }

    /// <summary>
    /// Evaluates a range from its AR report model presentation.
    /// </summary>
    internal Range EvaluateDesignRange(int index, BulletRangeCollection ranges)
    {
      // When a bound is missing or data-bound, the ranges split the Min..Max span evenly. With Min
      // 0, Max 100 and two ranges, index 0 becomes 0 + 1 * 100 / 3 ≈ 33.3 and index 1 becomes ≈
      // 66.7. If Min or Max is unset, the span is null and the bound stays 0.
      var range = ranges[index];
      double boundValue = 0;
      if (range.BoundValue != null && range.BoundValue.IsConstant)
      {
        boundValue = EvaluateDoubleExpression(range.BoundValue);
      }
      else
      {
        double? span = Chart.Max - Chart.Min;
        if (span != null)
        {
          boundValue = Chart.Min.Value + ((index + 1) * span.Value / (ranges.Count + 1));
        }
      }

			// The backdrop fill is evaluated the same way as the other design styles.
			return new Range(boundValue, EvaluateDesignFillStyle(range.Backdrop));
    }

    /// <summary>
    /// Delegates to the chart UI, which creates the glyph on first access.
    /// </summary>
    public override Glyph ControlGlyph { get { return _chartUI.ControlGlyph; } }

    #region BulletChartAction

    /// <summary>
    /// Supplies the chart's commands. Each UICommand attribute names the status callback that
    /// enables or checks its command, and GetSortedActionItems builds its items through
    /// InferCommandItems from this list.
    /// </summary>
    private sealed class BulletChartActionList : DesignerActionList
    {
      readonly BulletChartDesigner _designer;

      public BulletChartActionList(BulletChartDesigner designer)
          : base(designer.Component)
      {
        _designer = designer;
      }

      public override DesignerActionItemCollection GetSortedActionItems()
      {
        // A new collection is filled on every call, so command states always reflect the current
        // designer.
        var retVal = new DesignerActionItemCollection();
        InferCommandItems(this, retVal);
        return retVal;
      }

      #region Commands
      [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 16, "UpdateFormattingCommandStatus")] // TextCut
      [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdateFormattingCommandStatus")] // TextPaste
      private CommandStatus OnCutOrPaste(ICollection paramsIn, out ICollection paramsOut)
      {
        // Returns NoError without changing anything; enabling is decided by
        // UpdateFormattingCommandStatus.
        paramsOut = null;
        return CommandStatus.NoError;
      }

      [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateFormattingCommandStatus")] // TextDelete
      private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
      {
        // Acts only while the data adorners are shown. If the selection is the Value or
        // TargetValue property, that property is reset to its default on the report item; if the
        // selection is the component itself, nothing is reset but NoError is still returned.
        paramsOut = null;
        if (!_designer._chartUI.AreAdornersVisible)
        {
          return CommandStatus.UnsupportedCommand;
        }
        CustomProperty propertyDesc = _designer._chartUI.SelectedItem as CustomProperty;
        if (propertyDesc != null)
        {
          propertyDesc.ResetValue(_designer.ReportItem);
        }
        return CommandStatus.NoError;
      }
      private CommandState UpdateFormattingCommandStatus(int cookie)
      {
        // Delete and cut are enabled only while the adorners are visible and a custom property,
        // not the component, is selected; the third flag is always false.
        bool isItemSelected = _designer._chartUI.SelectedItem is CustomProperty;
        bool isDeleteEnabled = _designer._chartUI.AreAdornersVisible && isItemSelected;
        bool isCutEnabled = _designer._chartUI.AreAdornersVisible && isItemSelected;
        return new CommandState(isDeleteEnabled, isCutEnabled, false);
      }


      [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 353, null, "Edit Range...", true, false, "")]
      private CommandStatus OnEditRange(ICollection paramsIn, out ICollection paramsOut)
      {
        // SmartPanelTarget is set before ShowUI so the panel builds the range wizard, and the
        // finally block restores HomePage even if ShowUI throws. If the service cannot be found,
        // an error is traced and NoError is still returned.
        paramsOut = null;
        DesignerActionUIService designerActionSvc = null;
        if (this.Component != null && this.Component.Site != null)
        {
          designerActionSvc = this.Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
        }
        if (designerActionSvc != null)
        {
          try
          {
            _designer.SmartPanelTarget = SmartPanelPage.EditRange;
            designerActionSvc.ShowUI(this.Component);
          }
          finally
          {
            _designer.SmartPanelTarget = SmartPanelPage.HomePage;
          }
        }
        else
        {
          Trace.TraceError("DesignerActionUIService is not available.");
        }

        return CommandStatus.NoError;
      }

      /// <summary>
      /// Has no UICommand attribute and returns NoError without acting.
      /// </summary>
      private CommandStatus OnCommandOrientation(ICollection paramsIn, out ICollection paramsOut)
      {
        paramsOut = null;
        return CommandStatus.NoError;
      }

      [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 354, null, "Horizontal", true, false, "UpdateHorizontalCommand")]
      private CommandStatus OnCommandHorizontal(ICollection paramsIn, out ICollection paramsOut)
      {
        // Writes only when the orientation actually changes, which avoids a property change with
        // nothing to undo.
        paramsOut = null;
        if (_designer.GetBulletType() != BulletType.Horizontal)
        {
          _designer.SetBulletType(BulletType.Horizontal);
        }
        return CommandStatus.NoError;
      }

      [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 355, null, "Vertical", true, false, "UpdateVerticalCommand")]
      private CommandStatus OnCommandVertical(ICollection paramsIn, out ICollection paramsOut)
      {
        // Same as Horizontal but for Vertical. A data-bound orientation reads as Horizontal, so
        // choosing Vertical replaces that expression with a constant.
        paramsOut = null;
        if (_designer.GetBulletType() != BulletType.Vertical)
        {
          _designer.SetBulletType(BulletType.Vertical);
        }
        return CommandStatus.NoError;
      }

      /// <summary>
      /// The menu item is shown checked when the current (or fallback) orientation is Horizontal.
      /// </summary>
      private CommandState UpdateHorizontalCommand(int cookie)
      {
        return new CommandState(_designer.GetBulletType() == BulletType.Horizontal);
      }

      private CommandState UpdateVerticalCommand(int cookie)
      {
        return new CommandState(_designer.GetBulletType() == BulletType.Vertical);
      }

      #endregion
    }
    #endregion

    #region BulletChartUI
    /// <summary>
    /// Adds the data adorners and the selection state for one bullet chart designer. The adorner
    /// holds two strips, ValueGlyph above the item and MarkerGlyph below it, while
    /// ChartControlGlyph covers the item body.
    /// </summary>
    private sealed class BulletChartUI : ReportItemBaseUI
    {
      #region Fields
      #region private

      /// <summary>
      /// Shared by every glyph this UI creates; it must exist before the adorner glyphs are built.
      /// </summary>
      private readonly BulletChartBehavior _behavior;
      private ChartControlGlyph _controlGlyph;
      /// <summary>
      /// Holds null, the component itself, or the Value or TargetValue custom property; the strips
      /// draw a highlight for the selected property and Delete resets it.
      /// </summary>
      private object selectedItem;

      #endregion
      #endregion

      #region Nested types

      #region private
      
      private sealed class BulletChartBehavior : LogicalSelectionBehavior
      {
        #region Constructor
        
        private readonly BulletChartUI chartUI;

        public BulletChartBehavior(BulletChartUI chartUI)
        {
          if (chartUI == null)
          {
            throw new ArgumentNullException("chartUI");
          }
          this.chartUI = chartUI;
        }

        #endregion
        /// <summary>
        /// Compares against the standard move and resize cursors, so a click on a sizing handle or
        /// the move area counts as a move.
        /// </summary>
        private static bool IsMoveable(Cursor cursor)
        {
          return (cursor == Cursors.SizeAll
            || cursor == Cursors.SizeNS
            || cursor == Cursors.SizeWE
            || cursor == Cursors.SizeNESW
            || cursor == Cursors.SizeNWSE);
        }

        public override bool CanMoveGlyph(Glyph glyph)
        {
          // The item body can be dragged only while the data adorner is not present in the
          // behavior service.
          return base.CanMoveGlyph(glyph)
            && glyph == chartUI.ControlGlyph
            && !chartUI.Designer.BehaviorService.Adorners.Contains(chartUI.Adorner);
        }

        /// <summary>
        /// Clicks on other designers go straight to the base class. For a bullet chart, the object
        /// under the point is selected first. The first click only focuses the item; later clicks
        /// on a move or resize spot hide the data adorners, and clicks anywhere else show them.
        /// </summary>
        public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
        {
          var designer = glyph.ComponentDesigner as BulletChartDesigner;
          if (designer == null)
          {
            return base.OnMouseDown(glyph, button, mouseLoc);
          }

          var objselector = glyph as IObjectSelector;
          if (objselector != null)
            objselector.SelectObjectAtPoint(mouseLoc);
          
          if (!glyph.ComponentDesigner.Focused)
          {
            glyph.ComponentDesigner.Focus();
          }
          else
          {
            if (IsMoveable(glyph.GetHitTest(mouseLoc)))
            {
              if (chartUI.AreAdornersVisible)
              {
                chartUI.RemoveDataAdorner();
              }
            }
            else
            {
              if (!chartUI.AreAdornersVisible)
              {
                chartUI.AddDataAdorner();
              }
            }
          }

          return base.OnMouseDown(glyph, button, mouseLoc);
        }

        public override void OnDragOver(Glyph glyph, DragEventArgs e)
        {
          // Drags are refused unless mouse move tracking is on, the target is not the item body
          // and there is data. Only data fields are accepted, and the drag info is kept in
          // DragDrop for OnDragDrop.
          if (e == null)
          {
            return;
          }
          if (!TrackingInfo.TrackMove || glyph is ChartControlGlyph || e.Data == null)
          {
            e.Effect = DragDropEffects.None;
            return;
          }

          var info = new DragDropInfo(this, glyph, e, false);
          if (info.DataFieldValueResolver == null || !info.DataFieldValueResolver.IsDataField())
          {
            e.Effect = DragDropEffects.None;
            return;
          }

          DragDrop = info;
          e.Effect = DragDrop.Effects;
        }

        public override void OnDragDrop(Glyph glyph, DragEventArgs e)
        {
          DragDropInfo info = DragDrop;
          // A drop that is not an active copy or move drag, or that lands on the item body or
          // carries no data, is handed to the base class unchanged.
          if (!info.Dragging || !TrackingInfo.TrackMove || e == null ||
             (e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == DragDropEffects.None)
          {
            base.OnDragDrop(glyph, e);
            return;
          }
          if (glyph == null || glyph is ChartControlGlyph || e.Data == null)
          {
            base.OnDragDrop(glyph, e);
            return;
          }

          // Rebuilds the drag info from the drop event so DropChartData sees the final drop
          // location.
          DragDrop = new DragDropInfo(this, glyph, e, false);

          DropChartData();

          // Tracking and drag state are reset before the base call so the next gesture starts
          // clean.
          TrackingInfo = new MouseTrackingInfo();
          DragDrop = new DragDropInfo();
          base.OnDragDrop(glyph, e);
        }

        /// <summary>
        /// Gives the field to each adorner strip that contains the drop point: the upper strip
        /// writes Value and the lower strip writes TargetValue. A drop outside both strips changes
        /// nothing.
        /// </summary>
        private void DropChartData()
        {
          if (DragDrop.DataFieldValueResolver == null || !DragDrop.DataFieldValueResolver.IsDataField())
          {
            Trace.TraceWarning("Invalid data to drop");
            return;
          }

          foreach (AdornerGlyph innerGlyph in chartUI.Adorner.Glyphs)
          {
            Rectangle rect = innerGlyph.Bounds;
            if (rect.Contains(DragDrop.Location))
            {
              ((AdornerGlyph)innerGlyph).AddDataField(DragDrop.DataFieldValueResolver);
            }
          }
        }
      }

      /// <summary>
      /// Covers the item body; its paint draws the chart preview, and a click on it selects the
      /// component itself.
      /// </summary>
      private sealed class ChartControlGlyph : ControlBodyGlyph, IObjectSelector
      {
        private readonly BulletChartUI _chartUI;

        public ChartControlGlyph(BulletChartUI chartUI)
            : base(chartUI.Designer.BehaviorService, chartUI.Designer, null)
        {
          _chartUI = chartUI;
        }

        public override GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Behavior Behavior
        {
          get { return _chartUI == null ? null : _chartUI.Behavior; }
        }

        public override Guid UIContext
        {
          // Returns the same context id as the adorner strips.
          get { return Guid.Parse("ea2237e6-fad2-4c38-9786-96f743cf34aa"); }
        }

        public override void Paint(PaintEventArgs pe)
        {
          // The preview is painted unless only the selection needs repainting; the base frame is
          // drawn only while the data adorners are hidden.
          if (!PaintSelectionOnly(pe))
          {
            _chartUI.Designer.OnItemPaint(pe);
          }
          if (!_chartUI.AreAdornersVisible)
          {
            base.Paint(pe);
          }
        }

        /// <summary>
        /// Any click on the body selects the component, which clears a highlighted Value or
        /// TargetValue button.
        /// </summary>
        public void SelectObjectAtPoint(Point point)
        {
          _chartUI.SelectedItem = _chartUI.Designer.Component;
        }
      }

      /// <summary>
      /// Base for the two strips. It routes them to the chart's behavior and designer, and its hit
      /// test returns the behavior's cursor inside Bounds and null outside.
      /// </summary>
      private abstract class AdornerGlyph : Glyph, IObjectSelector
      {
        private readonly BulletChartUI _chartUI;

        protected AdornerGlyph(BulletChartUI chartUI)
            : base(chartUI.Behavior)
        {
          _chartUI = chartUI;
        }

        protected BulletChartUI ChartUI
        {
          get { return _chartUI; }
        }
        
        public override Guid UIContext
        {
          get { return Guid.Parse("ea2237e6-fad2-4c38-9786-96f743cf34aa"); }
        }

        public override Control ComponentDesigner
        {
          get { return _chartUI.Designer; }
        }

        public override IComponent Component
        {
          get { return _chartUI.Designer.Component; }
        }

        public override Cursor GetHitTest(Point point)
        {
          if (Bounds.Contains(point))
          {
            return Behavior.Cursor;
          }
          return null;
        }

        public abstract void AddDataField(IDataFieldValueResolver resolver);

        public abstract void SelectObjectAtPoint(Point point);
      }

      /// <summary>
      /// The strip above the item that shows the Value expression as a button, followed by a
      /// caption.
      /// </summary>
      private sealed class ValueGlyph : AdornerGlyph
      {
        /// <summary>
        /// The value button's rectangle from the last Paint, and Rectangle.Empty when there was no
        /// label; SelectObjectAtPoint hit-tests against it, so selection follows the most recently
        /// painted layout.
        /// </summary>
        private Rectangle itemRect;

        public ValueGlyph(BulletChartUI chartUI)
            : base(chartUI)
        {
        }

        public override void Paint(PaintEventArgs pe)
        {
          // The border uses the full bounds, and the fill and content are inset by 2 pixels.
          Rectangle rect = Bounds;
          pe.Graphics.DrawRectangle(ChartUI.AdornerBorderPen, rect);
          rect.Inflate(-2, -2);
          pe.Graphics.FillRectangle(ChartUI.AdornerBackgroundBrush, rect);

          itemRect = Rectangle.Empty;
          bool isSelected;
          string valueLabel = ChartUI.Designer.GetValueLabel(out isSelected);
          var textRect = rect;
          if (valueLabel != null && valueLabel.Length > 0)
          {
            // The button starts 2 pixels inside the filled area and is as wide as GetItemWidths
            // allows; the caption then starts 1 pixel after the button and takes the remaining
            // width.
            var widths = ChartUI.GetItemWidths(rect.Width, new[] { valueLabel });
            int x = rect.Left + 2;
            int y = rect.Top + 2;
            int width = widths[0];
            int height = rect.Height - 4;

            Rectangle labelRect = this.itemRect = new Rectangle(x, y, width, height);
            ControlPaint.DrawButton(pe.Graphics, labelRect, ButtonState.Flat);
            if (isSelected)
            {
              pe.Graphics.DrawRectangle(ChartUI.SelectedAdornerPen, labelRect);
            }
            labelRect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
            pe.Graphics.DrawString(valueLabel, ChartUI.AdornerFont, ChartUI.AdornerItemTextBrush, labelRect, ChartUI.HorizontalTextFormat);

            x += widths[0] + 1;
            textRect.X = x;
            textRect.Width = rect.Width - (textRect.Left - rect.Left);
          }
          // The caption area loses 2 pixels of width and 2 pixels at top and bottom, whether or
          // not a button was drawn.
          textRect.Width -= 2;
          textRect.Y += 2;
          textRect.Height -= 4;
          pe.Graphics.DrawString(Resources.ValueGlyphValue, ChartUI.AdornerFont, ChartUI.AdornerTextBrush, textRect, ChartUI.TextFormat);
        }

        public override void AddDataField(IDataFieldValueResolver resolver)
        {
          ExpressionInfo exprInfo;
          string dataFieldName;
          // Turns the dropped field into an expression for this item; only a non-null result
          // replaces Value.
          ExpressionInfo newExpr = resolver.ResolveDataFieldValue(ChartUI.Designer.ReportItem, true, true, out exprInfo, out dataFieldName);
          if (newExpr != null)
          {
            ChartUI.Designer.SetValue(newExpr);
          }
        }

        public override void SelectObjectAtPoint(Point point)
        {
          // A hit on the value button selects the Value property; anywhere else selects the
          // component.
          if (itemRect.Contains(point))
          {
            ChartUI.SelectedItem = ChartUI.Designer.GetValueProperty();
          }
          else
          {
            ChartUI.SelectedItem = ChartUI.Designer.Component;
          }
        }

        public override Rectangle Bounds
        {
          get
          {
            if (ChartUI.Designer == null)
            {
              return Rectangle.Empty;
            }
            // As wide as the item's client rectangle and DataAdornerHeight tall, placed directly
            // above it. For a client top of 100 and a height of 20, the strip starts at Y 80.
            Rectangle designerBounds = GrapeCity.QuaveRen.Dashboard.Tools.Utils.GetClientRectangle(ChartUI.Designer);
            Rectangle bounds = new Rectangle(designerBounds.Left, designerBounds.Top, designerBounds.Width, ChartUI.DataAdornerHeight);
            bounds.Y -= bounds.Height;
            return bounds;
          }
        }
      }

      /// <summary>
      /// The strip below the item that shows the TargetValue expression as a button, followed by a
      /// caption.
      /// </summary>
      private sealed class MarkerGlyph : AdornerGlyph
      {
        /// <summary>
        /// Button widths from the last Paint, which SelectObjectAtPoint reuses; it starts empty, so
        /// a click before the first paint selects the component.
        /// </summary>
        private int[] labelWidths;

        public MarkerGlyph(BulletChartUI chartUI)
          : base(chartUI)
        {
          labelWidths = new int[0];
        }

        public override void Paint(PaintEventArgs pe)
        {
          Rectangle rect = Bounds;
          pe.Graphics.DrawRectangle(ChartUI.AdornerBorderPen, rect);
          rect.Inflate(-2, -2);
          pe.Graphics.FillRectangle(ChartUI.AdornerBackgroundBrush, rect);

          int selectedIndex;
          string[] labels = ChartUI.Designer.GetMarkerValueLabel(out selectedIndex);
          var textRect = rect;
          if (labels != null && labels.Length > 0)
          {
            // Buttons are laid out left to right from 2 pixels inside the fill, with 1 pixel
            // between them, and the caption takes what remains.
            labelWidths = ChartUI.GetItemWidths(rect.Width, labels);

            int x = rect.Left + 2;
            int y = rect.Top + 2;
            int height = rect.Height - 4;
            for (int i = 0; i < labelWidths.Length; i++)
            {
              var itemRect = new Rectangle(x, y, labelWidths[i], height);
              ControlPaint.DrawButton(pe.Graphics, itemRect, ButtonState.Flat);
              if (selectedIndex == i)
              {
                pe.Graphics.DrawRectangle(ChartUI.SelectedAdornerPen, itemRect);
              }
              itemRect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
              pe.Graphics.DrawString(labels[i], ChartUI.AdornerFont, ChartUI.AdornerItemTextBrush, itemRect, ChartUI.HorizontalTextFormat);

              x += labelWidths[i] + 1;
            }
            textRect.X = x;
            textRect.Width = rect.Width - (textRect.Left - rect.Left);
          }
          // The caption area is trimmed by 2 pixels in height and shifted 2 pixels right, 4 pixels
          // narrower, whether or not buttons were drawn.
          textRect.Height -= 2;
          textRect.X += 2;
          textRect.Width -= 4;
          pe.Graphics.DrawString(Resources.TargetValueGlyphValue, ChartUI.AdornerFont, ChartUI.AdornerTextBrush, textRect, ChartUI.TextFormat);
        }

        public override void AddDataField(IDataFieldValueResolver resolver)
        {
          ExpressionInfo exprInfo;
          string dataFieldName;
          // The resolved expression is written to TargetValue.
          ExpressionInfo newExpr = resolver.ResolveDataFieldValue(ChartUI.Designer.ReportItem, true, true, out exprInfo, out dataFieldName);
          ChartUI.Designer.SetMarkerValue(newExpr);
        }

        public override void SelectObjectAtPoint(Point point)
        {
          // Repeats the offsets used by Paint (inset by 2, first button at left + 2, 1 pixel
          // between buttons), so the hit test matches what was drawn.
          Rectangle rect = Bounds;
          rect.Inflate(-2, -2);

          int selectedIndex = -1;
          int x = rect.Left + 2;
          int y = rect.Top + 2;
          int height = rect.Height - 4;
          for (int i = 0; i < labelWidths.Length; i++)
          {
            var itemRect = new Rectangle(x, y, labelWidths[i], height);
            if (itemRect.Contains(point))
            {
              selectedIndex = i;
              break;
            }
            x += labelWidths[i] + 1;
          }

          // GetMarkerValueLabel returns at most one label, so a hit on any button selects the
          // TargetValue property.
          if (selectedIndex >= 0)
          {
            ChartUI.SelectedItem = ChartUI.Designer.GetMarkerValueProperty();
          }
          else
          {
            ChartUI.SelectedItem = ChartUI.Designer.Component;
          }
        }

        public override Rectangle Bounds
        {
          get
          {
            if (ChartUI.Designer == null)
            {
              return Rectangle.Empty;
            }
            // Same size as the value strip but placed directly below the item. For a client top of
            // 100 and an item height of 50, it starts at Y 150.
            Rectangle designerBounds = GrapeCity.QuaveRen.Dashboard.Tools.Utils.GetClientRectangle(ChartUI.Designer);
            var bounds = new Rectangle(designerBounds.Left, designerBounds.Top, designerBounds.Width, ChartUI.DataAdornerHeight);
            bounds.Y += designerBounds.Height;
            return bounds;
          }
        }
      }
      #endregion
      #endregion

      #region Constructor

      public BulletChartUI(BulletChartDesigner designer)
          : base(designer)
      {
        // The behavior is created before the glyphs because AdornerGlyph's constructor passes
        // chartUI.Behavior to its base. The value strip is added first, then the marker strip.
        _behavior = new BulletChartBehavior(this);
        Adorner.Glyphs.Add(new ValueGlyph(this));
        Adorner.Glyphs.Add(new MarkerGlyph(this));
      }

      #endregion

      #region Properties

      private BulletChartDesigner Designer
      {
        get
        {
          // The base designer is always the BulletChartDesigner passed to the constructor, so the
          // cast holds.
          return (BulletChartDesigner) base.Designer;
        }
      }

      private BulletChartBehavior Behavior
      {
        get
        {
            return _behavior;
        }
      }

      public override Glyph ControlGlyph
      {
        get
        {
          // On first access the glyph is created and registered with the default adorner; every
          // call returns it.
          if (_controlGlyph == null)
          {
            _controlGlyph = new ChartControlGlyph(this);
            Designer.BehaviorService.AddToDefaultAdorner(_controlGlyph);
          }
          return _controlGlyph;
        }
      }

      #endregion

      #region Methods

      /// <summary>
      /// Hiding the adorners clears the selection, which also repaints the chart.
      /// </summary>
      protected override void OnRemoveDataAdorner()
      {
        SelectedItem = null;
      }

      /// <summary>
      /// Compared by reference; assigning the current value again does not repaint.
      /// </summary>
      public object SelectedItem
      {
        get
        {
          return selectedItem;
        }
        set
        {
          // Every real change repaints so the strips redraw their highlight.
          if (selectedItem != value)
          {
            selectedItem = value;
            InvalidateChart();
          }
        }
      }

      #endregion
    }
    #endregion

    #region Smart Panel stuff

    /// <summary>
    /// HomePage is the default value and the one OnEditRange restores.
    /// </summary>
    private enum SmartPanelPage
    {
      HomePage = 0,
      EditRange
    }
    #endregion

    #region IValidateable

    /// <summary>
    /// Collects every problem instead of stopping at the first. An empty Value is an error that
    /// names the item, and it is raised only when the component is a report item. After that, each
    /// style part and expression property goes through CheckIfExpressionIsBad, which appends any
    /// entries to the same list.
    /// </summary>
    public ValidationEntry[] Validate(ValidationContext context)
    {
      var retVal = new List<ValidationEntry>();
      ExpressionInfo valNavigation = (ExpressionInfo)DesignerCustomProperties[ValuePropertyName].GetValue(Component);
      var ri = Component as GrapeCity.QuaveRen.PageReportModel.ReportItem;
      if (ri != null && GrapeCity.QuaveRen.Dashboard.Tools.Utils.IsEmptyExpression(valNavigation))
      {
        var message = String.Format(Resources.BulletChartValueIsNullOrEmpty, ri.Name);

        retVal.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
      }
      DesignTextStyle labelProperties = (DesignTextStyle)DesignerCustomProperties[LabelStylePropertyName].GetValue(Component);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(labelProperties.FontColor, retVal, context, "LabelStyle.FontColor", ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(labelProperties.FontFamily, retVal, context, "LabelStyle.FontFamily", ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(labelProperties.FontSize, retVal, context, "LabelStyle.FontSize", ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(labelProperties.FontStyle, retVal, context, "LabelStyle.FontStyle", ReportItem);

      DesignLineStyle targetLineProperties = (DesignLineStyle)DesignerCustomProperties[TargetValueStylePropertyName].GetValue(Component);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(targetLineProperties.LineColor, retVal, context, "TargetStyle.LineColor", ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(targetLineProperties.LineWidth, retVal, context, "TargetStyle.LineWidth", ReportItem);
      DesignLineStyle tickLineProperties = (DesignLineStyle)DesignerCustomProperties[TicksStylePropertyName].GetValue(Component);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(tickLineProperties.LineColor, retVal, context, "TicksStyle.LineColor", ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(tickLineProperties.LineWidth, retVal, context, "TicksStyle.LineWidth", ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad((ExpressionInfo)DesignerCustomProperties[ValueColorPropertyName].GetValue(Component), retVal, context, ValueColorPropertyName, ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad((ExpressionInfo)DesignerCustomProperties[MaxPropertyName].GetValue(Component), retVal, context, MaxPropertyName, ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad((ExpressionInfo)DesignerCustomProperties[IntervalPropertyName].GetValue(Component), retVal, context, IntervalPropertyName, ReportItem);
      // The range boundaries are checked through their properties, so a missing range is checked
      // as an empty expression.
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(Range1Boundary, retVal, context, Range1ValuePropertyName, ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(Range2Boundary, retVal, context, Range2ValuePropertyName, ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad((ExpressionInfo)DesignerCustomProperties[TargetValuePropertyName].GetValue(Component), retVal, context, TargetValuePropertyName, ReportItem);
      valNavigation = (ExpressionInfo)DesignerCustomProperties[ValuePropertyName].GetValue(Component);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad(valNavigation , retVal, context, ValuePropertyName, ReportItem);
      GrapeCity.QuaveRen.Dashboard.Tools.Utils.CheckIfExpressionIsBad((ExpressionInfo)DesignerCustomProperties[MinPropertyName].GetValue(Component), retVal, context, MinPropertyName, ReportItem);

      return retVal.ToArray();
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Reads through IBulletChart, so a data-bound orientation counts as Horizontal.
    /// </summary>
    private BulletType GetBulletType()
    {
      return Chart.BulletType;
    }

    private void SetBulletType(BulletType bulletType)
    {
      // Goes through the custom property, so the change is stored like an edit in the property
      // grid.
      DesignerCustomProperties[BulletTypePropertyName].SetValue(Component, bulletType);
    }

    /// <summary>
    /// isSelected is true when the Value property is the UI's current selection. Returns the
    /// expression's text, or null when there is none, in which case ValueGlyph draws no button.
    /// </summary>
    private string GetValueLabel(out bool isSelected)
    {
      CustomProperty prop = DesignerCustomProperties[ValuePropertyName];
      isSelected = (prop == _chartUI.SelectedItem);
      ExpressionInfo valueExpr = (ExpressionInfo)prop.GetValue(Component);
      return valueExpr != null ? valueExpr.ToString() : null;
    }

    /// <summary>
    /// Returns a single-element array, with selectedIndex 0 when TargetValue is selected and -1
    /// otherwise; an empty target returns null, so MarkerGlyph draws only its caption.
    /// </summary>
    private string[] GetMarkerValueLabel(out int selectedIndex)
    {
      CustomProperty prop = DesignerCustomProperties[TargetValuePropertyName];
      selectedIndex = (prop == _chartUI.SelectedItem) ? 0 : -1;
      ExpressionInfo valueExpr = (ExpressionInfo)prop.GetValue(Component);
      if (valueExpr != null && !IsEmptyExpression(valueExpr))
      {
        return new[] { valueExpr.ToString() };
      }
      return null;
    }

    /// <summary>
    /// Writes through the custom property, like SetMarkerValue below, so drops behave like edits in
    /// the property grid.
    /// </summary>
    private void SetValue(ExpressionInfo valueExpr)
    {
      DesignerCustomProperties[ValuePropertyName].SetValue(Component, valueExpr);
    }

    private void SetMarkerValue(ExpressionInfo valueExpr)
    {
      DesignerCustomProperties[TargetValuePropertyName].SetValue(Component, valueExpr);
    }

    /// <summary>
    /// Returns the same object that GetValueLabel compares with the selection, which keeps the
    /// highlight consistent with SelectObjectAtPoint.
    /// </summary>
    private CustomProperty GetValueProperty()
    {
      return DesignerCustomProperties[ValuePropertyName];
    }

    private CustomProperty GetMarkerValueProperty()
    {
      return DesignerCustomProperties[TargetValuePropertyName];
    }

    #endregion
  }

}
