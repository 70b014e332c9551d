using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Document
{
  /// <summary>
  /// Contains the definition of interactive actions that includes the click history.
  /// </summary>
  [Serializable]
  public struct InteractiveActions
  {
    /// <summary>
    /// Used for saving click history.
    /// </summary>
    private ActionKey[] _clickHistory;

    /// <summary>
    /// Gets or sets click history.
    /// </summary>
    public ActionKey[] ClickHistory
    {
      [RenderingFlag]
      get { return _clickHistory; }
      set { _clickHistory = value; }
    }
  }

  /// <summary>
  /// Represents an action.
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(ActionKeyConverter))]
  public struct ActionKey : IEquatable<ActionKey>
  {
    /// <summary>
    /// Lets an ActionKey round-trip through text in the form "item/kind", using ToString and the
    /// explicit string cast.
    /// </summary>
    internal sealed class ActionKeyConverter : TypeConverter
    {
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        return sourceType == typeof(string);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
      {
        if (value == null || value is string)
        {
          // A null string converts to ActionKey.Null through the explicit operator.
          return (ActionKey)(string)value;
        }
        return base.ConvertFrom(context, culture, value);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (destinationType == typeof(string))
        {
          return true;
        }
        return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
      {
        if (value != null && destinationType == typeof(string))
        {
          ActionKey key = (ActionKey)value;
          return key.ToString();
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }
    }

    internal static readonly ActionKey Null = new ActionKey(ReportItemKey.Null, ActionKind.None);
    internal readonly ReportItemKey ItemKey;
    internal readonly ActionKind Kind;
    private const string Separator = "/";

    internal ActionKey(ReportItemKey itemKey, ActionKind kind)
    {
      Kind = kind;
      ItemKey = itemKey;
    }

    /// <summary>
    /// Indicates whether the current object equals to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    public bool Equals(ActionKey other)
    {
      return Kind == other.Kind && object.Equals(ItemKey, other.ItemKey);
    }

    /// <summary>
    /// Indicates whether this instance and a specified object are equal.
    /// </summary>
    /// <param name="obj">Another object to compare to.</param>
    public override bool Equals(object obj)
    {
      return obj is ActionKey && Equals((ActionKey) obj);
    }

    /// <summary>
    /// Returns a hash code value.
    /// </summary>
    public override int GetHashCode()
    {
      // XOR of the kind with the item hash, consistent with Equals comparing both fields.
      return (int) Kind ^ ItemKey.GetHashCode();
    }

    /// <summary>
    /// Returns a <see cref="ActionKey" /> string representation.
    /// </summary>
    public override string ToString()
    {
      ReportItemKey itemKey = ItemKey;
      ActionKind actionKind = Kind;
      string str1 = itemKey.ToString();
      string str2 = "/";
      // The kind is written in lower case; parsing ignores case, so it reads back.
      string str3 = actionKind.ToString().ToLowerInvariant();
      return str1 + str2 + str3;
    }

    /// <summary>
    /// Defines an explicit conversion of a string to a <see cref="ActionKey" />.
    /// </summary>
    public static explicit operator ActionKey(string s)
    {
      if (s == null)
      {
        s = string.Empty;
      }

      // The split is at the last "/", so the item key text may itself contain "/".
      int length = s.LastIndexOf("/", StringComparison.Ordinal);
      if (length < 0)
      {
        // Text with no separator, including null or empty input, yields Null rather than throwing.
        return Null;
      }

      // An unknown kind name throws ArgumentException from Enum.Parse.
      ActionKind kind = (ActionKind)Enum.Parse(typeof(ActionKind), s.Substring(length + 1), true);
      return new ActionKey((ReportItemKey)s.Substring(0, length), kind);
    }
  }
}
