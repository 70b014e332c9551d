/*
 * Presents a report's page setup as a bindable WPF view model: paper size and orientation,
 * margins, layout, watermark and a paged preview. All values live in the wrapped PageSetupModel,
 * and the properties read and write them directly. Subscriptions made in the constructor raise
 * property-change notifications whenever the model's page, layout or watermark settings change.
 * When the document or current page changes, the preview is re-rendered through a renderer
 * obtained from the application context. Lengths are stored in model units and shown in user
 * units: Metric values appear as one tenth of the stored number, and US values are unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Properties;
using Color = System.Drawing.Color;
using Orientation = GrapeCity.Viewer.Common.Model.PageSetup.Orientation;

namespace GrapeCity.Viewer.Common.ViewModel
{
  public class PageSetupViewModel : ActiveModel
  {
    #region Local nested classes

    private enum RotationRange
    {
      All = 0,
      Current,
      Specific
    }

    #endregion

    #region Fields

    /// <summary>
    /// The single source of truth; almost every public property reads from or writes to it.
    /// </summary>
    private readonly PageSetupModel _model;
    /// <summary>
    /// Maps each printer paper size to its display label, for example "Name (21 x 29.7 cm)". The
    /// reverse lookup in FromString depends on labels being distinct.
    /// </summary>
    private readonly Dictionary<PaperSize, string> _paperSizesMap;

    /// <summary>
    /// Fixed at construction from the current paper size's units; every later conversion and every
    /// new custom PaperSize uses it.
    /// </summary>
    private readonly PaperSizeUnit _units;

    /// <summary>
    /// Custom dimensions in stored units. They are kept while a preset is selected, so choosing
    /// Custom again restores the last custom size.
    /// </summary>
    private double _customPaperWidth = 1;
    private double _customPaperHeight = 1;
    private bool _isCustomPaperSize;
    private PageView _previewPage;
    private IDocumentRenderer _renderer;
    private readonly IApplicationContext _context;
    #endregion

    #region Constructor

    public PageSetupViewModel( PageSetupModel model, IApplicationContext context )
    {
      if( model == null )
        throw new ArgumentNullException( "model" );

      _model = model;
      _context = context;
      // Built before the custom-size check below, which compares the current size against this
      // same printer list.
      _paperSizesMap = CreatePaperSizesMap( _model.PrinterSettings.PaperSizes );

      // Any change inside PageSettings refreshes all paper and margin bindings and re-evaluates
      // the margin validation message.
      model.Observe( m => m.PageSettings, ps => ps.Listen( _ => {
        RefreshPageSettingsUI();
        RaisePropertyChanged( () => LastError );
      } ) );
      model.Observe( m => m.Watermark, w => w.Listen( _ => RefreshWatermarkUI() ) );
      model.Observe( m => m.LayoutSettings, ls => ls.Listen( _ => RefreshPageLayoutUI() ) );
      _units = model.PageSettings.PaperSize.Units;
      // A size counts as custom only when the printer's list has no entry equal to it, using
      // PaperSize equality.
      _isCustomPaperSize = !_model.PrinterSettings.PaperSizes.Contains( _model.PageSettings.PaperSize );
      if( _isCustomPaperSize )
      {
        _customPaperWidth = _model.PageSettings.PaperSize.Size.Width;
        _customPaperHeight = _model.PageSettings.PaperSize.Size.Height;
      }

      // Rendering subscriptions are skipped in a designer, where no document or renderer is
      // available.
      if( DesignModeDetector.NotInDesignTool )
      {
        model.Listen( m => m.CurrentPageIndex, () =>
        {
          if( model.CurrentPageIndex != null && _renderer != null)
            PagePreview = _renderer.RenderPage( model.CurrentPageIndex.Value );

          RefreshPreviewUI();
        } );
        // A new document needs a new renderer bound to paper output before the current page can be
        // previewed again.
        model.Listen( m => m.Document, () =>
        {
          _renderer = _context.CreateRenderer( model.Document, DeviceKind.Paper );
          if( model.CurrentPageIndex != null )
            PagePreview = _renderer.RenderPage( model.CurrentPageIndex.Value );

          RefreshPreviewUI();
        });
        // Page counts can change while a document is still being generated, so the counter text
        // and navigation buttons are refreshed.
        _model.Listen( m => m.Document, d => d.PageCount, RefreshPreviewUI );
        _model.Listen( m => m.Document, d => d.TotalPageCount, RefreshPreviewUI );
      }
      // With CurrentPageIndex null, the lifted comparisons return false, so every navigation
      // command is disabled.
      GoFirstPage = new DelegateCommand( () => _model.CurrentPageIndex = 0, () => _model.CurrentPageIndex > 0 );
      GoPreviousPage = new DelegateCommand( () => _model.CurrentPageIndex = _model.CurrentPageIndex - 1, () => _model.CurrentPageIndex > 0 );
      GoNextPage = new DelegateCommand( () => _model.CurrentPageIndex = _model.CurrentPageIndex + 1, () => _model.CurrentPageIndex < (_model.Document.PageCount - 1) );
      // The explicit null check on PageCount keeps the target page from being computed from an
      // unknown count.
      GoLastPage = new DelegateCommand( () => _model.CurrentPageIndex = _model.Document.PageCount - 1, () => _model.Document.PageCount != null && _model.CurrentPageIndex < _model.Document.PageCount - 1);

      // Also keeps the size-in and orientation bindings current whenever PageSettings changes.
      _model.Observe( m => m.PageSettings, p => p.Listen( _ =>
      {
        RaisePropertyChanged( () => PaperSizeIn );
        RaisePropertyChanged( () => PaperOrientation );
      } ) );
    }

    #endregion

    #region Event handlers

    private void RefreshPreviewUI()
    {
      RaisePropertyChanged( () => CurrentPageAndCount );
      RefreshCommandsState();
    }

    private void RefreshWatermarkUI()
    {
      RaisePropertyChanged( () => WatermarkText );
      RaisePropertyChanged( () => WatermarkFontFamily );
      RaisePropertyChanged( () => WatermarkRotationAngle );
      RaisePropertyChanged( () => WatermarkFontSizeInPoints );
      RaisePropertyChanged( () => WatermarkColorARGB );
    }

    private void RefreshPageLayoutUI()
    {
      RaisePropertyChanged( () => CurrentPageScale );
      RaisePropertyChanged( () => CurrentPageOrder );
      RaisePropertyChanged( () => CurrentPagesPerSheet );
      RaisePropertyChanged( () => AdvancedLayoutControlsEnabled );
      RaisePropertyChanged( () => MarginControlsEnabled );
      RaisePropertyChanged( () => PrintPageBorders );
      RaisePropertyChanged( () => AutoRotatePages );
      RaisePropertyChanged( () => IsCurrentPageScaleIsNotNone );
    }

    private void RefreshPaperUI()
    {
      RaisePropertyChanged( () => PaperHeight );
      RaisePropertyChanged( () => PaperWidth );
      RaisePropertyChanged( () => CurrentPaperSizeName );
    }

    private void RefreshPageSettingsUI()
    {
      RefreshPaperUI();
      RaisePropertyChanged( () => IsPortrait );
      RaisePropertyChanged( () => IsLandscape );
      RaisePropertyChanged( () => LeftMargin );
      RaisePropertyChanged( () => RightMargin );
      RaisePropertyChanged( () => TopMargin );
      RaisePropertyChanged( () => BottomMargin );
      RaisePropertyChanged( () => MaxBottomMargin );
      RaisePropertyChanged( () => MaxLeftMargin );
      RaisePropertyChanged( () => MaxRightMargin );
      RaisePropertyChanged( () => MaxTopMargin );
    }

    private void RefreshCommandsState()
    {
      // All is used only to visit each command; the lambda always returns true, so none is
      // skipped.
      new[] { GoNextPage, GoPreviousPage, GoFirstPage, GoLastPage }.All( command =>
      {
        command.RaiseCanExecuteChanged();
        return true;
      });
    }
    #endregion


    #region Public properties

    public string[] PaperSizes
    {
      // The custom entry is appended last, after the printer sizes in map order.
      get { return new List<string>(_paperSizesMap.Values.ToArray()) { BaseResources.CustomPaperName }.ToArray(); }
    }

    public string[] PaperSourceNames
    {
      // Only the printer name is offered as a source, and the setter ignores writes, so the
      // selection cannot change.
      get { return new[] { _model.PrinterSettings.PrinterName }; }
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
        // First throws if the model's paper size is missing from the map; this path runs only when
        // the size is not custom.
        return _isCustomPaperSize ? BaseResources.CustomPaperName : ToString( _paperSizesMap, _model.PageSettings.PaperSize );
      }
      set
      {
        // Selecting Custom builds a new PaperSize from the remembered custom dimensions. Any other
        // label is mapped back to its printer size.
        _isCustomPaperSize = ( BaseResources.CustomPaperName == value );
        _model.PageSettings.PaperSize = _isCustomPaperSize ? new PaperSize( BaseResources.CustomPaperName, _units, new Size( _customPaperWidth, _customPaperHeight ) ) : FromString( _paperSizesMap, value );
      }
    }

    public string UnitsName
    {
      get { return UnitsToString( _units ); }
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
      // Shows the custom dimension while Custom is active, otherwise the model's. Example: a
      // stored Metric width of 2100 displays as 210.
      get { return ( decimal )ToUserUnits( _isCustomPaperSize ? _customPaperWidth : _model.PageSettings.PaperSize.Size.Width, _units ); }
      set
      {
        // Without this guard, a binding writing back the same value would switch a preset size to
        // Custom.
        if( value == PaperWidth )
          return;

        // When leaving a preset, the preset's height is copied first so only the width changes.
        // PaperHeight still reads the model here because the flag is not yet set.
        if( !_isCustomPaperSize )
        {
          _customPaperWidth = FromUserUnits( ( double )value, _units );
          _customPaperHeight = FromUserUnits( ( double )PaperHeight, _units );
        }
        else
          _customPaperWidth = FromUserUnits( ( double )value, _units );

        _isCustomPaperSize = true;
        // Assigning the custom name pushes the new custom size into the model, which triggers the
        // PageSettings listeners.
        CurrentPaperSizeName = BaseResources.CustomPaperName;
      }
    }

    public decimal PaperHeight
    {
      get { return ( decimal )ToUserUnits( _isCustomPaperSize ? _customPaperHeight : _model.PageSettings.PaperSize.Size.Height, _units ); }
      set
      {
        // Mirrors PaperWidth: an unchanged value is ignored, and leaving a preset keeps its width.
        if( value == PaperHeight )
          return;

        if( !_isCustomPaperSize )
        {
          _customPaperHeight = FromUserUnits( ( double )value, _units );
          _customPaperWidth = FromUserUnits( ( double )PaperWidth, _units );
        }
        else
          _customPaperHeight = FromUserUnits( ( double )value, _units );

        _isCustomPaperSize = true;
        CurrentPaperSizeName = BaseResources.CustomPaperName;
      }
    }

    public bool IsPortrait
    {
      get { return _model.PageSettings.PaperOrientation == Orientation.Portrait; }
      // False means Landscape; no other orientation can be set through this property.
      set { _model.PageSettings.PaperOrientation = value ? Orientation.Portrait : Orientation.Landscape; }
    }

    public bool IsLandscape
    {
      get { return _model.PageSettings.PaperOrientation == Orientation.Landscape; }
      // Routed through IsPortrait so both flags always describe the same orientation.
      set { IsPortrait = !value; }
    }

    public decimal LeftMargin
    {
      get { return ( decimal )ToUserUnits( _model.PageSettings.Margins.Left, _units ); }
      set
      {
        var oldMargin = _model.PageSettings.Margins;
        // Margins are replaced as a whole, with only the left side changed. Refreshing LastError
        // shows validation against the new value immediately.
        _model.PageSettings.Margins = new Margin( ( float )FromUserUnits( ( double )value, _units ), oldMargin.Right, oldMargin.Top, oldMargin.Bottom );
        RaisePropertyChanged( () => LastError );
      }
    }

    public decimal RightMargin
    {
      get { return ( decimal )ToUserUnits( _model.PageSettings.Margins.Right, _units ); }
      set
      {
        var oldMargin = _model.PageSettings.Margins;
        _model.PageSettings.Margins = new Margin( oldMargin.Left, ( float )FromUserUnits( ( double )value, _units ), oldMargin.Top, oldMargin.Bottom );
        RaisePropertyChanged( () => LastError );
      }
    }

    public decimal TopMargin
    {
      get { return ( decimal )ToUserUnits( _model.PageSettings.Margins.Top, _units ); }
      set
      {
        var oldMargin = _model.PageSettings.Margins;
        _model.PageSettings.Margins = new Margin( oldMargin.Left, oldMargin.Right, ( float )FromUserUnits( ( double )value, _units ), oldMargin.Bottom );
        RaisePropertyChanged( () => LastError );
      }
    }

    public decimal BottomMargin
    {
      get { return ( decimal )ToUserUnits( _model.PageSettings.Margins.Bottom, _units ); }
      set
      {
        var oldMargin = _model.PageSettings.Margins;
        _model.PageSettings.Margins = new Margin( oldMargin.Left, oldMargin.Right, oldMargin.Top, ( float )FromUserUnits( ( double )value, _units ) );
        RaisePropertyChanged( () => LastError );
      }
    }

    /// <summary>
    /// The maximum margin on each side equals the full paper dimension in user units. Combined
    /// limits are checked in MarginError.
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

    public PageScalingMode CurrentPageScale
    {
      get { return _model.LayoutSettings.PageScaling; }
      set { _model.LayoutSettings.PageScaling = value; }
    }

    public string[] PagesPerSheet
    {
      get { return _model.LayoutSettings.SupportedPagesPerSheet.Select( i => i.ToString() ).ToArray(); }
    }

    public string CurrentPagesPerSheet
    {
      get { return _model.LayoutSettings.PagesPerSheet.ToString(); }
      // The value is expected to come from PagesPerSheet, since int.Parse throws on non-numeric
      // text.
      set { _model.LayoutSettings.PagesPerSheet = int.Parse( value ); }
    }

    public bool AdvancedLayoutControlsEnabled
    {
      get { return _model.LayoutSettings.PageScaling == PageScalingMode.MultiplePages; }
    }

    public bool MarginControlsEnabled
    {
      // Has the same condition as IsCurrentPageScaleIsNotNone; both are notified together in
      // RefreshPageLayoutUI.
      get { return _model.LayoutSettings.PageScaling != PageScalingMode.None; }
    }

    public bool IsCurrentPageScaleIsNotNone
    {
      get { return _model.LayoutSettings.PageScaling != PageScalingMode.None; }
    }

    public PagesOrder CurrentPageOrder
    {
      get { return _model.LayoutSettings.PagesOrder; }
      set { _model.LayoutSettings.PagesOrder = value; }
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

    public int WatermarkColorARGB
    {
      get { return _model.Watermark.TextColor.ToArgb(); }
      // The packed ARGB int round-trips through System.Drawing.Color.
      set { _model.Watermark.TextColor = Color.FromArgb( value ); }
    }

    public decimal WatermarkRotationAngle
    {
      // The cast to int truncates the fraction, so 45.7 degrees displays as 45.
      get { return ( int )_model.Watermark.Angle; }
      set { _model.Watermark.Angle = ( float )value; }
    }

    public IDelegateCommand GoPreviousPage
    {
      get; private set;
    }

    public IDelegateCommand GoNextPage
    {
      get; private set;
    }

    public IDelegateCommand GoFirstPage
    {
      get; private set;
    }

    public IDelegateCommand GoLastPage
    {
      get; private set;
    }

    public int? CurrentPageIndex
    {
      get { return _model.CurrentPageIndex; }
    }

    public string CurrentPageAndCount
    {
      get
      {
        if( _model == null )
          return string.Empty;

        // Formats a one-based page, the loaded count and a "+" when more pages exist in total.
        // Example: index 2 of 10 loaded out of 12 gives "3/10+".
        return string.Format( "{0}/{1}{2}",
          _model.CurrentPageIndex + 1,
          _model.Document.PageCount,
          _model.Document.TotalPageCount > _model.Document.PageCount ? "+" : "" );
      }
      set
      {
        if( CurrentPageAndCount == value )
          return;

        // Only the text before the first slash matters, so both "5/10" and "5" move to index 4.
        value = value.Split( '/' )[0];

        int pageIndex;
        if( int.TryParse( value, out pageIndex ) )
        {
          // Any exception from the model rejecting the index is swallowed, and the page stays
          // where it was.
          try
          {
            int newPageIndex = pageIndex - 1;
            _model.CurrentPageIndex = newPageIndex;
          }
          catch { }
        }
        // Raised even when nothing changed, so the box reverts to the formatted text after invalid
        // input.
        RaisePropertyChanged( () => CurrentPageAndCount );
      }
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure wins, comparing in user units. Example:
    /// width 8.5 with left 4 and right 5 passes both single checks, but 9 &gt;= 8.5 returns the
    /// left-and-right message.
    /// </summary>
    private string MarginError
    {
      get
      {
        if( LeftMargin >= PaperWidth )
          return BaseResources.MarginError_Left;
        if( RightMargin >= PaperWidth )
          return BaseResources.MarginError_Right;
        if( TopMargin >= PaperHeight )
          return BaseResources.MarginError_Top;
        if( BottomMargin >= PaperHeight )
          return BaseResources.MarginError_Bottom;
        if( LeftMargin + RightMargin >= PaperWidth )
          return BaseResources.MarginError_LeftAndRight;
        if( TopMargin + BottomMargin >= PaperHeight )
          return BaseResources.MarginError_TopAndBottom;
        return string.Empty;
      }
    }

    /// <summary>
    /// An empty string means the margins are valid.
    /// </summary>
    public string LastError
    {
      get
      {
        var errorMessage = MarginError;

        return errorMessage == string.Empty ? string.Empty : errorMessage;
      }
    }

    public DocumentModel OriginalDocument
    {
      get; set;
    }

    public ReportModelBase ReportModel{get; set;}
    public PageView PagePreview
    {
      get { return _previewPage; }
      // SetProperty stores the rendered page and notifies the preview binding.
      set { SetProperty( () => PagePreview, ref _previewPage, value ); }
    }
    #endregion

    #region Helper methods

    private static double ToUserUnits( double original, PaperSizeUnit paperUnit )
    {
      // Metric values are stored at ten times the displayed number. For example, 297 stored
      // becomes 29.7 shown, and FromUserUnits reverses this.
      return paperUnit == PaperSizeUnit.Metric ? original / 10 : original;
    }

    private static double FromUserUnits( double userValue, PaperSizeUnit paperUnit )
    {
      return paperUnit == PaperSizeUnit.Metric ? userValue * 10 : userValue;
    }

    private static string ToString<T>( Dictionary<T, string> dictionary, T value )
    {
      // Lookup by key equality; First throws InvalidOperationException if no entry matches.
      return dictionary.First( i => i.Key.Equals( value ) ).Value;
    }

    private static T FromString<T>( Dictionary<T, string> dictionary, string value )
    {
      // Lookup by label; with duplicate labels, the first entry in map order wins.
      return dictionary.First( i => i.Value == value ).Key;
    }

    private static Dictionary<PaperSize, string> CreatePaperSizesMap( IEnumerable<PaperSize> paperSizes )
    {
      // Dictionary.Add throws if two printer sizes compare equal, so each size must be distinct
      // under PaperSize equality.
      return paperSizes.Aggregate( new Dictionary<PaperSize, string>(), ( dictionary, item ) =>
      {
        dictionary.Add( item, string.Format( "{0} ({1} x {2} {3})", item.Name
          , ToUserUnits( item.Size.Width, item.Units ), ToUserUnits( item.Size.Height, item.Units ), UnitsToString( item.Units ) ) );
        return dictionary;
      } );
    }

    private static string UnitsToString( PaperSizeUnit unit )
    {
      switch( unit )
      {
        case PaperSizeUnit.US: return BaseResources.MeasureUnit_Inch;
        case PaperSizeUnit.Metric: return BaseResources.MeasureUnit_Cantimeter;
        // Only US and Metric have labels, so any other unit fails here and, through UnitsName or
        // the map, at construction.
        default: throw new ArgumentOutOfRangeException( "unit" );
      }
    }

    #endregion
  }
}
