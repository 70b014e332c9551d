using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Advanced.Controls;

namespace GrapeCity.QuaveRen.Design.Advanced
{
	/// <summary>
	/// Manage the designer settings used when the session is running
	/// </summary>
	internal class SessionManager
	{
		private ISessionSettingsStorage _storage;
		private readonly DesignerForm mainForm;
		private readonly FlatTabsControl tabsControl;
		private readonly FlatRibbonTitle ribbonTitle;
		private readonly FlatToolBox toolBox;

		public ISessionSettingsStorage Storage
		{
			get
			{
				return _storage;
			}
			set
			{
				if(value == null)
				{
					throw new ArgumentNullException("value");
				}
				_storage = value;
				// Assigning a storage loads into Settings at once, so it must be set before
				// RestoreSession for saved values to take effect; until then the defaults below
				// apply.
				_storage.Load(Settings); // load the settings when the sessionstorage is provided
			}
		}

		/// <summary>
		/// Outside workers should not care about how to manage the storage, only tell me when the setting
		/// is ready to save or when the setting is needed to load.
		/// We will talk to the storage object to actually manage the storage.
		/// </summary>
		public SessionSettings Settings = new SessionSettings();


		public SessionManager(DesignerForm mainForm, FlatTabsControl tabsControl, FlatRibbonTitle ribbonTitle, FlatToolBox toolBox)
		{
			this.mainForm = mainForm;
			this.tabsControl = tabsControl;
			this.ribbonTitle = ribbonTitle;
			this.toolBox = toolBox;
		}

		/// <summary>
		/// When the UI is shown again, restore the settings from last time.
		/// </summary>
		internal void RestoreSession()
		{
			RestoreToolbox();
			RestoreWindow();
			RestoreRightPanel();
		}

		/// <summary>
		/// When the UI doesn't need the settings anymore, save all the setting info.
		/// </summary>
		internal void SaveSession()
		{
			SaveWindow();
			SaveRightPanel();
			SaveToolbox();

			// Every part is collected into Settings first, then written in one call.
			SaveSettings();
		}

		public void SaveSettings()
		{
			// With no storage assigned, saving does nothing.
			if(Storage != null)
			{
				Storage.Save(Settings); // persist the current settings
			}
		}

		#region UI component settings

		private void RestoreWindow()
		{
			mainForm.Size = Settings.WindowSize;
			mainForm.Location = Settings.WindowPosition;
			// Size and position are applied and fitted while the window is still Normal, and the
			// maximized state comes last, so the fitted bounds are the ones the window returns to
			// when un-maximized.
			FitInScreen();
			mainForm.WindowState = Settings.IsWindowMaximized
				? FormWindowState.Maximized 
				: FormWindowState.Normal;
		}

		/// <summary>
		/// When the restored window size is larger than the actual screen, decrease its size.
		/// </summary>
		private void FitInScreen()
		{
			// working area of the display device the form is on
			var workingArea = Screen.FromControl(mainForm).WorkingArea;
			var bounds = mainForm.DesktopBounds;
			// bounds is read once, before any move, so every check and delta below uses the
			// restored size and position, not the corrected ones.
			if (workingArea.X > bounds.X)
				mainForm.Location = new Point(workingArea.X, mainForm.Location.Y);
			if (workingArea.Y > bounds.Y)
				mainForm.Location = new Point(mainForm.Location.X, workingArea.Y);
			// Shrink the width only while it stays above MinimumSize; otherwise slide the window
			// left by the overflow. For example, a working area ending at 1920 and a right edge at
			// 2000 give delta 80, so a 1024 wide window becomes 944.
			if (bounds.Right > workingArea.Right)
			{
				var delta = bounds.Right - workingArea.Right;
				if (mainForm.Width - delta > mainForm.MinimumSize.Width)
				{
					mainForm.Width -= delta;
				}
				else
				{
					mainForm.Location = new Point(mainForm.Location.X - delta, mainForm.Location.Y);
				}
			}
			// Same rule vertically: shrink the height or move the window up by the overflow.
			if (bounds.Bottom > workingArea.Bottom)
			{
				var delta = bounds.Bottom - workingArea.Bottom;
				if (mainForm.Height - delta > mainForm.MinimumSize.Height)
				{
					mainForm.Height -= delta;
				}
				else
				{
					mainForm.Location = new Point(mainForm.Location.X, mainForm.Location.Y - delta);
				}
			}
		}

