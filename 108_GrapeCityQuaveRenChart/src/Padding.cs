/*
 * Holds four integer insets (left, top, right, bottom) as a value type, plus a flag recording
 * whether the sides differ. When the flag is clear, every side reads back as the top value and All
 * reports that shared value. Otherwise All reports -1. Instances come from integers, from an XML
 * string whose first element's text lists the four numbers, or from the nested converter. The
 * converter turns values to and from culture list-separated text and rebuilds a value from
 * property-grid entries. In that rebuild, a changed All value makes all sides equal; otherwise the
 * four sides are used as given.
 */
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Rendering;
using System.Drawing;
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart
{
  [Serializable]
  [TypeConverter(typeof (PaddingConverter))]
  public struct Padding : IEquatable<Padding>
  {
    /// <summary>
    /// True exactly when some side differs from _top. Every constructor and setter recomputes it
    /// after changing a side, so while it is false all four fields hold the same value.
    /// </summary>
    private bool _set;
    private int _top;
    private int _left;
    private int _right;
    private int _bottom;
    public static readonly Padding Empty;

    public Padding(string xml)
      : this(xml, (GraphXmlSerializationContext) null)
    {
    }

    public Padding(string xml, GraphXmlSerializationContext context)
      : this(0)
    {
      XmlDocument document = new XmlDocument();
      document.XmlResolver = null;
      document.Load((TextReader) new StringReader(xml));
      // A document without a first child keeps the zero padding set up by this(0).
      if (document.FirstChild == null)
        return;
      // Text is split on the invariant list separator, a comma, and read as left, top, right,
      // bottom. For example, "1,2,3,4" gives Left 1, Top 2, Right 3, Bottom 4. Fewer than four
      // items throws IndexOutOfRangeException, and extra items are ignored.
      string[] strArray = document.FirstChild.InnerText.Split(CultureInfo.InvariantCulture.TextInfo.ListSeparator[0]);
      this._left = int.Parse(strArray[0]);
      this._top = int.Parse(strArray[1]);
      this._right = int.Parse(strArray[2]);
      this._bottom = int.Parse(strArray[3]);
      this._set = this._top != this._left || this._top != this._right || this._top != this._bottom;
    }

    /// <summary>
    /// Uniform padding: all four fields equal all and _set is false, so All returns all.
    /// </summary>
    public Padding(int all)
    {
      this._set = false;
      this._top = this._left = this._right = this._bottom = all;
    }

    public Padding(int left, int top, int right, int bottom)
    {
      this._left = left;
      this._top = top;
      this._right = right;
      this._bottom = bottom;
      this._set = this._top != this._left || this._top != this._right || this._top != this._bottom;
    }

    [RefreshProperties(RefreshProperties.All)]
    public int All
    {
      get
      {
        // Returns the shared value, or -1 once any side differs. For example, (1,1,1,1) gives 1,
        // but (1,2,1,1) gives -1.
        if (!this._set)
          return this._top;
        return -1;
      }
      set
      {
        // The check goes through the getter, so while the sides differ, assigning -1 returns early
        // and changes nothing. Any other new value overwrites all four sides and clears _set.
        if (this.All == value)
          return;
        this._set = false;
        this._left = this._top = this._right = this._bottom = value;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    public int Bottom
    {
      get
      {
        if (!this._set)
          return this._top;
        return this._bottom;
      }
      set
      {
        // The early return compares against the reported value. Otherwise only this side changes
        // and _set is recomputed. For example, starting from All 5, setting Bottom to 2 gives
        // (5,5,5,2), with All now -1.
        if (this.Bottom == value)
          return;
        this._bottom = value;
        this._set = this._top != this._left || this._top != this._right || this._top != this._bottom;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    public int Left
    {
      get
      {
        if (!this._set)
          return this._top;
        return this._left;
      }
      set
      {
        if (this.Left == value)
          return;
        this._left = value;
        this._set = this._top != this._left || this._top != this._right || this._top != this._bottom;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    public int Right
    {
      get
      {
        if (!this._set)
          return this._top;
        return this._right;
      }
      set
      {
        if (this.Right == value)
          return;
        this._right = value;
        this._set = this._top != this._left || this._top != this._right || this._top != this._bottom;
      }
    }

    [RefreshProperties(RefreshProperties.All)]
    public int Top
    {
      get
      {
        // No _set check is needed here, because _top is the side the other getters fall back to
        // when all sides agree.
        return this._top;
      }
      set
      {
        if (this._top == value)
          return;
        this._top = value;
        this._set = this._top != this._left || this._top != this._right || this._top != this._bottom;
      }
    }

    [Browsable(false)]
    public int Horizontal
    {
      get
      {
        // For (1,2,3,4) this is 1 + 3 = 4.
        return this.Left + this.Right;
      }
    }

    [Browsable(false)]
    public int Vertical
    {
      get
      {
        return this.Top + this.Bottom;
      }
    }

    [Browsable(false)]
    public Size Size
    {
      get
      {
        // For left 1, top 2, right 3, bottom 4 this gives Size(4, 6).
        return new Size(this.Horizontal, this.Vertical);
      }
    }

    public static bool operator ==(Padding p1, Padding p2)
    {
      // Compares side by side through the getters, so any two values with the same four sides are
      // equal.
      if (p1.Left == p2.Left && p1.Top == p2.Top && p1.Right == p2.Right)
        return p1.Bottom == p2.Bottom;
      return false;
    }

    public static bool operator !=(Padding p1, Padding p2)
    {
      return !(p1 == p2);
    }

    static Padding()
    {
      // Empty has zero on every side and _set false.
      Padding.Empty = new Padding(0);
    }

    public bool Equals(Padding padding)
    {
      return padding == this;
    }

    public override bool Equals(object obj)
    {
      if (obj is Padding)
        return this == (Padding) obj;
      return false;
    }

    public override int GetHashCode()
    {
      // Each step folds one more side in with multiplier 29. For top 1, left 2, right 3, bottom 4:
      // 29*(29*(29*1+2)+3)+4 = 26162.
      int num = this._top;
      return 29 * (29 * (29 * num + this._left) + this._right) + this._bottom;
    }

    /// <summary>
    /// Lets designers edit a Padding as text and as expandable sub-properties.
    /// </summary>
    internal sealed class PaddingConverter : TypeConverter
    {
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
        if (sourceType == typeof (string))
          return true;
        return base.CanConvertFrom(context, sourceType);
      }

      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
        if (destinationType == typeof (string))
          return true;
        return base.CanConvertTo(context, destinationType);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
        if (!(value is string s))
          return base.ConvertFrom(context, culture, value);
        // Surrounding spaces are dropped, and blank text converts to null rather than to a
        // Padding.
        string str = s.Trim();
        if (str.Length == 0)
          return (object) null;
        // Splits on the first character of the given culture's list separator. Exactly four parts
        // are required, and each is parsed by the Int32 converter with the same culture, in left,
        // top, right, bottom order.
        string[] strArray1 = str.Split(culture.TextInfo.ListSeparator[0]);
        if (strArray1.Length != 4)
          throw new ArgumentException(strings.LocalizedString331, str);
        int[] numArray = new int[strArray1.Length];
        TypeConverter converter = TypeDescriptor.GetConverter(typeof (int));
        for (int index = 0; index < numArray.Length; ++index)
          numArray[index] = (int) converter.ConvertFromString(context, culture, strArray1[index]);
        return (object) new Padding(numArray[0], numArray[1], numArray[2], numArray[3]);
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
        // Only string output is handled here; a null value or any other destination type falls to
        // the base converter.
        if (destinationType == (Type) null)
          throw new ArgumentNullException("Invalid destination type '(null)'");
        if (value != null)
        {
          PaddingAccessor accessor = new PaddingAccessor(value);
          if (destinationType == typeof (string))
          {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof (int));
            string[] strArray = new string[4]
            {
              converter.ConvertToString(context, culture, (object) accessor.LeftValue),
              converter.ConvertToString(context, culture, (object) accessor.TopValue),
              converter.ConvertToString(context, culture, (object) accessor.RightValue),
              converter.ConvertToString(context, culture, (object) accessor.BottomValue)
            };
            // Parts are joined with the list separator plus a space. With a comma separator,
            // (1,2,3,4) becomes "1, 2, 3, 4".
            return (object) string.Join(culture.TextInfo.ListSeparator + " ", strArray);
          }
        }
        return base.ConvertTo(context, culture, value, destinationType);
      }

      public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
      {
        // Both the context (for the current value) and the edited property values are required.
        if (context == null)
          throw new ArgumentNullException("Missing required context information");
        if (propertyValues == null)
          throw new ArgumentNullException("Missing required properties");
        PaddingAccessor accessor = new PaddingAccessor(context.PropertyDescriptor.GetValue(context.Instance));
        int index = (int) propertyValues["All"];
        // A changed All wins. If the current All is 5 and the grid sends All 8, the result is
        // Padding(8). If All still matches, the four sides are used, so editing Left to 2 gives
        // (2,5,5,5).
        if (accessor.AllValue != index)
          return (object) new Padding(index);
        return (object) new Padding((int) propertyValues["Left"], (int) propertyValues["Top"], (int) propertyValues["Right"], (int) propertyValues["Bottom"]);
      }

      public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
      {
        return true;
      }

      public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
      {
        // Fixes the grid order to All first, then Left, Right, Top, Bottom.
        return TypeDescriptor.GetProperties(typeof (Padding), attributes).Sort(new string[5]
        {
          "All",
          "Left",
          "Right",
          "Top",
          "Bottom"
        });
      }

      public override bool GetPropertiesSupported(ITypeDescriptorContext context)
      {
        return true;
      }

      /// <summary>
      /// Wraps the object that ConvertTo or CreateInstance works on. Each property passes that
      /// object and a Padding-to-int lambda to ExpressionQueryBase.wj and returns the int it
      /// yields.
      /// </summary>
      internal class PaddingAccessor : ExpressionQueryBase
      {
        private readonly object target;

        public PaddingAccessor(object target)
        {
          this.target = target;
        }

        public int AllValue
        {
          get
          {
            object obj = this.target;
            Padding padding = new Padding();
            
            return ExpressionQueryBase.wj<Padding, int>(obj, p => padding.All);
          }
        }

        public int LeftValue
        {
          get
          {
            object obj = this.target;
            Padding padding = new Padding();
            
            return ExpressionQueryBase.wj<Padding, int>(obj, p => padding.Left);
          }
        }

        public int RightValue
        {
          get
          {
            object obj = this.target;
            Padding padding = new Padding();
            
            return ExpressionQueryBase.wj<Padding, int>(obj, p => padding.Right);
          }
        }

        public int TopValue
        {
          get
          {
            object obj = this.target;
            Padding padding = new Padding();
            
            return ExpressionQueryBase.wj<Padding, int>(obj, p => padding.Top);
          }
        }

        public int BottomValue
        {
          get
          {
            object obj = this.target;
            Padding padding = new Padding();
            
            return ExpressionQueryBase.wj<Padding, int>(obj, p => padding.Bottom);
          }
        }
      }
    }
  }
}
