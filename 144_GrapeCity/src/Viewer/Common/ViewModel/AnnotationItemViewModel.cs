/*
 * Wraps one AnnotationItem and forwards its Bounds and PaintBounds. It turns the item's
 * property-change names into its own change notifications. Outside a design tool it listens to the
 * item until disposed.
 */
using System;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class AnnotationItemViewModel : ActiveModel, IDisposable
    {
        private readonly AnnotationItem _item;
        private readonly DisposablesCollection _dispose;

        public AnnotationItemViewModel(AnnotationItem item)
        {
            _dispose = new DisposablesCollection();
            // The names are resolved once, so the listener only compares strings on each change.
            var boundsPropertyName = item.GetPropertyName(i => i.Bounds);
            var paintBoundsPropertyName = item.GetPropertyName(i => i.PaintBounds);

            if (DesignModeDetector.NotInDesignTool)
                _dispose.Add(item.Listen(s =>
                    {
                        // Any change other than Bounds or PaintBounds is reported as
                        // InternalsUpdate, whose getter always returns true, so observers just
                        // learn that something changed.
                        if (s == boundsPropertyName)
                            RaisePropertyChanged(() => Bounds);
                        else if (s == paintBoundsPropertyName)
                            RaisePropertyChanged(() => PaintBounds);
                        else
                            RaisePropertyChanged(() => InternalsUpdate);
                    }));
            _item = item;
        }

        public Rect Bounds
        {
            get { return _item.Bounds; }
        }

        public Rect PaintBounds
        {
            get { return _item.PaintBounds; }
        }

        public bool InternalsUpdate
        {
            get
            {
                //Trick. We want notify external code when any item's properties is update. Though property itself is no matter.
                return true;
            }
        }

        /// <summary>
        /// Removes the listener added in the constructor; in a design tool the collection is empty.
        /// </summary>
        public void Dispose()
        {
            _dispose.Dispose();
        }

        #region Hack

        public object Annotation
        {
            get { return _item.NativeItem; }
        }

        #endregion
    }
}
