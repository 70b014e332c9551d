/*
 * Draws bitmaps and image-plus-text content onto a Graphics32 target. It offers tiling, WinForms
 * ImageLayout placement, size-mode and alignment placement, and color-keyed transparent blits.
 * Most overloads only fill in defaults and forward to a few worker methods: the
 * size-mode/alignment Draw, DrawTite, the text-measuring Draw, and the Rectangle forms of
 * DrawAtPoint. Those workers end in InnerDrawTransparent, which composites with a GDI XOR/AND/XOR
 * mask sequence, or in Graphics.DrawImage calls. Two static fields cache one ImageAttributes color
 * matrix, which SetDisabledAttribute builds and FilterColor applies to produce a temporary
 * recolored copy of the image.
 */
using Api = GrapeCity.Win.Drawing.API;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GrapeCity.Win.Calendar;

// 画面描画のユーティリティクラス
// [汎用画像描画]

namespace GrapeCity.Win.Drawing
{
    /// <summary>画像の汎用描画を行います。</summary>
    /// <remarks>画像の透過描画、ブラシのモアレ画像描画、拡大縮小描画、画像＋テキスト合成描画などを提供します。</remarks>
    internal sealed class ImageHelper
    {
        /// <summary>
        /// Gray-filter attributes shared by every call in the process; they are built lazily by
        /// SetDisabledAttribute and reused until a different color is requested.
        /// </summary>
        private static ImageAttributes _disabledImageAttribute = null;
        /// <summary>
        /// Color the cached attributes were built for; SetDisabledAttribute compares against it to
        /// decide whether to rebuild.
        /// </summary>
        private static Color _maskColor = Color.Empty;

        /// <summary>指定したGraphics32にタイル画像形式で画像を描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画するBitmapオブジェクト</param>
        /// <param name="tileRect">画像を描画する領域</param>
        /// <param name="imageLayout">描画モード</param>
        public static void Draw(Graphics32 g, Bitmap image, Rectangle tileRect, System.Windows.Forms.ImageLayout imageLayout)
        {
            // A null image draws nothing, and the clip is left untouched because the method
            // returns before saving it.
            if (image == null) return;
            // The current clip is saved so it can be restored at the end; everything drawn below
            // is limited to the intersection of this clip and tileRect.
            IntPtr saveClipHandle = g.ClipHandle;
            g.IntersectClip(tileRect);
            // The Graphics wrapper is disposed by the using block, and ClearCreatedGraphics is
            // called before that disposal so Graphics32 drops its reference to it.
            using (Graphics graphics = g.Graphics)
            {
                Size size = image.Size;
                // Every layout except Tile computes one destination rectangle and draws the image
                // once into it.
                if (imageLayout != System.Windows.Forms.ImageLayout.Tile)
                {
                    Rectangle rect = Rectangle.Empty;
                    switch (imageLayout)
                    {
                        case System.Windows.Forms.ImageLayout.None:	// 画像を拡大・縮小や切り取りを行わないで表示。
                            // None keeps the image's own size and pins it to the top-left of
                            // tileRect; anything past the area is cut off by the clip.
                            rect = tileRect;
                            rect.Size = size;
                            break;
                        case System.Windows.Forms.ImageLayout.Center:	// 画像を拡大・縮小や切り取りを行わないで、領域の中心に配置。
                            rect = tileRect;
                            // The image is centered only on an axis where it is smaller than the
                            // area. For a 100x50 area and a 40x30 image, X moves by 30 and Y by
                            // 10. A larger image starts at the area's edge and is clipped.
                            if (size.Width < rect.Width)
                            {
                                rect.X += (rect.Width - size.Width) / 2;
                            }
                            rect.Width = size.Width;
                            if (size.Height < rect.Height)
                            {
                                rect.Y += (rect.Height - size.Height) / 2;
                            }
                            rect.Height = size.Height;
                            break;
                        case System.Windows.Forms.ImageLayout.Stretch:	// 画像を引き伸ばして領域全体を覆う。
                            rect = tileRect;
                            break;
                        case System.Windows.Forms.ImageLayout.Zoom:	// 縦横比率を保ったまま、領域全体を覆うように画像を拡大・縮小。
                            // Zoom scales by the smaller of the two axis ratios so the whole image
                            // fits. For a 200x100 area and a 50x50 image, w=4 and h=2, so r=2 and
                            // the image becomes 100x100.
                            double w = (double)tileRect.Width / (double)size.Width;
                            double h = (double)tileRect.Height / (double)size.Height;
                            double r = (w < h) ? w : h;
                            rect.Width = (int)(r * size.Width);
                            rect.Height = (int)(r * size.Height);
                            // The scaled image is centered in the leftover space. In the example
                            // above X gains (200-100)/2 = 50 and Y gains 0.
                            rect.X = tileRect.X + (tileRect.Width - rect.Width) / 2;
                            rect.Y = tileRect.Y + (tileRect.Height - rect.Height) / 2;
                            break;
                    }
                    graphics.DrawImage(image, rect);
                }
                else
                {
                    // [汎用画像描画] 領域サイズ、画像サイズが異なると下または右側の一部が描画されない問題の修正
                    int left = 0, top = 0;
                    // Tiling starts at coordinate (0,0) and repeats until the area's right and
                    // bottom edges are passed. Only the copies that fall inside the clip set above
                    // are visible.
                    while (top < tileRect.Bottom)
                    {
                        int mh = (size.Height > tileRect.Bottom - top) ? tileRect.Bottom - top : size.Height;
                        left = 0;
                        while (left < tileRect.Right)
                        {
                            int mw = (size.Width > tileRect.Right - left) ? tileRect.Right - left : size.Width;
                            // Each tile is drawn at the image's native size, so a partial tile at
                            // the edge is trimmed by the clip rather than scaled.
                            graphics.DrawImageUnscaled(image, left, top);
                            // The Graphics is flushed after every tile so each copy is pushed to
                            // the target before the next one is drawn.
                            graphics.Flush();
                            left += size.Width;
                        }
                        top += size.Height;
                    }
                }
                // Runs for every layout, before the using block disposes the Graphics.
                g.ClearCreatedGraphics();
            }
            // Restores the clip saved at entry so the caller's clip is unchanged afterwards.
            g.ClipHandle = saveClipHandle;
        }

