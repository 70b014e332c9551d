/*
 * Builds a scrollable designer page for editing a default value. SetComponent clears the page and
 * stacks a heading above a DefaultValuesEditor, whose three radio buttons choose between none,
 * from-query and non-queried values. Choosing a different kind resets the value and shows only the
 * matching sub-editor. The from-query editor is bound once, when it is built, to the value's
 * DataSetReference. The non-queried editor is rebuilt every time the editor picks its sub-editor.
 * Resizing the inner editor re-measures the outer stack's height.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DefaultValuesPage : DesignerActionPage
	{
		#region Private fields

		private ChildPanelHeadingLabel _headingLabel;
		private DefaultValuesEditor _defaultValuesEditor;
		private Control _layout;

		#endregion

		#region Public constructor  

		public DefaultValuesPage(ReportDesigner reportDesigner) : base(reportDesigner.Component.Site, "")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			AutoScroll = true;
		}

		/// <summary>
		/// Keeps the outer stack's height equal to its preferred height as the auto-sized editor
		/// grows or shrinks; only the height is changed. Before SetComponent has built a stack,
		/// _layout is null and nothing happens.
		/// </summary>
		private void DefaultValuesEditorOnResize(object sender, EventArgs e)
		{
			if (_layout == null)
				return;
			var size = _layout.GetPreferredSize(_layout.Size);
			_layout.SetBounds(0, 0, 0, size.Height, BoundsSpecified.Height);
		}

		public void SetComponent(DesignDefaultValue defaultValue)
		{
			// Clearing first means a null value leaves the page empty; otherwise each call builds
			// a new heading and editor.
			Controls.Clear();
			if (defaultValue == null)
				return;

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_defaultValuesEditor = new DefaultValuesEditor(ServiceProvider, defaultValue) {AutoSize = true};
			_defaultValuesEditor.Resize += DefaultValuesEditorOnResize;

			using (new SuspendLayoutTransaction(this, true))
			{
				_headingLabel.Dock = DockStyle.Top;
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = CommonSmartPanel.DefaultValues;
				_layout = Stack(_headingLabel, _defaultValuesEditor);
				Controls.Add(_layout);
				AutoScroll = true;
			}
		}

		#endregion

		#region Nested type: DefaultValuesEditor

		private sealed class DefaultValuesEditor : DesignerActionContainer
		{
			#region Private fields

			private readonly DesignDefaultValue _component;
			private RadioButtonEx _radiobuttonNonQueried;
			private RadioButtonEx _radiobuttonFromQuery;
			private RadioButtonEx _radiobuttonNone;
			private DefaultValuesFromQueryEditor _fromQueryEditor;
			private NonQueriedValuesEditor _nonQueriedEditor;
			private bool _isInitialized;
			private DesignDefaultValue _designDefaultValue;
			private Control _layout;

			#endregion

			#region Public constructors

			public DefaultValuesEditor(IServiceProvider serviceProvider, DesignDefaultValue component)
				: base(serviceProvider, false)
			{
				// A null value throws here, while the outer page returns early on null before ever
				// reaching this constructor.
				_component = component ?? throw new ArgumentNullException(nameof(component));
				InitializeComponent();
				// Runs after InitializeComponent because it checks radio buttons and lays out the
				// _layout that method creates.
				SetComponent(component);
			}

			#endregion

			#region Initializing ui

			private void InitializeComponent()
			{
				_radiobuttonNonQueried = Radio(CommonSmartPanel.NonQueried, true);
				_radiobuttonNonQueried.Name = "_radiobuttonNonQueried";
				_radiobuttonFromQuery = Radio(CommonSmartPanel.FromQuery, true);
				_radiobuttonFromQuery.Name = "_radiobuttonFromQuery";
				_radiobuttonNone = Radio(CommonSmartPanel.None, true);
				_radiobuttonNone.Name = "_radiobuttonNone";
				_fromQueryEditor = new DefaultValuesFromQueryEditor(ServiceProvider, _component);
				_nonQueriedEditor = new NonQueriedValuesEditor(ServiceProvider);

				using (SuspendLayoutTransaction.Create(this))
				{
					_radiobuttonNonQueried.Height = 32;
					_radiobuttonNonQueried.CheckedChanged += OnUIControlChangedCallback;
					_radiobuttonNonQueried.TabIndex = 1;
					_radiobuttonNonQueried.Indentions = 0;
					_radiobuttonFromQuery.Height = 32;
					_radiobuttonFromQuery.CheckedChanged += OnUIControlChangedCallback;
					_radiobuttonFromQuery.TabIndex = 2;
					_radiobuttonNone.Height = 32;
					_radiobuttonNone.Checked = true;
					_radiobuttonNone.CheckedChanged += OnUIControlChangedCallback;
					_radiobuttonNone.TabIndex = 3;
					_fromQueryEditor.Visible = false;
					_fromQueryEditor.TabIndex = 4;
					_nonQueriedEditor.Visible = false;
					_nonQueriedEditor.TabIndex = 5;
					_layout = Stack(Row(_radiobuttonNonQueried, _radiobuttonFromQuery, _radiobuttonNone),
						_fromQueryEditor,
						_nonQueriedEditor);
					Controls.Add(_layout);
				}
			}

			#endregion

			#region Events handling

			/// <summary>
			/// Changing a radio selection raises CheckedChanged on both the button being unchecked
			/// and the one being checked; only the newly checked button gets past these guards.
			/// While SetComponent is running, _isInitialized is false, so the value is left
			/// untouched.
			/// </summary>
			private void OnUIControlChangedCallback(object sender, EventArgs e)
			{
				if (!_isInitialized)
					return;
				var radioButton = (RadioButton)sender;
				if (_designDefaultValue == null)
					return;
				if (!radioButton.Checked)
					return;
				// The sender maps to a kind: None to None, FromQuery to FromQuery, and any other
				// button to Predefined. For example, checking the non-queried button while the
				// value is FromQuery calls Reset; re-checking the button that already matches the
				// kind does not.
				if (_designDefaultValue.Type != (sender == _radiobuttonNone ? DefaultValueType.None : (sender == _radiobuttonFromQuery ? DefaultValueType.FromQuery : DefaultValueType.Predefined)))
					_designDefaultValue.Reset();
				ChooseEditor();
			}

			#endregion

			#region Other private methods

			/// <summary>
			/// The non-queried editor is rebuilt even when it is hidden. The stack is then sized to
			/// its preferred width and height so the panel follows which sub-editor is visible.
			/// </summary>
			private void ChooseEditor()
			{
				_nonQueriedEditor.Visible = _radiobuttonNonQueried.Checked;
				_nonQueriedEditor.SetComponent(_designDefaultValue);
				_fromQueryEditor.Visible = _radiobuttonFromQuery.Checked;
				var size = _layout.GetPreferredSize(_layout.Size);
				_layout.SetBounds(0, 0, size.Width, size.Height, BoundsSpecified.Width | BoundsSpecified.Height);
			}

			public void SetComponent(DesignDefaultValue defaultValue)
			{
				// Lowered so the Checked changes made by SetRadiobuttonPosition cannot reset the
				// value being loaded.
				_isInitialized = false;
				_designDefaultValue = defaultValue;
				SetRadiobuttonPosition();
				ChooseEditor();
				_isInitialized = true;
			}

			private void SetRadiobuttonPosition()
			{
				// A null value, or any type not listed, falls through to default and selects None.
				switch (_designDefaultValue?.Type)
				{
					case DefaultValueType.Predefined:
						_radiobuttonNonQueried.Checked = true;
						break;
					case DefaultValueType.FromQuery:
						_radiobuttonFromQuery.Checked = true;
						break;
					case DefaultValueType.None:
					default:
						_radiobuttonNone.Checked = true;
						break;
				}
			}

			#endregion
		}

		#endregion

		private sealed class DefaultValuesFromQueryEditor : DesignerActionContainer
		{
			#region Private field

			private TypedValueEditor _dataSetEditor;
			private TypedValueEditor _fieldEditor;
			private readonly DesignDefaultValue _designer;

			#endregion
			#region Public constructor : DataSetEditor

			/// <summary>
			/// The value must not be null, because InitializeComponent reads its DataSetReference
			/// straight away.
			/// </summary>
			public DefaultValuesFromQueryEditor(IServiceProvider serviceProvider, DesignDefaultValue designer) : base(serviceProvider)
			{
				_designer = designer;
				InitializeComponent();
			}

			private void InitializeComponent()
			{
				_dataSetEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DataSetSmartPanel.Dataset, _designer.DataSetReference, "DataSetName");
				_fieldEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ValueField, _designer.DataSetReference, "ValueField");

				using (new SuspendLayoutTransaction(this, true))
				{
					Controls.Add(_dataSetEditor);
					Controls.Add(_fieldEditor);
				}
			}
			#endregion
		}

		#region Nested type: NonQueriedValuesEditor

		internal sealed class NonQueriedValuesEditor : DesignerActionContainer
		{
			#region Public constructor

			public NonQueriedValuesEditor(IServiceProvider serviceProvider) : base(serviceProvider)
			{
			}

			#endregion

			/// <summary>
			/// If the value or its Values is null, the panel is left empty. Layout is suspended so
			/// the clear and the add are laid out only once.
			/// </summary>
			public void SetComponent(DesignDefaultValue designDefaultValue)
			{
				SuspendLayout();
				Controls.Clear();
				var exprCollection = designDefaultValue?.Values;
				if (exprCollection != null)
				{
					var expressionCollectionEditor = new ExpressionsCollectionEditor(ServiceProvider, exprCollection);
					Controls.Add(expressionCollectionEditor);
				}
				ResumeLayout();
			}

		}
		#endregion
	}
}
