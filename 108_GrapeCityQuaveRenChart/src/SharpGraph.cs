/*
 * Hosts a Windows Forms chart control that keeps its configuration in a GraphProperties object and
 * turns it into a layout tree for a GraphEngine before drawing. Painting runs OnPaint, then
 * SgDrawContent, then DrawContentInternal, which calls transferToCore only when the properties are
 * marked dirty and then asks the engine to draw. transferToCore nests docked titles and legends,
 * lays chart areas out in a column-major grid, and groups visible series into shared layers. The
 * generation counter is bumped by RefreshData and some setters, and every GetCoreObject and
 * GetCoreSeries call receives it. The image map filled while drawing drives hit testing and routes
 * mouse events to per-element handlers, with prevHandler and prevCme holding the element last
 * under the cursor.
 */
namespace GrapeCity.QuaveRen.Chart
{
	#region Using

	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Drawing.Text;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Xml;
	using System.IO;
	using System.Text;

	using System.Globalization;

	using GrapeCity.QuaveRen.Chart;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Internal;
	using GrapeCity.QuaveRen.Chart.Core;
	using GrapeCity.QuaveRen.Chart.Core.Objects;

	using GrapeCity.QuaveRen.Chart.Exchange;
	#endregion

	/// <summary>This class represents a chart control.
	/// It can be used as a design-time control (by dragging a chart 
	/// from the toolbar and positioning it over a form) or as a run-time control.
	/// To draw the chart on a Graphics device it is possible to use the DrawContent
	/// method of this class.
	/// </summary>

