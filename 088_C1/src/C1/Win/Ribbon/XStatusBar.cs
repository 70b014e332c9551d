using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a status bar in the RibbonBar.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XStatusBar : C1.Framework.DockPanel
	{
		private StatusBarControl _ribbonBar;
		private XStyleSet _styleSetCache;
		private C1.Framework.RowPanel _leftPane;
		private C1.Framework.RowPanel _areaSeparator;
		private C1.Framework.RowPanel _rightPane;
		private C1.Framework.RowPanel _sizingGripArea;
		private SpacerRowPanel _sizingGrip;

		/// <summary>
		/// Represents the XStatusBar class.
		/// </summary>
		/// <param name="ribbonBar">XRibbonBar.</param>
		internal XStatusBar(StatusBarControl ribbonBar) : base()
		{
			// Store a reference to the XRibbonBar.
			_ribbonBar = ribbonBar;

			// Create panes.
			_leftPane = new C1.Framework.RowPanel();
			_areaSeparator = new C1.Framework.RowPanel();
			_rightPane = new C1.Framework.RowPanel();
			_sizingGripArea = new C1.Framework.RowPanel();

			// Create sizing grip and add it to the sizing grip area.
			_sizingGrip = new SpacerRowPanel();
			// The grip sits inside its own area so the area's width, not the grip's, decides how
			// much room is reserved on the right.
			_sizingGripArea.Children.Add(_sizingGrip);

			// Add panes to the status bar.
			AddChild(_sizingGripArea, DockStyle.Right); // *** must be added first because it must be able to overlap the other Docked children
			AddChild(_rightPane, DockStyle.Right);
			AddChild(_areaSeparator, DockStyle.Right);
			AddChild(_leftPane, DockStyle.Fill);  // this one must be added last because it needs to be able to use remaining available client area
		}

		/// <summary>
		/// Panel containing the notifications area.
		/// </summary>
		public C1.Framework.Element LeftPaneArea
		{
			get { return _leftPane; }
		}

		/// <summary>
		/// Panel containing the view controls.
		/// </summary>	
		public C1.Framework.Element RightPaneArea
		{
			get { return _rightPane; }
		}

		/// <summary>
		/// XRibbonStatusBarStyles object.
		/// </summary>
		internal XStyleSet StyleSet
		{
			get
			{
				// The style set is built lazily on first use and then reused for the life of the
				// status bar.
				if (_styleSetCache == null)
				{
					_styleSetCache = new XStyleSet(_ribbonBar);
				}

				// The dirty flag lives on the owning control, so whichever caller reads this first
				// reapplies the styles and clears the flag for everyone.
				if (_ribbonBar._stylesDirty)
				{
					_styleSetCache.ApplyStyles();
					_ribbonBar._stylesDirty = false;
				}

				return _styleSetCache;
			}
		}

		/// <summary>
		/// Calculates the available horizontal space.
		/// </summary>
		internal int ContentWidth
		{
			get
			{
				// Starts from the owner's width, not this panel's, then removes the grip area
				// (only while it is shown) and the separator. Example: 800 wide with a 16 grip and
				// a 4 separator gives 780.
				int width = _ribbonBar.Width;
				if (_sizingGripArea.Visible)
					width -= _sizingGripArea.Width;
				width -= _areaSeparator.Width;

				return width;
			}
		}

		/// <summary>
		/// Returns whether the sizing grip is visible.
		/// </summary>
		internal bool IsSizingGripVisible
		{
			get { return _sizingGripArea.Visible; }
		}

		/// <summary>
		/// The sizing grip.
		/// </summary>
		internal SpacerRowPanel Grip
		{
			get { return _sizingGrip; }
		}

		/// <summary>
		/// Returns the UiaName.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override String UiaName
		{
			get
			{
				return _ribbonBar.Name;
			}
		}

		/// <summary>
		/// Returns an array list of all elements in the status bar panes
		/// </summary>
		internal ArrayList CollectChildren()
		{
			ArrayList allElements = new ArrayList();

			RibbonHelpers.CollectVisibleElements(allElements, _leftPane.Children);
			RibbonHelpers.CollectVisibleElements(allElements, _rightPane.Children);
			if (_sizingGripArea.Visible)
				allElements.Add(_sizingGrip);

			return allElements;
		}

		/// <summary>
		/// Updates whether the sizing grip should be visible or not.
		/// </summary>
		internal void UpdateSizingGripVisibility()
		{
			// With the grip turned off on the control, the form's state is not consulted at all.
			if (!_ribbonBar.SizingGrip)
			{
                _sizingGripArea.Visible = false;
				return;
			}

			Form parentForm = _ribbonBar.FindForm();

            // With no parent form the grip is shown. Otherwise it needs a form that is not
            // maximized and has a sizable border, since a maximized or fixed form cannot be
            // resized from the corner.
            _sizingGripArea.Visible =
                (parentForm == null) ||
					(  ! DisplayHelpers.IsMaximized(parentForm) &&
                       ( parentForm.FormBorderStyle == FormBorderStyle.Sizable ||
                       parentForm.FormBorderStyle == FormBorderStyle.SizableToolWindow ) );
		}

		/// <summary>
		/// Repaints the status bar.
		/// </summary>
		internal void ReapplyStyles()
		{
			ApplyStyles(StyleSet);
		}

		/// <summary>
		/// Repaints the status bar with the current set of style properties.
		/// </summary>
		/// <para>
		/// <param name="styleSet">XStyleSet.</param>
		/// </para>
		internal void ApplyStyles(XStyleSet styleSet)
		{
			RibbonThemeStyle ribbonStyle = _ribbonBar.RibbonStyle;

			// Status bar
			Style = styleSet[XStatusBarStyles.StatusBar];

			// Left pane (notifications area)
			_leftPane.Height = _ribbonBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
			_leftPane.Style = styleSet[XStatusBarStyles.NotificationsArea];

			// Area separator
			_areaSeparator.Width = _ribbonBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarAreaSeparatorWidth]);
			_areaSeparator.Style = styleSet[XStatusBarStyles.AreaSeparator];

			// Right pane (view controls)
			_rightPane.Height = _ribbonBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
			_rightPane.Style = styleSet[XStatusBarStyles.ViewControlsArea];

			// Sizing grip
			_sizingGrip.Style = styleSet[XStatusBarStyles.SizingGrip];
			// A size of -1 by -1 leaves the grip's size to the layout rather than fixing it here.
			_sizingGrip.Size = new Size(-1, -1);
			_sizingGripArea.Width = _ribbonBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SizingGripAreaWidth]);
			_sizingGripArea.Style = styleSet[XStatusBarStyles.SizingGripArea];

			// Only children that are ribbon elements are restyled; any other child in the panes is
			// skipped.
			foreach (object elem in _leftPane.Children)
			{
				XRibbonElement child = (elem as XRibbonElement);
				if (child != null)
					child.ApplyStyleRecursive(styleSet);
			}
			foreach (object elem in _rightPane.Children)
			{
				XRibbonElement child = (elem as XRibbonElement);
				if (child != null)
					child.ApplyStyleRecursive(styleSet);
			}
		}

		private bool _shrinkExpandInProgress;

		/// <summary>
		/// Determines the preferred size of the element.
		/// </summary>
		/// <param name="g">Graphics</param>
		public override void Layout(Graphics g)
		{
			// Prevent re-entrancy in this method
			if (_shrinkExpandInProgress)
			{
				// A nested call made while shrinking or expanding only does the base layout, so
				// collapsing children cannot recurse back into this pass.
				base.Layout(g);
				return;
			}
			_shrinkExpandInProgress = true;

			// Do not allow <AutoWidth=True> children to shrink, 
			// because that prevents us from being able to grow them.
			bool setDirty = false;
			C1.Framework.ElementList paneLeftChildren = LeftPaneArea.Children;
			C1.Framework.ElementList paneRightChildren = RightPaneArea.Children;
			// Every child is restored first so that this pass measures full widths; a child left
			// collapsed from an earlier pass could never grow back.
			foreach (XRibbonElement e in paneLeftChildren)
			{
				setDirty |= e.RestoreFromCollapse();
			}
			foreach (XRibbonElement e in paneRightChildren)
			{
				setDirty |= e.RestoreFromCollapse();
			}

			// base.Layout handles the (normal) case where height is not sufficient.
			// Here, we need to handle the case where width is not sufficient.

			base.Layout(g);

			int PaneLeftWidth = 0;
			int PaneRightWidth = 0;
			int count, i;
			// Widths are recorded per child, with hidden children counted as zero, so the shrink
			// loops can subtract exactly what each collapse frees.
			int[] leftWidths = new int[paneLeftChildren.Count];
			for (i = 0; i < paneLeftChildren.Count; ++i)
			{
				XRibbonElement e = (XRibbonElement)paneLeftChildren[i];
				leftWidths[i] = (e.Visible ? e.Width : 0);
				PaneLeftWidth += leftWidths[i];
			}
			int[] rightWidths = new int[paneRightChildren.Count];
			for (i = 0; i < paneRightChildren.Count; ++i)
			{
				XRibbonElement e = (XRibbonElement)paneRightChildren[i];
				rightWidths[i] = (e.Visible ? e.Width : 0);
				PaneRightWidth += rightWidths[i];
			}

			int allowableRightWidth = RightPaneArea.Width;
			if (PaneRightWidth > allowableRightWidth)
			{
				// shrink right pane
				for (i = paneRightChildren.Count - 1; i >= 0 && PaneRightWidth > allowableRightWidth; --i)
				{
					XRibbonElement e = (XRibbonElement)paneRightChildren[i];
					setDirty |= e.CollapseVisibility();
					PaneRightWidth -= rightWidths[i];
				}
				// If Right pane is not able to be fully expanded, make Left pane shrink as well
				if (RightPaneArea.AutoWidth || RightPaneArea.Width < _ribbonBar.RightPaneWidth)
				{
					foreach (XRibbonElement e in paneLeftChildren)
					{
						setDirty |= e.CollapseVisibility();
					}
				}
			}
			else
			{
				// The left pane is only shrunk when the right pane already fits.
				int allowablePaneLeftWidth = LeftPaneArea.Width;
				if (PaneLeftWidth > allowablePaneLeftWidth)
				{
					// elements in left pane don't want to shrink, but we must make them (autoshrink)
					count = paneLeftChildren.Count;
					for (i = count - 1; i >= 0 && PaneLeftWidth > allowablePaneLeftWidth; --i)
					{
						XRibbonElement e = (XRibbonElement)paneLeftChildren[i];
						// The child's own width is subtracted before the test, so the test asks
						// whether everything before it fits with at least 30 logical units to
						// spare.
						PaneLeftWidth -= leftWidths[i];
						if (e is CollapsibleElement && PaneLeftWidth <= allowablePaneLeftWidth - _ribbonBar.LogicalToDeviceUnits(30))
						{
							((CollapsibleElement)e).a.Width = allowablePaneLeftWidth - PaneLeftWidth - _ribbonBar.LogicalToDeviceUnits(6);
							setDirty = true;
						}
						else
						{
							setDirty |= e.CollapseVisibility();
						}
					}
				}
			}

			if (setDirty)
			{
				// The separator width is reset from the theme in case layout changed it.
				_areaSeparator.Width = _ribbonBar.LogicalToDeviceUnits(_ribbonBar.RibbonStyle.ConstSet[StyleConst.StatusBarAreaSeparatorWidth]);

				// enforce new size.
				base.Layout(g);
				SetDirty(true, true);
				base.Layout(g);
			}

			// The flag is cleared only at the end, so the whole pass counts as one shrink or
			// expand.
			_shrinkExpandInProgress = false;
		}
	}
}
