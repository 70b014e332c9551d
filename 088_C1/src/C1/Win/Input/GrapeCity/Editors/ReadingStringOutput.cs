/*
 * Describes where a reading string is sent: a target object, an output mode, and whether
 * alphabet-to-reading mapping applies. None is the all-default value with no target. Two values
 * are equal only when they hold the same target reference, the same mode and the same flag.
 */
#nullable disable
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace C1.Win.Input.GrapeCity.Editors
{
  [TypeConverter(typeof (ReadingStringOutputConverter))]
  internal struct ReadingStringOutput
  {
    private object a;
    private ReadingStringOutputMode b;
    private bool c;

    public static ReadingStringOutput None => new ReadingStringOutput();

    public ReadingStringOutput(object outputTarget, ReadingStringOutputMode outputMode)
      : this(outputTarget, outputMode, false)
    {
    }

    public ReadingStringOutput(
      object outputTarget,
      ReadingStringOutputMode outputMode,
      bool enableAlphabetReadingMapping)
    {
      this.a = outputTarget;
      this.b = outputMode;
      this.c = enableAlphabetReadingMapping;
    }

    [LocalizedDescription("ReadingStringOutput.TargetControl")]
    public Control TargetControl
    {
      // Returns the target only when it is a Control; any other object reads as null here but is
      // still available through Target.
      get => this.a != null ? this.a as Control : (Control) null;
      set => this.a = (object) value;
    }

    [Browsable(false)]
    public object Target
    {
      get => this.a;
      set => this.a = value;
    }

    [LocalizedDescription("ReadingStringOutput.OutputMode")]
    public ReadingStringOutputMode OutputMode
    {
      get => this.b;
      set => this.b = value;
    }

    [LocalizedDescription("ReadingStringOutput.EnableAlphabetReadingMapping")]
    public bool EnableAlphabetReadingMapping
    {
      get => this.c;
      set => this.c = value;
    }

    public override bool Equals(object obj)
    {
      return obj is ReadingStringOutput && this == (ReadingStringOutput) obj;
    }

    public static bool operator ==(ReadingStringOutput a, ReadingStringOutput b)
    {
      // Targets are compared as object references, so two distinct target objects are unequal even
      // if their own Equals would call them equal.
      return a.a == b.a && a.OutputMode == b.OutputMode && a.EnableAlphabetReadingMapping == b.EnableAlphabetReadingMapping;
    }

    public static bool operator !=(ReadingStringOutput a, ReadingStringOutput b) => !(a == b);

    public override int GetHashCode() => base.GetHashCode();
  }
}
