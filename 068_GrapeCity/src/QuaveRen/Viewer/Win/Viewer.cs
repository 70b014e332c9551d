using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Web.Design;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Adapters;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Drawing;
using GrapeCity.Viewer.Common.RenderingModel;
using GrapeCity.Viewer.Common.Services.FlashService;
using Microsoft;
using Microsoft.VisualStudio.Shell;
using SizeF = GrapeCity.Drawing.SizeF;
using RectangleF = GrapeCity.Drawing.RectangleF;
using PointF = GrapeCity.Drawing.PointF;
using Microsoft.VisualStudio.PlatformUI;
using GrapeCity.Viewer.Common.Services;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <summary>
	/// Represents the parameters panel within the sidebar panel of the viewer. This class cannot be inherited.
	/// </summary>
	[TypeConverter(typeof(LabelStubConverter<ParametersPanel>))]
	[ToolboxItem(false)]
	public sealed class ParametersPanel : SidebarPanel
	{
		internal ParametersPanel(ViewerViewModel viewerViewModel, Component viewer)
			: base(viewerViewModel, viewer)
		{
			// Text is overridden, so this writes the resource title into the view model. The base
			// constructor has already set ViewerViewModel, which the override needs.
			Text = Resources.ParametersPane_Title;
		}

		/// <summary>
		/// Refreshes the side panel.
		/// </summary>
		public override void Refresh()
		{
			ViewerViewModel.Sidebar.ParamsViewModel.Refresh();
		}

		/// <summary>
		/// Gets or sets the title text of parameters pane.
		/// </summary>
		[DescriptionRes("Desc_ParametersPaneTitle"), DefaultValue("")]
		public override string Text
		{
			get { return ViewerViewModel.Sidebar.ParamsViewModel.Text; }
			set { ViewerViewModel.Sidebar.ParamsViewModel.Text = value; }
		}

		/// <inheritdoc />
		protected override bool VisibleRuntime
		{
			get => ViewerViewModel.Sidebar.ParamsPanelVisible;
			set => ViewerViewModel.Sidebar.ParamsPanelVisible = value;
		}

		/// <inheritdoc />
		protected override bool EnabledRuntime
		{
			get => ViewerViewModel.Sidebar.ParamsPanelEnabled;
			set => ViewerViewModel.Sidebar.ParamsPanelEnabled = value;
		}
	}

	/// <summary>
	/// Represents the searching panel within the sidebar panel of the viewer. This class cannot be inherited.
	/// </summary>
	[TypeConverter(typeof(LabelStubConverter<SearchPanel>))]
	[ToolboxItem(false)]
	public sealed class SearchPanel : SidebarPanel
	{
		internal SearchPanel(ViewerViewModel viewerViewModel, Component viewer)
			: base(viewerViewModel, viewer)
		{
			// Text is overridden, so this writes the resource title into the search pane's view
			// model. ViewerViewModel is already set by the base constructor.
			Text = Resources.SearchPane_Title;
		}

		/// <summary>
		/// Clears the search content in the side panel.
		/// </summary>
		public override void Clear()
		{
			ViewerViewModel.Sidebar.SearchPane.Clear.Execute(null);
		}

		/// <summary>
		/// Gets or sets the title text of search pane.
		/// </summary>
		[DescriptionRes("Desc_SearchPaneTitle"), DefaultValue("")]
		public override string Text
		{
			get { return ViewerViewModel.Sidebar.SearchPane.Text; }
			set { ViewerViewModel.Sidebar.SearchPane.Text = value; }
		}

		/// <inheritdoc />
		protected override bool VisibleRuntime
		{
			get => ViewerViewModel.Sidebar.SearchPanelVisible;
			set => ViewerViewModel.Sidebar.SearchPanelVisible = value;
		}

		/// <inheritdoc />
		protected override bool EnabledRuntime
		{
			get => ViewerViewModel.Sidebar.SearchPanelEnabled;
			set => ViewerViewModel.Sidebar.SearchPanelEnabled = value;
		}
	}

	/// <summary>
	/// Represents the Sidebar for the viewer which contains the sidebar tabs and a switchable panel. This class cannot be inherited.
	/// </summary>
	[TypeConverter(typeof(LabelStubConverter<Sidebar>))]
	[ToolboxItem(false)]
	public sealed class Sidebar : Component
	{
		private readonly ViewerViewModel _viewerViewModel;
		private readonly SplitContainer _sidebarSplitContainer;

		internal Sidebar(ViewerViewModel viewerViewModel, Component viewer, SplitContainer sidebarSplitContainer)
		{
			TocPanel = new TocPanel(viewerViewModel, viewer);
			SearchPanel = new SearchPanel(viewerViewModel, viewer);
			ParametersPanel = new ParametersPanel(viewerViewModel, viewer);
			ThumbnailsPanel = new ThumbnailsPanel(viewerViewModel, viewer);

			_viewerViewModel = viewerViewModel;
			_sidebarSplitContainer = sidebarSplitContainer;
		}

		/// <summary>
		/// Gets the <see cref="TocPanel" /> in the sidebar tabs.
		/// </summary>
		[DescriptionRes("Desc_Viewer_Sidebar_TocPanel"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TocPanel TocPanel { get; private set; }

		/// <summary>
		/// Gets the <see cref="SearchPanel" /> in the sidebar tabs.
		/// </summary>
		[DescriptionRes("Desc_Viewer_Sidebar_SearchPanel"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SearchPanel SearchPanel { get; private set; }

		/// <summary>
		/// Gets the <see cref="ParametersPanel" /> in the sidebar tabs.
		/// </summary>
		[DescriptionRes("Desc_Viewer_Sidebar_ParametersPanel"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ParametersPanel ParametersPanel { get; private set; }

		/// <summary>
		/// Gets the <see cref="ThumbnailsPanel" /> in the sidebar tabs.
		/// </summary>
		[DescriptionRes("Desc_Viewer_Sidebar_ThumbnailsPanel"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ThumbnailsPanel ThumbnailsPanel { get; private set; }

		/// <summary>
		/// Gets or sets selected sidebar tab index.
		/// </summary>
		[DescriptionRes("Desc_Viewer_Sidebar_SelectedIndex"), DefaultValue(0)]
		public int SelectedIndex
		{
			get { return _viewerViewModel.Sidebar.ActiveTabIndex; }
			set { _viewerViewModel.Sidebar.ActiveTabIndex = value; }
		}

		/// <summary>
		/// Gets or sets the width of current panel.
		/// </summary>
		public int Width
		{
			get { return _viewerViewModel.SidebarWidth; }
			set
			{
				// The width is clamped between the first panel's minimum size and the space left
				// after the splitter and the second panel's minimum. With a container 800 wide, a
				// splitter of 4 and a Panel2MinSize of 100, the maximum is 696. The lower bound is
				// checked first.
				if (value < MinSidebarWidth)
					_viewerViewModel.SidebarWidth = MinSidebarWidth;
				else if (value > MaxSidebarWidth)
					_viewerViewModel.SidebarWidth = MaxSidebarWidth;
				else
					_viewerViewModel.SidebarWidth = value;
			}
		}

		private int MinSidebarWidth => _sidebarSplitContainer.Panel1MinSize;

		/// <summary>
		/// This is computed on each read, so it follows the current size of the split container.
		/// </summary>
		private int MaxSidebarWidth => _sidebarSplitContainer.Width - _sidebarSplitContainer.SplitterWidth - _sidebarSplitContainer.Panel2MinSize;

		/// <summary>
		/// Gets or sets a value indicating whether the sidebar is visible in the viewer.
		/// </summary>
		[DescriptionRes("Desc_SidebarVisible"), DefaultValue(false)]
		public bool Visible
		{
			// The view model stores the opposite flag, so every read and write is negated.
			get => !_viewerViewModel.SidebarCollapsed;
			set => _viewerViewModel.SidebarCollapsed = !value;
		}

		/// <summary>
		/// Toggles the visibility of the sidebar.
		/// </summary>
		[Obsolete("Please use property Visible instead.")]
		public void ToggleVisibility()
		{
			// Does the same as flipping Visible.
			_viewerViewModel.SidebarCollapsed = !_viewerViewModel.SidebarCollapsed;
		}

		/// <summary>
		/// Occurs when <see cref="SelectedIndex"/> is changed.
		/// </summary>
		public event EventHandler SelectedIndexChanged;

		internal void RaiseSelectedIndexChanged(object sender)
		{
			// The caller's sender is passed through instead of this Sidebar.
			SelectedIndexChanged?.Invoke(sender, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Provides the base class for sidebar panels.
	/// </summary>
	public abstract class SidebarPanel : Component
	{
		private readonly Component _viewer;
		protected ViewerViewModel ViewerViewModel;
		private bool _visible = true;
		private bool _enabled = true;

		internal SidebarPanel(ViewerViewModel viewerViewModel, Component viewer)
		{
			ViewerViewModel = viewerViewModel;
			_viewer = viewer;
		}

		/// <summary>
		/// Gets a value that indicates whether the component is currently in design mode.
		/// </summary>
		private bool DesignMode => _viewer.Site?.DesignMode ?? false;

		/// <summary>
		/// Gets or sets a value indicating whether the panel is visible in the viewer.
		/// </summary>
		[DefaultValue(true)]
		public bool Visible
		{
			get
			{
				// While designing, the value is only stored on the panel and the view model is not
				// touched. The designer reads and serializes this stored value. At runtime, reads
				// and writes go straight to the view model.
				if (DesignMode)
					return _visible;

				return VisibleRuntime;
			}
			set
			{
				if (DesignMode)
					_visible = value;
				else
					VisibleRuntime = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="SidebarPanel" /> is enabled in sidebar panel tabs.
		/// </summary>
		[DefaultValue(true)]
		public bool Enabled
		{
			get
			{
				// Same split as Visible: a local field while designing, the view model at runtime.
				if (DesignMode)
					return _enabled;

				return EnabledRuntime;
			}
			set
			{
				if (DesignMode)
					_enabled = value;
				else
					EnabledRuntime = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of current panel.
		/// </summary>
		[Browsable(false)]
		public int Width
		{
			get { return ViewerViewModel.SidebarWidth; }
			set { ViewerViewModel.SidebarWidth = value; }
		}

		protected abstract bool VisibleRuntime { get; set; }

		protected abstract bool EnabledRuntime { get; set; }

		/// <summary>
		/// Refreshes the side panel.
		/// </summary>
		public virtual void Refresh()
		{
		}

		/// <summary>
		/// Clears the content in sidebar panel.
		/// </summary>
		public virtual void Clear()
		{
		}

		/// <summary>
		/// Gets or sets the shortcut menu for the sidebar panel components.
		/// </summary>
		public virtual ContextMenuStrip ContextMenu { get; set; }

		/// <summary>
		/// Gets or sets the title text of sidebar pane.
		/// </summary>
		public virtual string Text { get; set; }
	}

	/// <summary>
	/// Represents the thumbnail panel within the sidebar panel of the viewer. This class cannot be inherited.
	/// </summary>
	[TypeConverter(typeof(LabelStubConverter<ThumbnailsPanel>))]
	[ToolboxItem(false)]
	public sealed class ThumbnailsPanel : SidebarPanel
	{
		internal ThumbnailsPanel(ViewerViewModel viewerViewModel, Component viewer)
			: base(viewerViewModel, viewer)
		{
			// Text is overridden, so the resource title goes into the thumbnails pane's view
			// model. ViewerViewModel is already set by the base constructor.
			Text = Resources.ThumbnailsPage_Title;
		}

		/// <summary>
		/// Gets or sets title text of pane thumbnails.
		/// </summary>
		[DescriptionRes("Desc_ThumbnailsPaneTitle"), DefaultValue("")]
		public override string Text
		{
			get { return ViewerViewModel.Sidebar.ThumbnailsPane.Text; }
			set { ViewerViewModel.Sidebar.ThumbnailsPane.Text = value; }
		}

		/// <summary>
		/// Gets or sets the size of the thumbnails, relative to the page size.
		/// </summary>
		[Browsable(true), DescriptionRes("Desc_ThumbnailsZoom")]
		public double Zoom
		{
			get { return ViewerViewModel.Sidebar.ThumbnailsPane.ZoomValue; }
			set { ViewerViewModel.Sidebar.ThumbnailsPane.ZoomValue = value; }
		}

		/// <summary>
		/// Occurs when the thumbnails zoom is changed.
		/// </summary>
		[Browsable(true), DescriptionRes("Desc_ThumbnailsZoomChanged")]
		public event ZoomChangedEventHandler ZoomChanged;

		internal void RaiseZoomChanged(double zoom)
		{
			// Handlers receive the zoom value passed in by the caller, not a fresh read of Zoom.
			ZoomChanged?.Invoke(this, new ZoomChangedEventArgs(zoom));
		}

		/// <inheritdoc />
		protected override bool VisibleRuntime
		{
			get => ViewerViewModel.Sidebar.ThumbnailPanelVisible;
			set => ViewerViewModel.Sidebar.ThumbnailPanelVisible = value;
		}

		/// <inheritdoc />
		protected override bool EnabledRuntime
		{
			get => ViewerViewModel.Sidebar.ThumbnailPanelEnabled;
			set => ViewerViewModel.Sidebar.ThumbnailPanelEnabled = value;
		}
	}

	/// <summary>
	/// Represents the top tree nodes panel within the sidebar panel of the viewer. This class cannot be inherited.
	/// </summary>
	[TypeConverter(typeof(LabelStubConverter<TocPanel>))]
	[ToolboxItem(false)]
	public sealed class TocPanel : SidebarPanel
	{
		internal TocPanel(ViewerViewModel viewerViewModel, Component viewer)
			: base(viewerViewModel, viewer)
		{
			// Text is overridden, so the resource title goes into the TOC view model.
			// ViewerViewModel is already set by the base constructor.
			Text = Resources.BookmarksPane_Title;
		}

		/// <summary>
		/// Clears the content in sidebar panel.
		/// </summary>
		public override void Clear()
		{
			ViewerViewModel.Sidebar.Toc.ClearToc.Execute(null);
		}

		/// <summary>
		/// Refreshes the side panel.
		/// </summary>
		public override void Refresh()
		{
			ViewerViewModel.Sidebar.Toc.RefreshToc.Execute(null);
		}

		/// <summary>
		/// Gets or sets the shortcut menu associated with the control.
		/// </summary>
		public override ContextMenuStrip ContextMenu
		{
			// The view model holds the menu untyped, so this cast expects either a
			// ContextMenuStrip or null.
			get { return (ContextMenuStrip) ViewerViewModel.Sidebar.Toc.ContextMenu; }
			set { ViewerViewModel.Sidebar.Toc.ContextMenu = value; }
		}

		/// <summary>
		/// Gets or sets the title text of pane TOC.
		/// </summary>
		[DescriptionRes("Desc_BookmarksPaneTitle"), DefaultValue("")]
		public override string Text
		{
			get { return ViewerViewModel.Sidebar.Toc.Text; }
			set { ViewerViewModel.Sidebar.Toc.Text = value; }
		}

		/// <summary>
		/// Gets or sets the state of bookmarks expanding.
		/// </summary>
		public bool Expanded
		{
			get { return ViewerViewModel.Sidebar.Toc.Expanded; }
			set { ViewerViewModel.Sidebar.Toc.Expanded = value; }
		}

		/// <inheritdoc />
		protected override bool VisibleRuntime
		{
			get => ViewerViewModel.Sidebar.TocPanelVisible;
			set => ViewerViewModel.Sidebar.TocPanelVisible = value;
		}

		/// <inheritdoc />
		protected override bool EnabledRuntime
		{
			get => ViewerViewModel.Sidebar.TocPanelEnabled;
			set => ViewerViewModel.Sidebar.TocPanelEnabled = value;
		}
	}

	/// <summary>
	/// Provides the editor to select one or multiple values when applied to flags enum.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class UiFlagsTypeEditor : UITypeEditor
	{
		/// <inheritdoc />
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <inheritdoc />
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Only enum values get the drop-down; anything else, including null, goes to the base
			// editor unchanged.
			if (value == null || !value.GetType().IsEnum)
				return base.EditValue(context, provider, value);

			// Unboxing to int requires the enum's underlying type to be int; other underlying
			// types throw InvalidCastException here.
			var n = (int)value;
			var es = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			CheckedListBox cb = new CheckedListBox();
			string[] names = Enum.GetNames(value.GetType());
			Array values = Enum.GetValues(value.GetType());

			var cnt = names.Length;
			// An enum with no members has nothing to show, so the base editor handles it.
			if (cnt == 0)
				return base.EditValue(context, provider, value);

			// Zero-valued members get no check box, because ANDing any value with zero is always
			// zero. A member is pre-checked when all its bits are in the current value: with A
			// = 1, B = 2, AB = 3 and a current value of 1, only A starts checked.
			for (var i = 0; i < cnt; i++)
				if (names[i] != null && names[i].Length > 0)
				{
					var v = (int)values.GetValue(i);
					if (v != 0)
						cb.Items.Add(names[i], (n & v) == v);
				}

			cb.CheckOnClick = true;
			// Adds one item's height to the preferred height when sizing the drop-down list.
			cb.Height = cb.GetItemHeight(0) + cb.PreferredHeight;

			// This call blocks until the drop-down closes, so the checks read below are the user's
			// final choice.
			es.DropDownControl(cb);

			// The result is rebuilt as a comma-separated name list that Enum.Parse combines with
			// OR. Ticking A and B gives "A, B", which parses to 3.
			var s = string.Empty;

			for (var i = 0; i < cnt; i++)
				if (names[i] != null && names[i].Length > 0)
				{
					var v = (int)values.GetValue(i);
					if (v != 0)
					{
						if (cb.CheckedItems.Contains(names[i]))
						{
							if (s.Length != 0)
								s += ", ";
							s += names[i];
						}
					}
					else if (cb.CheckedItems.Count == 0)
					{
						s = names[i];
						break;
					}
				}

			// Parsing is case-sensitive, which matches names taken straight from Enum.GetNames.
			value = s.Length == 0 ? Enum.ToObject(value.GetType(), 0) : Enum.Parse(value.GetType(), s, false);
			return value;
		}
	}

	internal static class Utility
	{
		public static bool ToBool(TouchMode value, bool isTouchSupported)
		{
			// An explicit True or False wins. Any other value follows the platform's touch
			// support.
			switch (value)
			{
				case TouchMode.True:
					return true;
				case TouchMode.False:
					return false;
				default:
					return isTouchSupported;
			}
		}

		public static bool ToBool(TouchModeButtonVisibility value, bool isTouchSupported)
		{
			// Only Visible depends on touch support. Every other value hides the button.
			switch (value)
			{
				case TouchModeButtonVisibility.Visible:
					return isTouchSupported;
				default:
					return false;
			}
		}

		public static TouchMode ToTouchMode(bool value)
		{
			return value ? TouchMode.True : TouchMode.False;
		}
	}
}
