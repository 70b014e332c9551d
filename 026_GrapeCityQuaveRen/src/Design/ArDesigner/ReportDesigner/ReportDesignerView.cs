/*
 * Hosts a report design surface between a vertical ruler docked left and a horizontal ruler docked
 * top, and keeps the three in step. Scroll, wheel and layout events from the surface push scroll
 * offsets, paper borders and per-section bands into the rulers. Drags on the rulers flow back as
 * section resizing, size-to-fit or rubber-band selection of controls. The ruler drag handlers
 * share startPoint, endPoint and lastPosition in screen coordinates: a drag's first event seeds
 * them, later events extend them, and the end or hide handler consumes and resets them. Zoom,
 * color theme and global unit or grid settings are pushed to every part.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;

using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Toolbar;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	internal class ReportDesignerView : UserControl, IColorableControl
	{
		/// <summary>
		/// Post-incrementing the shared static counter gives each view a distinct id in creation
		/// order, starting at 0.
		/// </summary>
		readonly private int _instanceId = __instanceCount++;
		readonly private ReportDesigner _reportDesigner;
		float _zoom = 1.0f;	// 1=100%, 0.5=50%...

		private	VRuler				_verticalRuler;
		private	HRuler				_horizontalRuler;

		private	DesignSurfaceView	_designSurfaceView;
		SectionReport _report;

		/// <summary>
		/// Screen-space corners of the current ruler rubber band; both are reset to Point.Empty
		/// when a drag finishes.
		/// </summary>
		Point	startPoint			= Point.Empty;
		Point	endPoint			= Point.Empty;
		/// <summary>
		/// Last screen point seen while dragging a band edge on the vertical ruler; Point.Empty
		/// means the drag has not recorded a point yet.
		/// </summary>
		Point	lastPosition		= Point.Empty;

		readonly IDesignerHost _host;
		readonly ISelectionService _selectionService;
		readonly System.Windows.Forms.Design.IUIService _uiService;
		private System.ComponentModel.Design.IInheritanceService _inheritanceService;
		/// <summary>
		/// Decoration layer that draws the rubber band; it is created on the first draw and removed
		/// from the surface on dispose.
		/// </summary>
		private IDecorationLayer _layer;
		internal System.ComponentModel.Design.IInheritanceService InheritanceService
		{
			get
			{
				// Looked up lazily; if the host has no such service the field stays null and the
				// lookup is repeated on every get.
				if (_inheritanceService == null)
				{
					_inheritanceService = _host.GetService(typeof(System.ComponentModel.Design.IInheritanceService)) as System.ComponentModel.Design.IInheritanceService;
				}
				return _inheritanceService;
			}
		}
		private static int __instanceCount = 0;

		public ReportDesignerView(ReportDesigner reportDesigner)
		{
			_reportDesigner = reportDesigner;
			InitializeComponent();

			// 初始化控制项
			this.SuspendLayout();

			// 垂直标尺
			_verticalRuler = new VRuler();
			_verticalRuler.Size = new Size(22, 22);
			_verticalRuler.Range = (float)11; // 报表设计窗口显示11inch高度
            _verticalRuler.MarginTop = 0;
            _verticalRuler.MarginBottom = 1;
            _verticalRuler.BorderTop = 0;
            _verticalRuler.BorderBottom = 0;
			_verticalRuler.Dock = DockStyle.Left;
     
            _verticalRuler.SizeBand += new SizeBandEventHandler(verticalRuler_SizeBand);
            _verticalRuler.BandSizeEnd += new BandSizeEndEventHandler(verticalRuler_BandSizeEnd);

            _verticalRuler.RulerSelection += new EventHandler<RulerSelectionEventArgs>(vertical_RulerSelection);
            _verticalRuler.RulerSelectionHide += new EventHandler<RulerSelectionEventArgs>(vertical_RulerSelectionHide);
            _verticalRuler.TabIndex = 0;

			// 水平标尺
			_horizontalRuler = new HRuler();
			_horizontalRuler.Size = new Size(22, 22);
			// The corner width equals the vertical ruler's 22-pixel width, so the corner square
			// sits where the two rulers meet.
			_horizontalRuler.Corner = (float)22; // 擦图标的边框宽度，这样方块标就在边框里面了
			_horizontalRuler.Range = (float)6.5; // 设计窗口水平方向显示6.5inch
			_horizontalRuler.MarginLeft = 0;
            _horizontalRuler.MarginRight = 1;
            _horizontalRuler.BorderLeft = 0;
            _horizontalRuler.BorderRight = 0;
			_horizontalRuler.Dock = DockStyle.Top;
    
			_horizontalRuler.CornerHit += new CornerHitEventHandler(horizontalRuler_CornerHit);

			_horizontalRuler.RulerSelection += new EventHandler<RulerSelectionEventArgs>(horizontalRuler_RulerSelection);
			_horizontalRuler.RulerSelectionHide += new EventHandler<RulerSelectionEventArgs>(horizontalRuler_RulerSelectionHide);

			_horizontalRuler.BorderLeft = 0;
			_horizontalRuler.TabIndex = 1;
			this.TabIndex = 2;
			this.ResumeLayout();

			// Both rulers share one unit, taken from the global design units: cm when metric,
			// inches otherwise.
			_verticalRuler.Units = _horizontalRuler.Units = DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric ? Units.Centimeters : Units.Inches;//初始化时，默认的单位设置

			// DesignSurfaceView初始化
			_host = _reportDesigner.Host;
			_designSurfaceView = new DesignSurfaceView(_host);
			_designSurfaceView.MouseWheel += designSurface_MouseWheel;
			_designSurfaceView.Location = new Point(_verticalRuler.Width, _verticalRuler.Height);
			_designSurfaceView.Dock = DockStyle.Fill;
			// Both handlers run on every Scroll event, so each ruler is resynced no matter which
			// scroll bar moved.
			_designSurfaceView.Scroll += designSurface_VertScrollValueChanged;
			_designSurfaceView.Scroll += designSurface_HorzScrollValueChanged;
			// Raised when the surface relays out; the handler rebuilds ruler borders and bands
			// from the new layout.
			_designSurfaceView.OnInvalidateLayout += DesignSurfaceViewInvalidateLayout;

			var tm = _host.GetService(typeof(IThemeManager)) as IThemeManager;
			if (tm != null)
			{
				tm.AddControl(this);
				tm.AddControl(_designSurfaceView);
				tm.AddControl(_verticalRuler);
				tm.AddControl(_horizontalRuler);
			}

            // WinForms docks the last control in the collection first, so the horizontal ruler
            // takes the full top strip, the vertical ruler docks left beneath it and the surface
            // fills what remains; changing this order changes the layout.
            Controls.AddRange(new Control[] { _designSurfaceView, _verticalRuler, _horizontalRuler });

            _uiService = _host.GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService;
            if (_uiService != null)
            {
                if (_uiService.Styles.Contains("ColorTheme"))
                {
                    // A theme stored in the UI service styles is applied only to the rulers here;
                    // the surface receives a theme through SetColorTheme.
                    _horizontalRuler.ColorTheme = _verticalRuler.ColorTheme = (GrapeCity.QuaveRen.Toolbar.ColorTheme)_uiService.Styles["ColorTheme"];
                }
            }
            _selectionService = _host.GetService(typeof(ISelectionService)) as ISelectionService;
            // The static event keeps a reference to this view until Dispose unsubscribes, so a
            // view that is never disposed stays reachable.
            DataDynamics.Globalization.Globals.PropertyChanged += Globals_PropertyChanged;
        }

        /// <summary>
        /// Gets a collection of ColorableElements
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ColorableElement> GetElements()
        {
            // Exposes only the view's own background; the theme manager applies its color through
            // the ApplyColor delegate.
            return new ColorableElement[]
            {
                new ColorableElement()
                {
                    ControlType = ControlType.Panel,
                    ElementType = ElementType.Background,
                    ApplyColor = c => this.BackColor = c
                }
            };
        }

        /// <summary>
        /// Gets child controls
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IColorableControl> GetChildControls()
        {
            // Lets the theming walk descend into the two rulers and the surface, which the
            // constructor also registered with the theme manager.
            return new IColorableControl[]
            {
                _verticalRuler,
                _horizontalRuler,
                _designSurfaceView
            };
        }

        public Action<IColorableControl> ReApplyColors { get; set; }

		// 初始化尺子边框位置，报表打开时
		void InitRulerSettings()
		{
			// Copies the paper rectangle's edges into the ruler borders so the rulers' paper area
			// tracks the surface layout; runs on every layout invalidation.
			_verticalRuler.BorderTop = _designSurfaceView.PaperRect.Top;
			_verticalRuler.BorderBottom = _designSurfaceView.PaperRect.Bottom;
			_horizontalRuler.BorderLeft = _designSurfaceView.PaperRect.Left;
			_horizontalRuler.BorderRight = _designSurfaceView.PaperRect.Right;
		}

		protected override void Dispose(bool disposing)
		{
			// The IsDisposed check keeps a second Dispose call from repeating the teardown.
			if (disposing && !IsDisposed)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}

                // Removing a freshly created delegate works because delegate removal matches on
                // target and method, not on delegate instance.
                _verticalRuler.SizeBand -= new SizeBandEventHandler(verticalRuler_SizeBand);
                _verticalRuler.BandSizeEnd -= new BandSizeEndEventHandler(verticalRuler_BandSizeEnd);
                _verticalRuler.RulerSelection -= new EventHandler<RulerSelectionEventArgs>(vertical_RulerSelection);
                _verticalRuler.RulerSelectionHide -= new EventHandler<RulerSelectionEventArgs>(vertical_RulerSelectionHide);

                _horizontalRuler.CornerHit -= new CornerHitEventHandler(horizontalRuler_CornerHit);

                _horizontalRuler.RulerSelection -= new EventHandler<RulerSelectionEventArgs>(horizontalRuler_RulerSelection);
                _horizontalRuler.RulerSelectionHide -= new EventHandler<RulerSelectionEventArgs>(horizontalRuler_RulerSelectionHide);

                _designSurfaceView.MouseWheel -= new MouseEventHandler(designSurface_MouseWheel);
                _designSurfaceView.OnInvalidateLayout -= new EventHandler<EventArgs>(DesignSurfaceViewInvalidateLayout);

                DataDynamics.Globalization.Globals.PropertyChanged -= Globals_PropertyChanged;
				if (_designSurfaceView != null)
				{
					if ( _layer != null )
					{
						// The rubber-band layer is detached before the surface itself is disposed.
						_designSurfaceView.RemoveDecorationLayer(_layer);
					}
					_designSurfaceView.Dispose();
					_designSurfaceView = null;
				}
				if (_verticalRuler != null)
				{
					_verticalRuler.Dispose();
					_verticalRuler = null;
				}
				if (_horizontalRuler != null)
				{
					_horizontalRuler.Dispose();
					_horizontalRuler = null;
				}

			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private System.ComponentModel.Container components=null;

		/// <summary> 
		/// This method is required for Windows Forms designer support -
		/// do not use the code editor to modify the contents of this method.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "ReportDesignerView";
			this.Size = new System.Drawing.Size(616, 480);
		}
		#endregion

		/// <summary>
		/// Write-only; the same factor goes to both rulers and the surface so ruler ticks and
		/// design coordinates scale together, and _zoom is kept for converting ruler lengths back
		/// to section heights.
		/// </summary>
		internal float Zoom
		{
			set
			{
				_zoom = value;
            
				_verticalRuler.Zoom = _zoom;
				_horizontalRuler.Zoom = _zoom;
				_designSurfaceView.Zoom = _zoom;
			}
		}

		internal void SetColorTheme(ColorTheme value)
		{
            // Applies one theme to the surface and both rulers, unlike the constructor, which
            // themes only the rulers.
            _designSurfaceView.ColorTheme = _horizontalRuler.ColorTheme = _verticalRuler.ColorTheme = value;
		}

		public SectionReport Report
		{
			get
			{
				return _report;
			}
			set
			{
				// Report改变时才刷新界面
				if (_report != value)
				{
					_report = value;
					_designSurfaceView.Report = _report;

                    // The ruler range becomes the report's print width and its right margin the
                    // page's right margin; with a null report or null page settings the rulers
                    // keep their previous values.
                    if (this._report != null && this._report.PageSettings != null)
                    {
                        HorizontalRuler.MarginRight = this._report.PageSettings.Margins.Right;
                        HorizontalRuler.Range = this._report.PrintWidth;
                    }
				}
			}
		}

		internal VRuler VerticalRuler
		{
			get
			{
				return _verticalRuler;
			}
		}

		internal HRuler HorizontalRuler
		{
			get
			{
				return _horizontalRuler;
			}
		}

        internal DesignSurfaceView DesignSurfaceView
		{
			get
			{
				return _designSurfaceView;
			}
		}
    
		/// <summary>
		/// The ruler offset is the negated surface scroll position, the same mapping the
		/// layout-invalidation handler uses.
		/// </summary>
		private void designSurface_VertScrollValueChanged(object sender, System.EventArgs e)
		{
			DesignSurfaceView vertScroll = (DesignSurfaceView)sender;
			_verticalRuler.ScrollPos = -vertScroll.ScrollPosition.Y;	//设计器坐标
			_verticalRuler.Invalidate();
		}

		private void designSurface_HorzScrollValueChanged(object sender, EventArgs e)
		{
			DesignSurfaceView scroll = (DesignSurfaceView)sender;
			_horizontalRuler.ScrollPos = -scroll.ScrollPosition.X;
			_horizontalRuler.Invalidate();
		}

		/// <summary>
		/// Only the vertical ruler is resynced on a wheel event, since only the vertical scroll
		/// position is read.
		/// </summary>
		private void designSurface_MouseWheel(object sender, MouseEventArgs e)
		{
			DesignSurfaceView scroll = (DesignSurfaceView)sender;
			_verticalRuler.ScrollPos = -_designSurfaceView.ScrollPosition.Y;	//设计器坐标
			_verticalRuler.Invalidate();
		}

		#region 尺子事件处理
    

		/// <summary>
		/// 标尺移动事件
		/// </summary>
		private void verticalRuler_SizeBand(object sender, SizeBandEventArgs e)
		{
			// 单击区域标题框，BandIndex==0,PointScreen==(0,0)
			// 单击区域，BandIndex为区域索引，PointScreen当前坐标
			// 双击区域框、区域标题，BandIndex==-1，PointScreen==(0,0)
			if (_report == null)	return;

            // 处理在标尺调整区域大小时，表面正处于编辑模式的情况
            if (null != _reportDesigner && _reportDesigner.HasEditModeControl)
            {
                _reportDesigner.ExitEditMode();
            }

			// 调整区域的大小合适
			if (e.SizeToFit)	
			{
				// Size-to-fit uses BandIndex directly as the section index, unlike the drag path
				// below, which subtracts one.
				if (e.BandIndex >= 0 && e.BandIndex < _report.Sections.Count)
				{
					Section selSection = _report.Sections[e.BandIndex];
					if (IsDisabled(selSection)) return;
					selSection.SizeToFit();
				} 
				return;
			}

			if (e.BandIndex > 0)
			{
				Section selSection=_report.Sections[e.BandIndex-1];
				if (IsDisabled(selSection)) return;

				// The first drag event only records the pointer; each later one shifts both
				// rubber-band points vertically by the pointer delta, e.g. moving from y=300 to
				// y=312 adds 12 to startPoint.Y and endPoint.Y.
				if(this.lastPosition==Point.Empty)
				{
					this.lastPosition=e.PointScreen;
					return;
				}
				// VRuler位置信息是标尺边框位置，而报表区域的位置信息是不包含标题栏的，需要把标题位置信息剔除
				if(this.lastPosition!=e.PointScreen)
				{
					Point offset=Point.Empty;
					offset.X=e.PointScreen.X-lastPosition.X;
					offset.Y=e.PointScreen.Y-lastPosition.Y;
					startPoint.Offset(0,offset.Y);
					endPoint.Offset(0,offset.Y);
					lastPosition=e.PointScreen;
				}
			}
		}

		/// <summary>
		/// 标尺结束指针拖动
		/// </summary>
		private void verticalRuler_BandSizeEnd(object sender, BandSizeEndEventArgs e)
		{
			if (_report == null)
                return;

            // 处理在标尺调整区域大小时，表面正处于编辑模式的情况
            if (null != _reportDesigner && _reportDesigner.HasEditModeControl)
            {
                _reportDesigner.ExitEditMode();
            }

			// 双击，调整区域大小合适
			if (e.DoubleClick)	
			{
				if (e.BandIndex >= 0 && e.BandIndex < _report.Sections.Count)
				{

					Section selSection = _report.Sections[e.BandIndex];
					if (!IsDisabled(selSection))
					{
						selSection.SizeToFit();
					} 
				}
				return;
			}
	
			// Band的大小变化时，SectionReport里面的Section不会变化，需要更改Section
			this.lastPosition=Point.Empty;
			// Drag state is cleared before any early return below, so the next drag starts fresh.
			startPoint=Point.Empty;
			endPoint=Point.Empty;
			VRuler ruler=sender as VRuler;
			if (ruler == null)	return;

			BandInfo band=ruler.Bands[e.BandIndex-1];
			if (band==null)	return;

			Section selectedSection=this._report.Sections[e.BandIndex-1];
			if (selectedSection==null)	return;
			if (IsDisabled(selectedSection))	return;


			// Bands were built as section height times zoom, so dividing by zoom recovers the
			// section height; e.g. a 150-pixel band at zoom 1.5 gives 100. An unchanged height
			// skips the update.
			float height=band.Len/this._zoom;
			if (selectedSection.Height != height)
			{
				// 调整大小
				SectionSurface surface = this.DesignSurfaceView.GetSectionSurface(selectedSection);
				// Without a surface the height stays as it is; otherwise the surface performs the
				// resize instead of Section.Height being set directly.
				if(surface!=null)
					((ISectionItem)surface).UpdateHeight(height);
			}
		}

		// 是否是禁止状态
		private bool IsDisabled(Section section)
		{
			// Reads the disabled flag from the section's surface; the ruler handlers use it to
			// leave disabled sections untouched.
			return this.DesignSurfaceView.GetSectionSurface(section).IsDisabled;
		}

		// 拖动调整报表大小
		private void vertical_RulerSelection(object sender, RulerSelectionEventArgs e)
		{
			if (_report == null)	return;

			// A zero-height current selection marks the drag's first event: it fixes startPoint.Y
			// and spans X from the section's left edge to its rightmost extent, then returns
			// without drawing.
			if(e.CurrentSelection.Height==0)
			{
				Section section=this._report.Sections[e.BandIndex];     //检索所选区域
				Rectangle		abspt=Rectangle.Empty;
						
				foreach(SurfaceItemBase surfaceItemBase in _designSurfaceView.Items)//搜索这个区域
				{
					if(surfaceItemBase.Section==section && surfaceItemBase is SectionSurface)
					{
						//可以求出section的width,如下
						abspt = _designSurfaceView.DesignerToScreen(surfaceItemBase.Bounds);
						// Width is replaced by the rightmost extent of the section or its
						// controls, so the band also covers controls lying past the section edge.
						abspt.Width = GetControlsMostRightX(surfaceItemBase);
						break;
					}
				}

				startPoint.Y = e.NewSelection.Location.Y;

				Rectangle rectClient = _designSurfaceView.RectangleToScreen(abspt); 
				startPoint.X = rectClient.Left;
				endPoint.X = rectClient.Right;
				return;
			}
			else
			{
				//计算终结点：
				if(e.NewSelection.Bottom == e.CurrentSelection.Bottom && e.NewSelection.Top != e.CurrentSelection.Top)
				{
					// An unchanged bottom with a moved top means the drag went above the anchor,
					// so the band ends at the top; e.g. current 100–140 and new 80–140 gives
					// endPoint.Y 80.
					endPoint.Y = e.NewSelection.Top;
				}
				else
				{
					endPoint.Y=e.NewSelection.Bottom;
				}
			}
			// The band is redrawn on each move after the first.
			DrawRubberBand(startPoint,endPoint);
		}

		//拖动截至，真正的缩放区域大小
		private void vertical_RulerSelectionHide(object sender, RulerSelectionEventArgs e)
		{
			if (_report == null)	return;

			// The band is hidden before the disabled check, so it does not linger when the section
			// is skipped.
			HideRubberBand();
      
			// 调整这个区域自动适应大小
			Section section = this._report.Sections[e.BandIndex];
			if (IsDisabled(section))
				return;

            
			// 查找当前区域
			foreach(SurfaceItemBase surfaceItemBase in _designSurfaceView.Items)
			{
				if(surfaceItemBase.Section==section && surfaceItemBase is SectionSurface)
				{
					this._designSurfaceView.ScreenToLocal(startPoint,(IDesignSurfaceItem)surfaceItemBase);
					this._designSurfaceView.ScreenToLocal(endPoint,(IDesignSurfaceItem)surfaceItemBase);
		
					//计算一个范围边界矩形
					Rectangle tmpRect = GetBoundingRect(startPoint, endPoint);
					// 转换坐标系统
					tmpRect = this._designSurfaceView.RectangleToClient(tmpRect);
					// The screen rectangle is brought to surface-client and then section-local
					// coordinates, the space GetControlItemsCrossing is given, and the returned
					// controls replace the selection.
					tmpRect = this._designSurfaceView.ScreenToLocal(tmpRect, (IDesignSurfaceItem)surfaceItemBase);
					// 筛选出位于该区域的控件
					IList<IControlItem> list = (surfaceItemBase as SectionSurface).GetControlItemsCrossing(tmpRect);
					// 当前区域
					_designSurfaceView.SelectionService.SetSelected(list, SelectionTypes.Replace);
                     
					break;
				}
			}

			// Resetting the shared points ends the drag, so the next first event starts clean.
			this.lastPosition = Point.Empty;
			this.startPoint = Point.Empty;
			this.endPoint = Point.Empty;
		}

		/// <summary>
		/// 获得控件的最右位置
		/// </summary>
		/// <returns></returns>
		private int GetControlsMostRightX(SurfaceItemBase item)
		{
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
			// 区域的绝对位置
			Rectangle sectionRect = this._designSurfaceView.DesignerToScreen(item.Bounds);

			// Each control's right edge (X plus width) is mapped from report units to designer and
			// then screen coordinates, and the largest is kept.
			float maxX=(float)0.0;
			foreach(ARControl control in item.Section.Controls)
			{
                float xSize = control.Location.X + control.Width;
                xSize = this._designSurfaceView.ReportToDesignerX(xSize);      // 报表绝对坐标转为设计器绝对坐标
                PointF tempPoint = new PointF(xSize,0);
                tempPoint = this._designSurfaceView.DesignerToScreen(tempPoint);  // 设计器绝对坐标转换为屏幕绝对坐标					
                if(tempPoint.X > maxX)
                    maxX = tempPoint.X;
			}

			// If no control reaches past the section width, that width is used; if one does, the
			// result is raised to at least the surface's display width. E.g. section 600, display
			// 900: controls ending at 700 give 900, controls ending at 1000 give 1000.
			if (maxX< sectionRect.Width)    //区域宽度比原始的要小，则取原始的宽度的长度
				maxX = sectionRect.Width;
			else if (maxX > sectionRect.Width)  //区域宽度比手工设置的大，产生了子控件的坐标已经大于该区域的矩形
			{
				if (maxX < this._designSurfaceView.DisplayRectangle.Width)
				{
					maxX = this._designSurfaceView.DisplayRectangle.Width;
				}
			}
			return (int)maxX;
		}
		#endregion

		#region 横标尺拖动事件
		private void horizontalRuler_RulerSelection(object sender, RulerSelectionEventArgs e)
		{
			// On the first event startPoint takes the pointer location with Y at the surface's top
			// on screen, and endPoint.Y its bottom, so the band spans the surface's full visible
			// height; afterwards only endPoint.X changes.
			if(e.CurrentSelection.Width==0)
			{
				Rectangle rectScreen = new Rectangle(Point.Empty, _designSurfaceView.ClientRectangle.Size);
				rectScreen = _designSurfaceView.RectangleToScreen(rectScreen);

				startPoint = e.NewSelection.Location;
				startPoint.Y = rectScreen.Y;
				endPoint.Y = rectScreen.Bottom;
				return;
			}
			else
			{
				//计算终结点：
				if(e.NewSelection.Right == e.CurrentSelection.Right && e.NewSelection.Left != e.CurrentSelection.Left)
				{
					// An unchanged right edge with a moved left edge means a leftward drag, so the
					// band ends at the new left edge.
					endPoint.X = e.NewSelection.Left;
				}
				else
				{
					endPoint.X=e.NewSelection.Right;
				}
			}
			DrawRubberBand(startPoint, endPoint);
		}

		//拖动截至，选中范围内的控件
		private void horizontalRuler_RulerSelectionHide(object sender, RulerSelectionEventArgs e)
		{
			HideRubberBand();

			// 筛选出所有区域范围内的控件
			Rectangle tmpRect = GetBoundingRect(startPoint, endPoint);
			tmpRect = this._designSurfaceView.RectangleToClient(tmpRect);

			List<IControlItem> list = new List<IControlItem>();
			foreach(IDesignSurfaceItem surfaceItem in _designSurfaceView.Items)
			{
				SectionSurface surface = surfaceItem as SectionSurface;
				// Disabled and collapsed sections are skipped; each remaining section is tested
				// against the band's X range only.
				if(surface!=null && !surface.IsDisabled && this.DesignSurfaceView.IsSectionExpanded(surface))
				{
					Rectangle tmpRect2 = this._designSurfaceView.ScreenToLocal(tmpRect, surface);
					// Top 0 and height 10000 in section-local units stretch the test over the
					// section's height, so controls in the column are picked from every tested
					// section.
					tmpRect2 = new Rectangle(tmpRect2.X, 0, tmpRect2.Width, 10000);//调整tmpRect2的top及bottom
					list.AddRange((surface).GetControlItemsCrossing(tmpRect2));
				}

			}


			// Controls gathered from all sections replace the current selection in one call.
			_designSurfaceView.SelectionService.SetSelected(list, SelectionTypes.Replace);

			this.lastPosition = Point.Empty;
			this.startPoint = Point.Empty;
			this.endPoint = Point.Empty;
		}

		
		private void DrawRubberBand(Point start, Point end)
		{
			// Screen points go to surface-client and then designer coordinates, the space the
			// decoration layer draws in.
			Rectangle r = GetBoundingRect(start, end);
			r = DesignSurfaceView.RectangleToClient(r);
			r = DesignSurfaceView.ScreenToDesigner(r);

			if ( null == _layer )
			{
				_layer = DesignSurfaceView.CreateDecorationLayer();
			}
			// The previous rectangle is cleared first, so only one band shows at a time.
			this.HideRubberBand();
			_layer.Add<DashedRectangle>( new DashedRectangle(r) ) ;
		}

		private void HideRubberBand()
		{
			if ( _layer != null )
				_layer.Clear();
		}

        /// <summary>
        /// Normalizes two corners given in any order; e.g. (10,50) and (40,20) give left 10, top
        /// 20, right 40, bottom 50.
        /// </summary>
        private static Rectangle GetBoundingRect(Point p1, Point p2)
        {
            int left = Math.Min(p1.X, p2.X);
            int right = Math.Max(p1.X, p2.X);
            int top = Math.Min(p1.Y, p2.Y);
            int bottom = Math.Max(p1.Y, p2.Y);
                return Rectangle.FromLTRB(left, top, right, bottom);
        }


		#endregion

		/// <summary>
		/// Clicking the corner square selects the report component itself, replacing any control
		/// selection.
		/// </summary>
		private void horizontalRuler_CornerHit(object sender, EventArgs e)
		{
			_designSurfaceView.Invalidate();
			// report 选中
            _selectionService.SetSelectedComponents(new System.ComponentModel.IComponent[] { _reportDesigner.Component }, SelectionTypes.Replace);
		}

        /// <summary>
        /// 监听公共数据更新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Globals_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the listed global settings trigger work; any other property name is ignored.
            switch (e.PropertyName)
            {
                case "DesignUnits":
                    if (_selectionService != null)
                    {
                        // 选中报表，会更改属性窗口单位
                        _selectionService.SetSelectedComponents(new object[] { _report }, SelectionTypes.Replace);
                    }
                    break;
                case "DrawGrid":
                case "GridMode":
                    if (_reportDesigner != null)
                    {
                        _reportDesigner.UpdateViewGrid();
                    }
                    if (_designSurfaceView != null)
                        _designSurfaceView.Refresh();
                    break;
                case "RulerUnits":
                    // Ruler units follow the global design units and are recomputed the same way
                    // as in the constructor.
                    _verticalRuler.Units = _horizontalRuler.Units = DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Metric ?
                              Units.Centimeters : Units.Inches;
                    if (_designSurfaceView != null)
                        _designSurfaceView.Refresh();
                    break;
                case "GridX":
                case "GridY":
                    if (_designSurfaceView != null)
                        _designSurfaceView.Refresh();	
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 更新垂直标尺每个报表区的信息
        /// </summary>
        private void UpdateVRulerBands()
        {
            if (_report == null)
                return;

            // Bands are rebuilt from scratch and inserted in section order, so band i describes
            // section i, which the ruler drag handlers rely on.
            VerticalRuler.Bands.Clear();

            for (int i = 0; i < _report.Sections.Count; i++)
            {
                PointF p = PointF.Empty;
                p.X = 0;

                Section section = _report.Sections[i];

                float height = section.Height;
                // Negative heights are clamped to zero, and collapsed sections also get zero
                // height.
                if (height < 0)
                    height = 0;

                // 区域可视状态(是否显示)
                if (!DesignSurfaceView.IsSectionExpanded(section))
                    height = 0;

                // 20 is the fallback title height when the section has no title surface.
                float titleHeight = 20f;
                SectionTitleSurface title = DesignSurfaceView.GetSectionTitle(section);
                if (title != null)
                {
                    titleHeight = title.Bounds.Height;
                }

                // Title and section heights are scaled by zoom. With p.Y at zero, the second
                // argument is -titleHeight / dpiY * zoom, e.g. about -0.21 for a 20-pixel title at
                // 100% if dpiY is 96.
                BandInfo info = new BandInfo(titleHeight * _zoom,
                    (p.Y - titleHeight) / DataDynamics.Globalization.Globals.dpiY * _zoom,
                    height * _zoom);

                VerticalRuler.Bands.Insert(i, info);
            }
        }

		private void DesignSurfaceViewInvalidateLayout(object sender, System.EventArgs e)
		{
			// Borders and bands are rebuilt before the scroll offsets are applied, then both
			// rulers repaint along with their children.
			this.InitRulerSettings();
			UpdateVRulerBands();
			this._verticalRuler.ScrollPos = -this._designSurfaceView.ScrollPosition.Y;
			this._horizontalRuler.ScrollPos = -this._designSurfaceView.ScrollPosition.X;
			this._horizontalRuler.Invalidate(true);
			this._verticalRuler.Invalidate(true);
		}
	}
}
