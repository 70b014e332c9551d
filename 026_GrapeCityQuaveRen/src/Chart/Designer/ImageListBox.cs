/*
 * A list box that is always owner-drawn, showing each item as an optional image followed by its
 * text. An ImageListItem carries an index into the ImageList, which is any IList whose entries are
 * Images. Setting ImageSize fixes the row height. RecalcItemWidth measures the widest item text
 * and caches it. It then turns on MultiColumn, with up to ten equal columns, when more than one
 * item fits across the client width. Within this class only a font change forces the text to be
 * measured again; otherwise a cached non-zero width is reused.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Custom ListBox control to display a list of images with item names
	/// IMPORTANT: To set the ImageSize you have to use the custom property of this list
	/// </summary>
	[ Obfuscation( Exclude = true, Feature = "renaming" ) ]
	sealed class ImageListBox : ListBox
	{
		/// <summary>
		/// Padding in pixels placed left of and above each image and beside the text.
		/// </summary>
		private const int IMAGE_GAPS = 4;

		private IList imageList;
		private Size imageSize = Size.Empty;
		/// <summary>
		/// Zero means not measured yet, so an empty list is re-checked on every call.
		/// </summary>
		private int _maxItemWidth;

		public ImageListBox()
		{
			base.DrawMode = DrawMode.OwnerDrawFixed;
			this.SetStyle( ControlStyles.DoubleBuffer, true );
		}

		public Size ImageSize
		{
			get
			{
				return this.imageSize;
			}
			set
			{
				this.imageSize = value;
				// Adds a 4-pixel gap above and below the image, so a height of 32 gives 40-pixel
				// rows.
				this.ItemHeight = this.imageSize.Height + 8;
			}
		}

		[TypeConverter( typeof( ReferenceConverter ) )]
		public IList ImageList
		{
			get
			{
				return this.imageList;
			}
			set
			{
				this.imageList = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Returns null for an index out of range, an item that isn't an ImageListItem, a null
		/// list, an image index outside the list, or an entry that isn't an Image.
		/// </summary>
		private Image getImage( int index )
		{
			int img_index = -1;
			if ( 0 <= index && index < this.Items.Count &&
					this.Items[ index ] is ImageListItem )
			{
				img_index = ( this.Items[ index ] as ImageListItem ).ImageIndex;
			}
			if ( this.imageList != null && 0 <= img_index && img_index < this.imageList.Count )
			{
				return this.imageList[ img_index ] as Image;
			}
			return null;
		}

		protected override void OnDrawItem( DrawItemEventArgs e )
		{
			e.DrawBackground();

			// The background is drawn even for an index of -1, which is what an empty list sends.
			if ( 0 > e.Index ||
					e.Index >= this.Items.Count )
				return;

			Rectangle imageRect = Rectangle.Empty;
			Image img = this.getImage( e.Index );
			if ( img != null )
			{
				imageRect = new Rectangle( e.Bounds.Location, this.imageSize );
				imageRect.Offset( IMAGE_GAPS, IMAGE_GAPS );
				e.Graphics.DrawImage( img, imageRect );
			}

			Rectangle textRect = e.Bounds;
			textRect.X += imageRect.Width + IMAGE_GAPS;
			// With bounds at x 0 and width 200 and a 32-pixel image, the text starts at 36 and is
			// 160 wide. With no image it starts at 4 and is 192 wide.
			textRect.Width -= imageRect.Width + ( IMAGE_GAPS * 2 );

			StringFormat stringFormat = new StringFormat( StringFormat.GenericDefault );
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.FormatFlags |= StringFormatFlags.NoWrap;

			e.Graphics.DrawString( this.Items[ e.Index ].ToString(), e.Font, SystemBrushes.WindowText, textRect, stringFormat );

			e.DrawFocusRectangle();
		}

		[
			Browsable( false )
		]
		public override DrawMode DrawMode
		{
			get
			{
				return base.DrawMode;
			}
			set
			{
				// The value assigned is ignored, so the mode stays OwnerDrawFixed.
				base.DrawMode = DrawMode.OwnerDrawFixed;
			}
		}

		protected override void OnResize( EventArgs e )
		{
			base.OnResize( e );
			RecalcItemWidth( false );
		}
		protected override void OnFontChanged( EventArgs e )
		{
			base.OnFontChanged( e );
			RecalcItemWidth( true );
		}
		public void RecalcItemWidth( bool textChanged )
		{
			if ( textChanged || _maxItemWidth == 0 )
			{
				_maxItemWidth = 0;
				if ( Items.Count > 0 )
				{
					try
					{
                        Bitmap bitmap = null;
						Graphics g = null;
						try
						{
							if ( this.IsHandleCreated )
								g = this.CreateGraphics();
						}
						catch { }
						// Before the handle exists, a 1x1 bitmap supplies a Graphics object to
						// measure with.
						if ( g == null )
							g = Graphics.FromImage( bitmap = new Bitmap( 1, 1 ) );
						foreach ( object item in Items )
						{
							// For an ImageListItem, the wrapped Object's text is measured.
							object text = ( item is ImageListItem ) ? ( item as ImageListItem ).Object : item;
							_maxItemWidth = Math.Max( _maxItemWidth, ( int )g.MeasureString( text.ToString(), this.Font ).Width );
						}
						g.Dispose();
						if ( bitmap != null )
							bitmap.Dispose();
					}
					catch ( Exception e )
					{
						Console.WriteLine( e.ToString() );
					}
				}
			}
            // For a 300-wide client, 60-pixel text and a 32-pixel image: the item width is 104,
            // which gives 2 columns, and ColumnWidth becomes 300 / 2 - 1 = 149.
            int itemWidth = this._maxItemWidth + 12 + this.imageSize.Width;
            int columns = (int)Math.Floor( (double)this.ClientSize.Width / (double)itemWidth );
            // The column count is kept between 1 and 10.
            columns = Math.Min( Math.Max( 1, columns ), 10 );
            bool hasColumns = columns > 1;
            if ( this.MultiColumn != hasColumns )
                this.MultiColumn = hasColumns;
            if ( this.MultiColumn )
            {
                itemWidth = ( this.ClientSize.Width / columns ) - 1;
                this.ColumnWidth = itemWidth;
            }
		}
	}

	/// <summary>
	/// One entry of ImageList
	/// </summary>
	sealed class ImageListItem
	{
		/// <summary>
		/// May be null, in which case ToString returns an empty string.
		/// </summary>
		public readonly object Object;
		public readonly int ImageIndex;

		public ImageListItem( object parObject, int imageIndex )
		{
			this.Object = parObject;
			this.ImageIndex = imageIndex;
		}

		public override string ToString()
		{
			if ( this.Object != null )
				return this.Object.ToString();
			return String.Empty;
		}
	}
}
