/*
 * Builds a designer panel section that edits a style's border style, width and color through value
 * editors bound to a StyleDesigner. Style and width sit side by side, with color below. Each
 * editor's ValueChanged goes to one callback. Once setup has finished and change handling is
 * enabled, that callback tells the owner's component change service that the owner changed.
 * RebindStyle swaps the designer and the optional color editor, then rebuilds the controls.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class StyleBorderEditor : DesignerActionContainer
	{
		#region Private Variables
		private TypedValueEditor _borderStyle;

		private TypedValueEditor _borderWidth;

		private TypedValueEditor _borderColor;

		/// <summary>
		/// When false, edits in the panel never raise a component-changed notification for the
		/// owner.
		/// </summary>
		private readonly bool _handleComponentChanged;

		private readonly ReportItem _owner;

		private readonly string _caption;

		private StyleDesigner _styleDesigner;

		private bool _isInitialized;

		/// <summary>
		/// When set, this editor is used in place of a newly created border color editor.
		/// </summary>
		private TypedValueEditor _alternateValueEditor;

		private readonly bool _hideWidth;

		#endregion

		#region ctor.
		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner)
			: this(serviceProvider, styleDesigner, owner, true)
		{
		}

		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged)
			: this(serviceProvider, styleDesigner, owner, handleComponentChanged, Design.Resources.CommonSmartPanel.Border)
		{
		}

		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged, string caption)
			: this(serviceProvider, styleDesigner, owner, handleComponentChanged, caption, default(TypedValueEditor))
		{
		}

		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged, string caption, TypedValueEditor alternateColorEditor)
			 : this(serviceProvider, styleDesigner, owner, handleComponentChanged, caption, alternateColorEditor, false)
		{
		}

		public StyleBorderEditor(IServiceProvider serviceProvider, StyleDesigner styleDesigner, ReportItem owner, bool handleComponentChanged, string caption, TypedValueEditor alternateColorEditor, bool hideWidth) : base(serviceProvider, false)
		{
			_styleDesigner = styleDesigner ?? throw new ArgumentNullException(nameof(styleDesigner));
			_owner = owner ?? throw new ArgumentNullException(nameof(owner));
			_handleComponentChanged = handleComponentChanged;
			_caption = caption;
			_alternateValueEditor = alternateColorEditor;
			_hideWidth = hideWidth;

			this.InitializeComponent();
		}
		#endregion

		/// <summary>
		/// The flag stays false while editors are created and added, so any ValueChanged fired
		/// during setup raises no notification.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			_borderStyle = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.CommonSmartPanel.BorderStyleLabel, _styleDesigner, "BorderStyle");
			_borderWidth = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.CommonSmartPanel.BorderWidthLabel, _styleDesigner, "BorderWidth");

			_borderColor = _alternateValueEditor ?? new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Design.Resources.CommonSmartPanel.BorderColorLabel, _styleDesigner, "BorderColor") { Margin = Padding.Empty };
			_borderStyle.ValueChanged += OnExpressionEditorChangedCallback;
			_borderWidth.ValueChanged += OnExpressionEditorChangedCallback;
			_borderColor.ValueChanged += OnExpressionEditorChangedCallback;

			if (_hideWidth)
			{
				_borderWidth.Visible = false;
			}

			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();
				Controls.Add(Category(_caption, Row(true, _borderStyle, _borderWidth), _borderColor));
			}

			_isInitialized = true;
		}

		private void OnExpressionEditorChangedCallback(object sender, EventArgs e)
		{
			if (!_isInitialized || !_handleComponentChanged)
			{
				return;
			}

			RaiseComponentChanged();
		}

		private void RaiseComponentChanged()
		{
			var component = _owner;
			if (null != component)
			{
				if (null != _owner.Site)
				{
					var service = _owner.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
					if (null != service)
					{
						// Null member and values report a general change of the owner rather than
						// a change to a particular property.
						service.OnComponentChanged(_owner, null, null, null);
					}
				}
			}
		}

		public void RebindStyle(StyleDesigner styleDesigner)
		{
			// Passing null means the rebuild creates its own default border color editor.
			RebindStyle(styleDesigner, null);
		}

		public void RebindStyle(StyleDesigner styleDesigner, TypedValueEditor alternateColorEditor)
		{
			_styleDesigner = styleDesigner;
			_alternateValueEditor = alternateColorEditor;
			// Clears the panel and recreates the style and width editors against the new designer.
			InitializeComponent();
		}
	}
}
