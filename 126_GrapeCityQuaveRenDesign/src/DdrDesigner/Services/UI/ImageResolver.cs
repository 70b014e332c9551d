/*
 * Turns command identifiers and numeric bitmap ids into 16 by 16 menu and toolbar images cut from
 * strip images in the shared resources. Each lookup table and ImageList is built lazily on first
 * use and then cached in a field. An image's position in a lookup table equals its position in the
 * matching strip. Every returned Bitmap is a new copy owned by the caller, while the cached
 * ImageLists stay with this object until Dispose releases them.
 */
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
    internal class ImageResolver : ImageResolverBase, IDisposable
    {
        private ImageList reportsStandardImages;
        private ImageList reportsMenuImages;

        private ImageList vsStandardMenuImages;
        private ArrayList VsStandardMenuImageIndicies; //images numbers for VSStandardMenu group
        private ArrayList reportsMenuImageIndicies;

        /// <summary>
        /// Virtual so a subclass can supply a different strip for the third segment that
        /// GetImage(int) appends.
        /// </summary>
        protected virtual Bitmap FixedPageCommandStrip
        {
            get { return CommonResources.FixedPageCommandBarFlat; }
        }

        internal ImageResolver()
        {

        }

        public Bitmap GetImage(CommandID commandId)
        {
            if (commandId.Guid == UIContextIds.VSStandardMenuGroup)
            {
                if (VsStandardMenuImageIndicies == null)
                    LoadVsStandardImages();
                // The command ID's position in the table selects the image: ID 110 sits at
                // position 2 and maps to the third 16-pixel slice of the strip. An ID that is not
                // in the table yields null.
                int indexInStandardMenu = VsStandardMenuImageIndicies.IndexOf(commandId.ID);
                if (indexInStandardMenu < 0)
                {
                    return null;
                }
                if (vsStandardMenuImages == null)
                {
                    Image stipImage = CommonResources.StandardMenuIcons;
                    if (stipImage != null)
                    {
                        vsStandardMenuImages = new ImageList();
                        vsStandardMenuImages.ImageSize = new Size(16, 16);
                        // Pixels of exactly this color in the strip become transparent, and
                        // AddStrip slices the strip into 16-pixel-wide images.
                        vsStandardMenuImages.TransparentColor = Color.FromArgb(0, 254, 0);
                        vsStandardMenuImages.Images.AddStrip(stipImage);
                    }
                }
                if (indexInStandardMenu >= 0 && indexInStandardMenu < vsStandardMenuImages.Images.Count)
                {
                    return new Bitmap(vsStandardMenuImages.Images[indexInStandardMenu]);
                }
                // An ID listed in the table whose position lies past the end of the strip gets a
                // placeholder instead. The placeholder is a 16 by 16 bitmap with a 12 by 12
                // chartreuse square inset by 2 pixels.
                Bitmap res = new Bitmap(16, 16);
                Graphics g = Graphics.FromImage(res);
                g.FillRectangle(Brushes.Chartreuse, 2, 2, 12, 12);
                g.Dispose();
                return res;
            }
            // Commands from any other group have no image.
            if (commandId.Guid != UIContextIds.ReportsUICommandsGroup)
                return null;

            // These report command IDs all share one image, which a recursive call fetches using a
            // fixed GUID and ID 17 instead of the reports table.
            if (commandId.ID == 315 ||
                commandId.ID == 316 ||
                commandId.ID == 317 ||
                commandId.ID == 4180 ||
                commandId.ID == 4178 ||
                commandId.ID == 4182 ||
                commandId.ID == 4184 ||
                commandId.ID == 4192 ||
                commandId.ID == 4194 ||
                commandId.ID == 4246 ||
                commandId.ID == 4353 ||
                commandId.ID == 4355)
                return this.GetImage(new CommandID(new Guid("5efc7975-14bc-11cf-9b2b-00aa00573819"), 17));

            if (reportsMenuImageIndicies == null)
                LoadReportsMenuImages();
            // Uses the same position-to-slice mapping as above: ID 278 at position 1 takes the
            // second slice of the reports menu strip.
            int indexInReportsMenu = reportsMenuImageIndicies.IndexOf(commandId.ID);
            if (indexInReportsMenu < 0)
                return null;
            if (reportsMenuImages == null)
            {
                Image stipImage = CommonResources.ReportsMenuIcons;
                if (stipImage != null)
                {
                    reportsMenuImages = new ImageList();
                    reportsMenuImages.ImageSize = new Size(16, 16);
                    reportsMenuImages.TransparentColor = Color.FromArgb(0, 254, 0);

                    reportsMenuImages.Images.AddStrip(stipImage);
                }
            }
            if (indexInReportsMenu >= 0 && indexInReportsMenu < reportsMenuImages.Images.Count)
            {
                return new Bitmap(reportsMenuImages.Images[indexInReportsMenu]);
            }
            Bitmap resMenu = new Bitmap(16, 16);
            Graphics gMenu = Graphics.FromImage(resMenu);
            gMenu.FillRectangle(Brushes.Chartreuse, 2, 2, 12, 12);
            gMenu.Dispose();
            return resMenu;
        }

        void LoadVsStandardImages()
        {
            int[] vsStandardMenuImageIndicies = new int[] { 221, 222, 110, 111, 229, 43, 29, 16, 15, 26, 17, 31, 235,
				42, 3, 7, 4, 6, 2, 1, 5, 12, 13,  35, 36, 37, 39, 11, 33, 41, 40, 103,  1038, 271, 52,
				70, 77, 69, 51, 73, 71, 74, 24, 22, 23, 21, 49, 47, 48, 46, 239, 397 };
            VsStandardMenuImageIndicies = new ArrayList(vsStandardMenuImageIndicies);
        }


        private void LoadReportsMenuImages()
        {
            int[] reportsMenu = new int[] { 296, 278, 279, 294, 293, 295, 280 };
            reportsMenuImageIndicies = new ArrayList(reportsMenu);
        }

        /// <summary>
        /// Bitmap ids are one-based and run across all appended strips in order, so id 1 returns
        /// Images[0]. An id of 0, a negative id or one above the total count returns null.
        /// </summary>
        public Bitmap GetImage(int bitmapId)
        {
            if (reportsStandardImages == null)
            {
                Image s = CommonResources.CommandBar;
                if (s != null)
                {
                    reportsStandardImages = new ImageList();
                    reportsStandardImages.ImageSize = new Size(16, 16);
                    reportsStandardImages.TransparentColor = Color.FromArgb(0, 254, 0);
                    // Each AddStrip appends its slices after the previous ones, so if the first
                    // strip yields 10 images, id 11 is the first image of the tablix strip.
                    // AddStrip requires each strip's height to equal the 16-pixel ImageSize
                    // height.
                    reportsStandardImages.Images.AddStrip(s);
                    reportsStandardImages.Images.AddStrip(CommonResources.TablixCommandStrip);

                    reportsStandardImages.Images.AddStrip(FixedPageCommandStrip);
                    reportsStandardImages.Images.AddStrip(Resources.Images.CmdAdd);
                    reportsStandardImages.Images.AddStrip(Resources.Images.CmdReportParts);
                }
            }
            if (bitmapId > 0 && bitmapId <= reportsStandardImages.Images.Count)
            {
                return new Bitmap(reportsStandardImages.Images[bitmapId - 1]);
            }
            return null;
        }

        #region IDisposable Members
        bool isDisposed = false;

        /// <summary>
        /// The isDisposed flag makes repeated calls do nothing, and only ImageLists that were
        /// actually created get disposed.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            if (reportsStandardImages != null)
            {
                reportsStandardImages.Dispose();
            }

            if (reportsMenuImages != null)
            {
                reportsMenuImages.Dispose();
            }

            if (vsStandardMenuImages != null)
            {
                vsStandardMenuImages.Dispose();
            }

            isDisposed = true;
        }

        #endregion
    }
}
