/*
 * Computes the interactive handles drawn around one selected annotation: resize grips, properties
 * and remove buttons, a rotate grip and a move area. Each appears only when the annotation's
 * UiEditCaps allow it. The handle list is built lazily and cached. Outside a design tool, changes
 * to the annotation's Bounds or UiEditCaps clear the cache and notify Handles, and Bounds changes
 * also notify InnerBounds. HitTest walks the handles in list order, so earlier handles win where
 * areas overlap.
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
        /// HandleSize is about 0.0833 in the units of Bounds; ButtonSize is twice that, about
        /// 0.1667, and ButtonMargin is about 0.0556.
        /// </summary>
        public const double HandleSize = 8d / 96d;
        public const double ButtonMargin = 0.05555555555555555;
        public const double ButtonSize = HandleSize * 2;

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
            // Clearing _handles makes the next read of Handles rebuild them from the current
            // bounds and capabilities.
            Action resetHandles = () =>
            {
                _handles = null;
                RaisePropertyChanged(() => Handles);
            };
            if (DesignModeDetector.NotInDesignTool)
                _disposables.Add(
                    anno.Listen(a => a.Bounds, () =>
                    {
                        RaisePropertyChanged(() => InnerBounds);
                        resetHandles();
                    }), 
                    anno.Listen(a => a.UiEditCaps, resetHandles)
                    );
        }

        #region Hack

        public AnnotationItem HostItem
        {
            get { return _anno; }
        }

        #endregion

        public IEnumerable<BorderedAdornerHandle> Handles
        {
            get
            {
                if (_handles == null)
                {
                    var lHandles = new List<BorderedAdornerHandle>();
                    var innerBounds = _anno.Bounds;
                    // A HandleSize square centred on the top-left corner. Each resize grip and the
                    // rotate grip is this square offset by fractions of the width and height.
                    Rect outerBounds = new Rect(
                        innerBounds.Left - HandleSize / 2,
                        innerBounds.Top - HandleSize / 2,
                        HandleSize,
                        HandleSize);

                    if ((_anno.UiEditCaps & AnnotationItem.Caps.Resize) != 0)
                    {
                        // The array is reversed, so the list starts with MiddleRight and ends with
                        // TopLeft. On a tiny annotation where grips overlap, HitTest reports the
                        // one that comes earlier in this order.
                        lHandles.AddRange(new[]
                        {
                            new BorderedAdornerHandle(AdornerHandleType.TopLeft, outerBounds),
                            new BorderedAdornerHandle
                                (AdornerHandleType.TopCenter, outerBounds.Offset(innerBounds.Width/2, 0)),
                            new BorderedAdornerHandle
                                (AdornerHandleType.TopRight, outerBounds.Offset(innerBounds.Width, 0)),
                            new BorderedAdornerHandle
                                (AdornerHandleType.BottomLeft, outerBounds.Offset(0, innerBounds.Height)),
                            new BorderedAdornerHandle
                                (AdornerHandleType.BottomCenter,
                                    outerBounds.Offset(innerBounds.Width/2, innerBounds.Height)),
                            new BorderedAdornerHandle
                                (AdornerHandleType.BottomRight,
                                    outerBounds.Offset(innerBounds.Width, innerBounds.Height)),
                            new BorderedAdornerHandle
                                (AdornerHandleType.MiddleLeft, outerBounds.Offset(0, innerBounds.Height/2)),
                            new BorderedAdornerHandle
                                (AdornerHandleType.MiddleRight,
                                    outerBounds.Offset(innerBounds.Width, innerBounds.Height/2))
                        }.Reverse().ToArray());
                    }

                    // The buttons need room. Width must exceed 2 × (0.0556 + 0.1667) ≈ 0.444, and
                    // height must exceed 2 × 0.0556 + 0.1667 ≈ 0.278.
                    if ((_anno.UiEditCaps & AnnotationItem.Caps.PropertiesAndDelete) != 0 &&
                        InnerBounds.Width > (ButtonMargin + ButtonSize)*2 &&
                        InnerBounds.Height > (ButtonMargin*2 + ButtonSize))
                    {
                        // Both buttons sit one margin below the top and are measured back from the
                        // right edge. With Right = 2, Properties spans x from 1.778 to 1.944 and
                        // Remove spans 1.556 to 1.722.
                        var buttonLocation = new Rect(InnerBounds.Right, InnerBounds.Top + ButtonMargin, ButtonSize,
                            ButtonSize);
                        lHandles.AddRange(new[]
                        {
                            new BorderedAdornerHandle
                                (AdornerHandleType.PropertiesButton, buttonLocation.Offset(-ButtonMargin - ButtonSize, 0)),
                            new BorderedAdornerHandle
                                (AdornerHandleType.RemoveButton,
                                    buttonLocation.Offset(-ButtonMargin*2 - ButtonSize*2, 0)),
                        });
                    }

                    if ((_anno.UiEditCaps & AnnotationItem.Caps.Rotate) != 0)
                    {
                        // The grip's top lies 3.5 handle sizes above the annotation's top edge, so
                        // it sits clear of the top resize grips.
                        lHandles.Add(new BorderedAdornerHandle(
                            AdornerHandleType.Rotate,
                            outerBounds.Offset(innerBounds.Width/2 - HandleSize/2d, -HandleSize*3)));
                    }

                    // The move area covers the whole bounds plus a margin. Because it is added
                    // last, HitTest reaches it only when no other handle contains the point.
                    if ((_anno.UiEditCaps & AnnotationItem.Caps.Move) != 0)
                    {
                        lHandles.AddRange(new[]
                        {
                            new BorderedAdornerHandle(AdornerHandleType.Move,
                                InnerBounds.Inflate(HandleSize/2, HandleSize/2)),
                        });
                    }

                    _handles = lHandles.AsReadOnly();
                }
                return _handles;
            }
        }

        public Rect InnerBounds
        {
            get { return _anno.Bounds; }
            // Writes through to the annotation. The Bounds listener then notifies InnerBounds and
            // resets Handles.
            set { _anno.Bounds = value; }
        }

        public AdornerHandleType HighlightHandle
        {
            get { return _highlightHandle; }
            // Only stored and change-notified; nothing here reads it.
            set { SetProperty(() => HighlightHandle, ref _highlightHandle, value); }
        }

        public AdornerHandleType HitTest(double x, double y)
        {
            var found = Handles.FirstOrDefault(handle => handle.Area.Contains(x, y));
            // When no handle contains the point, FirstOrDefault yields a default struct, and its
            // default HandleType is returned.
            return found.HandleType;
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }
    }

    /// <summary>
    /// Immutable pairing of a handle kind with its hit area.
    /// </summary>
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