        /// <summary>指定したGraphics32にタイル画像形式で画像を描画します。</summary>
        /// <remarks>画像が指定した領域より小さいと指定した方向を基準に画像をタイル状に描画し、
        /// 大きいと領域からはみ出た部分を表示しません。<br />
        /// 指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="tileRect">画像を描画する領域。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void DrawTite(Graphics32 g, Bitmap image, Rectangle tileRect, Color transparent, bool isEnabled)
        {
            // [不具合 4965:タイトルの画像を敷き詰める背景色にすると、配置が崩れる]対応→上下左右寄せを追加
			DrawTite(g, image, tileRect, transparent, isEnabled, ContentAlignment.TopLeft);
        }
        
        /// <summary> 指定したGraphics32にタイル画像形式で画像を描画します。</summary>
        /// <remarks>画像が指定した領域より小さいと指定した方向を基準に画像をタイル状に描画し、
        /// 大きいと領域からはみ出た部分を表示しません。<br />
        /// 指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="tileRect">画像を描画する領域。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        /// <param name="alignment">画像を合わせる方向。</param>
		public static void DrawTite(Graphics32 g, Bitmap image, Rectangle tileRect, Color transparent, bool isEnabled, ContentAlignment alignment)
		{
			// The ContentAlignment is split into separate horizontal and vertical parts. Values
			// outside the nine named alignments become NotSet, which the worker overload treats as
			// left and top.
			AlignHorizontal h;
			AlignVertical v;
			GetAlignHorizontalAndAlignVertical(alignment, out h, out v);

			// [不具合 4965:タイトルの画像を敷き詰める背景色にすると、配置が崩れる]対応→上下左右寄せを追加
            DrawTite(g, image, tileRect, h, v, transparent, isEnabled);
		}

        /// <summary> 指定したGraphics32にタイル画像形式で画像を描画します。</summary>
        /// <remarks>画像が指定した領域より小さいと指定した方向を基準に画像をタイル状に描画し、
        /// 大きいと領域からはみ出た部分を表示しません。<br />
        /// 指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="tileRect">画像を描画する領域。</param>
        /// <param name="alignHorizontal">水平方向の位置。</param>
        /// <param name="alignVertical">垂直方向の位置。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void DrawTite(Graphics32 g, Bitmap image, Rectangle tileRect, AlignHorizontal alignHorizontal, AlignVertical alignVertical, Color transparent, bool isEnabled)
        {
            // A null image draws nothing; no Graphics is created and no clip is changed.
            if (image == null) return;
            Size imageSize = image.Size;

            // クリップ領域から描画開始位置を計算
            int right = 0, bottom = 0;
            while (right < tileRect.Width) right += imageSize.Width;
            while (bottom < tileRect.Height) bottom += imageSize.Height;

            // Just above, right and bottom become the smallest whole number of tiles that covers
            // the area. For a width of 100 and an image 30 wide, right is 120. The horizontal
            // switch uses that covered width to choose where the first column starts.
            int left = tileRect.Left;
            switch (alignHorizontal)
            {
                case AlignHorizontal.Left:
                    left = tileRect.Left;
                    break;
                case AlignHorizontal.Center:
                    // Center splits the overhang evenly: with a covered width of 120 and an area
                    // width of 100, the first column starts 10 pixels left of the area.
                    left = tileRect.Left - (right - tileRect.Width) / 2;
                    break;
                case AlignHorizontal.Right:
                    // Right aligns the last tile's right edge with the area's right edge. With the
                    // same numbers, drawing starts 20 pixels left of the area.
                    left = tileRect.Right - right;
                    break;
                default:
                    left = tileRect.Left;
                    break;
            }
            int top = tileRect.Top;
            switch (alignVertical)
            {
                case AlignVertical.Top:
                    top = tileRect.Top;
                    break;
                case AlignVertical.Middle:
                    // Middle and Bottom mirror the horizontal Center and Right cases using the
                    // covered height.
                    top = tileRect.Top - (bottom - tileRect.Height) / 2;
                    break;
                case AlignVertical.Bottom:
                    top = tileRect.Bottom - bottom;
                    break;
                default:
                    top = tileRect.Top;
                    break;
            }

            Bitmap disabledImage = null;
            // When this condition holds, a gray-filtered copy is made with the shared attributes
            // and drawn in place of the original; otherwise the original bitmap is drawn
            // unchanged.
            if (isEnabled || g.ImageGrayScale)
            {
                SetDisabledAttribute(transparent);
                // FilterColor returns a new bitmap owned here; it is disposed after the tiling
                // loop.
                disabledImage = FilterColor(image, _disabledImageAttribute);
            }

            // クリップ領域を設定
            Graphics graphics = g.Graphics;
            // The clip is set on this Graphics only, so tiles that start before the area, or run
            // past it, are trimmed to tileRect.
            graphics.SetClip(tileRect);

            // 描画
            Point imagePoint = new Point(left, top);
            // imagePoint keeps the aligned starting X so each new row restarts at the same column.
            // top moves down one image height per row until it reaches the area's bottom.
            while (top < tileRect.Bottom)
            {
                bottom = (imageSize.Height > tileRect.Bottom - top) ? tileRect.Bottom - top : imageSize.Height;
                left = imagePoint.X;
                while (left < tileRect.Right)
                {
                    right = (imageSize.Width > tileRect.Right - left) ? tileRect.Right - left : imageSize.Width;
                    // The filtered copy is drawn when one was made; otherwise the original is
                    // used. Tiles are drawn unscaled at their native size.
                    graphics.DrawImageUnscaled(disabledImage ?? image, left, top);
                    left += imageSize.Width;
                }
                top += imageSize.Height;
            }

            // Flush and ClearCreatedGraphics run before Dispose, so Graphics32 no longer refers to
            // the Graphics object being released.
            graphics.Flush();
            g.ClearCreatedGraphics();
            graphics.Dispose();
            // The temporary gray copy exists only for this call and is released here; the caller's
            // bitmap is not disposed.
            disabledImage?.Dispose();
        }

