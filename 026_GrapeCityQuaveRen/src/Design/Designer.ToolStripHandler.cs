using System;
using System.Collections.Generic;
#nullable enable
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Preferences;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.Theming;
using GrapeCity.QuaveRen.Export.Excel.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.Licenses;
using Microsoft.Win32;
using Size = System.Drawing.Size;
using Action = System.Action;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design {
	public partial class Designer : UserControl, IUIService, ArDesigner.IARDesignerService
	{
		private delegate DdrDesigner.Services.Infrastructure.ReportData.Credentials GetCredentialsDelegate(IServiceContainer serviceContainer, DataSource dataSource, IWin32Window owner, bool isRepeatedRequest);

		internal sealed partial class ToolStripHandler : IDisposable
		{
			private static ToolStripItem NewEnabledButton(string text, Image image, DesignerAction command) =>
				NewButton(text, image, command, true);

			private ToolStripItem NewColorButton(string text, Image image, DesignerAction command, IServiceProvider host)
			{
				var newEditorButton = new ToolStripDropDownColorButton(host) {Text = text, Image = image};

				SetItemTag(newEditorButton, command);
				newEditorButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
				// The command runs when a color is picked rather than on click, and the picked
				// value is read back from the button in ExecuteActionItem.
				newEditorButton.SelectedValueChanged += (_, __) => ExecuteActionItem(command, newEditorButton);

				return newEditorButton;
			}

			private ToolStripItem NewFontButton<T>(string text, object initialValue, Size size, DesignerAction command) where T : BaseFontEditor, new()
			{
				var fontButton = new ToolStripFontButton(new T()) {Text = text, Value = initialValue, Size = size};
				SetItemTag(fontButton, command);
				fontButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
				fontButton.SelectedValueChanged += (_, __) => ExecuteActionItem(command, fontButton);
				return fontButton;
			}

			private ToolStripItem NewStyleNameButton(string text, object initialValue, Size size, DesignerAction command)
			{
				var styleNameButton = new ToolStripStyleNameButton(new StyleNameEditor(), _designer) {
					Text = text, Value = initialValue, Size = size
				};

				SetItemTag(styleNameButton, command);
				styleNameButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
				styleNameButton.SelectedValueChanged += (_, __) => ExecuteActionItem(command, styleNameButton);
				return styleNameButton;
			}

			private static ToolStripItem NewSeparator => new ToolStripSeparator();

			/// <summary>
			/// Only font, zoom and color actions carry a value; every other action is sent with
			/// null.
			/// </summary>
			private void ExecuteActionItem(DesignerAction tag, ToolStripItem item)
			{
				object? value = null;
				switch (tag)
				{
					case DesignerAction.FormatFontName:
					case DesignerAction.FormatStyle:
					case DesignerAction.FormatFontSize:
					case DesignerAction.ZoomValue:
						value = GetToolStripValue(item);
						break;
					case DesignerAction.FormatForeColor:
					case DesignerAction.FormatBackColor:
						// Color actions fall back to Color.Empty when the item is not a
						// ToolStripDropDownButtonEx, so the designer receives a Color rather than
						// null.
						value = GetToolStripValue(item, Color.Empty);
						break;
				}

				_designer.ExecuteAction(tag, value);
			}

			/// <summary>
			/// Enabled and Visible are set for every item; Checked applies only to buttons and menu
			/// items, and Value or Text only to value editors and combo boxes.
			/// </summary>
			private void UpdateActionItem(DesignerAction tag, ToolStripItem stripItem)
			{
				stripItem.Enabled = _designer.QueryActionEnabled(tag);
				stripItem.Visible = _designer.QueryActionVisible(tag);
				if (stripItem is ToolStripButton butt)
					butt.Checked = _designer.QueryActionChecked(tag);
				if (stripItem is ToolStripMenuItem menu)
					menu.Checked = _designer.QueryActionChecked(tag);
				if (stripItem is ToolStripDropDownButtonEx buttonEx)
					buttonEx.Value = _designer.QueryActionValue(tag);
				if (stripItem is ToolStripComboBox box)
					box.Text = _designer.QueryActionValue(tag) as string ?? string.Empty;
			}

			private static T GetToolStripValue<T>(ToolStripItem item, T defaultValue)
			{
				// Items that are not value editors yield the default instead of throwing; the cast
				// below throws if the editor's value is not a T.
				if (!(item is ToolStripDropDownButtonEx editor))
					return defaultValue;
				return (T)editor.Value;
			}

			private static object? GetToolStripValue(ToolStripItem item) => GetToolStripValue<object?>(item, null);

			private T? GetService<T>() where T : class 
			{
				// Returns null while no report is loaded, since there is no root component site to
				// ask.
				var rootComponent = _designer._host.RootComponent;
				if (rootComponent == null)
					return null;
				return rootComponent.Site.GetService(typeof(T)) as T;
			}

			/// <summary>
			/// Depth-first, parent before children: each item is yielded before the items of its
			/// drop-down. A null strip yields nothing.
			/// </summary>
			internal static IEnumerable<ToolStripItem> GetItems(ToolStrip strip)
			{
				if (strip == null)
					yield break;
				foreach(ToolStripItem item in strip.Items)
				{
					yield return item;
					if (item is ToolStripDropDownItem dropDownItem && dropDownItem.HasDropDownItems)
					{
						foreach(ToolStripItem innerItem in GetItems(dropDownItem.DropDown))
						{
							yield return innerItem;
						}
					}
				}
			}

			public void UpdateToolBars()
			{
				// Strips disposed by their owners are dropped before walking items, so no update
				// touches a disposed control; the list is copied first because removing while
				// enumerating the same list would throw.
				_toolStrips.Where(strip => strip.IsDisposed).ToList().ForEach(strip => _toolStrips.Remove(strip));
				var allItems = _toolStrips.SelectMany(GetItems).ToArray();
				foreach (var item in allItems)
				{
					var actionName = item.Tag as string;
					// Only items whose tag is the exact name of a DesignerAction member are driven
					// by the designer; other tags and untagged items keep whatever state their
					// owner set.
					if (!string.IsNullOrEmpty(actionName) && Enum.IsDefined(typeof(DesignerAction), actionName))
					{
						var action = (DesignerAction)Enum.Parse(typeof(DesignerAction), actionName);
						UpdateActionItem(action, item);
					}
				}
				// Parents are visited deepest first (reversed flat order), so a nested drop-down's
				// enabled state is settled before the drop-down that contains it is judged.
				foreach (var dropDownItem in Enumerable.Reverse(allItems).OfType<ToolStripDropDownItem>().Where(i => i.HasDropDownItems))
				{
					if (dropDownItem.DropDownItems.OfType<ToolStripItem>().Any())
					{
						// A drop-down with children is enabled only if at least one child is
						// enabled; one whose children are all disabled turns itself off even if
						// its own action reported enabled.
						dropDownItem.Enabled = dropDownItem.DropDownItems.OfType<ToolStripItem>().Any(tsi => tsi.Enabled);
					}
				}
			}

			public void Dispose()
			{
				_commandsStatus.CommandsStateChanged -= OnCommandsStateChanged;
				// Disposed strips are skipped because their items can no longer be walked; their
				// handlers go with them.
				_toolStrips.Where(strip => !strip.IsDisposed).ToList().ForEach(UnsubscribeEvents);
				_toolStrips.Clear();
				// Only the zoom strip is disposed here; the other strips belong to their owners
				// and are just released.
				if (_zoomToolStrip != null && !_zoomToolStrip.IsDisposed)
				{
					_zoomToolStrip.Dispose();
					_zoomToolStrip = null;
				}
			}

			private static List<ToolStripDropDownItem> GetDropDowns(ToolStrip strip) => GetDropDowns(strip.Items.OfType<ToolStripDropDownItem>());

			/// <summary>
			/// Collects drop-downs level by level: first the ones with children at this level, then
			/// recursively their drop-down children, so every nested drop-down gets a click
			/// handler.
			/// </summary>
			private static List<ToolStripDropDownItem> GetDropDowns(IEnumerable<ToolStripDropDownItem> items)
			{
				var isDropDown = items.Where(item => item.HasDropDownItems);
				var list = isDropDown.ToList();
				if (isDropDown.Any())
					list.AddRange(GetDropDowns(isDropDown.SelectMany(dd => dd.DropDownItems.OfType<ToolStripDropDownItem>())));
				return list;
			}

			private void SubscribeEvents(ToolStrip strip)
			{
				strip.ItemClicked += ToolStripItemClicked;
				// Clicks inside drop-downs raise DropDownItemClicked on the owning item, not
				// ItemClicked on the strip, so each nested drop-down needs its own subscription.
				GetDropDowns(strip).ForEach(s => s.DropDownItemClicked += ToolStripItemClicked);
			}

			private void UnsubscribeEvents(ToolStrip strip)
			{
				strip.ItemClicked -= ToolStripItemClicked;
				GetDropDowns(strip).ForEach(s => s.DropDownItemClicked -= ToolStripItemClicked);
			}

			private void ToolStripItemClicked(object sender, ToolStripItemClickedEventArgs e)
			{
				// The clicked item is read from the event, so one handler serves the strip and all
				// of its drop-downs.
				var clickedTag = e.ClickedItem;
				if (clickedTag.Tag == null)
					return;

				var actionName = clickedTag.Tag as string;
				if (string.IsNullOrEmpty(actionName) || !Enum.IsDefined(typeof(DesignerAction), actionName))
					return;
				var action = (DesignerAction)Enum.Parse(typeof(DesignerAction), actionName);
				// Actions in this set are run by the item itself (for example through its
				// SelectedValueChanged handler), so a click here only refreshes the toolbars;
				// executing again would apply the action twice.
				if (!_designerActionsHandledByToolStripItem.Contains(action))
				{
					ExecuteActionItem(action, e.ClickedItem);
					UpdateToolBars();
				}
				else
				{
					UpdateToolBars();
				}
			}

			/// <summary>
			/// Runs from a designer service event; an exception is traced and swallowed so a
			/// toolbar refresh failure does not break the caller.
			/// </summary>
			private void OnCommandsStateChanged(object? sender, EventArgs e)
			{
				try
				{
					UpdateToolBars();
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
				}
			}

			internal IList<ToolStrip> ManagedToolStripsForTests => _toolStrips;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	[LicenseProvider(typeof(QuaveRenDesignerLicenseProvider))]
	[ToolboxItem(false)]
	public class FlatDesigner : Designer
	{
		public event Action? PropertyGridShow;
		public event EventHandler? ZoomChanged;
		public Action<DesignerTab>? DeignerTabChanged;

		private float _zoom;

		private GridMode DefaultGridMode = GridMode.Lines;

		/// <summary>
		/// The type resolver is replaced before any report is selected so that later lookups use
		/// the advanced resolver.
		/// </summary>
		public FlatDesigner() : base(new FlatDesignerThemeManager()) 
		{
			GlobalServices.Instance.ReplaceOrAddService(typeof(TypeResolver), new AdvancedTypeResolver());
			(DesignerHost.GetService(typeof(ICommandsStatusService)) as ICommandsStatusService)!.CommandsStateChanged += CommandsStatusService_CommandsStateChanged;
			// Reselects the report after every load or clear so the property grid shows the report
			// instead of a stale selection.
			LayoutChanged += (_, args) =>
			{
				if (args.Type == LayoutChangeType.ReportLoad || args.Type == LayoutChangeType.ReportClear)
					SelectReport();
			};
			SetPreferableSettings();
			SelectReport();
			// Starts from the current zoom so the first state change fires ZoomChanged only on a
			// real change.
			_zoom = Zoom;
		}

		/// <summary>
		/// Zoom has no event of its own here; it is polled on each command state change and
		/// reported only when it differs from the last value seen.
		/// </summary>
		private void CommandsStatusService_CommandsStateChanged(object? sender, EventArgs e)
		{
			if (_zoom != Zoom)
			{
				ZoomChanged?.Invoke(this, EventArgs.Empty);
				_zoom = Zoom;
			}
		}

		internal override DesignerReportType? CreateNewReport()
		{
			// With no IUIService no dialog can be shown, and null means no report is created, the
			// same as cancelling.
			if(DesignerHost.GetService(typeof(IUIService)) is IUIService uiService)
			{
				var dialog = new Controls.FlatNewReportDialog();
				if (uiService.ShowDialog(dialog) == DialogResult.OK)
				{
					return dialog.ReportType;
				}
			}
			return null;
		}

		protected override void OnProperties(object sender, System.EventArgs e)
		{
			// Hosts are told before the base handler shows the properties.
			PropertyGridShow?.Invoke();
			base.OnProperties(sender, e);
		}

		public void ExitEditMode()
		{
			((IARDesignerService)this).ExitEditModeImmediately();
		}
		private void SelectReport()
		{
			// Only a PageReport's inner Report is selected; other report kinds leave the selection
			// as it is.
			if (DesignerHost.RootComponent.Site.GetService(typeof(ISelectionService)) is ISelectionService selectionService) {
				if((DesignerHost.RootComponent as PageReport)?.Report is { } report)
					selectionService.SetSelectedComponents(new object[]{report}, SelectionTypes.Replace);
			}
		}
		/// <summary>
		/// Defaults apply only when no grid mode preference exists, so a user's stored choice is
		/// never overwritten.
		/// </summary>
		private void SetPreferableSettings()
		{
			if (DesignerHost.GetService(typeof(IPreferenceService)) is IPreferenceService preferenceService &&
				preferenceService.GetPreference(CommonResources.PropertyGridMode) == null)
			{
				preferenceService.SetPreferenceValue(CommonResources.PropertyGridMode, DefaultGridMode.ToString());
				if (Report is PageReport report && DesignerHost.GetDesigner(report.Report) is ReportDesigner reportDesigner)
				{
					reportDesigner.GridMode = DefaultGridMode;
				}
			}
		}
		/// <summary>
		/// Each shortcut is consumed only while its alignment action is enabled; otherwise the key
		/// goes on to the base handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyCode)
		{
			if (keyCode == (Keys.Control | Keys.T) && QueryActionEnabled(DesignerAction.FormatTextAlignTop))
			{
				ExecuteAction(DesignerAction.FormatTextAlignTop);
				return true;
			}
			if (keyCode == (Keys.Control | Keys.M) && QueryActionEnabled(DesignerAction.FormatTextAlignMiddle))
			{
				ExecuteAction(DesignerAction.FormatTextAlignMiddle);
				return true;
			}
			if (keyCode == (Keys.Control | Keys.H) && QueryActionEnabled(DesignerAction.FormatTextAlignBottom))
			{
				ExecuteAction(DesignerAction.FormatTextAlignBottom);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyCode);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class DesignerConfigurationProvider : IConfigurationProvider
	{
		private const string ConfigFileName = "GrapeCity.QuaveRen.config";

		private readonly string _reportingConfigurationXml = string.Empty;

		/// <summary>
		/// Search order: entry assembly, calling assembly, this assembly, then the install
		/// directory from the registry. The first existing file wins.
		/// </summary>
		public DesignerConfigurationProvider()
		{
			string? configurationFile = null;
			try
			{
				configurationFile = GetConfigPath(Assembly.GetEntryAssembly());

				if(configurationFile == null || !File.Exists(configurationFile))
				    configurationFile = GetConfigPath(Assembly.GetCallingAssembly());
				if(configurationFile == null || !File.Exists(configurationFile))
				    configurationFile = GetConfigPath(Assembly.GetExecutingAssembly());
				if(configurationFile == null || !File.Exists(configurationFile))
				    configurationFile = GetInstallDirConfig();
			}
			catch (ArgumentException)
			{
				// A malformed code base path ends the search and leaves the content empty.
				return;
			}

			if (configurationFile == null || !File.Exists(configurationFile))
			{
				// When nothing is found the name may be empty in the message, since the path can
				// be null.
				Trace.TraceWarning(@"Unable to find file '" + configurationFile + @"'");
				return;
			}
			try
			{
				var xd = new XmlDocument();
				// A file that is not well-formed XML is ignored and the content stays empty.
				xd.Load(configurationFile);
				_reportingConfigurationXml = xd.OuterXml;
			}
			catch (XmlException)
			{
			}
		}

		private static string? GetInstallDirConfig() {
			var arDir = GetArDir("InstallDir");
			if (arDir == null) return null;
			return Path.Combine(arDir, ConfigFileName);
		}
		
		private static string? GetConfigPath(Assembly? assembly)
		{
			if (assembly == null)
			    return null;
			// EscapedCodeBase is a URI; LocalPath turns it into a file path, so directories with
			// spaces or escaped characters resolve correctly.
			var assemblyPath = Path.GetDirectoryName(new Uri(assembly.EscapedCodeBase).LocalPath);
			if (assemblyPath == null) return null;
			return Path.Combine(assemblyPath, ConfigFileName);
		}

		private static string? GetArDir(string regKey)
		{
			// The 64-bit registry path is tried first, then the Wow6432Node path used by 32-bit
			// installs.
			var key = Registry.LocalMachine
					  .OpenSubKey(@"SOFTWARE\" + @"GrapeCity\QuaveRen\v14")
					  ?? Registry.LocalMachine
						  .OpenSubKey(@"SOFTWARE\Wow6432Node\" + @"GrapeCity\QuaveRen\v14");
			if (key == null)
				return null;
			// Returns null when the value is missing or not a string.
			return key.GetValue(regKey) as string;
		}

		string IConfigurationProvider.Content => _reportingConfigurationXml;
	}

	/// <summary>
	/// Represents arguments for <see cref="Designer.DataSourcesClicked"/> event
	/// </summary>
	public class DataSourceIconClickEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets a value indicating whether to cancel displaying default data source window
		/// </summary>
		/// <value><see langword="true" /> if cancel; otherwise, <see langword="false" />.</value>
		public bool Cancel { get; set; }
	}

	/// <summary>
	/// Represents the arguments of <see cref="Designer.DataSourceWindowClosed"/> event. 
	/// </summary>
	/// <remarks>
	/// The <see cref="DataSourceIconClickedEventArgs"/>  exposes the property that indicates which dialog result was chosen to close the Data Source dialog.    
	/// </remarks>
	public class DataSourceIconClickedEventArgs : EventArgs
	{
		private readonly DialogResult dialogResult;
		/// <summary>
		/// Gets the dialog result that was chosen to close the Data Source dialog.
		/// </summary>
		/// <value>The dialog result that was chosen to close the Data Source dialog.</value>
		public DialogResult DialogResult => dialogResult;

		/// <summary>
		/// Creates a new instance of <see cref="DataSourceIconClickedEventArgs"/>
		/// </summary>
		/// <param name="dialogResult">The result of Data Source dialog</param>
		public DataSourceIconClickedEventArgs(DialogResult dialogResult)
		{
			this.dialogResult = dialogResult;
		}
	}

	public class ContextMenuOpenArgs:EventArgs
	{
		private readonly object m_source;
		private readonly ContextMenuTypes m_type;

		/// <summary>
		/// create Context Menu args
		/// </summary>
		/// <param name="source">The object for which to display the context menu.</param>
		/// <param name="menuType">Type of operation is performed on menu item </param>
		internal ContextMenuOpenArgs(object source, ContextMenuTypes menuType)
		{
			this.m_source = source;
			this.m_type = menuType;
		}

		/// <summary>
		/// Gets the object for which to display the context menu.
		/// </summary>
		public object Source => m_source;

		/// <summary>
		/// Type of operation is performed on menu item
		/// </summary>
		/// <value>The Type of context menu</value>
		public ContextMenuTypes MenuType => m_type;

		/// <summary>
		/// Gets or sets a value indicating whether to cancel displaying the context menu.
		/// </summary>
		public bool Cancel { get; set; }
	}

	public class LayoutChangedArgs : EventArgs
	{
		private readonly LayoutChangeType _type;

		public LayoutChangedArgs(LayoutChangeType type)
		{
			_type = type;
		}
		public LayoutChangeType Type => _type;
	}

	public sealed class DesignerTabChangedEventArgs : EventArgs {
		private DesignerTab _activeTab;

		internal DesignerTabChangedEventArgs(DesignerTab activeTab) {
			_activeTab = activeTab;
		}

        /// <summary>
        /// Gets the active designer Tab
        /// </summary>
        public DesignerTab ActiveTab => _activeTab;
	}

	/// <summary>
	/// Provides data for the <see cref="Designer.EditModeEntering" /> event.
	/// </summary>
	public sealed class EditModeEnteringEventArgs : EventArgs
	{
		private readonly object control;
		private bool cancel;
		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeEnteringEventArgs" /> class.
		/// </summary>
		/// <param name="control">The object that represents control being edited.</param>
		public EditModeEnteringEventArgs(object control)
		{
			this.control = control;
		}

		/// <summary>
		/// Gets the object that represents control being edited.
		/// </summary>
		public object Control => control;

		/// <summary>
		/// Gets or sets a value which determines whether a designer should enter the edit mode or not.
		/// </summary>
		public bool Cancel
		{
			get { return cancel; }
			// Once set to true, Cancel stays true: a later handler assigning false cannot undo an
			// earlier handler's cancel.
			set { cancel = cancel || value;}
		}
	}

	/// <summary>
	/// Provides data for the <see cref="Designer.EditModeExit" /> event.
	/// </summary>
	public sealed class EditModeExitEventArgs : EventArgs
	{
		private readonly object control;
		private readonly ExitType type;
		/// <summary>
		/// Initializes a new instance of the <see cref="EditModeExitEventArgs" /> class.
		/// </summary>
		/// <param name="control">The object that represents control being edited.</param>
		public EditModeExitEventArgs(object control, ExitType type)
		{
			this.control = control;
			this.type = type;
		}

		/// <summary>
		/// Gets the object that represents control being edited.
		/// </summary>
		public object Control => control;

		/// <summary>
		/// Gets the reason why the control is going to exit the edit mode.
		/// </summary>
		public ExitType Type => type;
	}

	/// <summary>
	/// Provides data for the <see cref="Designer.ChartDataSourceClicked" /> event.
	/// </summary>
	public sealed class ChartDataSourceClickedEventArgs : EventArgs
	{
		private readonly ChartControl _control;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartDataSourceClickedEventArgs" /> class.
		/// </summary>
		/// <param name="control">The object that represents control chart.</param>
		public ChartDataSourceClickedEventArgs(ChartControl control)
		{
			_control = control;
			Cancel = false;
		}

		/// <summary>
		/// Gets the object that represents chart being edited.
		/// </summary>
		public ChartControl Chart => _control;

		/// <summary>
		/// Gets or sets a value which determines whether a designer should enter the edit mode or not.
		/// </summary>
		public bool Cancel { get; set; }
	}

	/// <summary>
	/// Represents <see cref="v:LayoutChanging"/> event arguments.
	/// </summary>
	public class LayoutChangingArgs : EventArgs
	{
		private readonly LayoutChangeType _type;
		private readonly SelectionType _selectionType;
		private readonly string _name;
		private readonly string _oldSectionName;
		private readonly string _newSectionName;
		private readonly object? _newValue;
		private readonly object _oldValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutChangingArgs"/> class.
		/// </summary>
		/// <param name="type"><see cref="LayoutChangeType"/></param>
		/// <param name="selectionType"><see cref="SelectionType"/></param>
		/// <param name="name">A name of control</param>
		/// <param name="newValue">A message for display in output window</param>
		/// <param name="oldValue">The old value of the property changing</param>
		/// <param name="oldSectionName">The old name of section in which the control was located</param>
		/// <param name="newSectionName">The new name of section in which the control was located</param>
		public LayoutChangingArgs(LayoutChangeType type, SelectionType selectionType, string name, object? newValue, object oldValue, string oldSectionName,  string newSectionName)
		{
			// Changes are allowed unless a handler sets this to false.
			AllowChange = true;
			_type = type;
			_selectionType = selectionType;
			_name = name;
			_newValue = newValue;
			_oldValue = oldValue;
			_oldSectionName = oldSectionName;
			_newSectionName = newSectionName;
		}

		/// <summary>
		/// Gets type.
		/// </summary>
		/// <value>The type.</value>
		public LayoutChangeType Type => _type;

		/// <summary>
		/// Gets the type of selection.
		/// </summary>
		/// <value>The type of selection.</value>
		internal SelectionType SelectionType => _selectionType;

		/// <summary>
		/// Gets name.
		/// </summary>
		/// <value>The name.</value>
		public string Name => _name;

		/// <summary>
		/// Gets new value.
		/// </summary>
		public object? NewValue => _newValue;

		/// <summary>
		/// Gets old value.
		/// </summary>
		public object OldValue => _oldValue;

		/// <summary>
		/// Gets old name of Section to which the control is currently binding.
		/// </summary>
		/// <value>The old name of section in which the control was located.</value>
		public string OldSectionName => _oldSectionName;

		/// <summary>
		/// Gets new name of Section to which the control is currently binding.
		/// </summary>
		/// <value>The new name of section in which the control was located.</value>
		public string NewSectionName => _newSectionName;

		/// <summary>
		/// Client should track if error occurs while changing a control.
		/// </summary>
		public bool AllowChange { get; set; }
	}

	/// <summary>
	/// Represents <see cref="v:ScriptEditor"/> event arguments.
	/// </summary>
	public class ScripEditorEventArgs : EventArgs
	{
		private readonly string? oldValue;
		private readonly string? newValue;

		/// <summary>
		/// Reserved Do not use this constructor .
		/// </summary>
		internal ScripEditorEventArgs()
		{
		}

		internal ScripEditorEventArgs(string? oldValue, string? newValue)
		{
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		/// <summary>
		/// changed sourceCode
		/// </summary>
		public string? NewValue => newValue;

		/// <summary>
		/// old sourceCode
		/// </summary>
		public string? OldValue => oldValue;
	}

	internal class SelectedTabChangedEventArgs : EventArgs
	{
		private readonly DesignerTab _currentTab;
		public SelectedTabChangedEventArgs(DesignerTab currentTab)
		{
			_currentTab = currentTab;
		}
		public DesignerTab CurrentTab => _currentTab;
	}

	/// <summary>
	/// Contains event data for event ServerConnectionChanged
	/// </summary>
	public class ServerConnectionChangedEventArgs : EventArgs
	{
		private readonly bool _connected;
		private readonly string _serverUrl;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="connected">True if connection with server was established</param>
		/// <param name="serverUrl">URL of the server</param>
		public ServerConnectionChangedEventArgs(bool connected, string serverUrl)
		{
			_connected = connected;
			_serverUrl = serverUrl;
		}
		/// <summary>
		/// True if true connection with server was established
		/// </summary>
		public bool Connected => _connected;
		/// <summary>
		/// URL of the server
		/// </summary>
		public string ServerUrl => _serverUrl;
	}

	internal class DesignerSettings : IDesignerSettings
	{
		/// <summary>
		/// Gets or sets a value indicating whether [lock controls].
		/// </summary>
		/// <value><c>true</c> if [lock controls]; otherwise, <c>false</c>.</value>
		public bool LockControls { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [show data source icon].
		/// </summary>
		/// <value><c>true</c> if [show data source icon]; otherwise, <c>false</c>.</value>
		public bool ShowDataSourceIcon { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerSettings"/> class.
		/// </summary>
		public DesignerSettings()
		{
			// The data source icon is shown by default; LockControls starts false.
			ShowDataSourceIcon = true;
		}
	}

	internal static class LicenseLevelExtensions
	{
		internal static bool IsProfessionalOrTrial(this LicenseLevel licenseLevel)
		{
			return licenseLevel == LicenseLevel.Professional ||
				   licenseLevel == LicenseLevel.ProfessionalTrial;
		}

		internal static bool IsExpression(this string value)
		{
			// Leading whitespace is ignored, so "  =Fields!A.Value" counts as an expression; a
			// null string throws.
			return value.TrimStart().StartsWith("=");
		}
	}
}
