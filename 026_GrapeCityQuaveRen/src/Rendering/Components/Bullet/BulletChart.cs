/*
 * Exposes a bullet chart's settings through IBulletChart by reading keys prefixed "bullet:" from
 * the item's property bag. Initialize reads the type, value, marker shape, tick mark and label
 * switch at once. The other settings are read on first access and stored in nullable or reference
 * fields. ValueColor and the style getters keep a result only when it is reported cacheable and
 * otherwise recompute it on every call. Equality and hashing both combine Name with DataScope.Id.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Dashboard;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.Components.Bullet
{
	internal sealed class BulletChart : ReportItemBase, IBulletChart, ICustomReportItem
	{
		private BulletType _bulletType;
		private double _value;
		private bool _hasValue;
		/// <summary>
		/// Here and in _min, _max and _interval, null means either not read yet or absent from the
		/// bag, so a missing key is looked up again on every access.
		/// </summary>
		private double? _markerValue;
		private MarkerShape _markerShape;
		private Color? _valueColor;
		private Color? _backgroundColor;
		private LineStyle _markerStyle;
		private RangeCollection _ranges;
		private double? _min;
		private double? _max;
		private double? _interval;
		private LineStyle _tickLineStyle;
		private TickMark _tickMark;
		private bool _showLabels;
		private string _labelFormat;
		private TextStyle _labelStyle;

		/// <summary>
		/// Settings absent from the bag get defaults: the zero member of BulletType, Line marker,
		/// Outside ticks and visible labels.
		/// </summary>
		public override void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			base.Initialize(dataContext, properties);
			this._bulletType = default(BulletType);
			object obj2 = properties.GetValue("bullet:Type");
			// Enum.IsDefined accepts a member name or a value of the enum's underlying type; a
			// name must match case exactly to pass here, even though Parse then ignores case, and
			// an unknown name leaves the default.
			if (obj2 != null && Enum.IsDefined(typeof(BulletType), obj2))
			{
				this._bulletType = (BulletType)Enum.Parse(typeof(BulletType), obj2.ToString(), true);
			}
			object obj3 = properties.GetValue("bullet:Value");
			if (obj3 != null)
			{
				this._value = ConvertNumber.ToDouble(obj3);
				// Presence is tracked apart from the number because 0 is a legitimate value; when
				// the key is absent _value is left as it was, which is 0 on a fresh instance.
				this._hasValue = true;
			}
			else
			{
				this._hasValue = false;
			}
			this._markerShape = MarkerShape.Line;
			object obj4 = properties.GetValue("bullet:MarkerShape");
			if (obj4 != null && Enum.IsDefined(typeof(MarkerShape), obj4))
			{
				this._markerShape = (MarkerShape)Enum.Parse(typeof(MarkerShape), obj4.ToString(), true);
			}
			this._tickMark = TickMark.Outside;
			object obj5 = properties.GetValue("bullet:TickMark");
			if (obj5 != null && Enum.IsDefined(typeof(TickMark), obj5))
			{
				this._tickMark = (TickMark)Enum.Parse(typeof(TickMark), obj5.ToString(), true);
			}
			this._showLabels = true;
			object obj6 = properties.GetValue("bullet:ShowLabels");
			if (obj6 != null)
			{
				// Convert.ToBoolean takes "true"/"false" strings in any case and nonzero numbers
				// as true; other strings throw FormatException.
				this._showLabels = Convert.ToBoolean(obj6);
			}
		}

		BulletType IBulletChart.BulletType
		{
			get
			{
				return this._bulletType;
			}
		}

		double IBulletChart.Value
		{
			get
			{
				return this._value;
			}
		}

		bool IBulletChart.HasValue
		{
			get
			{
				return this._hasValue;
			}
		}

		double? IBulletChart.MarkerValue
		{
			get
			{
				if (this._markerValue == null)
				{
					// Reads through base.PropertyBag, not the properties argument passed to
					// Initialize.
					object valueOrNull = base.PropertyBag.GetValue("bullet:MarkerValue");
					if (valueOrNull != null)
					{
						this._markerValue = new double?(ConvertNumber.ToDouble(valueOrNull));
					}
				}
				return this._markerValue;
			}
		}

		MarkerShape IBulletChart.MarkerShape
		{
			get
			{
				return this._markerShape;
			}
		}

		Color IBulletChart.ValueColor
		{
			get
			{
				if (this._valueColor == null)
				{
					Color color;
					object valueOrNull = base.PropertyBag.GetValue("bullet:Value.LineColor");
					// An absent key returns Black without storing it, so the bag is queried again
					// on the next call.
					if (valueOrNull == null)
					{
						color = Color.Black;
					}
					else
					{
						color = ColorExtension.ToColor(Convert.ToString(valueOrNull), Color.Black);
						// The parsed color is stored only when the key is reported cacheable;
						// otherwise each call re-reads and re-parses it.
						if (PropertyExpressionHelper.IsValueCacheable(base.PropertyBag, "bullet:Value.LineColor"))
						{
							this._valueColor = new Color?(color);
						}
					}
					return color;
				}
				return this._valueColor.Value;
			}
		}

		LineStyle IBulletChart.MarkerStyle
		{
			get
			{
				if (this._markerStyle == null)
				{
					// Black at 3pt is the default passed to LineStyle.Parse; the result is stored
					// only if it reports IsCacheable.
					LineStyle defaultLineStyle = new LineStyle(Color.Black, "3pt");
					LineStyle other = LineStyle.Parse(base.PropertyBag, "bullet:MarkerValue", defaultLineStyle);
					if (other.IsCacheable)
					{
						this._markerStyle = other;
					}
					return other;
				}
				return this._markerStyle;
			}
		}

		RangeCollection IBulletChart.Ranges
		{
			get
			{
				if (this._ranges == null)
				{
					// Stored after the first parse without a cacheability check, including when
					// the result is empty.
					this._ranges = RangeCollection.Parse(base.PropertyBag, "bullet:Ranges");
				}
				return this._ranges;
			}
		}

		double? IBulletChart.Min
		{
			get
			{
				if (this._min == null)
				{
					object obj2 = base.PropertyBag.GetValue("bullet:Min");
					if (obj2 != null)
					{
						this._min = new double?(ConvertNumber.ToDouble(obj2));
					}
				}
				return this._min;
			}
		}

		double? IBulletChart.Max
		{
			get
			{
				if (this._max == null)
				{
					object obj2 = base.PropertyBag.GetValue("bullet:Max");
					if (obj2 != null)
					{
						this._max = new double?(ConvertNumber.ToDouble(obj2));
					}
				}
				return this._max;
			}
		}

		double? IBulletChart.Interval
		{
			get
			{
				if (this._interval == null)
				{
					object obj2 = base.PropertyBag.GetValue("bullet:Interval");
					if (obj2 != null)
					{
						this._interval = new double?(ConvertNumber.ToDouble(obj2));
						// Zero and negatives are rejected, e.g. 0 or -5 throws, while 2.5 is
						// accepted.
						if (this._interval.Value <= 0.0)
						{
							throw new ArgumentOutOfRangeException("bullet:Interval", "Interval should be a positive number.");
						}
					}
				}
				return this._interval;
			}
		}

		LineStyle IBulletChart.TickLineStyle
		{
			get
			{
				if (this._tickLineStyle == null)
				{
					LineStyle defaultLineStyle = new LineStyle(Color.LightGray, "1pt");
					LineStyle other = LineStyle.Parse(base.PropertyBag, "bullet:Ticks", defaultLineStyle);
					if (other.IsCacheable)
					{
						this._tickLineStyle = other;
					}
					return other;
				}
				return this._tickLineStyle;
			}
		}

		TickMark IBulletChart.TickMark
		{
			get
			{
				return this._tickMark;
			}
		}

		bool IBulletChart.ShowLabels
		{
			get
			{
				return this._showLabels;
			}
		}

		string IBulletChart.LabelFormat
		{
			get
			{
				if (this._labelFormat == null)
				{
					// The default is set before the lookup, so an absent key still fills the
					// cache; "F0" renders 12.6 as "13".
					this._labelFormat = "F0";
					object valueOrNull = base.PropertyBag.GetValue("bullet:LabelFormat");
					if (valueOrNull != null)
					{
						this._labelFormat = Convert.ToString(valueOrNull);
					}
				}
				return this._labelFormat;
			}
		}

		TextStyle IBulletChart.LabelStyle
		{
			get
			{
				if (this._labelStyle == null)
				{
					// Arial 10pt is the default passed to TextStyle.Parse; the result is stored
					// only if IsCacheable.
					TextStyle defaultTextStyle = new TextStyle("Arial", "10pt");
					TextStyle other = TextStyle.Parse(base.PropertyBag, "bullet:Labels", defaultTextStyle);
					if (other.IsCacheable)
					{
						this._labelStyle = other;
					}
					return other;
				}
				return this._labelStyle;
			}
		}

		GrapeCity.QuaveRen.Extensibility.Rendering.CustomData ICustomReportItem.CustomData
		{
			get
			{
				return null;
			}
		}

		string ICustomReportItem.DataElementValue
		{
			get
			{
				// When HasValue is false this yields the unset field value, "0" on a fresh
				// instance; the number is formatted with the current culture.
				return Convert.ToString(((IBulletChart)this).Value);
			}
		}

		public override int GetHashCode()
		{
			// Hashes the same two parts Equals compares, e.g. Name "Bullet1" and scope Id 3 hash
			// the string "Bullet1.3", so equal charts share a hash code.
			return (Name + "." + base.DataScope.Id).GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Two charts are equal only when both Name and DataScope.Id match.
			if (obj is BulletChart chart && (chart.Name == this.Name))
			{
				return (chart.DataScope.Id == base.DataScope.Id);
			}
			return false;
		}

		public override bool KeepTogether
		{
			get
			{
				return false;
			}
		}

		Color IBulletChart.BackgroundColor
		{
			get
			{
				if (this._backgroundColor == null)
				{
					// LightGray is returned when the key is absent and is the default passed to
					// ToColor.
					object obj2 = base.PropertyBag.GetValue("bullet:BackgroundColor");
					if (obj2 == null)
					{
						return Color.LightGray;
					}
					return ColorExtension.ToColor(Convert.ToString(obj2), Color.LightGray);
				}
				return this._backgroundColor.Value;
			}
		}
	}
}
