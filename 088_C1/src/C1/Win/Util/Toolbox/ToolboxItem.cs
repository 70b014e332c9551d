/*
 * Two toolbox item types that differ only in the embedded image they stamp onto their toolbox
 * icon. The parameterless and tool-type constructors draw the overlay into the bottom-right corner
 * of the base item's Bitmap. The serialization constructor only restores state through Deserialize
 * and draws nothing. The overlay is found by scanning the executing assembly's manifest resources
 * for a name that ends with it.
 */
namespace C1.Win.Util.Toolbox
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Reflection;
    using System.Runtime.Serialization;

    [Serializable]
    internal class ClassicItem : ToolboxItem
    {
        public ClassicItem() : base() {
            addOverlay();
        }
        public ClassicItem(Type toolType) : base(toolType) {
            addOverlay();
        }
        private ClassicItem(SerializationInfo info, StreamingContext context) {
            Deserialize(info, context);
        }

        private void addOverlay() {
            // Aligning the overlay's bottom-right corner with the icon's puts it in the corner
            // over the base icon; an overlay larger than the icon starts at negative coordinates.
            var lIconImage = Graphics.FromImage(this.Bitmap);
            var lOverlayImage = loadImage("ClassicIcon.png");
            lIconImage.DrawImage(lOverlayImage, this.Bitmap.Width - lOverlayImage.Width, this.Bitmap.Height - lOverlayImage.Height);
        }

        private Image loadImage(string resName) {
            string resNameUnique = getResourceName(resName);
            Image loImage;
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resNameUnique))
            {
                loImage = Image.FromStream(stream);
            }
            return loImage;
        }

        /// <summary>
        /// The leading dot makes the match end at a name boundary, so ClassicIcon.png matches
        /// X.ClassicIcon.png but not XClassicIcon.png. Matching ignores case, the first match in
        /// manifest order wins, and an empty string comes back when nothing matches.
        /// </summary>
        private string getResourceName(string resName) {
            Assembly assembly = Assembly.GetExecutingAssembly();
            resName = '.' + resName;

            string[] resources = assembly.GetManifestResourceNames();
            string sResult = string.Empty;

            //search exactly matching resource name, i.e. "Calendar.icon.bmp"
            for (int i = 0; i < resources.Length; i++)
            {
                sResult = resources[i];
                if (sResult.EndsWith(resName, StringComparison.OrdinalIgnoreCase))
                {
                    return sResult;
                }
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Same as ClassicItem, except that the overlay is the LegacyIcon.png resource.
    /// </summary>
    [Serializable]
    internal class LegacyItem : ToolboxItem
    {
        public LegacyItem() : base() {
            addOverlay();
        }
        public LegacyItem(Type toolType) : base(toolType) {
            addOverlay();
        }
        /// <summary>
        /// As in ClassicItem, restoring from serialized data skips addOverlay.
        /// </summary>
        private LegacyItem(SerializationInfo info, StreamingContext context) {
            Deserialize(info, context);
        }

        private void addOverlay() {
            var lIconImage = Graphics.FromImage(this.Bitmap);
            var lOverlayImage = loadImage("LegacyIcon.png");
            lIconImage.DrawImage(lOverlayImage, this.Bitmap.Width - lOverlayImage.Width, this.Bitmap.Height - lOverlayImage.Height);
        }

        private Image loadImage(string resName) {
            string resNameUnique = getResourceName(resName);
            Image loImage;
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resNameUnique))
            {
                loImage = Image.FromStream(stream);
            }
            return loImage;
        }

        private string getResourceName(string resName) {
            Assembly assembly = Assembly.GetExecutingAssembly();
            resName = '.' + resName;

            string[] resources = assembly.GetManifestResourceNames();
            string sResult = string.Empty;

            //search exactly matching resource name, i.e. "Calendar.icon.bmp"
            for (int i = 0; i < resources.Length; i++)
            {
                sResult = resources[i];
                if (sResult.EndsWith(resName, StringComparison.OrdinalIgnoreCase))
                {
                    return sResult;
                }
            }

            return string.Empty;
        }
    }
}
