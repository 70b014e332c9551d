/*
 * Holds the option classes for a chart configuration. DVOption is the root: it owns the plot,
 * data, config and transform options, and it round-trips the whole tree to and from JSON through
 * Json.NET. The other classes each describe one part, such as an encoding channel, a color stop or
 * gradient, an animation or an axis. Most properties pair a private backing field with a setter
 * that writes only when the new value differs, and constructors set their defaults through those
 * setters. The radial gradient is the one class whose setters change other state: position moves
 * its centers and extentKeyword derives its radii from the current center.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Newtonsoft.Json;

namespace DataVisualization.options
{
	/// <summary>
	/// Root option object. The constructor fills config, plots and data with empty instances, while
	/// transform stays null until it is assigned or read from JSON.
	/// </summary>
	public class DVOption : ___Option
	{
        public List<_PlotOption> plots { get; set; }
        public _DataOption data { get; set; }
        public _ConfigOption config { get; set; }
        public _BinTransformOption transform { get; set; }
        public DVOption() :
            base()
        {
            this.config=new _ConfigOption();
            this.plots = new List<_PlotOption>();
            this.data = new _DataOption();
        }
        public string ToJson()
        {
            // Serializes the whole tree, indented. Property names go out as written, so the bin
            // transform's alias appears as "asas", and under Json.NET's default settings an unset
            // transform is written as null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public static DVOption FromJson(string json)
        {
            // Json.NET creates the object through the parameterless constructor and then sets what
            // the JSON contains, so members absent from the JSON keep the constructor defaults.
            return JsonConvert.DeserializeObject<DVOption>(json) as DVOption;

        }
        

    }


    /// <summary>
    /// Options for Aggregation Encoding
    /// </summary>
    public class _AggregateEncodingOption : _EncodingOption, IAggregateEncodingOption, IEncodingOption
	{
		private Nullable<Aggregate> ___aggregate;
		public _AggregateEncodingOption()
			: base()

		{
                        
		}
		public _AggregateEncodingOption(string field)
			: base()
		{
			this.field = field;
		}
		public Nullable<Aggregate> aggregate
		{
			get
			{
				return ___aggregate;
			}
			set
			{
                // This comparison is nullable equality written out. Two nulls count as equal and a
                // null never equals a value, so switching between null and any aggregate writes,
                // and only an identical value is skipped.
                Nullable<Aggregate> _old = this.___aggregate;
				Nullable<Aggregate> _new = value;
				if (!(_old.GetValueOrDefault() == _new.GetValueOrDefault() && _old.HasValue == _new.HasValue))
				{
					this.___aggregate = value;                    
				}
				
			}
		}
	}
	/// <summary>
	/// Options for Category Encoding
	/// </summary>
	public class _CategoryEncodingOption : _EncodingOption, ICategoryEncodingOption, IEncodingOption
	{
		private MultiType ___sort;
		public _CategoryEncodingOption()
			: base()
		{
			// sort starts as a MultiType wrapping null rather than as a null reference.
			this.sort = new MultiType(null);
		}
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType sort
		{
			get
			{
				return ___sort;
			}
			set
			{
				// Writes when nothing is stored yet or when MultiType's != reports a difference;
				// an equal value leaves the stored instance in place.
				if (this.___sort == null || this.___sort != value)
				{
					this.___sort = value;
                    
				}
				
			}
		}
	}
	/// <summary>
	/// Options for Color Encoding
	/// </summary>
	public class _ColorEncodingOption : _EncodingOption, IColorEncodingOption, IEncodingOption
	{
		private Nullable<Aggregate> ___aggregate;
		private OrderType ___sort;
		public _ColorEncodingOption()
			: base()
		{
			// The aggregate assignment changes nothing, because the field already starts null.
			// Only the ascending sort is an actual write.
			this.aggregate = null;
			this.sort = OrderType.Ascending;
		}
		public Nullable<Aggregate> aggregate
		{
			get
			{
				return ___aggregate;
			}
			set
			{
                Nullable<Aggregate> _old = this.___aggregate;
				Nullable<Aggregate> _new = value;
				if (!(_old.GetValueOrDefault() == _new.GetValueOrDefault() && _old.HasValue == _new.HasValue))
				{
					this.___aggregate = value;
                    
				}
				
			}
		}
		public OrderType sort
		{
			get
			{
				return ___sort;
			}
			set
			{
				// Enums compare by value, so assigning the current order again is skipped.
				if (this.___sort != value)
				{
					this.___sort = value;                    
				}
				
			}
		}
	}
	/// <summary>
	/// Options for Detail Encoding
	/// </summary>
	public class _DetailEncodingOption : _EncodingOption, IDetailEncodingOption, IEncodingOption
	{
		private MultiType ___sort;
		private Group ___group;
		private bool ___excludeNulls;
		public _DetailEncodingOption()
			: base()
		{
			// Detail defaults are an ascending sort wrapped in a MultiType, Cluster grouping, and
			// null values kept.
			this.sort = new MultiType(OrderType.Ascending);
			this.group = Group.Cluster;
			this.excludeNulls = false;
		}
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType sort
		{
			get
			{
				return ___sort;
			}
			set
			{
				if (this.___sort == null || this.___sort != value)
				{
					this.___sort = value;                    
				}
				
			}
		}
		/// <summary>
		/// Because the backing field is a plain Group, this getter never returns null, even though
		/// the property type allows it.
		/// </summary>
		public Nullable<Group> group
		{
			get
			{
				return ___group;
			}
			set
			{
                Group _old = this.___group;
				Nullable<Group> _new = value;
				// The backing field is not nullable, so assigning null is ignored; the
				// check also skips the write when the new value equals the current group.
				if (_new.HasValue && _old != _new.Value)
				{
					this.___group = value.Value;                    
				}
				
			}
		}
		public bool excludeNulls
		{
			get
			{
				return ___excludeNulls;
			}
			set
			{
				if (this.___excludeNulls != value)
				{
					this.___excludeNulls = value;                    
				}
				
			}
		}
	}
	/// <summary>
	/// Options for Layout Encoding
	/// </summary>
	public class _LayoutEncodingOption : _EncodingOption, ILayoutEncodingOption, IEncodingOption
	{
		private string ___type;
		public _LayoutEncodingOption()
			:base()
		{
			// type starts as an empty string rather than null.
			this.type = string.Empty;
		}
		public string type
		{
			get
			{
				return ___type;
			}
			set
			{
				// A null value is still written when the field holds text, because null != text is
				// true.
				if (this.___type == null || this.___type != value)
				{
					this.___type = value;
                    
				}
				
			}
		}
	}
	/// <summary>
	/// Options for Shape Encoding
	/// </summary>
	public class _ShapeEncodingOption : _EncodingOption, IShapeEncodingOption, IEncodingOption
	{
		private Nullable<Aggregate> ___aggregate;
		private OrderType ___sort;

		public _ShapeEncodingOption()
			:base()
		{
			this.aggregate = null;
			this.sort = OrderType.Ascending;
		}
		public Nullable<Aggregate> aggregate
		{
			get
			{
				return ___aggregate;
			}
			set
			{
                    Nullable<Aggregate> _old = this.___aggregate;
					Nullable<Aggregate> _new = value;
				if (!(_old.GetValueOrDefault() == _new.GetValueOrDefault() && _old.HasValue == _new.HasValue))
				{
					this.___aggregate = value;
                    
				}
				
			}
		}
		public OrderType sort
		{
			get
			{
				return ___sort;
			}
			set
			{
				if (this.___sort != value)
				{
					this.___sort = value;
                    
				}
				
			}
		}
	}
	/// <summary>
	/// Options for Size Encoding
	/// </summary>
	public class _SizeEncodingOption : _EncodingOption, ISizeEncodingOption, IEncodingOption
	{
		private Nullable<Aggregate> ___aggregate;
		private OrderType ___sort;
		public _SizeEncodingOption()
			: base()
		{
			this.aggregate = null;
			this.sort = OrderType.Ascending;
		}
		public Nullable<Aggregate> aggregate
		{
			get
			{
				return ___aggregate;
			}
			set
			{
                Nullable<Aggregate> _old = this.___aggregate;
				Nullable<Aggregate> _new = value;
				if (!(_old.GetValueOrDefault() == _new.GetValueOrDefault() && _old.HasValue == _new.HasValue))
				{
					this.___aggregate = value;
                    
				}
				
			}
		}
		public OrderType sort
		{
			get
			{
				return ___sort;
			}
			set
			{
				if (this.___sort != value)
				{
					this.___sort = value;
                    
				}
				
			}
		}
	}
	/// <summary>
	/// Options for Sort Encoding
	/// </summary>
	public class _SortEncodingOption : _EncodingOption, ISortEncodingOption, IEncodingOption
	{
		private Nullable<OrderType> ___order;
		private Nullable<Aggregate> ___aggregate;
		public _SortEncodingOption()
			: base()
		{
			// order already starts null, so this assignment takes no effect beyond confirming the
			// default.
			this.order = null;
		}
		/// <summary>
		/// When set, the groups are sorted by this aggregate of the sort field over their records.
		/// </summary>
		public Nullable<Aggregate> aggregate
		{
			get
			{
				return ___aggregate;
			}
			set
			{
				// Uses lifted != on nullable enums: null against a value counts as different, and
				// two nulls count as equal.
				if (this.___aggregate != value)
				{
					this.___aggregate = value;
				}
			}
		}
		public Nullable<OrderType> order
		{
			get
			{
				return ___order;
			}
			set
			{
				// When no order is stored, any value, null included, is written directly.
				// Otherwise the write is skipped only when the new value matches the stored one,
				// so the net effect is a plain assignment that ignores repeats.
				if (this.___order.HasValue)
				{
                    Nullable<OrderType> _old = this.___order;
					Nullable<OrderType> _new = value;
					if (_old.GetValueOrDefault() == _new.GetValueOrDefault() && _old.HasValue == _new.HasValue)
					{
						return;
					}
				}
				this.___order = value;
                
			}
		}
	}
	/// <summary>
	/// Holds a pair of bounds as strings; nothing here parses them or checks their order.
	/// </summary>
	public class FieldRange
	{
		public string upper
		{
			get;
			set;
		}
		public string lower
		{
			get;
			set;
		}
	}
	/// <summary>
	/// Describes one value series: a field, a label, an optional aggregate and a flag to drop
	/// nulls. field and label are MultiType values that JSON reads and writes through
	/// MultiTypeAdaptiveConverter.
	/// </summary>
	public class _ValueAggregateEncodingOption : ___Option, IValueAggregateEncodingOption
	{
		private MultiType ___field;
		private MultiType _label;
		private Nullable<Aggregate> ___aggregate;
		private bool ___excludeNulls;
		public _ValueAggregateEncodingOption()
			: base()
		{
			// field starts as a MultiType holding an empty string, and label as one holding null.
			this.field = new MultiType(string.Empty);
			this.label = new MultiType(null);
			this.excludeNulls = false;
			// Assigning null here passes the equality check because the field is already null, so
			// the constructor skips the write.
			this.aggregate = null;
		}
		public Nullable<Aggregate> aggregate
		{
			get
			{
				return ___aggregate;
			}
			set
			{
				Nullable<Aggregate> _old = this.___aggregate;
				Nullable<Aggregate> _new = value;
                // Equal values, including null replacing null, skip the write; any other value,
                // including null, is stored.
                if (!(_old.GetValueOrDefault() == _new.GetValueOrDefault() && _old.HasValue == _new.HasValue))
				{
					this.___aggregate = value;                    
				}
				
			}
		}
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType field
		{
			get
			{
				return ___field;
			}
			set
			{
				// Unlike the sort setters above, there is no null check here; whether to write
				// depends only on MultiType's != operator.
				if (this.___field != value)
				{
					this.___field = value;
                    
				}
				
			}
		}
		/// <summary>
		/// Records whose value field is null give no point for this value.
		/// </summary>
		public bool excludeNulls
		{
			get
			{
				return ___excludeNulls;
			}
			set
			{
				if (this.___excludeNulls != value)
				{
					this.___excludeNulls = value;
				}
			}
		}
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType label
		{
			get
			{
				return _label;
			}
			set
			{
				if (this._label != value)
				{
					this._label = value;
                    
				}
				
			}
		}
	}
	/// <summary>
	/// One gradient color stop: a CSS color string and a position.
	/// </summary>
	public class _ColorStopOption : ___Option, IColorStopOption
	{
		private string ___color;
		private double ___stop;
		public _ColorStopOption()
			: base()
		{
			this.color = string.Empty;
			// NaN is the position of a stop with no explicit position, which is also what
			// _parseCss yields for a bare color.
			this.stop = double.NaN;
		}
		public string color
		{
			get
			{
				return ___color;
			}
			set
			{
				if (this.___color != value)
				{
					this.___color = value;
                    
				}
				
			}
		}
		public double stop
		{
			get
			{
				return ___stop;
			}
			set
			{
				// Once stop holds NaN, every assignment writes again, because NaN never equals
				// itself.
				if (this.___stop != value)
				{
					this.___stop = value;                    
				}
				
			}
		}
		/// <summary>
		/// Splits a stop written as color then position at its last space, and normalizes the color
		/// part through core._Color.fromCss(...).toCss(). For example, "C 25%" gives 0.25, "C 0.4"
		/// gives 0.4, and "C" or "C %" give NaN. double.Parse uses the current culture and throws
		/// FormatException on text that is not a number.
		/// </summary>
		private tColorStop _parseCss(string value)
		{
            // Splitting at the last space keeps any spaces inside a function-style color, such as
            // rgb(0, 0, 255), on the color side.
            int num = value.LastIndexOf(" ");
			if (num == -1)
			{
                return new tColorStop { color = core._Color.fromCss(value).toCss(), stop = double.NaN };
			}
			string text = core._Color.fromCss(value.Substring(0, num).Trim()).toCss();
			string text2 = value.Substring(num + 1);
			if (text2 == "%")
			{
                return new tColorStop { color = text, stop = double.NaN };
			}
            // A trailing percent sign is stripped and the number divided by 100, so "25%" becomes
            // 0.25.
            if (text2.ToArray()[text2.Length - 1] == '%')
			{
                return new tColorStop { color = text, stop = double.Parse(text2.Substring(0, text2.Length - 1)) / 100.0 };
			}
            return new tColorStop { color = text, stop = double.Parse(text2) };

		}
	}
	/// <summary>
	/// Linear gradient. The constructor fixes type to Linear and starts with an empty list of color
	/// stops.
	/// </summary>
	public class _LinearGradientOption : _GradientOption, ILinearGradientOption, IGradientOption
	{
		public _LinearGradientOption()
			: base()
		{
			this.type = GradientType.Linear;
            // Field initializers run before this body, so the 180 default on ___angle is replaced
            // by NaN here whenever MultiType's != reports the two as different.
            this.angle = new MultiType(double.NaN);
			this.colorStops = new List<_ColorStopOption>();
		}
		private MultiType ___angle = new MultiType(180.0);
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType angle
		{
			get
			{
				return ___angle;
			}
			set
			{
				// A null angle is ignored, so this setter can never clear the angle to null.
				if (this.___angle != value && value != null)
				{
                    this.___angle = value;
                    
				}
				
			}
		}
		/// <summary>
		/// Maps a side or corner to degrees by its index in a clockwise list at 45° steps: ToTop
		/// gives 0, ToRight 90, ToBottom 180 and ToLeftTop 315. A value not in the list has index
		/// -1 and yields -45.
		/// </summary>
		private double _getAngle(GradientSideOrCorner value)
		{
            List<GradientSideOrCorner> list = new List<GradientSideOrCorner>
			{
				GradientSideOrCorner.ToTop,
				GradientSideOrCorner.ToRightTop,
				GradientSideOrCorner.ToRight,
				GradientSideOrCorner.ToRightBottom,
				GradientSideOrCorner.ToBottom,
				GradientSideOrCorner.ToLeftBottom,
				GradientSideOrCorner.ToLeft,
				GradientSideOrCorner.ToLeftTop
			};

			return list.IndexOf(value) * 45;
		}
	}
	/// <summary>
	/// Radial gradient with start and end centers and radii. Coordinates use 0 for left or top, 1
	/// for right or bottom, and 0.5 for the middle.
	/// </summary>
	public class _RadialGradientOption : _GradientOption, IRadialGradientOption, IGradientOption
	{
		public _RadialGradientOption()
			: base()
		{
			this.type = GradientType.Radial;
			// Position must be set before extentKeyword. The extent setter reads x0 and y0 to
			// compute the radius, and later position changes do not recompute it.
			this.position = GradientPosition.Center;
			// This differs from the FarthestCorner initializer, so the setter runs; with the 0.5
			// center it gives r0 = r1 = min(0.5, 0.5) = 0.5.
			this.extentKeyword = GradientExtentKeyword.ClosestSide;
			this.colorStops = new List<_ColorStopOption>();
		}
        /// <summary>
        /// These are public fields, so callers and Json.NET write them directly, with no setter
        /// logic and no radius recomputation.
        /// </summary>
        public double x0 = 0.5;
        public double y0 = 0.5;
        public double r0 = 0.5;
        public double x1 = 0.5;
        public double y1 = 0.5;
        public double r1 = 0.5;
        private GradientExtentKeyword ___extentKeyword = GradientExtentKeyword.FarthestCorner;
		public GradientExtentKeyword extentKeyword
		{
			get
			{
				return this.___extentKeyword;
			}
			set
			{
                // num and num2 are the distances from the start center to the nearest left/right
                // and top/bottom edges. For example, x0 = 0.2 and y0 = 0.5 give num = 0.2 and num2
                // = 0.5.
                double num = Math.Min(this.x0, 1.0 - this.x0);
                double num2 = Math.Min(this.y0, 1.0 - this.y0);
				// The radius is recomputed only when the keyword changes. Assigning the same
				// keyword again after moving the center leaves r0 and r1 as they were.
				if (this.___extentKeyword != value)
				{
					this.___extentKeyword = value;
					GradientExtentKeyword extentKeyword = this.___extentKeyword;
					if (extentKeyword != GradientExtentKeyword.ClosestSide)
					{
						if (extentKeyword != GradientExtentKeyword.ClosestCorner)
						{
							if (extentKeyword != GradientExtentKeyword.FarthestSide)
							{
								if (extentKeyword == GradientExtentKeyword.FarthestCorner)
								{
                                    // Farthest corner uses sqrt((1-num)² + (1-num2)²); for the
                                    // example that is sqrt(0.64 + 0.25) ≈ 0.943.
                                    this.r0 = Math.Sqrt((1.0 - num) * (1.0 - num) + (1.0 - num2) * (1.0 - num2));
									this.r1 = this.r0;
								}
							}
							else
							{
								// Farthest side uses max(1-num, 1-num2), which is 0.8 for the
								// example.
								this.r0 = Math.Max(1.0 - num, 1.0 - num2);
								this.r1 = this.r0;
							}
						}
						else
						{
							// Closest corner uses sqrt(num² + num2²); for the example that is
							// sqrt(0.04 + 0.25) ≈ 0.539.
							this.r0 = Math.Sqrt(num * num + num2 * num2);
							this.r1 = this.r0;
						}
					}
					else
					{
                        // Closest side uses min(num, num2), which is 0.2 for the example.
                        this.r0 = Math.Min(num, num2);
						this.r1 = this.r0;
					}
				}
				
			}
		}
        private GradientPosition ___position;
        public GradientPosition position
        {
            get
            {
                return this.___position;
            }
            set
            {
                if (this.___position != value)
                {
                    this.___position = value;
                    // Each case moves only the axes it names. Left sets x to 0 and leaves y
                    // unchanged, while LeftTop calls both helpers to reach (0, 0). The radii are
                    // not touched.
                    switch (this.position)
                    {
                       
                        case GradientPosition.Center:
                            this._setCenter();
                            return;
                        case GradientPosition.Left:
                            this._setLeft();
                            return;
                        case GradientPosition.Right:
                            this._setRight();
                            return;
                        case GradientPosition.Top:
                            this._setTop();
                            return;
                        case GradientPosition.Bottom:
                            this._setBottom();
                            return;
                        case GradientPosition.LeftTop:
                            this._setLeft();
                            this._setTop();
                            return;
                        case GradientPosition.LeftBottom:
                            this._setLeft();
                            this._setBottom();
                            return;
                        case GradientPosition.RightTop:
                            this._setRight();
                            this._setTop();
                            return;
                        case GradientPosition.RightBottom:
                            this._setRight();
                            this._setBottom();
                            return;
                        default:
                            return;
                    }
                }
            }
        }

		/// <summary>
		/// Applies the numeric point first and the position keywords after it, so a keyword
		/// overrides the matching coordinate. point needs at least two entries, and NaN in a slot
		/// keeps that coordinate. Keywords must match whole list entries exactly, so "Left" or a
		/// single entry "left top" does nothing. For example, point [0.3, NaN] with ["top"] gives x
		/// = 0.3 and y = 0.
		/// </summary>
		private void _setCoordinate(List<double> point, List<string> position)
		{
			if (!double.IsNaN(point[0]))
			{
				this.x0 = (this.x1 = point[0]);
			}
			if (!double.IsNaN(point[1]))
			{
				this.y0 = (this.y1 = point[1]);
			}
			if (position.IndexOf("left") > -1)
			{
				this._setLeft();
			}
			if (position.IndexOf("right") > -1)
			{
				this._setRight();
			}
			if (position.IndexOf("top") > -1)
			{
				this._setTop();
			}
			if (position.IndexOf("bottom") > -1)
			{
				this._setBottom();
			}
		}
		private void _setBottom()
		{
            // Each helper writes the same value to both start and end centers, which keeps x0
            // equal to x1 and y0 equal to y1.
            this.y1 = (this.y0 = 1.0);
		}
		private void _setTop()
		{
			this.y1 = (this.y0 = 0.0);
		}
		private void _setLeft()
		{
			this.x1 = (this.x0 = 0.0);
		}
		private void _setRight()
		{
            this.x1 = (this.x0 = 1.0);
		}
		private void _setCenter()
		{
			this.x1 = (this.x0 = (this.y1 = (this.y0 = 0.5)));
		}
	}
	/// <summary>
	/// Base class for both gradient kinds, holding the gradient type and its color stops. Each
	/// subclass sets its type and an empty stop list in its constructor.
	/// </summary>
	public abstract class _GradientOption : ___Option
	{
		private GradientType ___type;
		private List<_ColorStopOption> ___colorStops;
		public GradientType type
		{
			get
			{
				return ___type;
			}
			set
			{
				if (this.___type != value)
				{
					this.___type = value;
                    
				}
				
			}
		}
		public List<_ColorStopOption> colorStops
		{
			get
			{
				return ___colorStops;
			}
			set
			{
				if (this.___colorStops == null || this.___colorStops != value)
				{
					this.___colorStops = value;
                    
				}
				
			}
		}
	}
	public class _LabelStyleOption : _TextStyleOption, ILabelStyleOption, ITextStyleOption
	{
		private _PaddingOption ___padding;
		public _LabelStyleOption()
			: base()
		{
			// Each label style starts with its own fresh padding instance.
			this.padding = new _PaddingOption();
		}
		public _PaddingOption padding
		{
			get
			{
				return ___padding;
			}
			set
			{
				if (this.___padding == null || this.___padding != value)
				{
					this.___padding = value;
                    
				}
				
			}
		}
	}
	public class _SelectionStyleOption : _DataPointStyleOption, ISelectionStyleOption, IDataPointStyleOption
	{
		private bool ___adorners;
		public _SelectionStyleOption()
			: base()
		{
			this.adorners = false;
		}
		public bool adorners
		{
			get
			{
				return ___adorners;
			}
			set
			{
				if (this.___adorners != value)
				{
					this.___adorners = value;                    
				}
				
			}
		}
	}
	public class _BinOption : ___Option, IBinOption
	{
		private List<double> ___steps;
		public _BinOption()
		{
			// The steps list starts empty. List<T> compares by reference, so assigning a different
			// list with the same numbers still replaces the stored one.
			this.steps = new List<double>();
		}
		public List<double> steps
		{
			get
			{
				return ___steps;
			}
			set
			{
				if (this.___steps != value)
				{
					this.___steps = value;
                    
				}
				
			}
		}
	}
	/// <summary>
	/// Bin transform with a bin setting (a MultiType that starts as false), a field name, and an
	/// output alias exposed as asas.
	/// </summary>
	public class _BinTransformOption : ___Option, IBinTransformOption
	{
		private MultiType ___bin;
		private string ___field;
		private string _as;
		public _BinTransformOption()
			: base()
		{
			this.bin = new MultiType(false);
			this.field = string.Empty;
			// Writes _as directly instead of going through asas; the result is the same, since
			// that setter only stores the value.
			this._as = string.Empty;
		}
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType bin
		{
			get
			{
				return ___bin;
			}
			set
			{
				if (this.___bin == null || this.___bin != value)
				{
					this.___bin = value;
                    
				}
				
			}
		}
		public string field
		{
			get
			{
				return ___field;
			}
			set
			{
				if (this.___field != value)
				{
					this.___field = value;
                    
				}
				
			}
		}
		public string asas
		{
			get
			{
				return _as;
			}
			set
			{
				if (this._as != value)
				{
					this._as = value;
                    
				}
				
			}
		}
	}
	public class _AnimationOption : ___Option, IAnimationOption
	{
		private AnimationMode ___mode;
		private double ___duration = 200.0;
		private AnimationEasing ___easing;
		private double ___startDelay;
		private bool ___staggering;
		public _AnimationOption()
			: base()
		{
			this.mode = AnimationMode.All;
			// The initializer already holds 200, so this assignment is skipped.
			this.duration = 200.0;
			this.easing = AnimationEasing.Linear;
			this.startDelay = 0.0;
			this.staggering = false;
		}
		public AnimationMode mode
		{
			get
			{
				return ___mode;
			}
			set
			{
				if (this.___mode != value)
				{
					this.___mode = value;
                    
				}
				
			}
		}
		public double duration
		{
			get
			{
				return ___duration;
			}
			set
			{
                // Because NaN never equals anything, the IsNaN test adds no case beyond the !=
                // check; NaN is stored whenever it is assigned.
                if (double.IsNaN(value) || this.___duration != value)
				{
					this.___duration = value;
                    
				}
				
			}
		}
		public AnimationEasing easing
		{
			get
			{
				return ___easing;
			}
			set
			{
				if (this.___easing != value)
				{
					this.___easing = value;                    
				}
				
			}
		}
		public double startDelay
		{
			get
			{
				return ___startDelay;
			}
			set
			{
                if (double.IsNaN(value) || this.___startDelay != value)
				{
					this.___startDelay = value;                    
				}
				
			}
		}
		public bool staggering
		{
			get
			{
				return ___staggering;
			}
			set
			{
				if (this.___staggering != value)
				{
					this.___staggering = value;
                    
				}
				
			}
		}
	}
	/// <summary>
	/// Settings for one axis. The constructor sets every default through its setter and gives each
	/// nested style option a fresh instance, so axes never share style objects.
	/// </summary>
	public class _AxisOption : ___Option, IAxisOption
	{
		private AxisType ___type;
		private List<string> ___plots;
		private string ___title;
		private AxisPosition ___position = AxisPosition.Near;
		private AxisOverlappingLabels ___overlappingLabels;
		private bool ___labels = true;
		private MultiType ___max = new MultiType(null);
		private MultiType ___min = new MultiType(null);
		private string ___format;
		private _ValueScaleOption ___scale;
		private bool ___axisLine;
		private _StyleOption ___style;
		private _TextStyleOption ___textStyle;
		private _TextStyleOption ___hoverStyle;
		private _LabelStyleOption ___labelStyle;
		private _LabelStyleOption ___titleStyle;
		private double ___majorUnit;
		private double ___minorUnit;
        private TickMark ___majorTicks = TickMark.Outside;
		private TickMark ___minorTicks;
        private double ___majorTickSize = 4.0;
        private double ___minorTickSize = 2.0;
		private _LineStyleOption ___majorTickStyle;
		private _LineStyleOption ___minorTickStyle;
		private bool? ___majorGrid;
		private bool ___minorGrid;
		private _LineStyleOption ___majorGridStyle;
		private _LineStyleOption ___minorGridStyle;
		private _LineStyleOption ___lineStyle;
		private double ___origin;
		private bool ___reversed;
		private double ___labelAngle;
		private double ___logBase;
		private double ___height;
		private double ___width;
		public _AxisOption()
			: base()
		{
			this.type = AxisType.X;
			this.plots = new List<string>();
			// The field is already null, and the setter still writes because of its null check;
			// the result is unchanged.
			this.title = null;
			this.position = AxisPosition.Near;
			this.overlappingLabels = AxisOverlappingLabels.Auto;
			this.labels = true;
			// min and max start as MultiType values wrapping NaN. These replace the null-wrapping
			// initializers whenever MultiType's != reports a difference.
			this.min = new MultiType(double.NaN);
			this.max = new MultiType(double.NaN);
			this.format = null;
			this.scale = new _ValueScaleOption();
			this.style = new _StyleOption();
			this.textStyle = new _TextStyleOption();
			this.hoverStyle = new _TextStyleOption();
			this.labelStyle = new _LabelStyleOption();
			this.titleStyle = new _LabelStyleOption();
			// NaN is the default for these numeric settings. Because NaN is unequal to itself,
			// their setters store it on every assignment.
			this.majorUnit = double.NaN;
			this.minorUnit = double.NaN;
			this.majorTicks = TickMark.Outside;
			this.minorTicks = TickMark.None;
			this.majorTickSize = 4.0;
			this.minorTickSize = 2.0;
			this.majorTickStyle = new _LineStyleOption();
			this.minorTickStyle = new _LineStyleOption();
			// majorGrid is three-valued and starts null, unlike minorGrid, which starts false.
			this.majorGrid = null;
			this.minorGrid = false;
			this.majorGridStyle = new _LineStyleOption();
			this.minorGridStyle = new _LineStyleOption();
			this.lineStyle = new _LineStyleOption();
			this.origin = double.NaN;
			this.reversed = false;
			this.labelAngle = double.NaN;
			this.logBase = double.NaN;
			// The backing field starts false, so this write is what turns the axis line on.
			this.axisLine = true;
			this.height = double.NaN;
			this.width = double.NaN;
		}
		public AxisType type
		{
			get
			{
				return this.___type;
			}
			set
			{
				if (this.___type != value)
				{
					this.___type = value;
                    
				}
				
			}
		}
		public List<string> plots
		{
			get
			{
				return this.___plots;
			}
			set
			{
				// The list is compared by reference, so an equal but distinct list still replaces
				// the stored one.
				if (this.___plots == null || this.___plots != value)
				{
					this.___plots = value;
                    
				}
				
			}
		}
		public string title
		{
			get
			{
				return this.___title;
			}
			set
			{
				if (this.___title == null || this.___title != value)
				{
					this.___title = value;
                    
				}
				
			}
		}
		public AxisPosition position
		{
			get
			{
				return this.___position;
			}
			set
			{
				if (this.___position != value)
				{
					this.___position = value;
                    
				}
				
			}
		}
		public AxisOverlappingLabels overlappingLabels
		{
			get
			{
				return this.___overlappingLabels;
			}
			set
			{
				if (this.___overlappingLabels != value)
				{
					this.___overlappingLabels = value;
                    
				}
				
			}
		}
		public bool labels
		{
			get
			{
				return this.___labels;
			}
			set
			{
				if (this.___labels != value)
				{
					this.___labels = value;
                    
				}
				
			}
		}
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType max
		{
			get
			{
				return this.___max;
			}
			set
			{
				if (this.___max != value)
				{
					this.___max = value;
                    
				}
				
			}
		}
		[JsonConverter(typeof(MultiTypeAdaptiveConverter))]
		public MultiType min
		{
			get
			{
				return this.___min;
			}
			set
			{
				if (this.___min != value)
				{
					this.___min = value;
                    
				}
				
			}
		}
		public string format
		{
			get
			{
				return this.___format;
			}
			set
			{
				if (this.___format != value)
				{
					this.___format = value;
                    
				}
				
			}
		}
		public _ValueScaleOption scale
		{
			get
			{
				return this.___scale;
			}
			set
			{
				if (this.___scale == null || this.___scale != value)
				{
					this.___scale = value;
                    
				}
				
			}
		}
		public bool axisLine
		{
			get
			{
				return this.___axisLine;
			}
			set
			{
				if (value != this.___axisLine)
				{
                    this.___axisLine = value;
                    
				}
				
			}
		}
		public _StyleOption style
		{
			get
			{
				return this.___style;
			}
			set
			{
				if (this.___style == null || this.___style != value)
				{
					this.___style = value;
                    
				}
				
			}
		}
		public _TextStyleOption textStyle
		{
			get
			{
				return this.___textStyle;
			}
			set
			{
				if (this.___textStyle == null || this.___textStyle != value)
				{
					this.___textStyle = value;
                    
				}
				
			}
		}
		public _TextStyleOption hoverStyle
		{
			get
			{
				return this.___hoverStyle;
			}
			set
			{
				if (this.___hoverStyle == null || this.___hoverStyle != value)
				{
					this.___hoverStyle = value;
                    
				}
				
			}
		}
		public _LabelStyleOption labelStyle
		{
			get
			{
				return this.___labelStyle;
			}
			set
			{
				if (this.___labelStyle == null || this.___labelStyle != value)
				{
					this.___labelStyle = value;
                    
				}
				
			}
		}
		public _LabelStyleOption titleStyle
		{
			get
			{
				return this.___titleStyle;
			}
			set
			{
				if (this.___titleStyle == null || this.___titleStyle != value)
				{
					this.___titleStyle = value;
                    
				}
				
			}
		}
		public double majorUnit
		{
			get
			{
				return this.___majorUnit;
			}
			set
			{
				if (this.___majorUnit != value)
				{
					this.___majorUnit = value;
                    
				}
				
			}
		}
		public double minorUnit
		{
			get
			{
				return this.___minorUnit;
			}
			set
			{
				if (this.___minorUnit != value)
				{
					this.___minorUnit = value;
                    
				}
				
			}
		}
		public TickMark majorTicks
		{
			get
			{
				return this.___majorTicks;
			}
			set
			{
				if (this.___majorTicks != value)
				{
					this.___majorTicks = value;
                    
				}
				
			}
		}
		public TickMark minorTicks
		{
			get
			{
				return this.___minorTicks;
			}
			set
			{
				if (this.___minorTicks != value)
				{
					this.___minorTicks = value;
                    
				}
				
			}
		}
		public double majorTickSize
		{
			get
			{
				return this.___majorTickSize;
			}
			set
			{
				// The NaN test is on the stored size, so a stored NaN is always overwritten by the
				// next assignment.
				if (double.IsNaN(this.___majorTickSize) || this.___majorTickSize != value)
				{
					this.___majorTickSize = value;
                    
				}
				
			}
		}
		public double minorTickSize
		{
			get
			{
				return this.___minorTickSize;
			}
			set
			{
				if (double.IsNaN(this.___minorTickSize) || this.___minorTickSize != value)
				{
					this.___minorTickSize = value;
                    
				}
				
			}
		}
		public _LineStyleOption majorTickStyle
		{
			get
			{
				return this.___majorTickStyle;
			}
			set
			{
				if (this.___majorTickStyle == null || this.___majorTickStyle != value)
				{
					this.___majorTickStyle = value;
                    
				}
				
			}
		}
		public _LineStyleOption minorTickStyle
		{
			get
			{
				return this.___minorTickStyle;
			}
			set
			{
				if (this.___minorTickStyle == null || this.___minorTickStyle != value)
				{
					this.___minorTickStyle = value;
                    
				}
				
			}
		}
		public bool? majorGrid
		{
			get
			{
				return this.___majorGrid;
			}
			set
			{
				// If nothing is stored, any value is written, null included. Otherwise only a
				// differing value is written. The net effect is a plain assignment that ignores
				// repeats.
				if (this.___majorGrid.HasValue)
				{
					bool? _old = this.___majorGrid;
					bool? _new = value;
                    if (!(_old.GetValueOrDefault() == _new.GetValueOrDefault() && _old.HasValue == _new.HasValue))
					{
						this.___majorGrid = value;
                        
					}
					return;
				}
				this.___majorGrid = value;
				
			}
		}
		public bool minorGrid
		{
			get
			{
				return this.___minorGrid;
			}
			set
			{
				if (this.___minorGrid != value)
				{
					this.___minorGrid = value;
                    
				}
				
			}
		}
		public _LineStyleOption majorGridStyle
		{
			get
			{
				return this.___majorGridStyle;
			}
			set
			{
				if (this.___majorGridStyle == null || this.___majorGridStyle != value)
				{
					this.___majorGridStyle = value;
                    
				}
				
			}
		}
		public _LineStyleOption minorGridStyle
		{
			get
			{
				return this.___minorGridStyle;
			}
			set
			{
				if (this.___minorGridStyle == null || this.___minorGridStyle != value)
				{
					this.___minorGridStyle = value;
                    
				}
				
			}
		}
		public _LineStyleOption lineStyle
		{
			get
			{
				return this.___lineStyle;
			}
			set
			{
				if (this.___lineStyle == null || this.___lineStyle != value)
				{
					this.___lineStyle = value;
                    
				}
				
			}
		}

		public double origin
		{
			get
			{
				return this.___origin;
			}
			set
			{
				if (this.___origin != value)
				{
					this.___origin = value;
                    
				}
				
			}
		}
		public bool reversed
		{
			get
			{
				return this.___reversed;
			}
			set
			{
				if (this.___reversed != value)
				{
					this.___reversed = value;
                    
				}
				
			}
		}
		public double labelAngle
		{
			get
			{
				return this.___labelAngle;
			}
			set
			{
				// Stores the value, then clamps it into -90..90 unless it is NaN: 120 becomes 90,
				// -135 becomes -90, and 45 stays 45. The next comparison runs against the clamped
				// value, so assigning 120 twice writes and clamps again to the same 90.
				if (double.IsNaN(this.___labelAngle) || this.___labelAngle != value)
				{
					this.___labelAngle = value;
					if (!double.IsNaN(this.___labelAngle))
					{
						if (this.___labelAngle < -90.0)
						{
							this.___labelAngle = -90.0;
							return;
						}
						if (this.___labelAngle > 90.0)
						{
							this.___labelAngle = 90.0;
						}
					}
					
				}
				
			}
		}
		public double logBase
		{
			get
			{
				return this.___logBase;
			}
			set
			{
				if (double.IsNaN(this.___logBase) || this.___logBase != value)
				{
					this.___logBase = value;
                    
				}
				
			}
		}
		public double height
		{
			get
			{
				return this.___height;
			}
			set
			{
				if (this.___height != value)
				{
					this.___height = value;
                    
				}
				
			}
		}
		public double width
		{
			get
			{
				return this.___width;
			}
			set
			{
				if (this.___width != value)
				{
					this.___width = value;
                    
				}
				
			}
		}
	}
	
}
