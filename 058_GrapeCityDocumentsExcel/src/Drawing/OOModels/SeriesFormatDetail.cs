/*
 * Detailed format record holding many optional members. It covers extensions, bounds, axis
 * position, entry lists, tick marks, label position, crosses and effects. A deep Clone copies each
 * member that has its own Clone. All members start null except Text, so readers should expect null
 * for anything not assigned.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels;

#nullable disable
internal class SeriesFormatDetail
{
  /// <summary>
  /// Two separate IntValue slots. Clone copies each one independently.
  /// </summary>
  private IntValue baseExtensions;
  private IntValue extensions;
  private BoundsFormat bounds;
  /// <summary>
  /// Starts as a BoolFlag converted from true, so Text is the one reference member that is not null
  /// on a new instance.
  /// </summary>
  private BoolFlag text = (BoolFlag) true;
  private AxisPositionValue axisPosition;
  private EntryList entries;
  private EntryList options;
  private DataSeries effect;
  private FlaggedText fill;
  /// <summary>
  /// Major and minor tick marks are separate objects. A TickMarkValue created by its constructor
  /// defaults to cross, but these fields start null until assigned.
  /// </summary>
  private TickMarkValue tickMark;
  private TickMarkValue minorTickMark;
  private LabelPositionValue labelPosition;
  private ChartOptions3 style;
  private ShapeContainer shadow;
  private CrossesValue crosses;
  private DoubleValue appearance;
  private ExtensionList effects;
  /// <summary>
  /// Lock and Visibility are not handled by name in Clone, so MemberwiseClone copies these two
  /// fields as they are.
  /// </summary>
  private AxisGroup2 lockGroup;
  private AxisType2 visibility;

  /// <summary>
  /// Property name differs from its backing field, lockGroup.
  /// </summary>
  public AxisGroup2 Lock
  {
    get => this.lockGroup;
    set => this.lockGroup = value;
  }

  public AxisType2 Visibility
  {
    get => this.visibility;
    set => this.visibility = value;
  }

  /// <summary>
  /// Copies memberwise first, then replaces each non-null reference member with its own Clone.
  /// After copy.TickMark = original TickMark is cloned, setting copy.TickMark.TickMark to another
  /// value leaves the original's tick mark at cross. Null members stay null. The runtime type is
  /// kept, so a SeriesDetailExtended stays one.
  /// </summary>
  public SeriesFormatDetail Clone()
  {
    SeriesFormatDetail copy = (SeriesFormatDetail) this.MemberwiseClone();
    if (this.baseExtensions != null)
      copy.baseExtensions = this.baseExtensions.Clone();
    if (this.extensions != null)
      copy.extensions = this.extensions.Clone();
    if (this.bounds != null)
      copy.bounds = this.bounds.Clone();
    // Text is non-null from construction, so it is cloned unless a caller has set it to null.
    if (this.text != null)
      copy.text = this.text.Clone();
    if (this.axisPosition != null)
      copy.axisPosition = this.axisPosition.Clone();
    if (this.entries != null)
      copy.entries = this.entries.Clone();
    if (this.options != null)
      copy.options = this.options.Clone();
    if (this.effect != null)
      copy.effect = this.effect.Clone();
    if (this.fill != null)
      copy.fill = this.fill.Clone();
    if (this.tickMark != null)
      copy.tickMark = this.tickMark.Clone();
    if (this.minorTickMark != null)
      copy.minorTickMark = this.minorTickMark.Clone();
    if (this.labelPosition != null)
      copy.labelPosition = this.labelPosition.Clone();
    if (this.style != null)
      copy.style = this.style.Clone();
    if (this.shadow != null)
      copy.shadow = this.shadow.Clone();
    if (this.crosses != null)
      copy.crosses = this.crosses.Clone();
    if (this.appearance != null)
      copy.appearance = this.appearance.Clone();
    if (this.effects != null)
      copy.effects = this.effects.Clone();
    return copy;
  }

  public IntValue BaseExtensions
  {
    get => this.baseExtensions;
    set => this.baseExtensions = value;
  }

  public IntValue Extensions
  {
    get => this.extensions;
    set => this.extensions = value;
  }

  public BoundsFormat Bounds
  {
    get => this.bounds;
    set => this.bounds = value;
  }

  public BoolFlag Text
  {
    get => this.text;
    set => this.text = value;
  }

  public AxisPositionValue AxisPosition
  {
    get => this.axisPosition;
    set => this.axisPosition = value;
  }

  public EntryList Entries
  {
    get => this.entries;
    set => this.entries = value;
  }

  public EntryList Options
  {
    get => this.options;
    set => this.options = value;
  }

  public DataSeries Effect
  {
    get => this.effect;
    set => this.effect = value;
  }

  public FlaggedText Fill
  {
    get => this.fill;
    set => this.fill = value;
  }

  public TickMarkValue TickMark
  {
    get => this.tickMark;
    set => this.tickMark = value;
  }

  public TickMarkValue MinorTickMark
  {
    get => this.minorTickMark;
    set => this.minorTickMark = value;
  }

  public LabelPositionValue LabelPosition
  {
    get => this.labelPosition;
    set => this.labelPosition = value;
  }

  public ChartOptions3 Style
  {
    get => this.style;
    set => this.style = value;
  }

  public ShapeContainer Shadow
  {
    get => this.shadow;
    set => this.shadow = value;
  }

  public CrossesValue Crosses
  {
    get => this.crosses;
    set => this.crosses = value;
  }

  public DoubleValue Appearance
  {
    get => this.appearance;
    set => this.appearance = value;
  }

  public ExtensionList Effects
  {
    get => this.effects;
    set => this.effects = value;
  }
}
