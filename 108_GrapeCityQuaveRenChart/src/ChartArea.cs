using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using LocalizedCategoryAttribute = GrapeCity.QuaveRen.Chart.Rendering.LocalizedCategoryAttribute;
using LocalizedDescriptionAttribute = GrapeCity.QuaveRen.Chart.Rendering.LocalizedDescriptionAttribute;
using SSDBrowsable = System.ComponentModel.BrowsableAttribute;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents main chart component. Contains 3 walls, plot area and 5 axes.
	/// </summary>
	[Serializable, TypeConverter(typeof(GrapeCity.QuaveRen.Chart.Rendering.ChartAreaReferenceConverter)), DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=18.0.4.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public sealed class ChartArea : DrawCustomizableComponent, IDisposable
	{
		private readonly static PropertyInfo[] AllProperties;

		static ChartArea()
		{
			// Collected once per type; properties marked GraphXmlNonSerializable, such as Xml and
			// ViewPoint, are left out of XML output.
			AllProperties = (from p in typeof(ChartArea).GetProperties(BindingFlags.Instance | BindingFlags.Public) where System.Attribute.GetCustomAttribute(p, typeof(GraphXmlNonSerializableAttribute)) == null select p).ToArray();
		}

		/// <summary>
		/// Specifies which properties to serialize with Xml.
		/// </summary>
		internal override PropertyInfo[] __n7251274eafa01bbf49e54d46(GraphXmlSerializationContext context)
		{
			return AllProperties;
		}

		/// <summary>
		/// Gets or sets this component's properties, appearance and behavior as an Xml.
		/// </summary>
		/// <remarks>
		/// When this property is set, the current settings are completely discarded. 
		/// A removed or unset value is replaced with a default.
		/// </remarks>
		/// <example>
		/// This example shows how to reset this component's settings.
		/// <code>
		///【F#】
		/// // myComponent is a DrawCustomizableComponent instance - perhaps a chart, scale or Plot3d object.
		/// // A blank Xmlstring with just <code>&amp;lt;Type="MyComponentClass"&amp;gt;</code> is sufficient to reset all properties.
		/// myComponent.Xml = &amp;quot;&amp;lt;Type=\&amp;quot;MyComponentClass\&amp;quot; /&amp;gt;&amp;quot;;
		///【VB.NET】
		/// ' myComponent is a DrawCustomizableComponent instance - perhaps a chart, scale or Plot3d object.
		/// ' A blank Xmlstring with just <code>&amp;lt;Type="MyComponentClass"&amp;gt;</code> is sufficient to reset all properties.
		/// myComponent.Xml = &amp;quot;&amp;lt;Type=\&amp;quot;MyComponentClass\&amp;quot; /&amp;gt;&amp;quot;
		///【C#】
		/// // myComponent is a DrawCustomizableComponent instance - perhaps a chart, scale or Plot3d object.
		/// // A blank Xmlstring with just <code>&amp;lt;Type="MyComponentClass"&amp;gt;</code> is sufficient to reset all properties.
		/// myComponent.Xml = &amp;quot;&amp;lt;Type=\&amp;quot;MyComponentClass\&amp;quot; /&amp;gt;&amp;quot;;
		/// </code>
		/// </example>
		[SSDBrowsable(false)] 
		[EditorBrowsable(EditorBrowsableState.Never)] 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[GraphXmlNonSerializable]
		public string Xml
		{
			get
			{
				XmlDocument doc = new XmlDocument();
				// The root element is named with the full type name, for example
				// GrapeCity.QuaveRen.Chart.ChartArea.
				XmlNode node = base.ToXml(GetType().Namespace + "." + GetType().Name, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false), "Extensions", "xmlns:xsd");
				doc.AppendChild(node);
				return doc.InnerXml;
			}
			set
			{
				XmlDocument doc = new XmlDocument();
				// Parses the whole string first, so malformed XML throws before any setting is
				// changed. The root element of the document is read.
				doc.Load(new StringReader(value));
				FromXml(doc.DocumentElement, new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
			}
		}

		/// <summary>
		/// Initializes a new instance of the ChartArea class without initializing axes.
		/// </summary>
		public ChartArea() : this(false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ChartArea class with parameters specified.
		/// </summary>
		/// <param name="initializeAxes">
		/// A value equal to true if need to initialize (with default parameters) 5 axes that 
		/// are necessary to draw axes labels, ticks, and etc.; false otherwise.
		/// </param>
		public ChartArea(bool initializeAxes)
		{
			WallXZ = new PlaneItem();
			WallXY = new PlaneItem();
			WallYZ = new PlaneItem();
			SeriesLine = new Line(System.Drawing.Color.Black, 1, LineStyle.None);
			ViewPoint = new Point3d(0.0f, 0.0f, 500.0f);

			axes = new AxesCollection();
			((IGraphItem)axes).AttachParent(this);

			wallRanges = new WallRangesCollection();
			((IGraphItem)wallRanges).AttachParent(this);

			Backdrop = new BackdropItem();
			Border = new Border();
			ZDepthRatio = 1;
			Light = new Light();
			Padding = new Padding(12);

			// Axes are added in the order category X, first X, first Y (the only plain Axis left
			// visible), second Y, then Z. BuildRenderState reads them by this position.
			if (initializeAxes)
			{
				Axis _Axx = new Axis();
				_Axx.Visible = false;
				Axis _Axx2 = new Axis();
				_Axx2.Visible = false;
				Axis _Axx3 = new Axis();
				_Axx3.Visible = false;
				Axis _Axx4 = new Axis();
				_Axx4.AxisType = AxisType.Categorical;
				axes.AddRange(new AxisBase[] { _Axx4, _Axx, new Axis(), _Axx2, _Axx3 });
			}
		}

		/// <summary>
		/// Initializes a new instance of the ChartArea class with parameters specified.
		/// </summary>
		/// <param name="xml">
		/// A string that specifies initial chart area settings in xml.
		/// </param>
		public ChartArea(string xml)
			: this(xml, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ChartArea class with parameters specified.
		/// </summary>
		/// <param name="xml">
		/// A string that specifies initial chart area settings in xml.
		/// </param>
		/// <param name="context">
		/// A GraphXmlSerializationContext instance used when deserializing from the xml.
		/// </param>
		public ChartArea(string xml, GraphXmlSerializationContext context)
			: this(false)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(new StringReader(xml));
			// A caller-supplied context is used as given; otherwise a fresh FromXml context is
			// built over this document.
			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}


		private BackdropItem backdrop;
		/// <summary>
		/// Gets or sets the parameters of plot area's backdrop.
		/// </summary>
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_Backdrop")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(BackdropItem), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BackdropItem Backdrop
		{
			get
			{
				return this.backdrop;
			}
			set
			{
				BackdropItem item = value;
				// Null is replaced with a fresh default, so this property never holds null.
				// Setting the same instance again raises no change notification.
				if (item == null)
				{
					item = new BackdropItem();
				}
				if ((object)backdrop != (object)item)
				{
					backdrop = item;
					NotifyOnAnyPropertyChange(item);
				}
			}
		}

		private Border border;
		/// <summary>
		/// Gets or sets the parameters of chart area border.
		/// </summary>
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_Border")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Border), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Border Border
		{
			get
			{
				return border;
			}
			set
			{
				Border item = value;
				if (item == null)
				{
					item = new Border();
				}
				if ((object)border != (object)item)
				{
					border = item;
					NotifyOnAnyPropertyChange(item);
				}
			}
		}
		private Padding _padding;
		/// <summary>
		/// Gets or sets padding settings.
		/// </summary>
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_Padding")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Padding), "12, 12, 12, 12")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Padding Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				var pd = value;
				// Only an actual change of value raises a notification.
				if (_padding != pd)
				{
					_padding = pd;
					NotifyOnAnyPropertyChange(pd);
				}
			}
		}


		private const float MIN_ZDEPTH_VALUE = 0;
		private const float MAX_ZDEPTH_VALUE = 1;
		private float zDepthRatio;
		/// <summary>
		/// Gets or sets relative depth of z-axis.
		/// </summary>
		/// <remarks>
		/// Value must lay in [0; 1], where max corresponds to equal lenght of axes, min = zero depth.
		/// </remarks>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[LocalizedDescription("Description_ChartArea_ZDepthRatio")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(1f)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float ZDepthRatio
		{
			get
			{
				return zDepthRatio;
			}
			set
				/* Acceptable: 0F - 1F */
			{
				// Both bounds are inclusive, so 0 and 1 are accepted. The range check runs before
				// the equality check, so an out-of-range value throws even if nothing would have
				// changed.
				if (value < MIN_ZDEPTH_VALUE || value > MAX_ZDEPTH_VALUE)
				{
					throw new ArgumentException(
						string.Format(GrapeCity.QuaveRen.Chart.Globalization.strings.LocalizedString331,
						value, "zDepthRatio", MIN_ZDEPTH_VALUE, MAX_ZDEPTH_VALUE), "zDepthRatio");
				}
				if (zDepthRatio != value)
				{
					zDepthRatio = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		private PlaneItem wallXZ;
		/// <summary>
		/// Gets or sets appearance for wallXZ.
		/// </summary>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[LocalizedDescription("Description_ChartArea_WallXZ")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(PlaneItem), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PlaneItem WallXZ
		{
			get
			{
				return wallXZ;
			}
			set
			{
				// Null throws here, unlike Backdrop and Border. Any assignment notifies, even when
				// the same instance is set again.
				if (value == null)
				{
					throw new ArgumentNullException("WallXZ");
				}
				wallXZ = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		private PlaneItem wallXY;
		/// <summary>
		/// Gets or sets appearance for wallXY.
		/// </summary>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[LocalizedDescription("Description_ChartArea_WallXY")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(PlaneItem), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PlaneItem WallXY
		{
			get
			{
				return wallXY;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("WallXY");
				}
				wallXY = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		private PlaneItem wallYZ;
		/// <summary>
		/// Gets or sets appearance for wallYZ.
		/// </summary>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[LocalizedDescription("Description_ChartArea_WallYZ")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(PlaneItem), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PlaneItem WallYZ
		{
			get
			{
				return wallYZ;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("WallYZ");
				}
				wallYZ = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		private Projection projection;
		/// <summary>
		/// Specifies the appearance of ChartBox.
		/// </summary>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[LocalizedDescription("Description_ChartArea_Projection")]
		[DefaultValue(typeof(Projection), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Projection Projection
		{
			get
			{
				return projection;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Projection");
				}
				projection = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		private Light light;
		/// <summary>
		/// Specifies the lighting of ChartBox.
		/// </summary>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[LocalizedDescription("Description_ChartArea_Light")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Light), "(Default)")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Light Light
		{
			get
			{
				return light;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Light");
				}
				light = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		private Point3d viewPoint;
		/// <summary>
		/// Gets or sets the point of view in three-dimensional space.
		/// </summary>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Point3d), "0; 0; 500")]
		[SSDBrowsable(false)]
		[Obsolete("Please use Projection.HorizontalRotation and Projection.VerticalRotation instead")]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Point3d ViewPoint
		{
			get
			{
				return viewPoint;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ViewPoint");
				}
				// Unhooks the previous point so changes to it stop updating this area's
				// projection.
				if (viewPoint != null)
				{
					viewPoint.Change -= viewPoint_Change;
				}
				viewPoint = value;
				viewPoint.Change += viewPoint_Change;
				updateProjection();
				NotifyOnAnyPropertyChange(value);
			}
		}

		private AxesCollection axes;
		/// <summary>
		/// Gets axes collection.
		/// </summary>
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_Axes")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AxesCollection Axes
		{
			get
			{
				return axes;
			}
		}

		private WallRangesCollection wallRanges;
		/// <summary>
		/// Gets wall ranges collection.
		/// </summary>
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_WallRanges")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WallRangesCollection WallRanges
		{
			get
			{
				return wallRanges;
			}
		}

		private bool swapAxes;
		/// <summary>
		/// Gets or sets whether axes must be swapped.
		/// </summary>
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_SwapAxesDirection")]
		[DefaultValue(typeof(bool), "False")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SwapAxesDirection
		{
			get
			{
				return swapAxes;
			}
			set
			{
				if (swapAxes != value)
				{
					swapAxes = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		private Line seriesLine;
		/// <summary>
		/// Gets or sets appearance for series.
		/// </summary>
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_SeriesLine")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Line), "Black;1;None")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(GrapeCity.QuaveRen.Chart.Graphics.Line.SeriesLineConverter))]
		public Line SeriesLine
		{
			get
			{
				return seriesLine;
			}
			set
			{
				Line l = value;
				// The default line falls back to Black with LineStyle.None.
				if (l == null)
				{
					// This line style is defined by default
					l = new Line(System.Drawing.Color.Black, LineStyle.None);
				}
				if ((object)seriesLine != (object)l)
				{
					seriesLine = l;
					NotifyOnAnyPropertyChange(l);
				}
			}
		}

		private void updateProjection()
		{
			float iPosX, iPosY, iPosZ;

			iPosX = viewPoint.X;
			iPosY = viewPoint.Y;
			iPosZ = viewPoint.Z;

			// Converts the view point into angles in degrees. For (0, 0, 500) both angles are 0;
			// for (500, 0, 500) the horizontal angle is 45.
			float horzRot = (float)(Math.Atan2(iPosX, iPosZ) / Math.PI * 180.0f);
			float vertRot = (float)(Math.Atan2(iPosY, Math.Sqrt(iPosX * iPosX + iPosZ * iPosZ)) / Math.PI * 180.0f);

			// The constructor sets ViewPoint before Projection is ever assigned, so the first call
			// comes through here and creates the Projection.
			if (this.Projection == null)
			{
				this.Projection = new Projection();
			}
			float newHorizontalRotation = this.Projection.ClampHorizontal(horzRot);
			// The vertical angle is also limited with ClampHorizontal, so the horizontal range
			// applies to both angles.
			float newVerticalRotation = this.Projection.ClampHorizontal(vertRot);

			this.Projection.HorizontalRotation = newHorizontalRotation;
			this.Projection.VerticalRotation = newVerticalRotation;
		}

		private void viewPoint_Change(object sender, EventArgs e)
		{
			updateProjection();
		}

		/// <summary>
		/// Creates a deep copy of the current ChartArea object.
		/// </summary>
		/// <returns>A deep copy of this ChartArea.</returns>
		public override Object Clone()
		{
			// The child items are replaced with clones, so the copy shares no settings objects
			// with this instance. The view point is not cloned here.
			ChartArea chartArea = (ChartArea)base.Clone();
			chartArea.Backdrop = (BackdropItem)backdrop.Clone();
			chartArea.Border = (Border)border.Clone();
			chartArea.WallXY = (PlaneItem)wallXY.Clone();
			chartArea.WallXZ = (PlaneItem)wallXZ.Clone();
			chartArea.WallYZ = (PlaneItem)wallYZ.Clone();

			chartArea.Projection = (Projection)projection.Clone();
			chartArea.Light = (Light)light.Clone();
			chartArea.SeriesLine = (Line)seriesLine.Clone();

			// Collections are assigned to the fields directly, so they must be re-parented to the
			// copy by hand.
			chartArea.axes = (AxesCollection)axes.Clone();
			((IGraphItem)chartArea.axes).AttachParent(chartArea);

			chartArea.wallRanges = (WallRangesCollection)wallRanges.Clone();
			((IGraphItem)chartArea.wallRanges).AttachParent(chartArea);

			// Clears the copied cache, so the first BuildRenderState on the clone always builds a
			// new layout.
			chartArea.cachedLayout = null;
			chartArea.cachedLayoutId = 0;

			return chartArea;
		}

		[NonSerialized]
		private Rendering.PlotAreaLayout cachedLayout;
		[NonSerialized]
		private int cachedLayoutId;

		internal override Rendering.ElementBase BuildRenderState(int layoutId)
		{
			// The layout is rebuilt when this area or a child is marked dirty, when nothing is
			// cached yet, or when a nonzero layoutId differs from the one used for the cache. A
			// layoutId of 0 never forces a rebuild on its own, so repeated calls with 0 reuse the
			// last layout.
			if (((IGraphItem)this).IsDirty || cachedLayout == null || (layoutId != 0 && layoutId != cachedLayoutId))
			{
				cachedLayout = new Rendering.PlotAreaLayout(new Rendering.ChartUtilities.CultureFormatter(ebf as SharpGraphPropertyHolder));

				cachedLayout.Border = Backdrop.__nbc07fdc0d074166add6118ab(layoutId);
				cachedLayout.Frame = Border.GetCachedItem(layoutId);
				cachedLayout.PlotPadding = Padding;
				// The first five axes are read by position: 0 category X, 1 first X, 2 first Y, 3
				// second Y, 4 Z. This needs at least five axes, so an area built with
				// initializeAxes false must have axes added before rendering or the indexer will
				// fail.
				cachedLayout.XCategoryAxis = Axes[0].__nbc07fdc0d074166add6118ab(layoutId);
				cachedLayout.FirstXAxis = Axes[1].__nbc07fdc0d074166add6118ab(layoutId);
				cachedLayout.FirstYAxis = Axes[2].__nbc07fdc0d074166add6118ab(layoutId);
				cachedLayout.SecondYAxis = Axes[3].__nbc07fdc0d074166add6118ab(layoutId);
				cachedLayout.ZAxis = Axes[4].__nbc07fdc0d074166add6118ab(layoutId);
				// Axes beyond the fifth are not stored in the layout, but the call is still made
				// for each of them with the same layoutId.
				for (int i = 5; i < Axes.Count; i++)
				{
					var unused2 = Axes[i].__nbc07fdc0d074166add6118ab(layoutId);
				}
				// Each wall is bound to the two axes that span it, so the axes must be built
				// before the walls.
				cachedLayout.XYBinding = WallXY.GetOrCreateShape(cachedLayout.XCategoryAxis, cachedLayout.FirstYAxis, layoutId);
				cachedLayout.ZXBinding = WallXZ.GetOrCreateShape(cachedLayout.ZAxis, cachedLayout.XCategoryAxis, layoutId);
				cachedLayout.YZBinding = WallYZ.GetOrCreateShape(cachedLayout.FirstYAxis, cachedLayout.ZAxis, layoutId);
				cachedLayout.OuterFrame = SeriesLine;
				cachedLayout.Style = WallRanges.GetWallPointsAt(layoutId);

				cachedLayout.Projection = Projection.ProjectionType;
				cachedLayout.BarWidthRatio = ZDepthRatio;

				// Each projection type sets its own fields; fields tied to the other types keep
				// the values given to them when this layout object was created.
				if (cachedLayout.Projection == ProjectionType.Identical)
				{
					cachedLayout.ViewScaleX = 0;
					cachedLayout.ViewScaleY = 0;
				}

				if (cachedLayout.Projection == ProjectionType.Orthogonal)
				{
					var projectionDX = Projection.ProjectionDX;
					var projectionDY = Projection.ProjectionDY;
					double verticalRotation = Projection.ClampVertical(Projection.VerticalRotation) / 180.0f * Math.PI;
					double horizontalRotation = Projection.ClampHorizontal(Projection.HorizontalRotation) / 180.0f * Math.PI;

					// Shrinks the projection offsets by 10% up to ten times (down to about 0.35 of
					// the start, since 0.9^10 ≈ 0.349); if the face is still not visible, both
					// rotation angles are cut by 10% and the offset shrinking repeats from the
					// reduced values. The loop ends only once IsFaceVisible returns true.
					while (!Projection.IsFaceVisible(verticalRotation, horizontalRotation, projectionDX, projectionDY))
					{
						var containsAll = false;
						for (int i = 0; i < 10; i++)
						{
							projectionDX *= 0.9f;
							projectionDY *= 0.9f;
							containsAll = Projection.IsFaceVisible(verticalRotation, horizontalRotation, projectionDX, projectionDY);
							if (containsAll)
							{
								break;
							}
						}

						if (containsAll)
						{
							break;
						}

						horizontalRotation *= 0.9f;
						verticalRotation *= 0.9f;
					}

					// Vertical rotation goes to ViewScaleX and the negated horizontal rotation to
					// ViewScaleY, both in radians after any reduction above. For example, a
					// horizontal rotation of 30 degrees that needed no reduction becomes -0.5236.
					cachedLayout.ViewScaleX = (float)verticalRotation;
					cachedLayout.ViewScaleY = -(float)horizontalRotation;
					cachedLayout.NearGap = projectionDX;
					cachedLayout.FarGap = projectionDY;
				}

				if (cachedLayout.Projection == ProjectionType.Perspective)
				{
					// Perspective takes the stored angles as they are, converting degrees to
					// radians with no clamping. The ratio goes from a percentage to a fraction, so
					// 50 becomes 0.5.
					cachedLayout.ViewScaleX = Projection.VerticalRotation / 180.0f * 3.14159265f;
					cachedLayout.ViewScaleY = Projection.HorizontalRotation / 180.0f * 3.14159265f;
					cachedLayout.BarGapRatio = Projection.PerspectiveRatioPct / 100.0f;
				}

				// Any other light type leaves the spacing, grid line and 3D scale fields unset on
				// the new layout.
				switch (Light.Type)
				{
					case LightType.None:
						cachedLayout.ItemSpacing = 0.0f;
						break;

					case LightType.InfiniteDirectional:
					case LightType.InfinitelyDistantPoint:
						cachedLayout.ItemSpacing = Light.DirectionalRatio;
						cachedLayout.ShowGridLines = (LightType.InfiniteDirectional == Light.Type);
						cachedLayout.Scale3D = Light.Source.ank();
						break;
				}

				// These calls come after everything has been read from Light, Projection and the
				// view point, and IsDirty is cleared last, so a change raised while building leads
				// to another rebuild on the next call.
				Light.wo();
				Projection.wo();
				viewPoint.wo();
				xc(cachedLayout);
				// Runs after xc so the axis directions set here stay in place in the finished
				// layout.
				ApplySwapAxes(SwapAxesDirection);
				((IGraphItem)this).IsDirty = false;
				// Stored so a later call with the same id returns this layout without rebuilding.
				cachedLayoutId = layoutId;
			}
			return cachedLayout;
		}

		internal void ApplySwapAxes(bool swap)
		{
			if (swap)
			{
				// When swapped, both X axes run vertically and both Y axes horizontally. The Z
				// axis is left unchanged either way.
				cachedLayout.XCategoryAxis.Direction = cachedLayout.FirstXAxis.Direction = AxisDirection.Vertical;
				cachedLayout.FirstYAxis.Direction = cachedLayout.SecondYAxis.Direction = AxisDirection.Horizontal;
			}
			else
			{
				cachedLayout.XCategoryAxis.Direction = cachedLayout.FirstXAxis.Direction = AxisDirection.Horizontal;
				cachedLayout.FirstYAxis.Direction = cachedLayout.SecondYAxis.Direction = AxisDirection.Vertical;
			}
			cachedLayout.IsVertical = swap;
		}

	}
}
