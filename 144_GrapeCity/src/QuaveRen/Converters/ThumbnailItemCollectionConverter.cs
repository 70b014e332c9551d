/*
 * Turns the viewer's collection of thumbnail view models into a WPF ObservableCollection of
 * IPageModel items whose images come through a shared cache. ConvertCollection builds one
 * CachedMap of bitmaps keyed by index, shares it with every ThumbnailPageModel it creates, and
 * keeps the map's index sequence in step with the source collection's count. Each bitmap is made
 * by ConvertPageViewToBitmap, which draws the page at a quarter of its screen size into a GDI+
 * bitmap and re-encodes it as a PNG-backed BitmapImage.
 */
using System;
using System.Collections.ObjectModel;
using GrapeCity.Viewer.Common.ViewModel;
using GrapeCity.Viewer.Common;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.QuaveRen.Viewer.Wpf.Converters;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using System.Windows.Media.Imaging;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
#pragma warning disable 618

namespace GrapeCity.QuaveRen.Converters
{
    public class ThumbnailItemCollectionConverter : AdapterConverter<GrapeCity.Viewer.Common.ObservableCollection<ThumbnailItemViewModel>, System.Collections.ObjectModel.ObservableCollection<IPageModel>>
    {
        /// <summary>
        /// This capacity is handed to the bitmap cache created for each converted collection.
        /// </summary>
        private const int CacheCapacity = 50;

        public ThumbnailItemCollectionConverter() : base(ConvertCollection) 
        {
        }
        
        private static System.Collections.ObjectModel.ObservableCollection<IPageModel> ConvertCollection(GrapeCity.Viewer.Common.ObservableCollection<ThumbnailItemViewModel> viewModels)
        {
            var pagesSeq = new SequenceCollection(viewModels.Count);
            // The first lambda builds the bitmap for index i from that view model's page. The
            // second receives an index and a bitmap and ignores them.
            var imagesCache = new CachedMap<SequenceCollection, BitmapImage>(CacheCapacity, pagesSeq,
                (i) => ConvertPageViewToBitmap(viewModels[i].View), (i, value) => { });
            // pagesSeq.Count is reset to the source count on every change, so the index sequence
            // given to the cache matches the current collection.
            viewModels.CollectionChanged += (sender, args) => { pagesSeq.Count = viewModels.Count; };
            // Each item is wrapped in a ThumbnailPageModel that shares imagesCache and is given
            // its own index i.
            return new NotificationCollectionAdapter<ThumbnailItemViewModel, IPageModel>(viewModels,
                (s, i) => new ThumbnailPageModel(imagesCache, i, s));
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
            /// Reading Image asks the shared cache for the bitmap at this model's index, so the
            /// image is not stored in this model.
            /// </summary>
            public BitmapImage Image
            {
		        [SmartAssembly.Attributes.DoNotObfuscate]
		        get => _imagesCache[_index];
            }

            public PageView PageView => _model.View;
            public string Caption => _model.Caption;
        }

        private static BitmapImage ConvertPageViewToBitmap(PageView pageView)
        {
            pageView = GraphicalRenderer.Unwrap(pageView);
            // For example, a page Size of 8.5 x 11 with ScreenDpi 96 gives a bitmap of 204 x 264
            // pixels.
            var size = pageView.Size * 0.25 * (double)RenderGlobals.ScreenDpi;
            var bmp = new Bitmap((int)size.Width, (int)size.Height);
            using (var gfx = Graphics.FromImage(bmp))
            {
                using (var brush = new SolidBrush(System.Drawing.Color.Transparent))
                {
                    gfx.FillRectangle(brush, 0, 0, bmp.Width, bmp.Height);
                }

                // The 0.25 scale matches the factor used for the bitmap size, so the page's
                // drawing is shrunk by the same amount.
                gfx.ScaleTransform(0.25f, 0.25f);
                ((IGraphicsRenderer)(object)pageView).Render(gfx);
            }

            var bmpImg = new BitmapImage();
            using (var stream = new MemoryStream()) //изображение нельзя сохранить после диспоса у стрима
            {
                bmp.Save(stream, ImageFormat.Png);
                // The stream is rewound so that BitmapImage reads the PNG from its first byte.
                stream.Position = 0;
                bmpImg.BeginInit();
                bmpImg.StreamSource = stream;
                bmpImg.CacheOption = BitmapCacheOption.OnLoad;
                bmpImg.EndInit();
            }
            // The GDI+ bitmap is only needed for encoding, so it is released once the PNG has been
            // decoded.
            bmp.Dispose();

            return bmpImg;
        }
    }
}
