namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Diagnostics;
	using System.Data;
	using System.Windows.Forms;
	using System.Xml;
	using System.Globalization;
	using System.Data.Common;
	using System.IO;
	using System.Resources;
	using System.Reflection;
	using System.Text;
	using System.Data.SqlClient;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Globalization;
	using GrapeCity.QuaveRen.Chart.Exchange;
	using GrapeCity.QuaveRen.Chart.Core;
	using GrapeCity.QuaveRen.Chart.Graphics.Devices;
	using GrapeCity.QuaveRen.Chart.Core.Objects;
	using Microsoft.Win32;

	/// <summary>
	///		Represents the UI Chart control.
	/// </summary>
	[ToolboxItem(false), DesignerAttribute(@"GrapeCity.QuaveRen.Design.ArDesigner.Designers.ChartDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner)), ToolboxBitmap(typeof(SharpGraph), @"sharpgraph-icon-toolbox.ico")]
	public sealed class SharpGraph : Control, System.ComponentModel.ISupportInitialize
	{
		#region " fields "
		internal CultureInfo GetCultureInfo()
		{
			if (_cultureProvider is object)
			{
				return _cultureProvider();
			}
			else
			{
				return CultureInfo.CurrentCulture;
			}
		}

		[Browsable(false)]
		public void SetCultureProvider(Func<CultureInfo> provider)
		{
			_cultureProvider = provider;
		}
		Core.Engine coreEngine = new Core.Engine();

		SharpGraphPropertyHolder props = null;
		ICustomBorderDrawer chartCustomBorderDrawer = null;
		ICustomBorderDrawer areaCustomBorderDrawer = null;

		object dataSource = null;

		int generation = 1;

		bool isDesignMode = false;

		IChartDesigner designer = null;

		Font _font = new Font("Arial", 9);

		Credentials _cachedCredentials;

		Func<CultureInfo> _cultureProvider;

		readonly IDictionary<object, string> _registeredComponents;

		System.Windows.Forms.Timer hoverTimer = new System.Windows.Forms.Timer();

		Bitmap _paintBuffer;

		Graphics.ImageMap _imageMap;

		bool _isInsideWizardOrDesigner;

		public object ParentHost;

		IMouseHandler prevHandler;

		GraphMouseEventArgs prevCme;
		#endregion


		#region " ctor / dtor "

		public SharpGraph()
		{
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.UpdateStyles();

			ResetContent();

			ValidateLicense();

			hoverTimer.Enabled = false;
			hoverTimer.Tick += new EventHandler(MouseHoverTimer);

			systemTooltip = new ToolTip();
			systemTooltip.Active = true;
			systemTooltip.ShowAlways = false;

			_registeredComponents = new Dictionary<object, string>();
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public object DataSourceDirect
		{
			get
			{
				// Returns the credentialed copy of a SQL command when credentials are saved.
				// Otherwise it returns the stored source.
				return SQLDataSourceWithCachedCredentials ?? dataSource;
			}

			set
			{
				if (dataSource != value)
				{
					dataSource = value;
					_cachedCredentials.Clear();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		[GraphXmlNonSerializable]
		internal IDictionary<object, string> RegisteredComponents => _registeredComponents;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_paintBuffer is object)
				{
					_paintBuffer.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region " exposed members "

		internal void ResetContent()
		{
			props = new SharpGraphPropertyHolder(this);
			base.BackColor = Color.Transparent;
			props.Titles = new TitlesCollection();

			Backdrop = new BackdropItem();
			Border = new Border();
			props.Series = new SeriesCollection();
			props.ChartAreas = new ChartAreasCollection();
			props.Legends = new LegendsCollection();
			AutoRefresh = true;
			GridLayout = new GridLayout();
			UIOptions = UIOptions.None;
			DeviceMode = DeviceModes.None;

			ColorPalette = ColorPalette.Default;
		}

		/// <exclude />
		public void RefreshData()
		{
			generation++;
			foreach (Series s in this.Series)
				s.IncreaseBindDataGeneration(false);
			((IGraphItem)props).IsDirty = true;
		}

		internal void SetTooltipText(string text)
		{
			systemTooltip.SetToolTip(this, text);
		}

		public void DrawContent(System.Drawing.Graphics graphics, Rectangle rectangle)
		{
			Graphics.Device g = new Device2d(new CanvasGdi(graphics));
			if ((DeviceMode & DeviceModes.BlackWhite) != 0)
				g.ColorMapper = new MonochromeColorMapper();
			else
				g.ColorMapper = null;
			DrawContentInternal(g, rectangle, DrawParts.Chart);
		}

		/// <summary>
		/// Maps the device to the target rectangle and rebuilds the core objects only when the
		/// settings are dirty. Any drawing error is drawn into the rectangle instead of being
		/// thrown.
		/// </summary>
		internal void DrawContentInternal(Graphics.Device g, Rectangle rectangle, DrawParts drawnItems)
		{
			g.InputRegion = new Graphics.Bar(rectangle.Width, rectangle.Height, 100);
			g.OutputRegion = new Rectangle(0, 0, rectangle.Width, rectangle.Height);
			coreEngine.Device = g;
			try
			{
				if (((IGraphItem)props).IsDirty)
				{
					transferToCore(coreEngine);
					((IGraphItem)props).IsDirty = false;
				}
				coreEngine.Draw(rectangle, drawnItems);
			}
			catch (Exception e)
			{
				coreEngine.DrawException(e, rectangle);
			}
		}		

		/// <exclude />
		private void SgDrawContent(System.Drawing.Graphics graphics, Rectangle rectangle, DrawParts drawItems)
		{
			Device2d g = new Device2d(new CanvasGdi(graphics));
			if ((drawItems & DrawParts.Chart) != 0)
			{
				if (_imageMap == null)
					_imageMap = new Graphics.ImageMap();
				else
					_imageMap.Clear();
				g.ImageMap = _imageMap;
			}

			if ((DeviceMode & DeviceModes.BlackWhite) != 0)
				g.ColorMapper = new MonochromeColorMapper();
			else
				g.ColorMapper = null;
			DrawContentInternal(g, rectangle, drawItems);
		}


		/// <exclude />
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Double buffering is turned on only for transparent backdrops. Those are drawn
			// straight to the screen each time. Opaque charts use the cached bitmap below instead.
			if (GetStyle(ControlStyles.DoubleBuffer) != Backdrop.HasTransparency)
			{
				SetStyle(ControlStyles.DoubleBuffer, Backdrop.HasTransparency);
			}
			if (Backdrop.HasTransparency)
			{
				base.OnPaint(pe);
				SgDrawContent(pe.Graphics, this.ClientRectangle, DrawParts.All);
				return;
			}

			// The bitmap is redrawn only when it is missing or the chart is dirty. Otherwise the
			// last image is drawn again without rendering.
			bool isDirty = ((IGraphItem)props).IsDirty;
			if (_paintBuffer == null | isDirty)
			{
				// The buffer only grows. A smaller client area reuses the larger bitmap, and only
				// its top-left part is drawn.
				if (_paintBuffer == null ||
					_paintBuffer.Width < ClientRectangle.Width ||
					_paintBuffer.Height < ClientRectangle.Height)
				{
					if (_paintBuffer != null)
						_paintBuffer.Dispose();

					_paintBuffer = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, pe.Graphics);
				}

				//Clear backdrop
				Image backImage = _paintBuffer;
				System.Drawing.Graphics backGraphics = System.Drawing.Graphics.FromImage(backImage);
				// An unscaled or missing backdrop picture may not cover the whole control, so the
				// parent's background colour is filled first. When there is no parent, the system
				// control colour is used.
				if (Backdrop.Style == BackdropStyle.Picture
					 && (Backdrop.Picture == null 
					 || (Backdrop.PictureAlignment != PicturePutStyle.Zoom
					 && Backdrop.PictureAlignment != PicturePutStyle.Tiled)))
				{
					using (Brush backgroundBrush = new SolidBrush(Parent != null ? this.Parent.BackColor : Color.FromKnownColor(KnownColor.Control)))
						backGraphics.FillRectangle(backgroundBrush, ClientRectangle);
				}

				//draw chart graphics to buffer
				SgDrawContent(backGraphics, ClientRectangle, DrawParts.Chart);

				backGraphics.Dispose();
			}

			pe.Graphics.DrawImage(_paintBuffer, 0, 0);

			// Custom tooltips are drawn on top of the cached image on every paint, so they can
			// change without redrawing the chart.
			if ((UIOptions & UIOptions.UseCustomTooltips) != 0)
			{
				SgDrawContent(pe.Graphics, ClientRectangle, DrawParts.Tooltips);
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			if (Backdrop.HasTransparency)
			{
				base.OnPaintBackground(pe);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			((IGraphItem)props).IsDirty = true;
			base.OnResize(e);
		}

		/// <summary>
		/// Copies the control's settings into the core engine before drawing. The order matters:
		/// docked titles take the outer space first, then docked legends, then the chart areas use
		/// what is left, and floating legends go last. Layers and legend series lists are cleared
		/// before the series are added again, because the core objects returned for the same
		/// generation are reused.
		/// </summary>
		internal void transferToCore(Core.Engine coreEngine)
		{
			coreEngine.DrawArea.Backdrop = (Core.Objects.Backdrop)Backdrop.GetCoreObject(generation);
			coreEngine.DrawArea.Border = Border.getCoreBorder(generation);
			if (ChartCustomBorderDrawer != null)
				coreEngine.DrawArea.CustomBorderDrawer = new CustomBorderDrawBridge(ChartCustomBorderDrawer);

			Core.Objects.Region innerRegion;
			transferDockedObjects(Titles, null, coreEngine.DrawArea, out innerRegion);
			transferDockedObjects(Legends, null, innerRegion, out innerRegion);
			transferChartAreas(innerRegion);
			transferFloatingLegends(null, innerRegion);

			foreach (ChartArea chartArea in ChartAreas)
			{
				((PlotAreaPlace)chartArea.GetCoreObject(generation)).Layers.Clear();
			}
			foreach (Legend legend in Legends)
			{
				((Core.Objects.Legend)findLayoutObject(legend.GetCoreObject(generation) as Core.Objects.Region, typeof(Core.Objects.Legend))).SeriesViews.Clear();
			}
			foreach (ChartArea chartArea in ChartAreas)
			{
				transferSeries(chartArea);
			}

			// Always set, because license checking does nothing in this control.
			coreEngine.IsLicenceValid = true;
		}

		private void CopyLineProps(Graphics.Line from, Graphics.Line to)
		{
			to.Weight = from.Weight;
			to.Style = from.Style;
			to.Color = from.Color;
		}

		internal static bool IsOneFigureChart(ChartType type)
		{
			return type == ChartType.Doughnut || type == ChartType.Doughnut3D
				|| type == ChartType.Funnel || type == ChartType.Funnel3D
				|| type == ChartType.Pyramid || type == ChartType.Pyramid3D;
		}

		/// <summary>
		/// Builds the grid of chart areas inside chartAreasHolder. Areas that hold only one-figure
		/// series (doughnut, funnel, pyramid) are found first, so their walls and axes can be
		/// hidden.
		/// </summary>
		internal void transferChartAreas(Core.Objects.Region chartAreasHolder)
		{
			// An area stays in this list only if every visible series bound to it is a one-figure
			// type. The first loop adds such areas and the second loop removes any area that also
			// has another type.
			ArrayList doughnutChartAreas = new ArrayList();
			foreach (Series s in Series)
			{
				if (s.Visible && s.ChartArea != null && IsOneFigureChart(s.Type) && !doughnutChartAreas.Contains(s.ChartArea))
				{
					doughnutChartAreas.Add(s.ChartArea);
				}
			}

			foreach (Series s in Series)
			{
				if (s.Visible && s.ChartArea != null && !IsOneFigureChart(s.Type) && doughnutChartAreas.Contains(s.ChartArea))
				{
					doughnutChartAreas.Remove(s.ChartArea);
				}
			}

			// With no chart areas, a centred message is drawn between two elastic spacers instead
			// of the grid.
			if (ChartAreas.Count == 0)
			{
				chartAreasHolder.Layout = new LayoutMgr(LayoutMgr.Orientation.Vertical);
				Core.Objects.Title labelOfAbsence = new Core.Objects.Title();
				labelOfAbsence.Text = SR.GetString("String_NoChartAreas");
				labelOfAbsence.IsVertical = false;
				labelOfAbsence.Visible = true;
				labelOfAbsence.Alignment = Core.Objects.Alignment.Center;
				chartAreasHolder.Layout.AddComponent(new SimpleElasticRegion(), LayoutMgr.Alignment.Near);
				chartAreasHolder.Layout.AddComponent(labelOfAbsence, LayoutMgr.Alignment.Near);
				chartAreasHolder.Layout.AddComponent(new SimpleElasticRegion(), LayoutMgr.Alignment.Near);
			}
			else
			{
				chartAreasHolder.Layout = new LayoutMgr(LayoutMgr.Orientation.Horizontal);
				// Areas are filled column by column. Index i = iCol * Rows + iRow, so with 2
				// columns and 3 rows, area 4 goes to column 1, row 1. Grid cells past
				// ChartAreas.Count stay as empty elastic regions so the rows still line up.
				for (int iCol = 0; iCol < GridLayout.Columns; ++iCol)
				{
					Core.Objects.Region chartAreasColumn = new SimpleElasticRegion();
					chartAreasHolder.Layout.AddComponent(chartAreasColumn, LayoutMgr.Alignment.Near);
					chartAreasColumn.Layout = new LayoutMgr(LayoutMgr.Orientation.Vertical);
					for (int iRow = 0; iRow < GridLayout.Rows; ++iRow)
					{
						Core.Objects.Region chartAreaGrid = new SimpleElasticRegion();
						int i = iCol * GridLayout.Rows + iRow;
						if (i < ChartAreas.Count)
						{
							ChartArea chartAreaProps = ChartAreas[i];
							chartAreaGrid.Layout = new LayoutMgr(LayoutMgr.Orientation.Vertical);
							Core.Objects.Region chartArea = (Core.Objects.Region)chartAreaProps.GetCoreObject(generation);
							Core.Objects.PlotAreaPlace chartAreaAsPlotAreaPlace = chartArea as Core.Objects.PlotAreaPlace;
							chartAreaAsPlotAreaPlace.HideWallsAndAxes = doughnutChartAreas.Contains(chartAreaProps);
							ChartType chartType;
							bool allSeriesOfTheSameType = AreAllSeriesHaveTheSameType(chartAreaProps, out chartType);
							// Only a doughnut-only area is drawn with no depth. Other one-figure
							// charts keep a depth ratio of 1.
							chartAreaAsPlotAreaPlace.NoFeetWorld = allSeriesOfTheSameType && (chartType == ChartType.Doughnut || chartType == ChartType.Doughnut3D);
							if (allSeriesOfTheSameType && IsOneFigureChart(chartType))
							{
								chartAreaAsPlotAreaPlace.ZDepthRatio = chartAreaAsPlotAreaPlace.NoFeetWorld ? 0 : 1;
								// When the X rotation has the same sign as the projection's
								// vertical rotation, it is negated so the one-figure chart is
								// tilted the other way from the area setting.
								if (Math.Sign(chartAreaAsPlotAreaPlace.RotationAngleX) == Math.Sign(chartAreaProps.Projection.VerticalRotation))
								{
									chartAreaAsPlotAreaPlace.RotationAngleX *= -1;
								}
							}
							Core.Objects.Region chartAreaWithLegends = new Core.Objects.Region();
							Core.Objects.Region legendsAndPlaceholder;
							transferDockedObjects(Titles, chartAreaProps, chartAreaWithLegends, out legendsAndPlaceholder);
							transferDockedObjects(Legends, chartAreaProps, legendsAndPlaceholder, out legendsAndPlaceholder);
							// If no titles or legends are docked to this area and no legend floats
							// inside it, the plot area goes straight into the grid cell. Otherwise
							// it is placed in the innermost region, inside its docked items.
							if (object.ReferenceEquals(chartAreaWithLegends, legendsAndPlaceholder) && !isAnyFloatingLegendDocked(chartAreaProps))
							{
								chartAreaGrid.Layout.AddComponent(chartArea, LayoutMgr.Alignment.Near);
							}
							else
							{
								legendsAndPlaceholder.Layout = new LayoutMgr(LayoutMgr.Orientation.Vertical);
								legendsAndPlaceholder.Layout.AddComponent(chartArea, LayoutMgr.Alignment.Near);
								chartAreaGrid.Layout.AddComponent((Core.Objects.Region)chartAreaWithLegends, LayoutMgr.Alignment.Near);
							}
							// Legends that float inside this area are added to the innermost
							// region, on top of the plot area.
							transferFloatingLegends(chartAreaProps, legendsAndPlaceholder);
						}
						chartAreasColumn.Layout.AddComponent(chartAreaGrid, LayoutMgr.Alignment.Near);
					}
				}
			}

		}

		/// <summary>
		/// Sets up the legend's row and column limits and wraps it for docking. Columns take
		/// priority over Rows. When both are 0, a horizontal legend is limited to 2 rows and a
		/// vertical one to 2 columns, and the other count stays unlimited (0).
		/// </summary>
		internal Core.Objects.ChartObject transferLegendSpecificData(Legend legend, Core.Objects.Region coreObject, bool isHorizontal)
		{
			Core.Objects.Legend coreLegend = findLayoutObject(coreObject, typeof(Core.Objects.Legend)) as Core.Objects.Legend;
			coreLegend.IsHorizontal = isHorizontal;
			if (legend.GridLayout.Columns > 0)
			{
				coreLegend.MaxColumnCount = legend.GridLayout.Columns;
				coreLegend.MaxRowCount = 0;
			}
			else if (legend.GridLayout.Rows > 0)
			{
				coreLegend.MaxRowCount = legend.GridLayout.Rows;
				coreLegend.MaxColumnCount = 0;
			}
			else
			{
				coreLegend.MaxRowCount = coreLegend.IsHorizontal ? 2 : 0;
				coreLegend.MaxColumnCount = coreLegend.IsHorizontal ? 0 : 2;
			}
			// A legend docked inside an area is returned unwrapped; its position comes from the
			// alignment passed in transferFloatingLegends.
			if (legend.DockInsideArea)
			{
				return coreObject;
			}
			else
			{
				Core.Objects.Region legendRegion = new Core.Objects.Region();
				legendRegion.Layout = new LayoutMgr(isHorizontal ? LayoutMgr.Orientation.Horizontal : LayoutMgr.Orientation.Vertical);
				// The elastic spacers (weight 50) push the legend toward its alignment. Top
				// alignments get no leading spacer and bottom alignments get no trailing spacer,
				// so any other alignment is centred between two spacers.
				if (legend.Alignment != Alignment.TopRight && legend.Alignment != Alignment.TopLeft)
				{
					legendRegion.Layout.AddComponent(new SimpleElasticRegion(50), LayoutMgr.Alignment.Near);
				}
				legendRegion.Layout.AddComponent(coreObject, LayoutMgr.Alignment.Near);
				if (legend.Alignment != Alignment.BottomRight && legend.Alignment != Alignment.BottomLeft)
				{
					legendRegion.Layout.AddComponent(new SimpleElasticRegion(50), LayoutMgr.Alignment.Near);
				}
				legendRegion.Visible = legend.Visible;
				return legendRegion;
			}
		}

		internal bool isAnyFloatingLegendDocked(ChartArea areaDocked)
		{
			foreach (Legend legend in Legends)
			{
				if (legend.DockInsideArea && object.ReferenceEquals(legend.DockArea, areaDocked))
				{
					return true;
				}
			}
			return false;
		}

		internal void transferFloatingLegends(ChartArea areaDocked, Core.Objects.Region container)
		{
			foreach (Legend legend in Legends)
			{
				if (legend.DockInsideArea && object.ReferenceEquals(legend.DockArea, areaDocked))
				{
					Core.Objects.ChartObject coreObj = (Core.Objects.ChartObject)legend.GetCoreObject(generation);
					IDockable dockable = legend;

					coreObj = transferLegendSpecificData(legend, coreObj as Core.Objects.Region, dockable.Docking == DockType.Top || dockable.Docking == DockType.Bottom);
					container.Layout.AddComponent(coreObj as Core.Objects.Region, new AlignmentDef((Core.Objects.Alignment)legend.Alignment, legend.MarginX, legend.MarginY));
				}
			}
		}

		/// <summary>
		/// Nests docked titles or legends as layers around the remaining space and returns the
		/// innermost region through innerRegion. Items that share an orientation in a row go into
		/// one layout. Each change between vertical (Top/Bottom) and horizontal (Left/Right)
		/// docking closes the current layer and opens a new inner region. Only items whose DockArea
		/// is areaDocked are taken, so passing null takes the items docked to the whole chart.
		/// Legends docked inside an area are skipped here and placed by transferFloatingLegends. If
		/// nothing matches, the layout stays null and innerRegion is the region that was passed in.
		/// </summary>
		internal void transferDockedObjects(ICollection objects, ChartArea areaDocked, Core.Objects.Region region, out Core.Objects.Region innerRegion)
		{
			// Starts as a value that is not a real orientation, so the first matching item always
			// opens a new layout.
			LayoutMgr.Orientation prevOrientation = (LayoutMgr.Orientation)(-1);
			Core.Objects.Region context = region;
			// Clears any layout left from an earlier transfer, so each rebuild starts from an
			// empty region.
			context.Layout = null;
			ArrayList tmpChartObjectList = new ArrayList();
			Hashtable orientationMap = new Hashtable();
			foreach (IDockable dockable in objects)
			{
				if (object.ReferenceEquals(dockable.DockArea, areaDocked))
				{
					if (!(dockable is Legend) || !(dockable as Legend).DockInsideArea)
					{
						// Top and Bottom items stack vertically and Left and Right items sit side
						// by side. A title on a horizontal layer is therefore drawn vertically.
						LayoutMgr.Orientation curOrientation = (dockable.Docking == DockType.Top || dockable.Docking == DockType.Bottom) ? LayoutMgr.Orientation.Vertical : LayoutMgr.Orientation.Horizontal;
						Core.Objects.ChartObject o = (Core.Objects.ChartObject)((dockable as DrawCustomizableItem).GetCoreObject(generation));
						if (o is Core.Objects.Title)
							(o as Core.Objects.Title).IsVertical = curOrientation == LayoutMgr.Orientation.Horizontal;
						else if (dockable is Legend)
						{
							o = transferLegendSpecificData(dockable as Legend, o as Core.Objects.Region, curOrientation == LayoutMgr.Orientation.Vertical);
						}
						if (prevOrientation != curOrientation)
						{
							if (context.Layout != null)
							{
								Core.Objects.Region nextLayer = new Core.Objects.Region();
								tmpChartObjectList.Add(nextLayer);
								orientationMap[nextLayer] = 1;
								orderedAddComponents(context.Layout, tmpChartObjectList, orientationMap);
								tmpChartObjectList.Clear();
								orientationMap.Clear();
								context = nextLayer;
							}
							context.Layout = new LayoutMgr(curOrientation);
							prevOrientation = curOrientation;
						}
						tmpChartObjectList.Add(o);
						// Near sides (Top, Left) get key 0 and far sides (Bottom, Right) get key
						// 2, so the placeholder with key 1 ends up between them.
						orientationMap[o] = (dockable.Docking == DockType.Top || dockable.Docking == DockType.Left) ? 0 : 2;
					}
				}
			}
			// Closes the last open layer with a placeholder region, which becomes the returned
			// inner region.
			if (context.Layout != null)
			{
				Core.Objects.Region nextLayer = new Core.Objects.Region();
				tmpChartObjectList.Add(nextLayer);
				orientationMap[nextLayer] = 1;
				orderedAddComponents(context.Layout, tmpChartObjectList, orientationMap);
				tmpChartObjectList.Clear();
				orientationMap.Clear();
				context = nextLayer;
			}
			innerRegion = context;
		}

		/// <summary>
		/// Groups the visible series of one area into core layers. Series that share the X axis,
		/// the Y axis, the chart type and the Z order share one layer. Clustered bar series always
		/// get a layer of their own. Each series view is then added to its legend.
		/// </summary>
		internal void transferSeries(ChartArea areaBound)
		{
			PlotAreaPlace coreArea = (PlotAreaPlace)areaBound.GetCoreObject(generation);
			Hashtable layerMap = new Hashtable();
			ChartType layerChartType;
			bool allSeriesOfTheSameType = AreAllSeriesHaveTheSameType(areaBound, out layerChartType);
			CategoricalAxis categoricalAxisX = coreArea.AxisX as CategoricalAxis;
			if (categoricalAxisX != null && categoricalAxisX.DataPointNameProvider != null)
			{
				categoricalAxisX.DataPointNameProvider = null;
			}


			// Horizontal display is decided by the series types. SwapAxesDirection flips that
			// choice with XOR, so setting it on an all-horizontal-bar area draws the bars
			// vertically again.
			areaBound.SetInversedAxes(areaBound.SwapAxesDirection ^ DisplayHorizontally(areaBound));

			for (int i = 0; i < Series.Count; ++i)
			{
				Series series = Series[i];
				// Hidden series are marked clean so they do not keep the chart dirty.
				if (!series.Visible)
				{
					((IGraphItem)series).IsDirty = false;
					continue;
				}
				if (object.ReferenceEquals(series.ChartArea, areaBound))
				{
					ChartType seriesType = series.Type;
					// In a mixed area, horizontal bars are drawn as vertical bars, because the
					// axes are only inverted when all series are horizontal.
					if (!allSeriesOfTheSameType)
					{
						if (seriesType == ChartType.HorizontalBar)
						{
							seriesType = ChartType.Bar2D;
						}
						else if (seriesType == ChartType.HorizontalBar3D)
						{
							seriesType = ChartType.Bar3D;
						}
					}
					// In one-figure areas every series gets the same Z of 0.5, so their layers are
					// grouped by type and axes only.
					float layerZ = coreArea.HideWallsAndAxes ? 0.5F : (float)series.ZOrder;
					LayerTicket layerHast = new LayerTicket(series.AxisX, series.AxisY, seriesType, layerZ);
					Core.Objects.ChartLayer layer = (Core.Objects.ChartLayer)layerMap[layerHast];
					if (layer == null || (series.Type == ChartType.ClusteredBar))
					{
						layer = series.createCoreLayer(this, generation, areaBound.SeriesLine);
						layer.Z = layerZ; //Sets Initial Z
						coreArea.Layers.Add(layer);
						layerMap[layerHast] = layer;
					}

					series.PrepareCustomDrawings(layer);

					// check weather the series has annotation 
					if (series.Annotations is object)
					{
						Core.Objects.Annotations.AnnotationPlane annotationPlane = series.Annotations.getCoreAnnotationPlane(generation);
						if (annotationPlane != null)
						{
							if (layer._annotations == null)
								layer._annotations = annotationPlane;
							else
								layer._annotations.Annotations.AddRange(annotationPlane.Annotations.ToArray());
						}
					}

					// The series index i is passed along with the layer. The legend pass below
					// calls this again with the same arguments to find which series owns a view.
					Core.Objects.SeriesView seriesView = series.GetCoreSeries(generation, i, layer);
					layer.SeriesViews.Add(seriesView);
					Core.Objects.CategoricalAxis coreAxis = series.AxisX.GetCoreObject(generation) as Core.Objects.CategoricalAxis;
					// The first categorical series on an axis supplies the point names. The
					// provider was reset above, so later series do not replace it.
					if (coreAxis != null && coreAxis.DataPointNameProvider == null)
					{
						coreAxis.DataPointNameProvider = seriesView.PointNameProvider;
					}

					// Graphics anti-aliasing on the layer combined with Text anti-aliasing on the
					// series becomes Both. Otherwise the layer keeps the larger of the two enum
					// values.
					if (layer.AAMode == GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.Graphics && series.AntiAliasMode == GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.Text)
					{
						layer.AAMode = GrapeCity.QuaveRen.Chart.Graphics.AntiAliasMode.Both;
					}
					else if (series.AntiAliasMode > layer.AAMode)
					{
						layer.AAMode = series.AntiAliasMode;
					}
				}
			}
			// Z values are laid out only after all layers exist.
			coreArea.Layers.AutoLayoutZ();

			for (int layerIdx = 0; layerIdx < coreArea.Layers.Count; ++layerIdx)
			{
				Core.Objects.ChartLayer layer = coreArea.Layers.Item(layerIdx);
				// Only the views the renderer keeps after filtering are added to legends. Each one
				// is matched back to its series by reference, using the same call as above.
				foreach (Core.Objects.SeriesView seriesView in layer.Renderer.GetFilteredSeriesColl())
				{
					Series series = null;
					bool found = false;
					for (int i = 0; i < Series.Count; ++i)
					{
						series = Series[i];
						Core.Objects.SeriesView srsView = series.GetCoreSeries(generation, i, layer);
						if ((object)seriesView == (object)srsView)
						{
							found = true;
							break;
						}
					}
					if (found)
					{
						if (series.Legend != null)
						{
							Core.Objects.Region legendRegion = series.Legend.GetCoreObject(generation) as Core.Objects.Region;
							Core.Objects.Legend legend = (Core.Objects.Legend)findLayoutObject(legendRegion, typeof(Core.Objects.Legend));
							legend.SeriesViews.Add(seriesView);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds the collected regions in three passes by their order key: 0 for items docked Top or
		/// Left, 1 for the inner placeholder region, 2 for items docked Bottom or Right. This keeps
		/// the placeholder between the near and far items, whatever order the items were listed in.
		/// For example, a bottom title, a top legend and the placeholder are added as legend,
		/// placeholder, title.
		/// </summary>
		internal void orderedAddComponents(LayoutMgr layout, ArrayList objectList, Hashtable orderMap)
		{
			for (int type = 0; type < 3; ++type)
			{
				foreach (Core.Objects.Region o in objectList)
				{
					if ((int)orderMap[o] == type)
					{
						layout.AddComponent(o, LayoutMgr.Alignment.Near);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first layout component whose runtime type matches exactly; subtypes do not
		/// match. Returns null when the region has no layout.
		/// </summary>
		internal object findLayoutObject(Core.Objects.Region region, Type type)
		{
			if (region.Layout == null)
			{
				return null;
			}
			foreach (object o in region.Layout.Components)
			{
				if (o.GetType() == type)
				{
					return o;
				}
			}
			return null;
		}

		private bool DisplayHorizontally(ChartArea chartArea)
		{
			ChartType chartType;
			return AreAllSeriesHaveTheSameType(chartArea, out chartType)
				&& (chartType == ChartType.HorizontalBar || chartType == ChartType.HorizontalBar3D || chartType == ChartType.Gantt || chartType == ChartType.Gantt3D);
		}

		/// <summary>
		/// Looks only at visible series bound to areaBound. When there are none, the result is true
		/// and chartType is -1, which matches no real chart type.
		/// </summary>
		private bool AreAllSeriesHaveTheSameType(ChartArea areaBound, out ChartType chartType)
		{
			bool suits = true;
			ChartType trialType = (ChartType)(-1);
			for (int i = 0; i < Series.Count; ++i)
			{
				Series series = Series[i];
				if (series.Visible && object.ReferenceEquals(series.ChartArea, areaBound))
				{
					// A negative value means no series has been seen yet.
					if (trialType < 0)
					{
						trialType = series.Type;
					}
					else if (trialType != series.Type)
					{
						suits = false;
						break;
					}
				}
			}
			chartType = trialType;
			return suits;
		}

		/// <summary>
		/// Key for grouping series into layers. Axes are compared by reference and the chart type
		/// by value. Z values are equal when the numbers match or when both are NaN, so NaN orders
		/// still group together.
		/// </summary>
		private class LayerTicket
		{
			private LayerTicket()
			{
			}

			public LayerTicket(AxisBase axisX, AxisBase axisY, ChartType chartType, float zOrder)
			{
				this.axisX = axisX;
				this.axisY = axisY;
				this.chartType = chartType;
				this.zOrder = zOrder;
			}

			public override bool Equals(object obj)
			{
				LayerTicket ticket = obj as LayerTicket;
				if (obj == null)
					return base.Equals(obj);
				return (object)axisX == (object)ticket.axisX && (object)axisY == (object)ticket.axisY && chartType == ticket.chartType && (zOrder == ticket.zOrder || float.IsNaN(zOrder) && float.IsNaN(ticket.zOrder));
			}

			public override int GetHashCode()
			{
				int hashCode = chartType.GetHashCode() ^ zOrder.GetHashCode();
				if (axisY != null)
					hashCode ^= axisY.GetHashCode();
				if (axisY != null)
					hashCode ^= axisY.GetHashCode();
				return hashCode;
			}

			AxisBase axisX;
			AxisBase axisY;
			ChartType chartType;
			float zOrder;
		}

		#endregion

		#region " serializable members "

		/// <summary>
		///		Backdrop of the chart.
		/// </summary>
		/// <value>
		///		The backdrop of the chart.
		/// </value>
		[DefaultValue(typeof(BackdropItem), "(Default)"), RefreshProperties(RefreshProperties.All), SRDescription("SharpGraph_Backdrop"), SRCategory("Chart")]
		public BackdropItem Backdrop
		{
			get
			{
				return props.Backdrop;
			}
			set
			{
				props.Backdrop = value;
			}
		}

		/// <summary>
		///		The borders of chart.
		/// </summary>
		/// <value>
		///		The borders of the SharprGraph.
		/// </value>
		[SRDescription("SharpGraph_Border"), RefreshProperties(RefreshProperties.All), SRCategory("Chart"), DefaultValue(typeof(Border), "(Default)")]
		public Border Border
		{
			get
			{
				return props.Border;
			}
			set
			{
				props.Border = value;
			}
		}

		/// <summary>
		///		Collection of titles, that are drawn.
		/// </summary>
		/// <value>
		///		Collection of titles, that are drawn.
		/// </value>
		[SRDescription("SharpGraph_Titles"), SRCategory("Chart"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TitlesCollection Titles
		{
			get
			{
				return props.Titles;
			}
		}

		/// <summary>
		///		Gets collection of the <b>Series</b>.
		///		The series data are rendering in a chart.
		/// </summary>
		[SRDescription("SharpGraph_Series"), SRCategory("Chart"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SeriesCollection Series
		{
			get
			{
				return props.Series;
			}
		}

		/// <summary>
		///		A data source for data points.
		/// </summary>
		/// <value>
		///		A data source for data points.
		/// </value>
		[SRDescription("SharpGraph_DataSource")]
		[SRCategory("Chart")]
		[TypeConverter(typeof(DataSourceConverter))]
		[GraphXmlNonSerializable, RefreshProperties(RefreshProperties.All), DefaultValue(null)]
		public object DataSource
		{
			get
			{
				return SQLDataSourceWithCachedCredentials ?? dataSource;
			}
			// The new source is checked against every series while nothing has been set up yet. If
			// a series rejects it, the old source is restored and the exception is raised again.
			// Tooltip and marker label formats that no longer fit the new source are reset to
			// "{Value}" instead of failing.
			set
			{
				if (dataSource != value)
				{
					// During BeginInit/EndInit the series may not be loaded yet, so validation is
					// skipped.
					if (!props.IsSupressInitialize)
					{
						BindingUtil.CheckDataSource(value);
						object oldDataSource = dataSource;
						try
						{
							dataSource = value;
							foreach (Series s in Series)
							{
								s.CheckPropertiesValidity();
							}
						}
						catch (ArgumentException ex)
						{
							dataSource = oldDataSource;
							throw ex;
						}
						foreach (Series s in Series)
						{
							if (s.Tooltip != null)
							{
								try
								{
									s.Tooltip.CheckPropertiesValidity();
								}
								catch (ArgumentException)
								{
									s.Tooltip.Format = "{Value}";
								}
							}
							if (s.Marker != null && s.Marker.Label != null)
							{
								try
								{
									s.Marker.Label.CheckPropertiesValidity();
								}
								catch (ArgumentException)
								{
									s.Marker.Label.Format = "{Value}";
								}
							}
						}
					}
					else
					{
						dataSource = value;
					}

					RefreshData();
					// Saved credentials belong to the previous source and are dropped.
					_cachedCredentials.Clear();
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public void SaveCredentials(string username, string password)
		{
			_cachedCredentials = new Credentials(username, password);
		}

		/// <summary>
		///		A collection of chart areas
		/// <para>
		/// You multiple, nested chart areas can be used to create complicated
		/// multi-part views. On the other hand simple charts are single.
		/// </para>
		/// </summary>
		[RefreshProperties(RefreshProperties.All), SRDescription("SharpGraph_ChartAreas"), SRCategory("Chart"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ChartAreasCollection ChartAreas
		{
			get
			{
				return props.ChartAreas;
			}
		}

		/// <summary>
		/// Represent a layout of chart areas.
		/// </summary>
		[DefaultValue(typeof(GridLayout), "1; 1"), SRDescription("SharpGraph_GridLayout"), SRCategory("Chart")]
		public GridLayout GridLayout
		{
			get { return props.GridLayout; }
			set { props.GridLayout = value; }
		}

		/// <summary>
		///		A collection of legend boxes that can be displayed
		///		on the chart and the relations to series.
		/// </summary>
		/// <value>
		/// A collection of legends
		/// </value>
		[SRDescription("SharpGraph_Legends")]
		[SRCategory("Chart")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LegendsCollection Legends
		{
			get
			{
				return props.Legends;
			}
		}

		/// <summary>
		/// Wheter to refresh the chart when repainting.
		/// <para>
		/// <c>(Optional)</c> Setting this value to <i>True</i> will cause the SharpGraph to recalculate the display of the 
		/// control whenever a CHART property is changed. In many cases this may not be desired because it can slow down 
		/// the entire design and development process. Simply set the AutoRefresh property to <i>False</i> to inhibit recalculation. 
		/// When needed, a recalculation request can be made by calling the <b>Refresh</b> method
		/// </para>
		/// </summary>
		/// <value>
		///		<c>True</c> to refresh the chart automatically, <c>False</c>
		///		to disable that feature.
		///	</value>
		[SRDescription("SharpGraph_AutoRefresh")]
		[SRCategory("Chart")]
		[RefreshProperties(RefreshProperties.All), DefaultValue(true)]
		public bool AutoRefresh
		{
			get
			{
				return props.AutoRefresh;
			}
			set
			{
				props.AutoRefresh = value;
			}
		}

		/// <exclude />
		[SRDescription("SharpGraph_UIOptions")]
		[RefreshProperties(RefreshProperties.All), DefaultValue(UIOptions.None)]
		[SRCategory("Chart")]
		public UIOptions UIOptions
		{
			get
			{
				return props.UIOptions;
			}
			set
			{
				// A change in options moves the generation forward so core objects are rebuilt.
				if (props.UIOptions != value)
				{
					generation++;
				}
				props.UIOptions = value;
			}
		}

		[SRDescription("SharpGraph_DeviceMode")]
		[RefreshProperties(RefreshProperties.All), DefaultValue(DeviceModes.None)]
		[SRCategory("Chart")]
		public DeviceModes DeviceMode
		{
			get { return props.DeviceMode; }
			set { props.DeviceMode = value; }
		}

		/// <exclude />
		[Browsable(false), GraphXmlNonSerializable, DefaultValue(null)]
		public ICustomBorderDrawer ChartCustomBorderDrawer
		{
			get { return chartCustomBorderDrawer; }
			set
			{
				((IGraphItem)props).IsDirty = true;
				chartCustomBorderDrawer = value;
			}
		}

		/// <exclude />
		[DefaultValue(null), Browsable(false), GraphXmlNonSerializable]
		public ICustomBorderDrawer AreaCustomBorderDrawer
		{
			get { return areaCustomBorderDrawer; }
			set
			{
				((IGraphItem)props).IsDirty = true;
				areaCustomBorderDrawer = value;
			}
		}

		/// <summary>
		/// Gets or sets the ColorPalette for individual points.
		/// </summary>
		[TypeConverter(typeof(ColorPaletteTypeConverter)), DefaultValue(typeof(ColorPalette), "Default")]
		[SRCategory("Chart")]
		[SRDescription("SharpGraph_ColorPalette")]
		[RefreshProperties(RefreshProperties.All)]
		public ColorPalette ColorPalette
		{
			get { return props.ColorPalette; }
			set
			{
				if (props.ColorPalette != value)
				{
					generation++;
				}
				props.ColorPalette = value;
			}
		}

		#endregion

		#region " nonserializable members "

		[Browsable(false)]
		public bool IsDesignMode
		{
			get { return props.IsDesignMode; }
			set { props.IsDesignMode = value; }
		}

		public void SetDesignMode(bool isDesignMode)
		{
			if (props != null)
				props.IsDesignMode = isDesignMode;
			this.isDesignMode = isDesignMode;
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public IChartDesigner CurrentDesigner
		{
			get
			{
				return designer;
			}
			set
			{
				designer = value;
				this.isDesignMode = (designer != null);
			}
		}

		/// <summary>
		///		Background color of the <see cref="SharpGraph"/> control. 
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color BackColor
		{
			get
			{
				if (Backdrop != null && Backdrop.HasTransparency)
				{
					return Color.Transparent;
				}
				return base.BackColor;
			}
			set
			{
			}
		}

		/// <summary>
		///		Accessible description of the <see cref="SharpGraph"/>.
		/// </summary>
		/// <value>
		///		Accessible description of the <see cref="SharpGraph"/>.
		/// <para>
		///		By default it is an empty string.
		/// </para>
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DefaultValue(null)]
		public new string AccessibleDescription
		{
			get
			{
				return base.AccessibleDescription;
			}
			set
			{
				base.AccessibleDescription = value;
			}
		}

		/// <summary>
		///		Accessible name of the <see cref="SharpGraph"/>.
		/// </summary>
		/// <value>
		///		Accessible name of the <see cref="SharpGraph"/>.
		/// <para>
		///		Default value is class name plus its's ID.
		/// </para>
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DefaultValue(null)]
		public new string AccessibleName
		{
			get
			{
				return base.AccessibleName;
			}
			set
			{
				base.AccessibleName = value;
			}
		}

		/// <summary>
		///		Accessible role of the <see cref="SharpGraph"/>.
		/// </summary>
		/// <value>
		///		Accessible role of the <see cref="SharpGraph"/>.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public new AccessibleRole AccessibleRole
		{
			get
			{
				return base.AccessibleRole;
			}
			set
			{
				base.AccessibleRole = value;
			}
		}

		/// <summary>
		///		Background image of the <see cref="SharpGraph"/> control. 
		/// </summary>
		/// <value>
		///		Background image of the <see cref="SharpGraph"/> control.
		/// <para>
		///		By default is nothing.
		/// </para>
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public override Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}

		/// <summary>
		///		Font of the <see cref="SharpGraph"/> control. 
		/// </summary>
		/// <value>
		///		Font of the <see cref="SharpGraph"/> control. 
		/// </value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		/// <summary>
		///		Foreground color of the <see cref="SharpGraph"/>.
		/// </summary>
		/// <value>
		///		Foreground color of the <see cref="SharpGraph"/>.
		/// </value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		/// <summary>
		///		Right to left form layout.
		/// </summary>
		/// <value>
		///		Right to left form layout.
		/// </value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override RightToLeft RightToLeft
		{
			get
			{
				return base.RightToLeft;
			}
			set
			{
				base.RightToLeft = value;
			}
		}

		/// <summary>
		///		Text of the <see cref="SharpGraph"/> control.
		/// </summary>
		/// <value>
		///		Text of the <see cref="SharpGraph"/> control.
		/// </value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the cursor that is displayed when the mouse pointer is over the control.
		/// </summary>
		/// <value>
		/// Gets or sets the cursor that is displayed when the mouse pointer is over the control.
		/// </value>
		[SRCategory("Chart"), GraphXmlNonSerializable]
		public override Cursor Cursor
		{
			get
			{
				return base.Cursor;
			}
			set
			{
				base.Cursor = value;
			}
		}
		/// <summary>
		/// Gets or sets the Input Method Editor (IME) mode supported by this control.
		/// </summary>
		/// <value>
		/// One of the <see cref="ImeMode"/> values. The default is <see cref="ImeMode.Disable"/>.
		/// </value>
		/// <exception cref="InvalidEnumArgumentException">
		/// The assigned value is not one of the <see cref="ImeMode"/> values.
		/// </exception>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public ImeMode ImeMode
		{
			get
			{
				return base.ImeMode;
			}
			set
			{
				base.ImeMode = value;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this control causes validation to be performed on any controls that require validation when it receives focus
		/// </summary>
		/// <value>
		/// <c>True</c> if the control causes validation to be performed on any controls requiring validation when it receives focus;
		/// otherwise, <c>false</c>.
		/// </value>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public bool CausesValidation
		{
			get
			{
				return base.CausesValidation;
			}
			set
			{
				base.CausesValidation = value;
			}
		}

		#endregion		

		#region " xml "

		/// <summary>
		/// Saves all the chart properties to a given XmlElement.
		/// <para>
		/// You can use this function to store the chart style along
		/// with a report but not data. Data are to be stored separately
		/// by means of ADO.NET.
		/// </para>
		/// </summary>
		/// <param name="controlNode">
		///		XmlElement to save control properties.
		///	</param>
		public void WriteXml(XmlElement controlNode)
		{
			Exchange.Persistence.ToXml(this, controlNode, true);
		}

		/// <summary>
		///		Loads all the chart properties from a given XmlElement.
		/// </summary>
		/// <param name="controlNode">
		///		XmlElement to load control properties.
		///	</param>
		public void ReadXml(XmlElement controlNode)
		{
			Exchange.Persistence.FromXml(this, controlNode);
		}

		#endregion

		#region " fast save / load "

		/// <summary>
		/// Saves all the chart properties to a given BinaryWriter as XML.
		/// <para>
		/// You can use this function to store the chart style along
		/// with a report but not data. Data are to be stored separately
		/// by means of ADO.NET.
		/// </para>
		/// </summary>
		/// <param name="binWriter">
		///		BinaryWriter to save control properties.
		///	</param>
		public void QuickSave(BinaryWriter binWriter)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement controlNode = doc.CreateElement("SharpGraph");
			doc.AppendChild(controlNode);
			GrapeCity.QuaveRen.Chart.Exchange.Persistence.ToXml(this, controlNode, true);
			MemoryStream stream = new MemoryStream();
			doc.Save(stream);
			// The written length comes from the stream length, not from the buffer size, because
			// the buffer can be larger than the data in it.
			byte[] buf = stream.GetBuffer();
			int bufCount = (int)stream.Length;
			binWriter.Write(bufCount);
			binWriter.Write(buf, 0, bufCount);
		}

		/// <summary>
		/// Loads all the chart properties from a given BinaryReader.
		/// <para>
		/// You can use this function to store the chart style along
		/// with a report but not data. Data are to be stored separately
		/// by means of ADO.NET.
		/// </para>
		/// </summary>
		/// <param name="binReader">
		///		BinaryReader to load control properties.
		///	</param>
		public void QuickLoad(BinaryReader binReader)
		{
			// Reads a length-prefixed XML block as written by QuickSave: an Int32 byte count, then
			// the bytes. External entities are not resolved.
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			int bufCount = binReader.ReadInt32();
			MemoryStream stream = new MemoryStream(binReader.ReadBytes(bufCount));
			doc.Load(stream);
			XmlElement controlNode = doc.FirstChild as XmlElement;
			Exchange.Persistence.FromXml(this, controlNode);
		}

		#endregion

		internal IDesignerHost GetDesignerHost()
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host == null)
			{
				IComponent component = ParentHost as System.ComponentModel.IComponent;
				if (component != null && component.Site != null)
				{
					host = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}
			}
			return host;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnContextMenu(Point p)
		{
			if (_imageMap != null)
			{
				Graphics.ShapeArea area = _imageMap.FindArea(p.X, p.Y);
				MenuItemHandler menuHandler = new QuaveRen.Chart.MenuItemHandler(this, null);
				if (area != null)
				{
					Item item = area.Handler as Item;
					if (item != null)
					{
						menuHandler.Item = item;
					}
					else
					{
						menuHandler.Item = null;
					}
				}
				else
				{
					menuHandler.Item = null;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearInvalidBindings()
		{
			foreach (Series s in Series)
			{
				try
				{
					s.checkDataBinding(this, 0);
				}
				catch (ArgumentException)
				{
					s.ClearValueMembers();
				}
				if (s.Tooltip != null)
				{
					try
					{
						s.Tooltip.CheckPropertiesValidity();
					}
					catch (ArgumentException)
					{
						s.Tooltip.Format = "{Value}";
					}
				}
				if (s.Marker != null && s.Marker.Label != null)
				{
					try
					{
						s.Marker.Label.CheckPropertiesValidity();
					}
					catch (ArgumentException)
					{
						s.Marker.Label.Format = "{Value}";
					}
				}
			}
		}

		internal bool HideWizard { get; set; } // if set to true - disables autorun of wizard

		/// <summary>
		/// For a SqlCommand source with saved credentials, returns a new command whose connection
		/// string uses those credentials. The original command is left unchanged. Returns null
		/// otherwise, so callers fall back to the stored source.
		/// </summary>
		private object SQLDataSourceWithCachedCredentials
		{
			get
			{
				SqlCommand originalCommand = dataSource as SqlCommand;
				if (originalCommand != null
					&& originalCommand.Connection != null
					&& !_cachedCredentials.AreEmpty)
				{
					SqlConnectionStringBuilder stringBuilder = new SqlConnectionStringBuilder(originalCommand.Connection.ConnectionString);
					stringBuilder.UserID = _cachedCredentials.UserName;
					stringBuilder.Password = _cachedCredentials.Password;
					SqlCommand command = originalCommand.Clone();
					command.Connection = new SqlConnection(stringBuilder.ConnectionString);
					return command;
				}
				return null;
			}
		}

		/// <summary>
		/// Empty means both the name and the password are null or empty. Clear sets both to empty
		/// strings.
		/// </summary>
		private struct Credentials
		{
			public string UserName { get; private set; }

			public string Password { get; private set; }

			public Credentials(string name, string password) : this()
			{
				UserName = name;
				Password = password;
			}

			public bool AreEmpty => string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password);

			public void Clear()
			{
				UserName = string.Empty;
				Password = string.Empty;
			}
		}

		/// <summary>
		/// The wizard runs automatically unless HideWizard is set or the per-user AutoRunWizard
		/// registry value is 0. Any registry error leaves the default, which is to run it.
		/// </summary>
		private bool isWizardAutoStart()
		{
			if (HideWizard)
				return false;
			bool autoRunWizard = true;
			try
			{
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GrapeCity\QuaveRen\v14\" + "Windows"))
				{
					if (key != null)
					{
						autoRunWizard = (int)key.GetValue("AutoRunWizard", 1) != 0;
					}
				}
			}
			catch (Exception)
			{
			}
			return autoRunWizard;
		}

		/// <summary>
		/// Runs a designer command. Commands that change the chart raise RaiseChanging first and
		/// always raise RaiseChanged in finally, even if the command throws. Unknown commands throw
		/// InvalidEnumArgumentException.
		/// </summary>
		public void DoCommand(UICommand command, params object[] parameters)
		{
			bool canceled = false;
			try
			{
				switch (command)
				{
					case UICommand.RefreshData:
						this.RefreshData();
						break;

					case UICommand.Clear:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							canceled = true;
						}
						ResetContent();
						break;

					case UICommand.New:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							canceled = true;
						}
						// Loads the default template XML from the control's resources after
						// clearing the chart, then may open the wizard.
						string resourceSpace = this.GetType().Namespace;
						Assembly resourceAssembly = System.Reflection.Assembly.GetExecutingAssembly();
						ResourceManager resources = new System.Resources.ResourceManager(resourceSpace + ".Control.ControlTemplates", resourceAssembly);
						string defaultTemplate = resources.GetString("defaultTemplate", System.Globalization.CultureInfo.CurrentCulture);
						XmlDocument defaultTemplateXml = new XmlDocument();
						System.IO.StringReader reader = new System.IO.StringReader(defaultTemplate);
						defaultTemplateXml.Load(reader);
						this.ResetContent();
						Exchange.Persistence.FromXml(this, defaultTemplateXml.DocumentElement);

						if (isWizardAutoStart())
						{
							MenuItemHandler menuControl = new MenuItemHandler(this, null);
							menuControl.DisplayWizardForm(parameters);
						}
						break;

					case UICommand.OpenXml:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							canceled = true;
						}
						OpenFileDialog openFile = new OpenFileDialog();
						openFile.Filter = SR.GetString("SharpGraph_FileFilter");
						if (openFile.ShowDialog() == DialogResult.OK)
						{
							this.ResetContent();
							Exchange.Persistence.FromXml(this, openFile.FileName);
							transferToCore(coreEngine);
						}
						break;

					case UICommand.SaveXml:
						SaveFileDialog saveFile = new SaveFileDialog();
						saveFile.Filter = SR.GetString("SharpGraph_FileFilter");
						if (saveFile.ShowDialog() == DialogResult.OK)
						{
							bool bOldSaveBindings = true;

							bOldSaveBindings = true;

							Exchange.Persistence.ToXml(this, saveFile.FileName, bOldSaveBindings);
						}
						break;

					case UICommand.Designer:
						if (this.CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							canceled = true;
						}
						MenuItemHandler menuControlDesigner = new MenuItemHandler(this, null);
						menuControlDesigner.DisplayCustomizeForm(parameters);
						break;

					case UICommand.Wizard:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							canceled = true;
						}
						MenuItemHandler menuControlAuto = new MenuItemHandler(this, null);
						menuControlAuto.DisplayWizardForm(parameters);
						break;

					default:
						throw new InvalidEnumArgumentException("command", (int)command, typeof(UICommand));
				}
			}
			finally
			{
				if (canceled)
				{
					CurrentDesigner.RaiseChanged();
				}
			}
		}

		public HitTest HitTest(int x, int y)
		{
			HitTest htResult = null;
			if (_imageMap != null)
			{
				Graphics.ShapeArea area = _imageMap.FindArea(x, y);
				if (area != null)
				{
					int itemIndex = -1;
					Item item = area.Handler as Item;
					if (area.DrawParams != null)
						itemIndex = area.DrawParams.ItemIndex;
					if (item != null)
						htResult = new HitTest(item, itemIndex);
				}
			}
			return htResult;
		}

		#region " EventHandling "
		private ToolTip systemTooltip = null;
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (isDesignMode)
			{
				base.OnMouseMove(e);
				return;
			}
			// While the mouse is captured, moves go to the handler that was under the pointer
			// before, together with its shape area. This lets a drag continue outside that shape.
			if (Capture && prevHandler != null & prevCme != null)
			{
				GraphMouseEventArgs gme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
				prevHandler.OnMouseMove(gme);
			}
			else if (_imageMap != null)
			{
				IMouseHandler curHandler = null;
				GrapeCity.QuaveRen.Chart.Graphics.ShapeArea curArea = _imageMap.FindArea(e.X, e.Y);
				GraphMouseEventArgs curCme = null;
				if (curArea != null)
				{
					int curItemIndex = curArea.DrawParams != null ? curArea.DrawParams.ItemIndex : -1;
					curCme = new GraphMouseEventArgs(e, curArea, this, curItemIndex);
					curHandler = curArea.Handler;
					curHandler.OnMouseMove(curCme);
				}

				IMouseHandler lastHandler = prevHandler;
				GraphMouseEventArgs lastCme = prevCme;

				if (curArea != null)
				{
					prevHandler = curHandler;
					prevCme = curCme;
				}
				else
				{
					prevHandler = null;
					prevCme = null;
				}

				// Leave and enter are raised only when the handler under the pointer changes.
				// Entering starts a 500 ms timer that raises a hover on the current handler.
				if (!object.ReferenceEquals(curHandler, lastHandler))
				{
					if (lastHandler != null)
						lastHandler.OnMouseLeave(lastCme);
					if (curHandler != null)
					{
						curHandler.OnMouseEnter(curCme);
						hoverTimer.Interval = 500;
						hoverTimer.Enabled = true;
					}
				}
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!isDesignMode)
			{
				if (Capture && prevHandler != null & prevCme != null)
				{
					GraphMouseEventArgs gme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
					prevHandler.OnMouseDown(gme);
				}
				else if (_imageMap != null)
				{
					GrapeCity.QuaveRen.Chart.Graphics.ShapeArea area = _imageMap.FindArea(e.X, e.Y);
					if (area != null)
					{
						IMouseHandler handler = area.Handler;
						int itemIndex = area.DrawParams != null ? area.DrawParams.ItemIndex : -1;
						GraphMouseEventArgs gme = new GraphMouseEventArgs(e, area, this, itemIndex);
						handler.OnMouseDown(gme);
					}
				}
			}
			base.OnMouseDown(e);
		}

		private void MouseHoverTimer(Object sender, EventArgs e)
		{
			hoverTimer.Enabled = false;
			if (prevHandler != null && prevCme != null)
				prevHandler.OnMouseHover(prevCme);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!isDesignMode)
			{
				if (Capture && prevHandler != null & prevCme != null)
				{
					GraphMouseEventArgs gme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
					prevHandler.OnMouseUp(gme);
				}
				else if (_imageMap != null)
				{
					GrapeCity.QuaveRen.Chart.Graphics.ShapeArea area = _imageMap.FindArea(e.X, e.Y);
					if (area != null)
					{
						int itemIndex = area.DrawParams != null ? area.DrawParams.ItemIndex : -1;
						IMouseHandler handler = area.Handler;
						GraphMouseEventArgs gme = new GraphMouseEventArgs(e, area, this, itemIndex);
						handler.OnMouseUp(gme);
					}
				}
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (!isDesignMode)
			{
				if (Capture && prevHandler != null & prevCme != null)
				{
					GraphMouseEventArgs gme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
					prevHandler.OnMouseWheel(gme);
				}
				else if (_imageMap != null)
				{
					GrapeCity.QuaveRen.Chart.Graphics.ShapeArea area = _imageMap.FindArea(e.X, e.Y);
					if (area != null)
					{
						int itemIndex = area.DrawParams != null ? area.DrawParams.ItemIndex : -1;
						IMouseHandler handler = area.Handler;
						GraphMouseEventArgs gme = new GraphMouseEventArgs(e, area, this, itemIndex);
						handler.OnMouseWheel(gme);
					}
				}
			}
			base.OnMouseWheel(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (!isDesignMode)
			{
				// While captured by a handler, the leave is held back so a drag keeps its handler.
				if (!Capture || !(prevHandler != null & prevCme != null))
				{
					if (prevHandler != null)
					{
						IMouseHandler lastHandler = prevHandler;
						GraphMouseEventArgs lastCme = prevCme;
						// State is cleared before the leave is raised, so a handler that reacts to
						// the leave sees no current handler.
						prevHandler = null;
						prevCme = null;
						lastHandler.OnMouseLeave(lastCme);
					}
				}
			}
			base.OnMouseLeave(e);
		}
		#endregion

		#region " VallidateLicense "

		private void ValidateLicense() { }

		#endregion

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public event System.EventHandler SetDirtyFired;

		/// <exclude />
		internal void SetDirty(bool f)
		{
			if (f && null != SetDirtyFired)
			{
				SetDirtyFired(this, new System.EventArgs());
			}

		}


		#region IDesignerLifeCycle Members

		/// <summary>
		/// Between BeginInit and EndInit, the data source checks are skipped. EndInit marks the
		/// chart dirty so it is rebuilt.
		/// </summary>
		public void BeginInit()
		{
			props.IsSupressInitialize = true;
		}

		public void EndInit()
		{
			props.IsSupressInitialize = false;
			((IGraphItem)props).IsDirty = true;
		}

		#endregion

		#region collections post-processing

		/// <summary>
		/// After loading, references may point to copies rather than to the objects in the
		/// collections. Each one is replaced by the object with the same name. A series whose area
		/// is not found loses both axes. Adjacent wall axes that are not found are removed, so that
		/// loop runs backward to keep indexes valid.
		/// </summary>
		internal void FixReferences()
		{
			foreach (Legend legend in Legends)
			{
				if (legend.DockArea != null && !ChartAreas.Contains(legend.DockArea))
				{
					legend.DockArea = ChartAreas[legend.DockArea.Name];
				}
			}
			foreach (Title title in Titles)
			{
				if (title.DockArea != null && !ChartAreas.Contains(title.DockArea))
				{
					title.DockArea = ChartAreas[title.DockArea.Name];
				}
			}
			foreach (Series series in Series)
			{
				if (series.ChartArea != null && !ChartAreas.Contains(series.ChartArea))
				{
					AxisBase oldAxisX = series.AxisX;
					AxisBase oldAxisY = series.AxisY;
					series.ChartArea = ChartAreas[series.ChartArea.Name];
					if (series.ChartArea != null)
					{
						if (!series.ChartArea.Axes.Contains(oldAxisX))
						{
							series.AxisX = series.ChartArea.Axes[oldAxisX.Name];
						}
						if (!series.ChartArea.Axes.Contains(oldAxisY))
						{
							series.AxisY = series.ChartArea.Axes[oldAxisY.Name];
						}
					}
					else
					{
						series.AxisY = series.AxisX = null;
					}
				}
				if (series.Legend != null && !Legends.Contains(series.Legend))
				{
					series.Legend = Legends[series.Legend.Name];
				}
			}
			foreach (ChartArea chartArea in ChartAreas)
			{
				foreach (WallRange range in chartArea.WallRanges)
				{
					AxisBase oldPrimAxis = range.PrimaryAxis;
					if (range.PrimaryAxis != null && !chartArea.Axes.Contains(oldPrimAxis))
					{
						range.PrimaryAxis = chartArea.Axes[oldPrimAxis.Name];
					}
					for (int i = range.AdjacentAxes.Count; --i >= 0; )
					{
						AxisBase oldAdjAxis = range.AdjacentAxes[i];
						if (!chartArea.Axes.Contains(oldAdjAxis))
						{
							Axis newAdjAxis = chartArea.Axes[oldAdjAxis.Name];
							if (newAdjAxis != null)
							{
								range.AdjacentAxes[i] = newAdjAxis;
							}
							else
							{
								range.AdjacentAxes.RemoveAt(i);
							}
						}
					}
				}
			}
		}

		internal ChartArea GetDefaultChartArea()
		{
			if (ChartAreas.Count <= 0)
				return null;
			return ChartAreas[0];
		}

		internal Legend GetDefaultLegend()
		{
			if (Legends.Count <= 0)
				return null;
			return Legends[0];
		}

		[Conditional("DEBUG")]
		private void ValidateReferences()
		{
			StringBuilder sbValidationLog = new StringBuilder();
			foreach (Legend legend in Legends)
			{
				if (legend.DockArea != null && !ChartAreas.Contains(legend.DockArea))
				{
					sbValidationLog.Append("wrong legend.DockArea reference\n");
				}
			}
			foreach (Title title in Titles)
			{
				if (title.DockArea != null && !ChartAreas.Contains(title.DockArea))
				{
					sbValidationLog.Append("wrong title.DockArea reference\n");
				}
			}
			foreach (Series series in Series)
			{
				if (series.ChartArea != null)
				{
					if (!ChartAreas.Contains(series.ChartArea))
					{
						sbValidationLog.Append("wrong series.ChartArea reference\n");
					}
					if (series.AxisX != null && !series.ChartArea.Axes.Contains(series.AxisX))
					{
						sbValidationLog.Append("wrong series.AxisX reference\n");
					}
					if (series.AxisY != null && !series.ChartArea.Axes.Contains(series.AxisY))
					{
						sbValidationLog.Append("wrong series.AxisY reference\n");
					}
				}
				if (series.Legend != null && !Legends.Contains(series.Legend))
				{
					sbValidationLog.Append("wrong series.Legend reference\n");
				}
			}
			foreach (ChartArea chartArea in ChartAreas)
			{
				foreach (WallRange range in chartArea.WallRanges)
				{
					if (range.PrimaryAxis != null && !chartArea.Axes.Contains(range.PrimaryAxis))
					{
						sbValidationLog.Append("wrong range.PrimaryAxis reference\n");
					}
					foreach (Axis ax in range.AdjacentAxes)
					{
						if (!chartArea.Axes.Contains(ax))
						{
							sbValidationLog.Append("wrong range.AdjacentAxis reference\n");
						}
					}
				}
			}
		}
		#endregion

		private void InitializeComponent()
		{
			SuspendLayout();
			ResumeLayout(false);
		}

		#region "Designer"
		public interface IChartDesigner : IDesigner, IDisposable
		{
			void RaiseChanging();
			void RaiseChanged();
		}

		/// <summary>
		/// Provides a type converter for data source variable
		/// </summary>
		public sealed class DataSourceConverter : TypeConverter
		{
			#region TypeConverter Members

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				else
					return base.CanConvertFrom(context, sourceType);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(string))
					return true;
				else
					return base.CanConvertTo(context, destinationType);
			}

			/// <summary>
			/// Accepts "(None)" or an empty string for null, a component name, or
			/// "DataSetName-DataTableName". The first dash splits the name and the parts are
			/// trimmed. Throws ArgumentException when a name is not found.
			/// </summary>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					string name = (string)value;
					if ((name.Length == 0) || (String.Compare(name,"(None)", true, culture) == 0))
						return null;
					else
					{
						int dash = name.IndexOf("-");
						if (dash == -1)		//single-word name
						{
							name = name.Trim();
							IComponent ds = context.Container.Components[name];
							if (ds == null)
								throw new ArgumentException("Can't find Data Source " + name);
							BindingUtil.CheckDataSource(ds);
							return ds;
						}
						//dash - "DataSetName-DataTableName" form
						else
						{
							string dsName = name.Substring(0, dash).Trim();
							string tableName = name.Substring(dash+1).Trim();

							DataSet ds = context.Container.Components[dsName] as DataSet;
							if (ds == null)
								throw new ArgumentException("Can't find DataSet " + dsName);
							DataTable table = ds.Tables[tableName];
							if (table == null)
								throw new ArgumentException("Can't find DataTable " + tableName);
							return table;
						}
					}
				}
				else
					return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// DataTables are shown as "DataSet - Table", and that text goes back through the dash
			/// form when converted from a string.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					if (value == null)
						return "(none)";
					else if (value is DataTable)
					{
						DataTable table = (DataTable)value;
						return table.DataSet.Site.Name + " - " + table.TableName;
					}
					else if (value is IComponent && ((IComponent)value).Site != null)
					{
						return ((IComponent)value).Site.Name;
					}
					else
						return "";
				}
				else
					return base.ConvertTo (context, culture, value, destinationType);
			}

			#endregion
		}
		#endregion
    }
}
