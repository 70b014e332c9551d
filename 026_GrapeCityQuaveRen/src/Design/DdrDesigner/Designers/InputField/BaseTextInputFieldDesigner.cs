/*
 * Abstract designer for text-style input fields, built on BaseInputFieldDesigner, that adds
 * field-selector support, inline text editing and font-style flags. Subclasses supply GetValue and
 * SetValue, and a field picked in the selector reaches SetValue through OnFieldSelectorSetValue.
 * The static constructor registers a preferred default size using the culture service's textbox
 * defaults. Services and the text editor controller are created on first use and cached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	/// <summary>
	/// Designer for text input control
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(GrapeCity.QuaveRen.Design.Resources.Toolbox.ToolboxResources), "input_field.bmp")]
	abstract class BaseTextInputFieldDesigner : BaseInputFieldDesigner,
		IFieldSelectorDesigner, ITextEditorDesigner, IFontStyleDesigner
	{
		private IDataObjectService _dataObjectService;
		private IDataSourceSchemaCacheService _dataSourceSchemaCacheService;
		private bool _showFieldSelector;

		/// <summary>
		/// Gets the value of the control
		/// </summary>
		public abstract string GetValue();

		public abstract void SetValue(ExpressionInfo value);

		#region Initialization
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			//Action List
			ActionLists.Add(new TextActionList(this, component.GetType()));
		}

		/// <summary>
		/// Runs once for the type; if the global culture service is missing, no preferred size is
		/// registered.
		/// </summary>
		static BaseTextInputFieldDesigner()
		{
			DesignerCultureService diagramInfo = GlobalServices.Instance.GetService(typeof(DesignerCultureService))
				as DesignerCultureService;
			if (diagramInfo != null)
			{
				diagramInfo.AddPreferableComponentSize(
					typeof(BaseTextInputFieldDesigner),
					new DesignSize(
						diagramInfo.TextboxDefaultWidth,
						diagramInfo.TextboxDefaultHeight)
				);
			}
		}
		#endregion
		protected override void InitializeStyleDesigner()
		{
			base.InitializeStyleDesigner();
			StyleDesigner.SetTextAlignTypeConverter<TextAlignEnumExpressionInfoConverter>();
		}

		protected override void UpdateRenderingObjects()
		{
			base.UpdateRenderingObjects();
			// The editor is synchronised only after the base class has updated the rendering
			// objects.
			TextEditor.Editor.SynchEditorWithComponent();
		}
		#region Defaults
		/// <summary>
		/// Additional initialization for this component both when it has been created via
		/// menus and from toolbox
		/// </summary>
		public override void InitializeComponentDefaults()
		{
			base.InitializeComponentDefaults();
			// New items get 2pt padding on all four sides.
			StyleDesigner.Padding = new
				PaddingDesigner("2pt", "2pt", "2pt", "2pt");
		}
		#endregion

		bool IFieldSelectorDesigner.ShowFieldSelector
		{
			get
			{
				return _showFieldSelector;
			}
			set
			{
				// Setting the same value again does nothing; a change repaints only this control's
				// rectangle.
				if (_showFieldSelector == value) return;
				_showFieldSelector = value;
				BehaviorService.Invalidate(BehaviorService.ControlRectInAdornerWindow(this));
			}
		}

		public bool FieldSelectorEnabled
		{
			get
			{
				// Enabled when report data exists or the item is outside the body section, and
				// never for a protected item.
				return (this.HasReportData || !this.ParentSectionIsBody) && !Utils.IsItemProtected(this);
			}
		}

		public IDataSourceSchemaCacheService DataSourceSchemaCacheService
		{
			get
			{
				// Cached once found; a null lookup is not cached, so the next get asks again.
				if (_dataSourceSchemaCacheService == null)
				{
					_dataSourceSchemaCacheService = this.GetService(typeof(IDataSourceSchemaCacheService)) as IDataSourceSchemaCacheService;
				}
				return _dataSourceSchemaCacheService;
			}
		}

		public IDataObjectService DataObjectService
		{
			get
			{
				if (_dataObjectService == null)
				{
					_dataObjectService = this.GetService(typeof(IDataObjectService)) as IDataObjectService;
				}
				return _dataObjectService;
			}
		}

		PageReport IFieldSelectorDesigner.GetReportDefinition()
		{
			return GetReportDefinition();
		}

		/// <summary>
		/// Numeric and date fields pass first; otherwise only the Object, Boolean and String type
		/// codes are accepted, so a Char field, for example, is rejected unless the first check
		/// accepted it.
		/// </summary>
		public bool IsFieldTypeAllowed(ISchemaField field)
		{
			if (Utils.IsNumericOrDateField(field)) return true;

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

		public void OnFieldSelectorSetValue(ISchemaField field, ExpressionInfo value)
		{
			// The field itself is ignored; only the chosen expression is passed to SetValue.
			SetValue(value);
		}

		public TextEditorController TextEditor
		{
			get
			{
				if (_editor != null) return _editor;
				// Created on first access using the evaluator that Initialize obtained.
				_editor = new TextEditorController(this, _evaluatorService);
				return _editor;
			}
		}
		TextEditorController _editor;

		#region IFontStyleDesigner members
		/// <summary>
		/// Gets or sets whether the font style property has changed.
		/// </summary>
		public bool? FontStyleChanged { get; set; }

		/// <summary>
		/// Gets or sets the new result of the font style changes.
		/// </summary>
		public bool FontStyleResult { get; set; }

		#endregion IFontStyleDesigner members
	}
}
