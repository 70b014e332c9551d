/*
 * Describes a chart marker's size, shape style, fill backdrop, outline line, label and label
 * distance, validates each value as it is assigned, and turns them into a cached LegendMarker
 * render element. The Size, Style and LabelDistanceFactor setters set IsDirty only when the value
 * actually changes. DrawCore rebuilds its cached element when that flag is set, when nothing is
 * cached yet, or when a nonzero version differs from the cached one. The nested converter lets
 * designers and property grids exchange a Marker with its style name through StyleManager and
 * produce an InstanceDescriptor for code serialization. Equals compares every property plus the
 * anti-alias settings, and GetHashCode combines the same properties.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Rendering;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Chart.Styling;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Chart
{
	[Serializable]
	[TypeConverter(typeof(MarkerTypeConverter))]
	[Editor("GrapeCity.QuaveRen.Chart.Win.Editors.StyleEditor, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))]
	public sealed class Marker : MouseEnabledItem
	{
		/// <summary>
		/// Converts strings in both directions through StyleManager, so a property grid shows a
		/// marker by the name of its style.
		/// </summary>
		[Browsable(false)]
		internal sealed class MarkerTypeConverter : TxExpandableObjectConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					// The string is looked up as a style name registered for the Marker type.
					return StyleManager.GetValue(typeof(Marker), (string)value);
				}
				return base.ConvertFrom(context, culture, value);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException(StringTable.GetString(35625));
				}
				if (destinationType == typeof(string) && value != null)
				{
					return StyleManager.GetName(value, null);
				}
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					InstanceDescriptor instanceDescriptor = ConverterHelper.knb(value, typeof(Marker));
					if (instanceDescriptor != null)
					{
						return instanceDescriptor;
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		private const float MIN_SIZE_VALUE = 0f;

		private const float MAX_SIZE_VALUE = 500f;

		private const float MIN_FACTOR_VALUE = 0f;

		private const float MAX_FACTOR_VALUE = 100f;

		private int size;

		private MarkerStyle style;

		private Backdrop backdrop;

		private GrapeCity.QuaveRen.Chart.Graphics.Line line;

		private LabelInfo label;

		/// <summary>
		/// Cached render element and the version it was built for. They are not serialized, so a
		/// deserialized marker has no cached element and rebuilds it on its first draw.
		/// </summary>
		[NonSerialized]
		private LegendMarker fastItem;

		[NonSerialized]
		private int fastItemVersion;

		public override object Clone()
		{
			// The sub-objects are cloned and assigned through the setters, so each copy is
			// attached to the new marker rather than to this one. The render cache is cleared so
			// the clone builds its own element instead of sharing this one's.
			Marker obj = (Marker)base.Clone();
			obj.Backdrop = (Backdrop)backdrop.Clone();
			obj.Line = (GrapeCity.QuaveRen.Chart.Graphics.Line)line.Clone();
			obj.Label = (LabelInfo)label.Clone();
			obj.fastItem = null;
			obj.fastItemVersion = 0;
			return obj;
		}

		public Marker()
			: this(10, MarkerStyle.Triangle, new Backdrop(), new GrapeCity.QuaveRen.Chart.Graphics.Line(), new LabelInfo())
		{
		}

		/// <summary>
		/// Uses size 5 rather than the size 10 given by the parameterless constructor.
		/// </summary>
		public Marker(AntiAliasMode antiAliasMode)
			: this(5, MarkerStyle.Triangle, new Backdrop(), new GrapeCity.QuaveRen.Chart.Graphics.Line(), new LabelInfo(), antiAliasMode)
		{
		}

		/// <summary>
		/// Starts at 1 for every constructor; only the overload that takes a float
		/// labelDistanceFactor changes it.
		/// </summary>
		private float labelDistanceFactor = 1f;

		public Marker(int size, MarkerStyle style, Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, LabelInfo label)
		{
			// Assigns through the property setters, so an out-of-range size or an undefined style
			// throws here, just as it would on a later assignment.
			Size = size;
			Style = style;
			Backdrop = backdrop;
			Line = line;
			Label = label;
		}

		public Marker(int size, MarkerStyle style, Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, LabelInfo label, float labelDistanceFactor)
		{
			Size = size;
			Style = style;
			Backdrop = backdrop;
			Line = line;
			Label = label;
			LabelDistanceFactor = labelDistanceFactor;
		}

		public Marker(int size, MarkerStyle style, Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line, LabelInfo label, AntiAliasMode antiAliasMode)
			: base(antiAliasMode)
		{
			Size = size;
			Style = style;
			Backdrop = backdrop;
			Line = line;
			Label = label;
		}

		public Marker(string xml)
			: this(xml, null)
		{
		}

		public Marker(string xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, XmlDocument does not fetch external DTDs or entities that the
			// string refers to.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(new StringReader(xml));
			// Only the root element is read; without a supplied context a new from-XML context
			// over this document is created.
			FromXml(xmlDocument.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDocument, true, false));
		}

		[LocalizedDescription("Description_Marker_Size")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(10)]
		public int Size
		{
			get
			{
				return size;
			}
			set
			{
				// Both ends are inclusive: 0 and 500 are accepted, while -1 or 501 throws
				// ArgumentException.
				if (value < 0 || value > 500)
				{
					throw new ArgumentException(string.Format(Globalization.strings.LocalizedText331, value, StringTable.GetString(35590), 0f, 500f), StringTable.GetString(35590));
				}
				// Skipping an unchanged value keeps DrawCore from rebuilding its cached element
				// for no reason.
				if (size != value)
				{
					size = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[LocalizedDescription("Description_Marker_Style")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(MarkerStyle.Triangle)]
		public MarkerStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				// Enum.IsDefined rejects integers cast to MarkerStyle that match none of its
				// declared members.
				if (!Enum.IsDefined(typeof(MarkerStyle), value))
				{
					throw new InvalidEnumArgumentException(StringTable.GetString(35593), (int)value, typeof(MarkerStyle));
				}
				if (style != value)
				{
					style = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		[LocalizedDescription("Description_Marker_Backdrop")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Backdrop), "(Default)")]
		public Backdrop Backdrop
		{
			get
			{
				return backdrop;
			}
			set
			{
				// Unlike the scalar setters, this does not set IsDirty; it stores the object and
				// then attaches this marker as its parent. A null value throws
				// NullReferenceException at AttachParent after the field has already been
				// assigned.
				backdrop = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		[LocalizedDescription("Description_Marker_Line")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Line), "(Default)")]
		public GrapeCity.QuaveRen.Chart.Graphics.Line Line
		{
			get
			{
				return line;
			}
			set
			{
				line = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		[LocalizedDescription("Description_Marker_Label")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(LabelInfo), "(Default)")]
		public LabelInfo Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
				((IGraphItem)value).AttachParent(this);
			}
		}

		[LocalizedDescription("Description_Marker_LabelDistanceFactor")]
		[DefaultValue(1f)]
		[RefreshProperties(RefreshProperties.All)]
		public float LabelDistanceFactor
		{
			get
			{
				return labelDistanceFactor;
			}
			set
			{
				// Accepts 0 through 100 inclusive; DrawCore hands the value to the legend marker
				// as its Thickness.
				if (value < 0f || value > 100f)
				{
					throw new ArgumentOutOfRangeException(StringTable.GetString(35605), string.Format(Globalization.strings.LocalizedText331, value, StringTable.GetString(35605), 0f, 100f));
				}
				if (labelDistanceFactor != value)
				{
					labelDistanceFactor = value;
					((IGraphItem)this).IsDirty = true;
				}
			}
		}

		internal override ElementBase DrawCore(int version)
		{
			// Example: an element cached at version 3 is reused for version 0 or 3 and rebuilt for
			// version 4. Version 0 never forces a rebuild on its own.
			if (((IGraphItem)this).IsDirty || fastItem == null || (version != 0 && version != fastItemVersion))
			{
				fastItem = new LegendMarker();
				fastItem.Size = size;
				// The cast relies on MarkerStyle and LegendMarker.MarkerType sharing the same
				// numeric values.
				fastItem.Kind = (LegendMarker.MarkerType)style;
				fastItem.Backdrop = (BackdropElement)(object)backdrop.__nbc07fdc0d074166add6118ab(version);
				fastItem.Outline = line;
				fastItem.Decoration = (AlignedTextElement)(object)label.Draw(version);
				fastItem.Thickness = LabelDistanceFactor;
				fastItem.ShowMarker = true;
				// The marker registers itself as mouse handler only when mouse handling is needed;
				// otherwise the fresh element has no handler.
				if (((IMouseEnabled)this).NeedMouseHandling())
				{
					fastItem.MouseHandler = this;
				}
				((IGraphItem)this).IsDirty = false;
				// Recording the version together with clearing IsDirty is what lets later calls
				// reuse fastItem.
				fastItemVersion = version;
			}
			// Applied on every call, cached or not, so anti-alias changes reach the element
			// without a rebuild.
			ApplyAntiAliasMode(fastItem);
			return fastItem;
		}

		public override bool Equals(object obj)
		{
			// A Marker is compared on its anti-alias settings and every property; any other object
			// falls back to base equality.
			Marker marker = obj as Marker;
			if (marker != null)
			{
				if (AASettingsEqual(marker) && Size.Equals(marker.Size) && LabelDistanceFactor.Equals(marker.LabelDistanceFactor) && Style.Equals(marker.Style) && Backdrop.Equals(marker.Backdrop) && Line.Equals(marker.Line))
				{
					return Label.Equals(marker.Label);
				}
				return false;
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// Anti-alias settings are left out of the hash. This stays consistent with Equals,
			// because markers that Equals calls equal share every hashed property.
			return Size.GetHashCode() ^ Style.GetHashCode() ^ Backdrop.GetHashCode() ^ Line.GetHashCode() ^ Label.GetHashCode() ^ LabelDistanceFactor.GetHashCode();
		}
	}
}