		/// <summary>
		/// Get the window position settings
		/// </summary>
		private void SaveWindow()
		{
			// When maximized or minimized, Size and Location describe that state, so RestoreBounds
			// supplies the normal bounds. A minimized window is saved as not maximized and reopens
			// Normal.
			Settings.WindowSize = mainForm.WindowState != FormWindowState.Normal ? mainForm.RestoreBounds.Size : mainForm.Size;
			Settings.WindowPosition = mainForm.WindowState != FormWindowState.Normal ? mainForm.RestoreBounds.Location : mainForm.Location;
			Settings.IsWindowMaximized = mainForm.WindowState == FormWindowState.Maximized;
		}

		/// <summary>
		/// Get the active tab under the right panel
		/// </summary>
		private void SaveRightPanel()
		{
			// The tab is stored as an int and cast back to ActiveTab on restore, so the stored
			// number must name an ActiveTab member.
			Settings.ActiveRightTab = (int)tabsControl.GetActiveTab();
			Settings.RightPanelWidth = tabsControl.PanelWidth;
		}

		/// <summary>
		/// Restore the right panel settings
		/// </summary>
		private void RestoreRightPanel()
		{
			tabsControl.PanelWidth = Settings.RightPanelWidth;
			ribbonTitle.ActivateTab((ActiveTab)Settings.ActiveRightTab);
		}

		/// <summary>
		/// Restore toolbox settings
		/// </summary>
		private void RestoreToolbox()
		{
			toolBox.leftPanelWidth = Settings.LeftPanelWidth;

			// Panels are only opened here; a false setting leaves a panel as it already is.
			if(Settings.IsReportExplorerActive)
			{
				toolBox.ActivateReportExplorer(true);
			}

			if(Settings.IsGroupEditorActive)
			{
				toolBox.ActivateGroupEditor(true);
			}

			if (Settings.IsLayersListActive)
			{
				toolBox.ActivateLayersList(true);
			}
		}

		/// <summary>
		/// Save toolbox settings
		/// </summary>
		private void SaveToolbox()
		{
			Settings.LeftPanelWidth = toolBox.leftPanelWidth;
			Settings.IsReportExplorerActive = toolBox.IsReportExplorerActive;
			Settings.IsGroupEditorActive = toolBox.IsGroupEditorActive;
			Settings.IsLayersListActive = toolBox.IsLayersListActive;
		}
		#endregion

	}

	public class SessionSettings
	{
		public SessionSettings()
		{
		}

		public StringCollection RecentFiles { get; set; }

		/// <summary>
		/// The window size
		/// </summary>
		public Size WindowSize { get; set; } = new Size(1024, 768);

		/// <summary>
		/// The window position
		/// </summary>
		public Point WindowPosition { get; set; } = new Point(30, 30);

		/// <summary>
		/// Is the window maximized or not when it is dismissed
		/// </summary>
		public bool IsWindowMaximized { get; set; }

		/// <summary>
		/// The total width of right panel
		/// </summary>
		public int RightPanelWidth { get; set; } = 268;

		/// <summary>
		/// Store the active tab which was under the right panel before
		/// </summary>
		public int ActiveRightTab { get; set; } = 1;

		/// <summary>
		/// The Toolbox - left panel width
		/// </summary>
		public int LeftPanelWidth { get; set; } = 295;

		/// <summary>
		/// Whether the Group Editor is active
		/// </summary>
		public bool IsGroupEditorActive { get; set; }

		/// <summary>
		/// Whether the Report Explorer is active
		/// </summary>
		public bool IsReportExplorerActive { get; set; }

		/// <summary>
		/// Whether the Layers List is active
		/// </summary>
		public bool IsLayersListActive { get; set; }
	}
}
