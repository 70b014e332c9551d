using System;
using System.Windows.Forms;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// The ActionEditor allows the user to set a jump-to-report or jump-to-bookmark action (Action/Navigation property) for a control on a report.
	/// The jump-to-report action lets the user define a specific report to run when the control is clicked at runtime, override the 
	/// DataSource and DataSet of the custom report to run (if necessary), and provide parameter values explicitly as expressions.
	/// The jump-to-bookmark action lets the user type in an expression that evaluates to a bookmark name that can be navigated to at run time.
	/// </summary>
	internal class ActionEditor : DesignerActionContainer
	{
		#region private memebers

		private ControlGroupHeadingLabel _heading;

		private RadioButtonEx _rbNone;
		private RadioButtonEx _rbDrillthrough;
		private TypedValueEditor _reportName;
		private AssociatedControlGroup _drillthroughControlGroup;
		private ParameterEditor _parameterEditor;

		private RadioButtonEx _rbBookmark;
		private TypedValueEditor _bookmark;
		private AssociatedControlGroup _bookmarkControlGroup;

		private RadioButtonEx _rbHyperlink;
		private TypedValueEditor _hyperlinkUrl;
		private AssociatedControlGroup _hyperlinkControlGroup;

		private DesignAction _action;

		private bool _isInitialized;
		private bool _showHeading;

		#endregion

		#region ctor

		/// <summary>
		/// Creates a new jump-to-report or jump-to-bookmark action editor. It will always show the heading ("Action" text) above itself.
		/// </summary>
		/// <param name="serviceProvider">A service provider that will be made available to the control</param>
		/// <param name="action">An action to be edited and synced with the containing collection of designer actions</param>
		public ActionEditor(IServiceProvider serviceProvider, DesignAction action)
			: this(serviceProvider, action, true)
		{
		}

		/// <summary>
		/// Creates a new jump-to-report or jump-to-bookmark action editor
		/// </summary>
		/// <param name="serviceProvider">A service provider that will be made available to the control</param>
		/// <param name="action">An action to be edited and synced with the containing collection of designer actions</param>
		/// <param name="showHeading">If <c>true</c>, shows the heading ("Action" text) above itself; if <c>false</c>, don't show the heading</param>
		public ActionEditor(IServiceProvider serviceProvider, DesignAction action, bool showHeading)
			: base(serviceProvider)
		{
			if(serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}

			if(action == null)
			{
				throw new ArgumentNullException("action");
			}

			_action = action;
			// Read by InitializeComponent, so it must be set before that call.
			_showHeading = showHeading;

			InitializeComponent();

			UpdateUI();
		}

		#endregion

		#region members

		/// <summary>
		/// Rebuilds every child control; _isInitialized stays false meanwhile so the CheckedChanged
		/// events raised here do not write back to the action.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			int indention = _showHeading ? 1 : 0;

			using(new SuspendLayoutTransaction(this, true))
			{
				Control[] oldControls = new Control[Controls.Count];
				Controls.CopyTo(oldControls, 0);
				Controls.Clear();
				foreach(Control oldControl in oldControls)
				{
					oldControl.Dispose();
				}

				_heading = new ControlGroupHeadingLabel(ServiceProvider);
				_heading.Dock = DockStyle.Top;
				_heading.Text = ChartDataSmartPanel.ActionTitle;

				//"None" radio button
				_rbNone = new RadioButtonEx(ServiceProvider);
				_rbNone.Text = CommonSmartPanel.None;
				_rbNone.CheckedChanged += OnRadioButtonSelectionChanged;
				_rbNone.Checked = true;
				_rbNone.Indentions = indention;

				// "Drillthrough" radio button and label for report name
				_rbDrillthrough = new RadioButtonEx(ServiceProvider);
				_rbDrillthrough.CheckedChanged += OnRadioButtonSelectionChanged;
				_rbDrillthrough.Text = CommonSmartPanel.JumpToReport;
				_reportName = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, "", _action, "ReportName");
				_reportName.Enabled = false;
				_drillthroughControlGroup = new AssociatedControlGroup(_rbDrillthrough, _reportName, ServiceProvider);
				_drillthroughControlGroup.Indentions = indention;

				//parameter editor
				_parameterEditor = new ParameterEditor(ServiceProvider);
				_parameterEditor.Enabled = false;
				_parameterEditor.Indentions = 1 + indention;

				// "Bookmark" radio button and associated bookmark name textbox
				_rbBookmark = new RadioButtonEx(ServiceProvider);
				_rbBookmark.CheckedChanged += OnRadioButtonSelectionChanged;
				_rbBookmark.Text = CommonSmartPanel.JumpToBookmark;

				_bookmark = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, "", _action, "BookmarkLink");
				_bookmark.Enabled = false;
				_bookmarkControlGroup = new AssociatedControlGroup(_rbBookmark, _bookmark, ServiceProvider);
				_bookmarkControlGroup.Indentions = indention;

				// "Hyperlink" radio button and associated URL textbox
				_rbHyperlink = new RadioButtonEx(ServiceProvider);
				_rbHyperlink.CheckedChanged += OnRadioButtonSelectionChanged;
				_rbHyperlink.Text = CommonSmartPanel.JumpToUrl;

				_hyperlinkUrl = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, "", _action, "Hyperlink");
				_hyperlinkUrl.Enabled = false;
				_hyperlinkControlGroup = new AssociatedControlGroup(_rbHyperlink, _hyperlinkUrl, ServiceProvider);
				_hyperlinkControlGroup.Indentions = indention;

				if (_showHeading) Controls.Add(_heading);
				Controls.Add(_rbNone);
				Controls.Add(_drillthroughControlGroup);
				_parameterEditor.Height = 150;
				Controls.Add(_parameterEditor);
				Controls.Add(_bookmarkControlGroup);
				Controls.Add(_hyperlinkControlGroup);
			}

			_isInitialized = true;
		}

		/// <summary>
		/// Sets a new DesignAction to edit in this editor. 
		/// </summary>
		public void SetAction(DesignAction action)
		{
			// Passing the action already being edited keeps the current controls and their state.
			if(action == _action)
				return;

			_action = action;
			// The controls are rebuilt because each TypedValueEditor is bound to the action
			// instance it was created with.
			InitializeComponent();
			UpdateUI();
		}

		#endregion

		#region events

		/// <summary>
		/// Handler for the CheckChanged event on any of the radio buttons
		/// </summary>
		private void OnRadioButtonSelectionChanged(object sender, EventArgs e)
		{
			// Also guards against re-entry: UpdateAction unchecks the other radio buttons, which
			// raises this handler again.
			if(!_isInitialized)
			{
				return;
			}

			// The flag is reset in finally, so an exception in UpdateAction does not leave the
			// editor ignoring every later selection.
			try
			{
				_isInitialized = false;
				UpdateAction(sender);
			}
			finally
			{
				_isInitialized = true;
			}
		}

		#endregion

		#region helpers

		/// <summary>
		/// Updates the state of the UI elements to reflect the control's (and correspondent action's) jump-to-report action properties
		/// </summary>
		private void UpdateUI()
		{
			// _isInitialized is already true here, so each Checked = true below runs UpdateAction
			// and clears the other targets on the action. If several targets are set, the last one
			// checked (bookmark, then hyperlink) is what remains.
			if(!Utils.IsEmptyExpression(_action.ReportName))
			{
				_rbDrillthrough.Checked = true;
					
				_reportName.Value = _action.ReportName;
				_parameterEditor.Initialize(_action.Parameters);
			}

			// Reapplies the report name after the branches above may have changed the action.
			_reportName.Value = _action.ReportName;

			if(!Utils.IsEmptyExpression(_action.BookmarkLink))
			{
				_rbBookmark.Checked = true;
			}
			else
			{
				_bookmark.Value = ExpressionInfo.Parse("", ExpressionResultType.String);
			}

			// Reapplies the bookmark value from the action after the branches above may have
			// changed it.
			_bookmark.Value = _action.BookmarkLink;

			if(!Utils.IsEmptyExpression(_action.Hyperlink))
			{
				_rbHyperlink.Checked = true;
			}

			_hyperlinkUrl.Value = _action.Hyperlink;
		}
		
		/// <summary>
		/// Updates the control's (and corresponding action's) properties when the user selects a different navigation action type (jump-to-report, etc.)
		/// </summary>
		/// <param name="sender"></param>
		private void UpdateAction(object sender)
		{
			ExpressionInfo emptyExpression = ExpressionInfo.Parse("", ExpressionResultType.String);

			// Each branch runs only for the button being checked; the event from the button being
			// unchecked does nothing.
			if(sender == _rbNone && _rbNone.Checked)
			{
				// Choosing one target clears the others on the action, so at most one of report,
				// bookmark or link is set.
				_action.BookmarkLink = ExpressionInfo.FromString("");
				_action.Hyperlink = ExpressionInfo.FromString("");
				_action.ReportName = ExpressionInfo.FromString("");
				_action.Parameters.Clear();

				_bookmark.Value = emptyExpression;
				_bookmark.Enabled = false;

				_hyperlinkUrl.Value = emptyExpression;
				_hyperlinkUrl.Enabled = false;

				_reportName.Value = ExpressionInfo.EmptyString;
				_reportName.Enabled = false;

				_parameterEditor.Initialize(_action.Parameters);
				_parameterEditor.Enabled = false;

				_rbBookmark.Checked = false;
				_rbDrillthrough.Checked = false;
				_rbHyperlink.Checked = false;
			}
			else if(sender == _rbHyperlink && _rbHyperlink.Checked)
			{
				_action.BookmarkLink = ExpressionInfo.FromString("");
				_action.Hyperlink = _hyperlinkUrl.ValueAsExpression;
				_action.ReportName = ExpressionInfo.FromString("");
				_action.Parameters.Clear();

				_hyperlinkUrl.Enabled = true;

				_bookmark.Value = emptyExpression;
				_bookmark.Enabled = false;

				_reportName.Value = ExpressionInfo.EmptyString;
				_reportName.Enabled = false;

				_parameterEditor.Initialize(_action.Parameters);
				_parameterEditor.Enabled = false;

				_rbBookmark.Checked = false;
				_rbDrillthrough.Checked = false;
				_rbNone.Checked = false;
			}
			else if(sender == _rbDrillthrough && _rbDrillthrough.Checked)
			{
				_action.BookmarkLink = ExpressionInfo.FromString("");
				_action.Hyperlink = ExpressionInfo.FromString("");
				_action.ReportName = _reportName.ValueAsExpression;
				// Parameters are kept only while a report name is present; with an empty name they
				// are cleared.
				if(Utils.IsEmptyExpression(_action.ReportName))
				{
					_action.Parameters.Clear();
				}

				_reportName.Enabled = true;
				_parameterEditor.Enabled = true;
				_parameterEditor.Initialize(_action.Parameters);

				_bookmark.Value = emptyExpression;
				_bookmark.Enabled = false;

				_hyperlinkUrl.Value = emptyExpression;
				_hyperlinkUrl.Enabled = false;

				_rbBookmark.Checked = false;
				_rbNone.Checked = false;
				_rbHyperlink.Checked = false;
			}
			else if(sender == _rbBookmark && _rbBookmark.Checked)
			{
				_action.BookmarkLink = _bookmark.ValueAsExpression;
				_action.Hyperlink = ExpressionInfo.FromString("");
				_action.ReportName = ExpressionInfo.FromString("");
				_action.Parameters.Clear();

				_bookmark.Enabled = true;

				_hyperlinkUrl.Value = emptyExpression;
				_hyperlinkUrl.Enabled = false;

				_reportName.Value = emptyExpression;
				_reportName.Enabled = false;

				_parameterEditor.Initialize(_action.Parameters);
				_parameterEditor.Enabled = false;

				_rbNone.Checked = false;
				_rbDrillthrough.Checked = false;
				_rbHyperlink.Checked = false;
			}
		}

		#endregion
	}
}