	[ToolboxBitmap(typeof(SharpGraph), "sharpgraph-icon-toolbox.ico")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ChartDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.3.21055.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[ToolboxItem(false)]
	public sealed partial class SharpGraph : Control, ISupportInitialize
	{

		#region Public Constructor & Destructor

		/// <summary>Creates instance of the chart.
		/// </summary>
		public SharpGraph()
		{
			// ResizeRedraw, UserPaint and AllPaintingInWmPaint make every resize repaint the whole
			// client area through OnPaint alone. SupportsTransparentBackColor must be set before
			// ResetContent, because Control rejects Color.Transparent as a back color without this
			// style.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			UpdateStyles();

			// ResetContent creates props, so it has to run before anything reads Backdrop, Series
			// or the other wrappers, which all dereference props.
			ResetContent();

			ValidateLicense();


			// The hover timer starts disabled; OnMouseMove arms it on entering a new element and
			// MouseHoverTimer disarms it after one tick.
			hoverTimer.Enabled = false;
			hoverTimer.Tick += new EventHandler(MouseHoverTimer);
			// This one ToolTip serves the whole control, and its text is set through
			// SetTooltipText; with ShowAlways false it is shown only while the form is active.
			systemTooltip = new ToolTip();
			systemTooltip.Active = true;
			systemTooltip.ShowAlways = false;

			_registeredComponents = new Dictionary<object, string>();
		}
		#region Properties for DataSource serialization

		/// <summary>
		/// Holds the user name and password given through SaveCredentials. When they are not empty,
		/// they are merged into the connection string of a SqlCommand data source on every read of
		/// DataSource or DataSourceDirect. Changing the data source clears them.
		/// </summary>
		private DataSourceCredentials _cachedCredentials;

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public object DataSourceDirect
		{
			// Unlike DataSource, this setter stores the value without validation and without
			// RefreshData, but it still drops the cached credentials so they are not applied to a
			// different command.
			get => SQLDataSourceWithCachedCredentials ?? dataSource;
			set
			{
				if (dataSource != value)
				{
					dataSource = value;
					_cachedCredentials.Clear();
				}
			}
		}

		/// <summary>
		/// Exposes the same dictionary instance that the constructor creates, not a copy.
		/// </summary>
		[Internal]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		internal IDictionary<object, string> RegisteredComponents => _registeredComponents;

		#endregion Properties for DataSource serialization

		/// <summary>Releases the unmanaged resources used by the chart and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>

		protected override void Dispose(bool disposing)
		{
			// Only the paint buffer bitmap is released here; the base class disposes the control's
			// own resources.
			if (disposing)
			{
				if (_paintBuffer != null)
					_paintBuffer.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Public Constructor & Destructor

		#region SharpGraph Data

		internal void ResetContent()
		{
			// Replacing props discards every title, series, area and legend at once. The fresh
			// collections below start empty, so until areas are added, the next transfer shows the
			// no-areas message.
			props = new GraphProperties(this);

			{
				// Written on base so that the overridden BackColor, whose setter ignores values,
				// is bypassed.
				base.BackColor = Color.Transparent;
				props.Titles = new TitlesCollection();
				Backdrop = new BackdropItem();
				Border = new Border();
				props.Series = new SeriesCollection();
				props.ChartAreas = new ChartAreasCollection();
				props.Legends = new LegendsCollection();

				// AutoRefresh, UIOptions, DeviceMode and ColorPalette are set to the same values
				// their DefaultValue attributes name.
				AutoRefresh = true;
				GridLayout = new GridLayout();
				UIOptions = GrapeCity.QuaveRen.Chart.UIOptions.None;
				DeviceMode = DeviceModes.None;
				ColorPalette = ColorPalette.Default;

			}

		}

		/// <summary>Call RefreshData to rebind chart with new data from it's data source.
		/// Rebinding is processed automatically if AutoRefresh property is set to true.
		/// </summary>
		/// <example>
		/// If SharpGraph and DataGrid controls share common data
		/// changes in data made from DataGrid will be reflected in SharpGraph only if RefreshData is called.
		/// </example>
		public void RefreshData()
		{
			// Bumping generation means every later GetCoreObject(generation) and
			// GetCoreSeries(generation, ...) call sees a new value. Each series also has its own
			// bind generation raised before props is marked dirty for the next draw.
			generation++;

			// enumerate all series and call IncreaseBindDataGeneration
			foreach (Series series in Series)
			{
				series.IncreaseBindDataGeneration(false);
			}

			((IGraphItem)props).IsDirty = true;
		}

		internal void SetTooltipText(string text)
		{
			// The text applies to the whole control, not to a single chart element.
			systemTooltip.SetToolTip(this, text);
		}

		#endregion SharpGraph Data

		#region SharpGraph Drawing

		/// <summary>Draws the chart area, titles and legends on the specified graphics.
		/// </summary>
		/// <param name="graphics">A device to draw chart content on.</param>
		/// <param name="rectangle">Specify the position and size of the content.</param>
		public void DrawContent(System.Drawing.Graphics graphics, Rectangle rectangle)
		{

			// Public entry for drawing onto any Graphics. It wraps the GDI+ graphics in a
			// translation device and, unlike SgDrawContent, does not attach an image map, so
			// drawing this way leaves hit testing unchanged.
			Internal.IRenderingDevice g = new Internal.TranslationDevice(new Internal.NativeGdi(graphics));

			// In BlackWhite device mode a ColorMapper is attached to the device; in any other mode
			// the mapper is set to null.
			g.ColorMapper = ((DeviceMode & DeviceModes.BlackWhite) != 0) ? new Internal.ColorMapper() : null;

			DrawContentInternal(g, rectangle, DrawParts.Chart);
		}

		internal void DrawContentInternal(Internal.IRenderingDevice g, Rectangle rectangle, DrawParts drawnItems)
		{
			// The input and output regions are sized from the rectangle's width and height alone.
			// Its X and Y reach the engine only through the Draw call below.
			g.InputRegion = new Bar(rectangle.Width, rectangle.Height, 100);
			g.OutputRegion = new Rectangle(0, 0, rectangle.Width, rectangle.Height);

			// The engine keeps the device between calls, and it is replaced on every draw, so
			// DrawContent and OnPaint can target different surfaces in turn.
			coreEngine.Device = g;
			try
			{
				// Transfer to the core happens only when something marked props dirty; clearing
				// the flag afterwards lets later draws reuse the existing layout tree. If
				// transferToCore throws, the flag stays set and the next draw tries again.
				if (((IGraphItem)props).IsDirty)
				{
					transferToCore(coreEngine);
					((IGraphItem)props).IsDirty = false;
				}

				coreEngine.Draw(rectangle, drawnItems);
			}
			catch (Exception ex)
			{
				// Any exception from the transfer or the drawing is rendered into the rectangle by
				// the engine instead of escaping the paint call.
				coreEngine.DrawException(ex, rectangle);
			}
		}

		private void SgDrawContent(System.Drawing.Graphics graphics, Rectangle rectangle, DrawParts drawItems)
		{
			TranslationDevice g = new TranslationDevice(new NativeGdi(graphics));

			// When the lowest flag bit of drawItems is set, the image map is emptied (or created
			// on first use) and handed to the device, so hit areas are rebuilt from this drawing.
			// Passes without that bit keep the previous map in place.
			if (((int)drawItems & 1) != 0)
			{
				var oldImageMap = _imageMap;

				if (oldImageMap != null)
					oldImageMap.Clear();
				else
					_imageMap = new ImageMap();
				g.ImageMap = _imageMap;
			}

			g.ColorMapper = ((DeviceMode & DeviceModes.BlackWhite) != 0) ? new Internal.ColorMapper() : null;

			DrawContentInternal(g, rectangle, drawItems);
		}

		/// <summary>
		/// Paints the control.
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Transparent backdrops rely on the framework's DoubleBuffer style and paint straight
			// to the screen. Opaque backdrops turn that style off and use the control's own
			// _paintBuffer bitmap instead.
			bool doubleBuffered = GetStyle(ControlStyles.DoubleBuffer);
			bool transparentContent = Backdrop.HasTransparency;

			// at first set control style depending on backdrop style
			if (doubleBuffered != transparentContent)
				SetStyle(ControlStyles.DoubleBuffer, Backdrop.HasTransparency);
			// at second check if we use our own buffer
			if (!Backdrop.HasTransparency)
			{
				// draw the chart on a buffer and then copy it to the screen
				bool needRepaint = ((IGraphItem)props).IsDirty;

				// The buffer is redrawn only when it does not exist yet or props are dirty;
				// otherwise a paint just copies the old bitmap. OnResize sets the dirty flag, so a
				// resize causes a redraw.
				if (_paintBuffer == null || needRepaint)
				{
					// The bitmap only grows. It is recreated when it is narrower or shorter than
					// the client area, and a larger one is kept after the control shrinks, because
					// DrawImage at 0,0 copies it whole and painting is clipped to the control.
					if (_paintBuffer == null || _paintBuffer.Width < ClientRectangle.Width || _paintBuffer.Height < ClientRectangle.Height)
					{
						if (_paintBuffer != null)
							_paintBuffer.Dispose();

						_paintBuffer = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, pe.Graphics);
					}

					System.Drawing.Graphics bufferGraphics = System.Drawing.Graphics.FromImage(_paintBuffer);

					// A picture backdrop may not cover the whole area when the picture is missing
					// or its alignment is neither Default nor Tiled. In that case the buffer is
					// first filled with the parent's back color, or the system Control color when
					// there is no parent, so the space around the picture looks see-through.
					if (Backdrop.Style == BackdropStyle.Picture
						&& (Backdrop.Picture == null || Backdrop.PictureAlignment != PicturePutStyle.Default && Backdrop.PictureAlignment != PicturePutStyle.Tiled))
					{
						// fill background with parent's color to make background picture transparent
						Color backColor = Parent != null ? Parent.BackColor : System.Drawing.Color.FromKnownColor(KnownColor.Control);

						using (Brush brush = new SolidBrush(backColor))
						{
							bufferGraphics.FillRectangle(brush, ClientRectangle);
						}
					}

					SgDrawContent(bufferGraphics, ClientRectangle, DrawParts.Chart);

					bufferGraphics.Dispose();
				}

				pe.Graphics.DrawImage(_paintBuffer, 0, 0);

				// Custom tooltips are drawn directly on the screen after the buffer copy, so they
				// can change on each paint without redrawing the buffered chart.
				if ((UIOptions & UIOptions.UseCustomTooltips) != 0)
				{
					SgDrawContent(pe.Graphics, ClientRectangle, DrawParts.Tooltips);
				}
			}
			else
			{
				// With a transparent backdrop the base paints first, and then DrawParts.All is
				// drawn straight onto the screen Graphics on every paint.
				base.OnPaint(pe);

				SgDrawContent(pe.Graphics, ClientRectangle, DrawParts.All);
			}

		}

		/// <summary>
		/// Paints the background of the control.
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			// The background is painted only for transparent backdrops; an opaque chart covers the
			// client area with its buffer, so painting the background as well would paint twice.
			if (Backdrop.HasTransparency)
				base.OnPaintBackground(pe);
		}

		/// <summary>
		/// Raises the Resize event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnResize(EventArgs e)
		{
			((IGraphItem)props).IsDirty = true;
			// props is marked dirty before base.OnResize, so the repaint that ResizeRedraw
			// triggers transfers the layout again at the new size instead of copying the stale
			// buffer.
			base.OnResize(e);
		}

		/// <summary>
		/// Rebuilds the engine's layout tree from the control's properties, and the order matters.
		/// Chart-level titles are nested first so they sit outermost, legends go inside them, and
		/// chart areas fill whatever inner region remains. Series come last because they need every
		/// area's layers and every legend's series views cleared first.
		/// </summary>
		internal void transferToCore(GraphEngine coreEngine)
		{
			DrawAreaRegion drawArea = coreEngine.DrawArea;
			drawArea.Backdrop = (CoreBackdrop)Backdrop.GetCoreObject(generation);

			DrawAreaRegion outerHolder = coreEngine.DrawArea;
			CoreBorder newBorder = Border.getCoreBorder(generation);
			outerHolder.Border = newBorder;

			// When a custom border drawer is set, it is wrapped and handed to the draw area.
			var customBorderDrawer = ChartCustomBorderDrawer;
			if (customBorderDrawer != null)
				coreEngine.DrawArea.CustomBorderDrawer = new CustomBorderDrawer(ChartCustomBorderDrawer);

			LayoutRegion innerArea = null;

			// Passing null as the area selects items docked to the whole chart. Each call returns
			// the innermost region left after docking, and that region becomes the container for
			// the next step.
			transferDockedObjects(Titles, null, coreEngine.DrawArea, out innerArea);
			transferDockedObjects(Legends, null, innerArea, out innerArea);

			// transfer unbound chart areas
			transferChartAreas(innerArea);

			// Legends floating over the whole chart (DockInsideArea with no DockArea) are overlaid
			// on the region that holds the areas. Layers and legend series views are then cleared
			// for all areas and legends before any series is transferred, because transferSeries
			// only appends and a legend collects views from several areas.
			transferFloatingLegends(null, innerArea);

			// clear series' layers
			foreach (ChartArea area in ChartAreas)
				((ChartAreaRegion)area.GetCoreObject(generation)).Layers.Clear();
			// clear legend's series views
			foreach (Legend legend in Legends)
				((LegendSeriesLayout)findLayoutObject(legend.GetCoreObject(generation) as LayoutRegion, typeof(LegendSeriesLayout))).SeriesViews.Clear();

			// now for each chart area transfer it's series
			foreach (ChartArea area in ChartAreas)
				transferSeries(area);

			coreEngine.IsLicenceValid = true;
		}

		/// <summary>
		/// Copies weight, style and color from one line to another; no other line settings are
		/// touched.
		/// </summary>
		void CopyLineProps(Line from, Line to)
		{
			to.Weight = from.Weight;
			to.Style = from.Style;
			to.Color = from.Color;
		}

		/// <summary>
		/// Doughnut, funnel and pyramid types, in 2D and 3D, count as one-figure charts;
		/// transferChartAreas uses this to decide wall hiding, depth ratio and rotation handling.
		/// </summary>
		internal static bool IsOneFigureChart(ChartType type)
		{
			switch (type)
			{
				case ChartType.Doughnut:
				case ChartType.Doughnut3D:
				case ChartType.Funnel:
				case ChartType.Funnel3D:
				case ChartType.Pyramid:
				case ChartType.Pyramid3D:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Lays chart areas out in GridLayout.Columns side-by-side columns, each a vertical stack
		/// of GridLayout.Rows cells, and nests each area's own docked titles and legends around it.
		/// </summary>
		internal void transferChartAreas(LayoutRegion chartAreasHolder)
		{
			// Collects the areas whose walls and axes will be hidden. An area qualifies when it
			// has a visible one-figure series and no visible series of any other type: the first
			// loop adds candidates, and the second removes any area that also shows, say, a line
			// series.
			ArrayList areasWithWalls = new ArrayList();

			// but exclude some areas from walls drawing routine
			foreach (Series series in Series)
				if (series.Visible && series.ChartArea != null && IsOneFigureChart(series.Type) && !areasWithWalls.Contains(series.ChartArea))
					areasWithWalls.Add(series.ChartArea);

			foreach (Series series in Series)
				if (series.Visible && series.ChartArea != null && !IsOneFigureChart(series.Type) && areasWithWalls.Contains(series.ChartArea))
					areasWithWalls.Remove(series.ChartArea);

			// then use the layout to solve area-to-areas parallel relations
			if (ChartAreas.Count == 0)
			{
				//show "no areas present" message
				chartAreasHolder.Layout = new StackLayout(StackLayout.Orientation.Vertical);
				// With no areas, a centred message sits between two spacers in a vertical stack,
				// which keeps it in the middle of the holder.
				var label = new TextRegion();
				label.Text = Globalization.SR.GetString("String_NoChartAreas"); //cannot be static because of run-time language setting
				label.IsVertical = false;
				label.Visible = true;
				label.Alignment = GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Center;
				chartAreasHolder.Layout.AddComponent(new SpacerRegion(), StackLayout.Alignment.Near);
				chartAreasHolder.Layout.AddComponent(label, StackLayout.Alignment.Near);
				chartAreasHolder.Layout.AddComponent(new SpacerRegion(), StackLayout.Alignment.Near);
			}
			else
			{
				chartAreasHolder.Layout = new StackLayout(StackLayout.Orientation.Horizontal);
				// Columns are the outer loop and rows the inner one, so areas fill the grid column
				// by column.
				for (int i = 0; i < GridLayout.Columns; i++)
				{
					LayoutRegion column = new SpacerRegion();
					chartAreasHolder.Layout.AddComponent(column, StackLayout.Alignment.Near);
					column.Layout = new StackLayout(StackLayout.Orientation.Vertical);
					for (int j = 0; j < GridLayout.Rows; j++)
					{
						LayoutRegion areaHolder = new SpacerRegion();
						// The index is column-major. With 3 rows, column 1 row 0 gives 1×3+0 = 3,
						// the fourth area. Cells past ChartAreas.Count stay empty spacers, and
						// areas beyond Columns×Rows are not placed at all.
						int chartAreaIndex = i * GridLayout.Rows + j;
						if (chartAreaIndex < ChartAreas.Count)
						{
							ChartArea chartArea = ChartAreas[chartAreaIndex];

							areaHolder.Layout = new StackLayout(StackLayout.Orientation.Vertical);
							LayoutRegion areaRendering = (LayoutRegion)chartArea.GetCoreObject(generation);
							ChartAreaRegion chartRendering = areaRendering as ChartAreaRegion;

							// Uses the set built at the top of the method.
							chartRendering.HideWallsAndAxes = areasWithWalls.Contains(chartArea);
							ChartType type;
							// NoFeetWorld is set only when every visible series in the area is a
							// Doughnut, or every one is a Doughnut3D; mixed areas never get it.
							bool hasSameSeriesType = AreAllSeriesHaveTheSameType(chartArea, out type);
							chartRendering.NoFeetWorld = hasSameSeriesType && (type == ChartType.Doughnut || type == ChartType.Doughnut3D);
							if (hasSameSeriesType && IsOneFigureChart(type))
							{
								// One-figure areas get a depth ratio of 0 for doughnuts and 1 for
								// the other types. The sign flip turns, for example,
								// RotationAngleX 30 with a VerticalRotation of 30 into -30; when
								// the signs differ, the angle is left alone.
								chartRendering.ZDepthRatio = chartRendering.NoFeetWorld ? 0 : 1;

								// invert values because in gui a vertical rotation from top to bottom is treated as negative value
								if (Math.Sign(chartRendering.RotationAngleX) == Math.Sign(chartArea.Projection.VerticalRotation))
									chartRendering.RotationAngleX *= -1;
							}

							// transfer docked titles and legends of the chart area
							LayoutRegion outerRegion = new LayoutRegion();
							// Titles and then legends docked to this area are nested inside a
							// fresh outer region; when there are none, transferDockedObjects
							// returns the same region it was given.
							LayoutRegion innerRegion = null;
							transferDockedObjects(Titles, chartArea, outerRegion, out innerRegion);
							transferDockedObjects(Legends, chartArea, innerRegion, out innerRegion);

							// place the chart area into its holder
							if (outerRegion == innerRegion && !isAnyFloatingLegendDocked(chartArea))
							{
								// The area is added directly only when it has no docked items and
								// no floating legends. The floating-legend check matters because
								// transferFloatingLegends below needs innerRegion to have a
								// layout, and only the other branch gives it one.
								areaHolder.Layout.AddComponent(areaRendering, StackLayout.Alignment.Near);
							}
							else
							{
								// Otherwise the area rendering goes inside the innermost region,
								// and the whole nested outer region goes into the grid cell.
								innerRegion.Layout = new StackLayout(StackLayout.Orientation.Vertical);
								innerRegion.Layout.AddComponent(areaRendering, StackLayout.Alignment.Near);
								areaHolder.Layout.AddComponent(outerRegion, StackLayout.Alignment.Near);
							}


							// process legends docked inside the area
							transferFloatingLegends(chartArea, innerRegion);
						}
						// add area holder to chart area holders
						column.Layout.AddComponent(areaHolder, StackLayout.Alignment.Near);
					}
				}
			}
		}

		/// <summary>
		/// Configures the legend's series layout and, for legends docked at an edge, wraps it with
		/// spacers so it aligns along that edge. A positive column count wins over rows. With
		/// neither set, a horizontal legend gets at most 2 rows and a vertical one at most 2
		/// columns, with the other count set to 0.
		/// </summary>
		internal LayoutElement transferLegendSpecificData(Legend legend, LayoutRegion coreObject, bool isHorizontal)
		{
			// Expects the legend's core object to have a LegendSeriesLayout among its layout
			// components; findLayoutObject returns null when it has none.
			LegendSeriesLayout seriesLayout = findLayoutObject(coreObject, typeof(LegendSeriesLayout)) as LegendSeriesLayout;
			seriesLayout.IsHorizontal = isHorizontal;
			if (legend.GridLayout.Columns > 0)
			{
				seriesLayout.MaxColumnCount = legend.GridLayout.Columns;
				seriesLayout.MaxRowCount = 0;
			}
			else if (legend.GridLayout.Rows > 0)
			{
				seriesLayout.MaxRowCount = legend.GridLayout.Rows;
				seriesLayout.MaxColumnCount = 0;
			}
			else
			{
				seriesLayout.MaxRowCount = seriesLayout.IsHorizontal ? 2 : 0;
				seriesLayout.MaxColumnCount = seriesLayout.IsHorizontal ? 0 : 2;
			}

			// Floating legends are returned bare, because the caller positions them with a
			// FloatingAlignment instead of stacking them.
			if (legend.DockInsideArea)
				return coreObject;

			var outerRegion = new LayoutRegion();
			outerRegion.Layout = new StackLayout(isHorizontal ? StackLayout.Orientation.Horizontal : StackLayout.Orientation.Vertical);

			// Top alignments drop the leading spacer and bottom alignments drop the trailing one.
			// So TopLeft pushes the legend to the start, BottomRight pushes it to the end, and any
			// other alignment centres it between two equal spacers.
			if (legend.Alignment != Alignment.TopRight && legend.Alignment != Alignment.TopLeft)
				outerRegion.Layout.AddComponent(new SpacerRegion(50), StackLayout.Alignment.Near); // Proportion is 50 units
			outerRegion.Layout.AddComponent(coreObject, StackLayout.Alignment.Near);
			if (!(legend.Alignment == Alignment.BottomRight || legend.Alignment == Alignment.BottomLeft))
				outerRegion.Layout.AddComponent(new SpacerRegion(50), StackLayout.Alignment.Near); // Proportion is 50 units

			// The wrapper takes the legend's visibility, so hiding the legend hides the wrapper
			// too.
			outerRegion.Visible = legend.Visible;

			return outerRegion;
		}

		/// <summary>
		/// True when any legend floats inside the given area; passing null asks about legends
		/// floating over the whole chart.
		/// </summary>
		internal bool isAnyFloatingLegendDocked(ChartArea areaDocked)
		{
			foreach (Legend legend in Legends)
				if (legend.DockInsideArea)
				{
					if (legend.DockArea == areaDocked)
						return true;
				}
			return false;
		}

		/// <summary>
		/// Adds each legend that floats in areaDocked to container's layout. It is oriented
		/// horizontally when docked Top or Bottom and placed by its Alignment, cast to the core
		/// enum, plus MarginX and MarginY. container.Layout must already exist.
		/// </summary>
		internal void transferFloatingLegends(ChartArea areaDocked, LayoutRegion container)
		{
			foreach (Legend legend in Legends)
				if (legend.DockInsideArea)
				{
					ChartArea area = legend.DockArea;
					if (area == areaDocked)
					{
						LayoutElement coreObject = (LayoutElement)legend.GetCoreObject(generation);
						IDockable dockable = legend;
						var isHorizontal = dockable.Docking == DockType.Top || dockable.Docking == DockType.Bottom;

						coreObject = transferLegendSpecificData(legend, coreObject as LayoutRegion, isHorizontal);
						container.Layout.AddComponent(coreObject as LayoutRegion, new FloatingAlignment((GrapeCity.QuaveRen.Chart.Core.Objects.Alignment)legend.Alignment, legend.MarginX, legend.MarginY));
					}
				}
		}

		/// <summary>
		/// Returns the first layout component whose runtime type equals type exactly, so subclasses
		/// do not match. Returns null when the region has no layout or nothing matches.
		/// </summary>
		internal object findLayoutObject(LayoutRegion region, Type type)
		{
			if (region.Layout == null)
				return null;
			foreach (object comp in region.Layout.Components)
			{
				if (comp.GetType() == type)
					return comp;
			}
			return null;
		}

		/// <summary>
		/// Nests the docked items of one collection around a shrinking inner region. Consecutive
		/// items with the same orientation share one stack; when the orientation changes, the
		/// current stack is closed with a new inner layer that receives the next stack. Example:
		/// titles Top, Bottom, Left give a vertical stack [Top, inner, Bottom] whose inner holds a
		/// horizontal stack [Left, inner2], and inner2 is returned.
		/// </summary>
		internal void transferDockedObjects(System.Collections.ICollection objects, ChartArea areaDocked, LayoutRegion region, out LayoutRegion innerRegion)
		{
			// No item can have the orientation obtained by casting -1, so the first item always
			// opens a stack.
			var lastDocking = (StackLayout.Orientation)(-1);
			var layoutToAddTo2 = region;
			// Any earlier layout on region is discarded; when no item matches, the layout stays
			// null and region itself is returned.
			layoutToAddTo2.Layout = null;
			var objectList = new ArrayList();
			var orderMap = new Hashtable();

			foreach (IDockable item in objects)
			{
				// Skips items docked elsewhere and legends floating inside an area, which
				// transferFloatingLegends handles.
				if (item.DockArea != areaDocked || (item is Legend && (item as Legend).DockInsideArea))
					continue;

				var currentDocking = item.Docking == DockType.Top || item.Docking == DockType.Bottom ? StackLayout.Orientation.Vertical : StackLayout.Orientation.Horizontal;

				var coreObject = (LayoutElement)(item as DrawCustomizableItem).GetCoreObject(generation);

				// Titles docked Left or Right are drawn vertically. Legends get their series
				// layout and spacer wrapper, horizontal when docked Top or Bottom.
				if (coreObject is TextRegion)
					(coreObject as TextRegion).IsVertical = currentDocking == StackLayout.Orientation.Horizontal;
				else if (item is Legend)
					coreObject = transferLegendSpecificData(item as Legend, coreObject as LayoutRegion, currentDocking == StackLayout.Orientation.Vertical);

				if (lastDocking != currentDocking)
				{
					if (layoutToAddTo2.Layout != null)
					{
						var outerLayer = new LayoutRegion();
						objectList.Add(outerLayer);
						orderMap[outerLayer] = 1;
						orderedAddComponents(layoutToAddTo2.Layout, objectList, orderMap);
						objectList.Clear();
						orderMap.Clear();
						layoutToAddTo2 = outerLayer;
					}
					layoutToAddTo2.Layout = new StackLayout(currentDocking);
					lastDocking = currentDocking;
				}

				objectList.Add(coreObject);
				// Top and Left items come before the inner region, and Bottom and Right items
				// after it.
				orderMap[coreObject] = (item.Docking == DockType.Top || item.Docking == DockType.Left) ? 0 : 2;
			}

			// The last stack is closed the same way, so whenever at least one item was placed, the
			// returned inner region is a new empty LayoutRegion.
			if (layoutToAddTo2.Layout != null)
			{
				var innerLayer = new LayoutRegion();
				objectList.Add(innerLayer);
				orderMap[innerLayer] = 1;
				orderedAddComponents(layoutToAddTo2.Layout, objectList, orderMap);
				objectList.Clear();
				orderMap.Clear();
				layoutToAddTo2 = innerLayer;
			}

			innerRegion = layoutToAddTo2;

		}
		/// <summary>
		/// Adds the visible series bound to one area as series views. Series with the same X axis,
		/// Y axis, effective chart type and z-order share a core layer. Afterwards each drawn view
		/// is registered with its series' legend.
		/// </summary>
		internal void transferSeries(ChartArea areaBound)
		{
			ChartType type;
			bool areAllSeriesHaveTheSameType = AreAllSeriesHaveTheSameType(areaBound, out type);

			ChartAreaRegion renderingCore = (ChartAreaRegion)areaBound.GetCoreObject(generation);

			Hashtable seriesRendering2dTable = new Hashtable();

			// The area's main X axis loses its point-name provider; the loop below gives each X
			// axis still lacking one the provider of the first series that uses it. Axes are
			// inverted when exactly one of SwapAxesDirection and a horizontal common type holds,
			// so swap on with all-HorizontalBar series cancels to no inversion.
			CoreAxis scaleX = renderingCore.AxisX as CoreAxis;
			if (scaleX != null && scaleX.DataPointNameProvider != null)
				scaleX.DataPointNameProvider = null;


			// setting orientation of the axes for the series
			areaBound.SetInversedAxes(areaBound.SwapAxesDirection ^ DisplayHorizontally(areaBound));

			// transferring series
			for (int i = 0; i < Series.Count; i++)
			{
				Series s = Series[i];
				// Hidden series are skipped entirely, but their dirty flag is still cleared here.
				if (!s.Visible)
				{
					((IGraphItem)s).IsDirty = false;
					continue;
				}
				if (s.ChartArea != areaBound)
				{
					continue;
				}

				ChartType chartType = s.Type;


				// DisplayHorizontally is false for mixed-type areas, so horizontal bars in such an
				// area are mapped to the Bar2D and Bar3D types.
				if (!areAllSeriesHaveTheSameType)
				{
					switch (chartType)
					{
						case ChartType.HorizontalBar:
							chartType = ChartType.Bar2D;
							break;
						case ChartType.HorizontalBar3D:
							chartType = ChartType.Bar3D;
							break;
					}
				}

				// With walls hidden, every series gets z-order 0.5, so series of one type share a
				// layer whatever ZOrder they set.
				float zOrder = renderingCore.HideWallsAndAxes ? 0.5f : s.ZOrder;

				// Series with equal axes, mapped type and z-order hit the same table entry and
				// share a layer. A ClusteredBar series always gets a new layer, which replaces the
				// table entry.
				var keyForRendering = new Series2DKey(s.AxisX, s.AxisY, chartType, zOrder);

				SeriesLayer layer = (SeriesLayer)seriesRendering2dTable[keyForRendering];
				if (layer == null || s.Type == ChartType.ClusteredBar)
				{
					layer = s.createCoreLayer(this, generation, areaBound.SeriesLine);
					layer.Z = zOrder;

					renderingCore.Layers.Add(layer);
					seriesRendering2dTable[keyForRendering] = layer;
				}

				s.PrepareCustomDrawings(layer);

				// Annotation planes of several series in one layer are merged: the first plane is
				// taken as it is, and later ones append their annotations to it.
				if (s.Annotations != null)
				{
					var annotationsPlane = s.Annotations.getCoreAnnotationPlane(generation);
					if (annotationsPlane != null)
					{
						if (layer._annotations == null)
							layer._annotations = annotationsPlane;
						else
							layer._annotations.Annotations.AddRange(annotationsPlane.Annotations.ToArray());
					}
				}

				// The series index and the layer are passed along; the legend pass below makes the
				// same call to match views back to series.
				SeriesView seriesRendering = s.GetCoreSeries(generation, i, layer);
				layer.SeriesViews.Add(seriesRendering);

				CoreAxis axisX = s.AxisX.GetCoreObject(generation) as CoreAxis;
				if (axisX != null && axisX.DataPointNameProvider == null)
				{
					axisX.DataPointNameProvider = seriesRendering.PointNameProvider;
				}

				// Anti-aliasing is merged upward. Graphics plus Text becomes Both; otherwise the
				// layer keeps the larger of its own mode and the series' mode in enum order.
				if (layer.AAMode == AntiAliasMode.Graphics && s.AntiAliasMode == AntiAliasMode.Text)
					layer.AAMode = AntiAliasMode.Both;
				else if (s.AntiAliasMode > layer.AAMode)
					layer.AAMode = s.AntiAliasMode;
			}

			// AutoLayoutZ runs after every layer of the area exists, so z positions are assigned
			// over the full set of layers.
			renderingCore.Layers.AutoLayoutZ();


			// Only views that the renderer's filtering keeps reach a legend. Each view is matched
			// back to its Series by asking every series for its core view with the current
			// generation and comparing references, which costs one call per series for each view.
			for (int layerIdx = 0; layerIdx < renderingCore.Layers.Count; layerIdx++)
			{
				SeriesLayer layer = renderingCore.Layers.Item(layerIdx);
				foreach (SeriesView series in layer.Renderer.GetFilteredSeriesColl())
				{
					// find layer's series in chart series collection
					Series seriesFound = null;
					bool match = false;
					for (int i = 0; i < this.Series.Count; i++)
					{
						seriesFound = this.Series[i];
						SeriesView tmpSeries = seriesFound.GetCoreSeries(generation, i, layer);
						if (series == tmpSeries)
						{
							match = true;
							break;
						}
					}

					// Views that match no series, or whose series has no legend, are not listed in
					// any legend.
					if (match && seriesFound.Legend != null)
					{
						LegendSeriesLayout axis = (LegendSeriesLayout)findLayoutObject(seriesFound.Legend.GetCoreObject(generation) as LayoutRegion, typeof(LegendSeriesLayout));
						axis.SeriesViews.Add(series);
					}
				}
			}

		}

		/// <summary>
		/// Adds objects in three passes, order 0 then 1 then 2, keeping list order within each
		/// pass. For example, [Bottom(2), Top(0), inner(1)] is added as Top, inner, Bottom. Every
		/// entry must be a LayoutRegion with a value in orderMap.
		/// </summary>
		internal void orderedAddComponents(StackLayout layout, ArrayList objectList, Hashtable orderMap)
		{
			// Add subobjects sorted by order: objects before the inner region (0), the inner region (1), objects after it (2)

			for (int order = 0; order < 3; ++order)
				foreach (LayoutRegion subobject in objectList)
				{
					if ((int)orderMap[subobject] != order)
						continue;
					layout.AddComponent(subobject, StackLayout.Alignment.Near);
				}
		}

		/// <summary>
		/// Hash key that groups series into shared layers. Both axes are compared by reference, and
		/// two NaN z-orders count as equal.
		/// </summary>
		private class Series2DKey
		{
			private Series2DKey() { }
			public Series2DKey(AxisBase axisX, AxisBase axisY, ChartType chartType, float zOrder)
			{
				this.axisX = axisX;
				this.axisY = axisY;
				this.chartType = chartType;
				this.zOrder = zOrder;
			}

			public override bool Equals(object obj)
			{
				Series2DKey key2 = obj as Series2DKey;
				if (obj == null)
					return base.Equals(obj);
				AxisBase axisX1 = axisX, axisX2 = key2.axisX;
				if (axisX1 != axisX2)
					return false;
				if (axisY != key2.axisY)
					return false;
				if (chartType != key2.chartType)
					return false;
				if (zOrder != key2.zOrder)
				{
					if (float.IsNaN(zOrder))
						return float.IsNaN((key2.zOrder));
					return false;
				}
				return true;
			}

			public override int GetHashCode()
			{
				// The component hashes are XOR-ed, and null axes are left out.
				int hash = chartType.GetHashCode() ^ zOrder.GetHashCode();
				if (axisX != null)
					hash ^= axisX.GetHashCode();
				if (axisY != null)
					hash ^= axisY.GetHashCode();
				return hash;
			}

			AxisBase axisX, axisY;
			ChartType chartType;
			float zOrder;
		}

		/// <summary>
		/// True only when every visible series in the area has one type and that type is
		/// HorizontalBar, HorizontalBar3D, Gantt or Gantt3D.
		/// </summary>
		private bool DisplayHorizontally(ChartArea chartArea)
		{
			ChartType commonType;
			bool seriesHaveCommonType = AreAllSeriesHaveTheSameType(chartArea, out commonType);
			return (seriesHaveCommonType && (
				commonType == ChartType.HorizontalBar || commonType == ChartType.HorizontalBar3D
				|| commonType == ChartType.Gantt || commonType == ChartType.Gantt3D
				));
		}

		/// <summary>
		/// Scans the visible series of the area. The first one fixes commonType, and the scan stops
		/// at the first differing type, returning false with the first series' type. With no
		/// visible series it returns true and chartType stays the -1 sentinel.
		/// </summary>
		private bool AreAllSeriesHaveTheSameType(ChartArea areaBound, out ChartType chartType)
		{
			bool matchForSeriesType = true;
			ChartType commonType = (ChartType)(-1);
			for (int i = 0; i < Series.Count; i++)
			{
				Series s = Series[i];
				if (s.Visible && s.ChartArea == areaBound)
				{
					if ((int)commonType < 0) // if not initialized
						commonType = s.Type;
					else if (commonType != s.Type)
					{
						matchForSeriesType = false;
						break;
					}
				}
			}
			chartType = commonType;
			return matchForSeriesType;
		}

		#endregion SharpGraph Drawing



		#region SharpGraph public properties

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_Backdrop")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(BackdropItem), "(Default)")]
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

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_Border")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(Border), "(Default)")]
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

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_Titles")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TitlesCollection Titles
		{
			get
			{
				return props.Titles;
			}
		}

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_Series")]

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SeriesCollection Series
		{
			get
			{
				return props.Series;
			}
		}

		/// <summary>
		/// On each read, when the data source is a SqlCommand with a connection and cached
		/// credentials exist, this builds a new SqlCommand. The command text is copied and the
		/// connection string is rebuilt with UserID and Password replaced. Otherwise it returns
		/// null, so the getters fall back to the stored data source.
		/// </summary>
		private object SQLDataSourceWithCachedCredentials
		{
			get => dataSource is SqlCommand sqlCommand && sqlCommand.Connection != null && !_cachedCredentials.AreEmpty
				? new SqlCommand(sqlCommand.CommandText, new SqlConnection(new SqlConnectionStringBuilder(sqlCommand.Connection.ConnectionString) { UserID = _cachedCredentials.UserName, Password = _cachedCredentials.Password }.ConnectionString))
				: null;
		}

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_DataSource")]
		[RefreshProperties(RefreshProperties.All)]
		[Internal]
		[DefaultValue(null)]
		[TypeConverter(typeof(DataSourceConverter))]
		public object DataSource
		{
			// Setting validates the value through BindingUtil.CheckDataSource and each series'
			// CheckPropertiesValidity. On ArgumentException the previous source is restored and
			// the exception rethrown. Between BeginInit and EndInit all checks are skipped and the
			// value is stored as it is.
			get => SQLDataSourceWithCachedCredentials ?? dataSource;
			set
			{
				if (dataSource != value)
				{
					if (!props.IsSupressInitialize)
					{
						if (value != null)
						{
							BindingUtil.CheckDataSource(value);
						}
						var prevDataSource = dataSource;
						try
						{
							dataSource = value;
							foreach (Series series in Series)
								series.CheckPropertiesValidity();
						}
						catch (ArgumentException ex)
						{
							dataSource = prevDataSource;
							throw ex;
						}

						// After a successful switch, tooltip and marker label formats that no
						// longer validate are reset to the plain value format instead of failing.
						foreach (Series series in Series)
						{
							if (series.Tooltip != null)
							{
								try
								{
									series.Tooltip.CheckPropertiesValidity();
								}
								catch (ArgumentException)
								{
									series.Tooltip.Format = "{Value}";
								}
							}
							if (series.Marker != null && series.Marker.Label != null)
							{
								try
								{
									series.Marker.Label.CheckPropertiesValidity();
								}
								catch (ArgumentException)
								{
									series.Marker.Label.Format = "{Value}";
								}
							}
						}
					}
					else
						dataSource = value;

					// Both branches end with a rebind and drop the cached credentials; setting the
					// same reference does nothing at all.
					RefreshData();
					_cachedCredentials.Clear();
				}
			}
		}

		/// <summary>
		/// Replaces the cached user name and password, which apply to later DataSource reads until
		/// the data source changes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void SaveCredentials(string username, string password) => _cachedCredentials = new DataSourceCredentials(username, password);


		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_ChartAreas")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ChartAreasCollection ChartAreas
		{
			get
			{
				return props.ChartAreas;
			}
		}

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_GridLayout")]
		[DefaultValue(typeof(GridLayout), "1; 1")]
		public GridLayout GridLayout
		{
			get
			{
				return props.GridLayout;
			}
			set
			{
				props.GridLayout = value;
			}
		}

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_Legends")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LegendsCollection Legends
		{
			get
			{
				return props.Legends;
			}
		}

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_AutoRefresh")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(true)]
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

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_UIOptions")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(GrapeCity.QuaveRen.Chart.UIOptions.None)]
		public UIOptions UIOptions
		{
			get
			{
				return props.UIOptions;
			}
			set
			{
				// A real change advances generation so core objects are requested with a new
				// value; setting the same value leaves generation alone.
				if (props.UIOptions != value)
					++generation; // to repaint surface with toltips if needed
				props.UIOptions = value;
			}
		}

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_DeviceMode")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(GrapeCity.QuaveRen.Chart.DeviceModes.None)]
		public DeviceModes DeviceMode
		{
			get
			{
				return props.DeviceMode;
			}
			set
			{
				props.DeviceMode = value;
			}
		}

		[DefaultValue(null)]
		[Internal]
		[Browsable(false)]
		public ICustomBorderDrawer ChartCustomBorderDrawer
		{
			get
			{
				return chartCustomBorderDrawer;
			}
			// Marks props dirty so the next draw runs transferToCore and picks up the new drawer.
			set
			{
				((IGraphItem)props).IsDirty = true;
				chartCustomBorderDrawer = value;
			}
		}

		[DefaultValue(null)]
		[Internal]
		[Browsable(false)]
		public ICustomBorderDrawer AreaCustomBorderDrawer
		{
			get
			{
				return areaCustomBorderDrawer;
			}
			// Marks props dirty in the same way as ChartCustomBorderDrawer.
			set
			{
				((IGraphItem)props).IsDirty = true;
				areaCustomBorderDrawer = value;
			}
		}

		[LocalizedCategory("Chart")]
		[LocalizedDescription("SharpGraph_ColorPalette")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(ColorPalette), "Default")]
		[TypeConverter(typeof(ColorPaletteTypeConverter))]
		public ColorPalette ColorPalette
		{
			get
			{
				return props.ColorPalette;
			}
			set
			{
				// A palette change also advances generation, as a UIOptions change does.
				if (props.ColorPalette != value)
					++generation;
				props.ColorPalette = value;
			}
		}

		[Browsable(false)]
		public bool IsDesignMode
		{
			get
			{
				return props.IsDesignMode;
			}
			set
			{
				props.IsDesignMode = value;
			}
		}

		/// <summary>
		/// Sets both props.IsDesignMode and the isDesignMode field that makes the mouse overrides
		/// pass events straight to the base class; the IsDesignMode property changes only props.
		/// </summary>
		public void SetDesignMode(bool isDesignMode)
		{
			if (props != null)
				props.IsDesignMode = isDesignMode;

			this.isDesignMode = isDesignMode;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IChartDesigner CurrentDesigner
		{
			get
			{
				return designer;
			}
			set
			{
				// Attaching a designer turns the mouse-handling design mode on and detaching turns
				// it off; props.IsDesignMode is not touched.
				designer = value;
				isDesignMode = (designer != null);
			}
		}


		#endregion SharpGraph public properties

		#region Properties for suppressing inheritance of properties of Control base class
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Color BackColor
		{
			// Reports Transparent while the backdrop has transparency. The setter ignores every
			// value, so the backdrop alone decides the color.
			get
			{
				if (Backdrop != null && Backdrop.HasTransparency)
					return Color.Transparent;
				return base.BackColor;
			}
			set { }
		}

		[DefaultValue(null)]
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[Browsable(false)]
		public string AccessibleDescription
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

		[DefaultValue(null)]
		[EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[Browsable(false)]
		public string AccessibleName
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

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public AccessibleRole AccessibleRole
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

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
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
		/// The font lives in this field, defaulting to Arial 9, and these accessors never read or
		/// update the base control's font.
		/// </summary>
		Font _font = new Font("Arial", 9);
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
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

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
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

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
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

		[LocalizedCategory("Chart")]
		[Internal]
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

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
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

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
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

		#endregion Properties for suppressing inheritance of properties of Control base class



		#region Load & Save functions
		/// <summary>
		/// Passes true as the value-binding flag, the same flag SaveXml passes as
		/// keepValueBindings.
		/// </summary>
		public void WriteXml(XmlElement controlNode)
		{
			Exchange.Persistence.ToXml(this, controlNode, true);
		}

		public void ReadXml(XmlElement controlNode)
		{
			Exchange.Persistence.FromXml(this, controlNode);
		}
		#endregion Load & Save functions

		#region Quick Save & Load functions
		/// <summary>
		/// Writes the chart as XML prefixed with its byte length as a 32-bit integer, the format
		/// QuickLoad reads. The length comes from stream.Length because GetBuffer can return a
		/// larger array with unused bytes at the end.
		/// </summary>
		public void QuickSave(BinaryWriter binWriter)
		{
			XmlDocument xmlDoc = new XmlDocument();

			XmlElement node = xmlDoc.CreateElement("SharpGraph");
			xmlDoc.AppendChild(node);

			Persistence.ToXml(this, node, true);

			MemoryStream stream = new MemoryStream();
			xmlDoc.Save(stream);

			byte[] buffer = stream.GetBuffer();

			int count = (int)stream.Length;

			binWriter.Write(count);
			binWriter.Write(buffer, 0, count);
		}


		/// <summary>
		/// Reads the length prefix and then exactly that many bytes, so other data can follow in
		/// the same stream. The XmlResolver is cleared so external resources referenced by the XML
		/// are not fetched.
		/// </summary>
		public void QuickLoad(BinaryReader binReader)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			int count = binReader.ReadInt32();
			MemoryStream stream = new MemoryStream(binReader.ReadBytes(count));

			xmlDoc.Load(stream);

			// Expects the first child to be the root element that QuickSave wrote.
			XmlElement node = xmlDoc.FirstChild as XmlElement;

			Persistence.FromXml(this, node);
		}

		#endregion Quick Save & Load functions

		#region DesignTime Support

		/// <summary>
		/// Looks for a designer host on this control's site first, then on the site of ParentHost
		/// when that is a sited component; returns null when neither provides one.
		/// </summary>
		internal IDesignerHost GetDesignerHost()
		{
			IDesignerHost designerHost = (GetService(typeof(IDesignerHost)) as IDesignerHost);

			if (designerHost == null)
			{
				IComponent component = ParentHost as IComponent;
				if ((component != null) && (component.Site != null))
				{
					designerHost = (component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost);
				}
			}
			return designerHost;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnContextMenu(Point p)
		{
			// Finds the element under the point and hands it to a new CommandHandler. Without an
			// image map nothing happens, and a point outside any Item leaves the handler's Item
			// null.
			if (_imageMap != null)
			{
				ImageMapArea area = _imageMap.FindArea(p.X, p.Y);
				CommandHandler com = new CommandHandler(this, null);
				if (area != null)
				{
					Item item = area.Handler as Item;
					if (item != null)
					{
						com.Item = item;
						return;
					}
				}
				com.Item = null;
			}
		}

		/// <summary>
		/// For each series, bindings that fail checkDataBinding with an ArgumentException are
		/// cleared, and tooltip or marker label formats that fail validation fall back to the plain
		/// value format.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearInvalidBindings()
		{

			foreach (Series series in this.Series)
			{
				try
				{
					series.checkDataBinding(this, 0);
				}
				catch (ArgumentException)
				{
					series.ClearValueMembers();
				}

				if (series.Tooltip != null)
				{
					try
					{
						series.Tooltip.CheckPropertiesValidity();
					}
					catch (ArgumentException)
					{
						series.Tooltip.Format = "{Value}";
					}
				}

				if (series.Marker != null && series.Marker.Label != null)
				{
					try
					{
						series.Marker.Label.CheckPropertiesValidity();
					}
					catch (ArgumentException)
					{
						series.Marker.Label.Format = "{Value}";
					}
				}
			}
		}

		internal bool HideWizard { get; set; } = false;


		/// <summary>
		/// Auto-start is on unless HideWizard is set or the user registry value AutoRunWizard
		/// exists and is 0. A missing key, a missing value or any read error keeps it on.
		/// </summary>
		private bool isWizardAutoStart()
		{
			if (HideWizard)
				return false;
			bool res = true;
			try
			{
				using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GrapeCity\QuaveRen\v14\Windows"))
				{
					if (rk != null)
						res = ((int)rk.GetValue("AutoRunWizard", 1) != 0);
				}
			}
			catch (Exception)
			{
				// nop
			}
			return res;
		}

		/// <summary>
		/// Do an action
		/// </summary>
		/// <param name="command"></param>
		/// <param name="parameters">Parameters are used to be passed between dialogs</param>
		public void DoCommand(UICommand command, params object[] parameters)
		{
			// call IChartDesigner.RaiseChanging to let the designer registering "Modify" event
			// and save transaction for Undo command.
			bool mustCallDesignerRaiseChanged = false;
			// The finally block pairs RaiseChanging with RaiseChanged even when a command throws;
			// RefreshData and SaveXml call neither.
			try
			{
				switch (command)
				{
					case UICommand.RefreshData:
						RefreshData();
						break;
					case UICommand.Clear:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							mustCallDesignerRaiseChanged = true;
						}
						ResetContent();

						break;
					case UICommand.New:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							mustCallDesignerRaiseChanged = true;
						}
						{
							String nameSpace = GetType().Namespace;
							System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
							// The template is read from the resource set named after this
							// namespace plus Control.ControlTemplates, for the current culture.
							// Content is reset before the template is applied, and the wizard may
							// open afterwards.
							System.Resources.ResourceManager rm = new System.Resources.ResourceManager(nameSpace + ".Control.ControlTemplates", assembly);
							String bodyOfControl = rm.GetString("defaultTemplate", System.Globalization.CultureInfo.CurrentCulture);
							XmlDocument xmlDoc = new XmlDocument();
							StringReader stringReader = new StringReader(bodyOfControl);
							xmlDoc.Load(stringReader);
							ResetContent();
							Exchange.Persistence.FromXml(this, xmlDoc.DocumentElement);
							if (isWizardAutoStart())
							{
								CommandHandler ch = new CommandHandler(this, null);
								ch.DisplayWizardForm(parameters);
							}
						}
						break;
					case UICommand.OpenXml:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							mustCallDesignerRaiseChanged = true;
						}
						OpenFileDialog openFileChartXml = new OpenFileDialog();
						openFileChartXml.Filter = Globalization.SR.GetString("SharpGraph_FileFilter");
						if (openFileChartXml.ShowDialog() == DialogResult.OK)
						{
							// Content is reset before loading so nothing from the previous chart
							// remains, and the loaded chart is transferred to the engine at once.
							ResetContent();
							Exchange.Persistence.FromXml(this, openFileChartXml.FileName);

							transferToCore(coreEngine);
						}
						break;
					case UICommand.SaveXml:
						SaveFileDialog saveFileChartXml = new SaveFileDialog();
						saveFileChartXml.Filter = Globalization.SR.GetString("SharpGraph_FileFilter");
						if (saveFileChartXml.ShowDialog() == DialogResult.OK)
						{
							bool keepValueBindings = true;
							Exchange.Persistence.ToXml(this, saveFileChartXml.FileName, keepValueBindings);
						}
						break;
					case UICommand.Designer:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							mustCallDesignerRaiseChanged = true;
						}
						{
							CommandHandler ch = new CommandHandler(this, null);
							ch.DisplayCustomizeForm(parameters);
						}
						break;
					case UICommand.Wizard:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							mustCallDesignerRaiseChanged = true;
						}
						{
							CommandHandler ch = new CommandHandler(this, null);
							ch.DisplayWizardForm(parameters);
						}
						break;
					default:
						// An unknown command value throws, and RaiseChanged is not called because
						// RaiseChanging was not.
						throw new InvalidEnumArgumentException("command", (int)command, typeof(UICommand));
				}
			}
			finally
			{
				if (mustCallDesignerRaiseChanged)
					CurrentDesigner.RaiseChanged();
			}
		}

		/// <summary>
		/// Returns the Item drawn at the point with its item index, which is -1 when the area has
		/// no draw parameters. Returns null when there is no image map, no area, or the handler is
		/// not an Item.
		/// </summary>
		public HitTest HitTest(int x, int y)
		{
			HitTest handlerToReturn = null;
			if (_imageMap != null)
			{
				ImageMapArea area = _imageMap.FindArea(x, y);
				if (area != null)
				{
					int i = -1;
					Item item = area.Handler as Item;
					if (area.DrawParams != null)
						i = (area.DrawParams.ItemIndex);
					if (item != null)
						handlerToReturn = new HitTest(item, i);
				}
			}
			return handlerToReturn;
		}

		#endregion DesignTime Support


		/// <summary>
		/// The handler and event args of the element last seen under the cursor. They drive
		/// enter/leave pairing, hover, and event routing while the mouse is captured.
		/// </summary>
		IMouseHandler prevHandler = null;
		GraphMouseEventArgs prevCme = null;

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (isDesignMode)
			{
				base.OnMouseMove(e);
				return;
			}

			// While the mouse is captured after a press on an element, moves keep going to that
			// element with its original shape area, even after the cursor leaves it.
			if (Capture && prevHandler != null && prevCme != null)
			{
				// transmit to another handler
				GraphMouseEventArgs cme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
				prevHandler.OnMouseMove(cme);
			}
			else if (_imageMap != null)
			{
				// get object under cursor
				IMouseHandler handler = null;
				// Otherwise the image map picks the element under the cursor, and that element
				// gets the move first.
				ImageMapArea refArea = _imageMap.FindArea(e.X, e.Y);
				GraphMouseEventArgs cme = null;
				if (refArea != null)
				{
					int i = -1;
					if (refArea.DrawParams != null)
						i = (refArea.DrawParams.ItemIndex);
					cme = new GraphMouseEventArgs(e, refArea, this, i);
					handler = refArea.Handler;
					handler.OnMouseMove(cme);
				}

				// process handlers so far
				IMouseHandler prevHandler = this.prevHandler;
				GraphMouseEventArgs prevCme = this.prevCme;
				if (refArea != null)
				{
					// register new handler for future processing
					this.prevHandler = handler;
					this.prevCme = cme;
				}
				else
				{
					this.prevHandler = null;
					this.prevCme = null;
				}

				// Leave goes to the old element before enter goes to the new one. Moving within
				// the same element raises neither and does not restart the hover timer.
				if (handler != prevHandler)
				{
					if (prevHandler != null)
						prevHandler.OnMouseLeave(prevCme);
					if (handler != null)
					{
						handler.OnMouseEnter(cme);
						// start waiting for hover over the new object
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
				if (Capture && prevHandler != null && prevCme != null)
				{
					// transmit to another handler
					GraphMouseEventArgs cme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
					prevHandler.OnMouseDown(cme);
				}
				else if (_imageMap != null)
				{
					ImageMapArea area = _imageMap.FindArea(e.X, e.Y);
					if (area != null)
					{
						IMouseHandler handler = area.Handler;
						int i = -1;
						if (area.DrawParams != null)
							i = (area.DrawParams.ItemIndex);
						GraphMouseEventArgs cme = new GraphMouseEventArgs(e, area, this, i);
						handler.OnMouseDown(cme);
					}
				}
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Raises hover on the element currently tracked under the cursor, if there is one.
		/// </summary>
		void MouseHoverTimer(object sender, System.EventArgs e)
		{
			hoverTimer.Enabled = false;
			if (prevHandler != null && prevCme != null)
				prevHandler.OnMouseHover(prevCme);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!isDesignMode)
			{
				if (Capture && prevHandler != null && prevCme != null)
				{
					// transmit to another handler
					GraphMouseEventArgs cme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
					prevHandler.OnMouseUp(cme);
				}
				else if (_imageMap != null)
				{
					ImageMapArea area = _imageMap.FindArea(e.X, e.Y);
					if (area != null)
					{
						IMouseHandler handler = area.Handler;
						int i = -1;
						if (area.DrawParams != null)
							i = (area.DrawParams.ItemIndex);
						GraphMouseEventArgs cme = new GraphMouseEventArgs(e, area, this, i);
						handler.OnMouseUp(cme);
					}
				}
			}
			base.OnMouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (!isDesignMode)
			{
				if (Capture && prevHandler != null && prevCme != null)
				{
					// transmit to another handler
					GraphMouseEventArgs cme = new GraphMouseEventArgs(e, prevCme.ShapeArea, this);
					prevHandler.OnMouseWheel(cme);
				}
				else if (_imageMap != null)
				{
					ImageMapArea area = _imageMap.FindArea(e.X, e.Y);
					if (area != null)
					{
						IMouseHandler handler = area.Handler;
						int i = -1;
						if (area.DrawParams != null)
							i = (area.DrawParams.ItemIndex);
						GraphMouseEventArgs cme = new GraphMouseEventArgs(e, area, this, i);
						handler.OnMouseWheel(cme);
					}
				}
			}
			base.OnMouseWheel(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// Leaving the control sends a final leave to the last element unless the mouse is
			// captured. The fields are cleared before the call, so a re-entrant move starts fresh.
			if (!isDesignMode && !(Capture && prevHandler != null && prevCme != null) && prevHandler != null)
			{
				IMouseHandler lastOverObject = prevHandler;
				GraphMouseEventArgs lastOverArea = prevCme;

				prevHandler = null;
				prevCme = null;

				lastOverObject.OnMouseLeave(lastOverArea);
			}
			base.OnMouseLeave(e);
		}

		#region License validation

		private void ValidateLicense()
		{
		}

		#endregion License validation

		#region Dirty notification

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler SetDirtyFired;

		/// <summary>
		/// Raises SetDirtyFired only when dirty is true; false is ignored.
		/// </summary>
		internal void SetDirty(bool dirty)
		{
			if (dirty && SetDirtyFired != null)
				SetDirtyFired(this, new EventArgs());
		}

		#endregion Dirty notification

		#region ISupportInitialize implementation

		/// <summary>
		/// Between BeginInit and EndInit the DataSource setter skips validation. EndInit also marks
		/// props dirty, so the first draw transfers everything set during initialization.
		/// </summary>
		public void BeginInit() => props.IsSupressInitialize = true;

		public void EndInit()
		{
			props.IsSupressInitialize = false;
			((IGraphItem)props).IsDirty = true;
		}

		#endregion ISupportInitialize implementation
		#region Elements and References

		/// <summary>
		/// Rebinds references that point to objects outside the current collections to the
		/// same-named members of those collections. A name that is not found assigns whatever the
		/// name indexer returns.
		/// </summary>
		internal void FixReferences()
		{
			foreach (Legend legend in Legends)
			{
				ChartArea dockArea = legend.DockArea;
				if (dockArea != null && !ChartAreas.Contains(legend.DockArea))
					legend.DockArea = ChartAreas[legend.DockArea.Name];
			}
			foreach (Title title in Titles)
			{
				if (title.DockArea != null && !ChartAreas.Contains(title.DockArea))
					title.DockArea = ChartAreas[title.DockArea.Name];
			}
			foreach (Series series in Series)
			{
				if (series.ChartArea != null && !ChartAreas.Contains(series.ChartArea))
				{
					AxisBase axisX = series.AxisX; // store axes before ChartArea change
					AxisBase axisY = series.AxisY;
					series.ChartArea = ChartAreas[series.ChartArea.Name];
					// When the area name resolves, the axes are matched by name within that area;
					// when it does not, both axes are cleared.
					if (series.ChartArea != null)
					{
						if (!series.ChartArea.Axes.Contains(axisX))
							series.AxisX = series.ChartArea.Axes[axisX.Name];
						if (!series.ChartArea.Axes.Contains(axisY))
							series.AxisY = series.ChartArea.Axes[axisY.Name];
					}
					else
						series.AxisY = series.AxisX = null;
				}
				if (series.Legend != null && !Legends.Contains(series.Legend))
					series.Legend = Legends[series.Legend.Name];
			}
			foreach (ChartArea area in ChartAreas)
			{
				foreach (WallRange range in area.WallRanges)
				{
					AxisBase axis = range.PrimaryAxis;
					if (range.PrimaryAxis != null && !area.Axes.Contains(axis))
						range.PrimaryAxis = area.Axes[axis.Name];
					// Adjacent axes are walked backwards so RemoveAt does not shift entries still
					// to be visited; an axis with no same-named match is removed.
					int j = range.AdjacentAxes.Count;
					while (--j >= 0)
					{
						axis = range.AdjacentAxes[j];
						if (area.Axes.Contains(axis))
							continue;
						if (area.Axes[axis.Name] != null)
							range.AdjacentAxes[j] = area.Axes[axis.Name];
						else
							range.AdjacentAxes.RemoveAt(j);
					}
				}
			}
		}

		/// <summary>
		/// The first area and the first legend serve as defaults; each returns null when its
		/// collection is empty.
		/// </summary>
		internal ChartArea GetDefaultChartArea()
		{
			return ChartAreas.Count > 0 ? ChartAreas[0] : null;
		}

		internal Legend GetDefaultLegend()
		{
			return Legends.Count > 0 ? Legends[0] : null;
		}

		/// <summary>
		/// Calls to this method are removed unless DEBUG is defined. It collects every dangling
		/// reference of the kinds FixReferences repairs and asserts that there are none.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		void ValidateReferences()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Legend legend in Legends)
			{
				ChartArea area = legend.DockArea;
				if (area != null && !ChartAreas.Contains(legend.DockArea))
					sb.Append("wrong legend.DockArea reference\n");
			}
			foreach (Title title in Titles)
			{
				if (title.DockArea != null && !ChartAreas.Contains(title.DockArea))
					sb.Append("wrong title.DockArea reference\n");
			}
			foreach (Series series in Series)
			{
				if (series.ChartArea != null)
				{
					if (!ChartAreas.Contains(series.ChartArea))
						sb.Append("wrong series.ChartArea reference\n");
					if (series.AxisX != null && !series.ChartArea.Axes.Contains(series.AxisX))
						sb.Append("wrong series.AxisX reference\n");
					if (series.AxisY != null && !series.ChartArea.Axes.Contains(series.AxisY))
						sb.Append("wrong series.AxisY reference\n");
				}
				if (series.Legend != null && !Legends.Contains(series.Legend))
					sb.Append("wrong series.Legend reference\n");
			}
			foreach (ChartArea area in ChartAreas)
			{
				foreach (WallRange range in area.WallRanges)
				{
					if (range.PrimaryAxis != null && !area.Axes.Contains(range.PrimaryAxis))
						sb.Append("wrong range.PrimaryAxis reference\n");
					foreach (Axis axis in range.AdjacentAxes)
						if (!area.Axes.Contains(axis))
							sb.Append("wrong range.AdjacentAxis reference\n");
				}
			}
			System.Diagnostics.Debug.Assert(sb.Length == 0, sb.ToString());
		}
		#endregion Elements and References

		private void InitializeComponent()
		{
			SuspendLayout();
			ResumeLayout(false);
		}

		#region Designer and Converter

		/// <summary>
		/// Property-grid converter for DataSource. Text names either a component in the designer
		/// container, or a DataSet and a table written as "DataSet - Table".
		/// </summary>
		public sealed class DataSourceConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
				{
					return true;
				}
				return base.CanConvertFrom(context, sourceType);
			}

			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				String strvalue = value as string;
				if (strvalue != null)
				{
					String valueAsString = (String)value;
					// Empty text, or "(None)" in any letter case, means no data source; this also
					// accepts the "(none)" that ConvertTo produces.
					if (valueAsString.Length == 0 || string.Compare(valueAsString, "(None)", true, culture) == 0)
						return null;
					int dashIdx = valueAsString.IndexOf("-");
					if (dashIdx == -1)
					{
						// A name without a dash is looked up as a component and checked by
						// BindingUtil before use; an unknown name throws ArgumentException.
						String componentName = valueAsString.Trim();
						IComponent component = context.Container.Components[componentName];
						if (component == null)
							throw new ArgumentException("Can't find Data Source " + componentName);

						BindingUtil.CheckDataSource(component);
						return component;
					}
					else
					{
						// For "Sales - Orders" the dash is at index 6, so the DataSet name is the
						// first 5 characters, "Sales", and the table is "Orders", both trimmed.
						String dataSetName = valueAsString.Substring(0, dashIdx - 1).Trim();
						String tableName = valueAsString.Substring(dashIdx + 1).Trim();
						DataSet dataSet = context.Container.Components[dataSetName] as DataSet;
						if (dataSet == null)
							throw new ArgumentException("Can't find DataSet " + dataSetName);
						DataTable dataTable = dataSet.Tables[tableName];
						if (dataTable == null)
							throw new ArgumentException("Can't find DataTable " + tableName);
						return dataTable;
					}
				}
				return base.ConvertFrom(context, culture, value);
			}

			/// <summary>
			/// Null shows as "(none)", a DataTable as its DataSet's site name and its table name
			/// joined by " - ", and a sited component as its site name; anything else becomes an
			/// empty string.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					if (value == null)
						return "(none)";
					DataTable dataTable = value as DataTable;
					if (dataTable != null)
					{
						DataTable tableToConvert = (DataTable)value;
						return tableToConvert.DataSet.Site.Name + " - " + tableToConvert.TableName;
					}
					if (value is IComponent && ((IComponent)value).Site != null)
						return ((IComponent)value).Site.Name;
					return "";
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}

		}

		/// <summary>
		/// Cached user name and password. The default instance has null strings and counts as
		/// empty.
		/// </summary>
		private struct DataSourceCredentials
		{
			public string UserName { get; private set; }

			public string Password { get; private set; }

			public DataSourceCredentials(string name, string password)
			{
				// Assigning default first lets the struct constructor set the auto-properties
				// through their setters.
				this = default(DataSourceCredentials);
				UserName = name;
				Password = password;
			}

			/// <summary>
			/// Empty only when both parts are null or empty, so a user name without a password
			/// still counts as credentials.
			/// </summary>
			public bool AreEmpty => string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password);

			public void Clear()
			{
				UserName = string.Empty;
				Password = string.Empty;
			}
		}

		/// <summary>
		/// Designer hook that DoCommand uses to bracket chart changes with RaiseChanging and
		/// RaiseChanged.
		/// </summary>
		public interface IChartDesigner : IDesigner, IDisposable
		{
			void RaiseChanging();
			void RaiseChanged();
		}

		#endregion Designer and Converter
	}
}