        /// <summary>指定した領域に画像を描画します。</summary>
        /// <remarks>画像が指定したレイアウトに合わせて描画されます。<br />
        /// 指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="tileRect">画像を描画する領域。</param>
        /// <param name="alignment">画像および領域のレイアウト。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="sizeMode">レイアウトのモード。</param>
        /// <param name="keepRatio">サイズに合わせて拡大・縮小を行う場合の比率を固定するかどうか</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void Draw(Graphics32 g, Bitmap image, Rectangle tileRect, ContentAlignment alignment, Color transparent, ImageSizeMode sizeMode, bool keepRatio, bool isEnabled)
        {
            AlignHorizontal h;
            AlignVertical v;
            // Like the DrawTite overload, this one splits the ContentAlignment and forwards to the
            // alignment-based worker, keeping the caller's transparency, size mode and ratio
            // settings.
            GetAlignHorizontalAndAlignVertical(alignment, out h, out v);

            // [不具合 4680:カレンダーの日付に表示しているボタンをクリックして押している状態にしてもボタンの画像が変化しない]対応のためGetContentAlignment→GetAlignHorizontalAndAlignVerticalに変更
            ImageHelper.Draw(g, image, tileRect, h, v, transparent, sizeMode, keepRatio, isEnabled);
        }

        /// <summary>指定したGraphics32、文字列、画像、テキスト形式に従ってコントロールにテキストを描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">テキストを描画する領域。</param>
        /// <param name="transparent">画像から透過する色。</param>
        /// <param name="text">描画するテキスト。</param>
        /// <param name="font">描画に使用する<see cref="Font32"/>。</param>
        /// <param name="format">テキストの書式設定。</param>
        /// <param name="enabled">コントロールの表示状態。</param>
        public static void Draw(Graphics32 g
                              , Bitmap image
                              , Rectangle rect
                              , Color transparent
                              , string text
                              , Font32 font
                              , TextFormat format
                              , Color enabled
                              , bool grayIfDisabled)
        {
            // Passing a null array tells the worker not to report the layout rectangles back.
            Rectangle[] rects = null;
            Draw(g
               , image
               , rect
               , transparent
               , text
               , font
               , format
               , enabled
               , grayIfDisabled
               , ref rects);
        }

        /// <summary>指定したGraphics32、文字列、画像、テキスト形式に従ってコントロールにテキストを描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">テキストを描画する領域。</param>
        /// <param name="transparent">画像から透過する色。</param>
        /// <param name="text">描画するテキスト。</param>
        /// <param name="font">描画に使用する<see cref="Font32"/>。</param>
        /// <param name="format">テキストの書式設定。</param>
        /// <param name="enabled">コントロールの表示状態。</param>
        /// <param name="rects">描画結果を取得する<see cref="Rectangle"/>配列。コンテンツ表示用領域をかえします。</param>
        public static void Draw(Graphics32 g
                              , Bitmap image
                              , Rectangle rect
                              , Color transparent
                              , string text
                              , Font32 font
                              , TextFormat format
                              , Color enabled
                              , bool grayIfDisabled
                              , ref Rectangle[] rects)
        {
            // Color.Empty as the shadow color makes disabled text use SystemColors.GrayText in
            // DrawAtPoint.
            Draw(g
               , image
               , rect
               , transparent
               , text
               , font
               , format
               , enabled
               , Color.Empty
               , grayIfDisabled
               , ref rects);
        }

        /// <summary>指定したGraphics32、文字列、画像、テキスト形式に従ってコントロールにテキストを描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">テキストを描画する領域。</param>
        /// <param name="transparent">画像から透過する色。</param>
        /// <param name="text">描画するテキスト。</param>
        /// <param name="font">描画に使用する<see cref="Font32"/>。</param>
        /// <param name="format">テキストの書式設定。</param>
        /// <param name="enabled">コントロールの表示状態。</param>
        /// <param name="shadowColor">影の色</param>
        public static void Draw(Graphics32 g
                              , Bitmap image
                              , Rectangle rect
                              , Color transparent
                              , string text
                              , Font32 font
                              , TextFormat format
                              , Color enabled
                              , Color shadowColor
                              , bool grayIfDisabled)
        {
            // Null again means the caller does not need the computed image and text rectangles.
            Rectangle[] rects = null;
            Draw(g
               , image
               , rect
               , transparent
               , text
               , font
               , format
               , enabled
               , shadowColor
               , grayIfDisabled
               , ref rects);
        }

