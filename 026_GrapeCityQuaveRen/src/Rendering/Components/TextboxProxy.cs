/*
 * Wraps an ITextBox and forwards most report-item members to it, while overriding its value and
 * style. Value and ContentValue parse ValueExpression once, cache the result and evaluate it
 * through the injected evaluator service. They fall back to the wrapped text box when there is no
 * expression or evaluation throws. A lazily created OverlayStyle, layered on the wrapped style,
 * lets callers hide the background image or change the font size without changing the wrapped
 * item. Toggle and sorting members delegate only when the wrapped item implements those
 * interfaces, and otherwise return false, empty or default. DataScope and Program are copied from
 * the wrapped item when it is an ExpressionItem.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Linq;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using Trace = System.Diagnostics.Trace;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using DataElementStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementStyle;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// TextBox proxy object
	/// </summary>
	internal sealed class TextboxProxy : ExpressionItem, IReportItem, IDocumentMapItem, IRenderItemProxy, ITextBox, ITextItem, IToggleController, ISortingControllerInternal, ISortingController
	{
		private readonly ITextBox _textBox;
		private readonly IExpressionEvaluatorService _expressionEvaluator;
		/// <summary>
		/// Parsed form of ValueExpression, filled on the first read of Value or ContentValue and
		/// reused afterwards; it stays null while ValueExpression is null or empty.
		/// </summary>
		private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _valueExpression;
		/// <summary>
		/// Null until DisableBackgroundImage or SetFontSizePoints runs; once set, Style returns it
		/// instead of the wrapped item's style.
		/// </summary>
		private OverlayStyle _style;

		/// <summary>
		/// Creates an instance of TextBoxProxy with the specified ITextBox nested object
		/// </summary>
		public TextboxProxy(ITextBox textBox, IExpressionEvaluatorService expressionEvaluator)
		{
			if (textBox == null) throw new ArgumentNullException(nameof(textBox));
			if (expressionEvaluator == null) throw new ArgumentNullException(nameof(expressionEvaluator));
			_textBox = textBox;
			_expressionEvaluator = expressionEvaluator;
			// For any other item type, DataScope and Program keep their default null values.
			if (textBox is ExpressionItem expressionItem)
			{
				DataScope = expressionItem.DataScope;
				Program = expressionItem.Program;
			}
		}
        
		/// <summary>
		/// The TextBox
		/// </summary>
		public ITextBox Prototype => _textBox;

		/// <summary>
		/// Services resolve through the wrapped item, and FormatValue relies on this to find its
		/// formatting service.
		/// </summary>
		public object GetService(Type serviceType) => _textBox.GetService(serviceType);

		#region implementation of IRenderComponent
		/// <summary>
		/// Gets a collection of child components, recursively
		/// </summary>
		public IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();

		/// <summary>
		/// Parent is stored on the proxy itself and is not forwarded to the wrapped item.
		/// </summary>
		IRenderComponent IRenderComponent.Parent { get; set; }
		#endregion

		#region implementation of IReportItem
		public object GetRenderer(Type rendererType) => _textBox.GetRenderer(rendererType);
		public string Key => _textBox.Key;
		public string Name => _textBox.Name;
		public string DataElementName => _textBox.DataElementName;
		public DataElementOutput DataElementOutput => _textBox.DataElementOutput;
		public Length Top => _textBox.Top;
		public Length Left => _textBox.Left;
		public Length Width => _textBox.Width;
		public Length Height => _textBox.Height;
		public string Bookmark => _textBox.Bookmark;
		public string ToolTip => _textBox.ToolTip;
		public string Label => _textBox.Label;
		public int ZIndex => _textBox.ZIndex;
		/// <summary>
		/// Applies highest priority over style, inherited from report item definition 
		/// </summary>
		public IStyle Style => _style ?? _textBox.Style;
		public bool Hidden => _textBox.Hidden;
		public IAction Action => _textBox.Action;
		public string ToggleItem => _textBox.ToggleItem;
	#endregion
		#region implementation of IReportItem
		public void Initialize(IDataScope dataContext, IPropertyBag properties)
		{
			_textBox.Initialize(dataContext, properties);
		}
		public ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
		{
			return _textBox.OnClick(reportItem, xPosition, yPosition, imageMapId, button);
		}
		public bool IsDynamicallyHidden => _textBox.IsDynamicallyHidden;
		public string StyleName => _textBox.StyleName;
		public TargetDeviceKind TargetDevice => _textBox.TargetDevice;
		public bool KeepTogether => _textBox.KeepTogether;
		public DataElementStyle DataElementStyle => _textBox.DataElementStyle;
		#endregion
		#region implementation of ITextBox
		public object Value
		{
			get
			{
				// Parsing sits outside the try block, so parse errors reach the caller, while
				// evaluation errors are traced and the wrapped item's own Value is returned
				// instead.
				if (_valueExpression == null && !string.IsNullOrEmpty(ValueExpression))
					_valueExpression = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(ValueExpression);
				if (_valueExpression != null)
				{
					try
					{
						return _expressionEvaluator.Evaluate(_valueExpression);
					}
					catch (Exception ex)
					{
						Trace.TraceWarning("Unable to evaluate expression '{0}'. {1}", _valueExpression, ex);
					}
				}

				return _textBox.Value;
			}
		}

		public bool CanGrow => _textBox.CanGrow;
		public bool CanShrink => _textBox.CanShrink;

		public string ContentValue
		{
			get
			{
				if (_valueExpression == null && !string.IsNullOrEmpty(ValueExpression))
					_valueExpression = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(ValueExpression);
				if (_valueExpression != null)
				{
					try
					{
						// FormatValue runs inside the try block, so an exception from formatting
						// is also traced and falls back to the wrapped ContentValue.
						return FormatValue(_expressionEvaluator.Evaluate(_valueExpression));
					}
					catch (Exception ex)
					{
						Trace.TraceWarning("Unable to evaluate expression '{0}'. {1}", _valueExpression, ex);
					}
				}

				return _textBox.ContentValue;
			}
		}

		/// <summary>
		/// Strings pass through unchanged and null yields an empty string. Other values go to the
		/// formatting service together with the effective Style, which includes any overlay. When
		/// no service is found, ToString is used.
		/// </summary>
		private string FormatValue(object value)
		{
			if (value is string) return (string)value;
			if (value == null) return "";
			var formatter = GetService(typeof(Interfaces.IFormattingService)) as GrapeCity.QuaveRen.Rendering.Components.Interfaces.IFormattingService;
			if (formatter != null)
				return formatter.Format(value, Style);
			return value.ToString();
		}

		public Characteristics Characteristics => _textBox.Characteristics;
		public string ValueExpression => _textBox.ValueExpression;
		public IItemCollection<TabStop> TabStops => _textBox.TabStops;
		/// <summary>
		/// Both values are read from the effective Style, so an overlay can change them, rather
		/// than from the wrapped text box's own ShrinkToFit and Angle.
		/// </summary>
		bool ITextBox.ShrinkToFit => Style.ShrinkToFit;
		float ITextBox.Angle => Style.Angle;
        #endregion

        internal void DisableBackgroundImage()
        {
            // The overlay is built from the current Style on first use and then reused, so a
            // hidden background and a font-size change accumulate on the same overlay.
            if (_style == null) _style = new OverlayStyle(Style);
            _style.HideBackgroundImage();
        }

        internal void SetFontSizePoints(float emSize)
        {
            if (_style == null) _style = new OverlayStyle(Style);
            _style.SetFontSize(emSize);
        }

        #region implementation of IToggleController
        /// <summary>
        /// Each toggle member yields false or an empty key, or does nothing, when the wrapped item
        /// is not an IToggleController.
        /// </summary>
        bool IToggleController.IsToggle => (_textBox as IToggleController)?.IsToggle == true;
        bool IToggleController.IsExpanded => (_textBox as IToggleController)?.IsExpanded == true;

        void IToggleController.Toggle() => (_textBox as IToggleController)?.Toggle();
		#endregion

		#region implementation of ISortingController
		/// <summary>
		/// Reports the wrapped item's initial toggle state.
		/// </summary>
		bool IToggleController.InitialState => (_textBox as IToggleController)?.InitialState == true;

        string IToggleController.ActionKey => (_textBox as IToggleController)?.ActionKey ?? string.Empty;


        string ISortingController.ActionKey => (_textBox as ISortingController)?.ActionKey ?? string.Empty;

        bool ISortingController.CanSort => (_textBox as ISortingController)?.CanSort == true;

		/// <summary>
		/// default(SortState) is the fallback when the wrapped item is not an ISortingController.
		/// </summary>
		SortState ISortingController.SortTargetState => (_textBox as ISortingController)?.SortTargetState ?? default(SortState);

		void ISortingControllerInternal.DoSort() => (_textBox as ISortingControllerInternal)?.DoSort();
        #endregion

        public IDataScopeInternal DataScope { get; private set; }
        public IReportItemProgram<PageReportModel.ReportItem> Program { get; private set; }
        public PageReportModel.ReportItem ReportItemDefinition => Program.Definition;
        /// <summary>
        /// A new key is built on every read, and a null DataScope gives -1 as its scope id.
        /// </summary>
        public ReportItemKey ReportItemKey { get => new ReportItemKey(DataScope != null ? DataScope.Id : -1, ReportItemDefinition.Name, Program.RenderingContext.ReportInternalName); }
        public bool RequiresRenderingServices => Program.RequiresRenderingServices;
    }
}
