/*
 * Exposes page setup settings (paper size, orientation, margins, page scaling and order,
 * watermark) and a one-page print preview as bindable properties over a PageSetupModel. Getters
 * read the model directly, and setters write back to it. The constructor subscribes to the model
 * so that each change in page settings, layout, watermark, current page or document re-raises the
 * matching property and command notifications. Paper dimensions and margins pass through
 * ToUserUnits and FromUserUnits, so the UI sees display units while the model keeps its own. A
 * custom paper size is tracked locally until it is pushed to the model as a new PaperSize.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.Viewer.Common;
using GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class PageSetupViewModel : ActiveModel
	{
		#region Enums
		private enum RotationRange
		{
			All,
			Current,
			Specific
		}
		#endregion

		private readonly PageSetupModel _model;
		private readonly IApplicationContext _context;

		private readonly Dictionary<PageScalingMode, string> _pageScalesMap;
		private readonly Dictionary<PagesOrder, string> _pageOrdersMap;

		/// <summary>
		/// Maps each printer-supplied paper size to a display label; built once in the constructor,
		/// so later printer changes are not reflected.
		/// </summary>
		private readonly Dictionary<PaperSize, string> _paperSizesMap;
		/// <summary>
		/// Fixed at construction from the initial paper size; every later conversion and every
		/// custom PaperSize uses these units.
		/// </summary>
		private readonly PaperSizeUnit _units;

		/// <summary>
		/// Custom dimensions in model units; they only take effect when _isCustomPaperSize is true.
		/// </summary>
		private double _customPaperWidth = 1;
		private double _customPaperHeight = 1;
		/// <summary>
		/// True when the current paper size is not one of the printer's sizes; this relies on
		/// PaperSize equality in Contains.
		/// </summary>
		private bool _isCustomPaperSize;

		private PageView _previewPage;
		private IDocumentRenderer _renderer;

		public PageSetupViewModel(PageSetupModel model, IApplicationContext context)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}

			_model = model;
			_context = context;

			_pageScalesMap = CreatePageScalingsMap();
			_pageOrdersMap = CreatePageOrdersMap();
			_paperSizesMap = CreatePaperSizesMap(_model.PrinterSettings.PaperSizes);

			PageScalings = _pageScalesMap.Values.ToArray();
			PageOrders = _pageOrdersMap.Values.ToArray();

			// Notifies LastError together with the page settings, because the margin error depends
			// on both paper size and margins.
			model.Observe(m => m.PageSettings, ps => ps.Listen(_ =>
				{
					RefreshPageSettingsUI();
					RaisePropertyChanged(() => LastError);
				}));

			model.Observe(m => m.Watermark, w => w.Listen(_ => RefreshWatermarkUI()));
			model.Observe(m => m.LayoutSettings, ls => ls.Listen(_ => RefreshPageLayoutUI()));

			_units = model.PageSettings.PaperSize.Units;
			// A size loaded from the model that the printer does not list starts in custom mode,
			// seeded with that size's own dimensions.
			_isCustomPaperSize = !_model.PrinterSettings.PaperSizes.Contains(_model.PageSettings.PaperSize);
			if (_isCustomPaperSize)
			{
				_customPaperWidth = _model.PageSettings.PaperSize.Size.Width;
				_customPaperHeight = _model.PageSettings.PaperSize.Size.Height;
			}

			// Rendering and page tracking are wired up only at run time, never inside a design
			// tool.
			if (DesignModeDetector.NotInDesignTool)
			{
				model.Listen(m => m.CurrentPageIndex, () =>
				{
					if (model.CurrentPageIndex != null && _renderer != null)
					{
						PagePreview = _renderer.RenderPage(model.CurrentPageIndex.Value);
					}
					RefreshPreviewUI();
				});

				model.Listen(m => m.Document, () =>
				{
					// A new document replaces the renderer and immediately renders the current
					// page, if there is one.
					_renderer = _context.CreateRenderer(model.Document, DeviceKind.Paper);
					if (model.CurrentPageIndex != null)
						PagePreview = _renderer.RenderPage(model.CurrentPageIndex.Value);

					RefreshPreviewUI();
				});

				_model.Listen(m => m.Document, d => d.PageCount, RefreshPreviewUI);
				_model.Listen(m => m.Document, d => d.TotalPageCount, RefreshPreviewUI);
			}

			// Navigation commands change the model's index; the CurrentPageIndex listener then
			// re-renders the preview and re-evaluates these predicates.
			GoFirstPage = new DelegateCommand(() => _model.CurrentPageIndex = 0, () => _model.CurrentPageIndex != null && _model.CurrentPageIndex.Value > 0);
			GoPreviousPage = new DelegateCommand(() => _model.CurrentPageIndex -= 1, () => _model.CurrentPageIndex != null && _model.CurrentPageIndex > 0);
			GoNextPage = new DelegateCommand(() => _model.CurrentPageIndex += 1, () => _model.CurrentPageIndex != null && _model.CurrentPageIndex < _model.Document.PageCount - 1);
			GoLastPage = new DelegateCommand(() => _model.CurrentPageIndex = _model.Document.PageCount - 1,
				() => _model.Document.PageCount != null && _model.CurrentPageIndex < model.Document.PageCount - 1);

			model.Observe(m => m.PageSettings, p => p.Listen(_ =>
				{
					RaisePropertyChanged(() => PaperSizeIn);
					RaisePropertyChanged(() => PaperOrientation);
				}));
		}

		private void RefreshPreviewUI()
		{
			RaisePropertyChanged(() => CurrentPageAndCount);
			RefreshCommandsState();
		}

		private void RefreshWatermarkUI()
		{
			RaisePropertyChanged(() => WatermarkText);
			RaisePropertyChanged(() => WatermarkFontFamily);
			RaisePropertyChanged(() => WatermarkRotationAngle);
			RaisePropertyChanged(() => WatermarkFontSizeInPoints);
			RaisePropertyChanged(() => WatermarkColorARGB);
		}

		private void RefreshPageLayoutUI()
		{
			RaisePropertyChanged(() => CurrentPageScale);
			RaisePropertyChanged(() => CurrentPageOrder);
			RaisePropertyChanged(() => CurrentPagesPerSheet);
			RaisePropertyChanged(() => AdvancedLayoutControlsEnabled);
			RaisePropertyChanged(() => MarginControlsEnabled);
			RaisePropertyChanged(() => PrintPageBorders);
			RaisePropertyChanged(() => AutoRotatePages);
			RaisePropertyChanged(() => IsCurrentPageScaleIsNotNone);
		}

		private void RefreshPaperUI()
		{
			RaisePropertyChanged(() => PaperHeight);
			RaisePropertyChanged(() => PaperWidth);
			RaisePropertyChanged(() => CurrentPaperSizeName);
		}

		private void RefreshPageSettingsUI()
		{
			RefreshPaperUI();

			RaisePropertyChanged(() => IsPortrait);
			RaisePropertyChanged(() => IsLandscape);

			RaisePropertyChanged(() => LeftMargin);

			RaisePropertyChanged(() => RightMargin);

			RaisePropertyChanged(() => TopMargin);

			RaisePropertyChanged(() => BottomMargin);

			RaisePropertyChanged(() => MaxBottomMargin);
			RaisePropertyChanged(() => MaxLeftMargin);
			RaisePropertyChanged(() => MaxRightMargin);
			RaisePropertyChanged(() => MaxTopMargin);
		}

		/// <summary>
		/// All is used only to iterate: the lambda always returns true, so every command raises
		/// CanExecuteChanged.
		/// </summary>
		private void RefreshCommandsState()
		{
			IDelegateCommand[] commands = { GoNextPage, GoPreviousPage, GoFirstPage, GoLastPage };
			commands.All(command =>
			{
				command.RaiseCanExecuteChanged();
				return true;
			});
		}
		#region Common

		#region Stubs
		/// <summary>
		/// Standard labels in dictionary order, with the custom entry appended last.
		/// </summary>
		public string[] PaperSizes
		{
			get
			{
				{
					string[] stdPaperSizes = _paperSizesMap.Values.ToArray();
					List<string> paperSizes = new List<string>(stdPaperSizes);
					paperSizes.Add(BaseResources.CustomPaperName);
					return paperSizes.ToArray();
				}
			}
		}

		public string[] PaperSourceNames
		{
			get
			{
				return new[] { _model.PrinterSettings.PrinterName};
			}
		}

		public string CurrentPaperSourceName
		{
			get
			{
				return _model.PrinterSettings.PrinterName;
			}
			set
			{
			}
		}

		public string CurrentPaperSizeName
		{
			get
			{
				if (_isCustomPaperSize == false)
				{
					return ToString(_paperSizesMap, _model.PageSettings.PaperSize);
				}
				return BaseResources.CustomPaperName;
			}
			set
			{
				// Choosing the custom label builds a fresh PaperSize from the stored custom
				// dimensions; any other label must match a map value exactly, or First throws.
				_isCustomPaperSize = BaseResources.CustomPaperName == value;
				_model.PageSettings.PaperSize = _isCustomPaperSize
					? new PaperSize(BaseResources.CustomPaperName, _units, new Size(_customPaperWidth, _customPaperHeight))
					: FromString(_paperSizesMap, value);
			}
		}

		public string UnitsName
		{
			get
			{
				return UnitsToString(_units);
			}
		}

		public Size PaperSizeIn { get { return _model.PageSettings.PaperSize.GetSizeIn(); } }

		public Orientation PaperOrientation
		{
			get
			{
				return _model.PageSettings.PaperOrientation;
			}
		}
		public decimal PaperWidth
		{
			get
			{
				// Custom mode reports the locally stored width rather than the model's size.
				return (decimal)ToUserUnits(_isCustomPaperSize ? _customPaperWidth : _model.PageSettings.PaperSize.Size.Width, _units);
			}

			set
			{
				// Writing back an unchanged value returns early, so a binding refresh cannot
				// switch a standard size into custom mode.
				if (value == PaperWidth)
				{
					return;
				}

				if (_isCustomPaperSize == false)
				{
					_customPaperWidth = FromUserUnits((double)value, _units);
					// Switching from a standard size copies the current height as well, and it
					// must be read before the flag flips, while PaperHeight still reports the
					// standard size. Example: a 210 by 297 standard size whose width is set to 200
					// becomes custom at 200 by 297.
					_customPaperHeight = FromUserUnits((double)PaperHeight, _units);
				}
				else
				{
					_customPaperWidth = FromUserUnits((double)value, _units);
				}

				_isCustomPaperSize = true;
				// Assigning the custom name pushes the new PaperSize to the model, whose
				// page-settings listener then refreshes the paper and margin properties.
				CurrentPaperSizeName = BaseResources.CustomPaperName;
			}
		}
		public decimal PaperHeight
		{
			get
			{
				return (decimal)ToUserUnits(_isCustomPaperSize ? _customPaperHeight : _model.PageSettings.PaperSize.Size.Height, _units);
			}

			set
			{
				if (value == PaperHeight)
				{
					return;
				}

				if (_isCustomPaperSize == false)
				{
					_customPaperHeight = FromUserUnits((double)value, _units);
					// Mirrors PaperWidth: the current width is captured while the standard size is
					// still reported.
					_customPaperWidth = FromUserUnits((double)PaperWidth, _units);
				}
				else
				{
					_customPaperHeight = FromUserUnits((double)value, _units);
				}

				_isCustomPaperSize = true;
				CurrentPaperSizeName = BaseResources.CustomPaperName;
			}
		}
		public bool IsPortrait
		{
			get
			{
				return _model.PageSettings.PaperOrientation == Orientation.Portrait;
			}

			set
			{
				_model.PageSettings.PaperOrientation = value ? Orientation.Portrait : Orientation.Landscape;
			}
        }

		public bool IsLandscape
		{
			get
			{
				return _model.PageSettings.PaperOrientation == Orientation.Landscape;
			}

			set
			{
				// Setting either flag updates the single orientation value; false here means
				// portrait.
				IsPortrait = !value;
			}
		}

		public decimal LeftMargin
		{
			get
			{
				return (decimal)ToUserUnits(_model.PageSettings.Margins.Left, _units);
			}
			set
			{
				// Margin is rebuilt with only the left side changed; LastError is raised so that
				// the validation message updates at once.
				var margins = _model.PageSettings.Margins;
				_model.PageSettings.Margins = new Margin((float)FromUserUnits((double)value, _units),
					margins.Right, margins.Top, margins.Bottom);

				RaisePropertyChanged(() => LastError);
			}
		}

		public decimal RightMargin
		{
			get
			{
				return (decimal)ToUserUnits(_model.PageSettings.Margins.Right, _units);
			}
			set
			{
				var margins = _model.PageSettings.Margins;
				_model.PageSettings.Margins = new Margin(margins.Left,
					(float)FromUserUnits((double)value, _units), margins.Top, margins.Bottom);

				RaisePropertyChanged(() => LastError);
			}
		}

		public decimal TopMargin
		{
			get
			{
				return (decimal)ToUserUnits(_model.PageSettings.Margins.Top, _units);
			}
			set
			{
				var margins = _model.PageSettings.Margins;
				_model.PageSettings.Margins = new Margin(margins.Left, margins.Right,
					(float)FromUserUnits((double)value, _units), margins.Bottom);

				RaisePropertyChanged(() => LastError);
			}
		}

		public decimal BottomMargin
		{
			get
			{
				return (decimal)ToUserUnits(_model.PageSettings.Margins.Bottom, _units);
			}
			set
			{
				var margins = _model.PageSettings.Margins;
				_model.PageSettings.Margins = new Margin(margins.Left, margins.Right, margins.Top,
					(float)FromUserUnits((double)value, _units));

				RaisePropertyChanged(() => LastError);
			}
		}

		/// <summary>
		/// Each margin's upper bound is the full paper dimension along its axis; combined limits
		/// are checked in MarginError.
		/// </summary>
		public decimal MaxLeftMargin { get { return PaperWidth; } }
		public decimal MaxRightMargin { get { return PaperWidth; } }
		public decimal MaxTopMargin { get { return PaperHeight; } }
		public decimal MaxBottomMargin { get { return PaperHeight; } }

		public string[] PageScalings { get; private set; }
		public string CurrentPageScale
		{
			get
			{
				return ToString(_pageScalesMap, _model.LayoutSettings.PageScaling);
			}

			set
			{
				_model.LayoutSettings.PageScaling = FromString(_pageScalesMap, value);
			}
		}

		public string[] PagesPerSheet
		{
			get
			{
				return _model.LayoutSettings.SupportedPagesPerSheet.Select(i => i.ToString()).ToArray();
			}
		}

		public string CurrentPagesPerSheet
		{
			get
			{
				return _model.LayoutSettings.PagesPerSheet.ToString();
			}

			set
			{
				// int.Parse throws FormatException on text that is not a number; the values
				// normally come from PagesPerSheet.
				_model.LayoutSettings.PagesPerSheet = int.Parse(value);
			}
		}

		public bool AdvancedLayoutControlsEnabled
		{
			get
			{
				// The pages-per-sheet and page-order controls apply only to the multiple-pages
				// scaling mode.
				return _model.LayoutSettings.PageScaling == PageScalingMode.MultiplePages;
			}
		}

		public bool MarginControlsEnabled
		{
			get
			{
				return _model.LayoutSettings.PageScaling != PageScalingMode.None;
			}
		}

		public bool IsCurrentPageScaleIsNotNone
		{
			get
			{
				return _model.LayoutSettings.PageScaling != Common.Model.PageSetup.PageScalingMode.None;
			}
		}

		public string[] PageOrders { get; private set; }
		public string CurrentPageOrder
		{
			get
			{
				return ToString(_pageOrdersMap, _model.LayoutSettings.PagesOrder);
			}

			set
			{
				_model.LayoutSettings.PagesOrder = FromString(_pageOrdersMap, value);
			}
		}

		public bool PrintPageBorders
		{
			get
			{
				return _model.LayoutSettings.IsPrintPageBorder;
			}

			set
			{
				_model.LayoutSettings.IsPrintPageBorder = value;
			}
		}

		public bool AutoRotatePages
		{
			get
			{
				return _model.LayoutSettings.IsAutoRotatePages;
			}

			set
			{
				_model.LayoutSettings.IsAutoRotatePages = value;
			}
		}

		public string WatermarkText
		{
			get
			{
				return _model.Watermark.Text;
			}

			set
			{
				_model.Watermark.Text = value;
			}
		}

		public string WatermarkFontFamily
		{
			get
			{
				return _model.Watermark.FontFamily;
			}

			set
			{
				_model.Watermark.FontFamily = value;
			}
		}

		public float WatermarkFontSizeInPoints
		{
			get
			{
				return _model.Watermark.FontSize;
			}

			set
			{
				_model.Watermark.FontSize = value;
			}
		}

		public int WatermarkColorARGB
		{
			get
			{
				return _model.Watermark.TextColor.ToArgb();
			}

			set
			{
				_model.Watermark.TextColor = Color.FromArgb(value);
			}
		}

		public decimal WatermarkRotationAngle
		{
			get
			{
				// The int cast truncates the angle, so 45.7 is shown as 45.
				return (int)_model.Watermark.Angle;
			}

			set
			{
				_model.Watermark.Angle = (float)value;
			}
		}
		#endregion

		public IDelegateCommand GoPreviousPage { get; private set; }
		public IDelegateCommand GoNextPage { get; private set; }
		public IDelegateCommand GoFirstPage { get; private set; }
		public IDelegateCommand GoLastPage { get; private set; }

		/// <summary>
		/// Zero-based and null when there is no current page; CurrentPageAndCount presents it as
		/// one-based.
		/// </summary>
		public int? CurrentPageIndex
		{
			get
			{
				return _model.CurrentPageIndex;
			}
		}

		public string CurrentPageAndCount
		{
			get
			{
				if (_model == null)
				{
					return string.Empty;
				}

				// A "+" marks that the document reports more total pages than counted pages.
				// Example: index 2, PageCount 10, TotalPageCount 12 gives "3/10+".
				string and = _model.Document.TotalPageCount > _model.Document.PageCount ? "+" : "";
				return string.Format("{0}/{1}{2}", _model.CurrentPageIndex + 1, _model.Document.PageCount, and);
			}
			set
			{
				if (CurrentPageAndCount == value)
				{
					return;
				}

				// Only the text before the first '/' is parsed, as a one-based page number, so
				// "5/10" and "5" both go to index 4.
				value = value.Split('/')[0];
				int page;
				if (Int32.TryParse(value, out page))
				{
					// Any exception from the model's index setter is discarded; the notification
					// below then re-syncs the text with the model's actual index.
					try
					{
						var pageIndex = page - 1;
						_model.CurrentPageIndex = pageIndex;
					}
					catch
					{
					}
				}
				RaisePropertyChanged(() => CurrentPageAndCount);
			}
		}
		#endregion

		#region Private
		/// <summary>
		/// Returns the first failing check in the order below, or an empty string. Single sides are
		/// tested before pairs. Example: width 21 with left 12 and right 10 passes both single
		/// checks, but the sum of 22 is at least 21, so it yields the left-and-right error.
		/// </summary>
		private string MarginError
		{
			get
			{
				if (LeftMargin >= PaperWidth)
				{
					return BaseResources.MarginError_Left;
				}
				if (RightMargin >= PaperWidth)
				{
					return BaseResources.MarginError_Right;
				}
				if (TopMargin >= PaperHeight)
				{
					return BaseResources.MarginError_Top;
				}
				if (BottomMargin >= PaperHeight)
				{
					return BaseResources.MarginError_Bottom;
				}
				if (LeftMargin + RightMargin >= PaperWidth)
				{
					return BaseResources.MarginError_LeftAndRight;
				}
				if (TopMargin + BottomMargin >= PaperHeight)
				{
					return BaseResources.MarginError_TopAndBottom;
				}
				return string.Empty;
			}
		}

		public string LastError
		{
			get
			{
				string error = MarginError;
				return error == string.Empty ? string.Empty : String.Format("{0}", error);
			}
		}
		#endregion

		public DocumentModel OriginalDocument { get; set; }

		public ReportModelBase ReportModel { get; set; }

		public PageView PagePreview
		{
			get
			{
				return _previewPage;
			}
			set
			{
				SetProperty(() => PagePreview, ref _previewPage, value);
			}
		}

		/// <summary>
		/// Metric model values are divided by 10 for display, so 297 becomes 29.7; US values pass
		/// through unchanged. FromUserUnits is the exact inverse.
		/// </summary>
		private static double ToUserUnits(double original, PaperSizeUnit paperUnit)
		{
			if (PaperSizeUnit.Metric == paperUnit)
			{
				return original / 10;
			}
			return original;
		}

		private static double FromUserUnits(double userValue, PaperSizeUnit paperUnit)
		{
			if (PaperSizeUnit.Metric == paperUnit)
			{
				return userValue * 10;
			}

			return userValue;
		}

		#region Common
		/// <summary>
		/// Linear search through the map; First throws InvalidOperationException when nothing
		/// matches.
		/// </summary>
		private static string ToString<T>(Dictionary<T, string> dictionary, T value)
		{
			return dictionary.First(i => i.Key.Equals(value)).Value;
		}

		private static T FromString<T>(Dictionary<T, string> dictionary, string value)
		{
			return dictionary.First(i => i.Value == value).Key;
		}

		private static Dictionary<PageScalingMode, string> CreatePageScalingsMap()
		{
			return new Dictionary<PageScalingMode, string>
			       	{
			       		{PageScalingMode.None, BaseResources.PageScaling_None},
			       		{PageScalingMode.FitToPrintableArea, BaseResources.PageScaling_FitToPrintableArea},
			       		{PageScalingMode.ShrinkToPrintableArea, BaseResources.PageScaling_ShrinkToPrintableArea},
			       		{PageScalingMode.MultiplePages, BaseResources.PageScaling_MultiplePages},
			       		{PageScalingMode.Booklet, BaseResources.PageScaling_Booklet},
			       	};
		}

		private static Dictionary<PagesOrder, string> CreatePageOrdersMap()
		{
			return new Dictionary<PagesOrder, string>
			       	{
			       		{PagesOrder.Horizontal, BaseResources.PageOrder_Horizontal},
			       		{PagesOrder.HorizontalReversed, BaseResources.PageOrder_HorizontalReversed},
			       		{PagesOrder.Vertical, BaseResources.PageOrder_Vertical},
			       		{PagesOrder.VerticalReversed, BaseResources.PageOrder_VerticalReversed}
			       	};
		}

		/// <summary>
		/// Labels take the form "Name (width x height unit)" in display units. Dictionary.Add
		/// throws ArgumentException if the printer lists two equal paper sizes.
		/// </summary>
		private static Dictionary<PaperSize, string> CreatePaperSizesMap(IEnumerable<PaperSize> paperSizes)
		{
			return paperSizes.Aggregate(
				new Dictionary<PaperSize, string>(),
				delegate(Dictionary<PaperSize, string> dictionary, PaperSize item)
					{
						dictionary.Add(item, string.Format("{0} ({1} x {2} {3})", item.Name, ToUserUnits(item.Size.Width, item.Units), ToUserUnits(item.Size.Height, item.Units), UnitsToString(item.Units)));
						return dictionary;
					});
		}

		private static string UnitsToString(PaperSizeUnit unit)
		{
			switch (unit)
			{
				case PaperSizeUnit.US:
					return BaseResources.MeasureUnit_Inch;
				case PaperSizeUnit.Metric:
					return BaseResources.MeasureUnit_Cantimeter;
				default:
					// Only US and Metric have a label; any other unit throws, including during the
					// map building in the constructor.
					throw new ArgumentOutOfRangeException("unit");
			}
		}

		#endregion
	}
}
