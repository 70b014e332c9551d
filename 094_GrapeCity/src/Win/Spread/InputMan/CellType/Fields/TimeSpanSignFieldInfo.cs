/*
 * Holds the positive and negative sign patterns for a time span sign field. The negative pattern
 * defaults to the current thread culture's negative sign, and the positive pattern defaults to
 * empty. ShouldSerialize and Reset pairs mark which values differ from those defaults. Both
 * initialize overrides copy the patterns onto a TimeSpanSignField object after the base class has
 * set it up. The patterns are saved both through ISerializable and through XML, where only
 * non-default values are written.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
  [Serializable]
  public class TimeSpanSignFieldInfo : TimeSpanFieldInfo, ISerializable, FarPoint.Win.ISerializeSupport
  {
    private const int _saveVersion = 1;
    private string _positivePattern = string.Empty;
    /// <summary>
    /// This default is read from the culture of the thread that builds the object, so objects made
    /// under different cultures start out different.
    /// </summary>
    private string _negativePattern =
      System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;

    public TimeSpanSignFieldInfo()
    {
    }

    /// <summary>
    /// Unlike the parameterless constructor, this one requires both patterns, and a null throws
    /// instead of falling back to a default.
    /// </summary>
    public TimeSpanSignFieldInfo(string positivePattern, string negativePattern)
    {
      if (positivePattern == null)
        throw new ArgumentNullException(nameof (positivePattern));
      if (negativePattern == null)
        throw new ArgumentNullException(nameof (negativePattern));
      this._negativePattern = negativePattern;
      this._positivePattern = positivePattern;
    }

    [SRDescription("TimeSpanSignField.NegativePattern")]
    public string NegativePattern
    {
      get => this._negativePattern;
      set
      {
        if (value == null)
          throw new ArgumentNullException(nameof (value));
        this._negativePattern = value;
      }
    }

    [DefaultValue("")]
    [SRDescription("TimeSpanSignField.PositivePattern")]
    public string PositivePattern
    {
      get => this._positivePattern;
      set
      {
        if (value == null)
          throw new ArgumentNullException(nameof (value));
        this._positivePattern = value;
      }
    }

    /// <summary>
    /// Compares against the culture current at call time, not at construction, so whether a pattern
    /// counts as default can change with the thread's culture.
    /// </summary>
    internal bool ShouldSerializeNegativePattern() => this.NegativePattern !=
      System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;

    internal void ResetNegativePattern() => this.NegativePattern =
      System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NegativeSign;

    internal bool ShouldSerializePositivePattern() =>
      !this.PositivePattern.Equals(string.Empty);

    internal void ResetPositivePattern() => this.PositivePattern = string.Empty;

    internal override void InitializeEditingControl(object timeSpanFieldValue)
    {
      base.InitializeEditingControl(timeSpanFieldValue);
      // The argument must be a TimeSpanSignField, because the as-cast gives null otherwise and the
      // next access throws. A pattern equal to the current culture's sign is not copied; the
      // field's ResetNegativePattern runs instead.
      TimeSpanSignField timeSpanSignField = timeSpanFieldValue as TimeSpanSignField;
      if (this.ShouldSerializeNegativePattern())
        timeSpanSignField.NegativePattern = this._negativePattern;
      else
        timeSpanSignField.ResetNegativePattern();
      timeSpanSignField.PositivePattern = this._positivePattern;
    }

    internal override void InitializePaintHelper(
      object timeSpanFieldValue,
      bool forText,
      bool isGrayScale)
    {
      base.InitializePaintHelper(timeSpanFieldValue, forText, isGrayScale);
      // Copies the patterns the same way InitializeEditingControl does, onto the object used for
      // painting.
      TimeSpanSignField timeSpanSignField = timeSpanFieldValue as TimeSpanSignField;
      if (this.ShouldSerializeNegativePattern())
        timeSpanSignField.NegativePattern = this._negativePattern;
      else
        timeSpanSignField.ResetNegativePattern();
      timeSpanSignField.PositivePattern = this._positivePattern;
    }

    internal override Field CreateEditingControlObject() => new TimeSpanSignField();

    protected TimeSpanSignFieldInfo(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // These keys must match the ones GetObjectData writes.
      int saveVersion = info.GetInt32("TimeSpanSignFieldInfo_saveVersion");
      this._positivePattern = (string) info.GetValue("_positivePattern", typeof (string));
      this._negativePattern = (string) info.GetValue("_negativePattern", typeof (string));
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("TimeSpanSignFieldInfo_saveVersion", _saveVersion);
      info.AddValue("_positivePattern", (object) this._positivePattern);
      info.AddValue("_negativePattern", (object) this._negativePattern);
    }

    /// <summary>
    /// The base class writes first. A pattern left out of the XML is one that was at its default
    /// when written.
    /// </summary>
    public override bool Serialize(XmlTextWriter w)
    {
      base.Serialize(w);
      if (this.ShouldSerializePositivePattern())
        SerializeHelper.Serialize(w, this.PositivePattern, "PositivePattern");
      if (this.ShouldSerializeNegativePattern())
        SerializeHelper.Serialize(w, this.NegativePattern, "NegativePattern");
      return true;
    }
  }
}
