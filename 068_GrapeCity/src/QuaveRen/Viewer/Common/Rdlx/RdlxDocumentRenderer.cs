/*
 * Adapts a paginated report document and its parameters to the viewer's common model. The factory
 * checks that the supplied document is both an IPageDocument and an IRendererProvider, then builds
 * a renderer. RenderPage reads a page's size in twips, converts it to inches and returns a view
 * that asks the rendering extension for the same page again each time it draws. RdlxPage turns
 * page data items into viewer items with inch-based bounds. RdlxReportParameter wraps a Parameter,
 * keeps viewer-side value collections in step with the parameter's own collections, and refreshes
 * validation state and change notifications whenever values change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Pages;
using GrapeCity.QuaveRen.Extensibility.Rendering.Processing;
using GrapeCity.QuaveRen.Rdlx.Publish;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Common.Properties;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using static GrapeCity.Viewer.Common.Model.DocumentModel;
using ErrorState = GrapeCity.Viewer.Common.Model.ErrorState;
using ExpressionParameterType = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType;
using ReportParameterType = GrapeCity.Viewer.Common.Model.ReportParameterType;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal sealed class RdlxDocumentRenderer : IDocumentRenderer
	{
		public sealed class Factory : IDocumentRendererFactory
		{
			/// <summary>
			/// Defaults the target device to the screen.
			/// </summary>
			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
			{
				return Create(context, document, DeviceKind.Screen);
			}

			/// <summary>
			/// A null document throws ArgumentNullException; a document lacking either interface
			/// throws ArgumentException.
			/// </summary>
			public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
			{
				if (document == null)
				{
					throw new ArgumentNullException(nameof(document));
				}
				IPageDocument? pageDocument = document as IPageDocument;
				if (pageDocument == null)
				{
					throw new ArgumentException($"Expected {nameof(IPageDocument)}");
				}
				IRendererProvider? rendererProvider = document as IRendererProvider;
				if (rendererProvider == null)
				{
					throw new ArgumentException($"Expected {nameof(IRendererProvider)}");
				}
				return new RdlxDocumentRenderer(pageDocument, rendererProvider.Renderer, device);
			}
		}

		private readonly IPageDocument _documentModel;

		private readonly IImageRenderingExtension _renderExt;

		private readonly DeviceKind _device;

		private RdlxDocumentRenderer(IPageDocument document, IImageRenderingExtension renderer, DeviceKind device)
		{
			_documentModel = document;
			_renderExt = renderer;
			_device = device;
		}

		/// <summary>
		/// Passes the document's count through unchanged, so null stays null.
		/// </summary>
		public int? PageCount
		{
			get
			{
				return _documentModel.PageCount;
			}
		}

		/// <summary>
		/// The page is fetched here only to read its size; the returned view fetches it again by
		/// index at draw time. Twips are divided by 1440, so 12240 x 15840 twips gives 8.5 x 11
		/// inches.
		/// </summary>
		public PageView RenderPage(int index)
		{
			IGraphicsPage page = _renderExt.GetPage(index);
			GrapeCity.Viewer.Common.Size size = new GrapeCity.Viewer.Common.Size(page.Size.Width, page.Size.Height) * (double)(1f / (float)RdlxPage.TwipsPerInch);
			return new RdlxPageView(_renderExt, index, size, _device);
		}
	}
	internal sealed class RdlxPage : IPage
	{
		/// <summary>
		/// Every twip-to-inch conversion in this file divides by this value.
		/// </summary>
		public const double TwipsPerInch = 1440.0;

		private readonly IGraphicsPage _page;

		private readonly bool _isLandScape;

		public RdlxPage(IGraphicsPage page, IReport report)
		{
			_page = page;
			// A null report, or any orientation other than Landscape, counts as portrait.
			_isLandScape = report != null && report.PaperOrientation == PaperOrientation.Landscape;
		}

		public IList<IPageItem> GetItems()
		{
			// Each call builds a new list, and each item's position becomes its index.
			return _page.Items.Select((IPageDataItem item, int index) => ConvertItem(item, index)).ToList();
		}

		/// <summary>
		/// Image items keep their area untouched, while text items get their bounds scaled to
		/// inches. For example, (1440, 720, 2880, 360) becomes (1, 0.5, 2, 0.25). Text is passed as
		/// the item's GetText delegate, so it is only read when the viewer asks for it.
		/// </summary>
		private static IPageItem ConvertItem(IPageDataItem item, int index)
		{
			if (item.Type == PageDataItemTypes.Image)
			{
				return new LayoutAreaImageItem(index, item.Area);
			}
			int itemIndex = index;
			GrapeCity.Viewer.Common.Rect bounds = new GrapeCity.Viewer.Common.Rect(item.Bounds.Left, item.Bounds.Top, item.Bounds.Width, item.Bounds.Height);
			return new LayoutAreaTextItem(itemIndex, bounds.Scale(1.0 / RdlxPage.TwipsPerInch), item.GetText);
		}

		public IPageItem GetItem(int itemIndex)
		{
			// Converts only the requested item, using the same index rule as GetItems.
			return ConvertItem(_page.Items[itemIndex], itemIndex);
		}

		public PaperInfo PaperInfo
		{
			get
			{
				return new PaperInfo(new GrapeCity.Viewer.Common.Size(_page.Size.Width, _page.Size.Height) * (1.0 / RdlxPage.TwipsPerInch), _isLandScape);
			}
		}
	}
	internal sealed class RdlxPageView : GraphicsPageView
	{
		private readonly int _index;

		private readonly IImageRenderingExtension _renderingExtension;

		private readonly GrapeCity.Viewer.Common.Size _pageSize;

		public RdlxPageView(IImageRenderingExtension renderingExtension, int index, GrapeCity.Viewer.Common.Size sizeIn, DeviceKind device)
			: base(device)
		{
			_renderingExtension = renderingExtension;
			_index = index;
			_pageSize = sizeIn;
		}

		public override GrapeCity.Viewer.Common.Size Size
		{
			get
			{
				return _pageSize;
			}
		}

		/// <summary>
		/// Printers use a fixed 100 units per inch here, while other surfaces use their own DPI.
		/// The current offset is turned into twips: offset / dpi gives inches, and times 1440 gives
		/// twips. The appended translation adds the difference, so the offset becomes exactly that
		/// twip value. For example, OffsetX 96 at 96 DPI is 1 inch, or 1440 twips, so 1344 is
		/// added. The saved state is restored afterwards, so the caller's transform is left
		/// unchanged.
		/// </summary>
		public override void Render(Graphics graphics)
		{
			GraphicsState graphicsState = graphics.Save();
			GrapeCity.Viewer.Common.Size dpi = ((!graphics.IsPrinter()) ? new GrapeCity.Viewer.Common.Size(graphics.DpiX, graphics.DpiY) : new GrapeCity.Viewer.Common.Size(100.0, 100.0));
			Matrix transform = graphics.Transform;
			float num = (float)(transform.OffsetX / dpi.Width * RdlxPage.TwipsPerInch);
			float num2 = (float)(transform.OffsetY / dpi.Height * RdlxPage.TwipsPerInch);
			transform.Translate(num - transform.OffsetX, num2 - transform.OffsetY, MatrixOrder.Append);
			graphics.Transform = transform;
			// The cast keeps the numeric value of the viewer's device kind, so the two enums must
			// share values.
			_renderingExtension.GetPage(_index).Render(graphics, (TargetDeviceKind)base.Device);
			graphics.Restore(graphicsState);
		}
	}
	internal sealed class RdlxReportParameter : ActiveModel, IReportParameter, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// A viewer-side list that writes every insert, remove and clear through to a
		/// ParameterValueCollection, then raises CollectionChanged.
		/// </summary>
		internal sealed class RdlxReportParameterValueCollection : Collection<IReportParameterValue>, INotifyCollectionChanged
		{
			private readonly ParameterValueCollection _values;

			/// <summary>
			/// Multi-value form with no defaults; each value's index is its position.
			/// </summary>
			public RdlxReportParameterValueCollection(ParameterValueCollection values)
				: this(values, new ParameterValueCollection(), isMultiValue: true)
			{
			}

			public RdlxReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue)
				: this(values, defaults, isMultiValue, null)
			{
			}

			/// <summary>
			/// Adds made during construction go through InsertItem. Before _values is reassigned,
			/// they land in the throwaway collection created first. After the reassignment, they
			/// land in the caller's values collection. In the multi-value case, defaults not
			/// already present are therefore appended to the caller's values. When available values
			/// are given, entries with no matching available value are left out of this list but
			/// remain in the underlying collection. Indexes then come from the matching available
			/// entry.
			/// </summary>
			public RdlxReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue, IList<IReportParameterValue>? availableValues)
			{
				_values = new ParameterValueCollection();
				int num = 0;
				if (isMultiValue)
				{
					if (availableValues == null)
					{
						foreach (ParameterValue item in values.Cast<ParameterValue>())
						{
							Add(new RdlxReportParameterValue(item, num++));
						}
					}
					else
					{
						foreach (ParameterValue item2 in values.Cast<ParameterValue>())
						{
							ParameterValue value = item2;
							IReportParameterValue reportParameterValue = availableValues.FirstOrDefault((IReportParameterValue v) => object.Equals(v.Value, value.Value));
							if (reportParameterValue != null)
							{
								Add(new RdlxReportParameterValue(value, reportParameterValue.Index));
							}
						}
					}
					_values = values;
					if (availableValues == null)
					{
						foreach (ParameterValue item3 in defaults.Cast<ParameterValue>().Where((ParameterValue pv) => !_values.Contains(pv)))
						{
							Add(new RdlxReportParameterValue(item3, num++));
						}
					}
					else
					{
						foreach (ParameterValue pv in defaults.Cast<ParameterValue>().Where((ParameterValue pv) => !_values.Contains(pv)))
						{
							// Defaults are matched with Equals, so boxed values of the same
							// content match.
							IReportParameterValue reportParameterValue2 = availableValues.FirstOrDefault((IReportParameterValue v) => object.Equals(v.Value, pv.Value));
							if (reportParameterValue2 != null)
							{
								Add(new RdlxReportParameterValue(pv, reportParameterValue2.Index));
							}
						}
					}
				}
				else
				{
					// Single-value case: null collections count as empty. The first current value
					// wins; otherwise the first default is used, at index 0. Because this add
					// happens before _values is reassigned, the default is not written into the
					// caller's collection.
					ParameterValue? parameterValue = (values ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault() ?? (defaults ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault();
					if (parameterValue != null)
					{
						Add(new RdlxReportParameterValue(parameterValue, num));
					}
					_values = values;
				}
			}

			/// <summary>
			/// Order matters here: both lists must have the same count, and each entry must wrap a
			/// value equal to the one at the same position. UpdateCollections uses this to decide
			/// whether to rebuild.
			/// </summary>
			public bool Equals(ParameterValueCollection collection)
			{
				if (base.Count != collection.Count)
				{
					return false;
				}
				for (int i = 0; i < base.Count; i++)
				{
					RdlxReportParameterValue? rdlxReportParameterValue = base[i] as RdlxReportParameterValue;
					if (rdlxReportParameterValue == null)
					{
						return false;
					}
					if (!rdlxReportParameterValue.ParameterValue.Equals(collection[i]))
					{
						return false;
					}
				}
				return true;
			}

			public event NotifyCollectionChangedEventHandler? CollectionChanged;

			private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
			{
				this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action));
			}

			protected override void ClearItems()
			{
				base.ClearItems();
				_values.Clear();
				RaiseCollectionChanged(NotifyCollectionChangedAction.Reset);
			}

			/// <summary>
			/// The underlying collection receives a new ParameterValue copying the label and value,
			/// always appended to the end whatever the index.
			/// </summary>
			protected override void InsertItem(int index, IReportParameterValue item)
			{
				base.InsertItem(index, item);
				_values.Add(new ParameterValue
				{
					Label = item.Label,
					Value = item.Value
				});
				RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
			}

			/// <summary>
			/// Items that are not RdlxReportParameterValue throw. If the underlying collection
			/// lacks the wrapped value, nothing is removed and no event is raised.
			/// </summary>
			protected override void RemoveItem(int index)
			{
				if (!(this[index] is RdlxReportParameterValue rdlxReportParameterValue))
				{
					throw new NotSupportedException();
				}
				ParameterValue parameterValue = rdlxReportParameterValue.ParameterValue;
				if (_values.Contains(parameterValue))
				{
					base.RemoveItem(index);
					_values.Remove(parameterValue);
					RaiseCollectionChanged(NotifyCollectionChangedAction.Remove);
				}
			}

			/// <summary>
			/// Replacing an entry through the indexer is not supported.
			/// </summary>
			protected override void SetItem(int index, IReportParameterValue item)
			{
				throw new NotSupportedException("RdlxReportParameterValueCollection.SetItem");
			}
		}

		internal sealed class RdlxReportParameterValue : IReportParameterValue
		{
			public ParameterValue ParameterValue { get; private set; }

			/// <summary>
			/// Either the matching entry's Index from the available-values list, or a running count
			/// when there is no such list.
			/// </summary>
			public int Index { get; private set; }

			public string Label
			{
				get
				{
					return ParameterValue.Label;
				}
			}

			public object? Value
			{
				get
				{
					return ParameterValue.Value;
				}
			}

			public RdlxReportParameterValue(ParameterValue parameterValue)
			{
				if (parameterValue == null)
				{
					throw new ArgumentNullException("parameterValue");
				}
				ParameterValue = parameterValue;
				Index = 0;
			}

			public RdlxReportParameterValue(ParameterValue parameterValue, int index)
			{
				if (parameterValue == null)
				{
					throw new ArgumentNullException("parameterValue");
				}
				ParameterValue = parameterValue;
				Index = index;
			}

			/// <summary>
			/// Both the wrapped value and the index must match. The hash below uses only the
			/// wrapped value, which stays consistent with this.
			/// </summary>
			public override bool Equals(object? obj)
			{
				RdlxReportParameterValue? rdlxReportParameterValue = obj as RdlxReportParameterValue;
				if (rdlxReportParameterValue != null)
				{
					return ParameterValue.Equals(rdlxReportParameterValue.ParameterValue) && Index == rdlxReportParameterValue.Index;
				}
				return false;
			}

			public override int GetHashCode()
			{
				return ParameterValue.GetHashCode();
			}
		}

		private readonly Parameter _parameter;

		/// <summary>
		/// Replaced, not edited, whenever the parameter's valid values change.
		/// </summary>
		private RdlxReportParameterValueCollection _availableValues;

		private RdlxReportParameterValueCollection _values;

		private bool _selectAll;

		/// <summary>
		/// Starts as ExpectValue; the constructor overwrites it from the parameter.
		/// </summary>
		private ErrorState _state = ErrorState.ExpectValue;

		private string _extendedInfo = string.Empty;

		public string Name
		{
			get
			{
				return _parameter.Name;
			}
		}

		public ReportParameterType ParameterType
		{
			get
			{
				return ConvertDataType(_parameter.DataType);
			}
		}

		public string Prompt
		{
			get
			{
				return _parameter.Prompt;
			}
		}

		/// <summary>
		/// A multi-value parameter is never reported as nullable.
		/// </summary>
		public bool Nullable
		{
			get
			{
				if (_parameter.Nullable)
				{
					return !_parameter.MultiValue;
				}
				return false;
			}
		}

		public bool MultiLine
		{
			get
			{
				return _parameter.Multiline;
			}
		}

		public bool DateOnly
		{
			get
			{
				return _parameter.DateOnly;
			}
		}

		public bool MultiValue
		{
			get
			{
				return _parameter.MultiValue;
			}
		}

		public bool DefinesValidValues
		{
			get
			{
				return _parameter.DefinesValidValues;
			}
		}

		public bool AllowEmpty
		{
			get
			{
				return _parameter.AllowBlank;
			}
		}

		/// <summary>
		/// Setting an equal value (by object.Equals) does nothing. Otherwise the state is refreshed
		/// first, then the collections are rebuilt with defaults merged in, and then the change is
		/// announced.
		/// </summary>
		public object? Value
		{
			get
			{
				return _parameter.CurrentValue;
			}
			set
			{
				if (!object.Equals(_parameter.CurrentValue, value))
				{
					_parameter.CurrentValue = value;
					UpdateState();
					UpdateCollections(useDefault: true);
					RaisePropertyChanged<object>(() => Value);
				}
			}
		}

		public IList<IReportParameterValue> AvailableValues
		{
			get
			{
				return _availableValues;
			}
		}

		public IList<IReportParameterValue> Values
		{
			get
			{
				return _values;
			}
		}

		public ErrorState State
		{
			get
			{
				return _state;
			}
			private set
			{
				SetProperty(() => State, ref _state, value);
			}
		}

		/// <summary>
		/// Each read creates new wrappers built without defaults, so they never append defaults to
		/// the dependent parameter's values.
		/// </summary>
		public IList<IReportParameter> DependantParameters
		{
			get
			{
				return _parameter.DependentParameters.Cast<object>().Select((object param) => new RdlxReportParameter((Parameter)param, useDefault: false)).Cast<IReportParameter>()
					.ToArray();
			}
		}

		/// <summary>
		/// Reading this revalidates first, so a read can raise State and ExtendedInfo change
		/// events.
		/// </summary>
		public string ExtendedInfo
		{
			get
			{
				UpdateState();
				return _extendedInfo;
			}
			private set
			{
				SetProperty(() => ExtendedInfo, ref _extendedInfo, value);
			}
		}

		/// <summary>
		/// Runs fully even when the value is unchanged, and always clears the parameter's values
		/// first. When true, the values become just the select-all value if one exists, otherwise
		/// every valid value.
		/// </summary>
		public bool SelectAll
		{
			get
			{
				return _selectAll;
			}
			set
			{
				_parameter.Values.Clear();
				if (value)
				{
					_parameter.Values.AddRange((_parameter.SelectAllValue != null) ? new ParameterValue[1] { _parameter.SelectAllValue } : _parameter.ValidValues.Cast<ParameterValue>().ToArray());
				}
				SetProperty(() => SelectAll, ref _selectAll, value);
				UpdateState();
				UpdateCollections(value);
			}
		}

		public RdlxReportParameter(Parameter parameter)
			: this(parameter, useDefault: true)
		{
		}

		/// <summary>
		/// Available values must exist before InitValuesCollection, because value indexes are
		/// matched against them. Select-all starts false unless the parameter has a select-all
		/// value that its values already contain.
		/// </summary>
		private RdlxReportParameter(Parameter parameter, bool useDefault)
		{
			_parameter = parameter;
			_availableValues = new RdlxReportParameterValueCollection(_parameter.ValidValues);
			InitValuesCollection(useDefault);
			UpdateState();
			if (_parameter.SelectAllValue != null)
			{
				_selectAll = parameter.Values.Contains(_parameter.SelectAllValue);
			}
		}

		/// <summary>
		/// Starts from the parameter's own message. For the listed validation errors it substitutes
		/// a resource text; other validation states keep the parameter's message.
		/// </summary>
		private void UpdateState()
		{
			State = ConvertState(_parameter.State);
			ExtendedInfo = _parameter.ErrorMessage;
			switch (_parameter.ValidationState)
			{
			case ParameterValidationError.NullValueAssignedToNonNullableParameter:
			case ParameterValidationError.BlankValueAssignedToNonBlankParameter:
			case ParameterValidationError.ParameterValueIsNotValid:
				ExtendedInfo = Resources.ValidationError_ValueRequired;
				break;
			case ParameterValidationError.InvalidDataTypeForParameter:
				ExtendedInfo = Resources.ValidationError_InvalidDataType;
				break;
			case ParameterValidationError.ParameterNotValidated:
				ExtendedInfo = Resources.ValidationError_NotValidated;
				break;
			}
		}

		/// <summary>
		/// Each list is rebuilt only when it no longer matches the parameter's collection, and only
		/// the rebuilt one raises a change.
		/// </summary>
		private void UpdateCollections(bool useDefault)
		{
			if (!_availableValues.Equals(_parameter.ValidValues))
			{
				_availableValues = new RdlxReportParameterValueCollection(_parameter.ValidValues);
				RaisePropertyChanged<IList<IReportParameterValue>>(() => AvailableValues);
			}
			if (!_values.Equals(_parameter.Values))
			{
				InitValuesCollection(useDefault);
				RaisePropertyChanged<IList<IReportParameterValue>>(() => Values);
			}
		}

		/// <summary>
		/// Every item in parameters must be an RdlxReportParameter, since Cast throws otherwise.
		/// Wrappers are matched to dependent parameters by comparing their Parameter with ==. Each
		/// match rebuilds its lists, then revalidates, then announces Value.
		/// </summary>
		internal void UpdateDependentProperties(IEnumerable<IReportParameter> parameters)
		{
			if (_parameter.DependentParameters == null || _parameter.DependentParameters.Count == 0)
			{
				return;
			}
			foreach (Parameter dependentParameter in _parameter.DependentParameters.Cast<Parameter>())
			{
				foreach (RdlxReportParameter p in parameters.Cast<RdlxReportParameter>().Where((RdlxReportParameter p) => p._parameter == dependentParameter))
				{
					p.UpdateCollections(useDefault: true);
					p.UpdateState();
					p.RaisePropertyChanged<object>(() => Value);
				}
			}
		}

		/// <summary>
		/// A new handler is attached to each new collection. Any edit clears select-all. The
		/// select-all value is dropped when it sits in the parameter's values without a matching
		/// wrapper entry. For example, values [selectAll] show no entry; adding A gives 1 entry
		/// against 2 values, so selectAll is removed.
		/// </summary>
		private void InitValuesCollection(bool useDefault)
		{
			_values = new RdlxReportParameterValueCollection(_parameter.Values, useDefault ? _parameter.DefaultValues : new ParameterValueCollection(), _parameter.MultiValue, _availableValues);
			_values.CollectionChanged += delegate
			{
				_selectAll = false;
				if (_values.Count < _parameter.Values.Count && _parameter.Values.Contains(_parameter.SelectAllValue))
				{
					_parameter.Values.Remove(_parameter.SelectAllValue);
				}
				RaisePropertyChanged<bool>(() => SelectAll);
				RaisePropertyChanged<IList<IReportParameterValue>>(() => Values);
				UpdateState();
			};
		}

		/// <summary>
		/// MissingValidValue, and any state not listed, both map to ExpectValue.
		/// </summary>
		private static ErrorState ConvertState(ParameterState state)
		{
			switch (state)
			{
			case ParameterState.HasValidValue:
				return ErrorState.Ok;
			case ParameterState.HasOutstandingDependencies:
				return ErrorState.HasOutstandingDependencies;
			case ParameterState.DynamicValuesUnavailable:
				return ErrorState.DynamicValuesUnavailable;
			case ParameterState.MissingValidValue:
				return ErrorState.ExpectValue;
			default:
				return ErrorState.ExpectValue;
			}
		}

		/// <summary>
		/// Any other data type throws ArgumentOutOfRangeException, which surfaces through the
		/// ParameterType getter.
		/// </summary>
		private static ReportParameterType ConvertDataType(ExpressionParameterType type)
		{
			return type switch
			{
				ExpressionParameterType.Boolean => ReportParameterType.Bool, 
				ExpressionParameterType.String => ReportParameterType.String, 
				ExpressionParameterType.Integer => ReportParameterType.Int, 
				ExpressionParameterType.Float => ReportParameterType.Float, 
				ExpressionParameterType.DateTime => ReportParameterType.DateTime, 
				_ => throw new ArgumentOutOfRangeException("Unknown DDR datatype: " + type.ToString()), 
			};
		}
	}
}
