/*
 * Draws a scaled thumbnail of the current preview page into a picture box. Binding stores the
 * model, subscribes a redraw to changes of the preview page, paper size and orientation, and binds
 * the navigation strip. Resizing the picture box also redraws once a model is bound. Each redraw
 * builds a new bitmap the size of the box, fits the paper and page into it centred, and swaps it
 * in while disposing the old image.
 */
using System.Windows.Forms;
using SmartAssembly.Attributes;

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using static GrapeCity.QuaveRen.Viewer.Win.PageProcessor.PageProcessorDocument;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.ViewModel;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Views.PageSetupViews
{
    [DoNotObfuscate]
    partial class PreviewControl : UserControl
    {
        /// <summary>
        /// Null until BindToModel runs; the resize handler checks it, and CreatePreviewImage reads
        /// the current page index from it.
        /// </summary>
        PageSetupViewModel _model;

        public PreviewControl()
        {
            InitializeComponent();
        }

        internal void BindToModel(PageSetupViewModel model)
        {
            _model = model;
            Action updatePicture = () =>
            {
                UpdatePicture(CreatePreviewImage(model.PagePreview, model.PaperSizeIn, model.PaperOrientation));
            };
            model.Listen(m => m.PagePreview, updatePicture);
            model.Listen(m => m.PaperSizeIn, updatePicture);
            model.Listen(m => m.PaperOrientation, updatePicture);
            this.navigationToolStrip.BindToModel(model);
        }

        /// <summary>
        /// Truncates toward zero and turns a zero result into 1, e.g. 0.7 gives 1 and 2.9 gives 2,
        /// so the white paper rectangle is never zero wide or high.
        /// </summary>
        private static int Round(double v)
        {
            int result = (int)v;
            return result == 0 ? 1 : result;
        }

        private Image CreatePreviewImage(PageView pageView, Size paperSize, GrapeCity.Viewer.Common.Model.PageSetup.Orientation paperOrientation)
        {
            System.Drawing.Size pictureSize = this.pictureBox.ClientSize;
            // A zero-sized picture box, for example while it is collapsed, would make a zero-sized
            // Bitmap, which GDI+ rejects, so each side is at least 1.
            Bitmap result = new Bitmap(Math.Max(1, pictureSize.Width), Math.Max(1, pictureSize.Height));

            var pageViewImpl = pageView as PageViewImpl;
            // The page's own orientation wins when the preview is a PageViewImpl and a current
            // page index is set; otherwise the model's paper orientation is used.
            var orintation = (pageViewImpl != null && _model.CurrentPageIndex != null) ? pageViewImpl.GetPageOrientation(_model.CurrentPageIndex.Value) : paperOrientation;

            using (var g = Graphics.FromImage(result))
            {
                // Paper dimensions are multiplied by the graphics DPI; landscape swaps width and
                // height before scaling.
                Size size = orintation == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Portrait
                    ? new Size(paperSize.Width*g.DpiX, paperSize.Height*g.DpiY)
                    : new Size(paperSize.Height*g.DpiX, paperSize.Width*g.DpiY);
                // Takes the larger of page and paper on each axis, so a page bigger than the paper
                // is still fully shown.
                double docWidth = Math.Max(pageView.Size.Width, size.Width);
                double docHeight = Math.Max(pageView.Size.Height, size.Height);
                // One scale for both axes keeps the aspect ratio; e.g. a 200x300 bitmap and an
                // 850x1100 document give min(0.235, 0.273) = 0.235, then margX = 0 and margY =
                // (300 - 258.8) / 2, about 20.6.
                float pageScale = (float)Math.Min(result.Width / docWidth, result.Height / docHeight);
                float margX = (float)(result.Width - pageScale * docWidth) / 2;
                float margY = (float)(result.Height - pageScale * docHeight) / 2;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.TranslateTransform(margX, margY);
                g.ScaleTransform(pageScale, pageScale);
                // The white paper is filled in document coordinates first, so the page renders on
                // top of it.
                g.FillRectangle(Brushes.White, new Rectangle(0, 0, Round(size.Width), Round(size.Height)));
                ((IGraphicsRenderer)pageView).Render(g);
            }
            return result;
        }

        void OnPictureBoxClientSizeChanged(object sender, EventArgs e)
        {
            if (_model != null)
            {
                UpdatePicture(CreatePreviewImage(_model.PagePreview, _model.PaperSizeIn, _model.PaperOrientation));
            }
        }

        /// <summary>
        /// The picture box holds the only reference to the old bitmap, so it is disposed here;
        /// without this every redraw would leave a GDI bitmap behind.
        /// </summary>
        void UpdatePicture(Image newPicture)
        {
            if (this.pictureBox.Image != null)
            {
                this.pictureBox.Image.Dispose();
                this.pictureBox.Image = null;
            }
            this.pictureBox.Image = newPicture;
        }
    }
}
