/*
 * Offers a fill-style choice as a toolbar drop-down. The constructor fills an owner-drawn list
 * with one EnumItem per BackdropStyle value and hosts it in the drop-down. The list box receives
 * this instance. Through IDropDownPicker, DrawItem paints each row as a swatch plus label, and
 * Picked turns the selected index back into a BackdropStyle stored in fillStyle.
 * IButtonPainter.Draw then paints the button face as the display text of that stored style.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Graphics;


namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
    internal class ChooseFillStyleToolBtn : ToolStripDropDown, IButtonPainter, IDropDownPicker
    {
        /// <summary>
        /// List rows are added in Enum.GetValues order, each wrapping its value, so any row index
        /// maps back to a BackdropStyle through the item's Value.
        /// </summary>
        DropDownListBox control;

        /// <summary>
        /// Starts at the enum's zero value until FillStyle is set or Picked runs.
        /// </summary>
        BackdropStyle fillStyle;

        /// <summary>
        /// Both sample colors only tint the list swatches; the button face shows text, not a
        /// swatch.
        /// </summary>
        Color sampleColor1 = Color.DarkBlue;
        Color sampleColor2 = Color.White;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChooseFillStyleToolBtn()
        {
            control = new DropDownListBox(this);
            control.Visible = false;
            control.IntegralHeight = false;
            control.DrawMode = DrawMode.OwnerDrawFixed;
            // Each row is the menu font height plus 2 pixels, so a 15-pixel font gives 17-pixel
            // rows.
            control.ItemHeight = SystemInformation.MenuFont.Height + 2;

            // A width of 75 device-independent pixels is converted to screen pixels for the
            // current DPI.
            int w = ScaleHelper.DipsToPixelsX(75);
            control.Items.Clear();
            BackdropStyle[] types = (BackdropStyle[]) Enum.GetValues( typeof(BackdropStyle) );
            foreach( BackdropStyle mt in types )
                control.Items.Add( new ChartUtilities.EnumItem( mt , typeof(BackdropStyle )) );
            // AutoSize is off so the host keeps this exact size: the height fits every row plus 4
            // pixels, e.g. 5 rows of 17 give 89.
            Items.Add( new ToolStripControlHost( control ){ AutoSize = false, Size = new Size(w, control.Items.Count*control.ItemHeight+4) } );
        }

        /// <summary>
        /// 选择项的样本颜色１，默认值为深蓝色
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
        public BackdropStyle FillStyle
        {
            get
            {
                return fillStyle;
            }
            set
            {
                fillStyle = value;
            }
        }

        internal DropDownListBox Control => control;


        #region IButtonPainter 成员

        /// <summary>
        /// 画出指定的填充样式
        /// </summary>
        void IButtonPainter.Draw(System.Drawing.Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
        {
            // The rightmost 12 pixels are left out of the area used for text and border.
            bounds = new Rectangle( bounds.X, bounds.Y, bounds.Width - 12, bounds.Height );
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            string text = ChartUtilities.EnumItem.ResolveDisplayText( FillStyle , typeof(BackdropStyle) );

            // A disabled button gets greyed text only and returns before any border is drawn.
            if( !enabled )
            {
                ControlPaint.DrawStringDisabled( g , text , 
                    this.Font , SystemColors.GrayText , 
                    bounds , format );
                return;
            }

            // The border sits 1 pixel inside the area; the text box is then shrunk by one more
            // pixel vertically only.
            bounds.Inflate( -1 , -1 );
            g.DrawRectangle( System.Drawing.SystemPens.ControlLight , bounds );
            bounds.Inflate( 0 , -1 );
            g.DrawString( text , 
                this.Font , SystemBrushes.ControlText , 
                bounds , format );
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
            // A negative index has no row behind it, so nothing is painted, not even the
            // background.
            if( index<0 )
                return;

            using( Brush brush = new SolidBrush( selected?SystemColors.Highlight: control.BackColor  ) )
                g.FillRectangle(brush , bounds.Left , bounds.Top , bounds.Width , bounds.Height );

            ChartUtilities.EnumItem item = (ChartUtilities.EnumItem)control.Items[index] ;
            BackdropStyle ft = (BackdropStyle) item.Value ; 

            Rectangle clr = bounds;
            // The swatch is 1.5 times the row height wide, then shrunk by 2 on each side; a
            // 17-pixel row gives a 21 by 13 swatch.
            clr.Width = clr.Height*3/2;
            clr.Inflate(-2,-2);

            // Picture has no brush in createBrush, so a fixed red rectangle and a blue ellipse
            // stand in as its sample, whatever the sample colors are.
            if( ft==BackdropStyle.Picture )
            {
                Rectangle red = new Rectangle( clr.X+4 , clr.Y+1 , 10 , 7 );
                using( Brush br = new SolidBrush( Color.Red ) )
                    g.FillRectangle( br , red );
                g.DrawRectangle( System.Drawing.Pens.Black ,red );

                red.Offset( 2 , 3 );
                red.Size = new Size( 12 , 9 );
                using( Brush br = new SolidBrush( Color.Blue ) )
                    g.FillEllipse( br , red );
                g.DrawRectangle( System.Drawing.SystemPens.ControlText , clr );
            }
            else
            {
                // Styles that createBrush leaves null get no swatch, just the background and
                // label.
                using( Brush brush = createBrush( clr , ft ) ) 
                {
                    if( brush!=null )
                    {
                        g.FillRectangle( brush , clr );
                        g.DrawRectangle( System.Drawing.SystemPens.ControlText , clr );
                    }
                }
            }

            // The label starts 4 pixels past the shrunk swatch width, e.g. bounds.Left plus 25 for
            // a 21-pixel swatch.
            g.DrawString( item.ToString() , 
                SystemInformation.MenuFont , 
                SystemBrushes.ControlText , 
                new Point( bounds.Left+clr.Width+4 , bounds.Top ) );
        }

        /// <summary>
        /// Copies the list's current selection into fillStyle, which Draw then shows on the button.
        /// </summary>
        void IDropDownPicker.Picked()
        {
            if( control!=null )
                fillStyle = fillStyleFromIndex( control.SelectedIndex );
        }
        #endregion

        #region private BackdropStyle fillStyleFromIndex(int index)
        /// <summary>
        /// fillStyleFromIndex
        /// </summary>
        private BackdropStyle fillStyleFromIndex(int index)
        {
            // With no list or a negative index, such as no selection, Transparent is returned.
            if( control==null || index<0 || index>control.Items.Count )
                return BackdropStyle.Transparent;

            ChartUtilities.EnumItem item = (ChartUtilities.EnumItem)control.Items[index] ;
            return (BackdropStyle) item.Value ; 

        }
        #endregion

        #region private Brush createBrush( Rectangle rect, BackdropStyle fs )
        /// <summary>
        /// Returns a new brush the caller must dispose, or null for styles other than Color,
        /// Gradient and Hatch.
        /// </summary>
        private Brush createBrush( Rectangle rect, BackdropStyle fs )
        {
            Brush brush = null;
            switch(fs)
            {
                case BackdropStyle.Color:
                    brush = new SolidBrush( this.sampleColor1 );
                    break;
                case BackdropStyle.Gradient:
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush( rect , 
                        sampleColor1 , 
                        sampleColor2 , 
                        System.Drawing.Drawing2D.LinearGradientMode.Horizontal );
                    break;
                case BackdropStyle.Hatch:
                    // The grid lines use sampleColor2 on a sampleColor1 background.
                    brush = new System.Drawing.Drawing2D.HatchBrush( System.Drawing.Drawing2D.HatchStyle.SmallGrid ,
                        sampleColor2 , 
                        sampleColor1 );
                    break;
            }
            return brush;
        }
        #endregion
    }
}
