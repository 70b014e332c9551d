/*
 * Edits a report's style sheet in a dialog with a list of styles, a property grid for the selected
 * style, and toolbar menus to open or save the sheet as a file or an embedded resource. Loading
 * works by temporarily writing a source and value onto the report, building a StyleSheetService
 * from it, then wrapping each loaded style in a StyleTypedDesigner that the list box and property
 * grid share. Add, delete and property edits set IsDirty, and OK saves to the current source type
 * before closing. On close the report's original source and value are put back, so the caller
 * reads the chosen result from the Source and Value properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using StyleSheetResources = GrapeCity.QuaveRen.Design.Resources.StyleSheetResources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Dialogs
{
	internal class StyleSheetEditorForm : Form
	{
		/// <summary>
		/// Carries the file path or embedded name picked in a save dialog, or the value passed
		/// straight to SaveStyleSheet.
		/// </summary>
		private class StylesheetInfo
		{
			public StylesheetInfo(string value, string descriprion = "")
			{
				Value = value;
				Descriprion = descriprion;
			}

			public string Value { get; private set; }
			public string Descriprion { get; private set; }
		}

		private const SourceType DefaultSourceType = SourceType.File;
		private readonly IDesignerHost _designerHost;
		private readonly Report _report;
		/// <summary>
		/// The report's source and value when the form opened; OpenStyleSheet overwrites them on
		/// the report, and FormClosed writes these back.
		/// </summary>
		private readonly StyleSheetSource _srcSource;
		private readonly string _srcValue;
		private readonly PropertyDescriptor _embeddedStyleSheetsDescriptor;
		private readonly ResourceLocator _resourceLocator;
		/// <summary>
		/// Target that OK saves to; set when a sheet is opened and after each successful save.
		/// </summary>
		private SourceType _currentStyleSheetSourceType;

		private IContainer components;
		private Panel panelMain;
		private Panel panelBottom;
		private Panel panelStyles;
		private Panel panelStylesButtons;
		private Button bDelete;
		private Button bAdd;
		private ListBox lbStyles;
		private PropertyGrid propertyGrid;
		private Panel panelMiddle;
		private Button bCancel;
		private Button bOk;
		private ToolStrip toolStrip;
		private ToolStripDropDownButton tsbOpen;
		private ToolStripDropDownButton tsbSave;
		private ToolStripMenuItem miOpenFromFile;
		private ToolStripMenuItem miOpenEmbedded;
		private ToolStripMenuItem miSaveToFile;
		private ToolStripMenuItem miEmbed;

		/// <summary>
		/// Drives the "*" in the title and whether OK saves before closing.
		/// </summary>
		private bool IsDirty { get; set; }
		private StyleSheet StyleSheet { get; set; }
		/// <summary>
		/// Source and Value are the result the caller reads; Value may hold expression text, which
		/// EvaluatedValue resolves for display.
		/// </summary>
		public StyleSheetSource Source { get; private set; }
		public string Value { get; private set; }

		/// <summary>
		/// Runs Value through the host's expression evaluator when one exists; if the service is
		/// missing or evaluation gives null, the raw text is returned.
		/// </summary>
		private string EvaluatedValue
		{
			get
			{
				if (Value == null)
					return null;
				var service = _designerHost.GetService<IExpressionEvaluatorService>();
				var value = service != null ? service.Evaluate(Value) : null;
				return value != null ? value.ToString() : Value;
			}
		}


		/// <summary>
		/// Holds one designer per style, in the same order as the list box items, and raises the
		/// rename events handled by ItemNameChanged.
		/// </summary>
		private readonly StyleTypedDesignerList _styleDesigners = new StyleTypedDesignerList();

		public StyleSheetEditorForm(Report report, StyleSheetSource styleSheetSource, ExpressionInfo styleSheetValue)
		{
			InitializeComponent();

			_report = report;
			_srcSource = _report.StyleSheetSource;
			// Captured before OpenStyleSheet below changes these report properties.
			_srcValue = (string) _report.StyleSheetValue;
			_designerHost = report.Site.GetService<IDesignerHost>();
			_resourceLocator = _designerHost.GetService<ResourceLocator>();
			RegisterEvents();

			var itemPropertyProvider = PropertyItemProvider.Create(report);
			_embeddedStyleSheetsDescriptor = itemPropertyProvider.GetPropertyDescriptor("EmbeddedStyleSheets");

			try
			{
				// An empty expression is treated as no value, which makes OpenStyleSheet return
				// false.
				var value = Utils.IsEmptyExpression(styleSheetValue) ? null : styleSheetValue.ToString();
				var result = OpenStyleSheet(styleSheetSource, value);
				// With no value the form starts with a null Value and dirty, so the title shows
				// "*" and OK opens a save dialog instead of saving silently.
				if (!result) Value = null;
				IsDirty = !result;
				RefreshFormHeader();
			}
			catch
			{
				// After a failed load the form falls back to an empty style sheet by opening with
				// a null value.
				MessageBox.Show(StyleSheetResources.LoadErrorMessage);
				OpenStyleSheet(Source, null);
			}

			lbStyles.Select();
		}

		/// <summary>
		/// With three designers already listed, the new one is sited as "Style3". Clearing the
		/// selection before setting SelectedIndex matters in the multi-select list: otherwise the
		/// old items stay selected and the property grid, which needs exactly one selection, would
		/// stay empty.
		/// </summary>
		private void AddNewStyle()
		{
			var addDialog = new NewStyleDialog(StyleSheet);
			if (addDialog.ShowDialog(this) != DialogResult.OK)
				return;
			var newStyle = CreateStyle(addDialog.StyleName, addDialog.StyleParent, addDialog.StyleType);
			StyleSheet.Add(newStyle);
			IsDirty = true;
			var designer = new StyleTypedDesigner(newStyle);
			designer.Site = new ItemSite(() => _report.Site, designer, "Style" + _styleDesigners.Count.ToString());
			_styleDesigners.Add(designer);
			lbStyles.Items.Add(new ListBoxItem(designer));
			lbStyles.SelectedItems.Clear();
			lbStyles.SelectedIndex = lbStyles.Items.Count - 1;
		}

		/// <summary>
		/// Removes each selected style from the designer list, the style sheet and the list box
		/// together so the three stay in step. Afterwards it selects the item above the first
		/// deleted one: deleting index 2 of 5 selects 1, deleting index 0 selects 0, and deleting 3
		/// and 4 of 5 leaves 3 items and selects 2.
		/// </summary>
		private void DeleteSelectedStyles()
		{
			if (lbStyles.SelectedItems.Count == 0)
				return;
			var index = lbStyles.SelectedIndex;
			var lbItems = lbStyles.SelectedItems.Cast<ListBoxItem>().ToList();
			var message = lbItems.Count == 1
				? string.Format(StyleSheetResources.ItemDeletionConfirmMessage, lbItems[0].Value.Style.Name)
				: string.Format(StyleSheetResources.ItemsDeletionConfirmMessage, lbItems.Count);
			var caption = StyleSheetResources.DeletionConfirmHeader;
			if (MessageBox.Show(this, message, caption, MessageBoxButtons.OKCancel) != DialogResult.OK)
				return;
			IsDirty = true;
			lbStyles.BeginUpdate();
			try
			{
				foreach (var item in lbItems)
				{
					_styleDesigners.Remove(item.Value);
					StyleSheet.Remove(item.Value.Style);
					lbStyles.Items.Remove(item);
				}
			}
			finally
			{
				lbStyles.EndUpdate();
			}

			if (_styleDesigners.Count > 0)
			{
				lbStyles.SelectedIndex = lbStyles.Items.Count >= index && index != 0 ? index - 1 : 0;
			}
		}

		/// <summary>
		/// Styles with a parent are returned untouched. Root Text and TableOfContentLevel styles
		/// start with 2pt padding on each side.
		/// </summary>
		private static Style CreateStyle(string name, Style parentStyle, StyleType type)
		{
			var style = new Style(name, parentStyle, type, false);
			if (style.ParentStyle != null)
				return style;

			if (style.Type == StyleType.Text || style.Type == StyleType.TableOfContentLevel)
			{
				style.PaddingLeft = "2pt";
				style.PaddingRight = "2pt";
				style.PaddingTop = "2pt";
				style.PaddingBottom = "2pt";
			}

			return style;
		}

		/// <summary>
		/// A cancelled dialog returns an empty path and nothing changes; a load error only shows a
		/// message.
		/// </summary>
		private void OpenStyleSheet(SourceType sourceType)
		{
			var path = ShowOpenDialog(sourceType);
			if (string.IsNullOrEmpty(path))
				return;
			try
			{
				OpenStyleSheet(GetStylesheetSource(sourceType), path);
			}
			catch (Exception)
			{
				MessageBox.Show(StyleSheetResources.LoadErrorMessage);
				return;
			}
		}
		
		/// <summary>
		/// The report's source and value are set first because the StyleSheetService reads them
		/// when it is built. A null result becomes an empty sheet. The sheet is handed to the
		/// host's DesignStyleSheetService when present, so it works against the same instance.
		/// Returns false for a null or whitespace value, such as "  ", which callers treat as a new
		/// unsaved sheet.
		/// </summary>
		private bool OpenStyleSheet(StyleSheetSource source, string value)
		{
			_report.StyleSheetSource = source;
			_report.StyleSheetValue = value;

			var stylesheetService = new StyleSheetService(_report, _resourceLocator, _designerHost, null);
			_currentStyleSheetSourceType = GetSourceType(source, value);
			var loaded = ((IStyleSheetService)stylesheetService).StyleSheet;
			StyleSheet = loaded ?? new StyleSheet();
			var ds = _designerHost.GetService<IStyleSheetService>() as DesignStyleSheetService;
			if (ds != null)
			{
				ds.SetStyleSheet(StyleSheet);
			}
			ReloadStyles();
			Source = source;
			Value = value;
			IsDirty = false;
			RefreshFormHeader();
			return !string.IsNullOrWhiteSpace(value);
		}

		/// <summary>
		/// A non-null value is saved to that target without asking; null opens the save dialog for
		/// the type. Returns false on cancel, on an empty name, for an unknown type, or after
		/// showing an error, which keeps the form open when OK calls it. Success records the new
		/// type, source and value so later saves reuse them.
		/// </summary>
		private bool SaveStyleSheet(SourceType sourceType, string value)
		{
			try
			{
				var stylesheetInfo = value != null
					? new StylesheetInfo(value)
					: ShowSaveDialog(sourceType);
				if (stylesheetInfo == null || string.IsNullOrEmpty(stylesheetInfo.Value))
					return false;

				switch (sourceType)
				{
					case SourceType.File:
						SaveStyleSheetToFile(stylesheetInfo.Value);
						Value = stylesheetInfo.Value;
						break;
					case SourceType.EmbeddedResource:
						EmbedStyleSheet(stylesheetInfo.Value);
						Value = stylesheetInfo.Value;
						break;
					default:
						return false;
				}
				_currentStyleSheetSourceType = sourceType;
				Source = GetStylesheetSource(sourceType);
				IsDirty = false;
				RefreshFormHeader();
				return true;
			}
			catch (Exception ex)
			{
				ArMessageBox.Show(this, ex.Message, StyleSheetResources.SaveStyleSheetError, CommonResources.ErrorCaption, MessageBoxIcon.Error);
				return false;
			}
		}

		private void SaveStyleSheetToFile(string path)
		{
			var baseUri = _resourceLocator.BaseUri;
			// A relative path is resolved against the resource locator's base URI when there is
			// one; FileMode.Create overwrites an existing file.
			using (var file = new FileStream(baseUri != null ? new Uri(baseUri, path).LocalPath : path, FileMode.Create, FileAccess.Write))
			{
				StyleSheet.Save(file);
			}
		}

		/// <summary>
		/// Runs inside a ComponentUpdate for the EmbeddedStyleSheets property. A name that matches
		/// an existing entry (case-sensitive ==) has its Data replaced with the serialized sheet
		/// decoded as UTF-16; otherwise a new entry is added.
		/// </summary>
		private void EmbedStyleSheet(string name)
		{
			using (new ComponentUpdate(_report, _embeddedStyleSheetsDescriptor))
			{
				var embeddedStyleSheet = _report.EmbeddedStyleSheets.FirstOrDefault(x => x.Name == name);
				if (embeddedStyleSheet == null)
				{
					embeddedStyleSheet = new EmbeddedStyleSheet(name, StyleSheet);
					_report.EmbeddedStyleSheets.Add(embeddedStyleSheet);
				}
				else
				{
					using (var ms = new MemoryStream())
					{
						StyleSheet.Save(ms);
						embeddedStyleSheet.Data = Encoding.Unicode.GetString(ms.ToArray());
					}
				}
			}
		}

		/// <summary>
		/// File saves use a SaveFileDialog; embedded saves ask for a name through the IUIService.
		/// Cancel gives null, which SaveStyleSheet treats as "not saved".
		/// </summary>
		private StylesheetInfo ShowSaveDialog(SourceType sourceType)
		{
			var uiService = _report.Site.GetService<IUIService>();
			switch (sourceType)
			{

				case SourceType.File:
					using (var dialog = new SaveFileDialog
					{
						Filter = StyleSheetResources.FilesFilter
					})
					{
						return dialog.ShowDialog(this) == DialogResult.OK
							? new StylesheetInfo(dialog.FileName)
							: null;
					}

				case SourceType.EmbeddedResource:
					using (var stylesheetNameDialog = new ChooseStyleSheetDialog(_report.EmbeddedStyleSheets, true))
					{
						stylesheetNameDialog.Text = StyleSheetResources.QueryStylesheetNameHeader;
						stylesheetNameDialog.Message = StyleSheetResources.QueryStylesheetNameText;
						return uiService.ShowDialog(stylesheetNameDialog) == DialogResult.OK
							? new StylesheetInfo(stylesheetNameDialog.StyleSheetName)
							: null;
					}
				default:
					return null;
			}
		}

		/// <summary>
		/// Mirrors ShowSaveDialog for opening, returning the chosen path or embedded name, or null
		/// on cancel.
		/// </summary>
		private string ShowOpenDialog(SourceType sourceType)
		{
			var uiService = _report.Site.GetService<IUIService>();
			switch (sourceType)
			{
				case SourceType.File:
					using (var dialog = new OpenFileDialog
					{
						Filter = StyleSheetResources.FilesFilter
					})
						return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;

				case SourceType.EmbeddedResource:
					using (var stylesheetNameDialog = new ChooseStyleSheetDialog(_report.EmbeddedStyleSheets, false))
					{
						stylesheetNameDialog.Text = StyleSheetResources.ChooseStylesheetHeader;
						stylesheetNameDialog.Message = StyleSheetResources.ChooseStylesheetText;
						return uiService.ShowDialog(stylesheetNameDialog) == DialogResult.OK ? stylesheetNameDialog.StyleSheetName : null;
					}
				default:
					return null;
			}
		}

		private void ReloadStyles()
		{
			_styleDesigners.Clear();
			// The count is read before each Add, so site names run "Style0", "Style1" and so on,
			// matching list positions.
			foreach (var styleTypedDesigner in StyleSheet.Select(style => new StyleTypedDesigner(style)))
			{
				styleTypedDesigner.Site = new ItemSite(() => _report.Site, styleTypedDesigner, "Style" + _styleDesigners.Count.ToString());
				_styleDesigners.Add(styleTypedDesigner);
			}

			RefreshListBox();
		}

		/// <summary>
		/// Rebuilds the items from _styleDesigners and selects the first one so the property grid
		/// shows a style right away.
		/// </summary>
		private void RefreshListBox()
		{
			lbStyles.BeginUpdate();
			try
			{
				lbStyles.SelectedItems.Clear();
				lbStyles.Items.Clear();

				foreach (var styleTypedDesigner in _styleDesigners)
				{
					lbStyles.Items.Add(new ListBoxItem(styleTypedDesigner));
				}
				if (_styleDesigners.Count > 0)
				{
					lbStyles.SelectedIndex = 0;
				}
			}
			finally
			{
				lbStyles.EndUpdate();
			}
		}

		/// <summary>
		/// Wraps a designer so the list box, which displays ToString, shows the style's name.
		/// </summary>
		private class ListBoxItem
		{
			private readonly StyleTypedDesigner _value;
			public StyleTypedDesigner Value { get { return _value; } }

			public ListBoxItem(StyleTypedDesigner value)
			{
				_value = value;
			}

			public override string ToString()
			{
				return Value.Style.Name;
			}

		}

		/// <summary>
		/// A file value shows only its file name, so "sheets\corp.xml" gives "corp.xml"; an
		/// embedded value shows its name followed by the embedded suffix. An empty name falls back
		/// to the new-sheet text, and "*" is passed as the second format argument when dirty.
		/// </summary>
		private void RefreshFormHeader()
		{
			var fileName = string.Empty;
			var header = string.Empty;
			var dirtyMark = IsDirty ? "*" : string.Empty;

			var value = EvaluatedValue;
			switch (GetSourceType(Source, value))
			{
				case SourceType.File:
					fileName = value != null ? new FileInfo(value).Name : string.Empty;
					break;
				case SourceType.EmbeddedResource:
					fileName = value ?? string.Empty;
					header = StyleSheetResources.EmbeddedSuffix;
					break;
			}

			if (string.IsNullOrEmpty(fileName))
			{
				fileName = StyleSheetResources.NewStyleSheetText;
			}

			if (!string.IsNullOrEmpty(header))
				fileName += " " + header;

			Text = string.Format(StyleSheetResources.StyleSheetEditorFormHeader, fileName, dirtyMark);
		}
		
		/// <summary>
		/// Only the selected item is refreshed; assigning the item back to its own slot makes the
		/// list box re-read ToString and show the new name.
		/// </summary>
		private void ItemNameChanged(object sender, StyleTypedDesigner.NameChangeEventArgs e)
		{
			var lbSelectedItem = lbStyles.SelectedItem as ListBoxItem;
			if (lbSelectedItem == null || lbSelectedItem.Value != e.StyleTypedDesigner)
				return;
			lbStyles.BeginUpdate();
			lbStyles.Items[lbStyles.SelectedIndex] = lbStyles.SelectedItem;
			lbStyles.EndUpdate();
		}
		
		/// <summary>
		/// Any component change reported by the host's change service marks the sheet dirty.
		/// </summary>
		private void ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			IsDirty = true;
			RefreshFormHeader();
		}

		private void lbStyles_SelectedIndexChanged(object sender, EventArgs e)
		{
			StyleTypedDesigner designer = null;
			// The grid shows a style only when exactly one item is selected; a multi-selection
			// clears it, while Delete stays enabled for any selection.
			if (lbStyles.SelectedItems.Count == 1 && lbStyles.SelectedItem != null)
			{
				designer = ((ListBoxItem)lbStyles.SelectedItem).Value;
			}
			propertyGrid.SelectedObject = designer;
			bDelete.Enabled = lbStyles.SelectedItems.Count > 0;
		}

		/// <summary>
		/// Insert adds a style and Delete removes the selection, the same as the buttons.
		/// </summary>
		private void lbStyles_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Insert:
					AddNewStyle();
					break;
				case Keys.Delete:
					DeleteSelectedStyles();
					break;
			}
		}

		private void miOpenFromFile_Click(object sender, EventArgs e)
		{
			OpenStyleSheet(SourceType.File);
		}

		private void miOpenEmbedded_Click(object sender, EventArgs e)
		{
			OpenStyleSheet(SourceType.EmbeddedResource);
		}
		
		private void miSaveToFile_Click(object sender, EventArgs e)
		{
			SaveStyleSheet(SourceType.File, null);
		}

		private void miEmbed_Click(object sender, EventArgs e)
		{
			SaveStyleSheet(SourceType.EmbeddedResource, null);
		}

		private void bAdd_Click(object sender, EventArgs e)
		{
			AddNewStyle();
		}

		private void bDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedStyles();
		}

		private void bOk_Click(object sender, EventArgs e)
		{
			// A clean sheet closes at once. A dirty one is saved to the current type and Value,
			// where a null Value opens a save dialog; cancel or failure keeps the form open.
			if (IsDirty && !SaveStyleSheet(_currentStyleSheetSourceType, Value))
				return;
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Runs on every close, Cancel included, so the report keeps its original settings and the
		/// caller applies Source and Value itself.
		/// </summary>
		private void StyleSheetEditorForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			UnregisterEvents();
			_report.StyleSheetSource = _srcSource;
			_report.StyleSheetValue = _srcValue;
		}

		/// <summary>
		/// Swaps the registration for serviceType, taking the new instance from another provider;
		/// the overload below takes the instance directly.
		/// </summary>
		private static void ReplaceService(Type serviceType, IServiceContainer serviceContainer, IServiceProvider serviceProvider)
		{
			serviceContainer.RemoveService(serviceType);
			serviceContainer.AddService(serviceType, serviceProvider.GetService(serviceType));
		}

		private static void ReplaceService(Type serviceType, IServiceContainer serviceContainer, object service)
		{
			serviceContainer.RemoveService(serviceType);
			serviceContainer.AddService(serviceType, service);
		}
		
		/// <summary>
		/// Subscriptions are removed in UnregisterEvents from FormClosed.
		/// </summary>
		private void RegisterEvents()
		{
			var componentChange = _designerHost.GetService<IComponentChangeService>();
			componentChange.ComponentChanged += ComponentChanged;
			_styleDesigners.ItemNameChanged += ItemNameChanged;
		}

		private void UnregisterEvents()
		{
			var componentChange = _designerHost.GetService<IComponentChangeService>();
			componentChange.ComponentChanged -= ComponentChanged;
			_styleDesigners.ItemNameChanged -= ItemNameChanged;
		}

		private enum SourceType
		{
			File,
			EmbeddedResource
		}

		/// <summary>
		/// Embedded maps to EmbeddedResource and every other source maps to File.
		/// </summary>
		private SourceType GetSourceType(StyleSheetSource source, string value)
		{
			if(source == StyleSheetSource.Embedded)
				return SourceType.EmbeddedResource;

			Uri uriResult;
			Uri.TryCreate(_resourceLocator.BaseUri, value, out uriResult);
			return SourceType.File;
		}

		/// <summary>
		/// Reverse of GetSourceType: File maps to External.
		/// </summary>
		private static StyleSheetSource  GetStylesheetSource(SourceType sourceType)
		{
			return sourceType == SourceType.EmbeddedResource
				? StyleSheetSource.Embedded
				: StyleSheetSource.External;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// bCancel carries DialogResult.Cancel, so it closes without saving, while bOk has none and
		/// leaves closing to bOk_Click. The list box allows extended multi-selection, which
		/// DeleteSelectedStyles relies on.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(StyleSheetEditorForm));
			this.panelMain = new Panel();
			this.propertyGrid = new PropertyGrid();
			this.panelMiddle = new Panel();
			this.panelStyles = new Panel();
			this.lbStyles = new ListBox();
			this.panelStylesButtons = new Panel();
			this.bDelete = new Button();
			this.bAdd = new Button();
			this.panelBottom = new Panel();
			this.bCancel = new Button();
			this.bOk = new Button();
			this.toolStrip = new ToolStrip();
			this.tsbOpen = new ToolStripDropDownButton();
			this.miOpenFromFile = new ToolStripMenuItem();
			this.miOpenEmbedded = new ToolStripMenuItem();
			this.tsbSave = new ToolStripDropDownButton();
			this.miSaveToFile = new ToolStripMenuItem();
			this.miEmbed = new ToolStripMenuItem();
			this.panelMain.SuspendLayout();
			this.panelStyles.SuspendLayout();
			this.panelStylesButtons.SuspendLayout();
			this.panelBottom.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			resources.ApplyResources(this.panelMain, "panelMain");
			this.panelMain.Controls.Add(this.propertyGrid);
			this.panelMain.Controls.Add(this.panelMiddle);
			this.panelMain.Controls.Add(this.panelStyles);
			this.panelMain.Controls.Add(this.panelBottom);
			this.panelMain.Name = "panelMain";
			// 
			// propertyGrid
			// 
			this.propertyGrid.CommandsVisibleIfAvailable = false;
			resources.ApplyResources(this.propertyGrid, "propertyGrid");
			this.propertyGrid.Name = "propertyGrid";
			// 
			// panelMiddle
			// 
			resources.ApplyResources(this.panelMiddle, "panelMiddle");
			this.panelMiddle.Name = "panelMiddle";
			// 
			// panelStyles
			// 
			this.panelStyles.Controls.Add(this.lbStyles);
			this.panelStyles.Controls.Add(this.panelStylesButtons);
			resources.ApplyResources(this.panelStyles, "panelStyles");
			this.panelStyles.Name = "panelStyles";
			// 
			// lbStyles
			// 
			resources.ApplyResources(this.lbStyles, "lbStyles");
			this.lbStyles.FormattingEnabled = true;
			this.lbStyles.Name = "lbStyles";
			this.lbStyles.SelectionMode = SelectionMode.MultiExtended;
			this.lbStyles.SelectedIndexChanged += new EventHandler(this.lbStyles_SelectedIndexChanged);
			this.lbStyles.KeyDown += new KeyEventHandler(this.lbStyles_KeyDown);
			// 
			// panelStylesButtons
			// 
			this.panelStylesButtons.Controls.Add(this.bDelete);
			this.panelStylesButtons.Controls.Add(this.bAdd);
			resources.ApplyResources(this.panelStylesButtons, "panelStylesButtons");
			this.panelStylesButtons.Name = "panelStylesButtons";
			// 
			// bDelete
			// 
			resources.ApplyResources(this.bDelete, "bDelete");
			this.bDelete.Name = "bDelete";
			this.bDelete.UseVisualStyleBackColor = true;
			this.bDelete.Click += new EventHandler(this.bDelete_Click);
			// 
			// bAdd
			// 
			resources.ApplyResources(this.bAdd, "bAdd");
			this.bAdd.Name = "bAdd";
			this.bAdd.UseVisualStyleBackColor = true;
			this.bAdd.Click += new EventHandler(this.bAdd_Click);
			// 
			// panelBottom
			// 
			this.panelBottom.Controls.Add(this.bCancel);
			this.panelBottom.Controls.Add(this.bOk);
			resources.ApplyResources(this.panelBottom, "panelBottom");
			this.panelBottom.Name = "panelBottom";
			// 
			// bCancel
			// 
			resources.ApplyResources(this.bCancel, "bCancel");
			this.bCancel.DialogResult = DialogResult.Cancel;
			this.bCancel.Name = "bCancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// bOk
			// 
			resources.ApplyResources(this.bOk, "bOk");
			this.bOk.Name = "bOk";
			this.bOk.UseVisualStyleBackColor = true;
			this.bOk.Click += new EventHandler(this.bOk_Click);
			// 
			// toolStrip
			// 
			this.toolStrip.Items.AddRange(new ToolStripItem[] {
				this.tsbOpen,
				this.tsbSave});
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.Name = "toolStrip";
			// 
			// tsbOpen
			// 
			this.tsbOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsbOpen.DropDownItems.AddRange(new ToolStripItem[] {
				this.miOpenFromFile,
				this.miOpenEmbedded});
			resources.ApplyResources(this.tsbOpen, "tsbOpen");
			this.tsbOpen.Name = "tsbOpen";
			// 
			// miOpenFromFile
			// 
			this.miOpenFromFile.Name = "miOpenFromFile";
			resources.ApplyResources(this.miOpenFromFile, "miOpenFromFile");
			this.miOpenFromFile.Click += new EventHandler(this.miOpenFromFile_Click);
			// 
			// miOpenEmbedded
			// 
			this.miOpenEmbedded.Name = "miOpenEmbedded";
			resources.ApplyResources(this.miOpenEmbedded, "miOpenEmbedded");
			this.miOpenEmbedded.Click += new EventHandler(this.miOpenEmbedded_Click);
			// 
			// tsbSave
			// 
			this.tsbSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
			this.tsbSave.DropDownItems.AddRange(new ToolStripItem[] {
				this.miSaveToFile,
				this.miEmbed});
			resources.ApplyResources(this.tsbSave, "tsbSave");
			this.tsbSave.Name = "tsbSave";
			// 
			// miSaveToFile
			// 
			this.miSaveToFile.Name = "miSaveToFile";
			resources.ApplyResources(this.miSaveToFile, "miSaveToFile");
			this.miSaveToFile.Click += new EventHandler(this.miSaveToFile_Click);
			// 
			// miEmbed
			// 
			this.miEmbed.Name = "miEmbed";
			resources.ApplyResources(this.miEmbed, "miEmbed");
			this.miEmbed.Click += new EventHandler(this.miEmbed_Click);
			// 
			// StyleSheetEditorForm
			// 
			this.AcceptButton = this.bOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.toolStrip);
			this.MinimizeBox = false;
			this.Name = "StyleSheetEditorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosed += new FormClosedEventHandler(this.StyleSheetEditorForm_FormClosed);
			this.panelMain.ResumeLayout(false);
			this.panelStyles.ResumeLayout(false);
			this.panelStylesButtons.ResumeLayout(false);
			this.panelBottom.ResumeLayout(false);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
