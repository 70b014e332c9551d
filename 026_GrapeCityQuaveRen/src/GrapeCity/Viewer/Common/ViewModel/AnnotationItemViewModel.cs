/*
 * Wraps an annotation item for the view, exposing its bounds, paint bounds and native object and
 * relaying its property changes. The constructor subscribes to the item's notifications only
 * outside a design tool, and Dispose ends that subscription.
 */
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using System;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class AnnotationItemViewModel : ActiveModel, IDisposable
    {
        private readonly DisposablesCollection _dispose = new DisposablesCollection();
        private readonly AnnotationItem _item;

        public AnnotationItemViewModel(AnnotationItem item)
        {
            // The names are resolved once here, so each notification is matched by a plain string
            // comparison.
            string boundsPropertyName = item.GetPropertyName(i => i.Bounds);
            string paintBoundsPropertyName = item.GetPropertyName(i => i.PaintBounds);

            if (DesignModeDetector.NotInDesignTool)
            {
                // Bounds and PaintBounds changes are forwarded under those names; any other change
                // is raised as InternalsUpdate.
                _dispose.Add(item.Listen(s =>
                {
                    if (s == boundsPropertyName)
                    {
                        RaisePropertyChanged(()=> this.Bounds);
                    }
                    else if (s == paintBoundsPropertyName)
                    {
                        RaisePropertyChanged(() => this.PaintBounds);
                    }
                    else
                    {
                        RaisePropertyChanged(() => this.InternalsUpdate);
                    }
                }));            
            }

            this._item = item;
        }

        public Rect Bounds { get { return _item.Bounds; } }

        public Rect PaintBounds { get { return _item.PaintBounds; } }

        /// <summary>
        /// Always true; only the change notification raised for it carries meaning.
        /// </summary>
        public bool InternalsUpdate { get { return true; } }

        /// <summary>
        /// Ends the subscription only; the wrapped item is left as is.
        /// </summary>
        public void Dispose()
        {
            this._dispose.Dispose();
        }

        public object Annotation
        {
            get
            {
                return _item.NativeItem;
            }
        }
    }
}
