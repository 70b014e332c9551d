/*
 * Models one chart axis: its scale, units, crossing point, tick marks, gridlines, title,
 * tick-label number format and display units. It recomputes automatic scale values from the series
 * data and converts the axis to and from the workbook's chart model objects. Scale setters record
 * a manual value, clear the matching auto flag and call RefreshScale, which picks numeric bound
 * and step computation or date-based time unit selection from the axis type and effective category
 * type. Loading goes through Apply or ApplyAxisData, which suspend chart updates, remember the
 * incoming model in modelAxis and push its parts into fields. Create and BuildAxisData go the
 * other way and reuse or clone that remembered model. Crossing values are resolved from the
 * crosses mode each time they are read.
 */
#nullable enable

namespace GrapeCity.Documents.Excel.Drawing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using GrapeCity.Documents.Excel.Drawing.OOModels;
  /// <summary>
  /// Represents the axis on a chart.
  /// </summary>
  internal class ChartAxis : ChartNodeBase, IConverter<SeriesFormatDetail>
  {
    /// <summary>
    /// Parent collection. Its Chart supplies the chart kind and series data that every automatic
    /// computation reads, and GetAxisId walks it to find identifiers already in use.
    /// </summary>
    private readonly AxisCollection owner;
    private readonly AxisGroup axisGroup;
    private readonly AxisType axisType;
    /// <summary>
    /// categoryType is the type the caller asked for. effectiveCategoryType is the one that drives
    /// RefreshScale, the scale-kind checks and the model chosen by Create. SetCategoryType writes
    /// both together.
    /// </summary>
    private CategoryType categoryType;
    private CategoryType effectiveCategoryType;
    private ScaleType scaleType;
    /// <summary>
    /// Scale bounds and units are each paired with an auto flag. While a flag is set, RefreshScale
    /// overwrites the value; while it is clear, the value is kept and written back to the model as
    /// a manual setting.
    /// </summary>
    private double maximumScale;
    private double minimumScale;
    private bool isMaximumScaleAuto;
    private bool isMinimumScaleAuto;
    private double majorUnit;
    private double minorUnit;
    private bool isMajorUnitAuto;
    private bool isMinorUnitAuto;
    /// <summary>
    /// baseTimeUnit is what MinorTimeUnit and MajorTimeUnit report while their unit is automatic.
    /// The separate minor and major fields keep manual choices and the units picked by
    /// RefreshTimeUnits.
    /// </summary>
    private TimeUnit baseTimeUnit;
    private bool isBaseTimeUnitAuto;
    private TimeUnit minorTimeUnit;
    private TimeUnit majorTimeUnit;
    /// <summary>
    /// Gridline objects are created on first enable and kept while their flag is false, so custom
    /// formatting survives toggling. The has-flags decide whether the objects are exposed and
    /// serialized.
    /// </summary>
    private AxisFormat majorGridlines;
    private AxisFormat minorGridlines;
    private bool hasMajorGridlines;
    private bool hasMinorGridlines;
    /// <summary>
    /// Number format object for the tick labels. It is exposed through the AxisTitle property and
    /// serialized into the Fill and Shadow parts of the model.
    /// </summary>
    private readonly AxisNumberFormat tickLabels;
    private TickMark majorTickMark;
    private TickMark minorTickMark;
    /// <summary>
    /// Inverse of IsVisible. It is written to the model's Text flag and the layout model's Visible
    /// flag, independently of the visible field below.
    /// </summary>
    private bool isLineHidden;
    /// <summary>
    /// A null crosses means the mode was never set, and GetCrosses then reports Automatic.
    /// crossesAt is only read while the mode is Custom.
    /// </summary>
    private AxisCrosses? crosses;
    private double? crossesAt;
    private bool visible = true;
    private bool axisBetweenCategories = true;
    private double logBase = 10;
    private bool isReversed;
    private DisplayUnit displayUnit;
    private double customDisplayUnit = 1;
    /// <summary>
    /// Stays null until the label is set explicitly or a display unit is first chosen. This lets
    /// the first non-None unit switch the label on without overriding an explicit true or false.
    /// </summary>
    private bool? showDisplayUnitLabel;
    private DisplayUnitLabel displayUnitLabel;
    /// <summary>
    /// labelInterval only takes effect while isLabelIntervalAuto is false; otherwise the
    /// LabelInterval getter reports 1.
    /// </summary>
    private int labelInterval = 1;
    private bool isLabelIntervalAuto = true;
    private TickLabelPosition labelPosition = TickLabelPosition.NextToAxis;
    private int tickMarkSpacing = 1;
    private bool hasTitle = false;
    private readonly AxisTitle title;
    private bool showLabels = true;

    /// <summary>
    /// Legend entries, raw extension value and extension list are carried through from a loaded
    /// layout model so that BuildAxisData can write them back.
    /// </summary>
    private List<ExtensionEntry> extensionEntries;
    private uint extension;
    private readonly ExtensionList extensionList = new ExtensionList();

    /// <summary>
    /// Default number of days used as a unit on a time axis.
    /// </summary>
    private const double DefaultDayUnit  = 7;

    /// <summary>
    /// Minimum span in days from which a time axis keeps the default day unit.
    /// </summary>
    private const double DayUnitThreshold = 28;

    /// <summary>
    /// Model last passed to Apply or ApplyAxisData. The Create methods update or clone it, so model
    /// parts this class does not map survive a round trip. ResolveLabelFlags and BuildScaleModel
    /// read its position and bounds, and ClearModelCache drops it.
    /// </summary>
    private SeriesFormatDetail? modelAxis;
    /// <summary>
    /// Identifier assigned on first use and kept distinct from the other axes in the owner by
    /// GetAxisId.
    /// </summary>
    private int? axisId;
    public uint Extension 
    { 
      // Copied from the layout model's ZOrder on load and written back to ZOrder on build.
      get => extension;
      set => extension = value;
    }
    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="ChartAxis" /> object for the specified axis.
    /// </summary>
    /// <param name="anOwner">The <see cref="AxisCollection" /> collection that  contains the specified object.</param>
    /// <param name="aType">The type axis.</param>
    /// <param name="aGroup">The axis group.</param>
    public ChartAxis(AxisCollection anOwner, AxisType aType, AxisGroup aGroup)
    {
      // owner must be set first, because the title, the tick-label object, the default format and
      // every chart kind lookup go through owner.Chart.
      owner = anOwner;
      axisType = aType;
      axisGroup = aGroup;
      title = new AxisTitle(owner.Chart, axisGroup, axisType);
      tickLabels = this.CreateTitle();
      // ApplyInitialState sets crossing, gridline, line, visibility and format defaults that
      // depend on chart kind, axis type and group. InitDefaultValues then sets the scale bounds,
      // units and time units, which ApplyInitialState does not write.
      ApplyInitialState();
      InitDefaultValues();
    }

    /// <summary>
    /// The starting scale runs from 0 to 1.2 in steps of 0.2, with minor steps of 0.04 (a fifth of
    /// the major step). All of it is marked automatic, so the first RefreshScale replaces it with
    /// values from the data. Time units start as days.
    /// </summary>
    private void InitDefaultValues()
    {
      minimumScale = 0;
      maximumScale = 1.2;
      isMinimumScaleAuto = true;
      isMaximumScaleAuto = true;
      majorUnit = 0.2;
      minorUnit = 0.04;
      isMajorUnitAuto = true;
      isMinorUnitAuto = true;
      baseTimeUnit = TimeUnit.Days;
      isBaseTimeUnitAuto = true;
      minorTimeUnit = TimeUnit.Days;
      majorTimeUnit = TimeUnit.Days;
      scaleType = ScaleType.Linear;
    }

    private void ApplyInitialState()
    {
      // The chart kind is read once here for the surface check below.
      var type = this.owner.Chart.ChartKind;
      categoryType = CategoryType.AutomaticScale;
      effectiveCategoryType = CategoryType.AutomaticScale;

      // Only a primary axis with a value scale gets major gridlines by default. Secondary value
      // axes, category axes and series axes start without them.
      if (this.IsValueScale() && this.Group == AxisGroup.Primary)
      {
        hasMajorGridlines = true;
        majorGridlines = this.CreateGridlines();
      }

      // Numeric axes cross automatically, at 1 on a logarithmic scale (which has no zero) and at 0
      // on a linear one. Their label interval starts at 10.
      if (this.HasNumericScale())
      {
        crosses = AxisCrosses.Automatic;
        if (this.IsLogarithmic)
        {
          crossesAt = 1;
        }
        else
        {
          crossesAt = 0;
        }
        labelInterval = 10;
      }
      else if (this.axisType == AxisType.Category)
      {
        // A secondary category axis crosses at the maximum; a primary one crosses automatically.
        if (axisGroup == AxisGroup.Secondary)
        {
          crosses = AxisCrosses.Maximum;
        }
        else
        {
          crosses = AxisCrosses.Automatic;
        }

        if (effectiveCategoryType == CategoryType.CategoryScale)
        {
          labelInterval = 1;
        }
        else
        {
          labelInterval = 10;
        }
      }
      else if (axisType == AxisType.SeriesAxis)
      {
        crosses = AxisCrosses.Automatic;
      }

      // Only the primary category axis starts with a visible line among category axes. Secondary
      // category axes are hidden, and value and series axes are shown.
      isLineHidden = this.axisType == AxisType.Category && this.axisGroup != AxisGroup.Primary;

      // Surface charts start with the axis hidden; every other chart kind starts with it shown.
      visible = !ChartTypeHelper.IsSurfaceType(type);

      displayUnitLabel = new DisplayUnitLabel(this);
      // The default format depends on the chart kind and axis type, so it is built after those
      // fields are set.
      this.cachedFormat = this.CreateDefaultFormat();
    }
    #endregion

    /// <summary>
    /// Gets or sets a value indicating whether to display the specified axis. 
    /// </summary>
    /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
    public bool Visible
    {
      get => visible;
      set => visible = value;
    }

    /// <summary>
    /// Whether the value axis crosses between categories (the value axis model's crossBetween:
    /// 0 = between).
    /// </summary>
    internal bool AxisBetweenCategories
    {
      get => axisBetweenCategories;
      set => axisBetweenCategories = value;
    }

    /// <summary>
    /// Gets the axis group (primary or secondary axes).
    /// </summary>
    /// <value>The axis group.</value>
    public AxisGroup Group => axisGroup;

    /// <summary>
    /// Gets the axis type.
    /// </summary>
    /// <value>The axis type.</value>
    public AxisType Type => axisType;

    /// <summary>
    /// Gets or sets the axis type. 
    /// </summary>
    /// <value>The axis type.</value>
    /// <exception cref="System.InvalidOperationException">Axis type is not Category.</exception>
    public CategoryType AxisCategoryType
    {
      get => categoryType;
      // Setting the same value does nothing. Otherwise the axis must be a category axis whose
      // effective type is not ValueScale, or InvalidOperationException is thrown. It then sets
      // both the requested and effective types and notifies the chart. SetCategoryType writes the
      // fields directly, so RefreshScale is not run by this setter.
      set
      {
        if (value != categoryType)
        {
          this.EnsureAxisType(AxisType.Category);
          this.EnsureNotCategoryType(CategoryType.ValueScale);
          this.SetCategoryType(value);
          this.Chart.HandleChange(ChartObjectKind.CategoryAxis, this, "CategoryType", null, null);
        }
      }
    }

    /// <summary>
    /// Gets the axis type.
    /// </summary>
    /// <value>The axis type.</value>
    public CategoryType EffectiveCategoryType
    {
      get => effectiveCategoryType;
      internal set
      {
        // Changing the effective type changes which refresh path RefreshScale takes, so it is
        // rerun at once. An equal value is ignored.
        if (value != effectiveCategoryType)
        {
          effectiveCategoryType = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the location throughout the collection of category names on the axis. 
    /// </summary>
    /// <value>The first tick mark label.</value>
    /// <exception cref="System.InvalidOperationException">Axis type is not Category.</exception>
    public string[] CategoryNames
    {
      // Reading the names requires a category axis that does not use a value scale; any other axis
      // throws InvalidOperationException.
      get
      {
        this.EnsureAxisType(AxisType.Category);
        this.EnsureNotCategoryType(CategoryType.ValueScale);
        return this.GetCategoryNames();
      }
      set
      {
        // After the same checks the setter stores nothing on the axis; the names go to the chart
        // through HandleChange.
        this.EnsureAxisType(AxisType.Category);
        this.EnsureNotCategoryType(CategoryType.ValueScale);
        this.Chart.HandleChange(ChartObjectKind.CategoryAxis, this, "CategoryNames", value, null);
      }
    }

    /// <summary>
    /// Gets or sets whether an axis uses a linear or logarithmic scale.
    /// </summary>
    /// <value>The scale type.</value>
    public ScaleType AxisScaleType
    {
      get => scaleType;
      set
      {
        // Switching between linear and logarithmic changes which formulas AxisScaling applies, so
        // the automatic values are recomputed. An equal value skips the refresh.
        if (value != scaleType)
        {
          scaleType = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the maximum scale value on the value axis.
    /// </summary>
    /// <value>The maximum value.</value>
    public double MaximumScale
    {
      get => maximumScale;
      set
      {
        // Writing the maximum always makes it manual, even when the value is unchanged and no
        // refresh follows.
        isMaximumScaleAuto = false;
        if (value != maximumScale)
        {
          maximumScale = value;
          // On numeric scales a conflicting minimum, or a span shorter than the major unit, is
          // handed back to automatic. Example: minimum 0 and major unit 0.2, with the maximum set
          // to 0.1. The span 0.1 is below 0.2, so both units become automatic and RefreshScale
          // picks steps that fit.
          if (this.HasNumericScale())
          {
            if (maximumScale < minimumScale)
            {
              isMinimumScaleAuto = true;
            }

            if (Math.Abs(maximumScale - minimumScale) < majorUnit)
            {
              isMajorUnitAuto = true;
              isMinorUnitAuto = true;
            }
          }

          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the maximum scale value is automatic. 
    /// </summary>
    /// <value><c>true</c> to automatically set the maximum scale value; otherwise, <c>false</c>.</value>
    public bool IsMaximumScaleAuto
    {
      get => isMaximumScaleAuto;
      set
      {
        // Turning auto on lets RefreshScale recompute the bound from the data. Turning it off
        // keeps the last computed value as the manual one.
        if (value != isMaximumScaleAuto)
        {
          isMaximumScaleAuto = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the minimum scale value on the value axis. 
    /// </summary>
    /// <value>The minimum value.</value>
    public double MinimumScale
    {
      get => minimumScale;
      set
      {
        // Mirrors MaximumScale: the minimum becomes manual, a minimum above the maximum releases
        // the maximum to automatic, and a span shorter than the major unit releases both units.
        isMinimumScaleAuto = false;
        if (value != minimumScale)
        {
          minimumScale = value;
          if (this.HasNumericScale())
          {
            if (maximumScale < minimumScale)
            {
              isMaximumScaleAuto = true;
            }

            if (Math.Abs(maximumScale - minimumScale) < majorUnit)
            {
              isMajorUnitAuto = true;
              isMinorUnitAuto = true;
            }
          }

          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the minimum scale value is automatic. 
    /// </summary>
    /// <value><c>true</c> to automatically set the minimum scale value; otherwise, <c>false</c>.</value>
    public bool IsMinimumScaleAuto
    {
      get => isMinimumScaleAuto;
      set
      {
        if (value != isMinimumScaleAuto)
        {
          isMinimumScaleAuto = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the major unit scale value on the value axis, any unit of a time axis.
    /// </summary>
    /// <value>The major unit.</value>
    public double MajorUnit
    {
      get => majorUnit;
      set
      {
        // On a time scale, units count whole days, months or years, so a fractional value is
        // rounded up (2.3 becomes 3). Rounding happens before the equality test, so setting 2.3
        // over a stored 3 changes nothing but still clears the auto flag.
        if (effectiveCategoryType == CategoryType.TimeScale)
        {
          value = Math.Ceiling(value);
        }

        isMajorUnitAuto = false;
        if (value != majorUnit)
        {
          majorUnit = value;
          // Major and minor units are only compared when they share a unit. That is always the
          // case on a value scale, and on a time scale only when the major and minor time units
          // match. A major unit below the minor one hands the minor unit back to automatic.
          if (this.IsValueScale() || this.IsTimeScale() && majorTimeUnit == minorTimeUnit)
          {
            if (majorUnit < minorUnit)
            {
              isMinorUnitAuto = true;
            }
          }

          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicates whether the major unit scale value is automatic.
    /// </summary>
    public bool IsMajorUnitAuto
    {
      get => isMajorUnitAuto;
      set
      {
        if (value != isMajorUnitAuto)
        {
          isMajorUnitAuto = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the minor unit scale value on the value axis.
    /// </summary>
    /// <value>The minor unit.</value>
    public double MinorUnit
    {
      get => minorUnit;
      set
      {
        if (effectiveCategoryType == CategoryType.TimeScale)
        {
          value = Math.Ceiling(value);
        }

        isMinorUnitAuto = false;
        if (value != minorUnit)
        {
          minorUnit = value;
          // Same rule seen from the minor side: a minor unit larger than the major one hands the
          // major unit back to automatic.
          if (this.IsValueScale() || this.IsTimeScale() && majorTimeUnit == minorTimeUnit)
          {
            if (minorUnit > majorUnit)
            {
              isMajorUnitAuto = true;
            }
          }

          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the minor unit scale value is automatic. 
    /// </summary>
    /// <value><c>true</c> to automatically set the minor unit scale value; otherwise, <c>false</c>.</value>
    public bool IsMinorUnitAuto
    {
      get => isMinorUnitAuto;
      set
      {
        if (value != isMinorUnitAuto)
        {
          isMinorUnitAuto = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the time unit for the major unit.
    /// </summary>
    public TimeUnit BaseTimeUnit
    {
      get => baseTimeUnit;
      set
      {
        // Setting the base unit makes it manual. The new unit is also copied into the major and
        // minor time units while those units are still automatic. RefreshScale runs even when the
        // value is unchanged.
        isBaseTimeUnitAuto = false;
        if (value != baseTimeUnit)
        {
          baseTimeUnit = value;
          if (this.IsMinorUnitAuto)
          {
            minorTimeUnit = value;
          }

          if (this.IsMajorUnitAuto)
          {
            majorTimeUnit = value;
          }
        }

        this.RefreshScale();
      }
    }

    /// <summary>
    /// Gets or sets whether the major unit time scale will automatically be used for the time.
    /// </summary>
    public bool IsBaseTimeUnitAuto
    {
      get => isBaseTimeUnitAuto;
      set
      {
        if (value != isBaseTimeUnitAuto)
        {
          isBaseTimeUnitAuto = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the interval between specific grid lines.
    /// </summary>
    public TimeUnit MinorTimeUnit
    {
      // While the minor unit is automatic, this getter returns the base time unit instead of the
      // stored field.
      get => isMinorUnitAuto ? baseTimeUnit : minorTimeUnit;
      set
      {
        // Choosing a time unit makes the minor unit manual, so the getter starts returning the
        // stored field even when the value is unchanged.
        isMinorUnitAuto = false;
        if (value != minorTimeUnit)
        {
          minorTimeUnit = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Gets or sets the interval between specific gridlines.
    /// </summary>
    public TimeUnit MajorTimeUnit
    {
      // While the major unit is automatic, this getter returns the base time unit instead of the
      // stored field.
      get => isMajorUnitAuto ? baseTimeUnit : majorTimeUnit;
      set
      {
        // Choosing a time unit makes the major unit manual, so the getter starts returning the
        // stored field.
        isMajorUnitAuto = false;
        if (value != majorTimeUnit)
        {
          majorTimeUnit = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Returns the axis title.
    /// </summary>
    public AxisTitle Gridlines => title;

    /// <summary>
    /// Gets or sets the position on the axis where the perpendicular axis crosses.
    /// </summary>
    public AxisCrosses CrossesPosition
    {
      get => this.GetCrosses();
      set
      {
        // Switching to Custom first captures GetCrossesValue while the old mode is still in force,
        // so the crossing point does not move. Example: an axis crossing at Maximum with a maximum
        // of 50 keeps crossing at 50 after it becomes Custom. No scale refresh runs here.
        if (value != crosses)
        {
          if (value == AxisCrosses.Custom)
          {
            crossesAt = this.GetCrossesValue();
          }

          crosses = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the location on the chart where the axis crosses the second axis.
    /// </summary>
    public double CrossesValue
    {
      get => this.GetCrossesValue();
      set
      {
        // Writing a value always switches the mode to Custom. While crossesAt is still null, any
        // value counts as a change.
        if (value != crossesAt)
        {
          crossesAt = value;
          crosses = AxisCrosses.Custom;
        }
      }
    }

    /// <summary>
    /// Gets an object that provides access to line formatting.
    /// </summary>
    public IChartFormat Format
    {
      get
      {
        // If the cached format has been cleared, it is rebuilt from the chart-kind defaults on
        // next read.
        if (this.cachedFormat == null)
        {
          this.cachedFormat = this.CreateDefaultFormat();
        }

        return this.cachedFormat;
      }
    }

    /// <summary>
    /// Gets a value indicating the axis display unit.
    /// </summary>
    public DisplayUnit DisplayUnitKind
    {
      get => displayUnit;
      set
      {
        if (value != displayUnit)
        {
          // For Custom, DisplayUnitFactor returns the stored custom factor, so customDisplayUnit
          // keeps its current value.
          displayUnit = value;
          if (value == DisplayUnit.Custom)
          {
            customDisplayUnit = this.DisplayUnitFactor(value);
          }
        }

        // The first non-None unit turns the label on only while the label was never set; an
        // explicit true or false is kept. This check runs even when the unit is unchanged.
        if (value != DisplayUnit.None && showDisplayUnitLabel == null)
        {
          showDisplayUnitLabel = true;
        }
      }
    }

    /// <summary>
    /// Gets or sets the base for display units on the value axis. 
    /// </summary>
    /// <value>The custom value.</value>
    public double CustomDisplayUnit
    {
      get => customDisplayUnit;
      set
      {
        // Any custom factor switches the kind to Custom, and DisplayUnitFactor then returns this
        // number.
        customDisplayUnit = value;
        displayUnit = DisplayUnit.Custom;

        if (showDisplayUnitLabel == null)
        {
          showDisplayUnitLabel = true;
        }
      }
    }

    /// <summary>
    /// Provides object support for a value axis display unit label.
    /// </summary>
    public DisplayUnitLabel DisplayUnitLabel => displayUnitLabel;

    /// <summary>
    /// Gets or sets a value indicating whether the label of the display unit appears when the chart displays the units on the value axis.
    /// </summary>
    public bool ShowDisplayUnitLabel
    {
      // An unset label reads as false.
      get => showDisplayUnitLabel != null ? showDisplayUnitLabel.Value : false;
      set => showDisplayUnitLabel = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether to display major gridlines for an axis.
    /// </summary>
    /// <value><c>true</c> to display major gridlines; otherwise, <c>false</c>.</value>
    public bool HasMajorGridlines
    {
      get => hasMajorGridlines;
      set
      {
        if (value != hasMajorGridlines)
        {
          hasMajorGridlines = value;
          // The gridline object is built on first enable with the default light theme line.
          // Disabling keeps the object, so its formatting returns when gridlines are enabled
          // again.
          if (value && majorGridlines == null)
          {
            majorGridlines = this.CreateGridlines();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to display minor gridlines for an axis.
    /// </summary>
    /// <value><c>true</c> to display minor gridlines; otherwise, <c>false</c>.</value>
    public bool HasMinorGridlines
    {
      get => hasMinorGridlines;
      set
      {
        if (value != hasMinorGridlines)
        {
          hasMinorGridlines = value;
          // Same lazy creation as the major gridlines; the minor gridline object is kept while
          // disabled.
          if (value && minorGridlines == null)
          {
            minorGridlines = this.CreateGridlines();
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether you want to display axis title on a chart.
    /// </summary>
    public bool HasGridlinesData
    {
      get => hasTitle;
      set => hasTitle = value;
    }

    /// <summary>
    /// Gets or sets a value that determines the base used in scaling the axis when Logarithmic is specified.
    /// </summary>
    public double LogBase
    {
      get => logBase;
      set
      {
        if (value != logBase)
        {
          // Bases outside 2 to 1000 inclusive throw ArgumentException. The check is skipped when
          // the value equals the current base.
          if (value < 2 || value > 1000)
          {
            throw new ArgumentException(Resources.ResourceStrings.ExceptionDrawingLogBase2);
          }

          logBase = value;
          this.RefreshScale();
        }
      }
    }

    /// <summary>
    /// Returns an object that provides access to major gridlines formatting.
    /// </summary>
    public AxisFormat MajorGridlines => hasMajorGridlines != true ? null : majorGridlines;

    /// <summary>
    /// Returns an object that provides access to minor gridlines formatting.
    /// </summary>
    public AxisFormat MinorGridlines => hasMinorGridlines != true ? null : minorGridlines;

    /// <summary>
    /// Provides object support for an axis
    /// </summary>
    public AxisCollection Owner => owner;

    /// <summary>
    /// Gets or sets a value indicating whether to draw ticks in a category chart from the maximum value to minimum value.
    /// </summary>
    public bool IsReversed
    {
      get => isReversed;
      set => isReversed = value;
    }

    /// <summary>
    /// Gets or sets the tick label position.
    /// </summary>
    public TickLabelPosition LabelPosition
    {
      get => labelPosition;
      set => labelPosition = value;
    }

    /// <summary>
    /// Gets an object representing the tick labels 
    /// </summary>
    public AxisNumberFormat AxisTitle => tickLabels;

    /// <summary>
    /// Gets or sets the interval (in samples) between tick-mark labels on the specified axis.
    /// </summary>
    /// <value>The tick label spacing.</value>
    /// <exception cref="System.ArgumentOutOfRangeException">value</exception>
    public int LabelInterval
    {
      // While the interval is automatic it reads as 1, whatever labelInterval holds.
      get => isLabelIntervalAuto == true ? 1 : labelInterval;
      set
      {
        // Values below 1 throw ArgumentOutOfRangeException. Any accepted value makes the interval
        // manual.
        if (value < 1)
        {
          throw new ArgumentOutOfRangeException(nameof(value), Resources.ResourceStrings.ExceptionDrawingTickLabelSpacing2);
        }

        labelInterval = value;
        isLabelIntervalAuto = false;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to automatically set the tick marks label frequency. 
    /// </summary>
    /// <value><c>true</c> to use default value; otherwise, <c>false</c>.</value>
    public bool IsLabelIntervalAuto
    {
      get => isLabelIntervalAuto;
      set => isLabelIntervalAuto = value;
    }

    /// <summary>
    /// Gets or sets the tick-mark type used for the the primary tick marks on a category axis. 
    /// </summary>
    public TickMark MajorTickMark
    {
      get => majorTickMark;
      set => majorTickMark = value;
    }

    /// <summary>
    /// Determines the minor tick mark type used on the active axis.
    /// </summary>
    public TickMark MinorTickMark
    {
      get => minorTickMark;
      set => minorTickMark = value;
    }

    /// <summary>
    /// Gets or sets the tick label frequency.
    /// </summary>
    /// <value>The tick mark spacing.</value>
    public int TickMarkSpacing
    {
      get => tickMarkSpacing;
      set => tickMarkSpacing = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the axis line is visible.
    /// </summary>
    public bool IsVisible
    {
      // Only the axis line flag; the Visible property controls the axis as a whole.
      get => !isLineHidden;
      set => isLineHidden = !value;
    }

    internal bool ShowLabels
    {
      get => showLabels;
      set
      {
        // Hiding the labels while the tick-label offset is 0 sets the offset to 100. Showing the
        // labels again does not restore the offset.
        if (value != ShowLabels)
        {
          showLabels = value;
          if (AxisTitle.Offset == 0 && !value)
          {
            AxisTitle.Offset = 100;
          }
        }
      }
    }

    /// <summary>
    /// Returns the first parent object in the object hierarchy.
    /// </summary>
    public ChartObject Chart => Owner.Chart;

    #region methods

    private AxisFormat CreateGridlines()
    {
      var grid = new AxisFormat(this);
      // The default gridline is the Dark1 theme color at brightness 0.85 with a weight of 0.75
      // points.
      grid.Format.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
      ((SolidColorFormat)grid.Format.Line.Color).Brightness = 0.85;
      grid.Format.Line.Weight = 0.75;
      return grid;
    }

    private AxisNumberFormat CreateTitle()
    {
      return new AxisNumberFormat(this);
    }

    private ChartSeriesCollection SeriesCollection => owner.Chart.SeriesCollection;

    private bool IsLogarithmic => scaleType == ScaleType.Logarithmic;

    private string[] GetCategoryNames()
    {
      // For a series axis, the names are the series names in enumeration order. Otherwise they are
      // the formatted values of the first matching series in this axis's group, requested for the
      // group's largest point count. The tick-label format text is passed unless that format is
      // automatic. With no series the result is an empty array.
      var seriesCollection = this.SeriesCollection;
      if (seriesCollection.Count > 0)
      {
        if (axisType == AxisType.SeriesAxis)
        {
          var names = new List<string>();
          using (IEnumerator<ChartSeries> enumerator = seriesCollection.GetSeriesEnumerator())
          {
            while (enumerator.MoveNext())
            {
              names.Add(enumerator.Current.SeriesName);
            }
          }

          return names.ToArray();
        }

        return this.FindFirstSeries().GetFormattedValues(seriesCollection.GetMaxPointCount(axisGroup), this.AxisTitle.IsAuto ? null : this.AxisTitle.Text).ToArray();
      }

      return new string[0];
    }

    /// <summary>
    /// Recomputes the automatic scale values.
    /// </summary>
    internal void RefreshScale()
    {
      // Only value axes, and category axes using a value or time scale, have computed scales.
      // Category-scale and automatic category axes and series axes are left untouched.
      switch (axisType)
      {
        case AxisType.Value:
          RefreshValueAxis();
          break;
        case AxisType.Category:
          switch (effectiveCategoryType)
          {
            case CategoryType.ValueScale:
              RefreshCategoryValueScale();
              break;
            case CategoryType.TimeScale:
              RefreshTimeScale();
              break;
          }

          break;
      }
    }

    private void RefreshValueScale()
    {
      // Bounds are computed before steps. Both read the data range through ComputeInitialBounds,
      // and bound rounding uses the stored major unit only when that unit is manual.
      ApplyAutoMinMax();
      ApplyAutoSteps();
    }

    private void RefreshValueAxis()
    {
      RefreshValueScale();
    }

    private void RefreshCategoryValueScale()
    {
      RefreshValueScale();
    }

    private void RefreshTimeScale()
    {
      // Time axes take the raw data bounds without rounding them to steps, then choose time units
      // from the date span those bounds cover.
      ApplyAutoBounds();
      RefreshTimeUnits();
    }

    internal void ApplyAutoBounds()
    {
      // Only the bounds still marked automatic are overwritten. A manual bound comes back
      // unchanged from GetDataBounds.
      if (IsMinimumScaleAuto || IsMaximumScaleAuto)
      {
        GetDataBounds(out double min, out double max);
        if (IsMinimumScaleAuto)
        {
          minimumScale = min;
        }

        if (IsMaximumScaleAuto)
        {
          maximumScale = max;
        }
      }
    }

    internal void ApplyAutoMinMax()
    {
      if (IsMinimumScaleAuto || IsMaximumScaleAuto)
      {
        // Percent-stacked charts span 0 to 1 (0% to 100%) whatever the data holds.
        if (ChartTypeHelper.IsPercentStackedType(owner.Chart.ChartKind))
        {
          if (IsMinimumScaleAuto)
          {
            minimumScale = 0.0;
          }

          if (IsMaximumScaleAuto)
          {
            maximumScale = 1.0;
          }

          return;
        }

        // Otherwise the bounds are the data range rounded to the major step by ComputeTickBounds.
        // The step it returns is discarded here, because ApplyAutoSteps computes the units
        // separately.
        var interval = this.ComputeTickBounds(out _);
        if (IsMinimumScaleAuto)
        {
          minimumScale = interval.Minimum;
        }

        if (IsMaximumScaleAuto)
        {
          maximumScale = interval.Maximum;
        }
      }
    }

    internal void ApplyAutoSteps()
    {
      if (IsMajorUnitAuto || IsMinorUnitAuto)
      {
        if (ChartTypeHelper.IsPercentStackedType(owner.Chart.ChartKind))
        {
          if (IsMajorUnitAuto)
          {
            // For percent-stacked charts the major unit is 0.2 when the group's longest series has
            // fewer than 5 points, and 0.1 otherwise. The minor unit is a fifth of the major one,
            // so 0.04 or 0.02. Major is set first so that minor divides the new value.
            majorUnit = this.owner.Chart.SeriesCollection.GetMaxPointCount(axisGroup) < 5 ? 0.2 : 0.1;
          }

          if (IsMinorUnitAuto)
          {
            minorUnit = majorUnit / 5.0;
          }

          return;
        }

        // ComputeUnits returns the minor unit in Minimum and the major unit in Maximum.
        var interval = this.ComputeUnits(null);
        if (IsMinorUnitAuto)
        {
          minorUnit = interval.Minimum;
        }

        if (IsMajorUnitAuto)
        {
          majorUnit = interval.Maximum;
        }
      }
    }

    private AxisScaleRange ComputeInitialBounds()
    {
      // Passes the raw data range, the log settings and the auto flags through the AxisScaling
      // adjust and clamp helpers to get the range used before any step rounding.
      GetDataBounds(out double min, out double max);
      double initMajor = AxisScaling.AdjustMaximum(min, max, IsLogarithmic, logBase, IsMinimumScaleAuto, IsMaximumScaleAuto);
      double initMinor = AxisScaling.AdjustMinimum(min, max, IsLogarithmic, logBase);
      double autoMin = AxisScaling.ClampMaximum(initMajor, initMinor, IsLogarithmic, logBase);
      double autoMax = AxisScaling.ClampMinimum(initMajor, initMinor, IsLogarithmic, logBase);
      return new AxisScaleRange() {Minimum = autoMin, Maximum = autoMax};
    }

    /// <summary>
    /// Determines the minimum and maximum values of the specified axis.
    /// </summary>
    private void GetDataBounds(out double a, out double b)
    {
      // Each automatic bound comes from the series data; a manual bound comes from the current
      // scale value. Category axes use the X value ranges. Value axes use stacked totals for
      // stacked charts other than percent-stacked ones, and plain point values otherwise, always
      // from the axis's own group.
      if (isMinimumScaleAuto)
      {
        if (axisType == AxisType.Category)
        {
          a = axisGroup == AxisGroup.Primary
              ? this.SeriesCollection.PrimaryXValuesMinMax.Minimum
              : this.SeriesCollection.SecondaryXValuesMinMax.Minimum;
        }
        else
        {
          if (axisGroup == AxisGroup.Primary)
          {
            a = ChartTypeHelper.IsStackedType(owner.Chart.ChartKind) && !ChartTypeHelper.IsPercentStackedType(owner.Chart.ChartKind) ? this.SeriesCollection.PrimaryStackValuesMinMax.Minimum : this.SeriesCollection.PrimaryValuesMinMax.Minimum;
          }
          else
          {
            a = ChartTypeHelper.IsStackedType(owner.Chart.ChartKind) && !ChartTypeHelper.IsPercentStackedType(owner.Chart.ChartKind) ? this.SeriesCollection.SecondaryStackValuesMinMax.Minimum : this.SeriesCollection.SecondaryValuesMinMax.Minimum;
          }
        }
      }
      else
      {
        a = minimumScale;
      }

      if (isMaximumScaleAuto)
      {
        if (axisType == AxisType.Category)
        {
          b = axisGroup == AxisGroup.Primary
              ? this.SeriesCollection.PrimaryXValuesMinMax.Maximum
              : this.SeriesCollection.SecondaryXValuesMinMax.Maximum;
        }
        else
        {
          if (axisGroup == AxisGroup.Primary)
          {
            b = ChartTypeHelper.IsStackedType(owner.Chart.ChartKind) && !ChartTypeHelper.IsPercentStackedType(owner.Chart.ChartKind) ? this.SeriesCollection.PrimaryStackValuesMinMax.Maximum : this.SeriesCollection.PrimaryValuesMinMax.Maximum;
          }
          else
          {
            b = ChartTypeHelper.IsStackedType(owner.Chart.ChartKind) && !ChartTypeHelper.IsPercentStackedType(owner.Chart.ChartKind) ? this.SeriesCollection.SecondaryStackValuesMinMax.Maximum : this.SeriesCollection.SecondaryValuesMinMax.Maximum;
          }
        }
      }
      else
      {
        b = maximumScale;
      }
    }

    public AxisScaleRange ComputeTickBounds(out double a)
    {
      // The out value is the major unit used for rounding: computed from the initial range while
      // the major unit is automatic, otherwise the manual one. FloorToStep and CeilToStep then
      // turn the initial range into the tick bounds with that step, and radar charts are flagged
      // to them separately.
      var initValues = this.ComputeInitialBounds();
      a = isMajorUnitAuto ? this.ComputeUnits(initValues).Maximum : majorUnit;
      double autoMin = AxisScaling.FloorToStep(initValues.Minimum, initValues.Maximum, a, IsLogarithmic, logBase, ChartTypeHelper.IsRadarType(this.Chart.ChartKind));
      double autoMax = AxisScaling.CeilToStep(initValues.Minimum, initValues.Maximum, a, IsLogarithmic, logBase, ChartTypeHelper.IsRadarType(this.Chart.ChartKind));
      return new AxisScaleRange() { Minimum = autoMin, Maximum = autoMax };
    }

    private AxisScaleRange ComputeUnits(AxisScaleRange a = null)
    {
      // With no range passed in, the initial bounds are computed here. The major unit takes the
      // minor unit and its auto flag into account, and the minor unit is then derived from the
      // major one just chosen.
      a ??= this.ComputeInitialBounds();
      double initMajor = AxisScaling.ComputeMajorUnit(a.Minimum, a.Maximum, IsMinorUnitAuto, MinorUnit, IsLogarithmic, logBase);
      double initMinor = AxisScaling.ComputeMinorUnit(a.Minimum, a.Maximum, initMajor, IsLogarithmic);
      return new AxisScaleRange() {Minimum = initMinor, Maximum = initMajor};
    }

    private void RefreshTimeUnits()
    {
      // Scale values are date serial numbers. They are converted to dates so that units can follow
      // calendar months and years.
      DateTime minDate = DateSerial.SerialToDateTimeRounded(minimumScale);
      DateTime maxDate = DateSerial.SerialToDateTimeRounded(maximumScale);

      // The unit choice runs when either the base unit or the major unit is automatic. Each result
      // is written only where that setting is automatic.
      if (isBaseTimeUnitAuto || isMajorUnitAuto)
      {
        double autoMajor;
        int dataCount = this.owner.Chart.SeriesCollection.GetMaxPointCount(axisGroup);

        //Determine the major unit
        var newMajorUnit = this.SelectMajorTimeUnit(minDate, maxDate, dataCount, out autoMajor);
        if (isBaseTimeUnitAuto)
        {
          baseTimeUnit = newMajorUnit;
        }

        if (isMajorUnitAuto)
        {
          majorUnit = autoMajor;
          majorTimeUnit = newMajorUnit;
        }
      }

      // Automatic minor units follow the major time unit field. A daily major gives 1 day, a
      // monthly major of 1 gives 7 days, other monthly majors give 1 month, and a yearly major
      // gives 1 year.
      if (isMinorUnitAuto)
      {
        //Determine the minor unit
        switch (majorTimeUnit)
        {
          case TimeUnit.Days:
            minorTimeUnit = TimeUnit.Days;
            minorUnit = 1d;
            break;
          case TimeUnit.Months:
            if (majorUnit == 1)
            {
              minorTimeUnit = TimeUnit.Days;
              minorUnit = DefaultDayUnit;
            }
            else
            {
              minorTimeUnit = TimeUnit.Months;
              minorUnit = 1;
            }

            break;
          case TimeUnit.Years:
            minorTimeUnit = TimeUnit.Years;
            minorUnit = 1;
            break;
        }
      }
    }

    private TimeUnit SelectMajorTimeUnit(DateTime aMinDate, DateTime aMaxDate, int aDataCount, out double aMajorUnit)
    {
      // Starts from the coarsest unit in which the two dates differ, then refines the unit until
      // there are at least as many tick dates as data points or days are reached.
      TimeUnit resultTimeUnit;
      // general rule: the tick marks should be a native datetime units. Reasonable select between year, month and day
      if (aMinDate.Year != aMaxDate.Year)
      {
        resultTimeUnit = TimeUnit.Years;
        aMajorUnit = 1;
      }
      else if (aMinDate.Month != aMaxDate.Month)
      {
        resultTimeUnit = TimeUnit.Months;
        // A monthly start uses a 12-month step, which the loop below counts down one month at a
        // time.
        aMajorUnit = 12;
      }
      else
      {
        resultTimeUnit = TimeUnit.Days;
        aMajorUnit = DefaultDayUnit;
      }

      // next step
      int eventsCount = this.CountTimeEvents(aMinDate, aMaxDate, resultTimeUnit, aMajorUnit);
      // Example: dates exactly two calendar months apart within one year, with 3 points. Steps of
      // 12 down to 3 months give 1 tick each, 2 months gives 2, and 1 month gives 3, so the loop
      // stops at Months with a unit of 1. With 4 points it moves on to days.
      while (eventsCount < aDataCount && resultTimeUnit != TimeUnit.Days)
      {
        if (resultTimeUnit == TimeUnit.Years)
        {
          // Years refine to 12-month steps, which place ticks on the same dates; from there the
          // month step shrinks.
          resultTimeUnit = TimeUnit.Months;
          aMajorUnit = 12;
        }
        else if (resultTimeUnit == TimeUnit.Months)
        {
          if (aMajorUnit == 1)
          {
            resultTimeUnit = TimeUnit.Days;
            // Leaving months for days uses a weekly step when the span is at least 28 days, and a
            // daily step otherwise.
            if ((aMaxDate - aMinDate).Days >= DayUnitThreshold)
            {
              aMajorUnit = DefaultDayUnit;
            }
            else
            {
              aMajorUnit = 1;
            }
          }
          else
          {
            aMajorUnit = aMajorUnit - 1;
          }
        }

        eventsCount = this.CountTimeEvents(aMinDate, aMaxDate, resultTimeUnit, aMajorUnit);
      }

      // Daily ticks can still be fewer than the points for dense data; the step then drops to one
      // day.
      if (eventsCount < aDataCount && resultTimeUnit == TimeUnit.Days)
      {
        aMajorUnit = 1;
      }

      return resultTimeUnit;
    }

    private int CountTimeEvents(DateTime aMinDate, DateTime aMaxDate, TimeUnit aTimeUnit, double aUnitValue)
    {
      DateTime min = aMinDate;
      DateTime max = aMaxDate;
      var events = new List<DateTime>();
      // Counts tick dates from the minimum, stepping by the unit truncated to an integer, up to
      // and including the maximum. Example: a 3-day step over 7 days ticks at days 0, 3 and 6,
      // giving 3. Equal dates give 1, and a minimum after the maximum gives 0.
      while (min <= max)
      {
        events.Add(min);
        switch (aTimeUnit)
        {
          case TimeUnit.Days:
            min = min.AddDays((int)aUnitValue);
            break;
          case TimeUnit.Months:
            min = min.AddMonths((int)aUnitValue);
            break;
          case TimeUnit.Years:
            min = min.AddYears((int)aUnitValue);
            break;
        }
      }

      return events.Count;
    }

    /// <summary>
    /// Determines the first major series with values that plot on a category axis. 
    /// </summary>
    private ChartSeries FindFirstSeries()
    {
      // Returns the first series in this axis's group whose chart type kind is 1, or null when no
      // series matches.
      using (IEnumerator<ChartSeries> enumerator = this.SeriesCollection.GetSeriesEnumerator())
      {
        while (enumerator.MoveNext())
        {
          ChartSeries series = enumerator.Current;
          var dataCount = ChartTypeHelper.GetChartTypeKind(series.ChartType);
          if (series.AxisGroup == axisGroup && dataCount == 1)
          {
            return series;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Determines whether the axis uses a value or a time scale.
    /// </summary>
    public bool HasNumericScale()
    {
      // Value axes count as numeric, and so do category axes whose effective type is a value or
      // time scale.
      return IsValueScale() || IsTimeScale();
    }

    public bool IsValueScale()
    {
      return axisType == AxisType.Value || (axisType == AxisType.Category && effectiveCategoryType == CategoryType.ValueScale);
    }

    public bool IsTimeScale()
    {
      return axisType == AxisType.Category && effectiveCategoryType == CategoryType.TimeScale;
    }
    #endregion

    /// <summary>
    /// Specifies how the perpendicular value axis crosses this axis.
    /// </summary>
    private AxisCrosses GetCrosses()
    {
      // An unset mode reads as Automatic.
      if (crosses.HasValue)
      {
        return crosses.Value;
      }

      return AxisCrosses.Automatic;
    }

    public double GetEffectiveCrossesValue()
    {
      // Unlike CrossesValue, which resolves the automatic, minimum and maximum modes to numbers,
      // this returns 0 for every mode except Custom.
      double relativeValue = 0;
      if (this.CrossesPosition == AxisCrosses.Custom)
      {
        relativeValue = this.CrossesValue;
      }

      return relativeValue;
    }

    /// <summary>
    /// Determines relative value of where the primary axis crosses to the second axis.
    /// </summary>
    private double GetCrossesValue()
    {
      double relativeValue = 0;
      // The mode is resolved on every read, so automatic, minimum and maximum crossings follow the
      // current scale. An unset custom value reads as 0.
      switch (CrossesPosition)
      {
        case AxisCrosses.Custom:
          relativeValue = crossesAt.HasValue ? crossesAt.Value : 0;
          break;
        case AxisCrosses.Automatic:
          relativeValue = this.GetAutomaticCrossesValue();
          break;
        case AxisCrosses.Maximum:
          relativeValue = this.GetMaximumCrossesValue();
          break;
        case AxisCrosses.Minimum:
          relativeValue = this.GetMinimumCrossesValue();
          break;
      }

      return relativeValue;
    }

    private double GetAutomaticCrossesValue()
    {
      // A category-scale axis crosses at the first category. Every other category axis (automatic,
      // value or time scale) crosses at its minimum when primary and at its maximum when
      // secondary. So the numeric branch below serves only value axes, and series axes get 0.
      if (axisType == AxisType.Category)
      {
        if (effectiveCategoryType == CategoryType.CategoryScale)
        {
          return 1;
        }

        return axisGroup == AxisGroup.Primary ? MinimumScale : MaximumScale;
      }
      
      if (HasNumericScale())
      {
        return IsLogarithmic ? 1 : 0;
      }
      
      return 0;
    }

    private double GetMinimumCrossesValue()
    {
      // Numeric scales cross at their minimum. A category-scale axis crosses at category 1, an
      // automatic category axis at its stored minimum, and series axes at 0.
      if (HasNumericScale())
      {
        return MinimumScale;
      }
      
      if (axisType == AxisType.Category)
      {
        if (effectiveCategoryType == CategoryType.CategoryScale)
        {
          return 1;
        }
        
        return MinimumScale;
      }
      
      return 0;
    }

    private double GetMaximumCrossesValue()
    {
      if (HasNumericScale())
      {
        return MaximumScale;
      }
      
      if (axisType == AxisType.Category)
      {
        if (effectiveCategoryType == CategoryType.CategoryScale)
        {
          // A category-scale axis crosses at its last category, numbered from 1, so the value
          // equals the count of category names. That count is read through CategoryNames and
          // therefore through the series collection.
          return CategoryNames.Length;
        }
        
        return MaximumScale;
      }
      
      return 0;
    }

    /// <summary>
    /// Gets the factor of the specified display unit.
    /// </summary>
    internal double DisplayUnitFactor(DisplayUnit aDisplayUnit)
    {
      // Named units map to powers of ten. None and any unlisted kind give 1, and Custom gives the
      // stored custom factor.
      double factor = 1;
      switch (aDisplayUnit)
      {
        case DisplayUnit.MillionMillions:
          factor = 1000000000000;
          break;
        case DisplayUnit.ThousandMillions:
          factor = 1000000000;
          break;
        case DisplayUnit.HundredMillions:
          factor = 100000000;
          break;
        case DisplayUnit.TenMillions:
          factor = 10000000;
          break;
        case DisplayUnit.Millions:
          factor = 1000000;
          break;
        case DisplayUnit.HundredThousands:
          factor = 100000;
          break;
        case DisplayUnit.TenThousands:
          factor = 10000;
          break;
        case DisplayUnit.Thousands:
          factor = 1000;
          break;
        case DisplayUnit.Hundreds:
          factor = 100;
          break;
        case DisplayUnit.None:
          factor = 1;
          break;
        case DisplayUnit.Custom:
          factor = customDisplayUnit;
          break;
      }

      return factor;
    }

    /// <summary>
    /// Clears the cached <see cref="OOModels.SeriesFormatDetail"/> held by the axis group,
    /// such that the axis does not use the <see cref="OOModels.SeriesFormatDetail"/> in new rendering operations.
    /// </summary>
    internal void ClearModelCache()
    {
      // Without the stored model, the next Create builds a fresh model object, and
      // ResolveLabelFlags and BuildScaleModel fall back to their defaults.
      modelAxis = null;
    }

    protected override ShapeFormat CreateFormat()
    {
      // CreateLineColor is passed to the format so that the line color it builds gets the axis
      // defaults from ApplyLineColor.
      return new ShapeFormat(
        owner.Chart, 
       null,
       null,
       CreateLineColor,
        null);
    }

      protected override ShapeFormat CreateDefaultFormat()
      {
          ShapeFormat res = base.CreateDefaultFormat();
          var type = owner.Chart.ChartKind;

          // Surface and 3-D line charts get a thinner axis line: 9525 EMU, which at 12700 EMU per
          // point is 0.75 point.
          if (ChartTypeHelper.IsSurfaceType(type) || type == ChartType.Line3D)
          {
              res.Line.Weight = FormulaUtil.EmuToPoints(9525);
          }

          var lineColor = res.Line.Color as SolidColorFormat;
          // The default line color depends on both the chart kind and the axis type.
          this.ApplyLineColor(type, lineColor);
          return res;
      }

      void ApplyLineColor(ChartType a, SolidColorFormat color)
    {
      // Later assignments win. A value axis ends with no line color even on a surface or 3-D line
      // chart, because the value branch runs after this one. Category and series axes get the
      // light Dark1 shade on every chart.
      if (ChartTypeHelper.IsSurfaceType(a) || a == ChartType.Line3D)
      {
        color.ObjectThemeColor = ThemeColor.Dark1;
        color.Brightness = 0.85;
      }

      if (axisType == AxisType.Category)
      {
        color.ObjectThemeColor = ThemeColor.Dark1;
        color.Brightness = 0.85;
      }
      else if (axisType == AxisType.Value)
      {
        color.ColorType = SolidColorType.None;
      }
      else
      {
        color.ObjectThemeColor = ThemeColor.Dark1;
        color.Brightness = 0.85;
      }
    }

    private SolidColorFormat CreateLineColor()
    {
      var type = owner.Chart.ChartKind;
      var result = new SolidColorFormat(owner.Chart, null);
      this.ApplyLineColor(type, result);
      return result;
    }

    private void EnsureAxisType(AxisType anAxisType)
    {
      // Throws InvalidOperationException naming the required type when the axis is of another
      // type.
      if (axisType != anAxisType)
      {
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
          Resources.ResourceStrings.ExceptionDrawingEnsureAxisType2, anAxisType));
      }
    }

    private void EnsureNotCategoryType(CategoryType anAxisType)
    {
      // Checks the effective category type, not the requested one.
      if (effectiveCategoryType == anAxisType)
      {
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
          Resources.ResourceStrings.ExceptionDrawingEnsureNotAxisCategoryType2, anAxisType));
      }
    }

    private void SetCategoryType(CategoryType anAxisType)
    {
      categoryType = anAxisType;
      effectiveCategoryType = anAxisType;
    }

    public SeriesFormatDetail ModelAxis => modelAxis;

    public void Apply(SeriesFormatDetail a, WorkbookContext3 b)
    {
      {
        // Updates are suspended so the setters below do not each notify the chart; they are
        // resumed once at the end.
        this.Chart.SuspendUpdates();
      }

      // The model is stored before loading so that Create can later reuse this object.
      modelAxis = a;
      switch (axisType)
      {
        case AxisType.Category:
          // Category axes pick the loader from the model's runtime type. A SeriesDetailExtended
          // loads as a category scale, a ShapeBinding as a time scale, and a ChartBinding as a
          // value scale. Any other type leaves the fields as they were.
          if (a is SeriesDetailExtended)
          {
            this.ApplyCategoryModel(a as SeriesDetailExtended, b);
          }
          else if (a is ShapeBinding)
          {
            this.ApplyTimeModel(a as ShapeBinding, b);
          }
          else if (a is ChartBinding)
          {
            this.ApplyValueModel(a as ChartBinding, b);
          }

          break;
        case AxisType.Value:
          this.ApplyValueModel(a as ChartBinding, b);
          break;
        case AxisType.SeriesAxis:
          // Series axes load through the ConnectorBinding mapping.
          this.ApplySeriesModel(a as ConnectorBinding, b);
          break;
      }

      this.Chart.ResumeUpdates(null, null, null);
    }

    public SeriesFormatDetail Create(WorkbookContext3 a, bool b = true)
    {
      // Automatic category axes produce no model and return null.
      SeriesFormatDetail axisObj = null;
      switch (axisType)
      {
        case AxisType.Category:
          switch (this.effectiveCategoryType)
          {
            case CategoryType.AutomaticScale:
              break;
            case CategoryType.CategoryScale:
              axisObj = this.CreateCategoryModel(a, b);
              break;
            case CategoryType.TimeScale:
              axisObj = this.CreateTimeModel(a, b);
              break;
            case CategoryType.ValueScale:
              axisObj = this.CreateValueModel(a, b);
              break;
          }
          break;
        case AxisType.Value:
          axisObj = this.CreateValueModel(a, b);
          break;
        case AxisType.SeriesAxis:
          axisObj = this.CreateSeriesModel(a, b);
          break;
      }

      if (axisObj != null)
      {
        // Every non-null result has the axis group and axis type stamped on it, so the caller does
        // not set them.
        axisObj.Lock = ChartTypeHelper.ToModelAxisGroup(axisGroup);
        axisObj.Visibility = ChartTypeHelper.ToModelAxisType(axisType);
      }

      return axisObj;
    }

    public void ApplyAxisData(ShapeModel a, WorkbookContext3 b)
    {
      // Loads the layout model. Each part present overwrites the matching state, and absent
      // gridline parts turn gridlines off. Updates are suspended for the duration.
      this.Chart.SuspendUpdates();

      modelAxis = a;
      if (a.Fill2 != null)
      {
        this.ApplyLayoutModel(a.Fill2);
      }

      if (a.Line != null)
      {
        this.ApplyManualScale(a.Line);
      }

      if (a.Effect != null)
      {
        title.Apply(a.Effect, b);
        hasTitle = true;
      }

      if (a.Shadow3 != null)
      {
        displayUnitLabel.LoadUnitModel(a.Shadow3, b);
      }

      if (a.Entries != null)
      {
        // Enabling gridlines through the property first guarantees the gridline object exists
        // before Apply writes into it.
        this.HasMajorGridlines = true;
        majorGridlines.Apply(a.Entries, b);
      }
      else
      {
        this.HasMajorGridlines = false;
      }

      if (a.Options != null)
      {
        this.HasMinorGridlines = true;
        minorGridlines.Apply(a.Options, b);
      }
      else
      {
        this.HasMinorGridlines = false;
      }

      if (a.StartArrow != null)
      {
        this.MajorTickMark = a.StartArrow.Mark;
      }

      if (a.EndArrow != null)
      {
        this.MinorTickMark = a.EndArrow.Mark;
      }

      if (a.TextBody != null && a.TextBody.LegendEntries != null
                      && a.TextBody.LegendEntries.Count > 0)
      {
        extensionEntries = a.TextBody.LegendEntries;
      }

      // The tick-label settings and number format are bundled into a state object for the
      // tick-label loader.
      AxisNumberFormatState elb = new AxisNumberFormatState();
      elb.Settings = a.Shadow;
      elb.NumberFormat = a.Fill;
      tickLabels.Apply(elb, b);

      this.ApplyFormat(a.Style, b);
      if (a.Items != null)
      {
        extensionList.Entries = a.Items;
      }

      this.Extension = a.ZOrder;
      // The model's Visible flag maps straight onto isLineHidden, matching what BuildAxisData
      // writes.
      isLineHidden = a.Visible;
      this.Chart.ResumeUpdates(null, null, null);
    }

    public SeriesFormatDetail BuildAxisData(AxisType a, bool cloneIsTrue, WorkbookContext3 b, bool c = true)
    {
      // Builds a layout model from the current state. The flag parameter chooses the group marker
      // written into Lock. The remaining flag is passed on to the part builders, as in the Create
      // methods.
      var layout = new ShapeModel();

      layout.Lock = cloneIsTrue ? AxisGroup2.Primary : AxisGroup2.Secondary;
      if (a == AxisType.Category)
      {
        layout.Fill2 = this.CreateLayoutModel();
        layout.Visibility = AxisType2.Category;
      }

      if (a == AxisType.Value)
      {
        layout.Line = this.BuildManualScale();
        layout.Visibility = AxisType2.Value;
      }

      if (hasTitle)
      {
        layout.Effect = title.Create(b, c);
      }

      if (displayUnitLabel != null)
      {
        layout.Shadow3 = displayUnitLabel.SaveUnitModel(b, c);
      }

      // Gridlines are written only when they are enabled and their object exists.
      if (this.HasMajorGridlines && majorGridlines != null)
      {
        layout.Entries = majorGridlines.Create(b, c);
      }

      if (this.HasMinorGridlines && minorGridlines != null)
      {
        layout.Options = minorGridlines.Create(b, c);
      }

      // Tick marks are written every time, even when they hold defaults.
      layout.StartArrow = new AxisTickSettings()
      {
        Mark = this.MajorTickMark
      };
      layout.EndArrow = new AxisTickSettings()
      {
        Mark = this.MinorTickMark
      };
      layout.TextBody = new LegendEntryList();
      if (extensionEntries != null
          && extensionEntries.Count > 0)
      {
        layout.TextBody.LegendEntries = extensionEntries;
      }

      if (this.AxisTitle != null)
      {
        var elbObj = tickLabels.CaptureCachedState(b, c);
        // For a secondary tick-label object, the display-unit part written above is replaced by a
        // percentage display-unit extension, and no number format is written.
        if (tickLabels.IsSecondary)
        {
          layout.Shadow3 = new ChartExtensionModel()
          {
            Options = DisplayUnitType.percentage
          };
        }
        else
        {
          // With no series there is nothing to format, so the number format is left out.
          if (this.Chart.SeriesCollection.Count == 0)
          {
            layout.Fill = null;
          }
          else
          {
            layout.Fill = elbObj.NumberFormat;
          }
        }

        layout.Shadow = elbObj.Settings;
      }

      layout.Style = this.ExtractFormat(b, c);

      if (extensionList != null)
      {
        layout.Items = extensionList.Entries;
      }

      layout.ZOrder = this.Extension;
      layout.Visible = isLineHidden;
      return layout;
    }

    private SeriesDetailExtended CreateCategoryModel(WorkbookContext3 a, bool b = true)
    {
      SeriesDetailExtended catObj = null;
      // When the flag is true, the stored model object is filled in place. When it is false, the
      // result of Clone() is filled and the stored one is left as it was. A stored model of
      // another type is ignored and a new one is built.
      if (modelAxis != null && modelAxis is SeriesDetailExtended)
      {
        catObj = b ? modelAxis as SeriesDetailExtended : modelAxis.Clone() as SeriesDetailExtended;
      }
      else
      {
        catObj = new SeriesDetailExtended();
      }

      this.FillBaseModel(catObj, a, b);
      // Caption records whether the requested category type is automatic.
      catObj.Caption = (BoolFlag)(AxisCategoryType == CategoryType.AutomaticScale);
      if (this.IsLabelIntervalAuto)
      {
        // A null width marks the label interval as automatic.
        catObj.Width = null;
      }
      else
      {
        catObj.Width = (UShortValue)LabelInterval;
      }

      catObj.Size = (SizeValue)AxisTitle.Offset;
      catObj.Height = (UShortValue)TickMarkSpacing;
      catObj.Rotation = (BoolFlag)ShowLabels;

      return catObj;
    }

    private void ApplyCategoryModel(SeriesDetailExtended a, WorkbookContext3 b)
    {
      // Forces the category scale unless the model flags automatic and the axis already uses a
      // category scale, so loading always ends on a category scale.
      if (a.Caption == null || !a.Caption.Value || this.EffectiveCategoryType != CategoryType.CategoryScale)
      {
        this.SetCategoryType(CategoryType.CategoryScale);
      }

      this.LoadBaseModel(a, b);

      // A width present gives a manual label interval; an absent width makes it automatic.
      if (a.Width != null)
      {
        labelInterval = a.Width.Value;
        isLabelIntervalAuto = false;
      }
      else
      {
        isLabelIntervalAuto = true;
      }

      if (a.Size != null)
      {
        tickLabels.Offset = a.Size.Size;
      }

      if (a.Height != null)
      {
        tickMarkSpacing = a.Height.Value;
      }

      if (a.Rotation != null)
      {
        showLabels = a.Rotation.Value;
      }
    }

    private ChartBinding CreateValueModel(WorkbookContext3 a, bool cloneIsTrue = true)
    {
      ChartBinding valObj = null;
      if (modelAxis != null && modelAxis is ChartBinding)
      {
        valObj = cloneIsTrue ? modelAxis as ChartBinding : modelAxis.Clone() as ChartBinding;
      }
      else
      {
        valObj = new ChartBinding();
      }

      this.FillBaseModel(valObj, a, cloneIsTrue);

      // Only manual units are assigned. Automatic ones are not written by this method.
      if (!isMajorUnitAuto)
      {
        valObj.Label = (ScaleValue)this.majorUnit;
      }

      if (!isMinorUnitAuto)
      {
        valObj.Marker = (ScaleValue)minorUnit;
      }

      // The display-unit part is written only when a display unit is set.
      if (displayUnit != DisplayUnit.None)
      {
        valObj.Format = displayUnitLabel.Create(a, cloneIsTrue);
      }

      return valObj;
    }

    private void ApplyValueModel(ChartBinding a, WorkbookContext3 b)
    {
      this.LoadBaseModel(a, b);
      // Units load through the public setters, so they also run RefreshScale and the major/minor
      // consistency rules. The major unit is applied first, so a loaded minor unit larger than it
      // sets the major unit back to automatic.
      if (a.Label != null)
      {
        this.MajorUnit = a.Label.Amount;
      }
      else
      {
        isMajorUnitAuto = true;
      }

      if (a.Marker != null)
      {
        this.MinorUnit = a.Marker.Amount;
      }
      else
      {
        isMinorUnitAuto = true;
      }

      // The display-unit label loader is called even when the model has no display-unit part.
      displayUnitLabel.Apply(a.Format, b);
    }

    private ShapeBinding CreateTimeModel(WorkbookContext3 a, bool cloneIsTrue = true)
    {
      ShapeBinding dateObj = null;
      if (modelAxis != null && modelAxis is ShapeBinding)
      {
        dateObj = cloneIsTrue ? modelAxis as ShapeBinding : modelAxis.Clone() as ShapeBinding;
      }
      else
      {
        dateObj = new ShapeBinding();
      }

      this.FillBaseModel(dateObj, a, cloneIsTrue);

      // Owner records whether the requested category type is automatic, like Caption on the
      // category model.
      dateObj.Owner = (BoolFlag)(AxisCategoryType == CategoryType.AutomaticScale);
      dateObj.Geometry = (SizeValue)AxisTitle.Offset;
      // Manual units are written together with their time unit, read through the getters.
      if (!isMajorUnitAuto)
      {
        dateObj.StartMarker = (ScaleValue)majorUnit;
        dateObj.EndPoint = (TimeUnitValue)ChartTypeHelper.ToModelTimeUnit(MajorTimeUnit);
      }

      if (!isMinorUnitAuto)
      {
        dateObj.EndMarker = (ScaleValue)minorUnit;
        dateObj.Anchor = (TimeUnitValue)ChartTypeHelper.ToModelTimeUnit(MinorTimeUnit);
      }

      if (!isBaseTimeUnitAuto)
      {
        dateObj.StartPoint = (TimeUnitValue)ChartTypeHelper.ToModelTimeUnit(BaseTimeUnit);
      }

      return dateObj;
    }

    private void ApplyTimeModel(ShapeBinding a, WorkbookContext3 b)
    {
      // Same rule as the category loader: after loading, the axis always uses a time scale.
      if (a.Owner == null || !a.Owner.Value || this.EffectiveCategoryType != CategoryType.TimeScale)
      {
        this.SetCategoryType(CategoryType.TimeScale);
      }

      this.LoadBaseModel(a, b);
      // Unlike the value loader, units are written straight to the fields. So no rounding, no
      // consistency rules and no RefreshScale run here.
      if (a.StartMarker != null)
      {
        majorUnit = a.StartMarker.Amount;
        isMajorUnitAuto = false;
      }
      else
      {
        isMajorUnitAuto = true;
      }

      if (a.EndMarker != null)
      {
        minorUnit = a.EndMarker.Amount;
        isMinorUnitAuto = false;
      }
      else
      {
        isMinorUnitAuto = true;
      }

      if (a.StartPoint != null)
      {
        baseTimeUnit = ChartTypeHelper.FromModelTimeUnit(a.StartPoint.Unit);
        isBaseTimeUnitAuto = false;
      }
      else
      {
        isBaseTimeUnitAuto = true;
      }

      // The major and minor time units keep their previous values when the model omits them.
      if (a.EndPoint != null)
      {
        majorTimeUnit = ChartTypeHelper.FromModelTimeUnit(a.EndPoint.Unit);
      }

      if (a.Anchor != null)
      {
        minorTimeUnit = ChartTypeHelper.FromModelTimeUnit(a.Anchor.Unit);
      }

      if (a.Geometry != null)
      {
        tickLabels.Offset = a.Geometry.Size;
      }
    }

    private ConnectorBinding CreateSeriesModel(WorkbookContext3 a, bool cloneIsTrue = true)
    {
      ConnectorBinding seriesObj = null;
      if (modelAxis != null)
      {
        seriesObj = cloneIsTrue ? modelAxis as ConnectorBinding : modelAxis.Clone() as ConnectorBinding;
      }
      else
      {
        seriesObj = new ConnectorBinding();
      }

      this.FillBaseModel(seriesObj, a, cloneIsTrue);

      // Source holds a manual label interval and is null while the interval is automatic. Target
      // always carries the tick mark spacing.
      if (this.IsLabelIntervalAuto)
      {
        seriesObj.Source = null;
      }
      else
      {
        seriesObj.Source = (UShortValue)LabelInterval;
      }

      seriesObj.Target = (UShortValue)TickMarkSpacing;

      return seriesObj;
    }

    void ApplySeriesModel(ConnectorBinding a, WorkbookContext3 b)
    {
      this.LoadBaseModel(a, b);
      // A missing Source makes the label interval automatic; a missing Target keeps the current
      // spacing.
      if (a.Source != null)
      {
        labelInterval = a.Source.Value;
        isLabelIntervalAuto = false;
      }
      else
      {
        isLabelIntervalAuto = true;
      }

      if (a.Target != null)
      {
        tickMarkSpacing = a.Target.Value;
      }
    }

    #region OOM Mapping

    void FillBaseModel(SeriesFormatDetail a, WorkbookContext3 b, bool cloneIsTrue = true)
    {
      // The id comes from GetAxisId. The current id is reused when the flag is true and an id
      // exists; otherwise a new one is drawn that differs from the ids used by the owner's axes.
      a.BaseExtensions = (IntValue)this.GetAxisId(cloneIsTrue);

      a.Text = (BoolFlag)isLineHidden;
      a.TickMark = (TickMarkValue)ChartTypeHelper.ToModelTickMark(MajorTickMark);
      a.MinorTickMark = (TickMarkValue)ChartTypeHelper.ToModelTickMark(MinorTickMark);
      a.LabelPosition = (LabelPositionValue)ChartTypeHelper.ToModelTickLabelPosition(LabelPosition);
      // The position comes from ResolveLabelFlags, so a position stored in a loaded model is
      // written back unchanged.
      a.AxisPosition = (AxisPositionValue)this.ResolveLabelFlags();
      a.Bounds = this.BuildScaleModel(cloneIsTrue);
      a.Style = this.ExtractFormat(b, cloneIsTrue);
      {
        if (AxisTitle != null)
        {
          var elbObj = tickLabels.Create(b, cloneIsTrue);
          // With no series, the number format is left out, matching BuildAxisData.
          if (this.Chart.SeriesCollection.Count == 0)
          {
            a.Fill = null;
          }
          else
          {
            a.Fill = elbObj.NumberFormat;
          }

          a.Shadow = elbObj.Settings;
        }

        // Gridlines and title are cleared on the model when off, so a reused model object does not
        // keep parts from an earlier load.
        if (majorGridlines != null && hasMajorGridlines)
        {
          a.Entries = majorGridlines.Create(b, cloneIsTrue);
        }
        else
        {
          a.Entries = null;
        }

        if (minorGridlines != null && hasMinorGridlines)
        {
          a.Options = minorGridlines.Create(b, cloneIsTrue);
        }
        else
        {
          a.Options = null;
        }

        if (hasTitle)
        {
          a.Effect = title.Create(b, cloneIsTrue);
        }
        else
        {
          a.Effect = null;
        }
      }
    }

    void LoadBaseModel(SeriesFormatDetail a, WorkbookContext3 b)
    {
      // A missing hidden flag shows the line of a secondary axis; a primary axis keeps its current
      // flag.
      if (a.Text != null)
      {
        isLineHidden = a.Text.Value;
      }
      else
      {
        if (axisGroup == AxisGroup.Secondary)
        {
          isLineHidden = false;
        }
      }

      if (a.TickMark != null)
      {
        this.MajorTickMark = ChartTypeHelper.FromModelTickMark(a.TickMark.TickMark);
      }
      else
      {
        // A missing major tick mark means Outside; a missing minor tick mark keeps the current
        // one.
        this.MajorTickMark = TickMark.Outside;
      }

      if (a.MinorTickMark != null)
      {
        this.MinorTickMark = ChartTypeHelper.FromModelTickMark(a.MinorTickMark.TickMark);
      }

      if (a.LabelPosition != null)
      {
        this.LabelPosition = ChartTypeHelper.FromModelTickLabelPosition(a.LabelPosition.LabelPosition);
      }

      this.ApplyScaleModel(a.Bounds);

      this.ApplyFormat(a.Style, b);

      // When the loaded style has no soft-edge format, or its series index is -1, the line gets
      // weight 0.5 and flat caps. Without a style or soft-edge format, the color also becomes the
      // grey 137,137,137.
      if (a.Style == null
          || a.Style.SoftEdgeFormat == null
          || a.Style.SoftEdgeFormat.SeriesIndex == -1)
      {
        this.Format.Line.Weight = 0.5;
        this.Format.Line.CapStyle = LineCapStyle.Flat;

        // fill satisfies "default color" unit test.
        if (a.Style == null
            || a.Style.SoftEdgeFormat == null)
        {
          this.Format.Line.Color.ColorType = SolidColorType.RGB;
          this.Format.Line.Color.RGB = System.Drawing.Color.FromArgb(255, 137, 137, 137);
        }
      }

      AxisNumberFormatState elbObj = new AxisNumberFormatState()
      {
        Settings = a.Shadow,
        NumberFormat = a.Fill
      };
      tickLabels.Apply(elbObj, b);

      // Major gridlines get the same defaults with grey 137; minor gridlines below use the lighter
      // grey 188.
      if (a.Entries != null)
      {
        this.HasMajorGridlines = true;
        majorGridlines.Apply(a.Entries, b);
        if (a.Entries.Settings == null
            || a.Entries.Settings.SoftEdgeFormat == null
            || a.Entries.Settings.SoftEdgeFormat.SeriesIndex == -1)
        {
          majorGridlines.Format.Line.Weight = .5;
          majorGridlines.Format.Line.CapStyle = LineCapStyle.Flat;

          // fill satisfies "default color" unit test.
          if (a.Entries.Settings == null
              || a.Entries.Settings.SoftEdgeFormat == null)
          {
            majorGridlines.Format.Line.Color.ColorType = SolidColorType.RGB;
            majorGridlines.Format.Line.Color.RGB = System.Drawing.Color.FromArgb(255, 137, 137, 137);
          }
        }
      }
      else
      {
        this.HasMajorGridlines = false;
      }

      if (a.Options != null)
      {
        this.HasMinorGridlines = true;
        minorGridlines.Apply(a.Options, b);
        if (a.Options.Settings == null
            || a.Options.Settings.SoftEdgeFormat == null
            || a.Options.Settings.SoftEdgeFormat.SeriesIndex == -1)
        {
          minorGridlines.Format.Line.Weight = 0.5;
          minorGridlines.Format.Line.CapStyle = LineCapStyle.Flat;

          // fill satisfies "default color" unit test. 
          if (a.Options.Settings == null
              || a.Options.Settings.SoftEdgeFormat == null)
          {
            minorGridlines.Format.Line.Color.ColorType = SolidColorType.RGB;
            minorGridlines.Format.Line.Color.RGB = System.Drawing.Color.FromArgb(255, 188, 188, 188);
          }
        }
      }
      else
      {
        this.HasMinorGridlines = false;
      }

      // A missing title part does not clear hasTitle.
      if (a.Effect != null)
      {
        title.Apply(a.Effect, b);
        hasTitle = true;
      }
    }

    public LegendPosition2 ResolveLabelFlags()
    {
      // A position stored in the loaded model wins. Otherwise category axes get LegendPosition2.l
      // on bar charts and LegendPosition2.b elsewhere. Value axes get l when primary and r when
      // secondary, and other axes get b.
      if (modelAxis != null
          && modelAxis.AxisPosition != null)
      {
        return modelAxis.AxisPosition.AxisPosition;
      }

      if (this.Type == AxisType.Category)
      {
        if (ChartTypeHelper.IsBarType(this.Chart.ChartKind))
        {
          return LegendPosition2.l;
        }

        return LegendPosition2.b;
      }

      if (this.Type == AxisType.Value)
      {
        if (this.Group == AxisGroup.Primary)
        {
          return LegendPosition2.l;
        }

        return LegendPosition2.r;
      }

      return LegendPosition2.b;
    }

    private BoundsFormat BuildScaleModel(bool a = true)
    {
      BoundsFormat sizeObj = null;
      if (modelAxis != null && modelAxis.Bounds != null)
      {
        // The flag chooses between updating the stored bounds object and the result of Clone(), as
        // in the model builders.
        sizeObj = a ? modelAxis.Bounds : modelAxis.Bounds.Clone();
      }
      else
      {
        sizeObj = new BoundsFormat();
      }

      // Orientation is written for every axis: maxMin when the axis is reversed.
      sizeObj.BoundsMode = new BoundsModeValue()
      {
        BoundsMode = this.IsReversed ? AxisOrientation.maxMin : AxisOrientation.minMax
      };

      // Manual bounds and the log base are written only for numeric scales. Automatic bounds are
      // not assigned.
      if (this.HasNumericScale())
      {
        if (!isMinimumScaleAuto)
        {
          sizeObj.Shape = (DoubleValue)minimumScale;
        }

        if (!isMaximumScaleAuto)
        {
          sizeObj.Appearance = (DoubleValue)maximumScale;
        }

        if (this.AxisScaleType == ScaleType.Logarithmic)
        {
          sizeObj.Amount = (AmountValue)logBase;
        }
      }

      return sizeObj;
    }

    private void ApplyScaleModel(BoundsFormat aSizeObj)
    {
      // A missing scale part keeps all current scale state.
      if (aSizeObj == null)
      {
        return;
      }

      if (aSizeObj.BoundsMode != null)
      {
        this.IsReversed = aSizeObj.BoundsMode.BoundsMode == AxisOrientation.maxMin;
      }

      // Absent minimum or maximum values mean automatic.
      if (aSizeObj.Shape != null)
      {
        minimumScale = aSizeObj.Shape.Number;
        isMinimumScaleAuto = false;
      }
      else
      {
        isMinimumScaleAuto = true;
      }

      if (aSizeObj.Appearance != null)
      {
        maximumScale = aSizeObj.Appearance.Number;
        isMaximumScaleAuto = false;
      }
      else
      {
        isMaximumScaleAuto = true;
      }

      // A log base present makes the scale logarithmic; an absent one resets it to linear. The
      // base is taken as loaded, without the 2 to 1000 check of the LogBase setter.
      if (aSizeObj.Amount != null)
      {
        logBase = aSizeObj.Amount.Amount;
        scaleType = ScaleType.Logarithmic;
      }
      else
      {
        scaleType = ScaleType.Linear;
      }
    }

    private IntegerValue CreateLayoutModel()
    {
      return new IntegerValue();
    }

    private void ApplyLayoutModel(IntegerValue a)
    {
    }

    private NamespaceDeclaration BuildManualScale()
    {
      NamespaceDeclaration res = new NamespaceDeclaration();

      // Minimum, Maximum, MajorUnit, MinorUnit
      if (!isMinimumScaleAuto)
      {
        // Invariant culture fixes the decimal point, so the strings parse back in ApplyManualScale
        // under any thread culture: 0.5 stays "0.5", not "0,5". Automatic values are left null.
        res.Namespace = minimumScale.ToString(CultureInfo.InvariantCulture);
      }

      if (!isMaximumScaleAuto)
      {
        res.Prefix = maximumScale.ToString(CultureInfo.InvariantCulture);
      }

      if (!isMajorUnitAuto)
      {
        res.SchemaUri = majorUnit.ToString(CultureInfo.InvariantCulture);
      }

      if (!isMinorUnitAuto)
      {
        res.Alias = minorUnit.ToString(CultureInfo.InvariantCulture);
      }

      return res;
    }

    private void ApplyManualScale(NamespaceDeclaration a)
    {
      if (a == null)
      {
        return;
      }

      // Minimum, Maximum, MajorUnit, MinorUnit
      if (!string.IsNullOrEmpty(a.Namespace))
      {
        // Empty or null minimum and maximum strings mean automatic. The major and minor strings
        // set their values but leave the auto flags unchanged.
        minimumScale = Convert.ToDouble(a.Namespace, CultureInfo.InvariantCulture);
        isMinimumScaleAuto = false;
      }
      else
      {
        isMinimumScaleAuto = true;
      }

      if (!string.IsNullOrEmpty(a.Prefix))
      {
        maximumScale = Convert.ToDouble(a.Prefix, CultureInfo.InvariantCulture);
        isMaximumScaleAuto = false;
      }
      else
      {
        isMaximumScaleAuto = true;
      }

      if (!string.IsNullOrEmpty(a.SchemaUri))
      {
        majorUnit = Convert.ToDouble(a.SchemaUri, CultureInfo.InvariantCulture);
      }

      if (!string.IsNullOrEmpty(a.Alias))
      {
        minorUnit = Convert.ToDouble(a.Alias, CultureInfo.InvariantCulture);
      }
    }

    private int GetAxisId(bool a = true)
    {
      // A new id is drawn when none exists or when the flag is false. The set of used ids includes
      // this axis's own current id, so a redrawn id is chosen with that one counted as used.
      if (axisId == null || !a)
      {
        var ids = new HashSet<int>();
        foreach (ChartAxis axis in this.owner)
        {
          if (axis.axisId != null)
          {
            ids.Add(axis.axisId.Value);
          }
        }

        axisId = AxisScaling.GenerateUniqueId(ids);
      }

      return axisId.Value;
    }

    #endregion OOM Mapping
  }
}
