/*
 * Draws a string as a vector outline rather than as glyph text, so the outline can be reshaped and
 * painted in layers. Draw builds a path from the text with a typographic format, passes it through
 * each entry of Transforms in order via TransformArt's aligning helper, then paints the shadow
 * effect, the fill, the stroke and the decoration effect in that order. Measure builds the same
 * kind of path at the origin and reports the larger of its size before and after the transforms.
 * Setters for the pen, brush and effects raise PropertyChanged with the matching name constant.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DrawingGraphics = System.Drawing.Graphics;
using DrawingPen = System.Drawing.Pen;
using GCBrush = GrapeCity.Framework.Spread.InputMan.CellType.Media.Brush;
using GCPen = GrapeCity.Framework.Spread.InputMan.CellType.Media.Pen;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art
{
    [TypeConverter(typeof(TextArtConverter))]
    internal abstract class TextArt : INotifyPropertyChanged
    {
        protected TextArt()
        {
        }

        public abstract void Draw(DrawingGraphics graphics, string text, Font font, Rectangle rectangle, StringFormat format);
        public abstract SizeF Measure(string text, Font font);

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            // Raises the event only when something is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            base.ToString();
            return GetType().Name;
        }
    }

    internal class PlaneTextArt : TextArt
    {
        public const string StrokeProperty = "Stroke";
        public const string FillProperty = "Fill";
        public const string TransformProperty = "Transforms";
        public const string ShadowProperty = "Shadow";
        public const string DecorationProperty = "Decoration";

        /// <summary>
        /// Defaults give a white fill with a black outline; either may be set to null to skip that
        /// layer in Draw.
        /// </summary>
        private GCPen _stroke = new GCPen(Color.Black);
        private GCBrush _fill = new Media.SolidBrush(Color.White);
        private Collection<TransformArt> _transforms;
        private EffectArt _shadow;
        private EffectArt _decoration;

        public PlaneTextArt()
        {
        }

        public GCPen Stroke
        {
            get
            {
                return _stroke;
            }
            set
            {
                // Setting a value equal under != raises nothing, so listeners only hear of real
                // changes.
                if (_stroke != value)
                {
                    _stroke = value;
                    NotifyPropertyChanged(StrokeProperty);
                }
            }
        }

        public GCBrush Fill
        {
            get
            {
                return _fill;
            }
            set
            {
                if (_fill != value)
                {
                    _fill = value;
                    NotifyPropertyChanged(FillProperty);
                }
            }
        }

        public Collection<TransformArt> Transforms
        {
            get
            {
                // Created on first read, so Draw and Measure can check Count without a null test;
                // the collection itself is never replaced.
                if (_transforms == null)
                {
                    _transforms = new Collection<TransformArt>();
                }
                return _transforms;
            }
        }

        public EffectArt Shadow
        {
            get
            {
                return _shadow;
            }
            set
            {
                if (_shadow != value)
                {
                    _shadow = value;
                    NotifyPropertyChanged(ShadowProperty);
                }
            }
        }

        public EffectArt Decoration
        {
            get
            {
                return _decoration;
            }
            set
            {
                if (_decoration != value)
                {
                    _decoration = value;
                    NotifyPropertyChanged(DecorationProperty);
                }
            }
        }

        public override void Draw(DrawingGraphics graphics,
            string text, Font font, Rectangle rectangle, StringFormat format)
        {
            // Antialiasing smooths the curved glyph outlines; the caller's mode is restored at the
            // end.
            SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Starts from the typographic format, which adds no extra padding around glyphs, and
            // copies only the two alignments from the caller's format, so other flags the caller
            // set, such as wrapping or trimming, do not apply here.
            StringFormat sf = StringFormat.GenericTypographic.Clone() as StringFormat;
            sf.Alignment = format.Alignment;
            sf.LineAlignment = format.LineAlignment;
            // Counting trailing spaces keeps them in the layout, so "ab " aligned far keeps the
            // gap after b instead of moving b to the edge.
            if ((sf.FormatFlags & StringFormatFlags.MeasureTrailingSpaces) != StringFormatFlags.MeasureTrailingSpaces)
            {
                sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            }
            GraphicsPath path = new GraphicsPath();
            path.AddString(text,
                font.FontFamily,
                (int)font.Style,
                font.Size,
                rectangle,
                sf);
            // Empty or whitespace-only text yields no points; nothing is painted, but the path and
            // format are still disposed below.
            if (path.PointCount > 0)
            {
                // Each transform's output feeds the next, and the helper shifts every result back
                // to the alignment box of its input. If the chain returned a different object the
                // original path is disposed and replaced; a transform that edits in place returns
                // the same path, which is kept.
                if (Transforms.Count > 0) // 如果存在绘制变换
                {
                    GraphicsPath newPath = path;
                    for (int i = 0; i < Transforms.Count; i++)
                    {
                        newPath = TransformArt.Transform(newPath, Transforms[i], sf);
                    }
                    if (newPath != path)
                    {
                        path.Dispose(); // 回收旧Path
                        path = newPath;
                    }
                }
                // Shadow goes first so the fill covers its overlap with the shape, and the
                // decoration goes last so it sits on top of both fill and stroke.
                if (Shadow != null) // 绘制阴影
                {
                    Shadow.Draw(graphics, path);
                }
                if (Fill != null) // 绘制填充内容
                {
                    // A GDI+ brush is built from the Media brush and disposed right after the
                    // fill; the pen below is handled the same way.
                    using (Brush brush = Media.GdiplusHelper.CreateBrush(Fill))
                    {
                        graphics.FillPath(brush, path);
                    }
                }
                if (Stroke != null) // 绘制笔触
                {
                    using (DrawingPen pen = Media.GdiplusHelper.CreatePen(Stroke))
                    {
                        graphics.DrawPath(pen, path);
                    }
                }
                if (Decoration != null) // 绘制装饰内容
                {
                    Decoration.Draw(graphics, path);
                }
            }
            path.Dispose();
            sf.Dispose();
            graphics.SmoothingMode = oldSmoothingMode;
        }

        public override SizeF Measure(string text, Font font)
        {
            // Lays the text out at the origin with no rectangle, so alignment plays no part in the
            // measured size.
            GraphicsPath tempPath = new GraphicsPath();
            StringFormat sf = StringFormat.GenericTypographic.Clone() as StringFormat;

            tempPath.AddString(text,
                    font.FontFamily,
                    (int)font.Style,
                    font.Size,
                    new PointF(0, 0),
                    sf);
            RectangleF bounds = tempPath.GetBounds();
            // Width and height add twice the distance of the path's left and top from the origin,
            // mirroring that margin on the far side: bounds at left 2, top 3, width 50, height 20
            // give 54 by 26.
            SizeF rawSize = new SizeF(bounds.Width + Math.Abs(bounds.Left) * 2, bounds.Height + Math.Abs(bounds.Top) * 2);
            SizeF transformSize;
            // Unlike Draw, no alignment shift is applied after each transform; each one's own
            // Transform method is called directly.
            if (Transforms.Count > 0) // 如果有变换存在
            {
                GraphicsPath newPath = tempPath; // 变换后的填充路径
                for (int i = 0; i < Transforms.Count; i++)
                {
                    newPath = Transforms[i].Transform(newPath);
                }
                if (newPath != tempPath)
                {
                    tempPath.Dispose(); // 回收旧Path
                    tempPath = newPath;
                }
            }
            // With no transforms this repeats rawSize exactly.
            bounds = tempPath.GetBounds();
            transformSize = new SizeF(bounds.Width + Math.Abs(bounds.Left) * 2, bounds.Height + Math.Abs(bounds.Top) * 2);
            tempPath.Dispose();
            sf.Dispose();
            // Each axis takes the larger of the two sizes, so a transform can enlarge but never
            // shrink the result: raw 54 by 26 and transformed 50 by 40 give 54 by 40.
            return new SizeF(Math.Max(rawSize.Width, transformSize.Width),
                    Math.Max(rawSize.Height, transformSize.Height));
        }
    }
}
