using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.IO;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Defines the scroll bar for a specific axis.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GrapeCity.QuaveRen.Chart.Rendering.AxisScrollConverter))]
	public sealed class AxisScroll : ItemComponent
	{
		/// <summary>
		/// Position, length and step are in axis value units; length and step are stored as
		/// absolute values.
		/// </summary>
		double scrollPosition;
		double scrollStepSize = 1.0;
		double scrollLength;
		bool visible;
		bool enabled;
		Color backColor = Color.FromArgb(172, 168, 153);
		Color buttonColor = Color.FromArgb(236, 233, 216);
		Color outlineColor = Color.Black;
		int width = 10;
		[NonSerialized]
		GrapeCity.QuaveRen.Chart.Rendering.ScrollBar2 scroll;
		[NonSerialized]
		int lastId = -1;

		/// <summary>
		/// Initializes a new instance of <see cref="T:GrapeCity.QuaveRen.Chart.AxisScroll"/>.
		/// </summary>
		public AxisScroll()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="T:GrapeCity.QuaveRen.Chart.AxisScroll"/> with an external xml string.
		/// </summary>
		public AxisScroll(String xml)
			: this(xml, null)
		{
		}

		/// <summary>
		/// The root element of the parsed document is taken as the scroll element. Without a supplied
		/// context, a fresh FromXml context bound to this document is created.
		/// </summary>
		public AxisScroll(String xml, GraphXmlSerializationContext context)
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new StringReader((string)xml));
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true,false));
		}

		/// <summary>
		/// Creates a copy of the axis.
		/// </summary>
		public override object Clone()
		{
			AxisScroll cln = (AxisScroll)base.Clone();
			cln.scroll = null;
			return cln;
		}

		/// <summary>
		/// Gets or sets the starting position of the scrolling part.
		/// </summary>
		/// <remarks>This value is between the minimum and maximum values of the axis.</remarks>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_Position")]
		[DefaultValue(0d)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DoubleConverter))]
		public double ScrollPosition
		{
			get { return scrollPosition; }
			set
			{
				scrollPosition = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the length of the scroll part, how many values are displayed in the chart at once.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_Length")]
		[DefaultValue(0d)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DoubleConverter))]
		public double ScrollLength
		{
			get { return scrollLength; }
			set
			{
				// A negative length is stored as its magnitude, while listeners receive the value
				// as given: setting -5 stores 5 but notifies with -5.
				scrollLength = Math.Abs(value);
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the step of the moving distance.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_StepSize")]
		[DefaultValue(1.0)]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DoubleConverter))]
		public double ScrollStepSize
		{
			get { return scrollStepSize; }
			set
			{
				// Same rule as ScrollLength: a step of -2 is stored as 2.
				scrollStepSize = Math.Abs(value);
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets whether the scroll bar is visible in the chart area.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_Visible")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets whether to display the scroll bar.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_Enabled")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				enabled = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the color of the scroll bar.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_BackColor")]
		[DefaultValue(typeof(Color), "ControlDark")]
		[RefreshProperties(RefreshProperties.All)]
		public Color BackColor
		{
			get { return backColor; }
			set
			{
				backColor = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the color of scroll bar buttons.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_ButtonColor")]
		[DefaultValue(typeof(Color), "Control")]
		[RefreshProperties(RefreshProperties.All)]
		public Color ButtonColor
		{
			get { return buttonColor; }
			set
			{
				buttonColor = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the color of the outline of the scroll bar and the buttons.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_OutlineColor")]
		[DefaultValue(typeof(Color), "WindowFrame")]
		[RefreshProperties(RefreshProperties.All)]
		public Color OutlineColor
		{
			get { return outlineColor; }
			set
			{
				outlineColor = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the width of the scroll bar.
		/// </summary>
		[GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescription("Description_AxisScroll_Width")]
		[DefaultValue(10)]
		[RefreshProperties(RefreshProperties.All)]
		public int Width
		{
			get { return width; }
			set
			{
				// Negative widths are clamped: -3 stores 0, while 12 stores 12.
				width = Math.Max(0, value);
				NotifyOnAnyPropertyChange(value);
			}
		}

		[Browsable(false)]
		new public string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		/// <summary>
		/// Returns the cached scroll bar for render id 0 or for the id that built it, unless a
		/// property change has marked this item dirty; otherwise a new bar is built.
		/// </summary>
		internal GrapeCity.QuaveRen.Chart.Rendering.ScrollBar2 GetSnapshot(int id)
		{
			if (((IGraphItem)this).IsDirty)
			{
				scroll = null;
			}

			if (scroll != null && (id == 0 || id == lastId))
			{
				return scroll;
			}

			scroll = new GrapeCity.QuaveRen.Chart.Rendering.ScrollBar2();

			// The source properties map onto bar properties that differ by name (for example,
			// backColor becomes BorderColor); keep this mapping when adding new settings.
			scroll.BorderColor = backColor;
			scroll.BackColor = buttonColor;
			scroll.Visible = enabled;
			scroll.ArrowColor = outlineColor;
			scroll.ThumbLength = this.scrollLength;
			scroll.Value = this.scrollPosition;
			scroll.Increment = scrollStepSize;
			scroll.IsEnabled = visible;
			scroll.ButtonSize = width;

			// Only a bar that is both enabled and visible reports user scrolling back into
			// ScrollPosition.
			if (enabled && visible)
			{
				scroll.PositionChanged += new GrapeCity.QuaveRen.Chart.Rendering.ScrollBar2.PositionChangedHandler(__OnPositionChanged);
			}

			// The id is recorded and the dirty flag cleared, so the next call with the same id
			// reuses this bar.
			lastId = id;
			((IGraphItem)this).IsDirty = false;
			return scroll;
		}

		/// <summary>
		/// True when every setting equals a freshly constructed instance, meaning the scroll
		/// settings are all at their defaults. Name is not compared.
		/// </summary>
		internal bool HasSameSettings()
		{
			AxisScroll obj = new AxisScroll();

			return backColor == obj.backColor &&
				buttonColor == obj.buttonColor &&
				enabled == obj.enabled &&
				outlineColor == obj.outlineColor &&
				scrollLength == obj.scrollLength &&
				scrollPosition == obj.scrollPosition &&
				scrollStepSize == obj.scrollStepSize &&
				visible == obj.visible &&
				width == obj.width;
		}

		/// <summary>
		/// Handler for user scrolling on the built bar.
		/// </summary>
		private void __OnPositionChanged(object sender, GrapeCity.QuaveRen.Chart.Rendering.ScrollBar2.PositionChangedEventArgs eA)
		{
			// Setting ScrollPosition marks this item dirty through change notification. If it was
			// clean before, the flag is cleared again so the bar that raised the event is reused
			// rather than rebuilt while the user scrolls.
			bool bIsDirty = ((IGraphItem)this).IsDirty;

			this.ScrollPosition = eA.Position;

			if (!bIsDirty)
				((IGraphItem)this).IsDirty = false;
		}
	}
}
