/*
 * Provides a popup that lays its menu items out in a row, each drawn as a tile with an optional
 * image on top and centred text below. On every layout pass it measures each HorizontalMenuItem
 * and gives all items the largest measured size, at least 64×92, so the tiles stay uniform. A
 * professional renderer with its own colour table draws selection and borders, and checked items
 * get a fixed background.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// https://stackoverflow.com/questions/528773/having-a-horizontal-toolstrip
	/// </summary>
	[ToolboxItem(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class HorizontalToolStrip : ToolStripDropDown
	{
		/// <summary>
		/// Applied as the popup's padding.
		/// </summary>
		private static readonly Padding ToolStripPadding = new Padding(5);

		private sealed class HorizontalToolStripRenderer : ToolStripProfessionalRenderer
		{
			private sealed class HorizontalToolStripColorTable : ProfessionalColorTable
			{
				/// <summary>
				/// Hovered items get a pale blue fill, no border of their own, and the popup gets a
				/// grey outer border.
				/// </summary>
				public override Color MenuItemSelected
				{
					get { return Color.FromArgb(213, 225, 242); }
				}

				public override Color MenuItemBorder
				{
					get { return Color.Transparent; }
				}

				public override Color MenuBorder
				{
					get { return Color.FromArgb(198, 198, 198); }
				}
			}

			public HorizontalToolStripRenderer()
				: base(new HorizontalToolStripColorTable())
			{
			}
		}

		internal sealed class HorizontalMenuItem : ToolStripMenuItem
		{
			/// <summary>
			/// Smallest tile size, and the starting value when the owner looks for the largest
			/// item.
			/// </summary>
			internal static readonly Size MinItemSize = new Size(64, 92);
			private const int TextHorizontalMargin = 5;
			private const int TopContentMargin = 10;
			private const int BottomContentMargin = 15;
			private const int ImageBottomMargin = 10;
			private static readonly Color CheckedItemBackground = Color.FromArgb(194, 213, 242);
			private const TextFormatFlags ToolStripItemTextFormatFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;

			public HorizontalMenuItem()
			{
				// DisplayStyle None stops the default drawing, so OnPaint draws the text and image
				// itself. AutoSize false keeps the size the owner assigns. CheckOnClick makes each
				// click toggle Checked.
				DisplayStyle = ToolStripItemDisplayStyle.None;
				AutoSize = false;
				Size = MinItemSize;
				CheckOnClick = true;
			}

			/// <summary>
			/// Measures the whole text in an unbounded area. Width is the larger of the image width
			/// and the text width plus 10. Height is 10 + image + 10 + text + 15, and each is
			/// floored at the minimum. Example: a 32×32 image and 70×15 text give 80 and 82, so the
			/// result is 80×92.
			/// </summary>
			internal Size GetDesiredSize(Graphics g)
			{
				var format = new StringFormat();
				var layoutArea = new RectangleF(0, 0, float.MaxValue, float.MaxValue);
				var measurableRanges = new[] { new CharacterRange(0, Text.Length) };
				format.SetMeasurableCharacterRanges(measurableRanges);
				var regions = g.MeasureCharacterRanges(Text, Font, layoutArea, format);
				format.Dispose();

				var textBounds = regions[0].GetBounds(g);
				var textSize = Size.Ceiling(textBounds.Size);

				var imageSize = Image != null ? Image.Size : Size.Empty;

				var widthWithMargin = Math.Max(imageSize.Width, textSize.Width + TextHorizontalMargin * 2);
				var heightWithMargin = TopContentMargin + imageSize.Height + ImageBottomMargin + textSize.Height + BottomContentMargin;
				return new Size(Math.Max(widthWithMargin, MinItemSize.Width), Math.Max(heightWithMargin, MinItemSize.Height));
			}

			protected override void OnCheckedChanged(EventArgs e)
			{
				// Checked tiles keep a distinct background, and unchecked ones return to
				// transparent.
				BackColor = Checked ? CheckedItemBackground : Color.Transparent;
			}

			/// <summary>
			/// Draws the background through the owner's renderer, then the text in the band below
			/// the image, then the image centred horizontally at the top margin; without an owner
			/// it draws nothing.
			/// </summary>
			protected override void OnPaint(PaintEventArgs e)
			{
				if (Owner == null) return;
				var renderEventArgs = new ToolStripItemRenderEventArgs(e.Graphics, this);
				var renderer = Owner.Renderer;
				renderer.DrawMenuItemBackground(renderEventArgs);
				var textRectangleWidth = Width - TextHorizontalMargin * 2;
				var imageHeight = Image == null ? 0 : Image.Height;

				var textRectangle = new Rectangle()
				{
					X = TextHorizontalMargin,
					Y = TopContentMargin + imageHeight + ImageBottomMargin,
					Width = textRectangleWidth,
					Height = Height - BottomContentMargin - TopContentMargin - imageHeight - ImageBottomMargin
				};
				var textArgs = new ToolStripItemTextRenderEventArgs(e.Graphics, this, Text, textRectangle, ForeColor, Font, ToolStripItemTextFormatFlags);
				Owner.Renderer.DrawItemText(textArgs);

				if (Image != null)
				{
					var imageRectangle = new Rectangle()
					{
						X = (Width - Image.Width) / 2,
						Y = TopContentMargin,
						Width = Image.Width,
						Height = Image.Height
					};
					var imageArgs = new ToolStripItemImageRenderEventArgs(e.Graphics, this, Image, imageRectangle);
					Owner.Renderer.DrawItemImage(imageArgs);
				}

				base.OnPaint(e);
			}
		}

		public HorizontalToolStrip()
		{
			LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			RenderMode = ToolStripRenderMode.Professional;
			Renderer = new HorizontalToolStripRenderer();
			Padding = ToolStripPadding;
			DropShadowEnabled = false;
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			// Sizes the items before the base layout arranges them, so the stack uses the uniform
			// size.
			DoLayout();
			base.OnLayout(e);
		}

		private void DoLayout()
		{
			if (Items.Count <= 0)
			{
				return;
			}

			var size = GetDesiredItemSize();
			foreach (ToolStripMenuItem item in Items)
			{
				item.Size = size;
			}
		}

		private Size GetDesiredItemSize()
		{
			var size = HorizontalMenuItem.MinItemSize;
			// Uses a temporary Graphics only for text measurement and disposes it afterwards.
			using (var g = CreateGraphics())
			{
				foreach (var item in Items.OfType<HorizontalMenuItem>())
				{
					var itemSize = item.GetDesiredSize(g);
					size.Width = Math.Max(size.Width, itemSize.Width);
					size.Height = Math.Max(size.Height, itemSize.Height);
				}
			}
			return size;
		}
	}
}
