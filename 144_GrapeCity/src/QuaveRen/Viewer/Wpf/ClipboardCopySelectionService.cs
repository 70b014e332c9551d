/*
 * Puts a document selection on the clipboard as one data object that may carry text, a bitmap or
 * both. Text items are joined line by line, and image items are stacked vertically into a single
 * bitmap with one-pixel gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Viewer.Common;
using DocumentModel = GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
	using GraphicsImage = System.Drawing.Image;

	internal sealed class ClipboardCopySelectionService : ICopySelectionService
	{
		/// <summary>
		/// Copy the DocumentSelection to clipboard
		/// </summary>
		/// <param name="selection">Current Selection</param>
		public void CopySelection( GrapeCity.Viewer.Common.Model.DocumentSelection selection )
		{
			// An empty selection leaves the current clipboard contents as they are.
			if( selection.IsEmpty ) return;

			var data = new System.Windows.DataObject();

			AppendText( data, from item in selection.Items.OfType<DocumentModel.TextItem>() select item );
			AppendImage( data, from item in selection.Items.OfType<DocumentModel.IImageItem>() select item );

			// Passing true keeps the data on the clipboard after the application exits.
			System.Windows.Clipboard.SetDataObject( data, true );
		}
		
		/// <summary>
		/// Copy Text item to DataObject
		/// </summary>
		/// <param name="storage">the Data Object to copy to</param>
		/// <param name="items">The text items that need to copy</param>
		private static void AppendText( System.Windows.IDataObject storage, IEnumerable<DocumentModel.TextItem> items )
		{
			var sb = new StringBuilder();
			foreach( var item in items.Where( ti => ti != null ) )
			{
				sb.AppendLine( item.Text );
			}

			// The Text format is set only when some text was collected.
			if( sb.Length > 0 )
			{
				storage.SetData( System.Windows.DataFormats.Text, sb.ToString(), true );
			}
		}


		/// <summary>
		/// Copy Image item to DataObject
		/// </summary>
		/// <param name="storage">the Data Object to copy to</param>
		/// <param name="items">The Image items that need to copy</param>
		private static void AppendImage( System.Windows.IDataObject storage, IEnumerable<DocumentModel.IImageItem> items )
		{
			IEnumerable<DocumentModel.IImageItem> images = from i in items where i != null select i;
			Func<DocumentModel.IImageItem, System.Drawing.Size> getSize = item =>
				{
					// Bounds are scaled by the screen DPI into pixels, and the int casts drop any
					// fraction.
					Size size = item.Bounds.Size.Scale( RenderGlobals.ScreenDpi, RenderGlobals.ScreenDpi );
					return new System.Drawing.Size( (int) size.Width, (int) size.Height );
				};

			// Width is the widest image plus a one-pixel margin on each side. Height starts with a
			// top margin of 1 and adds each image's height plus a one-pixel gap. For 100x50 and
			// 80x30 images this gives 102 x 83.
			int totalWidth = 0;
			int totalHeight = 1;
			foreach( var size in from i in images select getSize( i ) )
			{
				totalWidth = Math.Max( size.Width + 2, totalWidth );
				totalHeight += size.Height + 1;
			}

			System.Drawing.Bitmap output = null;
			int y = 1;
			foreach( var item in images )
			{
				// The bitmap is created on the first image, so with no images no Bitmap format is
				// set.
				if( output == null )
				{
					output = new System.Drawing.Bitmap( totalWidth, totalHeight );
				}

				var size = getSize( item );
				using( var g = System.Drawing.Graphics.FromImage( output ) )
				using( GraphicsImage image = (GraphicsImage) item.GetImage( RenderGlobals.ScreenDpi, RenderGlobals.ScreenDpi ) )
				{
					var outputRect = new System.Drawing.Rectangle( 1, y, size.Width, size.Height );
					g.DrawImage( image, outputRect, new System.Drawing.Rectangle( System.Drawing.Point.Empty, size ), System.Drawing.GraphicsUnit.Pixel );
				}
				// In the example above, y moves from 1 to 52 for the second image.
				y += size.Height + 1;
			}

			if( output != null )
			{
				storage.SetData( System.Windows.DataFormats.Bitmap, output, true );
			}
		}

		/// <summary>
		/// Replaces the clipboard with plain text, separately from CopySelection.
		/// </summary>
		public void CopyToClipBoard( string text )
		{
			System.Windows.Clipboard.SetText( text );
		}
	}
}
