namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A form control of a rendered page, as the PDF export turns it into an AcroForm field and
    /// widget: kind, name, flags, scripts, box and appearance. Written from its callers
    /// (ControlStyleHelper, the control builders, FreeformScaler.ApplyPageSettings, PdfFormWriter).
    /// </summary>
    internal class FormFieldModel : DrawingElement
    {
        public FormControlKind Type;
        public string Name;
        public string AlternateName;
        public string Tooltip;

        public bool Enabled = true;
        public bool Visible = true;
        public bool Printable = true;
        public bool Locked;
        public bool Editable = true;
        public bool Required;
        public bool ReadOnly;

        /// <summary>The control's Enabled and Visible as the control copies hand them in, inverted.</summary>
        public bool Disabled
        {
            get => !Enabled;
            set => Enabled = !value;
        }

        public bool Hidden
        {
            get => !Visible;
            set => Visible = !value;
        }

        // JavaScript of the field's events.
        public string FormatValue;
        public string ValueChanged;
        public string ValueRecalculate;
        public string KeyPress;
        public ActionSet RunScriptNodeVM;
        public ActionSet Actions;

        /// <summary>The widget's rectangle on the page.</summary>
        public DoubleRect PaintingBounds;
        public DoubleRect ContentBounds;
        public DoubleRect? ClipBounds;
        public DoubleRect? Anchor;

        public System.Drawing.Color BackColor;
        public System.Drawing.Color BorderColor;
        public double BorderWidth;
        public System.Drawing.Color ForeColor;
        public System.Drawing.Color Color;

        // The value a field shows and the one it resets to (text, a check state, list choices).
        public object Value;
        public object DefaultValue;

        /// <summary>The builders hand the value in as AlternateContent (list choices, check state, text) and the reset value as Content.</summary>
        public object AlternateContent { get => Value; set => Value = value; }
        public object Content { get => DefaultValue; set => DefaultValue = value; }
        public FontStyle2 Font;
        public TextAlignment2 Alignment;
        public BorderLineStyle2 BorderStyle;
        public double BorderWeight;
        public System.Drawing.Color FillColor;

        // The shape the control was drawn from, as the field models copy it along (Clone).
        public int Id;
        public DoublePoint Location;
        public int ZIndex;
        public double Rotation;
        public bool FlipHorizontal;
        public bool FlipVertical;
        public string PositioningMode;
        public string ParentCell;
        public int Z;
        public DoublePoint AnchorEnd;
        public string ShapeType;
        public string OriginalName;
        public string Alt;
        public string TransformMode;
        public object Tag;
        public string Text;
        public string Style;
        public double FontSize;
        public FontStyleKey FontKey;
        public bool EmbedFullFont;

        // The padding sides as the style gives them.
        public string LeftValue;
        public string TopValue;
        public string RightValue;
        public string BottomValue;

        public FormFieldModel() : base(false)
        {
        }

        protected override void Offset(double dx, double dy)
        {
            PaintingBounds.Offset(dx, dy);
            ContentBounds.Offset(dx, dy);
            if (ClipBounds.HasValue)
            {
                DoubleRect clip = ClipBounds.Value;
                clip.Offset(dx, dy);
                ClipBounds = clip;
            }
            if (Anchor.HasValue)
            {
                DoubleRect anchor = Anchor.Value;
                anchor.Offset(dx, dy);
                Anchor = anchor;
            }
        }

        protected override void Scale(double sx, double sy)
        {
            PaintingBounds.Scale(sx, sy);
            ContentBounds.Scale(sx, sy);
            if (ClipBounds.HasValue)
            {
                DoubleRect clip = ClipBounds.Value;
                clip.Scale(sx, sy);
                ClipBounds = clip;
            }
            if (Anchor.HasValue)
            {
                DoubleRect anchor = Anchor.Value;
                anchor.Scale(sx, sy);
                Anchor = anchor;
            }
        }
    }
}
