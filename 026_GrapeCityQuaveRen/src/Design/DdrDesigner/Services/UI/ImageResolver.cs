/*
 * Turns command identifiers and numeric bitmap ids into 16-pixel icon bitmaps cut from image
 * strips in the resources. Two lookup tables map the command IDs of two command groups to
 * positions in their strips. The image lists and tables are built on first use and kept for later
 * calls. Every returned bitmap is a new copy owned by the caller, while the cached image lists are
 * released by Dispose.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI
{
	/// <summary>
	/// This class implements the IImageResolver interface
	/// </summary>
	internal class ImageResolver : IImageResolver, IDisposable
	{
		private ImageList reportsStandardImages;
		private ImageList reportsMenuImages;
		private ImageList vsStandardMenuImages;
		/// <summary>
		/// The position of a command ID in these lists is the index of its icon in the matching
		/// strip.
		/// </summary>
		private ArrayList VsStandardMenuImageIndicies;
		private ArrayList reportsMenuImageIndicies;

		private bool isDisposed;

		/// <summary>
		/// The last strip appended to the numbered list in GetImage(int); a subclass can replace
		/// it.
		/// </summary>
		virtual protected Bitmap FixedPageCommandStrip => CommonResources.FixedPageCommandBar;

        internal ImageResolver()
		{
		}
		
		public Bitmap GetImage(CommandID commandId)
		{
			if( commandId.Guid == CommandConstants.VSStandardMenuGroup )
			{
				if( VsStandardMenuImageIndicies == null )
				{
					LoadVsStandardImages();
				}
				// Example: ID 110 sits at position 2, so it gets the third 16x16 image of the
				// standard menu strip; an ID not in the list falls through to return null.
				int imageIndex = VsStandardMenuImageIndicies.IndexOf(commandId.ID);
				if( imageIndex >= 0 )
				{
					if( vsStandardMenuImages == null )
					{
						Image cmdStrip = CommonResources.StandardMenuIcons;
						if( cmdStrip != null )
						{
							vsStandardMenuImages = new ImageList();
							vsStandardMenuImages.ImageSize = new Size(16, 16);
							// Pixels of this color in the strip become transparent.
							vsStandardMenuImages.TransparentColor = Color.FromArgb(0, 254, 0);
							vsStandardMenuImages.Images.AddStrip( cmdStrip );
						}
					}

					if( (imageIndex >= 0) && (imageIndex < vsStandardMenuImages.Images.Count) )
					{
						return new Bitmap(vsStandardMenuImages.Images[imageIndex]);
					}
					else
					{
						// A listed ID that has no image in the strip gets a placeholder: a 16x16
						// bitmap with a 12x12 chartreuse square inset by 2 pixels.
						Bitmap bmp = new Bitmap(16, 16);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.Chartreuse, 2, 2, 12, 12);
						g.Dispose();
						return bmp;
					}
				}
		
			}
			else if( commandId.Guid == CommandConstants.ReportsUICommandsGroup )
			{
				//these commands are not in this list, but use the Properties menu image
				if( commandId.ID == 315 ||
					commandId.ID == 316 ||
					commandId.ID == 317 ||
					commandId.ID == 4180 ||
					commandId.ID == 4178 ||
					commandId.ID == 4182 ||
					commandId.ID == 4184 ||
					commandId.ID == 4192 ||
					commandId.ID == 4194 )
				{
					// Recurses with command 17 of the group named by this Guid, and returns
					// whatever that lookup yields.
					return GetImage( new CommandID(new Guid("5efc7975-14bc-11cf-9b2b-00aa00573819"), 17) );
				}

				if( reportsMenuImageIndicies == null )
				{
					LoadReportsMenuImages();
				}

				int imageIndex = reportsMenuImageIndicies.IndexOf(commandId.ID);
				if( imageIndex >= 0 )
				{
					if( reportsMenuImages == null )
					{
						Image cmdStrip = CommonResources.ReportsMenuIcons;
						if( cmdStrip != null )
						{
							reportsMenuImages = new ImageList();
							reportsMenuImages.ImageSize = new Size(16, 16);
							reportsMenuImages.TransparentColor = Color.FromArgb(0, 254, 0);
							reportsMenuImages.Images.AddStrip( cmdStrip );
						}
					}

					if( (imageIndex >= 0) && (imageIndex < reportsMenuImages.Images.Count) )
					{
						return new Bitmap(reportsMenuImages.Images[imageIndex]);
					}
					else
					{
						Bitmap bmp = new Bitmap(16, 16);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.Chartreuse, 2, 2, 12, 12);
						g.Dispose();
						return bmp;
					}
				}

			}
			return null;
		}


		private void LoadVsStandardImages()
		{
			int[] imageIndicies = new int[]{
													221, 222, 110, 111, 229, 43, 29, 16, 15, 26,
													17, 31, 235, 42, 3, 7, 4, 6, 2, 1,
													5, 12, 13, 35, 36, 37, 39, 11, 33, 41,
													40, 103, 1038, 271, 52, 70, 77, 69, 51, 73,
													71, 74, 24, 22, 23, 21, 49, 47, 48, 46,
													239, 397
												};
			VsStandardMenuImageIndicies = new ArrayList(imageIndicies);
		}

		private void LoadReportsMenuImages()
		{
			int[] imageIndicies = new int[] { 296,
												278,
												279,
												294,
												293,
												295,
												280
												};
			reportsMenuImageIndicies = new ArrayList( imageIndicies);
		}

		public Bitmap GetImage(int bitmapId)
		{
			if( reportsStandardImages == null )
			{
				Image cmdStrip = CommonResources.CommandBar;
                
                if( cmdStrip != null )
				{
					reportsStandardImages = new ImageList();
					reportsStandardImages.ImageSize = new Size(16, 16);
					reportsStandardImages.TransparentColor = Color.FromArgb(0, 254, 0);
					reportsStandardImages.Images.AddStrip( cmdStrip );
					reportsStandardImages.Images.AddStrip( CommonResources.TablixCommandStrip );
					// Strip order fixes the numbering: ids run 1-based through CommandBar, then
					// the tablix strip, then the fixed-page strip, so reordering the strips or
					// adding one before the last shifts later ids.
					reportsStandardImages.Images.AddStrip( FixedPageCommandStrip );
				}
			}

			// Example: if CommandBar holds 30 images, id 31 returns the first tablix image; 0,
			// negative ids and ids past the end return null.
			if( bitmapId > 0 && bitmapId <= reportsStandardImages.Images.Count )
			{
				return new Bitmap(reportsStandardImages.Images[bitmapId - 1]);
			}
			return null;
		}

		public void Dispose()
		{
			// Repeat calls do nothing, and only image lists that were created get disposed.
			if( isDisposed )
			{
				return;
			}

			if( reportsStandardImages != null )
			{
				reportsStandardImages.Dispose();
			}

			if( reportsMenuImages != null )
			{
				reportsMenuImages.Dispose();
			}

			if( vsStandardMenuImages != null )
			{
				vsStandardMenuImages.Dispose();
			}
			
			isDisposed = true;
		}
	}
}
