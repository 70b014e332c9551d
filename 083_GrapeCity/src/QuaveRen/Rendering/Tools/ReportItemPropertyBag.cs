/*
 * Builds a per-item property map from a report item definition when constructed, then resolves
 * values when they are read. GetValue evaluates stored ExpressionInfo entries against the data
 * scope, invokes stored Getter delegates and returns other entries unchanged. On its first
 * request, "Style" is created and added to the map. GetPropertyContent returns the stored entry
 * without any evaluation. Custom report items also contribute each of their custom properties
 * under its own name.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	internal sealed class ReportItemPropertyBag : IPropertyBag
	{
		/// <summary>
		/// Marks entries whose value is computed at read time; GetValue calls the delegate instead
		/// of returning it.
		/// </summary>
		private delegate object Getter();

		private IReportItem _reportItem;

		private readonly ReportItem _reportItemDefinition;

		private readonly ReportRenderingContext _renderingContext;

		private readonly IDataScopeInternal _dataScope;

		private readonly IDictionary _properties;

		private IExpressionEvaluatorService _expressionEvaluator;

		private IStyle _styleEvaluator;

		/// <summary>
		/// Created on first access from the definition's Style and then cached, so every later read
		/// returns the same instance.
		/// </summary>
		private IStyle StyleEvaluator
		{
			get
			{
				if (_styleEvaluator == null)
				{
					ServiceContainer serviceContainer = new ServiceContainer(_renderingContext);
					_styleEvaluator = _renderingContext.CreateStyle(_reportItemDefinition.Style, serviceContainer);
				}
				return _styleEvaluator;
			}
		}

		/// <summary>
		/// Expressions are evaluated through the data scope given to the constructor.
		/// </summary>
		private IExpressionEvaluatorService ExpressionEvaluator => _dataScope;

		public IReportItem ReportItem
		{
			get
			{
				return _reportItem;
			}
			set
			{
				_reportItem = value;
			}
		}

		/// <summary>
		/// Enumerates keys in dictionary order; "Style" is listed only after GetValue("Style") has
		/// added it.
		/// </summary>
		public IEnumerable<string> PropertyNames
		{
			get
			{
				foreach (string key in _properties.Keys)
				{
					yield return key;
				}
			}
		}

		public ReportItemPropertyBag(ReportItem reportItemDefinition, ReportRenderingContext renderingContext, IDataScopeInternal dataScope, IReportItemProgram<ReportItem> program)
		{
			if (reportItemDefinition == null)
			{
				throw new ArgumentNullException("reportItemDefinition");
			}
			if (renderingContext == null)
			{
				throw new ArgumentNullException("renderingContext");
			}
			if (dataScope == null)
			{
				throw new ArgumentNullException("dataScope");
			}
			_reportItemDefinition = reportItemDefinition;
			_renderingContext = renderingContext;
			_dataScope = dataScope;
			// Add on this dictionary throws on a duplicate key, so every name added in Initialize
			// must be distinct.
			_properties = new HybridDictionary(31);
			Initialize(program);
		}

		private void Initialize(IReportItemProgram<ReportItem> program)
		{
			_properties.Add("Report", _renderingContext.Report);
			_properties.Add("ReportItemDefinition", _reportItemDefinition);
			if (_reportItemDefinition is DataRegion)
			{
				DataRegion dataRegion = _reportItemDefinition as DataRegion;
				_properties.Add("DataSetName", dataRegion.DataSetName);
				_properties.Add("PageBreakAtStart", dataRegion.PageBreakAtStart);
				_properties.Add("PageBreakAtEnd", dataRegion.PageBreakAtEnd);
			}
			_properties.Add("KeepTogether", _reportItemDefinition.KeepTogether);
			// When DataElementName is null or empty, the item's Name is used instead.
			if (string.IsNullOrEmpty(_reportItemDefinition.DataElementName))
			{
				_properties.Add("DataElementName", _reportItemDefinition.Name);
			}
			else
			{
				_properties.Add("DataElementName", _reportItemDefinition.DataElementName);
			}
			DataElementOutput value = Components.RenderTools.ConvertRdlDataElementOutput(_reportItemDefinition.DataElementOutput, _reportItemDefinition);
			_properties.Add("DataElementOutput", value);
			_properties.Add("Left", _reportItemDefinition.Left);
			_properties.Add("Name", _reportItemDefinition.Name);
			_properties.Add("Top", _reportItemDefinition.Top);
			_properties.Add("Width", _reportItemDefinition.Width);
			_properties.Add("Height", _reportItemDefinition.Height);
			_properties.Add("Hidden", _reportItemDefinition.Visibility.Hidden);
			_properties.Add("ToggleItem", _reportItemDefinition.Visibility.ToggleItem);
			_properties.Add("Bookmark", _reportItemDefinition.Bookmark);
			_properties.Add("ToolTip", _reportItemDefinition.ToolTip);
			_properties.Add("Label", _reportItemDefinition.Label);
			_properties.Add("ZIndex", _reportItemDefinition.ZIndex);
			// Stored as a Getter, so it is recomputed from the current "Hidden" entry on each
			// GetValue call.
			_properties.Add("IsDynamicallyHidden", new Getter(IsDynamicallyHidden));
			_properties.Add("Target", RomUtils.GetTargetDevice(_reportItemDefinition));
			_properties.Add("StyleName", _reportItemDefinition.Style.Name);
			// Because this is a Func and not a Getter, GetValue returns the delegate itself and
			// the caller must invoke it. With no ToggleItem, it returns program.Hidden. With a
			// ToggleItem whose toggle state has changed, that result is inverted; for example,
			// Hidden true becomes false.
			Func<bool> value2 = () =>
			{
				Visibility visibility = _reportItemDefinition.Visibility;
				if (visibility == null)
				{
					return false;
				}
				if (!string.IsNullOrEmpty(visibility.ToggleItem))
				{
					if (!DataScopExt.IsToggleStateChanged(_dataScope, _renderingContext, _reportItemDefinition, visibility.ToggleItem))
					{
						return program.Hidden(_dataScope);
					}
					return !program.Hidden(_dataScope);
				}
				return program.Hidden(_dataScope);
			};
			_properties.Add("HiddenFunc", value2);
			CustomReportItem customReportItem = _reportItemDefinition as CustomReportItem;
			if (customReportItem != null)
			{
				foreach (CustomPropertyDefinition customProperty in customReportItem.CustomProperties)
				{
					// A custom property whose name matches a key added above (for example "Name")
					// makes Add throw.
					_properties.Add(customProperty.Name, customProperty.Value);
				}
			}
		}

		private object IsDynamicallyHidden()
		{
			// Reads the raw entry, so a Hidden value counts as dynamic only when it is an
			// expression that is not constant.
			ExpressionInfo expressionInfo = _properties["Hidden"] as ExpressionInfo;
			return expressionInfo != null && !expressionInfo.IsConstant;
		}

		public object GetValue(string name)
		{
			// The IDictionary indexer yields null for a missing key, so unknown names reach the
			// null branch instead of throwing.
			object obj = _properties[name];
			if (obj == null)
			{
				// Only "Style" is created on a miss; it is stored so the next lookup finds it. Any
				// other missing name returns null.
				if (string.Compare("Style", name, StringComparison.InvariantCulture) == 0)
				{
					_properties.Add("Style", StyleEvaluator);
					return StyleEvaluator;
				}
				return obj;
			}
			ExpressionInfo expressionInfo = obj as ExpressionInfo;
			if (expressionInfo != null)
			{
				return ExpressionEvaluator.Evaluate(expressionInfo);
			}
			Getter getter = obj as Getter;
			if (getter != null)
			{
				return getter();
			}
			return obj;
		}

		/// <summary>
		/// Returns the unevaluated entry, such as an ExpressionInfo or a Getter delegate.
		/// </summary>
		public object GetPropertyContent(string name)
		{
			return _properties[name];
		}
	}
}
