/*
 * Provides the shared design-time behavior for text report items. It builds and caches rendering
 * objects from the computed style: the font, the foreground brush, padding in twips and the wrap
 * mode. It paints the item through a body glyph whose behavior turns double-clicks and typed keys
 * into an in-place text editor. Component and style changes go through OnComponentChanged into
 * SynchEditorWithComponent, which either pushes the change into an open editor or invalidates the
 * glyph for repainting. A nested action list sends clipboard, delete, select-all and smart-panel
 * commands to that editor. Initialize must run before painting or editing, because it obtains the
 * UI service that the glyph constructor requires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Action = System.Action;
using ComponentAlignment = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.ComponentAlignment;
using ComponentVerticalAlignment = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.ComponentVerticalAlignment;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
using FontInfo = GrapeCity.QuaveRen.Drawing.FontInfo;
using TextJustify = GrapeCity.QuaveRen.Drawing.TextJustify;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Abstract base for text item designers. Subclasses override the alignment, justification and
	/// spacing properties, and can replace the body glyph through InitializeControlGlyph.
	/// </summary>
	public abstract class TextItemDesigner : ReportItemDesigner, IFieldSelectorDesigner, IFontStyleDesigner, IWizardProvider
	{
		/// <summary>
		/// Filled on first read through IFieldSelectorDesigner.DataObjectService. A null lookup is
		/// retried on the next read.
		/// </summary>
		private IDataObjectService _dataObjectService;
		private IDataSourceSchemaCacheService _dataSourceSchemaCacheService;
		private TextBoxEditor _editor;
		/// <summary>
		/// Controls whether the glyph draws the field selector icon. Only a real change invalidates
		/// the item's area.
		/// </summary>
		private bool _showFieldSelector;
		/// <summary>
		/// Stays null until CommandsStatus is first read. DeactivateEditor reads this field
		/// directly, so it refreshes command state only after that first read.
		/// </summary>
		private ICommandsStatusService _commandsStatus;

		/// <summary>
		/// A null service result is stored as null, so the lookup repeats on every access until the
		/// service is found.
		/// </summary>
		internal ICommandsStatusService CommandsStatus =>
			_commandsStatus ?? (_commandsStatus = (ICommandsStatusService)GetService(typeof(ICommandsStatusService)));

		/// <summary>
		/// Created on first access. Dispose releases it only if it was created.
		/// </summary>
		internal TextBoxEditor Editor => _editor ?? (_editor = new TextBoxEditor(this));

		/// <summary>
		/// Created in Initialize and exposed as ControlGlyph. Painting, hit testing and editor
		/// activation all go through it.
		/// </summary>
		private TextItemBodyGlyph _controlGlyph;

		/// <summary>
		/// Set in UpdateRenderingObjects. If font creation throws InvalidCastException, the
		/// previous value stays in place.
		/// </summary>
		internal FontInfo FontInfo { get; set; }

		/// <summary>
		/// True while DeactivateEditor runs, so nested calls return at once without touching the
		/// editor.
		/// </summary>
		private bool _deactivating;

		private CoreUIService _uiService;

		/// <summary>
		/// Padding snapshot in twips, rebuilt on each UpdateRenderingObjects call. It is read
		/// through Padding, which first ensures the cache exists.
		/// </summary>
		private ComponentPadding _cachedPadding;

		private WrapMode _cachedWrapMode;

		/// <summary>
		/// Once set, component change notifications are ignored and field selector toggles no
		/// longer invalidate the adorner window.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Returns the action-page wizard only while SmartPanelTarget is ActionPage, which
		/// OnEditAction sets just for the duration of ShowUI. Every other time, the home-page
		/// wizard is built.
		/// </summary>
		public IWizardNavigator CreateWizard()
		{
			if (SmartPanelTarget != SmartPanelPage.ActionPage)
				return TextBoxWizard.CreateHomePageWizard(this);
			return TextBoxWizard.CreateActionPageWizard(this);
		}

		private enum SmartPanelPage
		{
			HomePage,
			ActionPage
		}

		/// <summary>
		/// Starts as HomePage, the enum's default value.
		/// </summary>
		private SmartPanelPage SmartPanelTarget { get; set; }

		/// <summary>
		/// Delegates to the body glyph, so it needs Initialize to have run first.
		/// </summary>
		internal void RenderText(Graphics graphics)
		{
			_controlGlyph.RenderText(graphics);
		}

		#region Methods

		/// <summary>
		/// Shadow proxies are registered here, before Initialize, so they exist when the action
		/// list later enumerates ShadowProperties.
		/// </summary>
		protected TextItemDesigner()
		{
			AddShadowProxies();
		}

		/// <summary>
		/// The order matters. The UI service must be assigned before the glyph is created, because
		/// the glyph constructor throws without it. The action list throws if the component is not
		/// a TextItem.
		/// </summary>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			_uiService = GetService(typeof(CoreUIService)) as CoreUIService;
			_controlGlyph = InitializeControlGlyph();
			ActionLists.Add(new TextBoxActionList(this, component.GetType()));
		}

		/// <summary>
		/// Override point for subclasses that need a specialized body glyph. It is called once from
		/// Initialize.
		/// </summary>
		internal virtual TextItemBodyGlyph InitializeControlGlyph()
		{
			return new TextItemBodyGlyph(BehaviorService, this);
		}

		#endregion

		#region IFieldSelectorDesigner

		bool IFieldSelectorDesigner.ShowFieldSelector
		{
			get
			{
				return _showFieldSelector;
			}
			set
			{
				if (_showFieldSelector != value)
				{
					_showFieldSelector = value;
					if (!_isDisposed)
						BehaviorService.Invalidate(BehaviorService.ControlRectInAdornerWindow(this));
				}
			}
		}

		/// <summary>
		/// Enabled only when no in-place editor has focus, the item is not protected, and either
		/// report data exists or the item sits outside the body section. For example, an item in a
		/// page header with no datasets still allows the selector, while a body item with no
		/// datasets does not.
		/// </summary>
		bool IFieldSelectorDesigner.FieldSelectorEnabled
		{
			get
			{
				var editBox = _uiService.GetInPlaceEditor(this);
				return ((editBox == null || !editBox.Focused) && (HasReportData || !ParentSectionIsBody)) &&
					   !Utils.IsItemProtected(this);
			}
		}

		IDataSourceSchemaCacheService IFieldSelectorDesigner.DataSourceSchemaCacheService
		{
			get
			{
				if (_dataSourceSchemaCacheService == null)
				{
					_dataSourceSchemaCacheService =
						GetService(typeof(IDataSourceSchemaCacheService)) as IDataSourceSchemaCacheService;
				}
				return _dataSourceSchemaCacheService;
			}
		}

		IDataObjectService IFieldSelectorDesigner.DataObjectService
		{
			get
			{
				if (_dataObjectService == null)
				{
					_dataObjectService = GetService(typeof(IDataObjectService)) as IDataObjectService;
				}
				return _dataObjectService;
			}
		}

		PageReport IFieldSelectorDesigner.GetReportDefinition()
		{
			return GetReportDefinition();
		}

		/// <summary>
		/// Numeric and date fields pass first. Otherwise only Object, Boolean and String type codes
		/// are accepted. For example, a Guid field maps to TypeCode.Object and passes, while a char
		/// field falls to the default branch and is rejected.
		/// </summary>
		bool IFieldSelectorDesigner.IsFieldTypeAllowed(ISchemaField field)
		{
			if (Utils.IsNumericOrDateField(field))
				return true;
			switch (Type.GetTypeCode(field.DataType))
			{
				case TypeCode.Object:
				case TypeCode.Boolean:
				case TypeCode.String:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// The field argument is ignored. Only the chosen expression is stored, under the shadow
		/// property named Value.
		/// </summary>
		void IFieldSelectorDesigner.OnFieldSelectorSetValue(ISchemaField field, ExpressionInfo value)
		{
			SetShadowProperty("Value", value);
		}

		#endregion

		#region RenderingObjects

		/// <summary>
		/// Recreated in every UpdateRenderingObjects call. It is disposed and nulled in
		/// DeleteRenderingObjects and in Dispose.
		/// </summary>
		internal Brush ForeBrush { get; private set; }

		internal override bool IsTransparent => IsTransparentItem();

		internal override bool IsTransparentParent => IsParentsTransparent();

		internal ComponentPadding Padding
		{
			get
			{
				EnsureRenderingObjects();
				return _cachedPadding;
			}
		}

		/// <summary>
		/// Virtual defaults for subclasses to override. A null LineSpacing or CharacterSpacing is
		/// rendered as 0 twips.
		/// </summary>
		internal virtual ComponentAlignment Alignment => ComponentAlignment.General;

		internal virtual TextJustify TextJustify => TextJustify.Auto;

		internal virtual ComponentVerticalAlignment VerticalAlignment => ComponentVerticalAlignment.Top;

		internal virtual Length? LineSpacing => null;

		internal virtual Length? CharacterSpacing => null;

		private WrapMode WrapMode
		{
			get
			{
				EnsureRenderingObjects();
				return _cachedWrapMode;
			}
		}

		/// <summary>
		/// Public entry point that forces the rendering cache to be built before the cached values
		/// are first read.
		/// </summary>
		internal void InitializeRenderingProperties()
		{
			EnsureRenderingObjects();
		}

		/// <summary>
		/// Rebuilds the cached rendering state after the base class has refreshed its own objects.
		/// It ends by resynchronizing the editor so an open editor reflects the new style.
		/// </summary>
		protected override void UpdateRenderingObjects()
		{
			base.UpdateRenderingObjects();

			try
			{
				FontInfo = Utils.CreateFontFromComponentStyles(this);
				Font = FontInfo.ToNative();
			}
			catch (InvalidCastException)
			{
				Trace.TraceError("Failed to create font");
			}

			// An empty or transparent style color falls back to black, so the text stays visible
			// on the window-colored background.
			var col = Utils.ColorFromString(Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.Color));
			if (col.IsEmpty || col == Color.Transparent)
				col = Color.Black;

			ForeColor = col;
			ForeBrush = new SolidBrush(ForeColor);
			// The background brush is created here only when none exists. The glyph's RenderText
			// replaces it on every paint.
			if (bgBrush == null)
			{
				BackColor = Color.FromKnownColor(KnownColor.Window);
				bgBrush = new SolidBrush(BackColor);
			}

			_cachedPadding = new ComponentPadding(this);

			// The comparison ignores case. For example, "CharWrap" gives CharWrap and "NOWRAP"
			// gives NoWrap. Any other value, including an empty string, gives WordWrap.
			switch (Evaluator.EvaluateAsString(StyleDesigner.ComputedStyle.WrapMode).ToLower(CultureInfo.InvariantCulture))
			{
				case "nowrap":
					_cachedWrapMode = WrapMode.NoWrap;
					break;
				case "charwrap":
					_cachedWrapMode = WrapMode.CharWrap;
					break;
				default:
					_cachedWrapMode = WrapMode.WordWrap;
					break;
			}

			SynchEditorWithComponent();
		}

		/// <summary>
		/// Empty expressions return null instead of being evaluated, so callers can tell "unset"
		/// apart from a zero length.
		/// </summary>
		protected Length? GetExpressionAsLength(ExpressionInfo length)
		{
			return Utils.IsEmptyExpression(length) ? null : Evaluator.EvaluateAsLength(length);
		}

		protected string GetExpressionAsString(ExpressionInfo expr)
		{
			return Utils.IsEmptyExpression(expr) ? null : Evaluator.EvaluateAsString(expr);
		}

		/// <summary>
		/// Disposes only the foreground brush beyond the base cleanup. Calling it twice is harmless
		/// because the brush is nulled.
		/// </summary>
		protected internal override void DeleteRenderingObjects()
		{
			base.DeleteRenderingObjects();
			if (ForeBrush == null) return;
			ForeBrush.Dispose();
			ForeBrush = null;
		}

		/// <summary>
		/// An empty expression gives an empty string rather than null. The tooltip and the canvas
		/// text rely on this.
		/// </summary>
		internal string GetValueExpressionAsString()
		{
			var valueExpression = Value;
			return Utils.IsEmptyExpression(valueExpression) ? string.Empty : valueExpression.ToString();
		}

		/// <summary>
		/// Converts the style's top padding into vertical display units for the current zoom.
		/// </summary>
		internal int GetTopPaddingShift()
		{
			IPadding padding = StyleDesigner.ComputedStyle.Padding;
			return ConversionService.VerticalLengthToDisplayUnits(Evaluator.EvaluateAsLength(padding.Top));
		}

		internal int GetBottomPaddingShift()
		{
			IPadding padding = StyleDesigner.ComputedStyle.Padding;
			return ConversionService.VerticalLengthToDisplayUnits(Evaluator.EvaluateAsLength(padding.Bottom));
		}

		/// <summary>
		/// Shrinks the client rectangle vertically by both paddings. For example, a client
		/// rectangle of (0, 0, 100, 40) with 3-unit top and bottom padding gives (0, 3, 100, 34).
		/// </summary>
		internal Rectangle GetRenderingBounds()
		{
			var topPadding = GetTopPaddingShift();
			var bottomPadding = GetBottomPaddingShift();

			return new Rectangle(ClientRectangle.X, ClientRectangle.Y + topPadding, ClientRectangle.Width,
				ClientRectangle.Height - topPadding - bottomPadding);
		}

		#endregion

		#region Editor Task

		/// <summary>
		/// Does nothing unless an in-place editor is already open. The cast relies on the body
		/// glyph's constructor having assigned a TextBoxBehavior.
		/// </summary>
		internal void ActivateEditor()
		{
			var editor = _uiService.GetInPlaceEditor(this) as TextBoxEditor;
			if (editor == null) return;
			((TextBoxBehavior)ControlGlyph.Behavior).ActivateEditor(editor, true);
		}

		/// <summary>
		/// Normal exit. Focus returns to the designer, and the UI service may refuse to close the
		/// editor.
		/// </summary>
		internal void DeactivateEditor(ExitType exitType)
		{
			DeactivateEditor(exitType, true, false);
		}

		/// <summary>
		/// Forced save that asks the UI service to close the editor even if it would otherwise
		/// refuse.
		/// </summary>
		internal void DeactivateEditorImmediately()
		{
			DeactivateEditor(ExitType.Save, true, true);
		}

		/// <summary>
		/// TryToDestroyInPlaceEditor returns false when the editor was not closed. In that case,
		/// reactivation is posted with BeginInvoke so it runs after the current message completes.
		/// Otherwise, the designer takes focus when refocus is set.
		/// </summary>
		private void DeactivateEditor(ExitType exitType, bool refocus, bool force)
		{
			if (_deactivating)
			{
				return;
			}

			_deactivating = true;

			var focusBackToText = !_uiService.TryToDestroyInPlaceEditor(this, exitType, force);

			if (focusBackToText)
			{
				BeginInvoke(new MethodInvoker(ActivateEditor));
			}

			if (!focusBackToText && refocus)
			{
				Focus();
			}

			_deactivating = false;

			if (_commandsStatus != null)
			{
				_commandsStatus.InvalidateCommandsState();
			}
		}

		#endregion

		#region TextItemDesigner properties

		/// <summary>
		/// Null when the underlying report item is not a TextItem. Several members below return
		/// early in that case.
		/// </summary>
		internal TextItem ReportItem => base.ReportItem as TextItem;

		public override Glyph ControlGlyph => _controlGlyph;

		/// <summary>
		/// New text items get 2pt padding on all four sides. This is skipped when the component is
		/// not a TextItem.
		/// </summary>
		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();
			if (ReportItem == null) return;
			StyleDesigner.Padding = new PaddingDesigner(
				(ExpressionInfo)"2pt",
				(ExpressionInfo)"2pt",
				(ExpressionInfo)"2pt",
				(ExpressionInfo)"2pt");
		}

		/// <summary>
		/// Copies only the Value expression, and only when both this item and the source are text
		/// items.
		/// </summary>
		public override void CopyReportItemProperties(ReportItem fromItem)
		{
			var tb = fromItem as TextItem;
			if (ReportItem == null || tb == null)
				return;
			ReportItem.Value = tb.Value;
		}

		public bool? FontStyleChanged { get; set; }

		public bool FontStyleResult { get; set; }

		/// <summary>
		/// The getter reads the localized entry for this item's name, falling back to the item's
		/// own Value. The setter writes to the item directly only when SetLocalizedValue reports
		/// that it did not store the value.
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyValue, ResourceKey.PropertyValueDescription)]
		[Category("Data")]
		public ExpressionInfo Value
		{
			get
			{
				return Utils.GetLocalizedValue(GetReport(), ReportItem.Name, "Value", ReportItem.Value,
					ExpressionInfo.FromString);
			}
			set
			{
				if (!Utils.SetLocalizedValue(GetReport(), ReportItem.Name, "Value", value)) ReportItem.Value = value;
			}
		}

		/// <summary>
		/// Returns null when the item is not sited or no report definition is available.
		/// </summary>
		private Report GetReport()
		{
			if (ReportItem.Site == null)
				return null;
			var pageReport = GetReportDefinition();
			return pageReport == null ? null : pageReport.Report;
		}

		#endregion

		/// <summary>
		/// Passes a new TextBox instance together with a selector for DataElementStyle. The
		/// property is exposed under the Data category with localized name and description.
		/// </summary>
		private void AddShadowProxies()
		{
			TextItem tb = new TextBox();

			AddProperty(tb, x => x.DataElementStyle,
				Categories.Data,
				new DescriptionAttribute(CommonResources.PropertyDataElementStyleDescription),
				new DisplayNameAttribute(CommonResources.PropertyDataElementStyle));
		}

		/// <summary>
		/// Managed resources are released only when disposing is true. The glyph is disposed before
		/// it is removed from the behavior service. The finally block ensures base.Dispose runs
		/// even if releasing throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_isDisposed) return;
			try
			{
				if (disposing)
				{
					if (ForeBrush != null)
					{
						ForeBrush.Dispose();
						ForeBrush = null;
					}

					if (_editor != null)
						_editor.Dispose();

					if (_controlGlyph != null)
					{
						_controlGlyph.Dispose();
						BehaviorService.RemoveGlyph(_controlGlyph);
					}
				}
				_isDisposed = true;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Padding values evaluated once and converted to twips. Later style changes need a new
		/// instance, which UpdateRenderingObjects creates.
		/// </summary>
		internal struct ComponentPadding
		{

			public ComponentPadding(TextItemDesigner textBoxDesigner)
			{
				_left = 0;
				_top = 0;
				_right = 0;
				_bottom = 0;

				IPadding padding = textBoxDesigner.StyleDesigner.ComputedStyle.Padding;
				_left = textBoxDesigner.Evaluator.EvaluateAsLength(padding.Left).ToTwips();
				_top = textBoxDesigner.Evaluator.EvaluateAsLength(padding.Top).ToTwips();
				_right = textBoxDesigner.Evaluator.EvaluateAsLength(padding.Right).ToTwips();
				_bottom = textBoxDesigner.Evaluator.EvaluateAsLength(padding.Bottom).ToTwips();
			}

			private readonly float _bottom;
			private readonly float _left;
			private readonly float _right;
			private readonly float _top;

			public float Left
			{
				get { return _left; }
			}

			public float Top
			{
				get { return _top; }
			}

			public float Right
			{
				get { return _right; }
			}

			public float Bottom
			{
				get { return _bottom; }
			}
		}

		/// <summary>
		/// The editor is synchronized before the base reacts, so an open editor matches the new
		/// zoom.
		/// </summary>
		protected override void OnScaleChanged(object sender, EventArgs e)
		{
			SynchEditorWithComponent();
			base.OnScaleChanged(sender, e);
		}

		/// <summary>
		/// A null argument falls to the last branch, where only the base handler runs. Changes to
		/// this component or its style designer mark the style as changed. They also resynchronize
		/// the editor whenever a member is named. Changes to any other sited component also trigger
		/// a resync.
		/// </summary>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			if (_isDisposed)
				return;

			if (e != null && e.Component is StyleSheetDesigner && HasStyleName())
			{
				_styleChanged = true;
			}

			if (e != null && (e.Component == Component || IsComponentStyleDesigner(e.Component)))
			{
				if (e.Member != null && string.Compare(e.Member.Name, "Value", true, CultureInfo.InvariantCulture) == 0)
				{
					SynchEditorWithComponent();
				}
				else if (e.Member != null && string.Compare(e.Member.Name, "Value", true, CultureInfo.InvariantCulture) != 0)
				{
					SynchEditorWithComponent();
				}

				_styleChanged = true;

				base.OnComponentChanged(sender, e);
			}
			else
			{
				var comp = e?.Component as IComponent;
				if (comp?.Site != null)
				{
					SynchEditorWithComponent();
				}
				base.OnComponentChanged(sender, e);
			}
		}

		/// <summary>
		/// An open in-place editor pulls the new component state itself. Otherwise the glyph area
		/// is invalidated so the next paint picks up the change.
		/// </summary>
		protected void SynchEditorWithComponent()
		{
			var editorRich = _uiService.GetInPlaceEditor(this) as TextBoxEditor;
			if (editorRich != null)
				editorRich.SynchEditorWithComponent();
			else
				RedrawComponent();
		}

		internal void RedrawComponent()
		{
			BehaviorService.Invalidate(ControlGlyph.Bounds);
		}

		/// <summary>
		/// A new parent can change the inherited background and position, so the editor or canvas
		/// is refreshed.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			SynchEditorWithComponent();
		}

		protected override void OnParentBackColorChanged(EventArgs e)
		{
			base.OnParentBackColorChanged(e);
			SynchEditorWithComponent();
		}

		/// <summary>
		/// Localized Value entries are keyed by item name. They are moved to the new name so the
		/// Value getter keeps finding them after a rename.
		/// </summary>
		protected internal override void OnRename(string oldName, string newName)
		{
			Utils.MoveLocalizedValues(GetReport(), oldName, newName, new[] { "Value" });
		}

		/// <summary>
		/// Builds the smart-panel items and handles editing commands, acting on the designer's
		/// in-place editor when one exists.
		/// </summary>
		private sealed class TextBoxActionList : FormatActionList
		{
			private readonly TextItemDesigner _designer;
			private readonly Type _componentType;

			/// <summary>
			/// Throws ArgumentException when the designer has no TextItem, so later handlers can
			/// assume ReportItem is not null.
			/// </summary>
			public TextBoxActionList(TextItemDesigner designer, Type componentType) : base(designer.ReportItem)
			{
				_designer = designer;
				if (designer.ReportItem == null)
					throw new ArgumentException("component");
				_componentType = componentType;
			}

			/// <summary>
			/// Starts with three category headers, then adds one property item per shadow property
			/// that passes the type filter. Descriptors declared on TextItemDesigner bind to the
			/// designer; all others bind to the report item. Command items are inferred last.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var sortedActionItems = new DesignerActionItemCollection
										{
											new DesignerActionHeaderItem("Appearance"),
											new DesignerActionHeaderItem("Data"),
											new DesignerActionHeaderItem("International")
										};

				foreach (var propertyDescriptor in _designer.ShadowProperties.PropertyDescriptors.Where(
					propertyDescriptor => IsDesignerProperty(propertyDescriptor, _componentType)))
				{
					sortedActionItems.Add(new DesignerActionPropertyItem(propertyDescriptor,
						propertyDescriptor.ComponentType == typeof (TextItemDesigner) ? (IComponent) _designer : _designer.ReportItem));
				}

				InferCommandItems(this, sortedActionItems);

				return sortedActionItems;
			}

			/// <summary>
			/// A missing command context yields UnsupportedCommand. Only IDs 397 and 28 open the
			/// smart panel on its home page; any other ID returns NoError without acting.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
			private CommandStatus OnReportProperties(ICollection paramsIn, out ICollection paramsOut)
			{
				var cmdID = PeekExecutionContext() as CommandID;
				paramsOut = null;
				if (cmdID == null)
				{
					return CommandStatus.UnsupportedCommand;
				}

				if (cmdID.ID == 397 || cmdID.ID == 28)
				{
					_designer.SmartPanelTarget = SmartPanelPage.HomePage;
					if (Component != null && Component.Site != null)
					{
						var uiService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
						if (uiService != null)
							uiService.ShowUI(Component);
					}
				}
				return CommandStatus.NoError;
			}

			/// <summary>
			/// ActionPage is set only around ShowUI, so CreateWizard, if called during ShowUI,
			/// builds the action-page wizard. It is then reset to HomePage.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61472)]
			private CommandStatus OnEditAction(ICollection paramsIn, out ICollection paramsOut)
			{
				var cmdID = PeekExecutionContext() as CommandID;
				paramsOut = null;
				if (cmdID == null)
				{
					return CommandStatus.UnsupportedCommand;
				}

				if (cmdID.ID == 61472)
				{
					_designer.SmartPanelTarget = SmartPanelPage.ActionPage;
					if (Component != null && Component.Site != null)
					{
						var uiService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
						if (uiService != null)
							uiService.ShowUI(Component);
						_designer.SmartPanelTarget = SmartPanelPage.HomePage;
					}
				}
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Deletes the selection only inside a focused editor. Otherwise it does nothing and
			/// still reports NoError.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateDeleteStatus")]
			private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				if (uiService != null && editor != null && editor.Focused)
				{
					editor.DeleteSelection();
					return CommandStatus.NoError;
				}
				return (CommandStatus.NoError);
			}

			/// <summary>
			/// Needs an editor with a non-empty selection. Otherwise the attempt is traced and
			/// NoError is returned.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 15, "UpdateCopyCutStatus")]
			private CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				if (uiService == null || editor == null || 0 == editor.SelectedText.Length)
				{
					Trace.TraceError("Invalid text to copy/cut");
					return CommandStatus.NoError;
				}
				editor.Copy();
				return (CommandStatus.NoError);
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 16, "UpdateCopyCutStatus")]
			private CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				if (uiService == null || editor == null || 0 == editor.SelectedText.Length)
				{
					Trace.TraceError("Invalid text to copy/cut");
					return CommandStatus.NoError;
				}
				editor.Cut();
				return (CommandStatus.NoError);
			}

			/// <summary>
			/// Pastes into the editor whenever one exists, whether or not it has focus.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdatePasteStatus")]
			private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				if (uiService == null || editor == null)
				{
					Trace.TraceError("Invalid editor");
					return CommandStatus.NoError;
				}
				editor.Paste();
				return (CommandStatus.NoError);
			}

			/// <summary>
			/// Selects all text only in a focused editor. Otherwise nothing happens.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 31)]
			private CommandStatus OnSelectAll(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				if (uiService != null && editor != null && editor.Focused)
				{
					editor.SelectAll();
				}
				return (CommandStatus.NoError);
			}

			/// <summary>
			/// The second CommandState argument is true only when an editor exists with at least
			/// one selected character.
			/// </summary>
			private CommandState UpdateCopyCutStatus(int cookie)
			{
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				var state = uiService != null && editor != null && editor.SelectionLength > 0;
				return (new CommandState(true, state, false));
			}

			/// <summary>
			/// The second CommandState argument is true only while an in-place editor has focus.
			/// </summary>
			private CommandState UpdateDeleteStatus(int cookie)
			{
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				var state = uiService != null && editor != null && editor.Focused;
				return (new CommandState(true, state, false));
			}

			/// <summary>
			/// Paste becomes available when a focused editor accepts at least one of the
			/// clipboard's formats. A Win32Exception during the format check is traced and leaves
			/// the state false.
			/// </summary>
			private CommandState UpdatePasteStatus(int cookie)
			{
				var state = false;
				var uiService = _designer._uiService;
				var editor = uiService.GetInPlaceEditor(_designer) as TextBoxEditor;
				if (uiService != null && editor != null && editor.Focused)
				{
					IDataObject dataObject;
					if ((dataObject = Clipboard.GetDataObject()) != null)
					{
						var formats = dataObject.GetFormats();
						if (formats != null)
						{
							try
							{
								if (formats.Any(format => editor.CanPaste(DataFormats.GetFormat(format))))
								{
									state = true;
								}
							}
							catch (Win32Exception exception)
							{
								Trace.TraceError(exception.Message);
							}
						}
					}
				}
				return (new CommandState(true, state, false));
			}
		}

		/// <summary>
		/// Mouse and keyboard handling for the body glyph: opens the in-place editor, moves focus
		/// around drags and resizes, and shows the value tooltip.
		/// </summary>
		private sealed class TextBoxBehavior : FieldSelectorBehavior, IDisposable
		{

			private const int FieldSelectorYPadding = 2;
			private TooltipForm _tooltipForm;
			private readonly TextItemDesigner _textBoxDesigner;

			/// <summary>
			/// These keys go to the base behavior instead of opening the editor: arrows, modifiers,
			/// Delete, Escape, and the Windows and menu keys.
			/// </summary>
			private static readonly ICollection<Keys> PassthroughKeys = new[]
																						{
																							Keys.Delete,
																							Keys.ControlKey,
																							Keys.ShiftKey,
																							Keys.Right,
																							Keys.Left,
																							Keys.Up,
																							Keys.Down,
																							Keys.Apps,
																							Keys.LWin,
																							Keys.RWin,
																							Keys.Escape
																						};

			public TextBoxBehavior(TextItemDesigner textBoxDesigner) : base(textBoxDesigner)
			{
				if (textBoxDesigner == null || textBoxDesigner.Component == null)
					return;
				_textBoxDesigner = textBoxDesigner;
			}

			private bool _disposed;

			/// <summary>
			/// Releases the tooltip form, if one was created. Later calls do nothing.
			/// </summary>
			public void Dispose()
			{
				if (_disposed) return;
				if (_tooltipForm != null)
				{
					_tooltipForm.Dispose();
					_tooltipForm = null;
				}

				_disposed = true;
			}

			/// <summary>
			/// A focused editor shows the default cursor instead of the move or selection cursor
			/// from the base behavior.
			/// </summary>
			public override Cursor Cursor
			{
				get
				{
					var editor = _textBoxDesigner._uiService.GetInPlaceEditor(_textBoxDesigner);
					if (editor != null && editor.Focused)
					{
						return Cursors.Default;
					}
					return base.Cursor;
				}
			}

			/// <summary>
			/// The editor opens only if the click is not a left click on a visible field selector
			/// icon, the button is not the right one, the designer is focused and selected, and the
			/// point lies inside the glyph. The click is then replayed so it reaches the editor.
			/// The base handler always runs.
			/// </summary>
			public override bool OnMouseDoubleClick(Glyph g, MouseButtons button, Point mouseLoc)
			{
				if (_textBoxDesigner._uiService != null)
				{
					var tbg = g as TextItemBodyGlyph;
					if (tbg == null || (!tbg.FieldSelectorBounds.Contains(mouseLoc) ||
										 button != MouseButtons.Left || !((IFieldSelectorDesigner)_textBoxDesigner).ShowFieldSelector))
					{
						if (button != MouseButtons.Right && _textBoxDesigner.Focused &&
						    _textBoxDesigner.IsComponentSelected)
						{
							if (g.Bounds.Contains(mouseLoc))
							{
								var editor = _textBoxDesigner._uiService.GetInPlaceEditor(_textBoxDesigner) as TextBoxEditor;
								if (editor == null)
									editor = _textBoxDesigner._uiService.ShowInPlaceEditor(_textBoxDesigner);
								if (editor != null)
								{
									((IFieldSelectorDesigner)_textBoxDesigner).ShowFieldSelector = false;
									ActivateEditor(editor, false);
									Utils.ReSendInput(button, mouseLoc);
								}
							}
						}
					}
				}
				return base.OnMouseDoubleClick(g, button, mouseLoc);
			}

			/// <summary>
			/// A focused editor is closed before dragging, through focus moving back to the
			/// designer.
			/// </summary>
			internal override void OnBeginDrag(Glyph g, EventArgs e)
			{
				GrabFocus();
				base.OnBeginDrag(g, e);
			}

			internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs eventArgs)
			{
				GrabFocus();
				base.OnMouseSizeCapture(glyph, eventArgs);
			}

			/// <summary>
			/// Control alone with a key, passthrough keys and a missing UI service go to the base.
			/// Ctrl+Shift combinations do not match e.Modifiers == Keys.Control. Otherwise the
			/// editor opens with all text selected. Any key except Return or F2 is replayed, so
			/// typing "A" replaces the selected text with A.
			/// </summary>
			public override void OnKeyDown(Glyph glyph, KeyEventArgs e)
			{
				if (PassthroughKeys.Contains(e.KeyCode) || _textBoxDesigner._uiService == null || e.Modifiers == Keys.Control)
				{
					base.OnKeyDown(glyph, e);
					return;
				}
				var editor = _textBoxDesigner._uiService.GetInPlaceEditor(_textBoxDesigner) as TextBoxEditor;
				if (editor == null)
					editor = _textBoxDesigner._uiService.ShowInPlaceEditor(_textBoxDesigner);
				// If the editor already has focus, it handles the key itself, so nothing more is
				// done here.
				if (editor == null || editor.Focused)
					return;
				((IFieldSelectorDesigner)_textBoxDesigner).ShowFieldSelector = false;
				ActivateEditor(editor, true);
				if (e.KeyCode != Keys.Return && e.KeyCode != Keys.F2)
					Utils.ReSendInput(e);
				e.Handled = true;
			}

			/// <summary>
			/// Subscribes to LostFocus on every activation. The handler unsubscribes itself, so
			/// each activation adds one subscription.
			/// </summary>
			internal void ActivateEditor(TextBoxEditor editor, bool selectContent)
			{
				InvalidateSelectionFrame();
				editor.LostFocus += TextBoxDesignerLostFocus;
				editor.Focus();
				editor.Activate();

				if (selectContent)
					editor.Select(0, editor.TextLength);

				if (_textBoxDesigner.CommandsStatus != null)
				{
					_textBoxDesigner.CommandsStatus.InvalidateCommandsState();
				}
			}

			/// <summary>
			/// Acts only when the editor has focus. Focusing the designer fires the LostFocus
			/// handler, which saves and closes the editor. Update then repaints at once.
			/// </summary>
			private void GrabFocus()
			{
				var editor = _textBoxDesigner._uiService.GetInPlaceEditor(_textBoxDesigner) as TextBoxEditor;
				if (editor == null || !editor.Focused)
					return;
				_textBoxDesigner.Focus();
				_textBoxDesigner.BehaviorService.Update();
			}

			/// <summary>
			/// The tooltip form is created once, and its text is refreshed from the current Value
			/// expression on each entry.
			/// </summary>
			public override bool OnMouseEnter(Glyph glyph)
			{
				if (_tooltipForm == null)
				{
					_tooltipForm = new TooltipForm(_textBoxDesigner);
				}

				_tooltipForm.SetText(_textBoxDesigner.GetValueExpressionAsString());

				_tooltipForm.ShowWithoutFocus();
				return base.OnMouseEnter(glyph);
			}

			public override bool OnMouseLeave(Glyph glyph)
			{
				if (_tooltipForm != null)
				{
					_tooltipForm.HideForm();
				}
				return base.OnMouseLeave(glyph);
			}

			/// <summary>
			/// Saves without refocusing, because focus has already moved elsewhere. The selection
			/// frame is redrawn so its editing state clears.
			/// </summary>
			private void TextBoxDesignerLostFocus(object sender, EventArgs e)
			{
				var editor = _textBoxDesigner._uiService.GetInPlaceEditor(_textBoxDesigner) as TextBoxEditor;
				if (editor == null)
					return;
				editor.LostFocus -= TextBoxDesignerLostFocus;
				_textBoxDesigner.DeactivateEditor(ExitType.Save, false, false);
				InvalidateSelectionFrame();
			}

			private void InvalidateSelectionFrame()
			{
				_textBoxDesigner.BehaviorService.Invalidate(
					((TextItemBodyGlyph)_textBoxDesigner.ControlGlyph).GetSelectionFrameBounds());
			}
		}

		/// <summary>
		/// Canvas glyph that paints a text item's content, selection frame, borders and field
		/// selector icon, and owns the TextBoxBehavior.
		/// </summary>
		internal class TextItemBodyGlyph : FieldSelectorGlyph, IDisposable
		{
			public TextItemBodyGlyph(BehaviorService behaviorService, TextItemDesigner textBoxDesigner)
				: base(behaviorService, textBoxDesigner)
			{
				// Throws when the UI service is missing, because the behavior and rendering look
				// up the in-place editor through it.
				if (textBoxDesigner == null || textBoxDesigner._uiService == null)
					throw new InvalidOperationException("Invalid textbox designer");
				Behavior = new TextBoxBehavior(textBoxDesigner);
			}

			private TextItemDesigner ComponentDesigner => base.ComponentDesigner as TextItemDesigner;

			/// <summary>
			/// A bound item inherits its container glyph's UI context, so commands follow the
			/// container. Otherwise the textbox context applies.
			/// </summary>
			public override Guid UIContext
			{
				get
				{
					if (ControlIsBound && ComponentDesigner != null)
					{
						var container = ComponentDesigner.Parent;
						if (container?.ControlGlyph != null)
							return container.ControlGlyph.UIContext;
					}
					return CommandConstants.TextboxUIContext;
				}
			}

			/// <summary>
			/// Content is painted first, then the graphics state is restored so the selection frame
			/// draws untransformed. Next the borders are drawn, then the field selector icon on
			/// top. The finally block restores the state for the caller.
			/// </summary>
			public override void Paint(PaintEventArgs pe)
			{
				GraphicsState state = pe.Graphics.Save();
				try
				{
					if (!PaintSelectionOnly(pe))
					{
						TextBoxEditor.PerformPaint(ComponentDesigner, pe.Graphics, true, false);
						pe.Graphics.Restore(state);
					}

					if (ComponentDesigner.IsComponentSelected)
					{
						DrawSelectionFrame(pe.Graphics);
					}

					if (!PaintSelectionOnly(pe))
					{
						if (ComponentDesigner.IsComponentSelected)
						{
							if (ControlIsBound)
							{
								var regionFromAdornerWindow = GetSelectionFrameBounds();
								pe.Graphics.SetClip(regionFromAdornerWindow, CombineMode.Exclude);
							}
							else
							{
								// The clip is widened by one pixel so border lines on the right
								// and bottom edges are not cut off.
								var canvasBounds = Bounds;
								canvasBounds.Width = canvasBounds.Width + 1;
								canvasBounds.Height = canvasBounds.Height + 1;
								pe.Graphics.SetClip(canvasBounds, CombineMode.Intersect);
							}
						}
						RenderBorders(pe.Graphics, 1.0f);
					}


					if (((IFieldSelectorDesigner)ComponentDesigner).ShowFieldSelector)
					{
						pe.Graphics.DrawImage(FieldSelectorBitmap, FieldSelectorBounds.X, FieldSelectorBounds.Y);
					}
				}
				finally
				{
					pe.Graphics.Restore(state);
				}
			}

			/// <summary>
			/// Replaces the shared background brush with the current designer back color on every
			/// call, disposing the old one. It fills the clip area, then draws the text.
			/// </summary>
			internal void RenderText(Graphics graphics)
			{
				if (ComponentDesigner.bgBrush != null)
				{
					ComponentDesigner.bgBrush.Dispose();
				}
				ComponentDesigner.bgBrush = new SolidBrush(ComponentDesigner.GetDesignerBackColor());
				graphics.FillRectangle(ComponentDesigner.bgBrush, ClipBounds);
				RenderText(graphics, Bounds);
			}

			/// <summary>
			/// Shows the open editor's text when there is one, otherwise the shortened Value
			/// expression. Decorations are drawn even when the text is empty, and may shrink the
			/// paddings by reference before text layout.
			/// </summary>
			private void RenderText(Graphics graphics, Rectangle canvasBounds)
			{
				var editor = ComponentDesigner._uiService.GetInPlaceEditor(ComponentDesigner) as TextBoxEditor;
				var text = editor != null ?
					editor.Text :
					Utils.ShortenDisplayText(ComponentDesigner.GetValueExpressionAsString());

				var convSvc = ComponentDesigner.ConversionService;

				var paddingLeft = convSvc.HorizontalTwipsToFloatDisplayUnits(ComponentDesigner.Padding.Left);
				var paddingRight = convSvc.HorizontalTwipsToFloatDisplayUnits(ComponentDesigner.Padding.Right);
				var paddingBottom = convSvc.VerticalTwipsToFloatDisplayUnits(ComponentDesigner.Padding.Bottom);
				var paddingTop = convSvc.VerticalTwipsToFloatDisplayUnits(ComponentDesigner.Padding.Top);

				RenderDecorations(graphics, canvasBounds, ref paddingLeft, ref paddingTop, ref paddingRight, ref paddingBottom);

				if (string.IsNullOrEmpty(text))
					return;

				ComponentAlignment horzAlign;
				ComponentVerticalAlignment vertAlign;
				TextJustify textJustify;
				CalculateAlignments(out horzAlign, out vertAlign, out textJustify);

				float parsedAngle;
				// Rotation applies only to TextBoxDesigner items without a condense rate. An angle
				// that cannot be parsed, such as an expression, renders as 0.
				var angle = (ComponentDesigner is TextBoxDesigner) && !IsMinCondenseRateSet
					&& float.TryParse(ComponentDesigner.StyleDesigner.ComputedStyle.Angle.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out parsedAngle)
					? parsedAngle
					: 0;

				var ts = new TextSettings
				{
					Height = convSvc.VerticalLengthToFloatDisplayUnits(ComponentDesigner.ReportItem.Height),
					Width = convSvc.HorizontalLengthToFloatDisplayUnits(ComponentDesigner.ReportItem.Width),
					ForeColor = ComponentDesigner.ForeColor,
					Angle = angle,
					FontInfo = ComponentDesigner.FontInfo,
					Justify = textJustify,
					HorizontalAlignment = horzAlign,
					VerticalAlignment = vertAlign,
					CharacterSpacing = ComponentDesigner.CharacterSpacing?.ToTwips() ?? 0,
					LineSpacing = ComponentDesigner.LineSpacing?.ToTwips() ?? 0,
					IsVertical = IsVertical,
					IsRightToLeft = IsRightToLeft,
					PaddingBottom = paddingBottom,
					PaddingLeft = paddingLeft,
					PaddingRight = paddingRight,
					PaddingTop = paddingTop,
					Background = ComponentDesigner.BackgroundBrush.Color,
					WrapMode = ComponentDesigner.WrapMode
				};
				DesignTextRenderer.RenderText(graphics, canvasBounds, ts, text);
			}

			/// <summary>
			/// Override point that lets subclasses derive alignment and justification differently
			/// from the designer's properties.
			/// </summary>
			protected virtual void CalculateAlignments(out ComponentAlignment horzAlign, out ComponentVerticalAlignment vertAlign, out TextJustify textJustify)
			{
				horzAlign = ComponentDesigner.Alignment;
				vertAlign = ComponentDesigner.VerticalAlignment;
				textJustify = ComponentDesigner.TextJustify;
			}

			/// <summary>
			/// No-op by default. Overrides can draw extra content and reduce the text area through
			/// the reference padding arguments.
			/// </summary>
			protected virtual void RenderDecorations(Graphics graphics, Rectangle bounds, ref float paddingLeft, ref float paddingTop, ref float paddingRight, ref float paddingBottom)
			{
			}

			private const string TbRl = "tb-rl";

			private const string LrTb = "lr-tb";

			private bool _disposed;

			/// <summary>
			/// An empty value means not set. A parseable value counts as set unless it equals 100,
			/// so "80" is set and "100" is not. A non-empty value that cannot be parsed counts as
			/// set. Parsing uses the current culture.
			/// </summary>
			private bool IsMinCondenseRateSet
			{
				get
				{
					var minCondRate = ComponentDesigner.StyleDesigner.ComputedStyle.MinCondenseRate.ToString();
					float rate;
					var result = !(string.IsNullOrEmpty(minCondRate));
					if (float.TryParse(minCondRate, out rate))
						result = rate != 100.0f;
					return result;
				}
			}

			/// <summary>
			/// While a condense rate is set, the writing mode is forced to lr-tb, so the text is
			/// never vertical.
			/// </summary>
			private string WritingMode => !IsMinCondenseRateSet
				? ComponentDesigner.Evaluator.EvaluateAsString(ComponentDesigner.StyleDesigner.ComputedStyle.WritingMode)
				: LrTb;

			/// <summary>
			/// Right-to-left either through the control's RightToLeft setting or through the tb-rl
			/// writing mode.
			/// </summary>
			private bool IsRightToLeft
				=> ComponentDesigner.RightToLeft == RightToLeft.Yes ||
				   string.Equals(WritingMode, TbRl, StringComparison.InvariantCultureIgnoreCase);

			private bool IsVertical => string.Equals(WritingMode, TbRl, StringComparison.InvariantCultureIgnoreCase);

			/// <summary>
			/// Disposes the behavior, which releases its tooltip form. Repeated calls do nothing.
			/// </summary>
			public void Dispose()
			{
				if (_disposed)
					return;
				var disposable = Behavior as IDisposable;
				if (disposable != null)
					disposable.Dispose();
				_disposed = true;
			}
		}

	}
}
