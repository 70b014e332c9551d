/*
 * Turns an observable collection of thumbnail view models into an observable collection of page
 * models whose images are rendered only when asked for. ConvertCollection builds a
 * SequenceCollection sized to the source, a CachedMap that renders the page view at a given index
 * to a bitmap, and an adapter that wraps each view model in a ThumbnailPageModel sharing that one
 * cache. A CollectionChanged handler keeps the sequence count equal to the source count. Rendering
 * draws the page at quarter scale onto a transparent GDI+ bitmap, encodes it as PNG and loads it
 * into a WPF BitmapImage.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.ViewModel;

using Size = GrapeCity.Viewer.Common.Size;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using GrapeCity.QuaveRen.Viewer.Wpf.Converters;

namespace GrapeCity.QuaveRen.Converters
{
    /// <summary>
    /// A converter converting a collection of <see cref="ThumbnailItemViewModel"/> to a collection of <see cref="IPageModel"/>
    /// whose thumbnail images are rendered on demand and cached.
    /// </summary>
    public class ThumbnailItemCollectionConverter : AdapterConverter<GrapeCity.Viewer.Common.ObservableCollection<ThumbnailItemViewModel>, System.Collections.ObjectModel.ObservableCollection<IPageModel>>
    {
        /// <summary>
        /// Capacity handed to the shared image cache.
        /// </summary>
        private const int CacheCapacity = 50;

        /// <inheritdoc/>
        public ThumbnailItemCollectionConverter() : base(ConvertCollection)
        {
        }

        private static System.Collections.ObjectModel.ObservableCollection<IPageModel> ConvertCollection(GrapeCity.Viewer.Common.ObservableCollection<ThumbnailItemViewModel> viewModels)
        {
            var pagesSeq = new SequenceCollection(viewModels.Count);
            var imagesCache = new CachedMap<SequenceCollection, BitmapImage>(CacheCapacity, pagesSeq,
                i => ConvertPageViewToBitmap(viewModels[i].View),
                (i, value) =>
                {
                });
            // Keeps the sequence the cache is keyed on the same length as the view-model
            // collection after items are added or removed.
            viewModels.CollectionChanged += (sender, args) => pagesSeq.Count = viewModels.Count;
            return new NotificationCollectionAdapter<ThumbnailItemViewModel, IPageModel>(viewModels,
                (s, i) => new ThumbnailPageModel(imagesCache, i, s));
        }

        private static BitmapImage ConvertPageViewToBitmap(PageView pageView)
        {
            PageView po = PageViewRenderer.Unwrap(pageView);
            const float ratio = 0.25f;
            // For a page size of 8.5 by 11 and a screen DPI of 96, this gives 8.5 * 0.25 * 96 =
            // 204 by 264 pixels.
            Size size = po.Size * (double)ratio * (double)DpiInfo.ScreenDpi;
            var bitmap = new System.Drawing.Bitmap((int)size.Width, (int)size.Height);
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // Clears the bitmap to transparent so areas the page does not draw stay
                // see-through.
                using (var b = new System.Drawing.SolidBrush(System.Drawing.Color.Transparent))
                    g.FillRectangle(b, 0, 0, bitmap.Width, bitmap.Height);
                // Scales drawing by the same 0.25 ratio used for the bitmap size, so the whole
                // page fits the smaller bitmap.
                g.ScaleTransform(ratio, ratio);
                ((IGraphicsRenderer)(object)po).Render(g);
            }

            BitmapImage result = new BitmapImage();
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // Rewinds the stream after writing; otherwise the decoder would start reading at
                // the end.
                stream.Position = 0;
                result.BeginInit();
                result.StreamSource = stream;
                // OnLoad decodes everything during EndInit, so the image stays usable after the
                // stream is disposed.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.EndInit();
            }

            bitmap.Dispose();
            return result;
        }

        internal class ThumbnailPageModel : IPageModel
        {
            private readonly CachedMap<SequenceCollection, BitmapImage> _imagesCache;
            private readonly int _index;
            private readonly ThumbnailItemViewModel _model;

            public ThumbnailPageModel(CachedMap<SequenceCollection, BitmapImage> imagesCache, int index, ThumbnailItemViewModel model)
            {
                _imagesCache = imagesCache;
                _index = index;
                _model = model;
            }

            /// <summary>
            /// Each read goes through the shared cache by index; the cache was given
            /// ConvertPageViewToBitmap for the view model at that index.
            /// </summary>
            public BitmapImage Image => _imagesCache[_index];

            public PageView PageView => _model.View;

            public string Caption => _model.Caption;
        }
    }
}
