/*
 * Offers a gradient-direction choice as a toolbar drop-down. It follows the same flow as the
 * fill-style picker: an owner-drawn list holds one EnumItem per GradientType value, and DrawItem
 * paints each row with a sample of that gradient. Picked maps the selected index back into
 * gradientType. Unlike the fill-style button, the button face here is a swatch of the current
 * gradient and not text. createGradientBrush is the single place that turns a GradientType and the
 * two sample colors into a brush, for both the rows and the face.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Graphics;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
    internal class ChooseGradientTypeToolBtn : ToolStripDropDown, IButtonPainter, IDropDownPicker
    {
        DropDownListBox control;

        /// <summary>
        /// Vertical is the starting choice and also the fallback when no valid selection can be
        /// read.
        /// </summary>
        GradientType gradientType = GradientType.Vertical;

        /// <summary>
        /// The sample colors tint both the button swatch and every list row; defaults are black to
        /// white.
        /// </summary>
        Color sampleColor1 = Color.Black;
        Color sampleColor2 = Color.White;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChooseGradientTypeToolBtn()
        {
            control = new DropDownListBox(this);
            control.Visible = false;
            control.IntegralHeight = false;
            control.DrawMode = DrawMode.OwnerDrawFixed;
            control.ItemHeight = SystemInformation.MenuFont.Height+2;

            // Set to 95 device-independent pixels, wider than the fill-style list.
            int w = ScaleHelper.DipsToPixelsX(95);
            control.Items.Clear();
            GradientType[] types = (GradientType[]) Enum.GetValues( typeof(GradientType) );
            foreach( GradientType gt in types )
                control.Items.Add( new ChartUtilities.EnumItem( gt ,typeof( GradientType)) );

            // The host height holds every row plus 4 pixels, so no scrolling is needed; the width
            // is fixed at w.
            Items.Add( new ToolStripControlHost( control ){ AutoSize = false, Size = new Size(w, control.Items.Count*control.ItemHeight+4) } );
        }

        /// <summary>
        /// 选择项的样本颜色１，默认值为黑色
        /// </summary>
        public Color SampleColor1 
        {
            set
            {
                sampleColor1 = value;
            }
        }

        /// <summary>
        /// 选择项的样本颜色２，默认值为白色
        /// </summary>
        public Color SampleColor2 
        {
            set
            {
                sampleColor2 = value;
            }
        }

        /// <summary>
        /// 返回选择的类型
        /// </summary>
        public GradientType GradientType
        {
            get
            {
                return gradientType;
            }
            set
            {
                gradientType = value;
            }
        }
        internal DropDownListBox Control => control;


        #region IButtonPainter 成员

        /// <summary>
        /// 画出指定的渐变类型
        /// </summary>
        void IButtonPainter.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
        {
            int left = bounds.X;
            int top = bounds.Y;
            // The rightmost 12 pixels are kept free of the swatch.
            int width = bounds.Width-12;
            int height = bounds.Height;

            Rectangle clr = new Rectangle( left, top, width, height );
            // The swatch is then shrunk 3 pixels on each side; a 60 by 22 face gives 48 by 22,
            // then 42 by 16 at X+3, Y+3.
            clr.Inflate( -3, -3 );
            using( Brush brush = createGradientBrush( clr , gradientType ) )
            {
                if( brush!=null )
                {
                    g.FillRectangle( brush , clr );
                    g.DrawRectangle( System.Drawing.SystemPens.ControlText , clr );
                }
            }
            // The disabled hatch is drawn after the swatch, over the full unshrunk bounds, so it
            // paints on top.
            if( !enabled )
                HatchPainter.FillHatch( g , bounds );
        }

        #endregion

        #region IDropDownPicker 成员

        /// <summary>
        /// 绘制指定的列表项到指定的图形上下文
        /// </summary>
        /// <param name="g">目标图形上下文</param>
        /// <param name="bounds">列表项显示区域</param>
        /// <param name="index">列表项的Index</param>
        /// <param name="selected">列表项是否被选中</param>
        void IDropDownPicker.DrawItem(System.Drawing.Graphics g, Rectangle bounds, int index, bool selected)
        {
            if( index<0 )
                return;
            // Rows are read from control, so without it there is nothing to draw.
            if( control==null )
                return;

            using( Brush brush = new SolidBrush( selected?SystemColors.Highlight:control.BackColor ) )
                g.FillRectangle(brush , bounds.Left , bounds.Top , bounds.Width , bounds.Height );

            ChartUtilities.EnumItem item = (ChartUtilities.EnumItem)control.Items[index] ;
            GradientType gt = (GradientType) item.Value ; 

            Rectangle clr = bounds;
            // 1.5 times the row height, then inset 2 pixels; a 17-pixel row gives a 21 by 13
            // swatch, and the label starts at bounds.Left plus 25.
            clr.Width = clr.Height*3/2;
            clr.Inflate(-2,-2);

            using( Brush brush = createGradientBrush( clr , gt ) )
            {
                if( brush!=null )
                {
                    g.FillRectangle( brush , clr );
                    g.DrawRectangle( System.Drawing.SystemPens.ControlText , clr );
                }
            }

            g.DrawString( item.ToString() , 
                SystemInformation.MenuFont , 
                SystemBrushes.ControlText , 
                new Point( bounds.Left+clr.Width+4 , bounds.Top ) );
        }

        /// <summary>
        /// Stores the selected row's GradientType; the next Draw of the button shows it.
        /// </summary>
        void IDropDownPicker.Picked()
        {
            if( control!=null )
                gradientType = gradientTypeFromIndex( control.SelectedIndex );
        }
        #endregion

        #region private GradientType gradientTypeFromIndex(int index)
        /// <summary>
        /// gradientTypeFromIndex
        /// </summary>
        private GradientType gradientTypeFromIndex(int index)
        {
            // Without a list or with a negative index, Vertical is returned.
            if( control==null || index<0 || index>control.Items.Count )
                return GradientType.Vertical;

            ChartUtilities.EnumItem item = (ChartUtilities.EnumItem)control.Items[index] ;
            return (GradientType) item.Value ; 

        }
			#endregion

			#region private Brush createGradientBrush( Rectangle rect , GradientType dt )
        /// <summary>
        /// Returns a new brush for the caller to dispose; a value not handled below yields null, so
        /// no swatch is drawn.
        /// </summary>
        private Brush createGradientBrush( Rectangle rect , GradientType dt )
        {
            Brush brush = null;
            switch(dt)
            {
                // DiagonalUp maps to BackwardDiagonal and DiagonalDown to ForwardDiagonal, going
                // from sampleColor1 to sampleColor2.
                case GradientType.DiagonalUp:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect , 
                        sampleColor1 ,
                        sampleColor2 , 
                        System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal );
                    break;
                case GradientType.DiagonalDown:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect , 
                        sampleColor1 ,
                        sampleColor2 , 
                        System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal );
                    break;
                case GradientType.FromCenter:
                case GradientType.ToCenter:
                    // The circle's diameter is the rectangle's diagonal, so it reaches past all
                    // four corners; a 21 by 13 rectangle gives about 24.7.
                    float radius = (float) Math.Sqrt( rect.Width*rect.Width + rect.Height*rect.Height );
                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                    // Width/2 and Height/2 use integer division before widening to float, e.g. 21
                    // by 13 puts the center 10 and 6 pixels in.
                    PointF center = new PointF( rect.Left+rect.Width/2 , rect.Top+rect.Height/2 );
                    path.AddEllipse( center.X-radius/2 , center.Y-radius/2 , radius , radius );
                    // FromCenter runs sampleColor1 at the center to sampleColor2 at the edge;
                    // ToCenter swaps the two.
                    brush = new System.Drawing.Drawing2D.PathGradientBrush( path ){ 
                        CenterPoint = center ,
                        CenterColor = dt==GradientType.FromCenter?sampleColor1:sampleColor2, 
                        SurroundColors = new Color[]{dt==GradientType.FromCenter?sampleColor2:sampleColor1}};
                    break;
                case GradientType.Horizontal:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect , 
                        sampleColor1 ,
                        sampleColor2 , 
                        System.Drawing.Drawing2D.LinearGradientMode.Horizontal );
                    break;
                case GradientType.Vertical:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect , 
                        sampleColor1 ,
                        sampleColor2 , 
                        System.Drawing.Drawing2D.LinearGradientMode.Vertical );
                    break;
            }
            return brush;
        }
        #endregion
    }
}
