/*
 * Acts as the designer's file panel, turning new, open, save, save-as, close and about button
 * clicks into calls on the report designer and file dialogs. It tracks the current file path, a
 * local dirty flag and the report type. Whenever these change it recomputes the main form's title
 * and whether save is enabled. Both MainForm and ReportDesigner are dereferenced directly, so they
 * must be assigned before the panel is used. Each file-action handler first hides the panel
 * through SwitchToDesigner, then runs the matching Call method, which asks about unsaved changes
 * when needed.
 */
namespace GrapeCity.QuaveRen.AdvancedDesigner.Controls
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using Design;
	using Design.ReportsLibrary;
	using Viewer.Win.Controls;

	internal class FilePanel : UserControl, IColorScheme
	{
		/// <summary>
		/// True while the panel is shown; set only by EnablePanel.
		/// </summary>
		private bool _isEnabled = false;
		public Design.Designer _reportDesigner;
		/// <summary>
		/// OR-ed with the designer's own flag in IsDirty; cleared after each save and on a
		/// ReportLoaded layout change.
		/// </summary>
		private bool _isDirty;
		/// <summary>
		/// Full path of the current file, or null for a report never saved or loaded; it decides
		/// the title, the default save-as name and whether Save needs a dialog.
		/// </summary>
		private string _reportName;
		private DesignerReportType _reportType;

		private IContainer components;
		private Panel leftPanel;
		private FlatButton backBtn;
		private Panel operationPanel;
		private FlatButton newBtn;
		private Panel backPanel;
		private FlatButton saveAsBtn;
		private FlatButton saveBtn;
		private FlatButton openBtn;
		private FlatButton closeBtn;
		private FlatButton aboutBtn;
		private PictureBox separatorPictBox;
		private Panel separatorPanel;
		private ToolTip toolTip;

		internal DesignerForm MainForm { get; set; }

		internal bool IsEnabled
		{
			get { return _isEnabled; }
		}

		/// <summary>
		/// Gets current <see cref="ReportDesigner" /> instance.
		/// </summary>
		public Design.Designer ReportDesigner
		{
			get { return _reportDesigner; }
			// Each assignment of a non-null designer hooks title refreshes to its change events,
			// adopts its report type, refreshes the title and enables both save buttons.
			set
			{
				_reportDesigner = value;
				if (_reportDesigner != null)
				{
					_reportDesigner.ReportChanged += (_, __) => UpdateReportName();
					_reportDesigner.LayoutChanged += new LayoutChangedEventHandler(OnDesignerLayoutChanged);
					ReportType = _reportDesigner.ReportType;
					UpdateReportName(_reportName);
					EnableSaveBtns(true);
				}
			}
		}

		private bool IsDirty
		{
			get
			{
				return ReportDesigner.IsDirty || _isDirty;
			}
		}

		private DesignerReportType ReportType
		{
			get
			{
				return _reportType;
			}
			// Raises ReportTypeChanged on every assignment, even when the value is unchanged.
			set
			{
				_reportType = value;
				ReportTypeChanged?.Invoke(_reportType);
			}
		}

		public Action<DesignerReportType> ReportTypeChanged;

		public Action CloseAction;

		public FilePanel()
		{
			InitializeComponent();
			toolTip.SetToolTip(backBtn, Resources.Back);
			saveBtn.RepaintTextOnDisable = true;
			saveBtn.TextRepaintColor = Color.DarkGray;
			saveBtn.TextRepaintPoint = new Point(25, 8);
		}

		public void EnablePanel(bool enable)
		{
			// The wait cursor covers the form updates; the Suspender groups the main-form changes
			// so they apply together, and title buttons are visible only while the panel is
			// hidden.
			Cursor = Cursors.WaitCursor;
			_isEnabled = enable;
			using (new DesignerForm.Suspender(MainForm))
			{
				MainForm.SwitchToSecondaryColor(enable);
				MainForm.TitleButtonsVisible = !enable;
				MainForm.EnableFilesPanel(enable);
				UpdateReportName(_reportName);
			}
			Cursor = Cursors.Default;
		}

		private void backBtn_Click(object sender, EventArgs e)
		{
			EnablePanel(false);
		}

		public void CallNewReport()
		{
			// Cancelling the unsaved-changes prompt, or a failed save, leaves the current report
			// untouched.
			if (!ConfirmSaveChanges(this))
			{
				return;
			}

			ReportDesigner.ExecuteAction(DesignerAction.NewReport, MainForm);
		}

		private void EnableSaveBtns(bool isEnable)
		{
			saveBtn.Enabled = isEnable;
			MainForm.SaveButton.Enabled = isEnable;
		}

		internal void TryLoadReport(string fileName, bool useSuspender = true)
		{
			// Name and recent-file entry are recorded only after LoadReport returns, so a throwing
			// load changes neither.
			Action<string> loader = (name) =>
			{
				ReportDesigner.LoadReport(new System.IO.FileInfo(name));
				SetReportName(name);
				Recently.AddToRecentFiles(new RecentFileItem(name, ReportDesigner.ReportType));
			};

			// Restored in the finally block, which also covers the error and recovery paths.
			var cursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				// Passing false skips the Suspender around the load.
				if (useSuspender)
				{
					using (new DesignerForm.Suspender(MainForm))
					{
						loader(fileName);
					}
				}
				else
				{
					loader(fileName);
				}
			}
			catch (Exception)
			{
				MessageBox.Show(this, string.Format(Resources.ReportIsNotValid, fileName),
					Resources.DesignerFormTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

				// A failed load falls back to a new report of the current type when no file was
				// ever loaded or the last good file itself fails to reload, so the designer is
				// never left holding a half-loaded report.
				if (string.IsNullOrEmpty(_reportName) || _reportName == fileName)
				{
					ReportDesigner.NewReport(ReportType);
				}
				else
				{
					// Recovery reloads the last good file by name; if that file also fails to
					// load, this handler runs once more and falls back to a new report.
					TryLoadReport(_reportName);
				}
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = cursor;
			}
		}

		public void CallOpenReport()
		{
			if (!ConfirmSaveChanges(this))
			{
				return;
			}

			using (var dialog = new OpenFileDialog { Filter = Resources.OpenFilter })
			{
				int filterIndex;
				// A filterIndex of 0 sends the chosen file to the reports library service found
				// via the report's site and designer host; any other index loads it as the current
				// report.
				if (dialog.ShowDialog(this, new[] { Resources.OpenAsLibrary }, out filterIndex) == DialogResult.OK)
				{
					if (filterIndex != 0)
					{
						TryLoadReport(dialog.FileName);
					}
					else
					{
						var host = ((IComponent)_reportDesigner.Report).Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
						var service = host?.GetService(typeof(IReportsLibraryService)) as IReportsLibraryService;
						// If the host or service cannot be found, nothing is loaded and no message
						// is shown.
						service?.LoadReport(dialog.FileName);
					}
				}
			}
		}

		internal void SwitchToDesigner()
		{
			EnablePanel(false);
			// Pumps pending messages so the hidden panel repaints before a dialog or long load
			// starts.
			Application.DoEvents();
		}

		private void UpdateReportName()
		{
			// Goes through SetReportName so report type and save-button state are refreshed, not
			// just the title.
			SetReportName(_reportName);
		}

		private void UpdateReportName(string reportName)
		{
			// For a path like C:\r\a.rdlx with changes pending, the title gets a.rdlx, the dirty
			// sign and the designer title; with no name it uses the default name for the report
			// type.
			var title = string.Format(Resources.TitleFormat,
					string.IsNullOrEmpty(reportName) ? GetDefaultReportName(ReportType) :
					System.IO.Path.GetFileName(reportName),
					IsDirty ? Resources.DirtySign : string.Empty,
					Resources.DesignerFormTitle);
			MainForm.TitleLabel = title;
		}

		private void SetReportName(string reportName)
		{
			var reportType = ReportDesigner.ReportType;
			ReportType = reportType;

			_reportName = reportName;
			// Save buttons are enabled only while there are unsaved changes.
			EnableSaveBtns(IsDirty);

			UpdateReportName(reportName);
		}

		private string GetDefaultReportName(DesignerReportType reportType)
		{
			switch (reportType)
			{
				case DesignerReportType.Section:
					return Resources.DefaultReportNameRpx;
				case DesignerReportType.Page:
					return Resources.DefaultReportNameRdlx;
				case DesignerReportType.Rdl:
					return GetIsMaster() ? Resources.DefaultReportNameRdlxMaster : Resources.DefaultReportNameRdl;
				default:
					// Only the section, page and RDL types have a default name; any other type
					// throws.
					throw new ApplicationException("Unsupported report type: " + reportType);
			}
		}

		private bool GetIsMaster()
		{
			// True only for RDL reports whose designer host offers a master content service
			// reporting IsMaster; any missing link yields false.
			if (ReportDesigner.ReportType == DesignerReportType.Rdl)
			{
				var component = (IComponent)ReportDesigner.Report;
				var site = component?.Site;
				if (site != null)
				{
					var designerHost = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (designerHost != null)
					{
						var masterService = designerHost.GetService(typeof(GrapeCity.QuaveRen.PageReportModel.IMasterContentService)) as GrapeCity.QuaveRen.PageReportModel.IMasterContentService;
						return masterService != null ? masterService.IsMaster : false;
					}
				}
			}
			return false;
		}

		public bool ConfirmSaveChanges(Control control)
		{
			// Returns false only for Cancel, or for Yes when the save fails or its dialog is
			// cancelled; No returns true and discards the changes.
			if (IsDirty)
			{
				string reportName;
				if (_reportName == null)
				{
					reportName = GetDefaultReportName(_reportType);
				}
				else
				{
					reportName = System.IO.Path.GetFileName(_reportName);
				}

				var result = MessageBox.Show(control,
					string.Format(Resources.EudUnsavedChangesMessage, reportName),
					Resources.EudUnsavedChangesTitle,
					MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.Question);

				if (result == DialogResult.Cancel)
				{
					return false;
				}
				else if (result == DialogResult.Yes)
				{
					return CallSaveReport();
				}
			}
			return true;
		}

		private bool PerformSaveAs()
		{
			// Proposes the current file name or the type's default name, filtered by report type;
			// on OK it saves, clears the local flag, records the path and adds it to recent files.
			using (var saveFileDialog = new SaveFileDialog())
			{
				string fileName;
				if (_reportName == null)
				{
					fileName = GetDefaultReportName(ReportType);
				}
				else
				{
					fileName = System.IO.Path.GetFileName(_reportName);
				}

				saveFileDialog.FileName = fileName;
				saveFileDialog.Filter = GetSaveFilter(ReportDesigner.ReportType, GetIsMaster());
				if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
				{
					ReportDesigner.SaveReport(new System.IO.FileInfo(saveFileDialog.FileName));
					_isDirty = false;
					SetReportName(saveFileDialog.FileName);
					Recently.AddToRecentFiles(new RecentFileItem(saveFileDialog.FileName, ReportDesigner.ReportType));
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		private static string GetSaveFilter(DesignerReportType type,bool isMaster)
		{
			switch (type)
			{
				case DesignerReportType.Section:
					return Resources.SaveRpxFilter;
				case DesignerReportType.Page:
					return Resources.SaveRdlxFilter;
				case DesignerReportType.Rdl:
					return isMaster ? Resources.SaveRdlxMasterFilter: Resources.SaveRdlFilter;
				default:
					// Unknown types fall back to the section filter, unlike GetDefaultReportName,
					// which throws.
					return Resources.SaveRpxFilter;
			}
		}

		public bool CallSaveReport()
		{
			// Falls back to Save As when there is no name, when the name has no directory part (a
			// bare "a.rpx"), or when the file no longer exists on disk.
			if (string.IsNullOrEmpty(_reportName))
			{
				return PerformSaveAs();
			}
			if (string.IsNullOrEmpty(System.IO.Path.GetDirectoryName(_reportName)))
			{
				return PerformSaveAs();
			}

			if (!System.IO.File.Exists(_reportName))
			{
				return PerformSaveAs();
			}
			else
			{
				ReportDesigner.SaveReport(new System.IO.FileInfo(_reportName));
				_isDirty = false;
			}
			// Re-evaluates IsDirty for the title and save buttons after the save.
			UpdateReportName();

			return true;
		}

		private void SaveBtn_Click(object sender, EventArgs e)
		{
			SwitchToDesigner();
			CallSaveReport();
		}

		private void OpenBtn_Click(object sender, EventArgs e)
		{
			SwitchToDesigner();
			CallOpenReport();
		}

		private void NewBtn_Click(object sender, EventArgs e)
		{
			SwitchToDesigner();
			CallNewReport();
		}

		private void saveAsBtn_Click(object sender, EventArgs e)
		{
			SwitchToDesigner();
			PerformSaveAs();
		}

		private void closeBtn_Click(object sender, EventArgs e)
		{
			// Hides the panel before the owner's close action runs.
			EnablePanel(false);
			CloseAction?.Invoke();
		}

		private void aboutBtn_Click(object sender, EventArgs e)
		{
			// Reflection finds the license provider named by the designer type's attribute and
			// calls its non-public ShowAboutBox with that type; it returns silently unless exactly
			// one attribute exists and the method is found.
			object[] attributes = _reportDesigner.GetType().GetCustomAttributes(typeof(LicenseProviderAttribute), false);
			if (attributes.Length != 1)
			{
				return;
			}
			LicenseProvider licenseProvider = (LicenseProvider)Activator.CreateInstance(
					((LicenseProviderAttribute)attributes[0]).LicenseProvider);
			MethodInfo about =
					licenseProvider.GetType().GetMethod(
							"ShowAboutBox",
							BindingFlags.Instance | BindingFlags.NonPublic);
			if (about == null)
			{
				return;
			}
			about.Invoke(licenseProvider, new object[] { _reportDesigner.GetType() });
		}

		public void SetColor(Color color)
		{
			// Recolours the two controls whose background colour is set explicitly.
			leftPanel.BackColor = color;
			backBtn.BackColor = color;
		}

		private void FilePanel_KeyDown(object sender, KeyEventArgs e)
		{
			// Escape hides the panel, the same as the Back button.
			if (e.KeyCode == Keys.Escape)
			{
				EnablePanel(false);
			}
		}

		private void OnDesignerLayoutChanged(object sender, LayoutChangedArgs e)
		{
			switch (e.Type)
			{
				case LayoutChangeType.ReportLoaded:
					// Clears the local flag and the path, so the title shows the type's default
					// name until a later SetReportName supplies a path.
					_isDirty = false;
					SetReportName(null);
					break;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the tooltip and anything else registered in the components container.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the control tree with layout suspended, takes sizes, text and images from the
		/// resource file, wires each button's Click handler, then resumes layout.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FilePanel));
			leftPanel = new Panel();
			operationPanel = new Panel();
			aboutBtn = new FlatButton();
			separatorPanel = new Panel();
			separatorPictBox = new PictureBox();
			closeBtn = new FlatButton();
			saveAsBtn = new FlatButton();
			saveBtn = new FlatButton();
			openBtn = new FlatButton();
			newBtn = new FlatButton();
			backPanel = new Panel();
			backBtn = new FlatButton();
			toolTip = new ToolTip(components);
			leftPanel.SuspendLayout();
			operationPanel.SuspendLayout();
			separatorPanel.SuspendLayout();
			((ISupportInitialize)separatorPictBox).BeginInit();
			backPanel.SuspendLayout();
			SuspendLayout();
			// 
			// leftPanel
			// 
			leftPanel.BackColor = Color.FromArgb(38, 166, 154);
			leftPanel.Controls.Add(operationPanel);
			leftPanel.Controls.Add(backPanel);
			resources.ApplyResources(leftPanel, "leftPanel");
			leftPanel.Name = "leftPanel";
			// 
			// operationPanel
			// 
			resources.ApplyResources(operationPanel, "operationPanel");
			operationPanel.Controls.Add(aboutBtn);
			operationPanel.Controls.Add(separatorPanel);
			operationPanel.Controls.Add(closeBtn);
			operationPanel.Controls.Add(saveAsBtn);
			operationPanel.Controls.Add(saveBtn);
			operationPanel.Controls.Add(openBtn);
			operationPanel.Controls.Add(newBtn);
			operationPanel.Name = "operationPanel";
			// 
			// aboutBtn
			// 
			resources.ApplyResources(aboutBtn, "aboutBtn");
			aboutBtn.FlatAppearance.BorderSize = 0;
			aboutBtn.ForeColor = Color.White;
			aboutBtn.HoverFontColor = Color.Empty;
			aboutBtn.Name = "aboutBtn";
			aboutBtn.UseVisualStyleBackColor = true;
			aboutBtn.Click += new EventHandler(aboutBtn_Click);
			// 
			// separatorPanel
			// 
			separatorPanel.Controls.Add(separatorPictBox);
			resources.ApplyResources(separatorPanel, "separatorPanel");
			separatorPanel.Name = "separatorPanel";
			// 
			// separatorPictBox
			// 
			resources.ApplyResources(separatorPictBox, "separatorPictBox");
			separatorPictBox.Name = "separatorPictBox";
			separatorPictBox.TabStop = false;
			// 
			// closeBtn
			// 
			resources.ApplyResources(closeBtn, "closeBtn");
			closeBtn.FlatAppearance.BorderSize = 0;
			closeBtn.ForeColor = Color.White;
			closeBtn.HoverFontColor = Color.Empty;
			closeBtn.Name = "closeBtn";
			closeBtn.UseVisualStyleBackColor = true;
			closeBtn.Click += new EventHandler(closeBtn_Click);
			// 
			// saveAsBtn
			// 
			resources.ApplyResources(saveAsBtn, "saveAsBtn");
			saveAsBtn.FlatAppearance.BorderSize = 0;
			saveAsBtn.ForeColor = Color.White;
			saveAsBtn.HoverFontColor = Color.Empty;
			saveAsBtn.Name = "saveAsBtn";
			saveAsBtn.UseVisualStyleBackColor = true;
			saveAsBtn.Click += new EventHandler(saveAsBtn_Click);
			// 
			// saveBtn
			// 
			resources.ApplyResources(saveBtn, "saveBtn");
			saveBtn.FlatAppearance.BorderSize = 0;
			saveBtn.ForeColor = Color.White;
			saveBtn.HoverFontColor = Color.Empty;
			saveBtn.Name = "saveBtn";
			saveBtn.UseVisualStyleBackColor = true;
			saveBtn.Click += new EventHandler(SaveBtn_Click);
			// 
			// openBtn
			// 
			resources.ApplyResources(openBtn, "openBtn");
			openBtn.FlatAppearance.BorderSize = 0;
			openBtn.ForeColor = Color.White;
			openBtn.HoverFontColor = Color.Empty;
			openBtn.Name = "openBtn";
			openBtn.UseVisualStyleBackColor = true;
			openBtn.Click += new EventHandler(OpenBtn_Click);
			// 
			// newBtn
			// 
			resources.ApplyResources(newBtn, "newBtn");
			newBtn.FlatAppearance.BorderSize = 0;
			newBtn.ForeColor = Color.White;
			newBtn.HoverFontColor = Color.Empty;
			newBtn.Name = "newBtn";
			newBtn.UseVisualStyleBackColor = true;
			newBtn.Click += new EventHandler(NewBtn_Click);
			// 
			// backPanel
			// 
			backPanel.Controls.Add(backBtn);
			resources.ApplyResources(backPanel, "backPanel");
			backPanel.Name = "backPanel";
			// 
			// backBtn
			// 
			resources.ApplyResources(backBtn, "backBtn");
			backBtn.BackColor = Color.FromArgb(38, 166, 154);
			backBtn.FlatAppearance.BorderColor = Color.FromArgb(38, 126, 154);
			backBtn.FlatAppearance.BorderSize = 0;
			backBtn.ForeColor = Color.WhiteSmoke;
			backBtn.HoverFontColor = Color.Empty;
			backBtn.Name = "backBtn";
			backBtn.UseVisualStyleBackColor = false;
			backBtn.Click += new EventHandler(backBtn_Click);
			// 
			// FilePanel
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(leftPanel);
			Name = "FilePanel";
			KeyDown += new KeyEventHandler(FilePanel_KeyDown);
			leftPanel.ResumeLayout(false);
			leftPanel.PerformLayout();
			operationPanel.ResumeLayout(false);
			separatorPanel.ResumeLayout(false);
			((ISupportInitialize)separatorPictBox).EndInit();
			backPanel.ResumeLayout(false);
			backPanel.PerformLayout();
			ResumeLayout(false);
		}
	}
}
