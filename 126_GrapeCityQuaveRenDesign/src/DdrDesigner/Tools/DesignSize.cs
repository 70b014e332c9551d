using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using Enum = System.Enum;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Value type pairing a horizontal and a vertical Length; equality and ordering are defined
    /// through comparison with a DesignPoint.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(
        System.Runtime.InteropServices.LayoutKind.Auto)]
    public struct DesignEndPoint : IComparable // Stable for V1.0
    {
        /// <summary>
        /// Both coordinates are readonly, so a value never changes after construction; build a new
        /// instance to move an end point.
        /// </summary>
        private readonly Length horizontal;
        private readonly Length vertical;

    /// <summary>
    /// Initializes a new instance of the <see cref="DesignEndPoint" /> structure with the specified coordinates.
    /// </summary>
    /// <param name="horizontal">The horizontal coordinate value for new instance.</param>
    /// <param name="vertical">The vertical coordinate value for new instance.</param>
    public DesignEndPoint(Length horizontal, Length vertical) 
    {
      this.horizontal = horizontal;
      this.vertical = vertical;
    }

    /// <summary>
    /// Gets the horizontal coordinate of this DesignEndPoint.
    /// </summary>
    public Length Horizontal {
      get {
        return horizontal;
      }
    }

    /// <summary>
    /// Gets the vertical coordinate of this DesignEndPoint.
    /// </summary>
    public Length Vertical {
      get {
        return vertical;
      }
    }

      /// <summary>
    /// Gets a <see cref="DesignEndPoint"/> structure that has <see cref="Horizontal"/> and <see cref="Vertical"/> values set to <c>zero</c>.
    /// </summary>
    /// <value>A <see cref="DesignEndPoint"/> structure that has <see cref="Horizontal"/> and <see cref="Vertical"/> values set to <c>zero</c>.</value>
    [Browsable(false)]
    public static DesignEndPoint Empty {
      get {
        return new DesignEndPoint();
      }
    }

    /// <inheritdoc/>
    public override bool Equals(object obj) {
      // Equality is defined as a comparison result of zero, so Equals and CompareTo must be
      // changed together.
      return CompareTo(obj) == 0;
    }

    /// <summary>
    /// Indicates whether the values of this DesignEndPoint are equal to the specified DesignPoint.
    /// </summary>
    /// <param name="other">The DesignPoint to compare with this DesignEndPoint instance.</param>
    /// <returns>True if the values of this DesignEndPoint instance are equal to the specified DesignPoint.</returns>
    public bool Equals(DesignPoint other) 
    {
      return CompareTo(other) == 0;
    }

    /// <summary>
      /// Compares two DesignEndPoint structures.
    /// </summary>
    /// <param name="p1">A DesignEndPoint structure to compare.</param>
    /// <param name="p2">A DesignEndPoint structure to compare.</param>
    /// <returns>true if p1 equals p2; otherwise, false.</returns>
    public static bool operator ==(DesignEndPoint p1, DesignEndPoint p2) 
    {
      return p1.Equals(p2);
    }

    /// <summary>
      ///  Compares two DesignEndPoint structures.
    /// </summary>
    /// <param name="p1">A DesignEndPoint structure to compare.</param>
    /// <param name="p2">A DesignEndPoint structure to compare.</param>
    /// <returns>true if p1 does not equal p2; otherwise, false.</returns>
    public static bool operator !=(DesignEndPoint p1, DesignEndPoint p2)
    {
      return !p1.Equals(p2);
    }

    /// <inheritdoc/>
    public override int GetHashCode() 
    {
      // XOR of the two hashes; swapped coordinates give the same hash, which is allowed because
      // Equals still tells them apart.
      return Horizontal.GetHashCode() ^ Vertical.GetHashCode();
    }

    /// <summary>
    /// Compares this DesignEndPoint with the specified object.
    /// </summary>
    /// <param name="obj">The object to compare with this DesignEndPoint.</param>
    public int CompareTo(object obj) 
    {
      // A boxed DesignEndPoint is compared by its coordinates; anything else that is not a boxed
      // DesignPoint, null included, returns -1 and never throws.
      if (obj is DesignEndPoint)
      {
        DesignEndPoint p = (DesignEndPoint)obj;
        int d;
        return (d = Horizontal.CompareTo(p.Horizontal)) == 0 ? Vertical.CompareTo(p.Vertical) : d;
      }
      if (!(obj is DesignPoint))
        return -1;
      return CompareTo((DesignPoint)obj);
    }

    /// <summary>
    /// Compares this DesignEndPoint with the specified DesignPoint.
    /// </summary>
    /// <param name="other">The DesignPoint to compare with this DesignEndPoint instance.</param>
    public int CompareTo(DesignPoint other) 
    {
      int diff;
      // Orders by the horizontal coordinate first; the vertical coordinate decides only when the
      // horizontal values are equal.
      return (diff = Horizontal.CompareTo(other.Left)) == 0
        ? Vertical.CompareTo(other.Top) : diff;
    }
  }

  
    /// <summary>
  /// Describes size of report element or object in logic units.
  /// </summary>
  [StructLayout(LayoutKind.Auto)]
  public struct DesignSize : IComparable // Stable for V1.0
  {
    /// <summary>
    /// Readonly fields keep the size immutable, so a size stored in a property grid cannot be
    /// changed in place.
    /// </summary>
    private readonly Length width;
    private readonly Length height;

    /// <summary>
    /// Initializes a new instance of the <see cref="DesignSize" /> structure with specified width and height.
    /// </summary>
    /// <param name="width">The width of new instance.</param>
    /// <param name="height">The height of new instance.</param>
    public DesignSize(Length width, Length height) {
      this.width = width;
      this.height = height;
    }
    
    /// <summary>
      /// Gets the width of DesignSize.
    /// </summary>
    /// <value>The width of DesignSize.</value>
    [Description("PropertyWidthDescription")]
    public Length Width {
      get {
        return width;
      }
    }

    /// <summary>
      /// Gets the height of DesignSize.
    /// </summary>
    /// <value>The height of DesignSize.</value>
    [Description("PropertyHeightDescription")]
    public Length Height {
      get {
        return height;
      }
    }

    /// <summary>
    /// Gets a DesignSize structure that has <see cref="Width"/> and <see cref="Height"/> values set to <c>zero</c>.
    /// </summary>
    /// <value>A DesignSize structure that has <see cref="Width"/> and <see cref="Height"/> values set to <c>zero</c>.</value>
    [Browsable(false)]
    public static DesignSize Empty {
      get {
        // The default struct has both Length fields at their default values, which this property
        // exposes as zero.
        return new DesignSize();
      }
    }

    /// <inheritdoc/>
    public override bool Equals(object obj) {
      // Equality means a comparison result of zero, so keep Equals and CompareTo in step.
      return CompareTo(obj) == 0;
    }

    /// <summary>
    /// Indicates whether the values of this DesignSize are equal to the specified DesignSize.
    /// </summary>
    /// <returns><c>true</c> if <see cref="Width"/> and <see cref="Height"/> of both sizes are equal; otherwise, <c>false</c>.</returns>
    public bool Equals(DesignSize other) {
      return CompareTo(other) == 0;
    }

    /// <summary>
    /// Compares two DesignSize structures. The result specifies whether the values of the <see cref="Width"/>
    /// and <see cref="Height"/> properties of the two DesignSize structures are equal.
    /// </summary>
    /// <param name="p1">A DesignSize structure to compare.</param>
    /// <param name="p2">A DesignSize structure to compare.</param>
    /// <returns><c>true</c> if the <see cref="Width"/> and <see cref="Height"/>
      /// values of size1 and size2 are equal; otherwise, <c>false</c>.
    /// </returns>
    public static bool operator ==(DesignSize p1, DesignSize p2) {
      return p1.Equals(p2);
    }


    /// <summary>
    /// Compares two DesignSize structures. The result specifies whether the values of the <see cref="Width"/>
    /// and <see cref="Height"/> properties of the two DesignSize structures are unequal.
    /// </summary>
    /// <param name="p1">A DesignSize structure to compare.</param>
    /// <param name="p2">A DesignSize structure to compare.</param>
    /// <returns><c>true</c> if the values of the <see cref="Width"/> and <see cref="Height"/> properties of
      /// size1 and size2 are not equal; otherwise, <c>false</c>.
    /// </returns>
    /// <remarks>
      /// Size1 does not equal size2 if the <b>Width</b> or the <b>Height</b> property of size1
      /// does not equal the corresponding property of size2.
    /// </remarks>
    public static bool operator !=(DesignSize p1, DesignSize p2) 
    {
      // Defined through ==, so any change to equality applies to both operators.
      return !(p1 == p2);
    }

    /// <inheritdoc/>
    public override int GetHashCode() 
    {
      // XOR hash; a 2 by 3 size and a 3 by 2 size share a hash, but Equals still tells them apart.
      return Width.GetHashCode() ^ Height.GetHashCode();
    }

    /// <summary>
    /// Compares this DesignSize with the specified object.
    /// </summary>
    /// <param name="obj">The object to compare with the current Size.</param>
    /// <returns>0 if obj is an equal DesignSize; otherwise a non-zero value.</returns>
    public int CompareTo(object obj) 
    {
      // Null or any other type gives -1 rather than an exception.
      if (obj == null || !(obj is DesignSize))
        return -1;
      return CompareTo((DesignSize)obj);
    }

    /// <summary>
          /// Compares this DesignSize with the specified DesignSize.
    /// </summary>
    /// <param name="other">The DesignSize object to compare with this DesignSize specification.</param>
    public int CompareTo(DesignSize other) 
    {
      int diff;
      // Width decides the order first and height breaks ties; for example 5x1 sorts after 4x9.
      return (diff = Width.CompareTo(other.Width)) == 0 ? Height.CompareTo(other.Height) : diff;
    }
  }


  /// <summary>
  /// Describes page design size.
  /// </summary>
  /// <remarks>Holds page design size with name. Used in the user interface to display size description instead of width and height values.</remarks>
  [StructLayout(LayoutKind.Auto)]
  public struct PageDesignSize // Stable for V1.0
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PageDesignSize" /> structure with specified name,
      /// width and height.
    /// </summary>
    /// <param name="name">The name of new instance.</param>
    /// <param name="width">The width of new instance.</param>
    /// <param name="height">The height of new instance.</param>
    public PageDesignSize(string name, Length width, Length height)
    {
      // The name is what ToString returns, so the property grid shows it in place of the width and
      // height.
      Name = name;
      Size = new DesignSize(width, height);
    }

    /// <summary>
    /// Gets the name of page design size.
    /// </summary>
    [Browsable(false)]
    public string Name { get; private set; }

    /// <summary>
    /// Gets size width.
    /// </summary>
      public Length Width => Size.Width;

    /// <summary>
    /// Gets size height.
    /// </summary>
      public Length Height => Size.Height;

    /// <summary>
    /// Gets size object.
    /// </summary>
    [Browsable(false)]
    public DesignSize Size { get; }

    /// <inheritdoc/>
    public override string ToString()
    {
      // May return null when the struct was default-constructed, because Name is then unset.
      return Name;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="PageDesignSize"/> structure with width and height swapped.
    /// </summary>
    /// <returns>New <see cref="PageDesignSize"/> instance with width and height swapped.</returns>
    public PageDesignSize Rotate()
    {
      // The name is kept unchanged, so a rotated size still shows the same label in the grid.
      return new PageDesignSize(Name, Height, Width);
    }

    /// <summary>
    /// Tests whether size has landscape orientation.
    /// </summary>
    /// <returns>Returns <c>true</c> if width is greater than height and height is not zero; otherwise <c>false</c>.</returns>
    public bool IsLandscape()
    {
      // A zero height is never landscape, even when the width is larger; for example 10 by 0
      // returns false.
      if (Width > Height)
        return !Height.IsZero;
      return false;
    }
  }

  /// <summary>
  /// Describes position and sizes of element inside the report.
  /// </summary>
  [StructLayout(LayoutKind.Auto)]
  internal struct DesignBounds : IComparable // Stable for V1.0
  {
    /// <summary>
    /// Gets the X-Y coordinate position part of rectangle that this bounds specifies.
    /// </summary>
    private readonly DesignPoint location;
    /// <summary>
    /// Gets the horizontal/vertical size part of rectangle that this bounds specifies.
    /// </summary>
    private readonly DesignSize size;

    /// <summary>
    /// Initializes new instance of this structure with given position and size.
    /// </summary>
    /// <param name="location">Bounds position.</param>
    /// <param name="size">Bounds size.</param>
    public DesignBounds(DesignPoint location, DesignSize size) { 
      // Position and size are stored as given; no normalization is done for negative sizes.
      this.location = location;
      this.size = size; 
    }

    /// <summary>
    /// Gets the X-Y coordinate position part of rectangle that this bounds specifies.
    /// </summary>
    public DesignPoint Location { get { return location; } }

    /// <summary>
    /// Gets the horizontal/vertical size part of rectangle that this bounds specifies.
    /// </summary>

    public DesignSize Size { get { return size; } }

    /// <inheritdoc/>
    public override bool Equals(object obj) {
      return CompareTo(obj) == 0;
    }

    /// <summary>
    /// Determines if the given bounds instance equals this instance.
    /// </summary>
    /// <param name="other">Bounds instance to compare.</param>
    /// <returns>True if bounds are equals, otherwise false.</returns>
    public bool Equals(DesignBounds other) {
      return CompareTo(other) == 0;
    }

    /// <summary>
    /// Determines if two bounds instances equals.
    /// </summary>
    /// <param name="p1">First bounds instance.</param>
    /// <param name="p2">Second bounds instance.</param>
    /// <returns>True if two bounds instance has same lodation and size, otherwise false.</returns>
    public static bool operator ==(DesignBounds p1, DesignBounds p2) {
      return p1.Equals(p2);
    }

    /// <summary>
    /// Determines if two bouns instance are not equals.
    /// </summary>
    /// <param name="p1">First bounds instance.</param>
    /// <param name="p2">Second bounds instance.</param>
    /// <returns>True if two bounds instance are most equals, otherwise false.</returns>
    public static bool operator !=(DesignBounds p1, DesignBounds p2) {
      return !(p1 == p2);
    }

    /// <inheritdoc/>
    public override int GetHashCode() {
      // XOR of the location and size hashes; equal bounds always hash the same, because both parts
      // take part in Equals.
      return Location.GetHashCode() ^ Size.GetHashCode();
    }

    /// <inheritdoc/>
    public int CompareTo(object obj) {
      // Any other type, null included, compares as -1 and so is never equal.
      if (!(obj is DesignBounds)) 
            return -1;
      return CompareTo((DesignBounds)obj);
    }

    /// <summary>
    /// Compares two bounds instances.
    /// </summary>
    /// <param name="other">Bounds instance to compare to current instance.</param>
    /// <returns>A positive value if current instance is greater than other, -1 if current instance is less than other
      /// or 0 if the given bounds instance equals current instance.</returns>
    public int CompareTo(DesignBounds other) {
      int diff;
      // Location decides the order first; size breaks ties only for bounds at the same position.
      return (diff = Location.CompareTo(other.Location)) == 0
        ? Size.CompareTo(other.Size) : diff;
    }
  }

  /// <summary>
  /// Describes report element or object margins in design units.
  /// </summary>
  [StructLayout(LayoutKind.Auto)]
  public struct DesignMargins // Stable for V1.0
  {
    /// <summary>
    /// Field order is left, right, top, bottom, matching the constructor parameters; watch this
    /// when passing positional arguments.
    /// </summary>
    private readonly Length left;
    private readonly Length right;
    private readonly Length top;
    private readonly Length bottom;

    /// <summary>
    /// Initializes a new instance of the <see cref="DesignMargins" /> structure with specified top, left, right and bottom margins.
    /// </summary>
    /// <param name="left">The left margin of new instance.</param>
    /// <param name="right">The right margin of new instance.</param>
    /// <param name="top">The top margin of new instance.</param>
    /// <param name="bottom">The bottom margin of new instance.</param>
    public DesignMargins(Length left, Length right, Length top, Length bottom)
    {
      this.left = left;
      this.right = right;
      this.top = top;
      this.bottom = bottom;
    }

    /// <summary>
    /// Gets left margin of object in logic units.
    /// </summary>
    [TypeConverter(typeof(LengthConverter))]
    public Length Left { get { return left; } }

    /// <summary>
    /// Gets right margin of object in logic units.
    /// </summary>
    [TypeConverter(typeof(LengthConverter))]
    public Length Right { get { return right; } }

    /// <summary>
    /// Gets top margin of object in logic units.
    /// </summary>
    [TypeConverter(typeof(LengthConverter))]
    public Length Top { get { return top; } }

    /// <summary>
    /// Gets bottom margin of object in logic units.
    /// </summary>
    [TypeConverter(typeof(LengthConverter))]
    public Length Bottom { get { return bottom; } }
  }

  /// <summary>
  /// Contains attributes that specify rounding radius for rectangle corners in design report.
  /// </summary>
  public class DesignRoundingRadius : IComparable // Stable for V1.0
  {
    /// <summary>
    /// The default radius and the four corner radii are separate expressions; converting to the
    /// report model copies each one that is not null.
    /// </summary>
    private ExpressionInfo radiusDefault;
    private ExpressionInfo radiusTopLeft;
    private ExpressionInfo radiusTopRight;
    private ExpressionInfo radiusBottomLeft;
    private ExpressionInfo radiusBottomRight;

    /// <summary>
    /// Initializes new instance of the <see cref="DesignRoundingRadius"/> with expression values for radiuses of rectangle corners in design report.
    /// </summary>
    /// <param name="radiusDefault">Expression value for direct initialization of all four angle rounding radiuses.</param>
    /// <param name="radiusTopLeft">Expression value for designating the top left angle rounding radius.</param>
    /// <param name="radiusTopRight">Expression value for designating the top right angle rounding radius.</param>
    /// <param name="radiusBottomLeft">Expression value for designating the bottom left angle rounding radius.</param>
    /// <param name="radiusBottomRight">Expression value for designating the bottom right angle rounding radius.</param>
    public DesignRoundingRadius(
            ExpressionInfo radiusDefault,
            ExpressionInfo radiusTopLeft,
            ExpressionInfo radiusTopRight,
            ExpressionInfo radiusBottomLeft,
            ExpressionInfo radiusBottomRight)
    {
      // Values are stored as given; null is allowed and makes the model keep its own value for
      // that corner.
      this.radiusDefault = radiusDefault;
      this.radiusTopLeft = radiusTopLeft;
      this.radiusTopRight = radiusTopRight;
      this.radiusBottomLeft = radiusBottomLeft;
      this.radiusBottomRight = radiusBottomRight;
    }

    /// <summary>
    /// Initializes new instance of the <see cref="DesignRoundingRadius"/> with the default radius and empty corner radiuses.
    /// </summary>
    /// <param name="radiusDefault">Expression value for all four angle rounding radiuses.</param>
    public DesignRoundingRadius(ExpressionInfo radiusDefault)
      : this(radiusDefault,
      ExpressionInfo.Parse(string.Empty, default(ExpressionResultType)),
      ExpressionInfo.Parse(string.Empty, default(ExpressionResultType)),
      ExpressionInfo.Parse(string.Empty, default(ExpressionResultType)),
      ExpressionInfo.Parse(string.Empty, default(ExpressionResultType)))
    {
    }

    /// <summary>
    /// Gets or sets direct initialization of all four angle rounding radiuses.
    /// </summary>
    /// <remarks>
    /// Value is expression value.
    /// </remarks>
    public ExpressionInfo Default { get { return radiusDefault; } set { radiusDefault = value; } }

    /// <summary>
    /// Gets or sets the designation top left angle rounding radius.
    /// </summary>
    /// <remarks>Value is expression value.</remarks>
    public ExpressionInfo TopLeft { get { return radiusTopLeft; } set { radiusTopLeft = value; } }
    
    /// <summary>
    /// Gets or sets the designation top right angle rounding radius.
    /// </summary>
    /// <remarks>Value is expression value.</remarks>
    public ExpressionInfo TopRight { get { return radiusTopRight; } set { radiusTopRight = value; } }

    /// <summary>
    /// Gets or sets the designation bottom left angle rounding radius.
    /// </summary>
    /// <remarks>Value is expression value.</remarks>
    public ExpressionInfo BottomLeft { get { return radiusBottomLeft; } set { radiusBottomLeft = value; } }

    /// <summary>
    /// Gets or sets the designation bottom right angle rounding radius.
    /// </summary>
    /// <remarks>Value is expression value.</remarks>
    public ExpressionInfo BottomRight { get { return radiusBottomRight; } set { radiusBottomRight = value; } }

    /// <summary>
    /// Converts design report object to page report object.
    /// </summary>
    public static implicit operator RoundingRadius(DesignRoundingRadius designRadius)
    {
      // A fresh model object is created on every conversion, so edits to the result never reach
      // this design object.
      RoundingRadius pageRadius = new RoundingRadius();
      // Null values are skipped, so the model keeps its defaults for those radii instead of
      // receiving null.
      if (designRadius.Default != null)
      {
        pageRadius.Default = designRadius.Default;
      }

      if (designRadius.TopLeft != null)
        pageRadius.TopLeft = designRadius.TopLeft;
      if (designRadius.TopRight != null)
        pageRadius.TopRight = designRadius.TopRight;
      if (designRadius.BottomLeft != null)
        pageRadius.BottomLeft = designRadius.BottomLeft;
      if (designRadius.BottomRight != null)
        pageRadius.BottomRight = designRadius.BottomRight;

      return pageRadius;
    }

    /// <inheritdoc/>
    public int CompareTo(object obj)
    {
      // Any other type, null included, gives -1 and so never counts as equal.
      if (!(obj is DesignRoundingRadius))
        return -1;

      return CompareTo((DesignRoundingRadius)obj);
    }

    /// <summary>
    /// Compares two rounding radius structures.
    /// </summary>
    /// <param name="other">The <see cref="DesignRoundingRadius"/> to compare.</param>
    /// <returns>0 if all radiuses are equal; otherwise a non-zero value.</returns>
    public int CompareTo(DesignRoundingRadius other)
    {
      // Fields are compared in a fixed order and the first difference wins; a null field on this
      // side gives 0 when the other side is also null, otherwise -1.
      int res = Default == null ? (other.Default == null ? 0 : -1) : Default.CompareTo(other.Default);
      if (res == 0)
        res = TopLeft == null ? (other.TopLeft == null ? 0 : -1) : TopLeft.CompareTo(other.TopLeft);
      if (res == 0)
        res = TopRight == null ? (other.TopRight == null ? 0 : -1) : TopRight.CompareTo(other.TopRight);
      if (res == 0)
        res = BottomLeft == null ? (other.BottomLeft == null ? 0 : -1) : BottomLeft.CompareTo(other.BottomLeft);
      if (res == 0)
        res = BottomRight == null ? (other.BottomRight == null ? 0 : -1) : BottomRight.CompareTo(other.BottomRight);
      return res;
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
      return CompareTo(obj) == 0;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // A null field hashes as the literal text shown, so nulls still take part in the XOR.
        return (Default ?? "\"\"").GetHashCode() ^ (TopLeft ?? "\"\"").GetHashCode() ^ (TopRight ?? "\"\"").GetHashCode()
            ^ (BottomLeft ?? "\"\"").GetHashCode() ^ (BottomRight ?? "\"\"").GetHashCode();
    }
  }

  /// <summary>
  /// Describes user sorting properties.
  /// </summary>
  [StructLayout(LayoutKind.Auto)]
    public struct DesignUserSort
    {
        /// <summary>
        /// Sort expression, its scope and its target are fixed at construction; the struct exposes
        /// getters only.
        /// </summary>
        private ExpressionInfo _sortExpression;
    private string _sortExpressionScope;
    private string _sortTarget;

    /// <summary>
    /// Initializes a new instance of the <see cref="DesignUserSort"/> structure with Sort Expression, Sort Expression Scope and Sort Target.
    /// </summary>
    /// <param name="sortExpression">The sort expression.</param>
    /// <param name="sortExpressionScope">The sort expression scope.</param>
    /// <param name="sortTarget">The sort target.</param>
    public DesignUserSort(ExpressionInfo sortExpression, string sortExpressionScope, string sortTarget)
    {
      this._sortExpression = sortExpression;
      _sortExpressionScope = sortExpressionScope;
      _sortTarget = sortTarget;
    }

    /// <summary>
    /// Description values are resource keys, not display text.
    /// </summary>
    [Description("PropertySortExpressionDescription")]
    public ExpressionInfo SortExpression { get { return _sortExpression; } }
    [Description("PropertySortExpressionScopeDescription")]
    public string SortExpressionScope { get { return _sortExpressionScope; } }
    [Description("PropertySortTargetDescription")]
    public string SortTarget { get { return _sortTarget; } }
  }

    /// <summary>
    /// Contains attributes that specify data region parameters for fixed table layout type.
    /// </summary>
    /// <remarks>
    /// This class is supposed to display DataSetName and Grouping fields in a combined blocks.
    /// </remarks>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignFixedLayout
    {
        /// <summary>
        /// Parent is kept so converters and editors can reach the owning component through the grid
        /// context.
        /// </summary>
        private readonly IComponent _parent;
        private readonly string _dataSetName;
        private readonly Grouping _grouping;

    /// <summary>
    /// Initializes an instance of the structure with the specified parameters.
    /// </summary>
    /// <param name="parent">The parent component.</param>
    /// <param name="dataSetName">The data set name.</param>
    /// <param name="grouping">The grouping.</param>
    public DesignFixedLayout(IComponent parent, string dataSetName, Grouping grouping)
    {
      this._parent = parent;
      _dataSetName = dataSetName;
      _grouping = grouping;
    }

    /// <summary>
    /// Internal, with no attributes, so it is for designer code rather than for display in the
    /// grid.
    /// </summary>
    internal IComponent Parent => _parent;

    /// <summary>
    /// Gets the name of the dataset associated with the data region.
    /// </summary>
    [TypeConverter(typeof(DataSetNameConverter))]
    public string DataSetName => _dataSetName;

    /// <summary>
    /// Gets the grouping of the table.
    /// </summary>
    [TypeConverter(typeof(SimpleGroupingConverter))]
    [Editor(typeof(GroupingUITypeEditor), typeof(UITypeEditor))]
    public Grouping Grouping => _grouping;
    }
}
