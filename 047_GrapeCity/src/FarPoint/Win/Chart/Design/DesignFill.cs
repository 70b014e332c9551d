/*
 * Describes how an area is filled (solid color, two-color gradient or image) and draws that fill
 * on a flat button that edits it. DesignFill is a plain holder in which Type decides which values
 * matter: Color for solid, Color1, Color2 and GradientType for gradient, and ImageFill for image.
 * DesignFillButton holds one DesignFill and paints its client area from it in OnPaint. On click,
 * the button opens the editor matching Type: a color dialog, the FillGradient dialog or an image
 * file dialog. The choice is written back into the held fill before the Click event is raised, so
 * Click handlers already see the new value.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Holds fill effect; solid color, gradient or image.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class DesignFill
    {
        /// <summary>
        /// Read by OnPaint only when Type is Solid.
        /// </summary>
        private Color color;

        /// <summary>
        /// Start color of a gradient; OnPaint passes Color1 then Color2 to LinearGradientBrush, so
        /// Color1 sits at the left edge for Horizontal and at the top for Vertical.
        /// </summary>
        private Color color1;

        private Color color2;

        /// <summary>
        /// With the parameterless constructor this is Solid, the enum's first value.
        /// </summary>
        private FillType fillEffectType;

        private GradientStyle gradientType;

        /// <summary>
        /// Stays null until it is assigned or first read; the getter then supplies a default.
        /// </summary>
        private Image imageFill;

        public DesignFill()
        {
        }

        /// <summary>
        /// Sets only the type and the solid color; Color1 and Color2 stay Color.Empty and
        /// GradientType keeps its enum default until set through the properties.
        /// </summary>
        public DesignFill(FillType fillEffectType, Color color)
        {
            this.fillEffectType = fillEffectType;
            this.color = color;
        }

        public Color Color
        {
            get
            {
                return this.color;
            }

            set
            {
                this.color = value;
            }
        }

        public Color Color1
        {
            get
            {
                return this.color1;
            }
            set
            {
                this.color1 = value;
            }
        }

        public Color Color2
        {
            get
            {
                return this.color2;
            }
            set
            {
                this.color2 = value;
            }
        }

        public GradientStyle GradientType
        {
            get
            {
                return this.gradientType;
            }
            set
            {
                this.gradientType = value;
            }
        }

        public FillType Type
        {
            get
            {
                return this.fillEffectType;
            }

            set
            {
                this.fillEffectType = value;
            }
        }

        public Image ImageFill
        {
            get
            {
                // The getter never returns null: a missing image becomes a 1x1 white bitmap, which
                // DrawImage stretches over the whole button. That bitmap is cached, and assigning
                // null makes the next read create a new one.
                if (this.imageFill == null)
                {
                    Bitmap bmp = new Bitmap(1, 1);
                    bmp.SetPixel(0, 0, Color.White);
                    this.imageFill = bmp;
                }

                return this.imageFill;
            }
            set
            {
                this.imageFill = value;
            }

        }

        /// <summary>
        /// Defines fill effect types.
        /// </summary>
        public enum FillType
        {
            /// <summary>
            /// Solid fill effect.
            /// </summary>
            Solid,

            /// <summary>
            /// Gradient fill effect.
            /// </summary>
            Gradient,

            /// <summary>
            /// Image fill effect.
            /// </summary>
            Image
        }

    }

    /// <summary>
    /// Represents fill button control which holds solid, gradient and image fill values. By clicking button control displays colordialog, gradient and imagefile dialog.
    /// </summary>
    internal class DesignFillButton : Button
    {
        private OpenFileDialog openImageFileDialog;

        /// <summary>
        /// Created here so Fill is non-null on a new button. The Fill setter stores the given
        /// instance rather than copying it, so the button and whoever assigned it share one object.
        /// </summary>
        DesignFill DesignFill = new DesignFill();

        /// <summary>
        /// When false, the cursor stays an arrow and a click opens no editor, but the Click event
        /// is still raised.
        /// </summary>
        private bool clickable;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignFillButton"/> class.
        /// </summary>
        public DesignFillButton()
        {
            this.FlatStyle = FlatStyle.Flat;
            this.Clickable = true;
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the <see cref="DesignFill"/>.
        /// </summary>
        public DesignFill Fill
        {
            get
            {
                return this.DesignFill;
            }
            set
            {
                this.DesignFill = value;
                // Invalidates so the new fill is painted on the next paint pass.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the button clickable or not.
        /// </summary>
        public bool Clickable
        {
            get
            {
                return this.clickable;
            }
            set
            {
                this.clickable = value;
            }
        }

        /// <inheritdoc/>
        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            // Checked on every move, so a change to Clickable shows the next time the mouse moves
            // over the button.
            if (this.Clickable)
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Arrow;
            }

            base.OnMouseMove(mevent);
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Replaces the base button drawing entirely, since base.OnPaint is not called: the
            // fill covers the client rectangle, then a border and, when focused, a focus rectangle
            // go on top.
            Rectangle rect = ClientRectangle;
            Brush b = null;
            if (this.Fill.Type == DesignFill.FillType.Gradient)
            {
                // Each GradientStyle maps to the LinearGradientMode of the same name, and the
                // brush spans the client rectangle; for the 129x122 preview, Horizontal runs from
                // Color1 at x=0 to Color2 at x=129.
                switch (this.Fill.GradientType)
                {
                    case GradientStyle.Horizontal:
                        b = new LinearGradientBrush(rect, this.Fill.Color1, this.Fill.Color2, LinearGradientMode.Horizontal);
                        break;
                    case GradientStyle.Vertical:
                        b = new LinearGradientBrush(rect, this.Fill.Color1, this.Fill.Color2, LinearGradientMode.Vertical);
                        break;
                    case GradientStyle.ForwardDiagonal:
                        b = new LinearGradientBrush(rect, this.Fill.Color1, this.Fill.Color2, LinearGradientMode.ForwardDiagonal);
                        break;
                    case GradientStyle.BackwardDiagonal:
                        b = new LinearGradientBrush(rect, this.Fill.Color1, this.Fill.Color2, LinearGradientMode.BackwardDiagonal);
                        break;
                }

                pevent.Graphics.FillRectangle(b, rect);
                // Brushes created in this method are disposed here; the image branch uses the
                // shared Brushes.White, which is not disposed.
                b.Dispose();

            }
            else if (this.Fill.Type == DesignFill.FillType.Solid)
            {
                b = new SolidBrush(this.Fill.Color);


                pevent.Graphics.FillRectangle(b, rect);
                b.Dispose();

            }
            else if (this.Fill.Type == DesignFill.FillType.Image)
            {
                // White goes down first so transparent parts of the image show white; DrawImage
                // stretches the image to the rectangle without keeping its aspect ratio.
                pevent.Graphics.FillRectangle(Brushes.White, rect);
                pevent.Graphics.DrawImage(this.DesignFill.ImageFill, rect);
            }

            Pen p = new Pen(Color.FromArgb(79, 107, 160));
            // DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the right
            // and bottom lines inside the client area; for example, a 75x17 button gets a border
            // from (0,0) to (74,16).
            rect.Width -= 1;
            rect.Height -= 1;
            pevent.Graphics.DrawRectangle(p, rect);
            if (this.Focused)
            {
                ControlPaint.DrawFocusRectangle(pevent.Graphics, rect, this.ForeColor, this.BackColor);
            }


            p.Dispose();
        }

        /// <inheritdoc/>
        protected override void OnClick(System.EventArgs e)
        {
            // The editors run before base.OnClick so that Click handlers, such as the ones
            // FillGradient uses to rebuild its preview, read the value just chosen.
            if (this.Clickable)
            {
                switch (this.Fill.Type)
                {
                    case DesignFill.FillType.Solid:
                        // Opens on the current color with the custom-color panel expanded; on
                        // Cancel the color is kept, but the button still refreshes.
                        ColorDialog colorDialog = new ColorDialog();
                        colorDialog.Color = this.Fill.Color;
                        colorDialog.FullOpen = true;
                        DialogResult result = colorDialog.ShowDialog();
                        if (result == DialogResult.OK)
                        {
                            this.Fill.Color = colorDialog.Color;
                        }

                        this.Refresh();
                        break;
                    case DesignFill.FillType.Gradient:
                        FillGradient fillGradientDialog = new FillGradient();
                        // The dialog copies these values into its own preview fill, so this fill
                        // is untouched unless OK is pressed.
                        fillGradientDialog.GradientFill = this.Fill;
                        fillGradientDialog.StartPosition = FormStartPosition.CenterParent;
                        DialogResult dlgResult = fillGradientDialog.ShowDialog();

                        if (dlgResult == DialogResult.OK)
                        {
                            // Takes the dialog's preview fill object itself, not a copy; the Fill
                            // setter then invalidates the button.
                            this.Fill = fillGradientDialog.GradientFill;
                        }

                        break;
                    case DesignFill.FillType.Image:
                        DialogResult openImageFileResult = this.openImageFileDialog.ShowDialog();
                        if (openImageFileResult == DialogResult.OK)
                        {
                            string fileName = this.openImageFileDialog.FileName;

                            Image imageFile = Utility.GetImageFromFile(fileName);
                            // A null result keeps the previous image.
                            if (imageFile != null)
                            {
                                this.Fill.ImageFill = imageFile;

                            }

                        }

                        break;
                }
            }

            base.OnClick(e);
        }

        /// <summary>
        /// Creates the single file dialog that every Image click reuses, and loads its file-type
        /// filter from the named resource in this assembly.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("FarPoint.Win.Chart.Design.DesignFillEffectButton", this.GetType().Assembly);
            this.openImageFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // openImageFileDialog
            // 
            this.openImageFileDialog.Filter = resources.GetString("openImageFileDialog.Filter");
            this.ResumeLayout(false);
        }
    }
}
