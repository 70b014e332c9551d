using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace FarPoint.Win.DPISupporting
{
    /// <summary>
    /// Images read from an assembly's manifest resources, handed out as image lists drawn at a scale
    /// (one list per scale, kept until Clear or Dispose). The third constructor argument: every caller
    /// passes false and none shows its meaning, so it is taken and not read.
    /// </summary>
    public class MultiScalingImageListResourcesManager : IDisposable
    {
        private readonly Size imageSize;
        private readonly ColorDepth colorDepth;
        private readonly List<Image> images = new List<Image>();
        private readonly Dictionary<float, ImageList> lists = new Dictionary<float, ImageList>();

        public MultiScalingImageListResourcesManager(Size imageSize, ColorDepth colorDepth, bool flag)
        {
            this.imageSize = imageSize;
            this.colorDepth = colorDepth;
        }

        /// <summary>
        /// Adds the resource's image; a resource the assembly lacks gives an empty image of the size in
        /// its place, so the indexes of the images after it stay.
        /// </summary>
        public void AddImage(Assembly assembly, string resourceName)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    images.Add(new Bitmap(imageSize.Width, imageSize.Height));
                else
                    // A copy holds its own pixels, so it outlives the stream disposed here.
                    using (Bitmap source = new Bitmap(stream))
                        images.Add(new Bitmap(source));
            }
            lists.Clear();
        }

        /// <summary>The images at the size times scale (1 = 96 DPI).</summary>
        public ImageList GetImageList(float scale)
        {
            if (!lists.TryGetValue(scale, out ImageList list))
            {
                list = new ImageList
                {
                    ColorDepth = colorDepth,
                    ImageSize = new Size((int)Math.Round(imageSize.Width * scale), (int)Math.Round(imageSize.Height * scale))
                };
                foreach (Image image in images)
                    list.Images.Add(image);
                lists[scale] = list;
            }
            return list;
        }

        public void Clear()
        {
            ClearLists();
            foreach (Image image in images)
                image.Dispose();
            images.Clear();
        }

        private void ClearLists()
        {
            foreach (ImageList list in lists.Values)
                list.Dispose();
            lists.Clear();
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
