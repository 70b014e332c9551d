/*
 * Implements IUIService for the report designer by forwarding the standard calls to the
 * environment's IUIService, captured at construction, and returning neutral results when there is
 * none. It adds designer helpers: showing and removing the in-place TextBoxEditor inside a text
 * item designer, looking up the code editor, finding or creating the shared preview, and showing
 * context menus through the menu command service. The menu and designer-event services are
 * resolved lazily and cached. The designer-event service is told before edit mode starts, after it
 * ends and before a context menu opens, and may veto the first and last.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	internal sealed class CoreUIService : IUIService
	{
		private readonly IServiceProvider _serviceProvider;
		private readonly IServiceContainer _serviceContainer;
		private readonly IUIService _environmentUIService;
		private IMenuCommandService _menuService;
		private IARDesignerService _eudService;
		private bool? _isCommandBarMenuService; 

		public CoreUIService(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");

			_serviceProvider = serviceProvider;
			// Read from the provider passed in, so it is the host's UI service. A null result
			// makes the IUIService members below fall back to defaults.
			_environmentUIService = _serviceProvider.GetService(typeof(IUIService)) as IUIService;
			_serviceContainer = serviceProvider.GetService(typeof(IServiceContainer)) as IServiceContainer;
		}

		/// <summary>
		/// Resolved through the service container, not the provider, and cached once found. It
		/// stays null, and is retried on each read, while the container or service is missing.
		/// </summary>
		private IMenuCommandService MenuService
		{
			get
			{
				return _menuService ??
					   (_menuService = _serviceContainer?.GetService(typeof(IMenuCommandService)) as IMenuCommandService);
			}
		}

		private IARDesignerService EUDService
		{
			get
			{
				return _eudService ??
					   (_eudService = _serviceProvider.GetService(typeof(IARDesignerService)) as IARDesignerService);
			}
		}

		#region IUIService Methods

		/// <summary>
		/// The in-place editor, when present, is the designer's first child control. Returns null
		/// when there are no children or the first is not a RichTextBox.
		/// </summary>
		internal RichTextBox GetInPlaceEditor(ReportComponentDesigner forComponentDesigner)
		{
			if (forComponentDesigner == null || forComponentDesigner.Controls.Count == 0)
			{
				return null;
			}
			return forComponentDesigner.Controls[0] as RichTextBox;
		}

		internal bool TryToDestroyInPlaceEditor(TextItemDesigner textBoxDesigner,
			ExitType exitType)
		{
			return TryToDestroyInPlaceEditor(textBoxDesigner, exitType, false);
		}

		/// <summary>
		/// A null designer counts as already destroyed. Saving validates and writes the editor's
		/// value (a cancel writes nothing); returns false only when ValidateValue(force) returns
		/// true (an invalid value the user keeps editing): the editor then stays and the view is
		/// only redrawn.
		/// Otherwise a TextBoxEditor that is the single child is removed and the EUD service
		/// notified.
		/// </summary>
		internal bool TryToDestroyInPlaceEditor(TextItemDesigner textBoxDesigner,
			ExitType exitType, bool force)
		{
			if (textBoxDesigner == null)
				return true;
			// Only a designer whose single child is a TextBoxEditor is handled; anything else
			// returns true unchanged.
			if (textBoxDesigner.Controls.Count == 1)
			{
				if (textBoxDesigner.Controls[0] is TextBoxEditor textBoxEditor)
				{
					if (exitType == ExitType.Save && textBoxEditor.ValidateValue(force))
					{
						textBoxDesigner.BehaviorService.Invalidate();
						return false;
					}
					textBoxDesigner.Controls.Remove(textBoxEditor); // without scrolling!
					textBoxDesigner.BehaviorService.Invalidate();

					// Notified only after the editor is removed, with the exit type so a cancel
					// can be told from a save.
					if (EUDService != null)
						EUDService.OnEditModeExit(textBoxDesigner.ReportItem, exitType);
				}
			}
			return true;
		}

		/// <summary>
		/// Shows the TextBoxEditor to give user an opportunity to edit text 
		/// from the text box in place (at the same place where the text box is placed).
		/// </summary>
		/// <param name="textBoxDesigner"></param>
		/// <returns></returns>
		internal TextBoxEditor ShowInPlaceEditor(TextItemDesigner textBoxDesigner)
		{
			if (textBoxDesigner == null)
			{
				return null;
			}
			TextBoxEditor textBoxEditor;
			// Editing starts only when the first child is not already a TextBoxEditor; an open
			// editor yields null rather than a second instance.
			if (textBoxDesigner.Controls.Count == 0 ||
				!(textBoxDesigner.Controls[0] is TextBoxEditor))
			{
				bool preventEdit = false;
				if (EUDService != null)
				{
					// The service may set preventEdit to true, which stops the editor from being
					// shown.
					EUDService.OnEditModeEntering(textBoxDesigner.ReportItem, ref preventEdit);
				}
				if (preventEdit)
				{
					return null;
				}
				textBoxEditor = textBoxDesigner.Editor;
				// Loads the component's current text into the editor before it is attached.
				textBoxEditor.SynchEditorWithComponent();
				textBoxDesigner.Controls.Add(textBoxEditor);
			}
			else
				return null;
			return textBoxEditor;
		}

		/// <summary>
		/// True when the first child control has focus; it does not check that this child is an
		/// editor.
		/// </summary>
		public bool IsInPlaceEditorActive(ReportComponentDesigner componentDesigner)
		{
			if (componentDesigner == null || componentDesigner.Controls.Count == 0)
				return false;

			return componentDesigner.Controls[0].Focused;
		}
		#endregion

		#region Code Editor

		/// <summary>
		/// The code editor the host registers; null without one. The designer's own editor
		/// (Editors/CodeEditor.cs, on VelneNo's syntax engine, which is in no part) is left out of
		/// the build, so none is created here; callers check for null.
		/// </summary>
		internal ICodeEditor GetCodeEditor()
		{
			return _serviceProvider.GetService(typeof(ICodeEditor)) as ICodeEditor;
		}
		/// <summary>
		/// Looked up on each read, not cached.
		/// </summary>
		internal bool IsCodeEditorCanFocus
		{
			get
			{
				// The editor must be a control; any other ICodeEditor yields false.
				var codeEditor = _serviceProvider.GetService(typeof(ICodeEditor)) as Control;
				return codeEditor != null && codeEditor.Visible && codeEditor.CanFocus;
			}
		}
		#endregion

		#region Preview

		/// <summary>
		/// Returns a registered preview if one exists. Otherwise it creates one and registers it,
		/// not promoted, in the container so later calls reuse it. The new control is not
		/// initialized here, so Initialize is left to the caller. Without a container, each call
		/// creates a new instance.
		/// </summary>
		public ICorePreview GetPreview()
		{
			ICorePreview corePreview = _serviceProvider.GetService(typeof(ICorePreview)) as ICorePreview;
			if (corePreview != null)
				return corePreview;

			corePreview = new CorePreview();
			if (_serviceContainer != null)
				_serviceContainer.AddService(typeof(ICorePreview), corePreview, false);
			return corePreview;
		}
		#endregion

		#region IMenuCommandService Methods

		/// <summary>
		/// Caches on first read whether the menu service's runtime type is exactly the framework's
		/// MenuCommandService. A missing service compares null to the name and caches false.
		/// </summary>
		public bool CommandBarMenuService
		{
			get
			{
				if (_isCommandBarMenuService.HasValue)
					return _isCommandBarMenuService.Value;

				_isCommandBarMenuService = MenuService?.GetType().FullName ==
				                           "System.ComponentModel.Design.MenuCommandService";
				return _isCommandBarMenuService.Value;
			}
		}

		/// <summary>
		/// Stops at the first failure: no menu service, no menu for the component and context, or a
		/// veto from the designer-event service. COM errors raised while showing the menu are
		/// traced, not thrown.
		/// </summary>
		public void ShowContextMenu(IComponent component, Guid uiContext, Point point)
		{
			if (MenuService == null)
			{
				System.Diagnostics.Trace.TraceError("Menu command service is not unavailable, can't show context menu");
				return;
			}

			CommandID contextMenu = CommandProcessorService.GetMenuForContext(component, uiContext);
			if (contextMenu == null)
			{
				System.Diagnostics.Trace.TraceError("Failed to resolve current UI command context.");
				return;
			}

			bool preventPopup = false;
			if (EUDService != null)
			{
				EUDService.OnContextMenuOpen(component, GetMenuType(component, uiContext), ref preventPopup);
			}
			if (preventPopup)
			{
				return;
			}

			try
			{
				MenuService.ShowContextMenu(contextMenu, point.X, point.Y);
			}
			catch (COMException cex)
			{
				System.Diagnostics.Trace.TraceError(cex.Message);
			}
		}

		/// <summary>
		/// Order matters: a FixedPage in the fixed-page UI context maps to PageTab, and only
		/// otherwise to Page. Any component not matched becomes Control.
		/// </summary>
		private static ContextMenuTypes GetMenuType(IComponent component, Guid uiContext)
		{
			if (component is Report)
				return ContextMenuTypes.Report;
			if (component is Body || component is PageHeaderFooter)
				return ContextMenuTypes.Section;
			if (component is FixedPage && uiContext == CommandConstants.FixedPageUIContext)
				return ContextMenuTypes.PageTab;
			if (component is FixedPage)
				return ContextMenuTypes.Page;
			return ContextMenuTypes.Control;
		}

		#endregion

		#region IUIService Members

		/// <summary>
		/// Each member below forwards to the environment service. Without one, queries return null
		/// or false and void calls do nothing.
		/// </summary>
		public IDictionary Styles
		{
			get
			{
				if (_environmentUIService == null)
					return null;
				return _environmentUIService.Styles;
			}
		}

		public bool CanShowComponentEditor(object component)
		{
			if (_environmentUIService == null)
				return false;
			return _environmentUIService.CanShowComponentEditor(component);
		}

		public IWin32Window GetDialogOwnerWindow()
		{
			if (_environmentUIService == null)
				return null;
			return _environmentUIService.GetDialogOwnerWindow();
		}

		public void SetUIDirty()
		{
			if (_environmentUIService != null)
			{
				_environmentUIService.SetUIDirty();
			}
		}

		public bool ShowComponentEditor(object component, IWin32Window parent)
		{
			if (_environmentUIService == null)
				return false;
			return _environmentUIService.ShowComponentEditor(component, parent);
		}

		/// <summary>
		/// Returns None without an environment service; the form is not shown.
		/// </summary>
		public DialogResult ShowDialog(Form form)
		{
			if (_environmentUIService == null)
				return DialogResult.None;
			return _environmentUIService.ShowDialog(form);
		}

		public void ShowError(Exception ex)
		{
			if (_environmentUIService != null)
			{
				_environmentUIService.ShowError(ex);
			}
		}

		public void ShowError(string message)
		{
			if (_environmentUIService != null)
			{
				_environmentUIService.ShowError(message);
			}
		}

		public void ShowError(Exception ex, string message)
		{
			if (_environmentUIService != null)
			{
				_environmentUIService.ShowError(ex, message);
			}
		}

		public void ShowMessage(string message)
		{
			if (_environmentUIService != null)
			{
				_environmentUIService.ShowMessage(message);
			}
		}

		public void ShowMessage(string message, string caption)
		{
			if (_environmentUIService != null)
			{
				_environmentUIService.ShowMessage(message, caption);
			}
		}

		/// <summary>
		/// Without an environment service, returns Abort instead of showing anything.
		/// </summary>
		public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
		{
			if (_environmentUIService != null)
			{
				return _environmentUIService.ShowMessage(message, caption, buttons);
			}
			return DialogResult.Abort;
		}

		public bool ShowToolWindow(Guid toolWindow)
		{
			if (_environmentUIService == null)
				return false;
			return _environmentUIService.ShowToolWindow(toolWindow);
		}

		#endregion
	}
}