        /// <summary>指定したGraphics32、文字列、画像、テキスト形式に従ってコントロールにテキストを描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">テキストを描画する領域。</param>
        /// <param name="transparent">画像から透過する色。</param>
        /// <param name="text">描画するテキスト。</param>
        /// <param name="font">描画に使用する<see cref="Font32"/>。</param>
        /// <param name="format">テキストの書式設定。</param>
        /// <param name="enabled">コントロールの表示状態。</param>
        /// <param name="shadowColor">影の色</param>
        /// <param name="rects">描画結果を取得する<see cref="Rectangle"/>配列。コンテンツ表示用領域をかえします。</param>
        public static void Draw(Graphics32 g
                              , Bitmap image
                              , Rectangle rect
                              , Color transparent
                              , string text
                              , Font32 font
                              , TextFormat format
                              , Color enabled
                              , Color shadowColor
                              , bool grayIfDisabled
                              , ref Rectangle[] rects)
        {
            // A zero-width or zero-height area draws nothing and leaves rects as passed in.
            if (rect.Width == 0 || rect.Height == 0) return;
            TextLineInfo[] lineInfo = null;
            // A null image is laid out as a zero-size image, so the whole area is available to the
            // text.
            Size imageSize = ( image == null ) ? Size.Empty : image.Size;
            // The area that remains after room is kept for the image, according to the format's
            // AttachAlignment, is treated as the text area below. Measuring inside it stops the
            // text and the image from overlapping.
            Rectangle textRect = Alignmentor.ExcludeAttachment(rect, imageSize, format.AttachAlignment);
            if (!textRect.IsEmpty)     // 画像の幅だけ領域を減らして測定したが、画像と文字が重なると言うリスクがあり、シリアルで合わせていくやり方は破綻する事が確実に在ったため、もっとも単純に画像と文字列は重ならない様に描画するように。
            {
                // Plain formats are measured as single or multiple lines and also fill lineInfo;
                // complex formats go through rotation measuring and leave lineInfo null.
                if (!TextHelper.IsComplexTextFormat(format))
                {
                    // Both measuring calls receive the available width and return the size the
                    // text actually needs. That size then replaces the text rectangle's size for
                    // the layout step.
                    if ((format.FormatFlags & TextFormatFlags.MultiLine) == TextFormatFlags.MultiLine)
                    {
                        textRect.Size = TextHelper.MeasureMultiLine(g, textRect.Width, text, font,out lineInfo, format.FormatFlags, format.TextEffect, format.HotKeyPrefix != HotKeyPrefix.None, false);
                    }
                    else
                    {
                        textRect.Size = TextHelper.MeasureSingleLine(g, textRect.Width, text, font,out lineInfo, format.FormatFlags, format.HotKeyPrefix != HotKeyPrefix.None, false);
                    }
                }
                else
                {
                    // The rotated case measures against the whole text rectangle size, not only
                    // its width.
                    textRect.Size = TextHelper.MeasureRotation(g, textRect.Size, text, font, format);
                }
            }
            // rs[0] is used below as the image's position and rs[1] as the text's rectangle, both
            // laid out inside rect with the measured sizes.
            Rectangle[] rs = Alignmentor.Regular(rect, textRect.Size, imageSize, format);
            // The computed rectangles are reported only when the caller passed a non-null array;
            // the array is then replaced by rs and not filled in place.
            if (rects != null)
            {
                // Reported rectangles are trimmed to the drawing area, and empty ones are left
                // empty. The drawing below still uses rs, which is the same array.
                if (!rs[0].IsEmpty) rs[0].Intersect(rect);
                if (!rs[1].IsEmpty) rs[1].Intersect(rect);
                rects = rs;
            }
            // lineInfo is passed on so the single-line drawing path can reuse the measurement
            // instead of measuring again.
            DrawAtPoint(g
                      , rect
                      , rs
                      , image
                      , transparent
                      , text
                      , font
                      , format
                      , enabled
                      , shadowColor
                      , grayIfDisabled
                      , lineInfo);
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>画像を領域の中央に配置して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">画像を描画する領域。</param>
        /// <param name="sizeMode">レイアウトのモード。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void Draw(Graphics32 g, Bitmap image, Rectangle rect, ImageSizeMode sizeMode, bool isEnabled)
        {
            // No transparent color and no ratio keeping: the image is centered in rect and sized
            // by sizeMode alone.
            Draw(g,
                image,
                rect,
                AlignHorizontal.Center,
                AlignVertical.Middle,
                Color.Empty,
                sizeMode,
                false,
                isEnabled);
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>画像を領域の中央に配置して描画します。<br />
        /// 指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">画像を描画する領域。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="sizeMode">レイアウトのモード。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void Draw(Graphics32 g, Bitmap image, Rectangle rect, Color transparent, ImageSizeMode sizeMode, bool isEnabled)
        {
            Draw(g,
                image,
                rect,
                AlignHorizontal.Center,
                AlignVertical.Middle,
                transparent,
                sizeMode,
                false,
                isEnabled);
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">画像を描画する領域。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="sizeMode">レイアウトのモード。</param>
        /// <param name="keepRatio">サイズに合わせて拡大・縮小を行う場合の比率を固定するかどうか</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void Draw(Graphics32 g, Bitmap image, Rectangle rect, Color transparent, ImageSizeMode sizeMode, bool keepRatio, bool isEnabled)
        {
            Draw(g,
                image,
                rect,
                AlignHorizontal.Center,
                AlignVertical.Middle,
                transparent,
                sizeMode,
                keepRatio,
                isEnabled);
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">画像を描画する領域。</param>
        /// <param name="alignHorizontal">水平方向の位置。</param>
        /// <param name="alignVertical">垂直方向の位置。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="sizeMode">レイアウトのモード。</param>
        /// <param name="keepRatio">サイズに合わせて拡大・縮小を行う場合の比率を固定するかどうか</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void Draw(Graphics32 g,
                                Bitmap image, 
                                Rectangle rect, 
                                AlignHorizontal alignHorizontal, 
                                AlignVertical alignVertical, 
                                Color transparent, 
                                ImageSizeMode sizeMode, 
                                bool keepRatio, 
                                bool isEnabled)
        {
            // A null image or an empty area draws nothing, and the clip is not touched.
            if (image == null || rect.Size.IsEmpty) return;

            Rectangle drawSize = Rectangle.Empty;
            switch (sizeMode)
            {
                // Normal keeps the image size. Any size mode not listed leaves the size at zero.
                case ImageSizeMode.Normal:
                    drawSize.Size = image.Size;
                    break;
                case ImageSizeMode.StretchImage:
                    if (keepRatio)
                    {
                        // With keepRatio the smaller axis ratio wins so the image fits inside
                        // rect. For a 120x60 area and a 40x40 image the ratio is min(3, 1.5) =
                        // 1.5, giving 60x60; the result is truncated to whole pixels.
                        float ration = Math.Min((float)rect.Width / (float)image.Width, (float)rect.Height / (float)image.Height);
                        drawSize.Size = new Size((int)(image.Width * ration), (int)(image.Height * ration));
                    }
                    else drawSize.Size = rect.Size;
                    break;
            }
            // The alignment offset is worked out relative to rect's size and then shifted by
            // rect's location, putting the final position in target coordinates.
            drawSize.Offset(Alignmentor.Regular(rect.Size, drawSize.Size, (int)alignHorizontal, (int)alignVertical));
            drawSize.Offset(rect.Location);

            // 画像は、矩形領域の外に描画できない
            var oldClipHandle = g.ClipHandle;
            // Intersecting with the current clip stops a Normal-size image larger than rect from
            // painting outside it.
            g.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Intersect);

            DrawAtPoint(g, image, drawSize.Location, drawSize.Size, transparent, isEnabled);

            // Restoring the saved clip handle undoes the intersection for later drawing.
            g.ClipHandle = oldClipHandle;
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">画像を描画する領域。</param>
        /// <param name="alignHorizontal">水平方向の位置。</param>
        /// <param name="alignVertical">垂直方向の位置。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void Draw(Graphics32 g, Bitmap image, Rectangle rect, AlignHorizontal alignHorizontal, AlignVertical alignVertical, bool isEnabled)
        {
            ImageHelper.Draw(g, image, rect, alignHorizontal, alignVertical, Color.Empty, isEnabled);
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">画像を描画する領域。</param>
        /// <param name="alignHorizontal">水平方向の位置。</param>
        /// <param name="alignVertical">垂直方向の位置。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void Draw(Graphics32 g, Bitmap image, Rectangle rect, AlignHorizontal alignHorizontal, AlignVertical alignVertical, Color transparent, bool isEnabled)
        {
            if (image == null || rect.Size.IsEmpty) return;
            // rect keeps its own size and is only shifted by the alignment offset for the image's
            // size. DrawAtPoint then stretches the image to that size at the shifted position.
            rect.Offset(Alignmentor.Regular(rect.Size, image.Size, (int)alignHorizontal, (int)alignVertical));
            ImageHelper.DrawAtPoint(g, image, rect, transparent, isEnabled);
        }
        
        /// <summary>指定したGraphics32の指定した座標に画像を描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="origine">画像を描画する座標</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void DrawAtPoint(Graphics32 g, Bitmap image, Point origine, Color transparent, bool isEnabled)
        {
            // Uses the image's own size, so the image is drawn unscaled with its top-left corner
            // at the given point.
            DrawAtPoint(g, image, new Rectangle(origine, image.Size), transparent, isEnabled);
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="origine">画像を描画する座標</param>
        /// <param name="drawSize">画像を描画する領域サイズ</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
        public static void DrawAtPoint(Graphics32 g, Bitmap image, Point origine, Size drawSize, Color transparent, bool isEnabled)
        {
            // The image is stretched to drawSize by the blit in InnerDrawTransparent.
            DrawAtPoint(g, image, new Rectangle(origine, drawSize), transparent, isEnabled);
        }

        /// <summary>指定したGraphics32に画像を描画します。</summary>
        /// <remarks>指定した色で画像を透過して描画します。</remarks>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">画像を描画する領域。</param>
        /// <param name="transparent">透過する色。</param>
        /// <param name="isEnabled">描画する画像が無効。</param>
		public static void DrawAtPoint(Graphics32 g, Bitmap image, Rectangle rect, Color transparent, bool isEnabled)
        {
            // [不具合 3434:キャリア版ではマスクに指定した色の画像の背景色が表示されてしまう]対応
            System.Drawing.Imaging.FrameDimension frameDimension = new System.Drawing.Imaging.FrameDimension(image.FrameDimensionsList[0]);
            // Frame 0 of the first frame dimension is made active, so multi-frame images always
            // draw their first frame. This also changes the active frame of the caller's bitmap.
            image.SelectActiveFrame(frameDimension, 0);

            Bitmap disabledImage = null;
            // Uses the same rule as in DrawTite: when the condition holds, a gray-filtered copy
            // from the shared attributes is blitted instead of the original.
            if (isEnabled || g.ImageGrayScale)
            {
                SetDisabledAttribute(transparent);
                disabledImage = FilterColor(image, _disabledImageAttribute);
            }
            // The transparency mask is built from whichever bitmap is actually drawn, so it
            // matches the pixels of the filtered copy.
            InnerDrawTransparent(g, disabledImage ?? image, rect);
            // Only the temporary copy is disposed; the caller still owns the original image.
            if (disabledImage != null) disabledImage.Dispose();
        }
        
        /// <summary>指定したGraphics32、文字列、画像、テキスト形式に従ってコントロールにテキストを描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="rects">表示コンテンツが占める領域。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="transparent">画像から透過する色。</param>
        /// <param name="text">描画するテキスト。</param>
        /// <param name="font">描画に使用する<see cref="Font32"/>。</param>
        /// <param name="format">テキストの書式設定。</param>
        /// <param name="enabled">コントロールの表示状態。</param>
        public static void DrawAtPoint(Graphics32 g
                              , Rectangle drawArea
                              , Rectangle[] rects
                              , Bitmap image
                              , Color transparent
                              , string text
                              , Font32 font
                              , TextFormat format
                              , Color enabled
                              , bool grayIfDisabled
                              , TextLineInfo[] lineInfo)
        {
            DrawAtPoint(g
                      , drawArea
                      , rects
                      , image
                      , transparent
                      , text
                      , font
                      , format
                      , enabled
                      , Color.Empty
                      , grayIfDisabled
                      , lineInfo);
        }

        /// <summary>指定したGraphics32、文字列、画像、テキスト形式に従ってコントロールにテキストを描画します。</summary>
        /// <param name="g">描画を行う<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="rects">表示コンテンツが占める領域。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="transparent">画像から透過する色。</param>
        /// <param name="text">描画するテキスト。</param>
        /// <param name="font">描画に使用する<see cref="Font32"/>。</param>
        /// <param name="format">テキストの書式設定。</param>
        /// <param name="enabled">コントロールの表示状態。</param>
        /// <param name="shadowColor">影の色</param>
        public static void DrawAtPoint(Graphics32 g
                              , Rectangle drawArea
                              , Rectangle[] rects
                              , Bitmap image
                              , Color transparent
                              , string text
                              , Font32 font
                              , TextFormat format
                              , Color enabled
                              , Color shadowColor
                              , bool grayIfDisabled
                              , TextLineInfo[] lineInfo)
        {
            // The clip is saved and then narrowed to drawArea, so neither the image nor the text
            // can paint outside the area laid out by the caller.
            IntPtr saveClipHandle = g.ClipHandle;
            g.SetClip(drawArea, 
                      System.Drawing.Drawing2D.CombineMode.Intersect);
            // rects[0] and rects[1] are the image and text rectangles from the layout step; an
            // empty rectangle skips that part.
            if (!rects[0].IsEmpty && (image != null))
            {
                // grayIfDisabled is passed as the isEnabled argument, so the image receives the
                // gray filter exactly when disabled text would be drawn in the gray or shadow
                // color.
                ImageHelper.DrawAtPoint(g, image, rects[0].Location, transparent, grayIfDisabled);
            }
            if (!rects[1].IsEmpty && (text != null) && (text.Length > 0))
            {
                if (!TextHelper.IsComplexTextFormat(format))
                {
                    // For plain formats, text is drawn only when measuring produced lineInfo. If
                    // the text area was empty during layout, lineInfo stays null and no text is
                    // drawn.
                    if (lineInfo != null)
                    {
                        if ((format.FormatFlags & TextFormatFlags.MultiLine) == TextFormatFlags.MultiLine)
                        {
                            // When grayIfDisabled is set, the text color is the shadow color, or
                            // SystemColors.GrayText if no shadow color was given. Otherwise it is
                            // the color passed as enabled. The same rule applies in the other two
                            // branches.
                            TextHelper.DrawMultiLine(g, text, font, rects[1], format, grayIfDisabled ? (shadowColor.IsEmpty ? SystemColors.GrayText : shadowColor) : enabled);
                        }
                        else
                        {
                            TextHelper.DrawSingleLine(g, text, font, rects[1], format, grayIfDisabled ? (shadowColor.IsEmpty ? SystemColors.GrayText : shadowColor) : enabled, lineInfo);
                        }
                    }
                }
                else
                {
                    // Complex formats are drawn by rotation drawing and do not need lineInfo.
                    TextHelper.DrawRotation(g, text, font, rects[1], format, grayIfDisabled ? (shadowColor.IsEmpty ? SystemColors.GrayText : shadowColor) : enabled);
                }
            }
            // Restores the caller's clip after both the image and the text are drawn.
            g.ClipHandle = saveClipHandle;
        }

        /// <summary>指定した倍率でビットマップを表示したものを取得します。</summary>
        /// <remarks>画像を拡大・縮小した新しいビットマップを作成します。</remarks>
        /// <param name="image">表示元の<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="ratio">表示する倍率。</param>
        public static Bitmap Resize(Bitmap image, float ratio)
        {
            // リサイズした画像を作成
            Bitmap bitmap = new Bitmap((int)(image.Width * ratio), (int)(image.Height * ratio)
                                     , System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // The new bitmap is 32bpp ARGB with each dimension multiplied by ratio and truncated.
            // For a 40x30 image and a ratio of 1.5 it is 60x45. The whole source is drawn scaled
            // into the whole target.
            Graphics g = Graphics.FromImage(bitmap);
            g.DrawImage(image
                      , new Rectangle(0, 0, bitmap.Width, bitmap.Height)
                      , new Rectangle(0, 0, image.Width, image.Height)
                      , GraphicsUnit.Pixel
                      );
            // Only the temporary Graphics is released here; the returned bitmap belongs to the
            // caller.
            g.Dispose();
            return bitmap;
        }

        /// <summary>画像に指定した処理を行います。</summary>
        /// <param name="image">処理する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="imageAttributes">処理する画像の属性。</param>
        /// <returns>処理した<see cref="Bitmap"/>オブジェクトを取得します。</returns>
        public static Bitmap FilterColor(Bitmap image, ImageAttributes imageAttributes)
        {
            // 属性を適用して描画し、新しい画像として返す
            Bitmap bitmap = new Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // The output is always a new 32bpp ARGB bitmap the same size as the input, whatever
            // the input's pixel format.
            Graphics g = Graphics.FromImage(bitmap);
            Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
            // Clearing to transparent means pixels that the attributes make fully transparent stay
            // see-through in the result.
            g.Clear(Color.Transparent);
            // The attributes, such as a color matrix or a color key, are applied while the source
            // is copied one to one in pixels.
            g.DrawImage(image
                      , rect
                      , 0, 0, rect.Width, rect.Height
                      , GraphicsUnit.Pixel
                      , imageAttributes
                      );
            // The caller must dispose the returned bitmap. Callers in this class dispose it right
            // after drawing.
            g.Dispose();

            return bitmap;
        }

        /// <summary>ビットマップ画像を描画先の倍率に合わせて拡大・縮小します。</summary>
        /// <param name="g">倍率を持つ<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="hBitmap">ビットマップ画像のハンドル。</param>
        /// <returns>拡大・縮小した<see cref="Bitmap32"/>オブジェクトを取得します。</returns>
        public static Bitmap32 ScaleBitmap(Graphics32 g, IntPtr hBitmap)
        {
            Api.BITMAP bitmap = new Api.BITMAP();
            // GetObject fills the BITMAP structure with the handle's size so the new width and
            // height can be computed.
            Api.GetObject(hBitmap, Marshal.SizeOf(typeof(Api.BITMAP)), ref bitmap);
            // The size is scaled by the Graphics32's ScaleSize factors and truncated. A 16x16
            // bitmap with a scale of 1.25 becomes 20x20.
            int newWidth = (int)(bitmap.bmWidth * g.ScaleSize.Width);
            int newHeight = (int)(bitmap.bmHeight * g.ScaleSize.Height);

            Bitmap32 newBitmap32 = new Bitmap32(newWidth, newHeight, 1, 1);
            Graphics32 g32 = g.ToCompatible();
            Graphics32 bmpg32 = g32.ToCompatible();
            // The new bitmap and the source handle are each selected into their own compatible DC
            // so StretchBlt can copy between them.
            IntPtr hSaveG32Bmp = g32.SelectObject(newBitmap32.Handle);
            IntPtr bmpGraOld = bmpg32.SelectObject(hBitmap);
            // SRCCOPY copies the source pixels unchanged while stretching them to the new size.
            Api.StretchBlt(g32.Hdc, 0, 0, newWidth, newHeight, bmpg32.Hdc, 0, 0, bitmap.bmWidth, bitmap.bmHeight, (uint)Api.TernaryRasterOperations.SRCCOPY);
            // The original bitmaps are selected back before the DCs are disposed, so neither
            // bitmap is left selected in a released DC.
            bmpg32.SelectObject(bmpGraOld);
            g32.SelectObject(hSaveG32Bmp);
            g32.Dispose();
            bmpg32.Dispose();
            // The caller owns the returned Bitmap32; hBitmap is only read and is not deleted here.
            return newBitmap32;
        }

        /// <summary>画像を透過マスクを使って描画します。</summary>
        /// <param name="g">描画先の<see cref="Graphics32"/>オブジェクト。</param>
        /// <param name="image">描画する画像を含む<see cref="Bitmap"/>オブジェクト。</param>
        /// <param name="rect">描画する領域。</param>
		private static void InnerDrawTransparent(Graphics32 g, Bitmap image, Rectangle rect)
        {
            Graphics32 srcDC = g.ToCompatible();
            // GetHbitmap creates a new GDI bitmap copy of the image; it is deleted with
            // DeleteObject at the end of this method.
            IntPtr srcBmp = image.GetHbitmap();
            IntPtr saveSrcBitmap = srcDC.SelectObject(srcBmp);

            Graphics32 tmpDC = g.ToCompatible();
            // The monochrome transparency mask is also a GDI handle created here and deleted at
            // the end.
            IntPtr maskBmp = System.Windows.Forms.ControlPaint.CreateHBitmapTransparencyMask(image);
            IntPtr saveMaskBitmap = tmpDC.SelectObject(maskBmp);

            // In the buffered path the composite is built in an off-screen bitmap and copied to
            // the target with one BitBlt. In the direct path the three raster operations are
            // applied straight to the target.
            if (!g.ImageDirectDraw)
            {
                // 妙に隙間が空くのでメモリDC生成
                Graphics32 memDC = g.ToCompatible();
                // The buffer is only as large as the destination rectangle, so the coordinates
                // inside it start at 0,0.
                Bitmap32 memBmp = new Bitmap32(g, rect.Width, rect.Height);
                IntPtr saveMemBitmap = memDC.SelectObject(memBmp.Handle);

                // A white background color makes the mask's set bits expand to white when the
                // monochrome mask is blitted into this color DC.
                Api.SetBkColor(memDC.Hdc, 0x00FFFFFF);
                // COLORONCOLOR stretching removes dropped rows and columns instead of blending
                // them. The previous mode is kept and put back afterwards.
                int saveMode = Api.SetStretchBltMode(memDC.Hdc, (int)Api.StretchMode.COLORONCOLOR);      // 元のモードをとっておく
                // The target's current pixels under rect are copied into the buffer first, so
                // transparent areas keep the existing background.
                Api.BitBlt(memDC.Hdc, 0, 0, rect.Width, rect.Height, g.Hdc, rect.X, rect.Y, (uint)Api.TernaryRasterOperations.SRCCOPY);
                // XOR, AND with the mask, then XOR again: where the mask is white the two XORs
                // cancel and the background survives; where it is black the AND clears the pixel
                // and the second XOR leaves the image pixel.
                Api.StretchBlt(memDC.Hdc, 0, 0, rect.Width, rect.Height, srcDC.Hdc, 0, 0, image.Width, image.Height, (uint)Api.TernaryRasterOperations.SRCINVERT);
                Api.StretchBlt(memDC.Hdc, 0, 0, rect.Width, rect.Height, tmpDC.Hdc, 0, 0, image.Width, image.Height, (uint)Api.TernaryRasterOperations.SRCAND);
                Api.StretchBlt(memDC.Hdc, 0, 0, rect.Width, rect.Height, srcDC.Hdc, 0, 0, image.Width, image.Height, (uint)Api.TernaryRasterOperations.SRCINVERT);
                // One copy back to the target puts the finished composite in place at rect's
                // position.
                Api.BitBlt(g.Hdc, rect.X, rect.Y, rect.Width, rect.Height, memDC.Hdc, 0, 0, (uint)Api.TernaryRasterOperations.SRCCOPY);

                // The stretch mode and the buffer's original bitmap are restored before the buffer
                // DC and bitmap are released.
                Api.SetStretchBltMode(memDC.Hdc, saveMode);
                memDC.SelectObject(saveMemBitmap);
                memDC.Dispose();
                memBmp.Dispose();
            }
            else
            {
                // The direct path uses the same white background and the same XOR/AND/XOR sequence
                // on the target DC. It does not change the stretch mode.
                Api.SetBkColor(g.Hdc, 0x00FFFFFF);
                Api.StretchBlt(g.Hdc, rect.X, rect.Y, rect.Width, rect.Height, srcDC.Hdc, 0, 0, image.Width, image.Height, (uint)Api.TernaryRasterOperations.SRCINVERT);
                Api.StretchBlt(g.Hdc, rect.X, rect.Y, rect.Width, rect.Height, tmpDC.Hdc, 0, 0, image.Width, image.Height, (uint)Api.TernaryRasterOperations.SRCAND);
                Api.StretchBlt(g.Hdc, rect.X, rect.Y, rect.Width, rect.Height, srcDC.Hdc, 0, 0, image.Width, image.Height, (uint)Api.TernaryRasterOperations.SRCINVERT);
            }
            // Both source DCs get their original bitmaps back before disposal. The GDI bitmaps can
            // then be deleted because they are no longer selected.
            srcDC.SelectObject(saveSrcBitmap);
            tmpDC.SelectObject(saveMaskBitmap);
            srcDC.Dispose();
            tmpDC.Dispose();
            Api.DeleteObject(srcBmp);
            Api.DeleteObject(maskBmp);
        }

		/// <summary>指定した色で透過して描画する<see cref="Bitmap"/>オブジェクトを取得します。</summary>
		/// <remarks>ImageAttributesクラスを使用して透過色を指定します。</remarks>
		/// <param name="image">描画する<see cref="Bitmap"/>オブジェクト。</param>
		/// <param name="color">透過する色。</param>
		/// <returns>指定した色で透過して描画する<see cref="Bitmap"/>オブジェクトを取得します。</returns>
		private static Bitmap Transparent(Bitmap image, Color color)
		{
			// ImageAttributesのキーをセットし、描画して返す
			ImageAttributes imageAttributes = new ImageAttributes();
			// Using the same color as both the low and the high key makes only that exact color
			// transparent.
			imageAttributes.SetColorKey(color, color);
			Bitmap bitmap = FilterColor(image, imageAttributes);
			// The attributes are disposed once the copy has been drawn. The returned bitmap is
			// independent of them and belongs to the caller.
			imageAttributes.Dispose();
			return bitmap;
		}

		/// <remarks>グレーアウトされたビットマップを作成する<see cref="Bitmap"/>オブジェクトを設定します。</remarks>
		/// <param name="drawColor">指定した色で透過して描画。</param>
		private static void SetDisabledAttribute(Color drawColor)
		{
           // Rebuilds only on first use or when the requested color differs from the cached one.
           // Repeated calls with the same color reuse the existing attributes.
           if (_disabledImageAttribute == null ||
               _maskColor != drawColor)
           {
                _maskColor = drawColor;
                // The 5x5 color matrix has one row each for R, G, B and A inputs and a fifth row
                // for constant offsets, one column per output channel.
                float[][] matrixItems = new float[5][];
                ColorMatrix colorMatrix;
                // Color.Empty picks fixed offsets; any other color puts offsets taken from that
                // color's components into the fifth row.
                if (drawColor == Color.Empty)
                {
                   // The first three columns of each input row are equal, so every output color
                   // channel gets the same weighted sum of R, G and B and the result is gray.
                   matrixItems[0] = new float[5] { 0.2125F, 0.2125F, 0.2125F, 0, 0 };
                   matrixItems[1] = new float[5] { 0.2577F, 0.2577F, 0.2577F, 0, 0 };
                   matrixItems[2] = new float[5] { 0.0361F, 0.0361F, 0.0361F, 0, 0 };
                   matrixItems[3] = new float[5] { 0, 0, 0, 1, 0 };
                   // Row 3 keeps alpha unchanged, and the fifth row lifts all three channels by
                   // the same constant, which lightens the gray.
                   matrixItems[4] = new float[5] { 0.38F,  0.38F,  0.38F,  0, 1 };
                }
                else
                {
                   // Each component of the given color is scaled into a fraction that weights the
                   // offset row below.
                   float r = drawColor.R / 225F;
                   float g = drawColor.G / 225F;
                   float b = drawColor.B / 225F;
                   matrixItems[0] = new float[5] { 0.2125F, 0.2125F, 0.2125F, 0, 0 };
                   matrixItems[1] = new float[5] { 0.2577F, 0.2577F, 0.2577F, 0, 0 };
                   matrixItems[2] = new float[5] { 0.0361F, 0.0361F, 0.0361F, 0, 0 };
                   matrixItems[3] = new float[5] { 0, 0, 0, 1, 0 };
                   // The offsets differ per channel, so the gray output is tinted toward the given
                   // color in proportion to its components.
                   matrixItems[4] = new float[5] { 0.4937F * r, 0.4937F * g, 0.4937F * b, 0, 1 };
                }
                colorMatrix = new ColorMatrix(matrixItems);

                // A new ImageAttributes with no color key and only this matrix replaces the cached
                // one. FilterColor applies it to every pixel.
                _disabledImageAttribute = new ImageAttributes();
                _disabledImageAttribute.ClearColorKey();
                _disabledImageAttribute.SetColorMatrix(colorMatrix);
            }
        }

        // ContentAlignment に合わせる → HorizontalAlignment と VerticalAlignmentに分割
        // [不具合 4680:カレンダーの日付に表示しているボタンをクリックして押している状態にしてもボタンの画像が変化しない]のために コントロール　→ ImageHelperメソッドに移動
        // ここでは ContentAlignment に統一 → そのあと 都合の良い HorizontalAlignment と VerticalAlignment の組み合わせの形にした
        private static ContentAlignment GetContentAlignment(AlignHorizontal horizontal, AlignVertical vertical)
        {
            // NotSet falls back to Center and Middle; any other value that is not one of the three
            // named ones throws NotSupportedException.
            if (horizontal == AlignHorizontal.NotSet) horizontal = AlignHorizontal.Center;
            if (vertical == AlignVertical.NotSet) vertical = AlignVertical.Middle;
            switch (vertical)
            {
                case AlignVertical.Top:
                    switch (horizontal)
                    {
                        case AlignHorizontal.Left:
                            return ContentAlignment.TopLeft;
                        case AlignHorizontal.Center:
                            return ContentAlignment.TopCenter;
                        case AlignHorizontal.Right:
                            return ContentAlignment.TopRight;
                        default:
                            throw new NotSupportedException();
                    }
                case AlignVertical.Middle:
                    switch (horizontal)
                    {
                        case AlignHorizontal.Left:
                            return ContentAlignment.MiddleLeft;
                        case AlignHorizontal.Center:
                            return ContentAlignment.MiddleCenter;
                        case AlignHorizontal.Right:
                            return ContentAlignment.MiddleRight;
                        default:
                            throw new NotSupportedException();
                    }
                case AlignVertical.Bottom:
                    switch (horizontal)
                    {
                        case AlignHorizontal.Left:
                            return ContentAlignment.BottomLeft;
                        case AlignHorizontal.Center:
                            return ContentAlignment.BottomCenter;
                        case AlignHorizontal.Right:
                            return ContentAlignment.BottomRight;
                        default:
                            throw new NotSupportedException();
                    }
                default:
                    throw new NotSupportedException();
            }
        }

        // ContentAlignment を分割する
        private static void GetAlignHorizontalAndAlignVertical(ContentAlignment alignment, out AlignHorizontal horizontal, out AlignVertical vertical)
        {
            // Each of the nine named ContentAlignment values maps to its column. Anything else
            // becomes NotSet, which callers pass on unchanged.
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    horizontal = AlignHorizontal.Left;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    horizontal = AlignHorizontal.Right;
                    break;
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    horizontal = AlignHorizontal.Center;
                    break;
                default:
                    horizontal = AlignHorizontal.NotSet;
                    break;
            }

            // The vertical part is decided by the alignment's row the same way, with unmatched
            // values becoming NotSet.
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    vertical = AlignVertical.Top;
                    break;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    vertical = AlignVertical.Middle;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    vertical = AlignVertical.Bottom;
                    break;
                default:
                    vertical = AlignVertical.NotSet;
                    break;
            }
        }
    }
}
