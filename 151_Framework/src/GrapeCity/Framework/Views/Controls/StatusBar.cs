/*
 * Draws a status strip that shows either a row of panels or, with ShowPanels off, a single line of
 * the bar's Text. Panels are created on first access through the overridable
 * CreatePanelCollection. Panel contents of the element kind are kept as children so they can be
 * laid out, painted and hit-tested. OnLayout assigns panel widths, with spring panels sharing what
 * remains of ContentArea. GetPanelRectangle and PointToPanel recompute the same left-to-right
 * placement to find the panel under a point. Mouse moves over panels drive a one-second timer that
 * shows a tooltip for the panel under the pointer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views.Controls;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;
using StatusBarPanelContentStyle = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.StatusBarPanelContentStyle;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;
using ChildrenCollection = GrapeCity.Framework.Views.IElementCollection;

namespace GrapeCity.Framework.Views.Controls
{
	/// <summary>
	/// 状态栏
	/// </summary>
	[Serializable]
	internal class StatusBar: ControlBase, HitTester
	{	
        #region 字段
        /// <summary>
        /// Left inset in pixels for the Text drawn when panels are hidden.
        /// </summary>
        internal const int SPACE = 2;
        private StatusBarPanelCollection _panels;
        private bool _showPanels;
        private int _panelSpace = 1;

        /// <summary>
        /// Panel recorded by RefreshPanel for OnDirectDraw, cleared once it has been drawn.
        /// </summary>
        private StatusBarPanel _refreshPannenl;

        /// <summary>
        /// Panel under the pointer whose tooltip is pending or showing; null when the pointer is
        /// over no panel.
        /// </summary>
        private StatusBarPanel _lastShowToolTipPanel;
        private Timer _toolTipTimer;
        #endregion

        #region 属性
        /// <summary>
        /// 获取状态栏面板
        /// </summary>
        public StatusBarPanelCollection Panels
        {
            get
            {
                // Lazy creation tries the subclass hook first and falls back to a new collection.
                // Both paths assign through the setter, so ownership and children get set up.
                if (this._panels != null)
                    return this._panels;
                this.Panels = this.CreatePanelCollection();
                if (this._panels != null)
                    return this._panels;
                this.Panels = new StatusBarPanelCollection();
                return this._panels;
            }
            set
            {
                if (this._panels == value)
                    return;
                // The old collection's element contents leave Children and the old collection
                // loses its owner before the new collection is adopted and its element contents
                // are added.
                if (this._panels != null)
                {
                    for (int index = 0; index < this._panels.Count; ++index)
                    {
                        if (this._panels[index].ContentStyle == StatusBarPanelContentStyle.ElementContent)
                            this.Children.Remove(this._panels[index].Content as IElement);
                    }
                }
                if (this._panels != null)
                    this._panels.Owner = (StatusBar)null;
                this._panels = value;
                if (this._panels != null)
                    this._panels.Owner = this;
                if (this._panels != null)
                {
                    for (int index = 0; index < this._panels.Count; ++index)
                    {
                        if (this._panels[index].ContentStyle == StatusBarPanelContentStyle.ElementContent)
                            this.Children.Add(this._panels[index].Content as IElement);
                    }
                }
                this.PerformLayout();
                this.Refresh();
            }
        }

        /// <summary>
        /// 创建状态栏面板集合
        /// </summary>
        /// <returns>返回状态栏面板集合</returns>
        protected virtual StatusBarPanelCollection CreatePanelCollection()
        {
            // Returning null here makes Panels fall back to a new StatusBarPanelCollection;
            // subclasses can override this to supply their own.
            return (StatusBarPanelCollection)null;
        }

        /// <summary>
        /// 获取或设置状态栏中组成的面板的间隔大小
        /// </summary>
        [DefaultValue(1)]
        public int PanelSpace
        {
            get
            {
                return this._panelSpace;
            }
            set
            {
                if (this._panelSpace == value)
                    return;
                this._panelSpace = value;
                this.PerformLayout();
                this.Refresh();
            }
        }

        /// <summary>
        /// 获取或设置一个值，指示状态栏是否显示面板
        /// </summary>
        [DefaultValue(false)]
        public bool ShowPanels
        {
            get
            {
                return this._showPanels;
            }
            set
            {
                if (this._showPanels == value)
                    return;
                // Only a repaint follows, since switching between panels and plain text does not
                // change panel widths.
                this._showPanels = value;
                this.Refresh();
            }
        }
        #endregion

    	///<summary>
        ///构造函数
        ///</summary>
        public StatusBar()
        {
			this.SetStyle(ControlStyles.Selectable, false);
			// The one-pixel top padding makes ContentArea start one pixel below the top edge.
			this.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
        }


		#region 绘制
        /// <summary>
        /// 绘制控件
        /// </summary>
        /// <param name="paintEventArgs">绘制事件参数</param>
        protected override void OnPaintControl(ClipPaintEventArgs paintEventArgs)
        {
            // The edge border is drawn first over the whole client area; then either every panel
            // draws itself or the Text is drawn.
            new EdgeBorderElement(UITheme.CreateTheme(this), ComponentState.Normal2).Draw(paintEventArgs.Context.GdiplusGraphics, this.ClientRectangle);
			if (this.ShowPanels)
			{
				for (int i = 0; i < this.Panels.Count; i++)
				{
					this.Panels[i].Draw(paintEventArgs);
				}
			}
			else
			{
				Rectangle rt = this.ContentArea;
				// The text starts SPACE (2) pixels in from ContentArea's left edge and is not
				// word-wrapped.
				rt.X += StatusBar.SPACE;
				rt.Width -= StatusBar.SPACE;
				TextRenderOptions option = new TextRenderOptions();
				option.WordWrap = false;
				option.Multiline = true;
				TextPainter.Draw(paintEventArgs.Context.GdiplusGraphics, this.Text, this.Font, rt, ContentAlignment.MiddleLeft, option, this.ForeColor);
            }
        }
		#endregion

		#region //内部方法调用
		public virtual void RefreshPanel(StatusBarPanel panel)
		{
			// Records the panel for OnDirectDraw and asks for a repaint of the whole client area.
			_refreshPannenl = panel;
            this.Refresh(this.ClientRectangle, true);
        }
		
		protected void OnDirectDraw(Graphics g, Rectangle clipRectangle, bool forBacking)
		{
			// Draws only the panel recorded by RefreshPanel, and only while it still belongs to
			// Panels. The record is cleared after one draw, and the temporary graphics context is
			// disposed.
			if(_refreshPannenl == null || this.Panels.IndexOf(_refreshPannenl) < 0)
				return;

			ClipPaintEventArgs e = new ClipPaintEventArgs(new GraphicsContext(g), clipRectangle);
            _refreshPannenl.Draw(e);
			_refreshPannenl = null;
			e.Context.Dispose();
		}
		#endregion

		#region //命中测试
        /// <summary>
        /// 命中测试
        /// </summary>
		/// <param name="pt">屏幕坐标</param>
		/// <returns>命中元素</returns>
		public IElement HitTest(Point pt)
        {
			if (!this.Visible)
				return null;
			if(this.ShowPanels)
			{
				// With panels shown, the bar searches the children of its IVisual form, or its own
				// Children, from last to first so the topmost element wins. The point is
				// translated into each visual child's coordinates.
				IVisual visual =  this.Query<IVisual>();
				IElement ie = visual as IElement; // 当前元素
				ChildrenCollection children = (ie != null ? ie.Children : this.Children); // 当前元素的子元素
				if (children != null)
					for (int i = children.Count - 1; i >= 0; i--)
					{
						IElement element = children[i];
						IVisual vb = ((IChaos)element).Query<IVisual>(); // element实现了IVisual，则检索转换正确。否则vb的值为null
						IElement found = vb == null ? VisualElement.HitTest(element, pt) : VisualElement.HitTest(element, new Point(pt.X - vb.Location.X, pt.Y - vb.Location.Y));
						if (found != null)
							return found;
					}
				// 测试自身
				if (visual != null && visual.Visible && visual.Contains(pt))
					return ie == null ? this : ie;
			}
			else
			{				
				// With panels hidden, children that are panel element contents are skipped. This
				// matches OnPaintChildElements, which does not paint them in this mode either.
				for (int i = this.Children.Count - 1; i >= 0; i--)
				{
					IElement element = this.Children[i];
					bool isdrawing = false;
					for (int j = 0; j < this.Panels.Count; j++)
					{
						if(this.Panels[j].ContentStyle == StatusBarPanelContentStyle.ElementContent && this.Panels[j].Content == element)
							isdrawing = true;
					}
					if(!isdrawing)
					{
						IVisual visual = ((IChaos)element).Query<IVisual>();
						IElement found = visual == null ? VisualElement.HitTest(element, pt) : VisualElement.HitTest(element, new Point(pt.X - visual.Location.X, pt.Y - visual.Location.Y));
						if (found != null)
							return found;
					}
				}
				// No child was hit, so the bar itself answers when the point lies inside it.
				if (this.Visible && this.Contains(pt))
					return this;
			}
			return null;
        }
		#endregion

        /// <summary>
        /// 绘制控件的子元素
        /// </summary>
        /// <param name="e">绘图上下文</param>
        /// <param name="clipRectangle">裁剪矩形</param>
        protected override void OnPaintChildElements(GraphicsContext e, Rectangle clipRectangle)
		{
			// When panels are shown, the base class paints all children; otherwise panel element
			// contents are left out.
			if(this.ShowPanels)
			{
				base.OnPaintChildElements(e, clipRectangle);
				return;
			}
			for (int i = 0; i < this.Children.Count; i++)
			{
				IElement element = this.Children[i];
				bool isdrawing = false;
				for (int j = 0; j < this.Panels.Count; j++)
				{
					if(this.Panels[j].ContentStyle == StatusBarPanelContentStyle.ElementContent && this.Panels[j].Content == element)
						isdrawing = true;
				}
				if(!isdrawing)
				{
					IVisual visual = ((IChaos)element).Query<IVisual>();
					if (visual != null)
					{
						Point point = visual.Location;
						// 平移坐标系
						e.GdiplusGraphics.TranslateTransform(point.X, point.Y);
						// 平移裁剪矩形
						clipRectangle.Offset(-point.X, -point.Y);
						// 绘制子元素
						visual.Paint(e, clipRectangle);
						// 恢复裁剪矩形
						clipRectangle.Offset(point.X, point.Y);
						// 恢复坐标系
						e.GdiplusGraphics.TranslateTransform(-point.X, -point.Y);

					}
					else
						VisualElement.PaintElement(element, e, clipRectangle);
				}
			}
        }


        /// <summary>
        /// 计算子元素的布局
        /// </summary>
        /// <param name="layoutEventArgs">布置事件参数</param>
        protected override void OnLayout(System.EventArgs layoutEventArgs)
		{
			// Widths are settled in two passes. The first pass sums the fixed part: a None panel's
			// width, a Contents panel's measured width (at least MinWidth), and a Spring panel's
			// MinWidth, while counting the springs.
			int width, spring = 0;
			int allnormalwidth = 0;
			int nspring = 0;
			int sumspringwidth = 0;
			int perspringwidth = 0;
			for (int i = 0; i < this.Panels.Count; i++)
			{
				switch (this.Panels[i].AutoSize)
				{
					case StatusBarPanelAutoSize.None:					
						allnormalwidth = allnormalwidth + this.Panels[i].Width;
						continue;
					case StatusBarPanelAutoSize.Contents:
							
						// A Contents panel gets the width of its content size expanded by
						// AdjustRectangle, raised to MinWidth if smaller.
						width = this.Panels[i].AdjustRectangle(new Rectangle(new Point(0, 0), this.Panels[i].CalculateContentSize()), true).Width;
						if (width < this.Panels[i].MinWidth)
							width = this.Panels[i].MinWidth;
						this.Panels[i].Width = width;
						allnormalwidth = allnormalwidth + this.Panels[i].Width;
						continue;
					case StatusBarPanelAutoSize.Spring:
						break;
					default:
						continue;
				}
				allnormalwidth = allnormalwidth + this.Panels[i].MinWidth;
				nspring++;
			}
			if (nspring > 0)
			{
				// The springs share ContentArea's width minus the fixed part and one PanelSpace
				// between each pair of panels, with the share rounded up. Example: width 300, a
				// 100-wide None panel and two springs of MinWidth 10 leave 300 - 120 - 2 = 178, so
				// each spring gets 89 and becomes 99 wide. With 179 left, the share rounds up to
				// 90.
				sumspringwidth = this.ContentArea.Width - allnormalwidth - ((this.Panels.Count > 1) ? this.Panels.Count - 1 : 0) * this.PanelSpace; // 弹簧剩余的总宽度
				perspringwidth = sumspringwidth / nspring + ((sumspringwidth % nspring != 0) ? 1 : 0); // 总宽度/弹簧数
				spring = 0;
				for (int i = 0; i < this.Panels.Count; i++)
				{
					if (this.Panels[i].AutoSize == StatusBarPanelAutoSize.Spring)
					{
						// A zero or negative share leaves every spring at MinWidth; otherwise each
						// spring takes the share while the running total is still below the
						// remainder.
						if (perspringwidth > 0 && spring < sumspringwidth)
						{
							this.Panels[i].Width = this.Panels[i].MinWidth + perspringwidth;
							spring = spring + perspringwidth;
						}
						else
							this.Panels[i].Width = this.Panels[i].MinWidth;
					}
				}
			}
			for (int i = 0; i < this.Panels.Count; i++)
			{
				// Each panel lays out its own content once its width is final.
				this.Panels[i].Layout();
			}
			base.OnLayout(layoutEventArgs);
		}
        #region //入侵方法
        /// <summary>
        /// 获取状态栏的内容区
        /// </summary>
        public virtual Rectangle ContentArea
        {
            get
            {
                // The inner area used to place panels: the client rectangle shrunk by Padding,
                // with the height taken from Height.
                Rectangle rt = new Rectangle(this.ClientRectangle.Left + this.Padding.Left, this.ClientRectangle.Top + this.Padding.Top, this.ClientRectangle.Width - this.Padding.Left - this.Padding.Right, this.Height - this.Padding.Top - this.Padding.Bottom);
                return rt;
            }
        }
        #endregion

        #region //基准测试
        /// <summary>
        /// 获取指示控件的域中的点
        /// </summary>
        /// <param name="point">坐标点</param>
        /// <returns>返回状态栏面板</returns>
        public virtual StatusBarPanel PointToPanel(Point point)
        {
            if (Panels == null)
                return null;
            // Returns the first panel whose rectangle holds the point, or null for points in the
            // spacing or past the last panel.
            for (int i = 0; i < this.Panels.Count; i++)
            {
                if (this.GetPanelRectangle(this.Panels[i]).Contains(point))
                {
                    return Panels[i];
                }
            }
            return (StatusBarPanel)null;
        }

        /// <summary>
        /// 获取状态栏面板的边界矩形
        /// </summary>
        /// <param name="statusBarPanel">状态栏面板</param>
        /// <returns>返回边界矩形</returns>
        public virtual Rectangle GetPanelRectangle(StatusBarPanel statusBarPanel)
        {
            int loction = ContentArea.Location.X;
            int index = Panels.IndexOf(statusBarPanel);
            if (index < 0)
                return System.Drawing.Rectangle.Empty;

            // Panels run left to right from ContentArea.X, each starting after the previous width
            // plus PanelSpace. With widths 100 and 99 and PanelSpace 1, the third panel starts at
            // ContentArea.X + 201.
            for (int i = 0; i < index; i++)
            {
                loction = loction + this.Panels[i].Width + this.PanelSpace;
            }
            return new Rectangle(loction, this.ContentArea.Location.Y, statusBarPanel.Width, this.ContentArea.Height);
        }
        #endregion

        protected override void OnPreviewMouseMove(MouseEventArgs e, RoutingContext route)
        {
            // When the pointer is routed to another element, such as a child, any pending or shown
            // tooltip is cancelled.
            if (route.Destination != this)
            {
                if (_toolTipTimer != null)
                    _toolTipTimer.Stop();

                if (_lastShowToolTipPanel != null)
                {
                    _lastShowToolTipPanel.HideToolTip();
                    _lastShowToolTipPanel = null;
                }
            }

            base.OnPreviewMouseMove(e, route);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_toolTipTimer != null)
                _toolTipTimer.Stop();
            if (_lastShowToolTipPanel != null)
            {
                _lastShowToolTipPanel.HideToolTip();
                _lastShowToolTipPanel = null;
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// The tick fires once, because the timer stops on its first tick before showing the
        /// tooltip of the panel remembered by OnMouseMove.
        /// </summary>
        private void _toolTimer_Tick(object sender, EventArgs e)
        {
            _toolTipTimer.Stop();

            if (_lastShowToolTipPanel != null)
                _lastShowToolTipPanel.ShowToolTip();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!this.ShowPanels)
                return;

            // The timer is created on first use with a one-second delay.
            if (_toolTipTimer == null)
            {
                _toolTipTimer = new Timer();
                _toolTipTimer.Tick += new EventHandler(_toolTimer_Tick);
                _toolTipTimer.Interval = 1000;
            }

            StatusBarPanel panel = PointToPanel(new Point(e.X, e.Y));
            // Moving within the same panel keeps the pending timer running. Entering another panel
            // or a gap hides the old tooltip and restarts the delay, even when the new panel is
            // null, in which case the tick shows nothing.
            if (this._lastShowToolTipPanel == panel)
                return;

            _toolTipTimer.Stop();
            if (_lastShowToolTipPanel != null)
                _lastShowToolTipPanel.HideToolTip();

            _lastShowToolTipPanel = panel;
            _toolTipTimer.Start();

        }
    }
}
