using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>Represents a chart area for chart elements. </summary>
	[TypeConverter(typeof(ChartAreaConverter))]
	[DesignerSerializer("GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[Serializable()]
	public sealed class ChartArea : DrawCustomizableComponent, IDisposable
	{
		private const float MIN_ZDEPTH_VALUE = 0f;
		private const float MAX_ZDEPTH_VALUE = 1f;

		private BackdropItem backdrop;
		private Border border;
		private Padding _padding;
		private float zDepthRatio;
		private PlaneItem wallXZ;
		private PlaneItem wallXY;
		private PlaneItem wallYZ;
		private Projection projection;
		private Light light;
		private Graphics.Point3d viewPoint;
		private AxesCollection axes;
		private WallRangesCollection wallRanges;
		private bool swapAxes;
		private Graphics.Line seriesLine;
		[NonSerialized]
		private PlotArea2 _cai;
		[NonSerialized]
		private int _lastUID;

		/// <summary>
		/// Gets or sets the object representation of the ChartArea using its XML format.
		/// </summary>
		[GraphXmlNonSerializable]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Xml
		{
			get
			{
				var d = new System.Xml.XmlDocument();
				// The root element name is the namespace, a separator and the type name. The array
				// lists names that ToXml is given.
				System.Xml.XmlNode node = ToXml(
							this.GetType().Namespace
								+ StringTable.GetString(34142)
								+ this.GetType().Name,
							new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.ToXml, d, true, false),
							new[] { StringTable.GetString(34140), StringTable.GetString(34151) }
					);
				d.AppendChild(node);
				return d.InnerXml;
			}
			set
			{
				var xmlDocument = new System.Xml.XmlDocument();

				// Only the document's root element is read; an XML declaration is skipped.
				xmlDocument.Load(new System.IO.StringReader(value));
				FromXml(
						xmlDocument.DocumentElement,
						new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDocument, true, false)
					);
			}
		}

		/// <summary>
		/// Initializes a new instance of the ChartArea class.
		/// </summary>
		public ChartArea()
			: this(false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ChartArea class.
		/// </summary>
		/// <param name="initializeAxes">true to initialize axes collection; otherwise, false.</param>
		public ChartArea(bool initializeAxes)
		{
			// The walls are created before ViewPoint is set. The ViewPoint setter reads and
			// creates Projection through ViewPoint_Change.
			this.WallXZ = new PlaneItem();
			this.WallXY = new PlaneItem();
			this.WallYZ = new PlaneItem();

			this.SeriesLine = new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Black, 1, GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None);

			this.ViewPoint = new GrapeCity.QuaveRen.Chart.Graphics.Point3d(0F, 0F, 500F);

			// The collections get this area as parent so that their changes and root lookups reach
			// it.
			this.axes = new AxesCollection();
			((IGraphItem)this.axes).AttachParent(this);

			this.wallRanges = new WallRangesCollection();
			((IGraphItem)this.wallRanges).AttachParent(this);

			this.Backdrop = new BackdropItem();
			this.Border = new Border();
			this.ZDepthRatio = 1F;
			this.Light = new Light();
			this.Padding = new Padding(12);

			if (initializeAxes)
			{
				Axis directionAxis = new Axis();
				directionAxis.Visible = false;
				Axis axesAxis = new Axis();
				axesAxis.Visible = false;
				Axis valueAxis = new Axis();
				valueAxis.Visible = false;
				Axis categoricalAxis = new Axis();
				categoricalAxis.AxisType = AxisType.Categorical;
				// Order matters: the snapshot reads index 0 as X, 1 as secondary X, 2 as Y, 3 as
				// secondary Y and 4 as Z. Only index 0 is categorical, and only index 2 stays
				// visible.
				this.Axes.AddRange(new AxisBase[] { categoricalAxis, directionAxis, new Axis(), axesAxis, valueAxis });
			}
		}

	

		/// <summary>
		/// Initializes a new instance of the ChartArea class with the properties from the specified XML string.
		/// </summary>
		/// <param name="xml">A string that contains the XML to initialize the <see cref="ChartArea"/> class.</param>
		public ChartArea(string xml)
			: this(xml, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the ChartArea class and uses an XML parsing engine to initialize its properties from the specified XML string.
		/// </summary>
		/// <param name="xml">A string that contains the XML to initialize the chart area.</param>
		/// <param name="context">The specified GraphXmlSerializationContext or null to create a GraphXmlSerializationContext instance.</param>
		public ChartArea(string xml, GraphXmlSerializationContext context)
			: this(false)
		{
			var xmlDocument = new System.Xml.XmlDocument();
			xmlDocument.Load(new System.IO.StringReader(xml));
			// A null context gets a default FromXml context over the loaded document.
			this.FromXml(xmlDocument.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDocument, true, false));
		}

		/// <summary>
		/// Gets or sets the backdrop item of the ChartBox element.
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
				return backdrop;
			}
			set
			{
				// Null resets to a default backdrop instead of throwing. Border and SeriesLine do
				// the same.
				if (value == null)
				{
					value = new BackdropItem();
				}

				// A reference equal to the current one raises no change notification.
				if (backdrop == value)
				{
					return;
				}

				backdrop = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the Border of the ChartBox element.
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
				if (value == null)
				{
					value = new Border();
				}

				if (border == value)
				{
					return;
				}

				border = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets or sets the padding of the ChartArea object.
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
				if (!(_padding != value))
				{
					return;
				}

				_padding = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets the depth ratio of the chart box.
		/// </summary>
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
			{
				// Accepts values from 0 to 1 inclusive and throws ArgumentException otherwise. The
				// value becomes BarWidthRatio in the snapshot.
				if (value < MIN_ZDEPTH_VALUE || value > MAX_ZDEPTH_VALUE)
				{
					throw new ArgumentException(string.Format(Globalization.strings.LocalizedText331, value, StringTable.GetString(34154), MIN_ZDEPTH_VALUE, MAX_ZDEPTH_VALUE),
						StringTable.GetString(34154));
				}

				if (zDepthRatio == value)
				{
					return;
				}
				zDepthRatio = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets the wall XZ item of the ChartBox element.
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
				// The walls, Projection, Light and ViewPoint reject null. Assigning the same
				// instance still raises a notification.
				if (value == null)
				{
					throw new ArgumentNullException(StringTable.GetString(34166));
				}

				wallXZ = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets the wall XY item of the ChartBox element.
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
					throw new ArgumentNullException(StringTable.GetString(34175));
				}

				wallXY = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets the wall YZ item of the ChartBox element.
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
					throw new ArgumentNullException(StringTable.GetString(34432));
				}

				wallYZ = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets the Projection of the ChartBox.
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
					throw new ArgumentNullException(StringTable.GetString(34441));
				}

				projection = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets the Light of the ChartBox.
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
					throw new ArgumentNullException(StringTable.GetString(34454));
				}

				light = value;
				NotifyOnAnyPropertyChange(value);
			}
		}

		/// <summary>
		/// Gets the View Position of the camera to the ChartBox.
		/// </summary>
		[LocalizedCategory("Category_ChartArea_ChartBox")]
		[Browsable(false)]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Graphics.Point3d), "0; 0; 500")]
		[Obsolete("Please use Projection.HorizontalRotation and Projection.VerticalRotation instead")]
		[GraphXmlNonSerializable]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Graphics.Point3d ViewPoint
		{
			get
			{
				return viewPoint;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(StringTable.GetString(34456));
				}
				else
				{
					// Unsubscribes from the old point so that changes to it no longer update the
					// projection.
					if (viewPoint != null)
					{
						viewPoint.Change -= viewPoint_Change;
					}
					viewPoint = value;
					viewPoint.Change += viewPoint_Change;
					// Applies the new point to Projection immediately, not only on the point's
					// later Change events.
					this.ViewPoint_Change();
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets the collection of axes for use in the chart area. 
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

		/// <summary>
		/// Gets the collection of wall ranges.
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

		/// <summary>
		/// Gets or sets a value indicating whether X and Y values and directions should be swaped, i.e. mirroring with roration 90 degree by X.
		/// </summary>
		/// <value>true to swap axes; otherwise, false.</value>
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
				bool temp = swapAxes;

				if (temp != value)
				{
					swapAxes = value;
					NotifyOnAnyPropertyChange(value);
				}
			}
		}

		/// <summary>
		/// Gets the Line object associated to the series.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategory("Category_ChartArea")]
		[LocalizedDescription("Description_ChartArea_SeriesLine")]
		[DefaultValue(typeof(Graphics.Line), "Black;1;None")]
		[TypeConverter(typeof(Graphics.Line.SeriesLineConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GrapeCity.QuaveRen.Chart.Graphics.Line SeriesLine
		{
			get
			{
				return seriesLine;
			}

			set
			{
				Graphics.Line temp = value;

				if (temp == null)
				{
					temp = new Graphics.Line(Color.Black, Graphics.LineStyle.None);
				}

				if (seriesLine == temp)
				{
					return;
				}

				seriesLine = temp;
				NotifyOnAnyPropertyChange(temp);
			}
		}

		private void ViewPoint_Change()
		{
			float x = this.viewPoint.X;
			float y = this.viewPoint.Y;
			// Converts the camera position into rotation angles in degrees. For example, x=0, y=0,
			// z=500 gives 0 and 0. x equal to z gives a horizontal angle of 45.
			float horizRot = (float)(Math.Atan2(x, viewPoint.Z) / Math.PI * 180);
			float vertRot = (float)(Math.Atan2(y, Math.Sqrt(x * x + viewPoint.Z * viewPoint.Z)) / Math.PI * 180);

			// On first assignment from the constructor, Projection has not been set yet, so a
			// default one is created here.
			if (this.Projection == null)
			{
				this.Projection = new Projection();
			}

			float horPower = this.Projection.ClampAngleX(horizRot);
			// The vertical angle is also clamped with ClampAngleX here, while the snapshot clamps
			// vertical rotation with ClampAngleY.
			float verPower = this.Projection.ClampAngleX(vertRot);

			this.Projection.HorizontalRotation = horPower;
			this.Projection.VerticalRotation = verPower;
		}

		private void viewPoint_Change(object sender, EventArgs e)
		{
			this.ViewPoint_Change();
		}

		/// <summary>
		/// Creates a copy of this ChartArea.
		/// </summary>
		/// <returns>A copy of this ChartArea.</returns>
		public override object Clone()
		{
			// The base clone copies fields shallowly. Each reference member is then cloned, so the
			// copy shares no sub-objects with this one. The collections are re-parented to the
			// copy.
			ChartArea ca = (ChartArea)base.Clone();
			ca.Backdrop = (BackdropItem)backdrop.Clone();
			ca.Border = (Border)border.Clone();
			ca.WallXY = (PlaneItem)wallXY.Clone();
			ca.WallXZ = (PlaneItem)wallXZ.Clone();
			ca.WallYZ = (PlaneItem)wallYZ.Clone();
			ca.Projection = (Projection)projection.Clone();
			ca.Light = (Light)light.Clone();
			ca.SeriesLine = (Graphics.Line)this.seriesLine.Clone();
			// Collections are assigned to fields directly, because they have no setters.
			ca.axes = (AxesCollection)this.axes.Clone();
			((IGraphItem)ca.axes).AttachParent(ca);
			ca.wallRanges = (WallRangesCollection)this.wallRanges.Clone();
			((IGraphItem)ca.wallRanges).AttachParent(ca);
			// The copy starts without a cached snapshot, so its first snapshot call rebuilds.
			ca._cai = null;
			ca._lastUID = 0;
			return ca;
		}

		internal override ElementBase DrawCore(int uid)
		{
			// Rebuilds the cached plot area when this item is dirty, when nothing is cached yet,
			// or when a nonzero uid differs from the one used for the last build. A uid of 0
			// reuses the cache as long as it is clean. Otherwise the same object is returned, so
			// callers share one instance until the next rebuild.
			if (((IGraphItem)this).IsDirty || _cai == null || (uid != 0 && uid != _lastUID))
			{
				_cai = new PlotArea2(new ChartExtensions.ChartFormatProvider(RootItem as SharpGraphPropertyHolder));
				((ChartElement)_cai).Background = (BackdropElement)Backdrop.__nbc07fdc0d074166add6118ab(uid);
				_cai.Layout = Border.GetSnapshot(uid);
				_cai.ContentPadding = this.Padding;
				// Axes are mapped by position: 0 is X, 1 is secondary X, 2 is Y, 3 is secondary Y,
				// 4 is Z. At least five axes must exist, or the indexer throws. The initializeAxes
				// constructor adds exactly five.
				_cai.XAxis = (AxisBase2)Axes[0].__nbc07fdc0d074166add6118ab(uid);
				_cai.SecondaryXAxis = (AxisBase2)Axes[1].__nbc07fdc0d074166add6118ab(uid);
				_cai.YAxis = (AxisBase2)Axes[2].__nbc07fdc0d074166add6118ab(uid);
				_cai.SecondaryYAxis = (AxisBase2)Axes[3].__nbc07fdc0d074166add6118ab(uid);
				_cai.ZAxis = (AxisBase2)Axes[4].__nbc07fdc0d074166add6118ab(uid);
				// Axes past index 4 have their snapshot built, but the result is not attached to
				// the plot area.
				for (int i = 5; i < Axes.Count; i++)
				{
					var axis = (AxisBase2)Axes[i].__nbc07fdc0d074166add6118ab(uid);
				}

				// Each wall takes the two axes spanning its plane. XY is the front plane, XZ the
				// bottom plane and YZ the right plane. These calls run after the axis snapshots so
				// that _cai axes are already set.
				_cai.FrontPlane = WallXY.BuildRenderItem(_cai.XAxis, _cai.YAxis, uid);
				_cai.BottomPlane = WallXZ.BuildRenderItem(_cai.ZAxis, _cai.XAxis, uid);
				_cai.RightPlane = WallYZ.BuildRenderItem(_cai.YAxis, _cai.ZAxis, uid);
				_cai.OutlineLine = this.SeriesLine;
				_cai.Items = WallRanges.GetRenderList(uid);
				_cai.Projection = this.Projection.ProjectionType;
				_cai.BarWidthRatio = this.ZDepthRatio;

				if (_cai.Projection == Graphics.ProjectionType.Identical)
				{
					_cai.RotationX = 0;
					_cai.RotationY = 0;
				}

				if (_cai.Projection == Graphics.ProjectionType.Orthogonal)
				{
					float px = this.Projection.ProjectionDX;
					float py = this.Projection.ProjectionDY;

					// Angles are clamped first, then converted from degrees to radians, e.g. 30
					// degrees gives about 0.5236.
					double a = Projection.ClampAngleY(this.Projection.VerticalRotation) / 180 * Math.PI;
					double b = Projection.ClampAngleX(this.Projection.HorizontalRotation) / 180 * Math.PI;
					// Looks for a projection offset and angle pair that keeps the face visible.
					// Each outer pass scales px and py by 0.9 up to ten times, so an offset of 10
					// drops to about 3.49 after ten steps. If the face is still hidden, both
					// angles shrink by 10% and the search repeats with the already reduced
					// offsets. The loop ends only when IsFaceVisible returns true.
					while (true)
					{
						if (Projection.IsFaceVisible(a, b, px, py))
							break;	// all good in the show

						// let's adjust things a little bit and try again
						bool adjustedProperly = false;
						for (int i = 0; i < 10; i++)
						{
							px *= 0.9f;
							py *= 0.9f;
							adjustedProperly = Projection.IsFaceVisible(a, b, px, py);
							if (adjustedProperly)
								break; // everything good in the show
						}
						if (adjustedProperly)
							break; // quit the external loop

						b *= 0.9f; // rotate by another 10% and try again
						a *= 0.9f;
					}

					// The vertical angle goes into RotationX and the negated horizontal angle into
					// RotationY. The adjusted offsets are stored in RotationZ and SeriesGapRatio.
					_cai.RotationX = (float)a;
					_cai.RotationY = (float)(-b);
					_cai.RotationZ = px;
					_cai.SeriesGapRatio = py;
				}
				if (_cai.Projection == Graphics.ProjectionType.Perspective)
				{
					// Perspective uses the unclamped rotations, converted to radians. A
					// PerspectiveRatioPct of 50 becomes an ElevationAngle of 0.5.
					_cai.RotationX = this.Projection.VerticalRotation / 180f * (float)Math.PI;
					_cai.RotationY = this.Projection.HorizontalRotation / 180f * (float)Math.PI;
					_cai.ElevationAngle = this.Projection.PerspectiveRatioPct / 100f;
				}

				switch (this.Light.Type)
				{
					// Ambient light casts no shadow. Both directional types use DirectionalRatio
					// as the shadow offset, and ShowBorder is set only for InfiniteDirectional.
					case LightType.Ambient:
						_cai.ShadowOffset = 0f;
						break;
					case LightType.InfiniteDirectional:
					case LightType.FiniteDirectional:
						_cai.ShadowOffset = this.Light.DirectionalRatio;
						_cai.ShowBorder = LightType.InfiniteDirectional == this.Light.Type;
						_cai.LightDirection = this.Light.Source.ToVector3();
						break;
				}

				// Clears the dirty flags of the sub-items just read, so that later changes to them
				// can be detected.
				this.Light.ResetDirty();
				this.Projection.ResetDirty();
				this.viewPoint.ResetDirty();

				ApplyAntiAliasMode(_cai);
				// Must run after the axes are assigned to _cai, because it writes their Direction.
				ApplyAxisDirections(SwapAxesDirection);

				((IGraphItem)this).IsDirty = false;
				_lastUID = uid;
			}
			return _cai;
		}

		/// <summary>
		/// _cai must already be built. Calling this before the first snapshot dereferences null.
		/// </summary>
		internal void ApplyAxisDirections(bool swapAxes)
		{
			if (swapAxes)
			{
				// Swapped axes reverse both X axes and leave both Y axes normal. Without swapping
				// it is the other way round. IsVertical mirrors the flag.
				_cai.XAxis.Direction = _cai.SecondaryXAxis.Direction = Core.Objects.AxisDirection.Y;
				_cai.YAxis.Direction = _cai.SecondaryYAxis.Direction = Core.Objects.AxisDirection.X;
			}
			else
			{
				_cai.XAxis.Direction = _cai.SecondaryXAxis.Direction = Core.Objects.AxisDirection.X;
				_cai.YAxis.Direction = _cai.SecondaryYAxis.Direction = Core.Objects.AxisDirection.Y;
			}

			_cai.IsVertical = swapAxes;
		}
	}
}
