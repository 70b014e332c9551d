/*
 * Represents a report item exported as an image. The image stream is produced on demand by a
 * delegate, which receives the DOCX context, the report item, the renderers factory and the item's
 * size in twips. An optional second delegate returns image data together with a sizing mode.
 * FrontItem can hold the converted item that goes with the picture. A static image compares equal
 * to another static image with the same report item name.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal class Picture : AbstractLayoutItem
    {
        private readonly Func<DocxContext, IReportItem, IRenderersFactory, SizeF, ImageInfo> _pictureBytes;

        public ILayoutItem FrontItem;

        public readonly ImageSizing? Sizing;
        
        private readonly Func<ImageInfo> _getImage;
        
        private bool? _isStatic;
        
        public Picture(IReportItem item, Func<DocxContext, IReportItem, IRenderersFactory, SizeF, ImageInfo> pictureBytes) : base(item)
        {
            _pictureBytes = pictureBytes;
            Action = item.Action;
        }

        public Picture(IReportItem item, Func<DocxContext, IReportItem, IRenderersFactory, SizeF, ImageInfo> pictureBytes, ImageSizing? sizing, Func<ImageInfo> getImage) : this(item, pictureBytes)
        {
            Sizing = sizing;
            _getImage = getImage;
        }

        public Stream PictureBytes(DocxContext context)
        {
            // Width and Height are converted to twips before being passed as the target render
            // size.
            var img = _pictureBytes(context, ReportItem, context.RenderersFactory, new SizeF(Width.ToTwips(), Height.ToTwips()));
            return img?.Stream;
        }

        public string Bookmark => ReportItem.Bookmark;

        public string VerticalAlignment { get; set; }

        public string HorizontalAlignment { get; set; }

        public ImageInfo GetImage()
        {
            // Returns null when the instance was built without a getImage delegate.
            return _getImage?.Invoke();
        }

        public IAction Action {get; private set;}

        public bool PageBreakAfter { get; set; }
        
        public bool PageBreakBefore { get; set; }

        public override int GetHashCode()
        {
            // Hashing by name keeps equal static pictures in the same hash bucket. Non-static
            // pictures with the same name also share a bucket, but equality then falls back to the
            // base comparison.
            return ReportItem.Name.GetHashCode();
        }

        public bool IsStatic =>
            _isStatic ?? (_isStatic = (ReportItem is IImage && ReportItem is IStaticable staticable && staticable.IsStatic)).Value;

        public override bool Equals(object obj)
        {
            // Name equality applies only when both pictures are static.
            return IsStatic && obj is Picture p && p.IsStatic
                ? Equals(ReportItem.Name, p.ReportItem.Name)
                : base.Equals(obj);
        }
    }
}
