/*
 * Wraps pages so the WPF viewer can show each one either as a cached raster bitmap or as a live
 * GDI+ drawing inside a hosted Windows Forms control. CreatePageView reads the current view type
 * from the supplied delegate. It picks RasterPageView for DblVector and Print, and
 * MetafilePageView otherwise or when no delegate was given. Both wrappers keep the wrapped page in
 * OriginalPage, which Unwrap returns. CreateImage on either wrapper returns an empty container at
 * once and fills it in a background dispatcher callback, only while the render context still
 * reports the wrapper's guid as stored. On the metafile path, ClipHost clips the hosted PanControl
 * to the part visible in the enclosing ScrollViewer, and PanControl turns mouse input into
 * hit-tests, clicks and view-type switches.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GrapeCity.QuaveRen.Framework.Implementation;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.ViewModel;
using SysForms = System.Windows.Forms;
using Point = GrapeCity.Viewer.Common.Point;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
  using ViewType = GrapeCity.Viewer.Common.Model.ViewType;
  using Orientation = GrapeCity.Viewer.Common.Model.PageSetup.Orientation;

  internal partial class PageViewRenderer : IRasteredRenderer, IDocumentRenderer
  {
    private readonly IDocumentRenderer _baseRenderer;
    /// <summary>
    /// Read on every CreatePageView call, so the wrapper follows the view type at that moment; null
    /// selects the metafile wrapper.
    /// </summary>
    private readonly Func<ViewType> _viewType;

    public PageViewRenderer( IDocumentRenderer baseRenderer, Func<ViewType> viewType )
    {
      if ( baseRenderer == null )
      {
        throw new ArgumentNullException( nameof( baseRenderer ) );
      }

      _baseRenderer = baseRenderer;
      _viewType = viewType;
    }

    public PageView RenderPage( int index ) { return RenderPage( index, 1 ); }

    private PageView CreatePageView( GraphicsPageView view, double screenDpiFactor )
    {
      if ( _viewType == null ) return new MetafilePageView( view );

      var viewType = _viewType();
      switch ( viewType )
      {
        case ViewType.DblVector:
        case ViewType.Print:
          Point resolution = GetResolution( viewType, screenDpiFactor );
          return new RasterPageView( view, resolution );
        default:
          return new MetafilePageView( view );
      }
    }
    /// <summary>
    /// Example: with ScreenDpi 96 and a factor of 2, DblVector gets (192, 192); Print and any other
    /// type stay at (96, 96) whatever the factor.
    /// </summary>
    private Point GetResolution( ViewType viewType, double screenDpiFactor )
    {
      switch ( viewType )
      {
        case ViewType.DblVector:
          return new Point( DpiInfo.ScreenDpi * screenDpiFactor, DpiInfo.ScreenDpi * screenDpiFactor );
        case ViewType.Print:
        default:
          return new Point( DpiInfo.ScreenDpi, DpiInfo.ScreenDpi );
      }
    }

    /// <summary>
    /// Returns the inner GraphicsPageView for either wrapper; any other page view, including null,
    /// comes back unchanged.
    /// </summary>
    public static PageView Unwrap( PageView pageView )
    {
      var wrapper = pageView as IImagePageView;
      return wrapper == null ? pageView : wrapper.OriginalPage;
    }

    public interface IImagePageView
    {
      UIElement CreateImage( PageViewerRenderContext context, Action<Exception> errorHandling = null );

      GraphicsPageView OriginalPage { get; }
    }

    /// <summary>
    /// Renders the original page once into a bitmap at _resolution and caches it in _source, while
    /// Render(Graphics) still draws the original page directly.
    /// </summary>
    private class RasterPageView : GraphicsPageView,
                       IOrientedPageView,
                       IImagePageView,
                       IRasteredPageView
    {
      private readonly GraphicsPageView _originalPage;
      private readonly Point _resolution;
      private BitmapSource _source;
      /// <summary>
      /// Identifies this wrapper to the render context so the deferred image build can tell whether
      /// it is still wanted.
      /// </summary>
      private readonly Guid _guid;

      [DllImport( "User32.dll", EntryPoint = "ReleaseDC" )]
      private static extern int ReleaseDC( IntPtr hWnd, IntPtr hDC );

      public RasterPageView( GraphicsPageView source, Point resolution )
        : base( source.Device )
      {
        _originalPage = source;
        _resolution = resolution;
        _guid = Guid.NewGuid();
      }

      public GraphicsPageView OriginalPage => _originalPage;

      public override Size Size => _originalPage.Size;

      public UIElement CreateImage( PageViewerRenderContext context, Action<Exception> errorHandling = null )
      {
        // scale converts device pixels to WPF units, imageScale is the GDI+ scale transform.
        // Example: ScreenDpi 144 and resolution 288 give scale 1.5 and imageScale 2, so a page
        // width of 8.5 gives PixelSize width 2448 and a canvas width of 1632.
        float scale = DpiInfo.ScreenDpi / 96f;
        float imageScale = (float)( _resolution.X / DpiInfo.ScreenDpi );
        
        // The canvas is returned empty but already sized, so layout is right before the bitmap
        // exists.
        var canvas = new Canvas
        {
          Width = PixelSize.Width / scale,
          Height = PixelSize.Height / scale
        };

        // Runs later on the dispatcher and does nothing once the context stops reporting this guid
        // as stored, so no bitmap is built for a view that is no longer wanted.
        void AddImageToCanvas( Guid guid )
        {
          if ( !context.IsStoredViewGuid( guid ) )
          {
            return;
          }

          var image = new System.Windows.Controls.Image
          {
            SnapsToDevicePixels = true,
            Width = PixelSize.Width / scale,
            Height = PixelSize.Height / scale,
            Source = GetImage( imageScale )
          };

          canvas.Children.Add( image );
        }
        
        // Stored before the callback is queued so the check in AddImageToCanvas can find it.
        context.StoreViewGuid( _guid );
        // Background priority lets the empty canvas be laid out and shown before the costly
        // render. Exceptions go to errorHandling, or are dropped when it is null.
        Dispatcher.CurrentDispatcher.BeginInvoke( DispatcherPriority.Background, (SysForms.MethodInvoker)delegate
        {
          try
          {
            AddImageToCanvas( _guid );
          }
          catch ( Exception e )
          {
            errorHandling?.Invoke( e );
          }
        } );
        
        return canvas;
      }

      /// <summary>
      /// Page size times resolution, floored to whole pixels; GetImage casts these to int.
      /// </summary>
      private Size PixelSize => new Size( Math.Floor( Size.Width * _resolution.X ), Math.Floor( Size.Height * _resolution.Y ) );

      /// <summary>
      /// Draws the page on white into a GDI compatible bitmap, copies it to a GDI+ Bitmap and
      /// encodes that as PNG. The PNG is decoded into a BitmapFrame and cached, so the scale
      /// argument only matters on the first call.
      /// </summary>
      [System.Security.SecuritySafeCritical]
      private BitmapSource GetImage( float scale )
      {
        if ( _source != null )
        {
          return _source;
        }

        int width = (int)PixelSize.Width;
        int height = (int)PixelSize.Height;
        // Every handle starts at zero so the finally block releases only what was actually
        // created.
        IntPtr windowHdc = IntPtr.Zero, bitmap = IntPtr.Zero, bitmapHdc = IntPtr.Zero, oldBitmap = IntPtr.Zero;
        System.Drawing.Bitmap bitmapImage = null;
        try
        {
          windowHdc = GdiNative.GetWindowDC( IntPtr.Zero );
          bitmap = GdiNative.CreateCompatibleBitmap( windowHdc, width, height );
          bitmapHdc = GdiNative.CreateCompatibleDC( windowHdc );
          // Selecting the bitmap into the memory DC makes GDI+ drawing through bitmapHdc land in
          // it; the previous bitmap is kept so it can be selected back before the DC is deleted.
          oldBitmap = GdiNative.SelectObject( bitmapHdc, bitmap );
          using ( Graphics gr = Graphics.FromHdc( bitmapHdc ) )
          {
            gr.FillRectangle( System.Drawing.Brushes.White, 0, 0, width, height );
            gr.ScaleTransform( scale, scale );
            _originalPage.Render( gr );
          }
          // FromHbitmap copies the pixels into a new GDI+ Bitmap, which is why the GDI bitmap can
          // be deleted in the finally block.
          bitmapImage = System.Drawing.Image.FromHbitmap( bitmap );
        }
        finally
        {
          // Release order: restore the old bitmap, delete the DC, delete the bitmap, then release
          // the window DC.
          if ( bitmapHdc != IntPtr.Zero && oldBitmap != IntPtr.Zero )
          {
            GdiNative.SelectObject( bitmapHdc, oldBitmap );
          }
          if ( bitmapHdc != IntPtr.Zero )
          {
            GdiNative.DeleteDC( bitmapHdc );
          }
          if ( bitmap != IntPtr.Zero )
          {
            GdiNative.DeleteObject( bitmap );
          }
          if ( windowHdc != IntPtr.Zero )
          {
            ReleaseDC( IntPtr.Zero, windowHdc );
          }
        }
        var stream = new MemoryStream();
        if ( bitmapImage != null )
        {
          // Above LargeBitmapSize pixels a full collection and finalizer run come before encoding.
          // Example: 4000 by 2500 is exactly 10,000,000 and does not trigger it, 4000 by 2501
          // does.
          if ( bitmapImage.Width * bitmapImage.Height > LargeBitmapSize )
          {
            GC.Collect();
            GC.WaitForPendingFinalizers();
          }
          bitmapImage.Save( stream, ImageFormat.Png );
          bitmapImage.Dispose();
        }

        // Rewinds the stream so BitmapFrame.Create decodes from the start.
        stream.Position = 0;
        return _source = BitmapFrame.Create( stream );
      }

      #region IOrientedPageView
      
      /// <summary>
      /// Passes through the wrapped page's orientation when it has one, otherwise null.
      /// </summary>
      public Orientation? Orientation
      {
        get
        {
          var oriented = _originalPage as IOrientedPageView;
          if ( oriented != null )
            return oriented.Orientation;
          return null;
        }
      }

      #endregion

      #region IRasteredPageView

      public Point Resolution => _resolution;

      /// <summary>
      /// GDI+ consumers such as printing get the vector drawing, not the cached bitmap.
      /// </summary>
      public override void Render( Graphics graphics )
      {
        _originalPage.Render( graphics );
      }

      private const int LargeBitmapSize = 10 * 1000 * 1000;
      #endregion
    }

    /// <summary>
    /// Shows the page by painting the original page live in a PanControl hosted in a ClipHost
    /// instead of building a bitmap.
    /// </summary>
    private class MetafilePageView : GraphicsPageView,
                       IOrientedPageView,
                       IImagePageView,
                       IRasteredPageView
    {
      private readonly GraphicsPageView _originalPage;
      private readonly Guid _guid;
      private System.Drawing.Imaging.Metafile _source;

      public MetafilePageView( GraphicsPageView source )
        : base( source.Device )
      {
        _originalPage = source;
        _guid = Guid.NewGuid();
      }

      public GraphicsPageView OriginalPage => _originalPage;

      public override Size Size => _originalPage.Size;

      public UIElement CreateImage( PageViewerRenderContext context, Action<Exception> errorHandling = null )
      {
        // Sized at 96 units per page unit, e.g. a page width of 8.5 gives 816.
        var canvas = new ClipHost
        {
          Width = PixelSize.Width,
          Height = PixelSize.Height
        };

        // Returns null when the context no longer reports the guid, and the callback then leaves
        // the host empty.
        SysForms.Control CreateView( Guid guid )
        {
          if ( !context.IsStoredViewGuid( guid ) )
          {
            return null;
          }

          void PaintPage( Graphics g )
          {
            _originalPage.Render( g );
          }

          // The scroll viewer and clip are read through delegates, so PanControl sees the host's
          // current values at each paint and mouse event.
          return new PanControl( PaintPage, () => canvas.ParentScrollViewer, () => canvas.GetClip() )
          {
            Dock = SysForms.DockStyle.Fill
          };
        }
        
        context.StoreViewGuid( _guid );
        
        Dispatcher.CurrentDispatcher.BeginInvoke( DispatcherPriority.Background, (SysForms.MethodInvoker)delegate
        {
          try
          {
            var panControl = CreateView( _guid );
            if ( panControl != null )
            {
              canvas.Child = panControl;
            }
          }
          catch ( Exception e )
          {
            errorHandling?.Invoke( e );
          }
        } );
        
        return canvas;
      }

      private System.Windows.Size PixelSize => new System.Windows.Size( Math.Floor( Size.Width * 96 ), Math.Floor( Size.Height * 96 ) );
      
      #region IOrientedPageView
      
      public Orientation? Orientation
      {
        get
        {
          var orientedView = _originalPage as IOrientedPageView;
          if ( orientedView != null )
            return orientedView.Orientation;
          return null;
        }
      }

      #endregion

      #region IRasteredPageView

      public Point Resolution => new Point( DpiInfo.ScreenDpi, DpiInfo.ScreenDpi );

      public override void Render( Graphics graphics )
      {
        _originalPage.Render( graphics );
      }

      #endregion

      /// <summary>
      /// WindowsFormsHost whose native child window is limited by a window region to the part
      /// inside the enclosing ScrollViewer's viewport; GetClip exposes the same rectangle so
      /// PanControl paints only there.
      /// </summary>
      internal sealed class ClipHost : SysForms.Integration.WindowsFormsHost
      {
        private bool _disposed;
        private ScrollViewer _parentScrollViewer;
        private ScrollViewer _hookedScrollViewer;

        [DllImport( "Gdi32.dll", EntryPoint = "CreateRectRgn" )]
        private static extern IntPtr CreateRectRgn( int x1, int y1, int x2, int y2 );

        [DllImport( "User32.dll", EntryPoint = "SetWindowRgn", SetLastError = true )]
        private static extern int SetWindowRgn( IntPtr hWnd, IntPtr hRgn, bool bRedraw );

        /// <summary>
        /// Last applied region, in pixels relative to the host's top-left; -1 never equals a
        /// computed value, so the first computed region is always applied.
        /// </summary>
        private int _topLeftX = -1;
        private int _topLeftY = -1;
        private int _bottomRightX = -1;
        private int _bottomRightY = -1;
        
        public ClipHost()
        {
          ChildChanged += OnChildChanged;

          // Handlers are attached to the parent ScrollViewer while the host is loaded. UpdateClip
          // still checks that this host is a descendant of the sender before applying the
          // sender's viewport.
          Loaded += OnLoaded;
          Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Unhooks first so a repeated Loaded cannot subscribe twice.
        /// </summary>
        private void OnLoaded( object sender, RoutedEventArgs e )
        {
          OnUnloaded( sender, e );
          _hookedScrollViewer = ParentScrollViewer;
          if ( _hookedScrollViewer != null )
          {
            _hookedScrollViewer.ScrollChanged += ScrollHandler;
            _hookedScrollViewer.SizeChanged += SizeHandler;
          }
        }

        private void OnUnloaded( object sender, RoutedEventArgs e )
        {
          if ( _hookedScrollViewer != null )
          {
            _hookedScrollViewer.ScrollChanged -= ScrollHandler;
            _hookedScrollViewer.SizeChanged -= SizeHandler;
            _hookedScrollViewer = null;
          }
        }

        private void SizeHandler( object sender, SizeChangedEventArgs ea )
        {
          UpdateClip( sender as ScrollViewer );
          Invalidate();
        }

        private void ScrollHandler( object sender, ScrollChangedEventArgs ea )
        {
          UpdateClip( sender as ScrollViewer );
          Invalidate();
        }

        /// <summary>
        /// Maps the host and the viewport into root-visual coordinates, intersects them and turns
        /// the overlap into offsets from the host's top-left. Example with zero padding: host at
        /// (0, -300), 816 by 1056, and viewport at (0, 0), 600 by 400, give the region (0,
        /// 300)-(600, 700).
        /// </summary>
        private void UpdateClip( ScrollViewer scrollViewer )
        {
          try
          {
            // transformation can be calculated only when the host is inside the PresentationSource
            var rootPresentationSource = PresentationSource.FromVisual( this );
            if (rootPresentationSource == null)
              return;
            var rootControl = rootPresentationSource.RootVisual;
            if (rootControl == null)
              return;
            // With no usable viewer, or a zero-size viewport, a zero-size region hides the whole
            // child; this path skips the unchanged check and does not redraw.
            if (scrollViewer == null || !(scrollViewer.IsDescendantOf(rootControl)) || !(IsDescendantOf(scrollViewer)) || scrollViewer.ViewportWidth == 0 || scrollViewer.ViewportHeight == 0)
            {
              _topLeftX = 0;
              _topLeftY = 0;
              _bottomRightX = 0;
              _bottomRightY = 0;
              SetWindowRgn( Handle, CreateRectRgn( _topLeftX, _topLeftY, _bottomRightX, _bottomRightY ), false );
              return;
            }

            var bitmapBounds = TransformToAncestor( rootControl ).TransformBounds(
              new Rect( Padding.Left, Padding.Right, RenderSize.Width, RenderSize.Height ) );

            var scrollViewportBounds = scrollViewer.TransformToAncestor( rootControl ).TransformBounds( new Rect( 0, 0, scrollViewer.ViewportWidth,
              scrollViewer.ViewportHeight ) );

            var intersection = Rect.Intersect( scrollViewportBounds, bitmapBounds );

            int topLeftX, topLeftY, bottomRightX, bottomRightY;
            if ( intersection.Width > 0 && intersection.Height > 0 )
            {
              topLeftX = (int)( intersection.TopLeft.X - bitmapBounds.TopLeft.X );
              topLeftY = (int)( intersection.TopLeft.Y - bitmapBounds.TopLeft.Y );
              bottomRightX = (int)( intersection.BottomRight.X - bitmapBounds.TopLeft.X );
              bottomRightY = (int)( intersection.BottomRight.Y - bitmapBounds.TopLeft.Y );
            }
            else
            {
              topLeftX = 0;
              topLeftY = 0;
              bottomRightX = 0;
              bottomRightY = 0;
            }
            // An unchanged region skips SetWindowRgn, which scroll, size and queued Invalidate
            // calls would otherwise repeat.
            if ( _topLeftX == topLeftX && _topLeftY == topLeftY && _bottomRightX == bottomRightX && _bottomRightY == bottomRightY )
              return;
            _topLeftX = topLeftX;
            _topLeftY = topLeftY;
            _bottomRightX = bottomRightX;
            _bottomRightY = bottomRightY;
            SetWindowRgn( Handle, CreateRectRgn( _topLeftX, _topLeftY, _bottomRightX, _bottomRightY ), true );
          }
          catch
          {
            // ignored
          }
        }

        /// <summary>
        /// A finalizer call only runs base disposal. Explicit disposal disposes the child at most
        /// once, and base.Dispose runs even if that throws.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
          if ( !disposing )
          {
            base.Dispose( disposing );
            return;
          }

          // All lines below must be executed even in the case of exception during disposing of child control! 
          try
          {
            if ( !_disposed && Child != null )
            {
              Child.Dispose();
            }

            _disposed = true;
          }
          catch
          {
            // ignore
          }
          finally
          {
            base.Dispose( disposing );
          }
        }

        /// <summary>
        /// Moves the wheel subscription from the previous child to the new one so wheel input over
        /// the Windows Forms control reaches the WPF viewer.
        /// </summary>
        private void OnChildChanged( object sender, SysForms.Integration.ChildChangedEventArgs childChangedEventArgs )
        {
          if ( childChangedEventArgs.PreviousChild is SysForms.Control previousControl )
          {
            previousControl.MouseWheel -= OnMouseWheel;
          }

          if ( Child != null )
          {
            Child.MouseWheel += OnMouseWheel;
          }

          Invalidate();
        }

        /// <summary>
        /// Queued at background priority so the clip is recomputed after pending layout work and
        /// the child then repaints with it.
        /// </summary>
        private void Invalidate()
        {
          this.Dispatcher.BeginInvoke( DispatcherPriority.Background, (SysForms.MethodInvoker)delegate
          {
            UpdateClip( ParentScrollViewer );
            Child?.Invalidate();
          } );
        }

        /// <summary>
        /// Re-raises the wheel delta as WPF PreviewMouseWheel and then MouseWheel on the viewer,
        /// with the host as source, so scrolling over the hosted control moves the viewer.
        /// </summary>
        private void OnMouseWheel( object sender, SysForms.MouseEventArgs mouseEventArgs )
        {
          var scrollViewer = ParentScrollViewer;  // expansive, getter performs LINQ

          scrollViewer?.RaiseEvent( new MouseWheelEventArgs( Mouse.PrimaryDevice, 0, mouseEventArgs.Delta ) { RoutedEvent = Mouse.PreviewMouseWheelEvent, Source = this } );
          scrollViewer?.RaiseEvent( new MouseWheelEventArgs( Mouse.PrimaryDevice, 0, mouseEventArgs.Delta ) { RoutedEvent = Mouse.MouseWheelEvent, Source = this } );
        }

        /// <summary>
        /// Reparenting clears the cached viewer and searches logical parents; if none is found,
        /// ParentScrollViewer falls back to a visual-ancestor search on its next read.
        /// </summary>
        protected override void OnVisualParentChanged( DependencyObject oldParent )
        {
          base.OnVisualParentChanged( oldParent );
          _parentScrollViewer = null;
          var fe = Parent as FrameworkElement;
          while ( fe!= null )
          {
            if ( fe is ScrollViewer scrollViewer )
            {
              _parentScrollViewer = scrollViewer;
              break;
            }
            fe = fe.Parent as FrameworkElement;
          }
        }

        /// <summary>
        /// A found viewer is cached; a null result is not, so each read retries the search.
        /// </summary>
        public ScrollViewer ParentScrollViewer
        {
          get
          {
            return _parentScrollViewer ?? (_parentScrollViewer = VisualTreeExtensions.GetVisualAncestors( this )
                                                                 .FirstOrDefault( p => p is ScrollViewer ) as ScrollViewer);
          }
        }

        public System.Drawing.Rectangle GetClip()
        {
          return System.Drawing.Rectangle.FromLTRB( _topLeftX, _topLeftY, _bottomRightX, _bottomRightY );
        }

      }

      /// <summary>
      /// Paints the page through _draw, clipped to the host's region, and turns mouse input into
      /// hit-tests, link clicks and view-type switches.
      /// </summary>
      internal sealed class PanControl : SysForms.UserControl
      {
        private readonly Action<Graphics> _draw;
        private readonly Func<ScrollViewer> _getParent;
        private readonly Func<System.Drawing.Rectangle> _getClip;

        public PanControl( Action<Graphics> draw, Func<ScrollViewer> getParent, Func<System.Drawing.Rectangle> getClip )
        {
          _draw = draw;
          _getClip = getClip;
          _getParent = getParent;
        }

        protected override void OnLoad( EventArgs e )
        {
          base.OnLoad( e );
          this.Cursor = PanCursor;
        }

        protected override SysForms.CreateParams CreateParams
        {
          get
          {
            var createParams = base.CreateParams;
            createParams.ExStyle |= 0x02000000;
            return createParams;
          }
        }

        /// <summary>
        /// An empty clip, all four edges zero as UpdateClip sets when nothing is visible, skips
        /// drawing entirely.
        /// </summary>
        protected override void OnPaint( SysForms.PaintEventArgs e )
        {
          var clip = _getClip();
          if ( clip.IsEmpty )
            return;
          e.Graphics.SetClip( clip );
          _draw( e.Graphics );
        }

        private DateTime _prevClick = DateTime.MinValue;

        /// <summary>
        /// Gets the viewer and pane models, then chains the model's action handler, or a null
        /// handler, before a DefaultActionHandler. Its url callback opens only absolute URIs that
        /// are neither file nor UNC through the shell. The last lambda returns the finished chain,
        /// so handler must be declared before it is assigned.
        /// </summary>
        private static void ProcessOnClick( ScrollViewer viewer, SysForms.MouseButtons buttons, HitTestInfoBase htd )
        {
          ViewerModel viewerModel = null;
          ReportPaneModel paneModel = null;
          (viewer.DataContext as ViewTypeViewModel)
            .PickModels( ( vm,  pm) =>
            {
              viewerModel = vm;
              paneModel = pm;
            } ); 
          IActionHandler handler = null;
          handler = ( viewerModel.ActionHandler ?? HandlerExtensions.Null )
                    .Chain( new DefaultActionHandler( viewerModel, paneModel,
                      url =>
                      {
                        if ( !Uri.TryCreate( url, UriKind.Absolute, out var uri ) || uri.IsFile || uri.IsUnc )
                          return;
                        var info = new ProcessStartInfo( url ) { UseShellExecute = true };
                        Process.Start( info );
                      }, () => handler ) ); 
          DocumentBehavior.ProcessOnClick( viewer, handler, viewerModel, buttons, htd );
        }

        protected override void OnMouseMove( SysForms.MouseEventArgs e )
        {
          base.OnMouseMove( e );
          var ancestor = _getParent();
          if ( ancestor == null )
            return;
          // Hit-tests the screen mouse position converted into the viewer's coordinates; the
          // cursor shows a hand over interactive items and the pan cursor elsewhere.
          var htd = DocumentBehavior.HitTestImpl( uiElement => uiElement.PointFromScreen( new System.Windows.Point( SysForms.Control.MousePosition.X, SysForms.Control.MousePosition.Y ) ), ancestor,
            ancestor.DataContext as ViewTypeViewModel);
          this.Cursor = htd.AcceptsEvents ? SysForms.Cursors.Hand : PanCursor;
        }

        protected override void OnMouseUp( SysForms.MouseEventArgs e )
        {
          base.OnMouseUp( e );
          var ancestor = _getParent();
          if ( ancestor == null )
            return;
          var htd = DocumentBehavior.HitTestImpl( uiElement => uiElement.PointFromScreen( new System.Windows.Point( SysForms.Control.MousePosition.X, SysForms.Control.MousePosition.Y ) ), ancestor,
            ancestor.DataContext as ViewTypeViewModel);
          // Click processing runs only when the mouse is released over an item that accepts
          // events.
          if ( !htd.AcceptsEvents )
            return;
          ProcessOnClick( ancestor, e.Button, htd );
        }

        protected override void OnMouseDown( SysForms.MouseEventArgs e )
        {
          base.OnMouseDown( e );
          var ancestor = _getParent();
          if ( ancestor == null )
            return;
          // Two presses within the system double-click time switch the view type. _prevClick
          // updates on every press, so with a 500 ms setting, presses at 0, 300 and 600 ms switch
          // twice.
          var epsilon = DateTime.Now - _prevClick;
          _prevClick = DateTime.Now;
          if ( epsilon.TotalMilliseconds <= SysForms.SystemInformation.DoubleClickTime )
          {
            ChangeViewTypeBehavior.SwitchViewType( ancestor.DataContext as ViewTypeViewModel );
          }
        }
        
        /// <summary>
        /// Built once from the embedded resource bytes and shared by all instances.
        /// </summary>
        private static readonly SysForms.Cursor PanCursor = new SysForms.Cursor( new MemoryStream( WpfResources.Hand1 ) );
      }
    }
  }
}
