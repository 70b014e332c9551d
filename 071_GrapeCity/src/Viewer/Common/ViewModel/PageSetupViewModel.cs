/*
 * Adapts a PageSetupModel for a page setup dialog: its properties read and write the model's page
 * settings, layout settings and watermark, converting between stored and displayed units and
 * between enum values and localized labels. The constructor subscribes to model changes and
 * answers each by raising change notifications for the group of properties that depends on the
 * changed part, so the bound view re-reads them. Outside a design tool it also keeps a renderer
 * for the model's document and re-renders the preview page whenever the document or current page
 * index changes, while four commands move that index. Custom paper dimensions are held in their
 * own fields until they are written to the model as a new PaperSize. Margin problems are reported
 * as text through LastError rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Web;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class PageSetupViewModel : ActiveModel
    {
        private readonly PageSetupModel _model;
        private readonly IApplicationContext _context;

        /// <summary>
        /// Each map pairs a model value with its display label; setters turn a label back into a
        /// value by searching these maps, so a repeated label would resolve to whichever entry is
        /// found first.
        /// </summary>
        private readonly Dictionary<PageScalingMode, string> _pageScalesMap;
        private readonly Dictionary<PagesOrder, string> _pageOrdersMap;
        private readonly Dictionary<PaperSize, string> _paperSizesMap;
        /// <summary>
        /// Unit system of the paper size present at construction; every conversion in this class,
        /// including custom sizes created later, uses it.
        /// </summary>
        private readonly PaperSizeUnit _units;

        /// <summary>
        /// Custom dimensions in stored units; they start at 1 and only reach the model when
        /// CurrentPaperSizeName is set to the custom label.
        /// </summary>
        private double _customPaperWidth = 1;
        private double _customPaperHeight = 1;
        /// <summary>
        /// Decides whether PaperWidth and PaperHeight read the custom fields or the model's paper
        /// size.
        /// </summary>
        private bool _isCustomPaperSize;

        private PageView _previewPage;
        /// <summary>
        /// Created only when the model's document changes, so it stays null until then and always
        /// in design tools.
        /// </summary>
        private IDocumentRenderer _renderer;

        public PageSetupViewModel(PageSetupModel model, IApplicationContext context)
        {
            // Only the model is checked here; the context is first used when a document arrives.
            if (model == null)
                throw new ArgumentNullException("model");

            _model = model;
            _context = context;

            _pageScalesMap = CreatePageScalingsMap();
            _pageOrdersMap = CreatePageOrdersMap();
            _paperSizesMap = CreatePaperSizesMap(_model.PrinterSettings.PaperSizes);

            // The label lists are built once here, and the maps behind them never change
            // afterwards.
            PageScalings = _pageScalesMap.Values.ToArray();
            PageOrders = _pageOrdersMap.Values.ToArray();

            // Any page settings change can alter margins or paper size, so the margin error text
            // is re-raised along with the paper and margin properties.
            model.Observe(m => m.PageSettings, ps => ps.Listen(p =>
            {
                RefreshPageSettingsUI();
                RaisePropertyChanged(() => LastError);
            }));
            model.Observe(m => m.Watermark, w => w.Listen(_ => RefreshWatermarkUI()));
            model.Observe(m => m.LayoutSettings, ls => ls.Listen(_ => RefreshPageLayoutUI()));

            _units = model.PageSettings.PaperSize.Units;

            // A size the printer does not list is treated as custom, and its dimensions are copied
            // so the custom width and height fields show it.
            _isCustomPaperSize = !_model.PrinterSettings.PaperSizes.Contains(_model.PageSettings.PaperSize);
            if (_isCustomPaperSize)
            {
                _customPaperWidth = _model.PageSettings.PaperSize.Size.Width;
                _customPaperHeight = _model.PageSettings.PaperSize.Size.Height;
            }

            if (DesignTime.NotInDesignTool)
            {
                // A page change re-renders only once a renderer exists; the counter text and
                // command states are refreshed either way.
                model.Listen(d => d.CurrentPageIndex, () =>
                {
                    if (CurrentPageIndex != null && _renderer != null)
                    {
                        PagePreview = _renderer.RenderPage(CurrentPageIndex.Value);
                    }
                    RefreshPreviewUI();
                });

                model.Listen(m => m.Document, () =>
                {
                    // A new document needs a new paper renderer before the current page can be
                    // drawn; a null index leaves the previous preview in place.
                    _renderer = _context.CreateRenderer(model.Document, DeviceKind.Paper);
                    if (CurrentPageIndex != null)
                    {
                        PagePreview = _renderer.RenderPage((int)CurrentPageIndex);
                    }
                    RefreshPreviewUI();
                });

                // Both counts feed the counter text and the next and last commands, so a change to
                // either refreshes them.
                _model.Listen(m => m.Document, d => d.PageCount, RefreshPreviewUI);
                _model.Listen(m => m.Document, d => d.TotalPageCount, RefreshPreviewUI);
            }

            // A null index compares as false, so this command is disabled when no page is
            // selected.
            GoFirstPage = new DelegateCommand(
                () => _model.CurrentPageIndex = 0,
                () => _model.CurrentPageIndex > 0);

            GoPreviousPage = new DelegateCommand(
                () => _model.CurrentPageIndex--,
                () => _model.CurrentPageIndex != null && _model.CurrentPageIndex > 0);

            // Page indexes are zero based, so the last page is PageCount - 1; with five pages this
            // command is enabled at indexes 0 through 3.
            GoNextPage = new DelegateCommand(
                () => _model.CurrentPageIndex++,
                () => _model.CurrentPageIndex != null && _model.CurrentPageIndex < _model.Document.PageCount - 1);

            GoLastPage = new DelegateCommand(
                () => _model.CurrentPageIndex = _model.Document.PageCount - 1,
                () => _model.CurrentPageIndex != null && _model.CurrentPageIndex < _model.Document.PageCount - 1);

            model.Observe(m => m.PageSettings, p => p.Listen(_ =>
            {
                RaisePropertyChanged(() => PaperSizeIn);
                RaisePropertyChanged(() => PaperOrientation);
            }));
        }

        /// <summary>
        /// Called after document, count and page index changes, since each can change the counter
        /// text and which commands can run.
        /// </summary>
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

        /// <summary>
        /// Scaling changes decide which layout controls are enabled, so those flags are raised
        /// together with the values.
        /// </summary>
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

        /// <summary>
        /// Paper, orientation, margins and the margin maxima are raised together because the maxima
        /// follow the paper dimensions.
        /// </summary>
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
        /// The predicate always returns true, so All visits every command instead of stopping
        /// early; it only serves to call RaiseCanExecuteChanged on each one.
        /// </summary>
        private void RefreshCommandsState()
        {
            new IDelegateCommand[] {GoNextPage, GoPreviousPage, GoFirstPage, GoLastPage}
                .All(command =>
                {
                    command.RaiseCanExecuteChanged();
                    return true;
                });
        }

        #region Paper size & source

        /// <summary>
        /// Labels of the printer's sizes, with the custom entry appended last.
        /// </summary>
        public string[] PaperSizes =>
            (new List<string>(_paperSizesMap.Values.ToArray()) {BaseResources.CustomPaperName})
            .ToArray();

        public string[] PaperSourceNames => new string[]
        {
            _model.PrinterSettings.PrinterName,
        };

        public string CurrentPaperSourceName
        {
            get { return _model.PrinterSettings.PrinterName; }
            set { }
        }

        /// <summary>
        /// Reading follows the custom flag, so a custom size shows the custom label even if its
        /// dimensions match a listed size.
        /// </summary>
        public string CurrentPaperSizeName
        {
            get
            {
                if (!_isCustomPaperSize)
                    return ToString(_paperSizesMap, _model.PageSettings.PaperSize);
                else
                    return BaseResources.CustomPaperName;
            }
            // Choosing the custom label writes a new PaperSize built from the custom fields in the
            // construction-time units; any other label is looked up in the map, and First throws
            // InvalidOperationException if it is not there.
            set
            {
                _isCustomPaperSize = BaseResources.CustomPaperName == value;

                _model.PageSettings.PaperSize = _isCustomPaperSize ?
                                               new PaperSize(BaseResources.CustomPaperName, _units, new Size(_customPaperWidth, _customPaperHeight)) :
                                               FromString(_paperSizesMap, value);
            }
        }

        public string UnitsName
        {
            get { return UnitsToString(_units); }
        }

        public Size PaperSizeIn
        {
            get { return _model.PageSettings.PaperSize.GetSizeIn(); }
        }

        public Orientation PaperOrientation
        {
            get { return _model.PageSettings.PaperOrientation; }
        }

        public decimal PaperWidth
        {
            // Shows the custom width while a custom size is active and the model's width
            // otherwise, converted to user units.
            get { return (decimal)ToUserUnits(_isCustomPaperSize ? _customPaperWidth : _model.PageSettings.PaperSize.Size.Width, _units); }
            set
            {
                // Bindings may write back an unchanged value; returning here keeps that from
                // switching the page to a custom size.
                if (value == PaperWidth)
                    return;

                if (_isCustomPaperSize)
                {
                    _customPaperWidth = FromUserUnits((double) value, _units);
                }
                else
                {
                    // Leaving a listed size: the height is read while the flag is still false, so
                    // it comes from the model and the new custom size keeps it. A listed 21 x 29.7
                    // with a width of 20 typed becomes a custom 20 x 29.7 in user units.
                    _customPaperWidth = FromUserUnits((double) value, _units);
                    _customPaperHeight = FromUserUnits((double) PaperHeight, _units);
                }

                _isCustomPaperSize = true;
                // Setting the name to the custom label writes the custom size into the model,
                // which fires the page settings notifications.
                CurrentPaperSizeName = BaseResources.CustomPaperName;
            }
        }

        public decimal PaperHeight
        {
            get { return (decimal)ToUserUnits(_isCustomPaperSize ? _customPaperHeight : _model.PageSettings.PaperSize.Size.Height, _units); }
            set
            {
                if (value == PaperHeight)
                    return;

                if (_isCustomPaperSize)
                {
                    _customPaperHeight = FromUserUnits((double) value, _units);
                }
                else
                {
                    // Mirrors PaperWidth: the width is captured from the listed size before the
                    // flag turns true.
                    _customPaperHeight = FromUserUnits((double) value, _units);
                    _customPaperWidth = FromUserUnits((double) PaperWidth, _units);
                }

                _isCustomPaperSize = true;
                CurrentPaperSizeName = BaseResources.CustomPaperName;
            }
        }

        public bool IsPortrait
        {
            get { return _model.PageSettings.PaperOrientation == Orientation.Portrait; }
            // Setting false selects landscape, which lets IsLandscape delegate to this setter.
            set { _model.PageSettings.PaperOrientation = value ? Orientation.Portrait : Orientation.Landscape; }
        }

        public bool IsLandscape
        {
            get { return _model.PageSettings.PaperOrientation == Orientation.Landscape; }
            set { IsPortrait = !value; }
        }

        #region margins

        public decimal LeftMargin
        {
            get { return (decimal)ToUserUnits(_model.PageSettings.Margins.Left, _units); }
            set
            {
                var margin = _model.PageSettings.Margins;
                // Margin is replaced as a whole, keeping the other three sides; the new value is
                // converted to stored units and narrowed to float.
                _model.PageSettings.Margins = new Margin((float) FromUserUnits((double) value, _units), margin.Right, margin.Top, margin.Bottom);
                // The new margin may now reach the paper size, so the error text is re-raised.
                RaisePropertyChanged(() => LastError);
            }
        }

        public decimal RightMargin
        {
            get { return (decimal)ToUserUnits(_model.PageSettings.Margins.Right, _units); }
            set
            {
                var margin = _model.PageSettings.Margins;
                _model.PageSettings.Margins = new Margin(margin.Left, (float) FromUserUnits((double) value, _units), margin.Top, margin.Bottom);
                RaisePropertyChanged(() => LastError);
            }
        }

        public decimal TopMargin
        {
            get { return (decimal)ToUserUnits(_model.PageSettings.Margins.Top, _units); }
            set
            {
                var margin = _model.PageSettings.Margins;
                _model.PageSettings.Margins = new Margin(margin.Left, margin.Right, (float) FromUserUnits((double) value, _units), margin.Bottom);
                RaisePropertyChanged(() => LastError);
            }
        }

        public decimal BottomMargin
        {
            get { return (decimal)ToUserUnits(_model.PageSettings.Margins.Bottom, _units); }
            set
            {
                var margin = _model.PageSettings.Margins;
                _model.PageSettings.Margins = new Margin(margin.Left, margin.Right, margin.Top, (float) FromUserUnits((double) value, _units));
                RaisePropertyChanged(() => LastError);
            }
        }

        /// <summary>
        /// Each margin's upper bound is the whole paper dimension in user units; combined limits
        /// are checked only by MarginError.
        /// </summary>
        public decimal MaxLeftMargin
        {
            get { return PaperWidth; }
        }

        public decimal MaxRightMargin
        {
            get { return PaperWidth; }
        }

        public decimal MaxTopMargin
        {
            get { return PaperHeight; }
        }

        public decimal MaxBottomMargin
        {
            get { return PaperHeight; }
        }

        #endregion

        #endregion

        #region page layout

        public string[] PageScalings { get; private set; }

        /// <summary>
        /// Setting a label that is not in the scaling map throws from FromString.
        /// </summary>
        public string CurrentPageScale
        {
            get { return ToString(_pageScalesMap, _model.LayoutSettings.PageScaling); }
            set
            {
                _model.LayoutSettings.PageScaling = FromString(_pageScalesMap, value);
            }
        }

        public string[] PagesPerSheet
        {
            // Labels come from the layout's supported counts, so CurrentPagesPerSheet can parse
            // any of them.
            get { return _model.LayoutSettings.SupportedPagesPerSheet.Select(i => i.ToString()).ToArray(); }
        }

        public string CurrentPagesPerSheet
        {
            get { return _model.LayoutSettings.PagesPerSheet.ToString(); }
            // int.Parse throws FormatException for text that is not a whole number.
            set { _model.LayoutSettings.PagesPerSheet = int.Parse(value); }
        }

        public bool AdvancedLayoutControlsEnabled
        {
            get { return _model.LayoutSettings.PageScaling == PageScalingMode.MultiplePages; }
        }

        public bool MarginControlsEnabled
        {
            // True for every scaling mode except None; IsCurrentPageScaleIsNotNone computes the
            // same value.
            get { return _model.LayoutSettings.PageScaling != PageScalingMode.None; }
        }

        public bool IsCurrentPageScaleIsNotNone
        {
            get { return _model.LayoutSettings.PageScaling != PageScalingMode.None; }
        }

        public string[] PageOrders { get; private set; }

        public string CurrentPageOrder
        {
            get { return ToString(_pageOrdersMap, _model.LayoutSettings.PagesOrder);}
            set
            {
                _model.LayoutSettings.PagesOrder = FromString(_pageOrdersMap, value);
            }
        }

        public bool PrintPageBorders
        {
            get { return _model.LayoutSettings.IsPrintPageBorder; }
            set { _model.LayoutSettings.IsPrintPageBorder = value; }
        }

        public bool AutoRotatePages
        {
            get { return _model.LayoutSettings.IsAutoRotatePages; }
            set { _model.LayoutSettings.IsAutoRotatePages = value; }
        }

        #endregion

        #region Watermark

        public string WatermarkText
        {
            get { return _model.Watermark.Text; }
            set { _model.Watermark.Text = value; }
        }

        public string WatermarkFontFamily
        {
            get { return _model.Watermark.FontFamily; }
            set { _model.Watermark.FontFamily = value; }
        }

        public float WatermarkFontSizeInPoints
        {
            get { return _model.Watermark.FontSize; }
            set { _model.Watermark.FontSize = value; }
        }

        /// <summary>
        /// The colour is exchanged as one packed 32-bit ARGB integer, as produced by Color.ToArgb
        /// and read by Color.FromArgb.
        /// </summary>
        public int WatermarkColorARGB
        {
            get { return _model.Watermark.TextColor.ToArgb(); }
            set { _model.Watermark.TextColor = System.Drawing.Color.FromArgb(value); }
        }

        public decimal WatermarkRotationAngle
        {
            // The cast to int drops the fraction, so a stored angle of 45.7 reads back as 45.
            get { return (int)_model.Watermark.Angle; }
            set { _model.Watermark.Angle = (float)value; }
        }

        #endregion

        #region Preview

        public IDelegateCommand GoPreviousPage { get; private set; }
        public IDelegateCommand GoNextPage { get; private set; }
        public IDelegateCommand GoFirstPage { get; private set; }
        public IDelegateCommand GoLastPage { get; private set; }

        public int? CurrentPageIndex
        {
            get { return _model.CurrentPageIndex; }
        }

        public string CurrentPageAndCount
        {
            // Shows the one-based page number, the page count and a trailing + when the total
            // count exceeds the page count: index 2 of 5 pages with 8 in total gives 3/5+. A null
            // index prints as an empty number.
            get { return _model == null ? string.Empty : string.Format("{0}/{1}{2}", _model.CurrentPageIndex + 1, _model.Document.PageCount, ((_model.Document.TotalPageCount > _model.Document.PageCount)&&(_model.Document.TotalPageCount != null)&&(_model.Document.TotalPageCount != null)? "+": "")); }
            set
            {
                if (CurrentPageAndCount == value)
                    return;

                // Only the text before the first slash is used, so typing 7/10 or just 7 selects
                // index 6.
                var val = value.Split('/')[0];

                int pageNumber;
                if (int.TryParse(val, out pageNumber))
                {
                    // Any exception from the model is swallowed; the notification below then makes
                    // the view re-read the model's actual page.
                    try
                    {
                        _model.CurrentPageIndex = pageNumber - 1;
                    }
                    catch { }
                }
                RaisePropertyChanged(() => CurrentPageAndCount);
            }
        }
        #endregion

        #region Last Error Message

        /// <summary>
        /// Checks run in order and the first failure wins: each side alone against its paper
        /// dimension, then each pair combined. With a width of 21, left 10 and right 12 each pass
        /// but sum to 22, giving the left and right message. Empty means the margins fit.
        /// </summary>
        private string MarginError
        {
            get
            {
                if (LeftMargin >= PaperWidth)
                    return BaseResources.MarginError_Left;
                if (RightMargin >= PaperWidth)
                    return BaseResources.MarginError_Right;
                if (TopMargin >= PaperHeight)
                    return BaseResources.MarginError_Top;
                if (BottomMargin >= PaperHeight)
                    return BaseResources.MarginError_Bottom;
                if ((LeftMargin + RightMargin) >= PaperWidth)
                    return BaseResources.MarginError_LeftAndRight;
                if ((TopMargin + BottomMargin) >= PaperHeight)
                    return BaseResources.MarginError_TopAndBottom;

                return string.Empty;
            }
        }

        /// <summary>
        /// Margin errors are the only source, so this is empty whenever MarginError is.
        /// </summary>
        public string LastError
        {
            get
            {
                var error = MarginError;
                if (error != string.Empty)
                    return error;

                return string.Empty;
            }
        }

        #endregion

        public DocumentModel OriginalDocument { get; set; }
        public ReportModelBase ReportModel { get; set; }

        public PageView PagePreview
        {
            get { return _previewPage; }
            // SetProperty stores the page and raises the change notification for the view.
            set { SetProperty(() => PagePreview, ref _previewPage, value); }
        }

        #region helpers

        /// <summary>
        /// Metric stored values are ten times the displayed ones, so a stored 297 shows as 29.7; US
        /// values pass through unchanged.
        /// </summary>
        private static double ToUserUnits(double original, PaperSizeUnit paperUnit)
        {
            return paperUnit == PaperSizeUnit.Metric ? original / 10f : original;
        }

        private static double FromUserUnits(double userValue, PaperSizeUnit paperUnit)
        {
            return paperUnit == PaperSizeUnit.Metric ? userValue * 10f : userValue;
        }

        /// <summary>
        /// Linear search on key equality; First throws InvalidOperationException if the value is
        /// absent.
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
                {PagesOrder.VerticalReversed, BaseResources.PageOrder_VerticalReversed},
            };
        }

        /// <summary>
        /// Labels combine name, both dimensions in user units and the unit name, so a metric size
        /// named Sheet stored as 210 by 297 gives Sheet (21 x 29.7 followed by the centimetre
        /// label. Add throws ArgumentException if the printer lists an equal size twice.
        /// </summary>
        private static Dictionary<PaperSize, string> CreatePaperSizesMap(IEnumerable<PaperSize> paperSizes)
        {
            return paperSizes.Aggregate(new Dictionary<PaperSize, string>(), (dictionary, item) =>
            {
                dictionary.Add(item, string.Format("{0} ({1} x {2} {3})", 
                    item.Name, ToUserUnits(item.Size.Width,  item.Units), ToUserUnits(item.Size.Height, item.Units), UnitsToString(item.Units)));
                return dictionary;
            });
        }

        private enum RotationRange
        {
            All,
            Current,
            Specific
        }

        /// <summary>
        /// Any unit other than US or Metric throws, and this runs for every listed paper size
        /// during construction.
        /// </summary>
        private static string UnitsToString(PaperSizeUnit unit)
        {
            switch (unit)
            {
                case PaperSizeUnit.US:
                    return BaseResources.MeasureUnit_Inch;
                case PaperSizeUnit.Metric:
                    return BaseResources.MeasureUnit_Cantimeter;
                default:
                    throw new ArgumentOutOfRangeException("unit");
            }
        }

        #endregion
    }
}
