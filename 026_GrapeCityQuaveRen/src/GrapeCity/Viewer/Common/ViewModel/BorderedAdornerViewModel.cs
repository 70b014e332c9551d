/*
 * Builds and hit-tests the grab areas around one annotation: resize squares, properties and remove
 * buttons, a rotate handle and a move region, all derived from the annotation's Bounds and
 * UiEditCaps. Handles computes the list lazily and caches it. Listeners on Bounds and UiEditCaps,
 * registered only outside a design tool, drop the cache and raise change notifications so views
 * re-read it. HitTest scans that list in order, so the order in which Handles adds entries decides
 * which handle wins where areas overlap. Dispose releases the listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class BorderedAdornerViewModel : ActiveModel, IDisposable
    {
        /// <summary>
        /// Sizes are in the same units as the annotation's Bounds; HandleSize is 1/12, ButtonMargin
        /// 1/18 and ButtonSize 1/6.
        /// </summary>
        public const double HandleSize = 5.0 / 60;
        public const double ButtonMargin = 2.0 / 36;
        public const double ButtonSize = 10.0 / 60;

        private readonly AnnotationItem _anno;
        private readonly DisposablesCollection _disposables;
        private IEnumerable<BorderedAdornerHandle> _handles;

        private AdornerHandleType _highlightHandle;

        internal BorderedAdornerViewModel(AnnotationItem anno)
        {
            if (anno == null)
                throw new ArgumentNullException("anno");
            _anno = anno;
            _disposables = new DisposablesCollection();

            // Clearing _handles instead of rebuilding it defers the work to the next read of
            // Handles.
            Action resetHandles =
                () => {
                          _handles = null;
                          RaisePropertyChanged(() => Handles);
                      };

            if (DesignModeDetector.NotInDesignTool)
            {
                // A Bounds change invalidates both InnerBounds and the handles, while an
                // edit-capability change invalidates only the handles; the collection holds both
                // subscriptions until Dispose.
                _disposables.Add(
                    anno.Listen(a => a.Bounds,
                                () => {
                                          RaisePropertyChanged(() => InnerBounds);
                                          resetHandles();
                                      }),
                    anno.Listen(a => a.UiEditCaps, resetHandles));
            }
        }

        public AnnotationItem HostItem
        {
            get
            {
                return _anno;
            }
        }

        public IEnumerable<BorderedAdornerHandle> Handles
        {
            get
            {
                // A null cache means Bounds or UiEditCaps changed since the last build, so the
                // list is rebuilt once per invalidation.
                if (_handles == null)
                {
                    var handles = new List<BorderedAdornerHandle>();

                    var a = _anno.Bounds;
                    // r is a HandleSize square centred on the top-left corner; e.g. Bounds at (1,
                    // 1) give r = (1 - 1/24, 1 - 1/24, 1/12, 1/12), and every other resize square
                    // is r offset by half or all of the width and height.
                    Rect r = new Rect(a.Left - HandleSize/2, a.Top - HandleSize/2, HandleSize, HandleSize);

                    // Resize
                    if ((_anno.UiEditCaps & AnnotationItem.Caps.Resize) != 0)
                    {
                        // Reversed so MiddleRight comes first and TopLeft last; on a small
                        // annotation where squares overlap, HitTest returns the earlier one.
                        handles
                            .AddRange(Enumerable.Reverse(new[]
                                          {
                                              new BorderedAdornerHandle(AdornerHandleType.TopLeft, r),
                                              new BorderedAdornerHandle(AdornerHandleType.TopCenter, r.Offset(a.Width / 2, 0)),
                                              new BorderedAdornerHandle(AdornerHandleType.TopRight, r.Offset(a.Width, 0)),

                                              new BorderedAdornerHandle(AdornerHandleType.BottomLeft, r.Offset(0, a.Height)),
                                              new BorderedAdornerHandle(AdornerHandleType.BottomCenter, r.Offset(a.Width / 2, a.Height)),
                                              new BorderedAdornerHandle(AdornerHandleType.BottomRight, r.Offset(a.Width, a.Height)),

                                              new BorderedAdornerHandle(AdornerHandleType.MiddleLeft, r.Offset(0, a.Height / 2)),
                                              new BorderedAdornerHandle(AdornerHandleType.MiddleRight, r.Offset(a.Width, a.Height / 2))
                                          })
                                          .ToArray());
                    }

                    // Properties / Remove
                    if ((_anno.UiEditCaps & AnnotationItem.Caps.PropertiesAndDelete) != 0)
                    {
                        // With ButtonSize 3/18, Properties spans Right-4/18 to Right-1/18 and
                        // Remove spans Right-8/18 to Right-5/18, so a width above 8/18 keeps
                        // Remove right of the left edge; vertically both reach Top+4/18, under the
                        // 5/18 height limit.
                        if (InnerBounds.Width > 8.0/18) // minimum width to display buttons
                        {
                            if (InnerBounds.Height > 5.0/18) // minimum height
                            {
                                var buttonBase = new Rect(InnerBounds.Right, InnerBounds.Top + ButtonMargin, ButtonSize, ButtonSize);
                                handles.AddRange(new[]
                                                     {
                                                         new BorderedAdornerHandle(AdornerHandleType.PropertiesButton, buttonBase.Offset(-4.0/18, 0)),
                                                         new BorderedAdornerHandle(AdornerHandleType.RemoveButton, buttonBase.Offset(-8.0/18, 0)),
                                                     });
                            }
                        }
                    }

                    // Rotate
                    if ((_anno.UiEditCaps & AnnotationItem.Caps.Rotate) != 0)
                    {
                        // Sits 6/24 above the row of top squares, with its left edge at Left +
                        // Width/2 - HandleSize.
                        handles.Add(new BorderedAdornerHandle(AdornerHandleType.Rotate, r.Offset(a.Width/2 - HandleSize/2, -6.0/24)));
                    }

                    // Move handle is the whole inside region
                    if ((_anno.UiEditCaps & AnnotationItem.Caps.Move) != 0)
                    {
                        // Inflating by half a handle makes the move area reach the outer edges of
                        // the corner squares; it is added last so every other handle takes
                        // precedence in HitTest.
                        handles.AddRange(new[]
                                             {
                                                 new BorderedAdornerHandle(AdornerHandleType.Move, InnerBounds.Inflate(HandleSize/2, HandleSize/2))
                                             });
                    }

                    _handles = handles.AsReadOnly();
                }
                return _handles;
            }
        }

        public Rect InnerBounds
        {
            get { return _anno.Bounds; }
            // Writing here updates the annotation, whose Bounds listener then clears the cached
            // handles.
            set { _anno.Bounds = value; }
        }

        public AdornerHandleType HighlightHandle
        {
            get { return _highlightHandle; }
            set
            {
                SetProperty(() => HighlightHandle, ref _highlightHandle, value);
            }
        }

        public AdornerHandleType HitTest(double x, double y)
        {
            // When no area contains the point, FirstOrDefault yields a default
            // BorderedAdornerHandle, so the result is the zero value of AdornerHandleType.
            return Handles.FirstOrDefault(handle => handle.Area.Contains(x, y)).HandleType;
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }
    }

    public struct BorderedAdornerHandle
    {
        public readonly AdornerHandleType HandleType;
        public readonly Rect Area;

        internal BorderedAdornerHandle(AdornerHandleType type, Rect area)
        {
            HandleType = type;
            Area = area;
        }
    }
}
