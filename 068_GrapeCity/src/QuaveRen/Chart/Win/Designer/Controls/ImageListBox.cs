/*
 * An owner-drawn list box that draws each item as an optional image followed by one line of text,
 * and switches between one column and several as its width changes. Items that are
 * ImageIndexedItem values pick their image by index from ImageList; other items show text only.
 * ImageSize sets both the drawn image size and the row height. RecalcItemWidth caches the widest
 * measured item text and runs on resize and font change. After the item texts change, calling it
 * with true is what refreshes the cache, because a non-zero cached width is otherwise reused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
	using Graphics = System.Drawing.Graphics;
	internal sealed class ImageListBox : ListBox
	{
		/// <summary>
		/// Size each image is drawn at; while it is Empty, images are drawn at zero size and the
		/// text starts 4 pixels in.
		/// </summary>
		private Size imageSize = Size.Empty;

		public ImageListBox ()
		{
			DrawMode = DrawMode.OwnerDrawFixed;
			SetStyle (ControlStyles.DoubleBuffer,
				true);
		}

		public Size ImageSize
		{
			set
			{
				imageSize = value;
			    // With a 16-pixel image the row is 24 high, which leaves 4 pixels above and below
			    // an image drawn at offset 4.
			    ItemHeight = imageSize.Height + 8;   // add some borders for nicer look
			}
			get
			{
				return imageSize;
			}
		}

		[TypeConverter( typeof( ReferenceConverter ) )]
		public IList ImageList
		{
			get
			{
				return imageList;
			}
			set
			{
				imageList = value;
				Invalidate( );
			}
		}
		
		/// <summary>
		/// Returns null when the index is out of range, the item is not an ImageIndexedItem, no
		/// list is set, or the image index falls outside the list. A list entry that is not an
		/// Image also gives null through the as cast.
		/// </summary>
		private Image getImage (int index)
		{  
			int imageIndex = -1;
			if ( 0 <= index
				&& index < Items.Count 
				&& Items[index] is ImageIndexedItem )
				imageIndex = (Items[index] as ImageIndexedItem).ImageIndex;
			if ( imageList != null  
				&& 0 <= imageIndex 
				&& imageIndex < imageList.Count )
				return imageList [imageIndex] as Image;
			return null;
		}

		IList imageList = null;
		
		/// <summary>
		/// Draw images and text
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDrawItem (DrawItemEventArgs e)
		{
			e.DrawBackground ();
			// The list box passes an index of -1 when there is no item to draw, and this check
			// skips it.
			if (e.Index >= 0 &&  e.Index < Items.Count)
			{
				Rectangle itemBounds	= Rectangle.Empty;
				Image img				= getImage (e.Index);
				if ( img != null)
				{
					itemBounds = new Rectangle (e.Bounds.Location, imageSize);
					itemBounds.Offset (4, 4);					// leave some space around images
					e.Graphics.DrawImage (img, itemBounds);
				}
				
				// With a 16x16 image and item bounds at X 0 with width 200, the text box starts at
				// X 20 and is 176 wide. Without an image it starts at X 4 and is 192 wide.
				Rectangle textBounds	= e.Bounds;
				textBounds.X		+= (itemBounds.Width + 4);	// align text after the image with gap
				textBounds.Width	-= (itemBounds.Width + 8);
				
				StringFormat sFormat	= new StringFormat (StringFormat.GenericDefault);
				sFormat.Alignment		= StringAlignment.Near;
				sFormat.LineAlignment	= StringAlignment.Center;
				sFormat.FormatFlags		|= StringFormatFlags.NoWrap; 
				
				e.Graphics.DrawString (Items [e.Index].ToString(), e.Font, SystemBrushes.WindowText, textBounds, sFormat);
				e.DrawFocusRectangle ();
			}
		}

		[Browsable(false)]
		public override DrawMode DrawMode
		{
			get { return base.DrawMode; }
			// Any assigned value is ignored and OwnerDrawFixed is forced, so OnDrawItem always
			// does the painting.
			set { base.DrawMode = DrawMode.OwnerDrawFixed; }
		}
		#region MultiColumn
		const int IMAGE_GAPS = 4;
		
		/// <summary>
		/// Widest measured item text in pixels. A value of 0 means nothing has been measured yet or
		/// there are no items.
		/// </summary>
		int _maxItemWidth		= 0;

		protected override void OnResize(EventArgs e)
		{
            base.OnResize(e);
			RecalcItemWidth (false);
		}
		
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			RecalcItemWidth (true);
		}
		
		/// <summary>
		/// Measures every item's text, if needed, and then picks the column count and column width
		/// from the client width.
		/// </summary>
		public void RecalcItemWidth ( bool textChanged)
		{
			// With no items the width stays 0, so the next call measures again.
			if (textChanged || _maxItemWidth == 0)
			{
				_maxItemWidth = 0;
				if (Items.Count > 0)
				{
					try
					{
						Bitmap bitmap			= null;
						Graphics g				= null;
						try
						{
							// CreateGraphics needs a window handle. If there is none yet, or the
							// call throws, a 1x1 bitmap supplies a Graphics that is used only for
							// measuring.
							if (IsHandleCreated)
								g = CreateGraphics();
						}
						catch {	}
						if (g == null)
							g	= Graphics.FromImage (bitmap = new Bitmap (1, 1));
						
						foreach (object item in Items)
						{
							// An ImageIndexedItem is measured by its Value rather than by the item
							// itself.
							object itemText = item is ImageIndexedItem ? 
							    (item as ImageIndexedItem).Value : 
                                item;

							SizeF size = g.MeasureString (itemText.ToString(), Font);
							_maxItemWidth = Math.Max (_maxItemWidth, (int)size.Width);
						}
						
						g.Dispose ();
						
						if (bitmap != null)
							bitmap.Dispose ();
					}
					catch( Exception ex) 
					{ 
						// A failure is only written to the console. Layout still continues with
						// whatever width was measured before the failure.
						System.Console.WriteLine (ex.ToString());
					}
				}
			}

            // Example: text 100 wide plus 12 plus a 16-pixel image gives 128. A client width of
            // 400 then gives floor(400/128) = 3 columns.
            int oneColumnWidth = _maxItemWidth + 12 + imageSize.Width;
			Size clientSize = ClientSize;
			int nColumnsCount = (int) Math.Floor((double)clientSize.Width /(double)oneColumnWidth);
			
			// The column count is clamped to the range 1 to 10.
			nColumnsCount = Math.Min(Math.Max(1 ,nColumnsCount), 10);//  at least 1 column
			
			bool isMultiColumns = nColumnsCount > 1;
			
			if (MultiColumn != isMultiColumns)
				MultiColumn = isMultiColumns;
			
			if( MultiColumn )
			{
				clientSize = ClientSize;
                int oldValue = ColumnWidth;
                // Columns split the client width evenly, minus one pixel. In the example above,
                // 400/3 - 1 = 132.
                int newValue = clientSize.Width / nColumnsCount - 1;
                if (oldValue != newValue)
                ColumnWidth = newValue;
			}
		}
	}

		#endregion MultiColumn
}
