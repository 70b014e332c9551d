/*
 * Manages the list of theme file paths attached to a report, kept in the report's "Themes" string
 * collection and shown in a list box bound to a DesignReportThemesCollection. The New, Open and
 * Edit toolbar buttons route through CollectionToolbarItemCommand to NewTheme, AddItem and
 * EditCurrentTheme, and a double-click also edits. Paths are stored relative to the report's
 * folder when the report has a location on disk, and are resolved back to absolute paths before
 * files are read. A counter held by BeginUpdate and EndUpdate suppresses selection-change
 * notifications during batch edits, and one that was held back is raised when the outermost
 * EndUpdate runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel;
using static GrapeCity.QuaveRen.Design.Resources.ReportSmartPanel;
using System.IO;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	using ITheme = GrapeCity.QuaveRen.Expressions.ITheme;
	using BorderStyle = System.Windows.Forms.BorderStyle;
	/// <summary>
	/// Designer page for the report's themes collection, serving as both the sortable and the
	/// non-sortable collection editor behind the toolbar.
	/// </summary>
	internal sealed class ReportThemesListPage : ReportPageBase, ISortableCollectionEditor, INonSortableCollectionEditor
	{
		private CollectionToolbar _collectionToolbar;
		private ListBoxEx _listThemes;
		private AssociatedControlGroup _controlGroup;
		private ToolbarButton _newThemeButton;
		private ToolbarButton _openThemeButton;
		private ToolbarButton _editThemeButton;
		/// <summary>
		/// Nesting depth of BeginUpdate calls; notifications are held back while it is above zero.
		/// </summary>
		private int _supressSelectedReportThemeChanged;
		/// <summary>
		/// Set when a selection change arrives during suppression, so that EndUpdate can raise it
		/// once at the end.
		/// </summary>
		private bool _isSelectedReportThemePending;
		/// <summary>
		/// Initial selection, applied once by the binding-context handler after the list has items;
		/// -1 means none.
		/// </summary>
		private int _indexToSelect = -1;

		public ReportThemesListPage(ReportDesigner reportDesigner)
			: base(reportDesigner)
		{
			_supressSelectedReportThemeChanged = 0;
			_isSelectedReportThemePending = false;
			// SetInitialValues runs before the controls exist, so its BindListBox call does
			// nothing; the call below does the actual binding once _listThemes has been created.
			SetInitialValues();
			InitializeComponent();

			BindListBox();
		}

		private void InitializeComponent()
		{
			_listThemes = new ListBoxEx(ServiceProvider, null) { StringTrimming = System.Drawing.StringTrimming.EllipsisPath };
			_collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, ServiceProvider);
			SuspendLayout();
			Controls.Clear();
			_newThemeButton = new ToolbarButton(ServiceProvider)
			{
				Alignment = LeftRightAlignment.Left,
				Text = CommonResources.New,
				Image = CommonResources.DocumentNewIcon,
				Enabled = !IsServerReport
			};
			_collectionToolbar.ItemCommand += CollectionToolbarItemCommand;
			_openThemeButton = new ToolbarButton(ServiceProvider)
			{
				Alignment = LeftRightAlignment.Left,
				Text = CommonResources.Open,
				Image = Resources.Images.CmdOpen,
				Enabled = !IsServerReport
			};
			_editThemeButton = new ToolbarButton(ServiceProvider)
			{
				Alignment = LeftRightAlignment.Left,
				Text = CommonResources.Edit,
				Image = CommonResources.DocumentEditIcon,
				Enabled = false
			};
			_collectionToolbar.Items.Add(_newThemeButton);
			_collectionToolbar.Items.Add(_openThemeButton);
			_collectionToolbar.Items.Add(_editThemeButton);
			_listThemes.BorderStyle = BorderStyle.None;
			_listThemes.IntegralHeight = false;
			_listThemes.Dock = DockStyle.Fill;
			_listThemes.TabIndex = 0;
			_listThemes.SelectedIndexChanged += ListThemesSelectedIndexChanged;
			_listThemes.BindingContextChanged += ListParametersBindingContextChanged;
			_listThemes.DoubleClick += ListThemesDoubleClick;
			_listThemes.SelectionMode = SelectionMode.MultiExtended;
			_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listThemes, ServiceProvider)
			{
				BorderStyle = BorderStyle.FixedSingle,
				Dock = DockStyle.Fill
			};
			Controls.Add(_controlGroup);
			ResumeLayout(false);
		}

		private void ListThemesDoubleClick(object sender, EventArgs e)
		{
			EditCurrentTheme();
		}

		public DesignReportThemesCollection ReportThemes { get; private set; }

		/// <summary>
		/// Descriptor of the report's Themes property, handed to the collection so its edits go
		/// through the designer's change tracking.
		/// </summary>
		private PropertyDescriptor Descriptor => Properties.GetPropertyDescriptor("Themes");

		private string SelectedReportTheme
		{
			get
			{
				var selectedIndex = _listThemes.SelectedIndex;
				// With no selection (index -1) the first entry is returned; for example, with
				// three themes and nothing selected this yields entry 0.
				if (ReportThemes == null || ReportThemes.Count == 0 || selectedIndex > ReportThemes.Count)
					return null;
				return selectedIndex < 0 ? ReportThemes[0] : ReportThemes[selectedIndex];
			}
		}

		#region ISortableCollectionEditor Members

		///<summary>
		/// Raised when the currently selected report theme has been changed
		///</summary>
		public event EventHandler SelectedReportThemeChanged;

		///<summary>
		/// Raises <see cref="SelectedReportThemeChanged"/> event
		///</summary>
		private void OnSelectedReportThemeChanged()
		{
			// The Edit button state is refreshed on every call, even while notifications are
			// suppressed.
			_editThemeButton.Enabled = !IsServerReport && _listThemes.SelectedIndex != -1;
			if (_supressSelectedReportThemeChanged > 0)
			{
				_isSelectedReportThemePending = true;
				return;
			}

			OnItemChanged();
			SelectedReportThemeChanged?.Invoke(this, EventArgs.Empty);
			_isSelectedReportThemePending = false;
		}

		/// <summary>
		/// Returns a list of items to sort.
		/// </summary>
		public ICollection GetEntries()
		{
			return ReportThemes;
		}

		/// <summary>
		/// Moves current item up in a list.
		/// </summary>
		public void MoveUp()
		{
			if (!CanMoveUp)
				return;

			// The index is read before the move so the collection moves the entry that was
			// selected when the call began.
			var index = _listThemes.SelectedIndex;
			BeginUpdate();
			_listThemes.BeginUpdate();

			try
			{
				ReportThemes.MoveUp(index);
				OnSelectedReportThemeChanged();
			}
			finally
			{
				_listThemes.EndUpdate();
				EndUpdate();
			}
		}

		/// <summary>
		/// Moves current item down in a list.
		/// </summary>
		public void MoveDown()
		{
			if (!CanMoveDown)
				return;

			int index = _listThemes.SelectedIndex;
			BeginUpdate();
			_listThemes.BeginUpdate();

			try
			{
				ReportThemes.MoveDown(index);
				OnSelectedReportThemeChanged();
			}
			finally
			{
				_listThemes.EndUpdate();
				EndUpdate();
			}
		}

		#endregion

		private void NewTheme()
		{
			using (var frm = new ThemeEditorForm(ServiceProvider))
			{
				// A new theme starts as a copy of the first listed theme when that file exists;
				// otherwise the editor opens with its default theme.
				if (ReportThemes.Count > 0)
				{
					if (File.Exists(GetAbsolutePath(ReportThemes[0])))
					{
						var file = new FileInfo(GetAbsolutePath(ReportThemes[0]));
						frm.Theme = XmlThemeReader.ReadTheme(file);
					}
				}
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
					// Passing a null file makes Save ask for a location through a SaveFileDialog
					// first.
					var file = Save(f =>
					{
						XmlThemeWriter.WriteTheme(frm.Theme, f);
					}, null, CommonSmartPanel.ThemeFileFilter);
					if (file != null)
					{
						var relativePath = GetRelativePath(file.FullName);
						if (!ReportThemes.Contains(relativePath))
						{
							this.ReportThemes.Add(relativePath);
							// Clearing the selection first drops any multi-selection, so only the
							// new path ends up selected.
							_listThemes.SelectedIndex = -1;
							_listThemes.SelectedItem = relativePath;
						}
					}
				}
			}
		}

		private void EditCurrentTheme()
		{
			var currentThemeFile = this.SelectedReportTheme;
			if (currentThemeFile == null)
				return;
			try
			{
				using (var frm = new ThemeEditorForm(ServiceProvider))
				{
					var file = new FileInfo(GetAbsolutePath(currentThemeFile));
					if (!File.Exists(GetAbsolutePath(currentThemeFile)))
					{
						ReplaceCurrentThemeWithValid();
						return;
					}
					frm.Theme = XmlThemeReader.ReadTheme(file);
					// Nothing is written when the dialog is cancelled or the theme was left
					// unchanged.
					if (frm.ShowDialog(this) != DialogResult.OK || !frm.IsDirty)
						return;
					var result = Save(f =>
					{
						XmlThemeWriter.WriteTheme(frm.Theme, f);
					}, file, CommonSmartPanel.ThemeFileFilter);
					if (result == null)
						return;
					(ServiceProvider.GetService(typeof(ITheme)) as IInternalTheme).UpdateThemeInCache(file.FullName, frm.Theme);
					var currentIndex = _listThemes.SelectedIndex;
					// Grouping the list change in one ComponentUpdate makes it a single change to
					// the Themes property.
					using (new ComponentUpdate(this.ReportThemes.Report, this.ReportThemes.PropertyDescriptor))
					{
						// If the user saved to a different file, the old entry is replaced at the
						// same index; when the new path is already listed, the old entry is only
						// removed.
						if (result.FullName != file.FullName)
						{
							var relativePath = GetRelativePath(result.FullName);
							this.ReportThemes.RemoveAt(currentIndex);
							if (!this.ReportThemes.Contains(relativePath))
							{
								this.ReportThemes.Insert(currentIndex, relativePath);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure while reading, editing or saving is shown as a warning instead of
				// being propagated.
				MessageBox.Show(this, ex.Message, CommonResources.WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private void ReplaceCurrentThemeWithValid()
		{
			if (MessageBox.Show(CommonResources.InvalidThemeFileText, CommonResources.InvalidThemeFileCaption, MessageBoxButtons.OK) == DialogResult.OK)
			{
				using (var dialog = new OpenFileDialog())
				{
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						// The missing entry is removed and the chosen file is appended at the end
						// of the list rather than at the old position.
						var index = _listThemes.SelectedIndex;
						using (new ComponentUpdate(this.ReportThemes.Report, this.ReportThemes.PropertyDescriptor))
						{
							var relativePath = GetRelativePath(dialog.FileName);
							this.ReportThemes.RemoveAt(index);
							if (!this.ReportThemes.Contains(relativePath))
							{
								this.ReportThemes.Add(relativePath);
							}
							_listThemes.SelectedIndex = -1;
							_listThemes.SelectedItem = relativePath;
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes through saveRoutine and returns the file written, or null if the user gave up.
		/// With no file it asks for one and calls itself with it; when a write fails, answering Yes
		/// asks for a new location by calling itself again with null.
		/// </summary>
		private static FileInfo Save(Action<FileInfo> saveRoutine, FileInfo file, string openFileDialogFilter)
		{
			if (saveRoutine == null)
				throw new ArgumentNullException(nameof(saveRoutine));
			if (file != null)
			{
				try
				{
					saveRoutine(file);
					return file;
				}
				catch
				{
					return MessageBox.Show(CommonResources.SaveInNewLocation_NoDiscardsChanges,
						   CommonResources.FailedToSave, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes ? Save(saveRoutine, null, openFileDialogFilter) : null;
				}
			}
			else
			{
				using (var dialog = new SaveFileDialog() { Filter = openFileDialogFilter })
				{
					return dialog.ShowDialog() == DialogResult.OK ? Save(saveRoutine, new FileInfo(dialog.FileName), openFileDialogFilter) : default(FileInfo);
				}
			}
		}

		private void CollectionToolbarItemCommand(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
		{
			// The three checks are independent, but each toolbar item matches at most one of them.
			if (e.Item == _newThemeButton)
			{
				NewTheme();
			}
			if (e.Item == _openThemeButton)
			{
				AddItem();
			}
			if (e.Item == _editThemeButton)
			{
				EditCurrentTheme();
			}
		}

		private void ListParametersBindingContextChanged(object sender, EventArgs e)
		{
			// The binding context changes once the list is attached, which is the first point
			// where a stored initial index can be applied to bound items.
			if (_listThemes.Items.Count > 0 && _indexToSelect != -1)
			{
				_listThemes.SelectedIndex = _indexToSelect;
				_indexToSelect = -1;
			}
		}

		private void ListThemesSelectedIndexChanged(object sender, EventArgs e)
		{
			OnSelectedReportThemeChanged();
		}

		private void BeginUpdate()
		{
			_supressSelectedReportThemeChanged++;
		}

		private void EndUpdate()
		{
			// Only the outermost EndUpdate, where the depth returns to zero, replays a
			// notification that was held back.
			_supressSelectedReportThemeChanged--;
			if (_supressSelectedReportThemeChanged == 0 && _isSelectedReportThemePending)
				OnSelectedReportThemeChanged();
		}

		private void BindListBox()
		{
			if (_listThemes != null)
			{
				_listThemes.DataSource = this.ReportThemes;
				OnItemChanged();
			}
		}

		/// <summary>
		/// Sets initial values for designer controls.
		/// </summary>
		private void SetInitialValues()
		{
			var themes = Properties["Themes"];
			// When the report has no Themes value, ReportThemes stays null and the list is bound
			// to nothing.
			if (themes == null)
			{
				return;
			}

			var themeCollectionValue = (StringCollection)themes;
			_indexToSelect = themeCollectionValue.Count > 0 ? 0 : -1; // default index is not selected if collection is Empty
			ReportThemes = new DesignReportThemesCollection(Report, Descriptor, themeCollectionValue);

			BindListBox();
		}

		private string ReportBasePath
		{
			get
			{
				var reportLocation = this.ReportDesigner?.DocData?.Path;
				if (!string.IsNullOrEmpty(reportLocation))
					return Path.GetDirectoryName(reportLocation);
				return null;
			}
		}

		private string GetRelativePath(string fullPath)
		{
			// When the report has not been saved yet there is no base folder, so the full path is
			// stored as it is.
			if (ReportBasePath == null)
				return fullPath;
			return Utils.GetPathRelativeTo(fullPath, ReportBasePath);
		}

		private string GetAbsolutePath(string relativeOrAbsolutePath)
		{
			// Rooted paths are returned unchanged; relative ones are resolved against the report's
			// folder.
			if (Path.IsPathRooted(relativeOrAbsolutePath))
				return relativeOrAbsolutePath;
			return Path.Combine(ReportBasePath, relativeOrAbsolutePath);
		}

		private bool AddNew()
		{
			var dlg = new OpenFileDialog()
			{
				Filter = CommonSmartPanel.ThemeFileFilter,
				Multiselect = true,
			};
			IEnumerable<string> filesToAdd;
			using (dlg)
			{
				var result = dlg.ShowDialog();
				if (result != DialogResult.OK)
				{
					return false;
				}

				// The mapping to relative paths is lazy and runs each time filesToAdd is
				// enumerated, which happens after the dialog is disposed; FileNames has already
				// been read at this point.
				filesToAdd = dlg.FileNames.Select(pathFile => GetRelativePath(pathFile));
			}
			if (!filesToAdd.Any())
				return false;

			ReportThemes.AddRange(filesToAdd);
			return true;
		}

		#region ICollectionEditor Members

		/// <summary>
		/// Raised when an item is added or removed from the collection, the currently selected item has changed, or the state of the editor has changed.
		/// </summary>
		public event EventHandler ItemChanged;

		/// <summary>
		/// Raises <see cref="ItemChanged"/> event
		/// </summary>
		private void OnItemChanged()
		{
			ItemChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		public void AddItem()
		{
			BeginUpdate();
			_listThemes.BeginUpdate();
			try
			{
				if (AddNew())
				{
					OnSelectedReportThemeChanged();
				}
			}
			catch (ReportDefinitionException cfe)
			{
				if (cfe.ErrorCode == ReportDefinitionException.ErrorCodes.UnableToReadTheme)
				{
					throw new Exception(ReportSmartPanel.UnableToReadTheme, cfe);
				}
			}
			finally
			{
				_listThemes.EndUpdate();
				EndUpdate();
			}
		}

		/// <summary>
		/// Deletes current item in a collection.
		/// </summary>
		public void Delete()
		{
			if (!CanDelete)
				return;

			BeginUpdate();
			_listThemes.BeginUpdate();
			try
			{
				var currentIndex = _listThemes.SelectedIndex;
				// Indices are removed from highest to lowest so each removal leaves the remaining
				// lower indices valid; with items 1 and 3 selected, 3 is removed first and then 1.
				var idx = _listThemes.SelectedIndices.OfType<int>().ToList();
				idx.Sort();
				idx.Reverse();
				foreach(var index in idx)
				{
					this.ReportThemes.RemoveAt(index);
				}

				// Update selection
				if (_listThemes.Items.Count > 0 && currentIndex >= _listThemes.Items.Count)
				{
					_listThemes.SelectedIndex = _listThemes.Items.Count - 1;
				}
				else
				{
					_listThemes.SelectedIndex = _listThemes.Items.Count == 0 ? -1 : currentIndex;
				}
				OnSelectedReportThemeChanged();
			}
			finally
			{
				_listThemes.EndUpdate();
				EndUpdate();
			}
		}

		/// <summary>
		/// Checks can current item be deleted from the list.
		/// </summary>
		public bool CanDelete => !IsServerReport && _listThemes.SelectedIndex >= 0;

		/// <summary>
		/// Checks can current item be moved down in a list.
		/// </summary>
		public bool CanMoveDown => _listThemes.SelectedIndex < _listThemes.Items.Count - 1;

		/// <summary>
		/// Checks can current item be moved up in a list.
		/// </summary>
		public bool CanMoveUp => _listThemes.SelectedIndex > 0;

        /// <summary>
        /// A report is treated as a server report whenever it has a ReportServerUri custom
        /// property, which disables creating, opening, editing and deleting themes.
        /// </summary>
        private bool IsServerReport => Report.CustomProperties["ReportServerUri"] != null;

        #endregion
    }
}
