using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// The element of a ribbon tab (RibbonTabItem): the tab header in the tab strip (icon and text) and the page that holds
	/// the tab's groups (ContentHost, a GroupContainer, with the groups in ContentPane). Clicking the header selects the
	/// tab: the tab selected before is unchecked, the ribbon lays out the new page and raises SelectedTabChanged. While the
	/// ribbon is minimized the page opens in a popup (IsTrialMode) instead.
	/// </summary>
	public class XRibbonTab : XRibbonElement
	{
		private RibbonTextElement _textElement;
		private IconElementWithStates _tabIcon;
		private readonly IconSet _icons = new IconSet();
		private RowPanel _contentPane;
		private GroupContainer _contentHost;
		private readonly List<XRibbonGroup> _activeGroups = new List<XRibbonGroup>();
		private bool _checked;
		private bool _allowSelection = true;
		private bool _isActivated = true;
		private string _keyTip = string.Empty;
		private string _toolTipText = string.Empty;
		private int _padding = -1;
		private XStyleSet _styleSet;

		internal XRibbonTab(RibbonTabItem tab)
			: base(tab)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			_tabIcon = new IconElementWithStates(RibbonItem);
			_tabIcon.Visible = false;
			_textElement = new RibbonTextElement(null);
			Children.Add(_tabIcon);
			Children.Add(_textElement);
			// The groups stand in the content pane; the page (ContentHost) shows it in the full or the simplified view.
			_contentPane = new RowPanel();
			_contentHost = new GroupContainer(this);
		}

		#region Header

		/// <summary>
		/// The tab that this element shows.
		/// </summary>
		internal RibbonTabItem TabAdapter
		{
			get { return (RibbonTabItem)RibbonItem; }
		}

		internal string Text
		{
			get { return _textElement.Text; }
			set
			{
				_textElement.Text = value;
				SetDirty();
			}
		}

		internal TextElement TextElement
		{
			get { return _textElement; }
		}

		internal Element TabIcon
		{
			get { return _tabIcon; }
		}

		/// <summary>
		/// The tab's images; the header shows its icon when the set holds one.
		/// </summary>
		internal IconSet Icons
		{
			get { return _icons; }
		}

		internal string KeyTip
		{
			get { return _keyTip; }
			set { _keyTip = value ?? string.Empty; }
		}

		internal string ToolTipText
		{
			get { return _toolTipText; }
		}

		internal void SetToolTipText(string text)
		{
			_toolTipText = text ?? string.Empty;
		}

		internal override string GetToolTipTextInternal() => _toolTipText;

		internal override string GetAccessibleTextInternal() => Text;

		/// <summary>
		/// The tab's own visibility setting (RibbonTabItem.Visible); Visible holds the effective state, which also
		/// depends on the tab's owners.
		/// </summary>
		internal bool AllowSelection
		{
			get { return _allowSelection; }
			set { _allowSelection = value; }
		}

		/// <summary>
		/// Whether a click on the tab of a minimized ribbon opens the tab's page in a popup.
		/// </summary>
		internal bool IsActivated
		{
			get { return _isActivated; }
			set { _isActivated = value; }
		}

		/// <summary>
		/// The popup that shows the tab's page while the ribbon is minimized; null until the tab is first opened that way.
		/// </summary>
		internal DropDownOwner2 IsTrialMode { get; private set; }

		/// <summary>
		/// Whether this is the selected tab. Setting it only changes the state; PerformClick selects the tab.
		/// </summary>
		internal bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				ApplyTextStyle();
				_contentHost.SetActive(value);
				SetDirty();
			}
		}

		/// <summary>
		/// Selects the tab as a click on its header does. A disabled tab is not selected.
		/// </summary>
		internal void PerformClick()
		{
			if (!IsEnabled)
				return;
			PerformClickInternal();
		}

		/// <summary>
		/// Selects the tab whether or not it is enabled (the designer selects disabled tabs too).
		/// </summary>
		internal void PerformClickInternal()
		{
			RibbonControl2 ribbon = RibbonItem.RibbonControl as RibbonControl2;
			if (ribbon == null)
			{
				Checked = true;
				return;
			}
			ILicenseStatus root = ribbon.RootElement;
			XRibbonTab previous = root.SelectedTab;
			if (previous != this)
			{
				root.UncheckTab(previous);
				if (previous != null && previous.IsTrialMode != null)
					previous.IsTrialMode.IsDroppedDown = false;
			}
			Checked = true;
			if (root.IsHidden)
			{
				// A minimized ribbon shows the page in a popup below the tab strip.
				if (_isActivated)
				{
					if (IsTrialMode == null)
						IsTrialMode = new DropDownOwner2(RibbonItem);
					IsTrialMode.IsDroppedDown = true;
				}
			}
			else
			{
				root.RefreshTabPages();
				ribbon.UpdateState(false, true);
			}
			if (previous != this)
				ribbon.RaiseSelectedTabChanged();
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
				PerformClick();
		}

		/// <summary>
		/// Sets the space left and right of the header's content (the ribbon spreads the tab strip's free width this way).
		/// </summary>
		internal void ApplyPadding(int padding)
		{
			_padding = padding;
			if (_styleSet == null)
				return;
			Style style = _styleSet[XRibbonStyles.Tab].Clone();
			Thickness p = style.Padding;
			style.Padding = new Thickness(padding, p.Top, padding, p.Bottom);
			Style = style;
			SetDirty();
		}

		/// <summary>
		/// Lays the header out with the given padding; compressed tabs (the ribbon narrows the padding down to its
		/// minimum first) take that padding as it is.
		/// </summary>
		internal void UpdateTextLayout(int padding, bool compressed)
		{
			_tabIcon.Visible = _icons.Count > 0;
			if (_tabIcon.Visible)
				_tabIcon.SetIconSet(IconVisualState.Normal, _icons);
			ApplyPadding(padding);
		}

		/// <summary>
		/// Applies the ribbon's style set to the header, the page and the groups. A tab style given by the caller replaces
		/// the set's tab style.
		/// </summary>
		internal void ApplyStyleSet(XStyleSet styleSet, Style tabStyle)
		{
			_styleSet = styleSet;
			Style = tabStyle ?? styleSet[XRibbonStyles.Tab];
			if (_padding >= 0 && tabStyle == null)
				ApplyPadding(_padding);
			_tabIcon.Style = styleSet[XRibbonStyles.TabImage];
			ApplyTextStyle();
			_contentHost.ApplyStyleSet(styleSet);
			_contentPane.Style = styleSet[XRibbonStyles.TabContentArea];
			foreach (XRibbonGroup group in _activeGroups)
				group.ApplyStyle(styleSet);
		}

		private void ApplyTextStyle()
		{
			if (_styleSet == null)
				return;
			XRibbonStyles slot = _checked ? XRibbonStyles.TabSelectedText : IsHot ? XRibbonStyles.TabHotText : XRibbonStyles.TabText;
			_textElement.Style = _styleSet[slot];
		}

		internal override void RaiseHotStateChanged()
		{
			ApplyTextStyle();
			base.RaiseHotStateChanged();
		}

		#endregion

		#region Page

		/// <summary>
		/// The page of the tab in the ribbon's tab pages panel.
		/// </summary>
		internal GroupContainer ContentHost
		{
			get { return _contentHost; }
		}

		/// <summary>
		/// The panel that holds the group elements.
		/// </summary>
		internal RowPanel ContentPane
		{
			get { return _contentPane; }
		}

		/// <summary>
		/// The area the tab's groups take (its width is the width the groups need; disabling it disables them).
		/// </summary>
		internal Element ContentArea
		{
			get { return _contentPane; }
		}

		/// <summary>
		/// The tab's group elements in the order of the tab's Groups collection.
		/// </summary>
		internal List<XRibbonGroup> ActiveGroups
		{
			get { return _activeGroups; }
		}

		/// <summary>
		/// The group elements the ribbon sizes when it lays the page out.
		/// </summary>
		internal List<XRibbonGroup> Groups
		{
			get { return _activeGroups; }
		}

		internal bool HasVisibleGroups
		{
			get { return LastVisibleGroup != null; }
		}

		internal XRibbonGroup LastVisibleGroup
		{
			get
			{
				for (int i = _activeGroups.Count - 1; i >= 0; i--)
				{
					if (_activeGroups[i].Visible)
						return _activeGroups[i];
				}
				return null;
			}
		}

		/// <summary>
		/// The number of visible groups in the content pane.
		/// </summary>
		internal int GetGroupsPanelCount()
		{
			int count = 0;
			foreach (XRibbonGroup group in _activeGroups)
			{
				if (group.Visible)
					count++;
			}
			return count;
		}

		/// <summary>
		/// Whether the tab's page is the one shown.
		/// </summary>
		internal bool GroupsPanelVisible
		{
			get { return _checked && _contentHost.Visible; }
		}

		/// <summary>
		/// Puts the group elements into the content pane again (after the groups changed or their sizing replaced
		/// content).
		/// </summary>
		internal void RefreshGroups()
		{
			_contentPane.Children.Clear();
			foreach (XRibbonGroup group in _activeGroups)
				_contentPane.Children.Add(group);
			_contentPane.SetDirty();
		}

		/// <summary>
		/// Takes the groups out of the page (the tab is being disposed).
		/// </summary>
		internal void ClearContents()
		{
			_contentPane.Children.Clear();
			_activeGroups.Clear();
			_contentHost.Parent?.Children.Remove(_contentHost);
			_contentHost.SimplifiedContent.Parent?.Children.Remove(_contentHost.SimplifiedContent);
		}

		#endregion
	}
}
